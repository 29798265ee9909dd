using System;
using System.IO;
using Microsoft.Win32;

namespace SolsaTo
{
    /// <summary>
    /// Where the imaging tools keep their files: the settings files go in the PIW folder of the
    /// Lanrelor support folder, which is created when missing.
    /// </summary>
    public static class Fnames
    {
        /// <summary>
        /// The support folder the installer records (SupportFilePath, as PSLog reads it), else
        /// Lanrelor in the common application data folder.
        /// </summary>
        public static readonly string SupportFolderPath =
            Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Lanrelor\\Common\\Settings")?.GetValue("SupportFilePath") as string
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrelor");

        static readonly string piwDir = Directory.CreateDirectory(Path.Combine(SupportFolderPath, "PIW")).FullName;

        public static readonly string piwSettingsPath = Path.Combine(piwDir, "PiwSettings.xml");
        public static readonly string pacsDevSettingsFullFname = Path.Combine(piwDir, "PacsDevSettings.xml");

        /// <summary>
        /// The scalp EEG trend page in the support folder that iEEG trends may be merged into.
        /// </summary>
        public static readonly string scalpMmxFname = "ScalpEEG.mmx";

        public static readonly string helpCompiledHtmlFname = Path.Combine(FileMgmt.GetExecutingDirectoryName(), "LanrelorImaging.chm");

        /// <summary>
        /// Pages of the compiled help, named as their .htm files.
        /// </summary>
        public enum htmHelpPages { chanNameAndElectrodeArrayDescrip }
    }
}
