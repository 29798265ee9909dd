using Microsoft.Win32;
using System;
using System.IO;

namespace JalveTia
{
    /// <summary>
    /// Shared settings kept under HKLM; every property opens the key again on each access.
    /// </summary>
    public static class PsCommonSettings
    {
        static readonly string DefaultPrefFileName = "LanrelorPreferences.xml";
        static readonly string DefaultLicenseConfigFileName = "LanrelorLicenseConfig.xml";
        static readonly string m_LogDirName = "Log";
        static readonly string m_DatabaseFileName = "PSDatabase.psdb8";

        public static string DefaultPrefFileFullName { get { return Path.Combine(DefaultSupportFileDir, DefaultPrefFileName); } }
        public static string DefaultSupportFileDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrelor"); } }

        public static RegistryKey LanrelorCommonSettingsKey(bool writable = false)
        {
            string subKey = @"SOFTWARE\Lanrelor\Common\Settings";
            // An 8-byte pointer means a 64-bit process, so the 32-bit registry view is reached
            // explicitly through Wow6432Node.
            if (IntPtr.Size == 8)
                subKey = @"SOFTWARE\Wow6432Node\Lanrelor\Common\Settings";

            // OpenSubKey returns null when the key is missing, so every getter and setter below
            // then throws NullReferenceException.
            return Registry.LocalMachine.OpenSubKey(subKey, writable);
        }

        public static string CurrentSupportFileDir
        {
            // Returns null when the value is absent; SupportFileDir falls back to the default path
            // instead.
            get { return (string)LanrelorCommonSettingsKey().GetValue("SupportFilePath"); }
            set { LanrelorCommonSettingsKey(true).SetValue("SupportFilePath", value); }
        }

        public static string SupportFileDir
        {
            // The default is used only when the value is missing, not when it is an empty string.
            get { return (string)LanrelorCommonSettingsKey().GetValue("SupportFilePath", DefaultSupportFileDir); }
            set { LanrelorCommonSettingsKey(true).SetValue("SupportFilePath", value); }
        }

        public static string PrefFileFullName { get { return Path.Combine(SupportFileDir, DefaultPrefFileName); } }
        public static string LicenseConfigFileFullName { get { return Path.Combine(SupportFileDir, DefaultLicenseConfigFileName); } }
        public static string LogDir { get { return Path.Combine(SupportFileDir, m_LogDirName); } }
        public static string DBPath { get { return Path.Combine(SupportFileDir, m_DatabaseFileName); } }

        /// <summary>
        /// This reads and writes the same "SupportFilePath" value as CurrentSupportFileDir and
        /// SupportFileDir.
        /// </summary>
        public static string CurrentSupportFilePath
        {
            get { return (string)LanrelorCommonSettingsKey().GetValue("SupportFilePath"); }
            set { LanrelorCommonSettingsKey(true).SetValue("SupportFilePath", value); }
        }

        public static int CurrentPrefStoreType
        {
            // -1 means the value is absent; the cast throws if the value is stored as anything
            // other than a DWORD.
            get { return (int)LanrelorCommonSettingsKey().GetValue("SettingsStorageType", -1); }
            set { LanrelorCommonSettingsKey(true).SetValue("SettingsStorageType", value); }
        }

        public static int CurrentShareType
        {
            get { return (int)LanrelorCommonSettingsKey().GetValue("SupportFileShareType", -1); }
            set { LanrelorCommonSettingsKey(true).SetValue("SupportFileShareType", value); }
        }

        public static string CurrentSharePath
        {
            get { return (string)LanrelorCommonSettingsKey().GetValue("SupportFileSharePath"); }
            set { LanrelorCommonSettingsKey(true).SetValue("SupportFileSharePath", value); }
        }

        /// <summary>
        /// The values of CurrentShareType: definitions kept on this PC only, or shared from a folder.
        /// </summary>
        public enum ShareTypes { LocalOnly, Folder }
    }
}
