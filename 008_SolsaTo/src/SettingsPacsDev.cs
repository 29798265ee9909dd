/*
 * Keeps one process-wide set of PACS query/retrieve and diagnostic options, stored as XML. The
 * first read of Instance loads the permanent file, or creates it from field defaults, and rewrites
 * it whenever its stored VersionSignature differs from CurrentVersionSignature. Saving goes
 * through a backup manager that supplies a working path and then commits it, and loading renames
 * an obsolete class name in the XML before deserializing. Two static helpers read or write only
 * the PacsQueryRetrieveEnabled node of a given file and leave the in-memory Instance as it was.
 */
using System;
using System.Windows.Forms;

using System.IO;
using System.Xml;

namespace SolsaTo
{
    // =========================== SettingsPACS is singleton pattern class

    
	public class SettingsPacsDev
	{
        /// <summary>
        /// Set to CurrentVersionSignature on each save; on load through Instance, any other value
        /// makes the permanent file be rewritten.
        /// </summary>
        public long VersionSignature;
        public static long CurrentVersionSignature = 20251008;

        /// <summary>
        /// Field initializers are the values written when no file exists yet; fields without one
        /// are written as false or 0.
        /// </summary>
        public bool AutoRun_StorageSCP_During_PacsQueryResults = true;

        public bool PacsQueryRetrieveEnabled;

        public bool Study_Level_Query_Disables_QueryParameterUI;

        // ============================================================
        public int Study_Level_Query_Response_Limit = 500;

        public bool Log_Dicom_Message_Body_C_Find_Series_Request;
        public bool Log_Dicom_Message_Body_C_Find_Series_Response;
        public bool Log_Dicom_Message_Body_C_Find_Image_Request;
        public bool Log_Dicom_Message_Body_C_Find_Image_Response;
        public bool Log_Dicom_Message_Body_C_Find_Study_Request = true;
        public bool Log_Dicom_Message_Body_C_Find_Study_Response = true;
        public bool Log_Dicom_Message_Body_C_Move_Request;
        public bool Log_Dicom_Message_Body_C_Move_Response;
        public bool Log_Dicom_Message_Body_C_Get_Request;
        public bool Log_Dicom_Message_Body_C_Get_Response;
        public bool Log_Dicom_Message_Body_C_Store_Request;
        public bool Log_Dicom_Message_Body_C_Store_Response;

        public int Include_Limited_Modalities_In_C_Find_For_Study;

        public bool Run_Pseudo_Unit_Test_Upon_MainForm_Load;

        public bool Discover_Series_After_Initial_Query;

        public bool Discover_Images_After_Initial_Query;
        public bool Discover_Images_For_Selected_Series;
        public bool Discover_Images_For_All_Series_After_Selected;

        public bool Discover_Images_For_All_Series_In_Batch;
        public bool Show_Column_Study_TotalImagesInStudy;
        public bool Show_Column_Series_TotalSeriesInStudy;

        public bool AutoSelect_First_Study_After_Study_Level_Query;

        public bool AutoSelect_First_Series_After_Study_Selected;

        public int Invoke_Method_RunMoveAsync_Version = 5;
        public int Invoke_DiscoverSelectedStudyMetaData_Version = 2;

        public int AutoQuery_Studies_Milliseconds_After_Form_Load = 50;

        public int Log_Exceptions_Using_Verbosity;

        public bool Show_Study_Grid_Developer_Menu_Items;

        public bool Show_Add_Text_To_Log_File_Controls;

        public bool Study_Date_Range_Remembers_Last_Checked_State;

        public bool AutoQuery_Studies_Enabled;

        public bool Pixel_Discovery_Retrieves_Image_Early = true;

        public bool Show_Reason_Retrieve_Button_Is_Disabled;

        public bool Leave_Retrieve_Button_Enabled_Always = true;

        public int Review_Images_In_Folder_N_Levels_Up_From_Best;

        /// <summary>
        /// Both cancellation timeouts are in milliseconds, so 5000 means five seconds.
        /// </summary>
        public int Cancel_Pixel_Discovery_Timeout_MS = 5000;

        public int Cancel_Active_Operation_Timeout_MS = 5000;

