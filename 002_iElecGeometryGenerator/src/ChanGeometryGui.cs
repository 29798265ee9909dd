/*
 * Reads patient and channel information as XML, from the instrument pipe or from a debug file, and
 * finds or creates an implant folder for the patient. It then shows the implant's electrode groups
 * as rows of controls for editing and, on Done, generates montage and mmx files and reports them
 * back through the pipe. Load runs ReceiveAndProcessChanLabels and then GenElecGroupCtrls. Every
 * edit writes a temporary implant snapshot through SaveTempImpInfoAndUpdateButtons so the undo
 * button can reload the previous one. _ctrlsArray, _rowYcoordList and
 * _implant.HardwareElecGroupInfo share one index order, and each row control is found again by its
 * Name, which is the group name plus a suffix. FormClosing releases the folder lock, moves a newly
 * created folder into the patient imaging folder and sends the results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SolsaTo;

namespace iElecGeometryGenerator
{
    public partial class ChanGeometryGui : Form
    {
        /// <summary>
        /// Raw channel XML exactly as received. ReceiveAndProcessChanLabels trims NUL characters
        /// from it and parses it into _rcvdXmlMsgDoc, and PiwImageMetadata also reads patient data
        /// from this string.
        /// </summary>
        private string _rcvdXmlMsg = "";
        /// <summary>
        /// One row control per electrode group, at the same index as its group in
        /// _implant.HardwareElecGroupInfo. GenElecGroupCtrls disposes and rebuilds the whole array
        /// whenever the group list changes.
        /// </summary>
        private ChanGeometryGuiRow[] _ctrlsArray;
        /// <summary>
        /// Starting value only. ReceiveAndProcessChanLabels replaces it with either the selected
        /// existing implant folder or a newly generated one, and every snapshot, undo and delete
        /// works on this folder.
        /// </summary>
        public string _implantInfoDir = Path.Combine(SolsaTo.Global.tempDir, "LanrelorElecInfo");
        private bool _implantDirIsTemp = false; // was the implantInfoDir created just for storing montage information? if so, should move to imaging folder at the end

        /// <summary>
        /// Control names are built as group name plus suffix. The handlers cut the suffix's length
        /// off the end of a Name to recover the group, so a row named "G1_ctrlRow" maps back to
        /// group "G1".
        /// </summary>
        public string _nameButtonSuffix = "_nameButton";
        public string _deleteButtonSuffix = "_deleteButton";
        private string _rowSuffix = "_ctrlRow";

        /// <summary>
        /// True while GenElecGroupCtrls builds rows. DragIcon_LocationChanged and
        /// implantNameTextBox_TextChanged check it, so that placing rows and filling the name box
        /// are not treated as user edits.
        /// </summary>
        public bool _generatingCtrls = false;
        public bool _useHardCodedChanInfo = false;
        public List<string> _nonIEegChanNames = new List<string>(); // these exist in the EEG data, but are not part of the iEEG implant

        /// <summary>
        /// Y position of each row slot in the panel, filled by GenElecGroupCtrls. DragIcon_MouseUp
        /// compares the drop position against these values to find the new index.
        /// </summary>
        private List<int> _rowYcoordList = new List<int>();
        private string _patientName = "";
        private string _piwRootDir = "";
        private string _patientImagingRootDir = "";
        private string _sDbgChannelFilePath = null;  // for debugging purposes
        private List<string> _contactsMissedInBipolarMontage = new List<string>();
        /// <summary>
        /// When true, pipe status and the received XML are also shown in message boxes, in addition
        /// to the log.
        /// </summary>
        private bool _msgTextBoxForDebuggingVisible = false;

        /// <summary>
        /// Cleared after the first GenElecGroupCtrls call, so the sort button, tooltips, fonts and
        /// button moves are applied once and not repeated on every rebuild.
        /// </summary>
        private bool _initialGrpCtrlGeneration = true;

        /// <summary>
        /// Set by DragIcon_LocationChanged, so DragIcon_MouseUp reorders groups only after an
        /// actual drag. It is reset after each drop.
        /// </summary>
        private bool _dragIconMoved = false;

        public SolsaTo.ImplantInfo _implant;
        /// <summary>
        /// Set by CheckForUnsavedElecChanges when snapshots were pending at Done. FormClosing uses
        /// it to choose the summary text.
        /// </summary>
        private bool _implantInfoEdited = false;
        private bool _implantDeleted = false;
        /// <summary>
        /// Also cleared when patient information is incomplete. FormClosing shows its summary box
        /// only while this flag is true.
        /// </summary>
        private bool _legalArgs = false; // are the arguments passed to this function from EEG Sutie legal?
        private XmlDocument _rcvdXmlMsgDoc = new XmlDocument();
        /// <summary>
        /// Set by montage generation in doneButton_Click. A non-null value makes FormClosing send
        /// the path back through the pipe.
        /// </summary>
        private string _mntgFullFname = null;
        private SolsaTo.Settings _piwSettings;
        private MmxSettings _mmxSettings = new MmxSettings();
        public Dictionary<string, List<int>> _chanDict = null; // this dictionary maps channel names to their channel numbers (EEG data channels are numbered 1 to n). Channel numbers start at 1, not at 0!
        public static bool _deleteNumericInitialChannels = true;
        private SolsaTo.ActiveUser _activeUser = new SolsaTo.ActiveUser();
        private string _mmxFullFname = null;

        /// <summary>
        /// Shared by PipeInitialize, which reads the channel XML, and PipeWriteResults, which sends
        /// back the generated file paths.
        /// </summary>
        PsPipe m_Pipe = new PsPipe();   // Handles communications through the named pipe with the instrument

        /// <summary>
        /// The arguments are joined without separators for the log only, so {"/Pipe","x"} is logged
        /// as "/Pipex".
        /// </summary>
        public ChanGeometryGui(string[] args)
        {
            string combinedArgs = "";
            for (int i = 0; i < args.Length; i++)
            {
                combinedArgs += args[i];
            }
            PSLog.iElecGeoGen.Debug("Starting ChanGeometryGui with args: " + combinedArgs);

            InitializeComponent();

            // Exactly one argument is accepted, and only its "/Pipe" prefix is checked here.
            // Anything else leaves _legalArgs false, and Load then refuses to continue.
            if (args.Length == 1 && args[0].StartsWith("/Pipe"))
            {
                _legalArgs = true;
            }
        }

        private void ChanGeometryGui_Load(object sender, EventArgs e)
        {
            // Load runs in a fixed order: check the arguments, load settings, get the channel XML,
            // keep a copy, process it, then build rows. Each failure path closes the form before
            // any rows exist.
            if(!_legalArgs)
            {
                PSLog.iElecGeoGen.Error("Illegal arguments.");
                MessageBox.Show("Illegal arguments passed to iElecGeometryGenerator. Unable to continue.");
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            // Settings are loaded before ReceiveAndProcessChanLabels because channel extraction
            // and group creation both take _piwSettings.
            _piwSettings = SolsaTo.Settings.GetSettingsFromPermFile();
            _mmxSettings = new MmxSettings();
            _mmxSettings = MmxSettings.LoadFromDisk();

            // get string of channel information from pipe
            if (_sDbgChannelFilePath != null)
            {
                // Debug source. A channel file path replaces the pipe, and a missing file throws
                // instead of closing the form. The field starts as null, so this branch is skipped
                // unless the path is set.
                if (!File.Exists(_sDbgChannelFilePath))
                {
                    throw new Exception("Unable to find channel data file specified on command line: " + _sDbgChannelFilePath);
                }
                _rcvdXmlMsg = File.ReadAllText(_sDbgChannelFilePath);
            }
            else if (_useHardCodedChanInfo)
            {
                PSLog.iElecGeoGen.Debug("Starting ChanGeometryGui: USING HARD CODED CHANNEL DATA!");

                // VERY IMPORTANT: MAKE SURE TO CHANGE ANY CONFIG OPTIONS THAT YOU'RE ALTERING FOR DEBUGGING BACK!
                MessageBox.Show("Hard coded channel info will be used INSTEAD of the pipe.");

                // load channel information from a file for testing purposes instead of from the pipe
                string fnameChanXml = @"C:\Users\jane.doe\Desktop\rcvd.xml";
                if (!File.Exists(fnameChanXml))
                {
                    throw new Exception("Unable to find debug xml command file: " + fnameChanXml);
                }
                _rcvdXmlMsg = File.ReadAllText(fnameChanXml);
            }
            else
            { // normal operation reading from Lanrelor pipe
                PSLog.iElecGeoGen.Debug("Starting ChanGeometryGui: Using channel names from EEG Suite");
                // PipeInitialize shows its own messages for read failures. Here the form just
                // closes, without setting DialogResult.
                if (!PipeInitialize(out _rcvdXmlMsg))
                {
                    PSLog.iElecGeoGen.Error("Pipe failed to initialize.");
                    if (_msgTextBoxForDebuggingVisible)
                    {
                        MessageBox.Show("Pipe failed to initialize");
                    }
                    Close();
                    return;
                }
                string sInfo = "Initialization information is: " + Environment.NewLine + _rcvdXmlMsg;
                PSLog.iElecGeoGen.Debug(sInfo);
                if (_msgTextBoxForDebuggingVisible)
                {
                    MessageBox.Show(sInfo);
                }
            }

            // store a copy of the received channel information in the temp directory
            using (StreamWriter SW = new StreamWriter(System.IO.Path.Combine(SolsaTo.Global.tempDir, "rcvd.xml")))
            {
                // The received XML is written to rcvd.xml in the temp directory, overwriting the
                // copy from any earlier run.
                SW.WriteLine(_rcvdXmlMsg);
            }

            // A false result means the form was already told to close (cancel, failed setup or a
            // locked folder), so no controls are built.
            if (!ReceiveAndProcessChanLabels()) // if no implants to edit, exit program
            {
                return;
            }

            // The DialogResult isn't set to OK unless montage files are successfully written to disk
            DialogResult = DialogResult.Cancel;

            // DialogResult was set to Cancel just before this call, so closing the window any way
            // other than a successful Done reports a cancel.
            GenElecGroupCtrls();
        }

        /// <summary>
        /// Parses the channel XML, resolves the patient imaging root, lets the user pick a matching
        /// existing implant or builds a new one in a temporary folder, and takes the folder lock.
        /// Returns false when the caller must stop; on those paths the form has already been
        /// closed.
        /// </summary>
        private bool ReceiveAndProcessChanLabels()
        {
            try
            {
                // Pipe data can carry NUL padding at either end, which would otherwise be passed
                // to the XML parser.
                _rcvdXmlMsg = _rcvdXmlMsg.Trim('\0'); // remove leading and trailing null characters

                _rcvdXmlMsgDoc = new XmlDocument();
                PSLog.iElecGeoGen.Debug("Parsing _rcvdXmlMsg");
                _rcvdXmlMsgDoc = FileMgmt.XmlStrOrFname2XmlDoc(_rcvdXmlMsg, false);

                try
                {
                    // Without the root directory no patient folder can be found, so this failure
                    // closes the form at once.
                    _piwRootDir = FileMgmt.GetPrivaNoRootDirFromXmlDoc(_rcvdXmlMsgDoc);
                }
                catch (Exception ex)
                {
                    CloseDueToException(ex.Message);
                    return false;
                }

                // add patient metadata from _rcvdXmlMsg

                PiwImageMetadata tempMetadata = new PiwImageMetadata();
                // Patient metadata is read from the same raw XML string, separately from the
                // parsed document.
                tempMetadata.AddEegSuiteXml2Metadata(_rcvdXmlMsg);
                if (!tempMetadata.BasicPatientInfoPresent(reportMissingInfo: true)) // if patient's information is missing (other than name), give user option to continue, cancel, or edit patient info within EegSuite
                {
                    // _legalArgs is cleared here so FormClosing does not show its summary box
                    // after this cancel.
                    _legalArgs = false;
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return false;
                }

                _patientName = tempMetadata.PatientFullNameMontageFormat();

                // Null means the patient has no imaging root folder yet, so one is created.
                // Failure to create it closes the form.
                _patientImagingRootDir = tempMetadata.FindPatientImagingRootDir(_piwRootDir);
                if (_patientImagingRootDir == null) // patient pipoint imaging root folder doesn't already exist
                {
                    try
                    {
                        PSLog.iElecGeoGen.Debug("Creating patientImagingRootDir");
                        _patientImagingRootDir = tempMetadata.CreatePatientPiwRootDir(_piwRootDir);
                    }
                    catch (Exception ex)
                    {
                        CloseDueToException(ex.Message);
                        return false;
                    }
                }

                // get list of channel labels from xml doc
                XmlNodeList channels = _rcvdXmlMsgDoc.GetElementsByTagName("Channel");
                EEGChannelList channelList = new EEGChannelList();
                // Every Channel element's Name attribute is added in document order, and the
                // combined list is matched against stored implant folders.
                for (int i = 0; i < channels.Count; i++)
                {
                    string chanName = channels.Item(i).Attributes["Name"].Value;
                    channelList.AppendListItem(chanName);
                }
                string sChanlist = channelList.GetList();

                List<string> implantDirs = ImplantInfo.FindiLocDirs(_patientImagingRootDir, sChanlist);

                // An index of -1 means no existing folder was chosen. It stays -1 when no matching
                // folders exist, which leads to creating a new implant.
                int folderIndex = -1;
                if (implantDirs.Count > 0)
                { // if one or more directories containing matching implants exist, give the iser the option to select one
                    IlocSelectForm ilocSelectForm = new IlocSelectForm(implantDirs);
                    if (ilocSelectForm.ShowDialog(this) != DialogResult.OK)
                    {
                        DialogResult = DialogResult.Cancel;
                        PSLog.iElecGeoGen.Debug("Cancel");
                        Close();
                        return false;
                    }
                    else
                    {
                        // Index into implantDirs of the folder the user selected.
                        folderIndex = ilocSelectForm._selectedFolder;
                    }
                }

                // set/load/create implant directory and implantInfo class
                if (folderIndex >= 0)
                {
                    // Existing implant: load it, check that it was made with a compatible version,
                    // then update the non-iEEG channel list from the received XML.
                    _implantInfoDir = implantDirs[folderIndex];
                    _implant = ImplantInfo.LoadImplantInfo(_implantInfoDir);

                    VersionCheck.CheckPsVersion(_implant.PsVersion); // check that iloc file was created with compatible version of Lanrelor. If not, exit with error message.

                    MntgLib.ExtractChanNamesFromXml(_rcvdXmlMsgDoc, ref _nonIEegChanNames, ref _implant, _piwSettings, _deleteNumericInitialChannels);
                }
                else
                {
                    string tempIlocID;
                    string tempIlocDesc;
                    // New implant: a new folder name, ID and description are generated. The folder
                    // is flagged temporary, so FormClosing moves it on OK and deletes it on
                    // cancel.
                    _implantInfoDir = FileMgmt.GenIlocDir(_patientImagingRootDir, Global.tempDir, out tempIlocID, out tempIlocDesc);

                    PSLog.iElecGeoGen.Debug("Creating: " + _implantInfoDir);
                    FileMgmt.DirSafeCreate(_implantInfoDir, autoNameIfExists: true, text: "temporary iLoc folder");
                    _implantDirIsTemp = true;

                    // The patient metadata is saved inside the new folder as a .psobj file named
                    // after the generated ID.
                    tempMetadata.Metadata2XmlFullFname(Path.Combine(_implantInfoDir, tempIlocID + ".psobj"));

                    // create Lanrelor implant class which stores information for the iElecGeometryGeneratorGui
                    _implant = new ImplantInfo(tempIlocDesc, "", _patientImagingRootDir);

                    // A true result from this call means the user cancelled group setup, so
                    // processing stops here.
                    if (MntgLib.SetImplantElecGroupsFromRcvdXml(ref _implant, _rcvdXmlMsgDoc, ref _chanDict, ref _nonIEegChanNames, _piwSettings, _patientName, this))  // if user cancels out of montage generation, exit function
                    {
                        return false;
                    }
                }

                // check if user already in use of implant dir (i.e. is user the active user?)
                if (SolsaTo.ActiveUser.ImplantInUse(_implantInfoDir, out SolsaTo.ActiveUserInfo tempActiveUser))
                {
                    // The current user is replaced by a blank ActiveUser before closing.
                    // FormClosing stops a lock only when UserCanWrite is true.
                    _activeUser = new ActiveUser(); //make blank active user
                    SolsaTo.ActiveUser.NotActiveUserWarning(_implantInfoDir);
                    Close();
                    return false;
                }
                else
                {
                    // This user now holds the lock on the folder until FormClosing stops it.
                    _activeUser = new ActiveUser(_implantInfoDir);
                    _activeUser.StartActiveUserLock();
                }

                // The starting state is saved as a snapshot and then made permanent at once. This
                // leaves the undo button disabled, so undo can never go back past the loaded
                // state.
                SaveTempImpInfoAndUpdateButtons();
                MakeTempImpInfoPermAndUpdateButtons(); // resets un-do changes button

            }
            catch (Exception ex)
            {
                // Any other failure is logged and the form is closed.
                PSLog.iElecGeoGen.Error(ex.Message);
                CloseDueToException("Unable to process patient or channel information.");
            }

            return true;
        }

        /// <summary>
        /// Unlike the call made while loading an existing implant, this stores the returned
        /// channel-to-number map in _chanDict.
        /// </summary>
        public void ExtractChanNamesFromXml()
        {
            _chanDict = MntgLib.ExtractChanNamesFromXml(_rcvdXmlMsgDoc, ref _nonIEegChanNames, ref _implant, _piwSettings, _deleteNumericInitialChannels);
        }

        /// <summary>
        /// Generate controls for each "row" containing information about electrode group.
        /// </summary>
        public void GenElecGroupCtrls()
        {
            // Does nothing while no implant is loaded, for example after Load has stopped early.
            if (_implant != null)
            {
                PSLog.iElecGeoGen.Debug("GenElecGroupCtrls started");
                _generatingCtrls = true;
                if (_ctrlsArray != null)
                {
                    // Old rows are disposed before new ones are added to the panel.
                    foreach (ChanGeometryGuiRow curRow in _ctrlsArray)
                    {
                        curRow.Dispose();
                    }
                }

                //Generate the rows!
                int numGroups = _implant.HardwareElecGroupInfo.Count();
                _ctrlsArray = new ChanGeometryGuiRow[numGroups];
                _rowYcoordList.Clear();

                // Form size follows the group count: height = 167 + 33 per group, so 4 groups give
                // 299 px, with rows at y = 1, 34, 67 and 100.
                int yStart = 1;
                int heightOfRow = 33;
                int width = 965;
                int height = 167 + numGroups * heightOfRow;
                this.Size = new System.Drawing.Size(width, height);
                grpCtrlPanel.Width = width;

                this.implantNameTextBox.Font = new Font(Global.defaulPiwFontFamily, 10);
                this.implantNameTextBox.Text = this._implant.ImplantName;
                this.toolTip1.SetToolTip(this.implantNameTextBox, "Edit implant name.");

                int xStart = 0;
                for (int i = 0; i < numGroups; i++)
                {
                    PSLog.iElecGeoGen.Debug("Creating controls for " + _implant.HardwareElecGroupInfo[i].Name);
                    int curY = yStart + heightOfRow * i;
                    _rowYcoordList.Add(curY);
                    // Each row gets a reference to this form, so its controls can call back into
                    // the handlers here.
                    _ctrlsArray[i] = new ChanGeometryGuiRow(_implant.HardwareElecGroupInfo[i], width, this);
                    _ctrlsArray[i].Location = new System.Drawing.Point(xStart, curY);
                    // The row's Name is group name + "_ctrlRow". The drag handlers use it to find
                    // the group again.
                    _ctrlsArray[i].Name = _implant.HardwareElecGroupInfo[i].Name + _rowSuffix;
                    this.grpCtrlPanel.Controls.Add(_ctrlsArray[i]);
                }

                // One-time setup of the Sort button, tooltips, button positions and fonts. It is
                // skipped on later rebuilds.
                if (_initialGrpCtrlGeneration)
                {
                    int sortButtonWidth = 50;
                    // sort button
                    Button sortButton = new Button();
                    sortButton.Name = "sortButton";
                    // Sort sits 6 px left of Add Group on the same line, so with Add Group at x =
                    // 402 and a width of 50 it starts at x = 346.
                    sortButton.Location = new Point(this.addNewGroupButton.Location.X - 6 - sortButtonWidth, this.addNewGroupButton.Location.Y);
                    sortButton.Size = new Size(sortButtonWidth, this.helpButton.Height);
                    sortButton.Font = new Font(Global.defaulPiwFontFamily, 10);
                    sortButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                    sortButton.Click += new EventHandler(this.sortButton_Click);
                    sortButton.Text = "Sort";
                    this.Controls.Add(sortButton);
                    this.toolTip1.SetToolTip(sortButton, "Click to sort iEEG arrays alphabetically.");

                    this.toolTip1.SetToolTip(this.settingsButton, "Click to edit iEEG montage generator settings.");
                    this.toolTip1.SetToolTip(this.helpButton, "Click to view help documentation.");
                    this.toolTip1.SetToolTip(this.deleteImplantButton, "Click to delete this implant (including associate montages, mmx file, and imaging).");
                    this.toolTip1.SetToolTip(this.addNewGroupButton, "Click to create a new iEEG electrode array.");
                    this.toolTip1.SetToolTip(this.undoChangesButton, "Click to undo the most recent change.");
                    this.toolTip1.SetToolTip(this.doneButton, "Click to proceed to the next step of iEEG montage/mmx creation.");
                    this.toolTip1.SetToolTip(this.cancelButton, "Click to cancel iEEG montage creation.");

                    // fix locations of button near the bottom of the form
                    this.helpButton.Location = new Point(this.helpButton.Location.X + 4, this.helpButton.Location.Y);
                    this.deleteImplantButton.Location = new Point(this.helpButton.Location.X + this.helpButton.Width + 6, this.helpButton.Location.Y);
                    this.deleteImplantButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

                    // font settings
                    nameLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);
                    rowsLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);
                    columnsLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);
                    colorLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);
                    spacingLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);
                    typeLabel.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 12F, FontStyle.Regular);

                    this.addNewGroupButton.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 9F);
                    this.undoChangesButton.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 9F);
                    this.doneButton.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 9F);
                    this.cancelButton.Font = new System.Drawing.Font(SolsaTo.Global.defaulPiwFontFamily, 9F);

                    _initialGrpCtrlGeneration = false;
                }

                _generatingCtrls = false;
            }
        }

        // This function changes the cursor to a pointing finger so the user knows they can drag a row to reorder it
        public void CursorHand(System.Object sender, System.EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        public void CursorDefault(System.Object sender, System.EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Fires as a dragged row moves. The sender must be a ChanGeometryGuiRow named by
        /// GenElecGroupCtrls, because its group is found by stripping the row suffix from its Name.
        /// </summary>
        public void DragIcon_LocationChanged(System.Object sender, System.EventArgs e)
        {
            if (!_generatingCtrls)
            {
                // move the control as the mouse is moving
                _dragIconMoved = true;
                ChanGeometryGuiRow curRow = (ChanGeometryGuiRow)sender; // can throw InvalidCastException
                string groupName = curRow.Name.Remove(curRow.Name.Length - _rowSuffix.Length);
                int index = GetGroupListId(groupName);
                if (index == -1)
                {
                    PSLog.iElecGeoGen.Error("DragIcon_LocationChanged: Unable to find electrode group corresponding to clicked row.");
                }
                else
                {
                    // _ctrlsArray shares its order with the group list, so the index found by name
                    // selects the matching row to move.
                    _ctrlsArray[index].MoveRow(curRow.Location.X, curRow.Location.Y);
                }
                // Repaints immediately so the row follows the mouse during the drag.
                this.Refresh();
            }
        }

        /// <summary>
        /// On release, the dragged group is moved to the slot matching its drop height. The list is
        /// then rebuilt and saved as a snapshot. Without an actual drag, only the cursor is reset.
        /// </summary>
        public void DragIcon_MouseUp(System.Object sender, System.EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            if (_dragIconMoved)
            {
                int numRowYcoords = _rowYcoordList.Count;
                ChanGeometryGuiRow curRow = (ChanGeometryGuiRow)sender; // can throw InvalidCastException
                string groupName = curRow.Name.Remove(curRow.Name.Length - _rowSuffix.Length);
                int index = GetGroupListId(groupName);
                // Counts the slots lying fully above the drop point. With slots at 1, 34, 67 and
                // 100, a drop at y = 50 passes 1 and 34 and stops at 67, giving 2. If the dragged
                // group was index 0, it is removed and 2 becomes 1, so it ends up second.
                int rowToInsAfter = 0;
                if (numRowYcoords > 0 && index >= 0)
                {
                    // determine where the mouse was released relative to the other rows
                    for (int i = 0; i < _rowYcoordList.Count; i++)
                    {
                        if (curRow.Location.Y <= _rowYcoordList[i])
                        {
                            break;
                        }
                        else
                        {
                            rowToInsAfter = i + 1;
                        }
                    }

                    // adjust order of electrode groups
                    ElecGroupInfo tempElecGroupInfo = _implant.HardwareElecGroupInfo[index];
                    _implant.HardwareElecGroupInfo.RemoveAt(index);
                    // The rows above the drop point were counted with the dragged row's own place,
                    // which is gone from the shortened list when it lay above.
                    if (rowToInsAfter > index)
                    {
                        rowToInsAfter--;
                    }
                    // Dropping below every row then gives the shortened list's count, where the
                    // group is appended.
                    if (rowToInsAfter > _implant.HardwareElecGroupInfo.Count)
                    {
                        _implant.HardwareElecGroupInfo.Add(tempElecGroupInfo);
                    }
                    else
                    {
                        _implant.HardwareElecGroupInfo.Insert(rowToInsAfter, tempElecGroupInfo);
                    }

                    // Rebuilding snaps every row, including the dragged one, to its new slot
                    // position.
                    GenElecGroupCtrls(); // regenerate controls with new order

                    SaveTempImpInfoAndUpdateButtons();
                }
                else
                {
                    PSLog.iElecGeoGen.Error("DragIcon_MouseUp: Unable to find electrode group corresponding to clicked row after mouse up.");
                }
                _dragIconMoved = false;
            }
        }

        /// <summary>
        /// The group is edited as a deep copy, so cancelling the dialog leaves it untouched. On OK
        /// a further copy replaces the stored group and a snapshot is written.
        /// </summary>
        private void NameButton_Click(object sender, EventArgs e)
        {
            Button nameButton = (Button)sender;
            string groupName = nameButton.Name.Remove(nameButton.Name.Length - this._nameButtonSuffix.Length);
            int index = GetGroupListId(groupName);
            if (index >= 0)
            {
                ElecGroupInfo editedInfo = _implant.HardwareElecGroupInfo[index].DeepCopy();
                MissingChanForm missingForm = new MissingChanForm(editedInfo, _implant);
                if (missingForm.ShowDialog(this) == DialogResult.OK)
                {
                    _implant.HardwareElecGroupInfo[index] = editedInfo.DeepCopy();
                    SaveTempImpInfoAndUpdateButtons();
                }
            }
        }

        /// <summary>
        /// Removes the group named by the clicked button, saves a snapshot, then rebuilds the rows.
        /// </summary>
        public void DeleteButton_Click(object sender, EventArgs e)
        {
            Button deleteButton = (Button)sender;
            string groupName = deleteButton.Name.Remove(deleteButton.Name.Length - this._deleteButtonSuffix.Length);
            int index = GetGroupListId(groupName);
            _implant.HardwareElecGroupInfo.RemoveAt(index);
            SaveTempImpInfoAndUpdateButtons();
            GenElecGroupCtrls();
        }

        /// <summary>
        /// Linear search for the first group whose Name matches exactly (case-sensitive). Returns
        /// -1 when none matches; with duplicate names the first one wins.
        /// </summary>
        private int GetGroupListId(string groupName)
        {
            int index = -1;
            for (int i = 0; i < _implant.HardwareElecGroupInfo.Count; i++)
            {
                if (_implant.HardwareElecGroupInfo[i].Name.Equals(groupName))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private void addNewGroupButton_Click(object sender, EventArgs e)
        {
            // The new group starts as 1 row by 8 columns with the implant's default spacing and
            // type. It is appended before the dialog opens because ElecPropForm takes the list and
            // an index, and it is removed again on cancel without writing a snapshot.
            SolsaTo.ElecGroupInfo newElecGroupInfo = new ElecGroupInfo(rows:1, cols:8, spacing:this._implant.DefaultElecSpacingMm, elecType:_implant.DefaultElecType, chansPerTrend:_piwSettings.DefaultMaxChansPerChanList, implantElecGroups:_implant.HardwareElecGroupInfo);
            _implant.HardwareElecGroupInfo.Add(newElecGroupInfo);
            int index = _implant.HardwareElecGroupInfo.Count - 1;
            PSLog.iElecGeoGen.Debug("Creating ElecPropForm");
            ElecPropForm tempElecPropForm = new ElecPropForm(_implant.HardwareElecGroupInfo, groupindex: index, useCase: ElecPropForm.UseCase.add);
            if (tempElecPropForm.ShowDialog() == DialogResult.OK)
            {
                _implant.HardwareElecGroupInfo[index] = tempElecPropForm._tempElecGroupInfo;
                SaveTempImpInfoAndUpdateButtons();
                GenElecGroupCtrls();
            }
            else
            {
                PSLog.iElecGeoGen.Debug("ElecPropForm cancelled. Removing new group.");
                _implant.HardwareElecGroupInfo.RemoveAt(index);
            }
        }

        /// <summary>
        /// Id 0 is added and the ids sorted, then the second-to-last id is loaded and the last one
        /// removed. Ids {1,2,3} become {0,1,2,3}: load 2, remove 3. Ids {1} become {0,1}: load 0,
        /// remove 1, and with a count of 2 the button is disabled.
        /// </summary>
        private void undoChangesButton_Click(object sender, EventArgs e)
        {
            List<int> tempIds = ImplantInfo.GetTempImplantInfoIds(_implantInfoDir);
            if (tempIds.Count() > 0)
            {
                tempIds.Add(0);
                tempIds.Sort();
                PSLog.iElecGeoGen.Debug("Loading penultimate implantInfo.xml file");
                _implant = ImplantInfo.LoadImplantInfo(_implantInfoDir, tempIds[tempIds.Count() - 2]);
                ImplantInfo.RmTempImpInfo(_implantInfoDir, tempIds[tempIds.Count() - 1]);
                GenElecGroupCtrls();
                if (tempIds.Count() == 2)
                {
                    undoChangesButton.Enabled = false;
                }

            }
            else
            {
                PSLog.iElecGeoGen.Error("Unable to recover previous implant state.");
                MessageBox.Show("Unable to recover previous implant state.", "", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                undoChangesButton.Enabled = false;
            }
        }

        /// <summary>
        /// After confirmation the whole implant folder is deleted recursively. _implantDeleted
        /// makes FormClosing report the deletion and write to the pipe.
        /// </summary>
        private void deleteImplantButton_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete " + _implant.ImplantName + "? This will delete any intracranial electrode coordinates and imaging associated with this implant as well.", "", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning).Equals(DialogResult.Yes))
            {
                // delete implant folder so that user isn't given option to reload on next time script is run
                FileMgmt.DirDelete(this._implantInfoDir, recursive: true);

                _implantDeleted = true;
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Implant " + _implant.ImplantName + " NOT deleted.");
            }
        }

        /// <summary>
        /// The implant name must be unique before anything is generated. Pending snapshots are then
        /// made permanent and the user names the montages. Files are generated only if at least one
        /// name is non-empty, but OK in the naming dialog always closes this form with DialogResult
        /// OK.
        /// </summary>
        private void doneButton_Click(object sender, EventArgs e)
        {
            if (!_implant.ImplantNameIsUnique(this._implantInfoDir, this._patientImagingRootDir))
            {
                System.Windows.Forms.MessageBox.Show("Implant name has already been used. Make the name unique.");

                this.implantNameTextBox.Focus();
                return;
            }

            // if temporary implantInfo exist, remove and store as regular implantInfo 
            CheckForUnsavedElecChanges();

            string bipolarMontageName = "";
            string referentialOlapMontageName = "";
            string referentialMontageName = "";
            string avgRefOlapMontageName = "";
            string avgRefMontageName = "";

            MontageNameAndMmxParamForm mntgNameForm = new MontageNameAndMmxParamForm(this._implant.ImplantName, this._patientImagingRootDir, this._mmxSettings, this._implant, this._nonIEegChanNames);
            bool montageNamesGiven = false;
            // The naming dialog's own DialogResult is checked after it closes. Any other result
            // leaves this form open.
            mntgNameForm.ShowDialog(this);
            if (mntgNameForm.DialogResult == DialogResult.OK)
            {
                bipolarMontageName = mntgNameForm._bipolarMontageName;
                referentialMontageName = mntgNameForm._referentialMontageName;
                referentialOlapMontageName = mntgNameForm._referentialOlapMontageName;
                avgRefMontageName = mntgNameForm._avgRefMontageName;
                avgRefOlapMontageName = mntgNameForm._avgRefOlapMontageName;
                if (bipolarMontageName != "" || referentialOlapMontageName != "" || referentialMontageName != "" || avgRefOlapMontageName != "" || avgRefMontageName != "")
                {
                    montageNamesGiven = true;
                }

                if(mntgNameForm._mmxSettingsChanged)
                {
                    // The edited settings are cloned before being saved to disk, so this form does
                    // not keep the dialog's object.
                    _mmxSettings = (MmxSettings)FileMgmt.CloneObject(mntgNameForm._tempMmxSettings);
                    _mmxSettings.SaveToDisk();
                }

                if (montageNamesGiven)
                {
                    try
                    {
                        // Returns the montage path, and the mmx path comes back through the ref
                        // argument. Both are used by FormClosing.
                        _mntgFullFname = MntgLib.GenMontageAndMmxFile(_implantInfoDir, _implant, _mmxSettings, ref _contactsMissedInBipolarMontage, bipolarMontageName, referentialMontageName, referentialOlapMontageName, avgRefMontageName, avgRefOlapMontageName, _nonIEegChanNames, ref this._mmxFullFname);
                    }
                    catch (Exception ex)
                    {
                        CloseDueToException(ex.Message);
                    }
                }

                this.DialogResult = DialogResult.OK;
                PSLog.iElecGeoGen.Debug("Done");
                Close();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            PSLog.iElecGeoGen.Debug("Cancel");
            Close();
        }
        
        /// <summary>
        /// Each text change made by the user renames the implant and writes a snapshot, so undo
        /// reverts a name change one step at a time.
        /// </summary>
        private void implantNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_generatingCtrls)
            {
                _implant.ImplantName = implantNameTextBox.Text;
                SaveTempImpInfoAndUpdateButtons();
            }
        }

        //update settings associated with present
        private void settingsButton_Click(object sender, EventArgs e)
        {
            // The dialog's settings are copied whatever the dialog result. Only when they changed
            // and the user agrees are the implant defaults overwritten and the groups set again
            // from the received XML.
            ImplantSettingsForm implantSettingsForm = new ImplantSettingsForm();
            implantSettingsForm.ShowDialog();
            _piwSettings = implantSettingsForm._tempSettings.ShallowCopy();

            if (implantSettingsForm._settingsChanged)
            {
                if (MessageBox.Show("Update implant " + _implant.ImplantName + " with new settings?", "Implant Settings Changed", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    _implant.DefaultElecSpacingMm = _piwSettings.DefaultElecSpacingMm;
                    _implant.DefaultElecType = _piwSettings.DefaultElecType;
                    _implant.StudyCreator = _piwSettings.StudyCreator;
                    _implant.DefaultMaxChansPerChanList = _piwSettings.DefaultMaxChansPerChanList;
                    MntgLib.SetImplantElecGroupsFromRcvdXml(ref _implant, _rcvdXmlMsgDoc, ref _chanDict, ref _nonIEegChanNames, _piwSettings, this._patientName, this);
                    GenElecGroupCtrls();
                }
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            // Opens the compiled help file at the page for channel names and electrode arrays.
            Help.ShowHelp(this,SolsaTo.Fnames.helpCompiledHtmlFname, string.Format("{0}.htm", SolsaTo.Fnames.htmHelpPages.chanNameAndElectrodeArrayDescrip));
        }

        private void sortButton_Click(object sender, EventArgs e)
        {
            // List.Sort uses ElecGroupInfo's own ordering. A snapshot is written before the
            // rebuild, so the sort can be undone.
            _implant.HardwareElecGroupInfo.Sort(); // sort the elec group
            SaveTempImpInfoAndUpdateButtons(); // update temporary impInfo.xml files so user can undo change if there's a mistake
            GenElecGroupCtrls(); // re-generate controls
        }

        /// <summary>
        /// Makes the temporary implant info permanent and disables the undo button.
        /// </summary>
        public void MakeTempImpInfoPermAndUpdateButtons()
        {
            PSLog.iElecGeoGen.Debug("Saving changes");
            // Folds pending snapshots into the permanent implant info and disables undo, since
            // there is nothing left to step back to.
            ImplantInfo.MakeTempImplantInfoPerm(_implantInfoDir);
            undoChangesButton.Enabled = false;
        }

        /// <summary>
        /// Called when user edits the implant, e.g. its electrode groups or its name.
        /// </summary>
        public void SaveTempImpInfoAndUpdateButtons()
        {
            PSLog.iElecGeoGen.Debug("Saving temp elec info");

            // save a temporary copy of this file so that the change can be undone
            if (_implant.SaveTempImplantInfo(_implantInfoDir))
            {
                // The undo button is enabled only when the snapshot was actually written.
                undoChangesButton.Enabled = true;
            }
        }

        /// <summary>
        /// Called at Done. If snapshots are pending, the implant is marked as edited and they are
        /// made permanent.
        /// </summary>
        public void CheckForUnsavedElecChanges()
        {
            if (ImplantInfo.TempImplantInfoExists(this._implantInfoDir))
            {
                _implantInfoEdited = true;
                MakeTempImpInfoPermAndUpdateButtons();
            }
        }

        /// <summary>
        /// Releases the folder lock, then on OK moves a temporary folder into the patient imaging
        /// root and sends the results through the pipe. A summary message is built from the flags
        /// set earlier.
        /// </summary>
        private void ChanGeometryGui_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool montageGenerated = false;
            bool mmxGenerated = false;
            bool userCanceled = false;

            // stop active lock
            if (_activeUser.UserCanWrite)
            {
                // The lock is stopped only when this user holds write access, so a blank
                // ActiveUser leaves others' locks alone.
                _activeUser.StopActiveUserLock();
            }

            if (DialogResult == DialogResult.OK)
            {
                if (_implantDirIsTemp) // if this was created just to store montage information, move it to it's final home
                {
                    // The destination is the patient imaging root plus the temp folder's last
                    // name. The montage and mmx paths are rebased onto it, so only their file
                    // names are kept.
                    string implantDestDir = Path.Combine(_patientImagingRootDir, FileMgmt.GetLastDirInPath(_implantInfoDir));

                    FileMgmt.DirMove(_implantInfoDir, implantDestDir);

                    if(_mntgFullFname != null)
                    {
                        _mntgFullFname = Path.Combine(implantDestDir, Path.GetFileName(_mntgFullFname));
                    }

                    if (_mmxFullFname != null)
                    {
                        _mmxFullFname = Path.Combine(implantDestDir, Path.GetFileName(_mmxFullFname));
                    }
                }

                if (_mntgFullFname != null)
                {
                    // A montage counts as generated only once its path was written to the pipe.
                    // The mmx counts only if its path is also non-null.
                    if (PipeWriteResults(_mntgFullFname, _mmxFullFname))
                    {
                        montageGenerated = true;
                        mmxGenerated = _mmxFullFname != null;
                    }
                }
            }
            else
            {
                userCanceled = true;
            }

            string printStr = null;
            List<String> filesGenerated = new List<String>();

            if (montageGenerated)
            {
                filesGenerated.Add("montage");
            }

            if (mmxGenerated)
            {
                filesGenerated.Add("mmx");
            }

            // Deletion is also sent through the pipe, with no mmx path.
            if (_implantDeleted)
            {
                printStr = "Implant " + _implant.ImplantName + " deleted.";
                
                //we need to update the mmx file to remove reference to this montage in the Lanrelor mmx file
                PipeWriteResults(_mntgFullFname, null);
            }
            else if (_implantDirIsTemp)
            {
                // print to screen - mainly for debugging convenience
                if (userCanceled) // "Cancel"
                {
                    // On cancel a temporary folder is deleted, so an unfinished new implant leaves
                    // nothing on disk.
                    FileMgmt.DirDelete(this._implantInfoDir, recursive: true);
                    printStr = "iEEG implant, montage, and mmx files NOT generated.";
                }
                else
                {
                    // With both files generated this reads "...generated: implant, montage, mmx".
                    printStr = FleshOutMsg("The following iEEG file(s) have been generated: implant,",filesGenerated);
                }
            }
            else if (_implantInfoEdited)
            {
                printStr = FleshOutMsg("iEEG implant edited and the following file(s) have been generated: ", filesGenerated);
            }
            else
            {
                if (montageGenerated)
                {
                    printStr = FleshOutMsg("The following iEEG file(s) have been generated: ", filesGenerated);
                }
                else
                {
                    printStr = "iEEG files not modified.";
                }
            }

            PSLog.iElecGeoGen.Debug(printStr);

            // The summary box is skipped when the argument check failed or patient information was
            // missing.
            if (_legalArgs)
            {
                MessageBox.Show(printStr);
            }
        }

        /// <summary>
        /// Adds the names after the stem, the first one after a space and the rest after ", ". For
        /// example "X:" with [montage, mmx] gives "X: montage, mmx". An empty list returns the stem
        /// unchanged.
        /// </summary>
        private string FleshOutMsg(string msgStem, List<String> filesGenerated)
        {
            for (int i = 0; i < filesGenerated.Count(); i++)
            {
                if (i == 0)
                {
                    msgStem = msgStem + " " + filesGenerated[i];
                }
                else
                {
                    msgStem = msgStem + ", " + filesGenerated[i];
                }
            }
            return msgStem;
        }

        /// <summary>
        /// Logs the message, shows it and closes the form. Close does not stop the caller, so every
        /// caller returns right after this call.
        /// </summary>
        private void CloseDueToException(string exMsg)
        {
            PSLog.iElecGeoGen.Error(exMsg);
            MessageBox.Show("Closing application due to: " + exMsg,"",MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Close();
        }

    }
}
