using System.IO;
using System.Security.Principal;

namespace SolsaTo
{
    /// <summary>
    /// Process-wide values of the imaging tools.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// The running Lanrelor version, four numbers such as "1.0.0.0", stamped into every file
        /// written and compared by VersionCheck.
        /// </summary>
        public static readonly string PsVersion = typeof(Global).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Highest Epilog PreOp major version whose ESI results this release reads.
        /// </summary>
        public static readonly int MostAdvancedEsiVersion = 3;

        public static readonly string defaultTempDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PIW")).FullName;

        /// <summary>
        /// Settings.UpdateGlobalImagingTempDir moves it to the user's imaging temporary folder.
        /// </summary>
        public static string tempDir = defaultTempDir;

        /// <summary>
        /// The helper programs RunExe starts sit in Binaries beside this assembly.
        /// </summary>
        public static readonly string dependenciesDir = Path.Combine(FileMgmt.GetExecutingDirectoryName(), "Binaries");

        public static string defaulPiwFontFamily = "Microsoft Sans Serif";

        /// <summary>
        /// What follows the electrode name in a referentially recorded channel name, e.g. "-Ref" in
        /// "LA1-Ref"; the iEEG montage generator sets it from the channels it receives.
        /// </summary>
        public static string refSuffix = "";

        /// <summary>
        /// Name of the average of all the intracranial contacts in an iEEG montage.
        /// </summary>
        public static string ieegAvgRefName = "iEEGAvgRef";

        public static bool IsAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