        public int C_Get_Proposes_SOP_Classes_In_Category = 5;

        public bool C_Get_Requests_Uncompressed_Checkbox_Enabled;
        public bool C_Get_Requests_Uncompressed_Checkbox_Checked = true;
        public bool Storage_SCP_Can_Proposes_Uncompressed_TS;

        /// <summary>
        /// Path of the file last loaded into or saved from this instance; SaveToFile writes back to
        /// it.
        /// </summary>
        private string _sFilePath;

        /// <summary>
        /// Private, so outside code cannot create extra instances; the class's own static methods
        /// still create them when loading or building defaults.
        /// </summary>
        private SettingsPacsDev()
        {
        }

        /// <summary>
        /// Lazy's default mode creates the value once even with concurrent callers, so the first
        /// users of Instance share one load of the file; an exception thrown by that load is cached
        /// and rethrown on every later access.
        /// </summary>
        private static readonly System.Lazy<SettingsPacsDev> _lazy = new System.Lazy<SettingsPacsDev>(() =>
        {
            return ReadAndUpdatePacsDevSettingsFromPermFile();
        });

        public static SettingsPacsDev Instance => _lazy.Value;

        /// <summary>
        /// Excluded from XML serialization, so the path exists only in memory and is set by loading
        /// or saving.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FilePath
        {
            get { return _sFilePath; }
        }

        /// <summary>
        /// Relies on _sFilePath, which the Instance object always has set, because creating it
        /// either loaded or saved the permanent file.
        /// </summary>
        public void SaveToFile()
        {
            SaveSettingsToFile(_sFilePath, true);
        }







        public void SaveSettingsToPermFile(bool bBackupOnOverwrite = true) {
            SaveSettingsToFile(Fnames.pacsDevSettingsFullFname, bBackupOnOverwrite);
        }

        // ========================================================
        public void SaveSettingsToFile(string settingsFullFname, bool bBackupOnOverwrite = true) {
            VersionSignature = CurrentVersionSignature;
            MultiGenerationBackupManager backupManager = new MultiGenerationBackupManager(settingsFullFname);
            string settingsWorkingFname = backupManager.AlternateFilePath;
            FileMgmt.Object2Xml(this, settingsWorkingFname);
            backupManager.Commit();
            _sFilePath = settingsFullFname;
        }

        // ================================================================
        public static SettingsPacsDev GetSettingsFromFile(string settingsFullFname) {
            string xml = File.ReadAllText(settingsFullFname);
            while (xml.IndexOf(_sObsoleteClassName) > 0)
            {
                xml = xml.Replace(_sObsoleteClassName, "SettingsPacsDev");
            }
            SettingsPacsDev settings =
                (SettingsPacsDev)FileMgmt.Xml2Object(xml, typeof(SettingsPacsDev));
            settings._sFilePath = settingsFullFname;
            return settings;
        }

        [Obsolete("This method is obsolete.  Use the singleton accessor (SettingsPacsDev.Instance) which uses ReadAndUpdatePacsDevSettingsFromPermFile() to managed the XML file.")]
        public static SettingsPacsDev GetPacsDevSettingsFromPermFile() {
            SettingsPacsDev pacsDevSettings = new SettingsPacsDev();
            if (File.Exists(Fnames.pacsDevSettingsFullFname))
            {
                pacsDevSettings = SettingsPacsDev.GetSettingsFromFile(Fnames.pacsDevSettingsFullFname);
            }
            else
            {
                pacsDevSettings.SaveSettingsToFile(Fnames.pacsDevSettingsFullFname);
            }

            return pacsDevSettings;
        }

