using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaTo
{
    /// <summary>
    /// A recorded channel's name with the electrode group (its character prefix) and the contact
    /// number it was read as, e.g. "LA1-Ref", "LA", 1.
    /// </summary>
    public class AsRecordedChan
    {
        public string ChanName = "";
        public string ElecGroupName = "";
        public int ContactNum;

        public AsRecordedChan() { }

        public AsRecordedChan(string chanName, string elecGroupName, int contactNum)
        {
            ChanName = chanName;
            ElecGroupName = elecGroupName;
            ContactNum = contactNum;
        }

        /// <summary>
        /// The electrode's name without the reference: "LA1-Ref" gives "LA1", "LA1" stays.
        /// </summary>
        public static string DeRefChanName(string chanName)
        {
            return chanName.Split('-')[0];
        }
    }

    /// <summary>
    /// The channel names of a recording as one text, separated by spaces; a name with a space is
    /// quoted.
    /// </summary>
    public class EEGChannelList
    {
        string _list = "";

        public void AppendListItem(string chanName)
        {
            if (_list != "")
                _list += " ";
            _list += chanName.Contains(' ') ? "\"" + chanName + "\"" : chanName;
        }

        public string GetList()
        {
            return _list;
        }
    }

    /// <summary>
    /// An iEEG implant: its electrode groups and the channels recorded from it, saved as XML in its
    /// implant (iLoc) folder. Each edit may be saved as a numbered temporary copy beside it, so that
    /// edits can be undone one at a time until the newest copy is made permanent.
    /// </summary>
    public class ImplantInfo
    {
        const string implantFname = "implant";
        const string implantFnameExt = ".psobj";

        public string ImplantName = "";
        public string StudyCreator = "";
        public string PsVersion = Global.PsVersion;
        public double DefaultElecSpacingMm;
        public ElecType DefaultElecType;
        public int DefaultMaxChansPerChanList;
        public ImplantStateOfCompletion ImplantState = ImplantStateOfCompletion.NewlyCreated;
        public List<ElecGroupInfo> HardwareElecGroupInfo = new List<ElecGroupInfo>();
        public List<AsRecordedChan> AsRecordedChanNameMapping = new List<AsRecordedChan>();
        public List<string> RecordedChannels = new List<string>();

        string _patientImagingRootDir; // the default name is made unique among the implants there

        public ImplantInfo() { }

        /// <summary>
        /// A new implant with the electrode defaults of the imaging settings.
        /// </summary>
        public ImplantInfo(string implantName, string studyCreator, string patientImagingRootDir)
        {
            Settings settings = Settings.GetSettingsFromPermFile();
            ImplantName = implantName;
            StudyCreator = studyCreator;
            DefaultElecSpacingMm = settings.DefaultElecSpacingMm;
            DefaultElecType = settings.DefaultElecType;
            DefaultMaxChansPerChanList = settings.DefaultMaxChansPerChanList;
            _patientImagingRootDir = patientImagingRootDir;
        }

        /// <summary>
        /// Names a new implant after the patient and today, e.g. "LeeAnn_20240131", adding "_2",
        /// "_3" ... while another implant of the patient has that name.
        /// </summary>
        public void SetDefaultImplantName(string patientName)
        {
            string name = patientName + "_" + DateTime.Now.ToString("yyyyMMdd");
            ImplantName = name;
            for (int i = 2; _patientImagingRootDir != null && !ImplantNameIsUnique(null, _patientImagingRootDir); i++)
                ImplantName = name + "_" + i;
        }

        /// <summary>
        /// False when an implant folder of the patient other than implantDir has an implant of this
        /// name.
        /// </summary>
        public bool ImplantNameIsUnique(string implantDir, string patientImagingRootDir)
        {
            foreach (string dir in FindiLocDirs(patientImagingRootDir))
                if (dir != implantDir && LoadImplantInfo(dir).ImplantName == ImplantName)
                    return false;
            return true;
        }

        /// <summary>
        /// The implant folders in the patient's imaging folder; with a channel list (as
        /// EEGChannelList gives it), only those whose implant was made for those channels.
        /// </summary>
        public static List<string> FindiLocDirs(string patientImagingRootDir, string chanList = null)
        {
            var dirs = new List<string>();
            foreach (string dir in Directory.GetDirectories(patientImagingRootDir))
                if (File.Exists(ImplantFullFname(dir, 0)) && (chanList == null || LoadImplantInfo(dir).RecordedChannelsListGet() == chanList))
                    dirs.Add(dir);
            return dirs;
        }

        /// <summary>
        /// The implant file (tempId 0) or its temporary copy tempId.
        /// </summary>
        static string ImplantFullFname(string implantDir, int tempId)
        {
            return Path.Combine(implantDir, implantFname + (tempId > 0 ? "_" + tempId : "") + implantFnameExt);
        }

        public static ImplantInfo LoadImplantInfo(string implantDir, int tempId = 0)
        {
            return (ImplantInfo)FileMgmt.Xml2Object(File.ReadAllText(ImplantFullFname(implantDir, tempId)), typeof(ImplantInfo));
        }

        void Save(string fullFname)
        {
            PsVersion = Global.PsVersion;
            FileMgmt.Object2Xml(this, fullFname);
        }

        public void SaveImplantInfo(string implantDir)
        {
            Save(ImplantFullFname(implantDir, 0));
        }

        /// <summary>
        /// Saves the implant as the next temporary copy; false, logged, when it could not.
        /// </summary>
        public bool SaveTempImplantInfo(string implantDir)
        {
            try
            {
                List<int> ids = GetTempImplantInfoIds(implantDir);
                Save(ImplantFullFname(implantDir, ids.Count == 0 ? 1 : ids.Max() + 1));
                return true;
            }
            catch (Exception ex)
            {
                PSLog.iElecGeoGen.Error("Unable to save a temporary copy of the implant in " + implantDir + ": " + ex.Message);
                return false;
            }
        }

        public static List<int> GetTempImplantInfoIds(string implantDir)
        {
            var ids = new List<int>();
            foreach (string fname in Directory.GetFiles(implantDir, implantFname + "_*" + implantFnameExt))
                if (int.TryParse(Path.GetFileNameWithoutExtension(fname).Substring(implantFname.Length + 1), out int id))
                    ids.Add(id);
            return ids;
        }

        public static bool TempImplantInfoExists(string implantDir)
        {
            return GetTempImplantInfoIds(implantDir).Count > 0;
        }

        public static void RmTempImpInfo(string implantDir, int tempId)
        {
            FileMgmt.RmFile(ImplantFullFname(implantDir, tempId), false);
        }

        /// <summary>
        /// The newest temporary copy becomes the implant file, and the copies are removed.
        /// </summary>
        public static void MakeTempImplantInfoPerm(string implantDir)
        {
            List<int> ids = GetTempImplantInfoIds(implantDir);
            if (ids.Count == 0)
                return;
            FileMgmt.FileCopyVerbose(ImplantFullFname(implantDir, ids.Max()), ImplantFullFname(implantDir, 0));
            foreach (int id in ids)
                RmTempImpInfo(implantDir, id);
        }

        public void ClearRecordedChannelsList()
        {
            RecordedChannels.Clear();
        }

        public void RecordedChannelsListAdd(string chanName)
        {
            RecordedChannels.Add(chanName);
        }

        public string RecordedChannelsListGet()
        {
            var list = new EEGChannelList();
            foreach (string chanName in RecordedChannels)
                list.AppendListItem(chanName);
            return list.GetList();
        }

        /// <summary>
        /// The electrode names of the channels recorded (switched on), e.g. "LA1" for "LA1-Ref",
        /// iEEG or not.
        /// </summary>
        public List<string> GetListOfInRecordedContacts()
        {
            return AsRecordedChanNameMapping.Select(c => AsRecordedChan.DeRefChanName(c.ChanName)).Distinct().ToList();
        }
    }
}
