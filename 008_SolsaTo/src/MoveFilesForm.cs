using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace SolsaTo
{
    public partial class MoveFilesForm : Form
    {
        private string TempNiiFullFname;
        private string TempDcmDir;
        private string PatientImagingRootDir;
        private int _nFiles;
        public string OutputNiiFullFname;
        private PiwImageMetadata ImgMetaData;
        public string ExceptionOrLogMsg;
        private bool AllowMessageBoxErrorReports;
        private string TransToStndrdFullFname;
        public bool MoveSuccess;

        private bool DeleteTempDcmDir = true;

        private List<int> _duplicateIds;
        private Dictionary<string, string> _imgPathDict;
        private List<PiwImageMetadata> _imgList;
        /// <summary>
        /// The ref parameters are only read here. Results go back through the public fields, which
        /// MvTempFilesToDatabase copies into the caller's refs.
        /// </summary>
        public MoveFilesForm(string myTempNiiFullFname, string myTempDcmDir, string myPatientImagingRootDir, ref string myOutputNiiFullFname, PiwImageMetadata myImgMetaData, ref string myExceptionOrLogMsg, bool myAllowMessageBoxErrorReports, string myTransToStndrdFullFname, bool myDeleteTempDcmDir = true)
        {
            InitializeComponent();
            AutoSize = true;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.None;
            BackColor = System.Drawing.Color.White;

            progressLabel.AutoSize = true;

            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.WorkerReportsProgress = true;

            TempNiiFullFname = myTempNiiFullFname;
            TempDcmDir = myTempDcmDir;
            PatientImagingRootDir = myPatientImagingRootDir;
            OutputNiiFullFname = myOutputNiiFullFname;
            ImgMetaData = myImgMetaData;
            ExceptionOrLogMsg = myExceptionOrLogMsg;
            AllowMessageBoxErrorReports = myAllowMessageBoxErrorReports;
            TransToStndrdFullFname = myTransToStndrdFullFname;
            DeleteTempDcmDir = myDeleteTempDcmDir;
        }

        /// <summary>
        /// DoWork reads _duplicateIds, _imgList and _imgPathDict, so these must be set before the
        /// form is shown, as MvTempFilesToDatabase does.
        /// </summary>
        private void MoveFilesForm_Load(object sender, EventArgs e)
        {
            backgroundWorker1.RunWorkerAsync();
        }

        #region bkground worker 
        // handles the processing of moving the files
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            PSLog.Core.Debug("Running MoveFilesBkgnd.");
            try
            {
                string myOutputXmlFullFname = "";
                string destDcmDir = "";

                // The transform file is counted even when it does not exist. For example, with 10
                // DICOM files _nFiles is 13.
                _nFiles = 3; // a nii, metadata file and pt2stndrd.txt file
                string[] myDcmFiles = null;
                // Only an empty string skips the DICOM step. A null goes on to Directory.GetFiles.
                if (TempDcmDir != "")
                {
                    myDcmFiles = Directory.GetFiles(TempDcmDir);
                    _nFiles += myDcmFiles.Length;
                }

                int myFileId = 0;

                // the nii file, which is unique to every imaging session
                string mySubDirNoFullPath = FileMgmt.CreateGuidName(PatientImagingRootDir, "", "", true);
                string mySubDirNoPath = new DirectoryInfo(mySubDirNoFullPath).Name;
                FileMgmt.DirSafeCreate(mySubDirNoFullPath, false, "Patient imaging subfolder");
                OutputNiiFullFname = Path.Combine(mySubDirNoFullPath, mySubDirNoPath + ".nii.gz");
                try
                {
                    PSLog.PIWcore.Debug("Moving " + TempNiiFullFname + " to " + OutputNiiFullFname);
                    // Copied like the DICOM files below, so the temporary volume stays until every
                    // new file is in place.
                    File.Copy(TempNiiFullFname, OutputNiiFullFname);
                    // Post-increment reports the count before this file. Of 13 files the first
                    // reports 0% and the last 12*100/13 = 92%.
                    if (!backgroundWorker1.CancellationPending) backgroundWorker1.ReportProgress(myFileId++ * 100 / _nFiles);
                    else
                    {
                        // MoveSuccess is still false here, so RunWorkerCompleted deletes the new
                        // subfolder, including the copy of the volume just made in it.
                        e.Cancel = true;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    PSLog.PIWcore.Error("FileMgmt.MvTempFilesToDatabase: " + ex.Message);
                    ExceptionOrLogMsg = ex.Message;
                    if (AllowMessageBoxErrorReports) MessageBox.Show(@"Unable to move " + TempNiiFullFname + @" to " + OutputNiiFullFname, @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    MoveSuccess = false;
                    CancelMove();
                    e.Cancel = true;
                    return;
                }

                // the metadata file (attributes of nii and temp dcm directory, which is unique to every imaging session)
                myOutputXmlFullFname = Path.Combine(mySubDirNoFullPath, mySubDirNoPath + ".xml");
                try
                {
                    PSLog.PIWcore.Debug("Creating " + myOutputXmlFullFname);
                    ImgMetaData.Metadata2XmlFullFname(myOutputXmlFullFname);
                    if (!backgroundWorker1.CancellationPending) backgroundWorker1.ReportProgress(myFileId++ * 100 / _nFiles);
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    PSLog.PIWcore.Error("FileMgmt.MvTempFilesToDatabase: " + ex.Message);
                    ExceptionOrLogMsg = ex.Message;
                    if (AllowMessageBoxErrorReports) MessageBox.Show(@"Unable to create " + myOutputXmlFullFname, @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    MoveSuccess = false;
                    CancelMove();
                    e.Cancel = true;
                    return;
                }

                // the pt2stndrd.txt file (unique to every imaging session)
                if (File.Exists(TransToStndrdFullFname))
                {
                    string final_linear_pt2stndrd_map_atlas_to_patient = Path.Combine(mySubDirNoFullPath, "afPtnt2Stdrd.txt");
                    PSLog.PIWcore.Debug("Moving " + TransToStndrdFullFname + " to " + final_linear_pt2stndrd_map_atlas_to_patient);
                    File.Copy(TransToStndrdFullFname, final_linear_pt2stndrd_map_atlas_to_patient);
                    if (!backgroundWorker1.CancellationPending) backgroundWorker1.ReportProgress(myFileId++ * 100 / _nFiles);
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // the directory with the dicom files (unique to every imaging session)
                if (TempDcmDir != "")
                {
                    destDcmDir = Path.Combine(mySubDirNoFullPath, mySubDirNoPath + "_dcms");
                    try
                    {
                        PSLog.PIWcore.Debug("Moving " + TempDcmDir + " to " + destDcmDir);
                        FileMgmt.DirCreate(destDcmDir);
                        foreach (string myDcmFile in myDcmFiles)
                        {
                            // The files are copied, so the temporary folder stays whole until
                            // every copy has succeeded.
                            File.Copy(myDcmFile, Path.Combine(destDcmDir, Path.GetFileName(myDcmFile)));
                            if (!backgroundWorker1.CancellationPending) backgroundWorker1.ReportProgress(myFileId++ * 100 / _nFiles);
                            else
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                        if (DeleteTempDcmDir) FileMgmt.DeleteDirectoryRecursively(TempDcmDir);
                    }
                    catch (Exception ex)
                    {
                        PSLog.PIWcore.Error("FileMgmt.MvTempFilesToDatabase: " + ex.Message);
                        ExceptionOrLogMsg = ex.Message;
                        if (AllowMessageBoxErrorReports) MessageBox.Show(@"Unable to move " + TempDcmDir + @" to " + destDcmDir, @"", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        MoveSuccess = false;
                        CancelMove();
                        e.Cancel = true;
                        return;
                    }
                }

                // Every new file is in place: the move has succeeded even if removing the temporary
                // files or a stored duplicate below fails, so the new series is kept.
                MoveSuccess = true;
                FileMgmt.RmFile(TempNiiFullFname, false);
                if (File.Exists(TransToStndrdFullFname)) FileMgmt.RmFile(TransToStndrdFullFname, false);

                // Stored duplicates are removed only after every new file is in place. Any earlier
                // failure returns first and keeps them.
                if (_duplicateIds.Count > 0)
                {
                    foreach (int duplicateId in _duplicateIds)
                    {
                        // _imgPathDict is keyed by .psobj or older .xml metadata file name, as
                        // ListArchivedRawImaging filled it.
                        _imgList[duplicateId].DeleteSeries(PiwImageMetadata.GetMetadataPathFromImgPathDict(_imgPathDict, _imgList[duplicateId].GetMetadataFname(), out _));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Before every new file is in place MoveSuccess is still false on both catch paths,
                // which triggers the folder cleanup on completion.
                e.Cancel = true;
                backgroundWorker1.CancelAsync();
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                backgroundWorker1.CancelAsync();
                PSLog.DcmBrowserForm.Error("MoveFilesForm Error: " + ex.Message);
            }
        }

        //sets a label and the progress bar
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;

            //counts the number of files imported
            int myFileId = (int)Math.Round(e.ProgressPercentage * _nFiles / 100.0);

            //labels the label with file number of total files being imported
            progressLabel.Text = string.Format("{0}/{1} Files Moved", myFileId, _nFiles);
            // The label auto-sizes to its new text, so it is re-centred on every update.
            progressLabel.Left = (this.ClientSize.Width - progressLabel.Size.Width) / 2;
            progressBar1.Update();
        }

        //closes the form and removes the destination folder if the move failed
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Callers read MoveSuccess, not the dialog result, so OK is set whatever the outcome.
            DialogResult = DialogResult.OK;

            PSLog.Core.Debug("File moving background worker completed");
            // deletes files if the move is unsuccessful
            if (!MoveSuccess)
            {
                try
                {
                    // Once the worker has set OutputNiiFullFname, this is the new GUID subfolder
                    // with any partial output.
                    FileMgmt.DeleteDirectoryRecursively(Path.GetDirectoryName(OutputNiiFullFname));
                }
                catch (Exception ex)
                {
                    PSLog.Core.Error("MoveFilesForm: Unable to delete destination folder after failed move: " + ex.Message);
                }
            }
            Close();
        }
        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            CancelMove();
        }

        /// <summary>
        /// Disabling the button stops a second cancel request while the worker winds down.
        /// </summary>
        private void CancelMove()
        {
            // The worker calls this on a failure; the form is touched only on its own thread.
            if (InvokeRequired) { Invoke(new Action(CancelMove)); return; }
            PSLog.Core.Debug("File moving background worker cancelled");
            if (backgroundWorker1.IsBusy)
            {
                backgroundWorker1.CancelAsync();
                button1.Enabled = false;
                // The worker sets MoveSuccess, and RunWorkerCompleted closes the form once it
                // has stopped.
                return;
            }
            MoveSuccess = false;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        //moves the files from the temporary location to the location in the database
        public static bool MvTempFilesToDatabase(string myTempNiiFullFname, string myTempDcmDir, string myPatientImagingRootDir, ref string myOutputNiiFullFname, PiwImageMetadata myImgMetaData, ref string myExceptionOrLogMsg, bool myAllowMessageBoxErrorReports, string myTransToStndrdFullFname, Form parentForm, bool myDeleteTempDcmDir = true)
        {
            // Duplicate detection runs before the dialog opens, so the overwrite question appears
            // before any file moves.
            MoveFilesForm mmif = new MoveFilesForm(myTempNiiFullFname, myTempDcmDir, myPatientImagingRootDir, ref myOutputNiiFullFname, myImgMetaData, ref myExceptionOrLogMsg, myAllowMessageBoxErrorReports, myTransToStndrdFullFname, myDeleteTempDcmDir);

            // search for a duplicate
            mmif._imgPathDict = new Dictionary<string, string>();
            mmif._imgList = PiwImageMetadata.ListArchivedRawImaging(mmif.PatientImagingRootDir, mmif._imgPathDict);

            mmif._duplicateIds = new List<int>();
            for (var i = 0; i < mmif._imgList.Count; i++)
            {
                // Every matching stored series is collected, not just the first. All of them are
                // deleted if the user chooses overwrite.
                if (PiwImageMetadata.SameSeries(mmif._imgList[i], mmif.ImgMetaData)) mmif._duplicateIds.Add(i);
            }
            if (mmif._duplicateIds.Count > 0)
            {
                // ask whether to overwrite the existing series
                if (MessageBox.Show(parentForm, "This series is already in our database. Do you want to overwrite it?", "Overwrite Series Query", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    // store the destination folder name to preserve stats for subject
                    mmif.OutputNiiFullFname = mmif._imgList[mmif._duplicateIds[0]].GetNiiFullFname(mmif._imgPathDict);

                    // cleans up the temp files - don't need them
                    FileMgmt.RmFile(mmif.TempNiiFullFname, false);
                    if (mmif.DeleteTempDcmDir) FileMgmt.DeleteDirectoryRecursively(mmif.TempDcmDir);

                    mmif.MoveSuccess = true;

                    myOutputNiiFullFname = mmif.OutputNiiFullFname;
                    myExceptionOrLogMsg = mmif.ExceptionOrLogMsg;

                    return mmif.MoveSuccess;
                }
            }

            // This blocks until RunWorkerCompleted or CancelMove closes the form. Only then are
            // the results copied out.
            mmif.ShowDialog(parentForm);
            myOutputNiiFullFname = mmif.OutputNiiFullFname;
            myExceptionOrLogMsg = mmif.ExceptionOrLogMsg;
            return mmif.MoveSuccess;
        }

       
    }
}