        /// <summary>
        /// Three outcomes: no file, so defaults are saved; a file whose signature matches, so it is
        /// used unchanged; a file with another signature, so its loaded values are kept and saved
        /// again with the current signature.
        /// </summary>
        private static SettingsPacsDev ReadAndUpdatePacsDevSettingsFromPermFile() {
            string sMethod = PsSrc.StaticMethod();
            PSLog.PacsQry.DebugDF(() => $"{sMethod} Begins.");

            SettingsPacsDev permSettings = new SettingsPacsDev();
            bool needsSaveToPermFile = true;
            if (File.Exists(Fnames.pacsDevSettingsFullFname))
            {
                PSLog.PacsQry.DebugDF(() => $"{sMethod} Reading {Fnames.pacsDevSettingsFullFname.QuotedSafely()}.");
                permSettings = SettingsPacsDev.GetSettingsFromFile(Fnames.pacsDevSettingsFullFname);
                if (permSettings != null && permSettings.VersionSignature == CurrentVersionSignature)
                {
                    needsSaveToPermFile = false;
                }
            }

            if (needsSaveToPermFile)
            {
                PSLog.PacsQry.DebugDF(() => $"{sMethod} Writing {Fnames.pacsDevSettingsFullFname.QuotedSafely()} version {CurrentVersionSignature} over {permSettings.VersionSignature}");
                permSettings.SaveSettingsToFile(Fnames.pacsDevSettingsFullFname);
            }
            else
            {
                PSLog.PacsQry.DebugDF(() => $"{sMethod} No update required");
            }

            PSLog.PacsQry.DebugDF(() => $"{sMethod} Ends.  with VersionSignature={permSettings.VersionSignature}");
            return permSettings;
        }




        // ==========================================================   
        public static bool GetPacsEnabledSettingFromFile(string pacsDevSettingFullFname)
        {
            bool ret;
            try
            {
                if (!File.Exists(pacsDevSettingFullFname))
                {
                    SettingsPacsDev settings = new SettingsPacsDev();
                    settings.SaveSettingsToFile(pacsDevSettingFullFname);
                    ret = settings.PacsQueryRetrieveEnabled;
                }
                else
                {
                    bool.TryParse(FileMgmt.GetXMLNodeValue(pacsDevSettingFullFname, "PacsQueryRetrieveEnabled"), out bool val_bool);
                    ret = val_bool;
                }
            }
            catch (Exception ex)
            {
                PSLog.Core.Error($"GetPacsEnabledSettingFromFile: Error reading PacsQueryRetrieveEnabled from {pacsDevSettingFullFname}: {ex.Message}");
                MessageBox.Show($"Error reading PACS setting: {ex.Message}", "PACS Setting Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Creates the file from defaults when absent, otherwise edits only this node as lowercase
        /// "true" or "false", so other stored options are kept. The Instance object is not updated.
        /// A notice appears only when enabling, owned by parentForm if given; errors are logged and
        /// shown rather than thrown.
        /// </summary>
        public static void SetPacsEnabledSettingInFile(string pacsDevSettingFullFname, bool pacsEnabled, Form parentForm = null)
        {
            try
            {
                if (!File.Exists(pacsDevSettingFullFname))
                {
                    SettingsPacsDev settings = new SettingsPacsDev();
                    settings.PacsQueryRetrieveEnabled = pacsEnabled;
                    settings.SaveSettingsToFile(pacsDevSettingFullFname);
                }
                else
                {
                    FileMgmt.SetXMLNodeValue(pacsDevSettingFullFname, "PacsQueryRetrieveEnabled", pacsEnabled.ToString().ToLower());
                }

                if (pacsEnabled)
                {
                    if (parentForm == null)
                    {
                        MessageBox.Show("PACS is now an option for imaging import. You will need to do additional configuration of Lanrelor and your PACS for this to be functional, if you have not already done so. Contact support@imagingvendor.example for help.", "PACS Query/Retrieve Enabled", MessageBoxButtons.OK);
                    }
                    else
                    {
                        MessageBox.Show(parentForm, "PACS is now an option for imaging import. You will need to do additional configuration of Lanrelor and your PACS for this to be functional, if you have not already done so. Contact support@imagingvendor.example for help.", "PACS Query/Retrieve Enabled", MessageBoxButtons.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                PSLog.Core.Error($"SetPacsEnabledSettingInFile: Error writing PacsQueryRetrieveEnabled to {pacsDevSettingFullFname}: {ex.Message}");
                MessageBox.Show($"Error writing PACS setting: {ex.Message}", "PACS Setting Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Class name that GetSettingsFromFile replaces in the XML text so that files containing it
        /// still deserialize as SettingsPacsDev.
        /// </summary>
        private const string _sObsoleteClassName = "SettingsPACS";
	}
}
