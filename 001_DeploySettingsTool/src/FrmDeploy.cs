/*
 * Edits named deployment configurations and runs a settings deployment with the selected one,
 * writing progress to the form's own log. All configuration state lives in the shared
 * DeployParams.Instance, which holds a dictionary of configurations and the name of the selected
 * one. UpdateData(true) copies the Settings tab controls into a new DeployConfig stored as the
 * selected one, and UpdateData(false) copies the selected config back into the controls. The
 * configuration combo box handlers call these two in pairs so edits are saved before the selection
 * changes. Running validates the form, switches to the Log tab and calls SettingsMover steps in a
 * fixed order, stopping at the first step that reports failure. The form is itself the IDeployLog,
 * counting errors for the caption and for the auto-close decision.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using JalveTia;

namespace DeploySettingsTool
{
    public partial class FrmDeploy : Form, IDeployLog
    {
        /// <summary>
        /// When set before the form loads and a configuration is selected, Form1_Load forces
        /// auto-close to Always and starts timer1, whose first tick runs the deployment with no
        /// user input.
        /// </summary>
        public bool AutoRun = false;
        public bool QuietMode = false; // do not inform about manual OEM steps

        /// <summary>
        /// Set while UpdateConfigList rebuilds the combo box, so the SelectedIndexChanged it raises
        /// only reloads the controls and does not save them over a configuration or change the
        /// selected name.
        /// </summary>
        bool IgnoreComboBoxChange = false;

        //-------------------------------------------------------------
        public FrmDeploy()
        {
            // The /d switch must appear as a separate, exact command-line argument; it only shows
            // a message box before the controls are built.
            if (Array.IndexOf(Environment.GetCommandLineArgs(), "/d") > -1)
            {
                MessageBox.Show("Debug mode");
            }

            InitializeComponent();

            // fill OEM selection combo box
            var oemConfigurables = PsOEMAction.GetConfigurableOEMs();
            // Each item keeps its OEM package in Tag, so UpdateData can match it by reference when
            // loading and hand it back when saving.
            for (int i=0; i<oemConfigurables.Count; i++)
            {
                var oem = oemConfigurables[i]; // OEM definition
                string name = PsOEMInfo.GetOEMDisplayName(oem);

                var item = new ComboItemWithTag { Text = name, Tag = oem };
                cbOEM.Items.Add(item);
            }

            // Requires GetConfigurableOEMs to return at least one entry, since index 0 must exist.
            cbOEM.SelectedIndex = 0;
        }

        /// <summary>
        /// Shortcut to the shared DeployParams.Instance; every configuration read and write in this
        /// form goes through it.
        /// </summary>
        DeployParams Params
        {
            get { return DeployParams.Instance; }
        }


        // Get/update data from/to controls
        bool UpdateData(bool bSaveAndValidate)
        {
            // Saving builds a fresh DeployConfig rather than editing the selected one, so any
            // DeployConfig field not set below starts at its default after every save.
            if (bSaveAndValidate) // save data to params
            {
                DeployParams.DeployConfig pc = new DeployParams.DeployConfig();


                pc.FromPath = tbFromPath.Text;
                // Only the from path is checked; when it is not an existing folder, nothing is
                // stored and false is returned, so Save and Run stop.
                if (!Directory.Exists(pc.FromPath))
                {
                    MessageBox.Show("Invalid from path");
                    return false;
                }

                pc.DestPath = tbDestPath.Text;

                pc.PrefStoreType = GetPrefSelection();

                pc.ShareDefs = cbShare.Checked;
                pc.SharePath = tbSharePath.Text;

                pc.ImagingPath = tbImagingPath.Text;

                var selOem = (cbOEM.SelectedItem as ComboItemWithTag);
                if (selOem != null)
                {
                    pc.SelectOemPackage(selOem.Tag);
                }

                pc.BatFile = tbBatFile.Text;

                // The item index is cast straight to AutoCloseType, so the enum order must match
                // the order of the three combo items.
                pc.AutoClose = (DeployParams.AutoCloseType) cbAutoCloseType.SelectedIndex;
                pc.SaveLogOnExit = cbSaveLogOnExit.Checked;

                Params.SelectedDeployConfig = pc;
            }
            else // load data from params
            {
                var pc = Params.SelectedDeployConfig;
                // With no selected configuration, the controls are left unchanged and false is
                // returned.
                if (pc == null)
                {
                    return false;
                }

                tbFromPath.Text = pc.FromPath;

                tbDestPath.Text = pc.DestPath;
                SetPrefSelection(pc.PrefStoreType);

                cbShare.Checked = pc.ShareDefs;
                tbSharePath.Text = pc.SharePath;

                tbImagingPath.Text = pc.ImagingPath;

                for (int i=0; i<cbOEM.Items.Count; i++)
                {
                    var item = cbOEM.Items[i] as ComboItemWithTag;
                    // Compared by reference, so the package must be the same instance the combo
                    // was filled with; if none matches, the previous OEM selection stays.
                    if (item!=null && item.Tag == pc.SelectedOemPackage)
                    {
                        cbOEM.SelectedIndex = i;
                        break;
                    }
                }

                tbBatFile.Text = pc.BatFile;

                cbAutoCloseType.SelectedIndex = (int) pc.AutoClose;
                cbSaveLogOnExit.Checked = pc.SaveLogOnExit;
            }
            
            return true;
        }

        void UpdateConfigList()
        {
            // Setting cbConfiguration.Text below raises SelectedIndexChanged; the flag keeps that
            // event from saving the controls into the wrong configuration.
            IgnoreComboBoxChange = true;
            cbConfiguration.Items.Clear();
            foreach (var p in Params.DeployConfigs)
            {
                cbConfiguration.Items.Add(p.Key);
            }

            if (Params.SelectedDeployConfig == null)
            {
                // When the selected name resolves to no configuration, the first dictionary key is
                // chosen; on an empty dictionary FirstOrDefault gives a default pair whose Key is
                // null.
                Params.SelectedDeployConfigName = Params.DeployConfigs.FirstOrDefault().Key;
            }

            cbConfiguration.Text = Params.SelectedDeployConfigName;

            IgnoreComboBoxChange = false;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // load config
            try
            {
                // Loaded only once; a failed load is reported and the form carries on with
                // whatever DeployParams already holds.
                if (!Params.Loaded)
                {
                    Params.Load();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Saved configurations not loaded: {ex.Message}");
            }


            UpdateConfigList();
            cbConfiguration.Text = Params.SelectedDeployConfigName;
            UpdateData(false); // send data to UI

            cbSysInfo.SelectedIndex = 0;

            // Formats the file version as major.minor.build, with minor and build padded to two
            // digits, e.g. 3.4.12 shows as 3.04.12.
            lVersion.Text = "Build " + GetTimeStamp();

            if (AutoRun && Params.SelectedDeployConfig != null)
            {
                // Forcing Always on the in-memory config makes an unattended run close the form
                // whatever was stored; the combo box is updated too, because bRun_Click reads it
                // back through UpdateData(true).
                Params.SelectedDeployConfig.AutoClose = DeployParams.AutoCloseType.Always;
                cbAutoCloseType.SelectedIndex = (int)(Params.SelectedDeployConfig?.AutoClose);
                timer1.Enabled = true;
            }
        }

        private string GetTimeStamp()
        {
            // CodeBase is a file URI; Uri.LocalPath turns it into a plain file path that
            // FileVersionInfo accepts.
            FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            return $"{verInfo.FileMajorPart}.{verInfo.FileMinorPart:00}.{verInfo.FileBuildPart:00}";
        }

        private void bSave_Click(object sender, EventArgs e)
        {
            // The controls are stored into the selected configuration first; an invalid from path
            // cancels the save.
            if (UpdateData(true))
            {
                Params.Save();
                MessageBox.Show($"{Params.DeployConfigs.Count} configuration(s) saved.\nNote: settings on Log page are per configuration.");
            }
        }


        //-------------------------------------------------------------
        // Browse folders to change from path
        private void bFromPathBrowse_Click(object sender, EventArgs e)
        {
            using FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The text box holds the compact form of the path; ExtendFromPath expands it for the
            // dialog, and CompactFromPath converts the chosen folder back.
            dlg.SelectedPath = Params.ExtendFromPath(tbFromPath.Text);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbFromPath.Text = Params.CompactFromPath(dlg.SelectedPath);
            }
        }

        // Browse folders to change destination path
        private void bDestPathBrowse_Click(object sender, EventArgs e)
        {
            using FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = tbDestPath.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbDestPath.Text = dlg.SelectedPath;
            }
        }

        private void bSharePathBrowse_Click(object sender, EventArgs e)
        {
            using FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = tbSharePath.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbSharePath.Text = dlg.SelectedPath;
            }
        }

        // Set preference type to preferences file and destination path to default
        private void bDestDefault_Click(object sender, EventArgs e)
        {
            tbDestPath.Text = PsCommonSettings.DefaultSupportFileDir;
            // Index 2 is the third cbPrefSource item, the preferences XML file option.
            SetPrefSelection(2);
        }

        // Set/get preference storage type selection in UI
        void SetPrefSelection(int index)
        {
            cbPrefSource.SelectedIndex = index;
        }

        int GetPrefSelection()
        {
            return cbPrefSource.SelectedIndex;
        }

        // Show values from current PC
        private void bDestCurrent_Click(object sender, EventArgs e)
        {
            using FrmCurParams dlg = new FrmCurParams();
            // Each value from the dialog is applied only when set: a null path or a negative
            // PrefType or UseShare leaves that control unchanged, and any nonzero UseShare checks
            // the box.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.DefPath != null)
                    tbDestPath.Text = dlg.DefPath;

                if (dlg.PrefType >= 0)
                    SetPrefSelection(dlg.PrefType);

                if (dlg.UseShare >= 0)
                    cbShare.Checked = (dlg.UseShare != 0);

                if (dlg.SharePath != null)
                    tbSharePath.Text = dlg.SharePath;
            }
        }

        private void bImagingFolderBrowse_Click(object sender, EventArgs e)
        {
            using FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = tbImagingPath.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbImagingPath.Text = dlg.SelectedPath;
            }
        }

        void DoRun()
        {
            // Quick system info is logged first, then each SettingsMover step runs in order; a
            // step returning false ends the run, which also skips the restart and the manual-step
            // notice.
            SysInfo sys = new SysInfo(this);
            sys.QuickInfo();

            Info("---------------------");

            SettingsMover mover = new SettingsMover(this);

            if (!mover.StopUsingApps()) return;
            if (!mover.SaveBackup()) return;
            if (!mover.DeployDefinitions()) return;
            if (!mover.DeployValues()) return;
            // This step's result is not checked, so the run goes on to the extra program and the
            // restart either way.
            mover.DeployOemSpecific();
            // An empty Additional program box skips the extra tool.
            if (tbBatFile.Text != "")
                mover.RunExtraTool(tbBatFile.Text);

            if (!mover.RestartUsingApps()) return;

            if (!QuietMode)
            {
                mover.InformOemManualSteps();
            }
        }

        //-------------------------------------------------------------
        // Run the settings move
        private void bRun_Click(object sender, EventArgs e)
        {

            // Invalid input keeps the Settings tab shown, and nothing runs.
            if (!UpdateData(true))
                return;

            tabControl1.SelectedIndex = 1;  // show Log tab
            lWaitDone.Visible = true;
            try
            {
                DoRun();

                Info("---------------------");
                Info("Done, {0} error(s)", nErrors);

                // Close program at specified exit conditions
                switch (Params.SelectedDeployConfig?.AutoClose)
                {
                    // nErrors counts every Error call since the last Clear, earlier runs included,
                    // so OnSuccess closes only if the log holds no errors at all.
                    case DeployParams.AutoCloseType.OnSuccess:
                        if (nErrors == 0)
                        {
                            Info("Success, closing");
                            Close();
                        }

                        break;

                    case DeployParams.AutoCloseType.Always:
                        Info("Auto-closing");
                        Close();
                        break;

                    // Also reached when no configuration is selected, because the null-conditional
                    // access yields null.
                    default:
                        bClose2.Visible = true;  // show Close button (on log window)
                        break;
                }

                lWaitDone.Visible = false;  // stop showing wait message
            }
            catch (Exception ex)
            {
                // On an exception the wait message stays visible and the Close button stays
                // hidden.
                LogString(true, "Unexpected exception: {0}", ex.Message);
            }
        }

        #region Log Handling
        void LogString(bool error, string format, params object[] obj)
        {
            string msg = string.Format(format, obj);
            if (error) msg = "ERROR: " + msg;

            tbLog.Text = tbLog.Text + msg + "\r\n"; // do NOT use AppendText, it messes up character order!!
            tbLog.SelectionStart = tbLog.Text.Length; // Keeps it scrolled at bottom - track new log entries            
        }

        public void Info(string format, params object[] obj)
        {
            LogString(false, format, obj);
        }

        /// <summary>
        /// Read by the caption update and by the auto-close check in bRun_Click; reset only by the
        /// Clear button.
        /// </summary>
        int nErrors;
        public void Error(string format, params object[] obj)
        {
            LogString(true, format, obj);
            nErrors++;
            this.Text = String.Format("{0}, {1} Error(s)", Caption, nErrors);
        }

        const string Caption = "Lanrelor Settings Deployment";

        void DoSaveLog()
        {
            // The log file is named after the machine and kept in DeployParams.ProcessFolder; each
            // save appends a separator, a timestamp and the whole log, so repeated saves repeat
            // earlier text.
            string logFile = Path.Combine(DeployParams.ProcessFolder, Environment.MachineName) + ".log";
            File.AppendAllText(logFile, "------------\r\n" + DateTime.Now.ToString() + "\r\n");
            File.AppendAllText(logFile, tbLog.Text);
        }

        // Save log to file machineName.log, including the current data/time
        private void bSaveLog_Click(object sender, EventArgs e)
        {
            DoSaveLog();
        }

        // Clear log content and error count (on form caption)
        private void bClearLog_Click(object sender, EventArgs e)
        {
            tbLog.Text = "";
            nErrors = 0;
            Text = String.Format(Caption);
        }
        #endregion


        private void FrmDeploy_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saving on exit is skipped when the log is empty.
            if (cbSaveLogOnExit.Checked && tbLog.Text.Length > 0)
            {
                DoSaveLog();
            }
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void bClose2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Chooses how msinfo32 starts: index 1 writes a text report and 2 an NFO file, both named
        /// after the machine, while 3 leaves args empty so the tool opens its own window.
        /// </summary>
        private void cbSysInfo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string args = "";
            switch (cbSysInfo.SelectedIndex)
            {
                case 0: // nothing selected
                    return;

                case 1: // Report
                    string reportName = Path.Combine(DeployParams.ProcessFolder, Environment.MachineName) + ".txt";
                    args = $"/report \"{reportName}\"";
                    break;

                case 2: // NFO
                    string nfoName = Path.Combine(DeployParams.ProcessFolder, Environment.MachineName) + ".nfo";
                    args = $"/nfo \"{nfoName}\"";
                    break;
            }

            // Resetting to 0 re-enters this handler, which returns at case 0, and leaves the box
            // ready for the next pick.
            cbSysInfo.SelectedIndex = 0;

            try
            {
                Process.Start("msinfo32", args);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled first so the run happens only once; bRun_Click is given null sender and
            // args, which it does not use.
            timer1.Enabled = false;
            bRun_Click(null, null);
        }

        private void butAdd_Click(object sender, EventArgs e)
        {
            using FrmInput frm = new FrmInput();
            if (DialogResult.OK == frm.ShowDialog(this))
            {
                // Assigning by key replaces any existing configuration of the same name with an
                // empty one.
                Params.DeployConfigs[frm.Input] = new DeployParams.DeployConfig();

                Params.SelectedDeployConfigName = frm.Input;
                UpdateConfigList();
            }
        }

        private void butRename_Click(object sender, EventArgs e)
        {
            using FrmInput frm = new FrmInput();

            // The dialog opens prefilled with the current name.
            string oldName = frm.Input = Params.SelectedDeployConfigName;
            if (DialogResult.OK == frm.ShowDialog(this))
            {
                string newName = frm.Input;

                if (newName != oldName)
                {
                    // save current data and add a copy under different name
                    UpdateData(true);
                    // The saved config object moves under the new key before the old key is
                    // removed; an existing config with the new name is overwritten.
                    Params.DeployConfigs[newName] = Params.DeployConfigs[Params.SelectedDeployConfigName];

                    Params.SelectedDeployConfigName = newName;
                    Params.DeployConfigs.Remove(oldName);

                    UpdateConfigList();
                }
            }
        }

        private void butDelete_Click(object sender, EventArgs e)
        {
            // At least one configuration must remain, so UpdateConfigList always has a first key
            // to select.
            if (Params.DeployConfigs.Count < 2)
            {
                MessageBox.Show("Cannot delete the last configuration");
                return;
            }

            if (MessageBox.Show("Do you want to delete this configuration?", "", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            Params.DeployConfigs.Remove(Params.SelectedDeployConfigName);

            // After removal, the first remaining key becomes the selection.
            Params.SelectedDeployConfigName = Params.DeployConfigs.FirstOrDefault().Key;
            UpdateConfigList();
        }

        private void cbConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IgnoreComboBoxChange)
            {
                // The controls still show the previous configuration here, so they are saved under
                // the old name before the selected name changes; the new one is then loaded.
                UpdateData(true); // save current config
                Params.SelectedDeployConfigName = cbConfiguration.Text;
            }
            UpdateData(false); // and display the new config
        }

        /// <summary>
        /// Pairs a display name with its OEM package; ComboBox shows the text returned by ToString.
        /// </summary>
        public class ComboItemWithTag
        {
            public String Text;
            public PsOEMInfo.OEMPackage Tag;

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
