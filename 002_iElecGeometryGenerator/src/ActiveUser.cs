using System;
using System.IO;
using System.Windows.Forms;

namespace SolsaTo
{
    /// <summary>
    /// Who edits an implant, as its lock file records: the user, the machine and since when.
    /// </summary>
    public class ActiveUserInfo
    {
        public string UserName = Environment.UserName;
        public string MachineName = Environment.MachineName;
        public DateTime Since = DateTime.Now;
    }

    /// <summary>
    /// The lock file in an implant folder that marks who is editing the implant, so that another
    /// user is kept out while it stands. A blank ActiveUser (no folder) holds no lock.
    /// </summary>
    public class ActiveUser
    {
        const string lockFname = "activeUser.lock";

        string _implantDir;

        public bool UserCanWrite { get; private set; }

        public ActiveUser() { }

        public ActiveUser(string implantDir)
        {
            _implantDir = implantDir;
        }

        public void StartActiveUserLock()
        {
            FileMgmt.Object2Xml(new ActiveUserInfo(), Path.Combine(_implantDir, lockFname));
            UserCanWrite = true;
        }

        public void StopActiveUserLock()
        {
            FileMgmt.RmFile(Path.Combine(_implantDir, lockFname), false);
            UserCanWrite = false;
        }

        /// <summary>
        /// True when another user, or the same user on another machine, holds the implant's lock;
        /// activeUser is the holder of the lock (null when there is none). A lock of this user on
        /// this machine, e.g. left by a crash, does not count.
        /// </summary>
        public static bool ImplantInUse(string implantDir, out ActiveUserInfo activeUser)
        {
            activeUser = null;
            string lockFullFname = Path.Combine(implantDir, lockFname);
            if (!File.Exists(lockFullFname))
                return false;
            activeUser = (ActiveUserInfo)FileMgmt.Xml2Object(File.ReadAllText(lockFullFname), typeof(ActiveUserInfo));
            var thisUser = new ActiveUserInfo();
            return activeUser.UserName != thisUser.UserName || activeUser.MachineName != thisUser.MachineName;
        }

        public static void NotActiveUserWarning(string implantDir)
        {
            ImplantInUse(implantDir, out ActiveUserInfo activeUser);
            string msg = "The implant in " + implantDir + " is being edited by " + activeUser.UserName + " on " +
                activeUser.MachineName + " since " + activeUser.Since + ". Try again once they have finished.";
            PSLog.iElecGeoGen.Warn(msg);
            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
