/*
 * Works out where shared support files live and reads or writes the related machine-wide settings
 * under one HKLM registry key. Every property opens the key anew on each call and disposes it, so
 * values reflect the registry at that moment. Getters fall back to a default or null when the key
 * or value is missing, and setters create the key if needed. The file paths are all built by
 * joining a fixed file or folder name onto SupportFileDir.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace JalveTia
{
    public static class PsCommonSettings
    {
        static readonly string DefaultPrefFileName = "LanrelorPreferences.xml";
        static readonly string DefaultLicenseConfigFileName = "LanrelorLicenseConfig.xml";
        static readonly string m_LogDirName = "Log";
        static readonly string m_DatabaseFileName = "PSDatabase.psdb8";

        /// <summary>
        /// Always under the default folder, whatever the registry says; PrefFileFullName below
        /// follows the configured folder instead.
        /// </summary>
        public static string DefaultPrefFileFullName { get { return Path.Combine(DefaultSupportFileDir, DefaultPrefFileName); } }
        public static string DefaultSupportFileDir { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrelor"); } }

        public static RegistryKey LanrelorCommonSettingsKey(bool writable = false)
        {
            string subKey = @"SOFTWARE\Lanrelor\Common\Settings";
            // An 8-byte pointer means a 64-bit process, which names the Wow6432Node branch
            // directly so it reaches the same key a 32-bit process sees.
            if (IntPtr.Size == 8)
                subKey = @"SOFTWARE\Wow6432Node\Lanrelor\Common\Settings";

            // OpenSubKey returns null when the key is missing, so the getters below then give their
            // defaults; a writable key is created when missing, so the setters can make it.
            return writable ? Registry.LocalMachine.CreateSubKey(subKey) : Registry.LocalMachine.OpenSubKey(subKey);
        }

        public static string CurrentSupportFileDir
        {
            // Gives null when the key or the value is missing, unlike SupportFileDir, which falls
            // back to the default folder.
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (string)key?.GetValue("SupportFilePath"); } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SupportFilePath", value); } }
        }

        public static string SupportFileDir
        {
            // Two fallbacks: the GetValue default covers a missing value, and ?? covers a missing
            // key, where key?. yields null.
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (string)key?.GetValue("SupportFilePath", DefaultSupportFileDir) ?? DefaultSupportFileDir; } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SupportFilePath", value); } }
        }

        public static string PrefFileFullName { get { return Path.Combine(SupportFileDir, DefaultPrefFileName); } }
        public static string LicenseConfigFileFullName { get { return Path.Combine(SupportFileDir, DefaultLicenseConfigFileName); } }
        public static string LogDir { get { return Path.Combine(SupportFileDir, m_LogDirName); } }
        public static string DBPath { get { return Path.Combine(SupportFileDir, m_DatabaseFileName); } }

        /// <summary>
        /// Reads and writes the same SupportFilePath value as CurrentSupportFileDir.
        /// </summary>
        public static string CurrentSupportFilePath
        {
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (string)key?.GetValue("SupportFilePath"); } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SupportFilePath", value); } }
        }

        public static int CurrentPrefStoreType
        {
            // Gives -1 when the key or value is missing; a stored value that is not a DWORD makes
            // the int cast throw.
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (int)(key?.GetValue("SettingsStorageType", -1) ?? -1); } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SettingsStorageType", value); } }
        }

        public static int CurrentShareType
        {
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (int)(key?.GetValue("SupportFileShareType", -1) ?? -1); } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SupportFileShareType", value); } }
        }

        public static string CurrentSharePath
        {
            get { using (RegistryKey key = LanrelorCommonSettingsKey()) { return (string)key?.GetValue("SupportFileSharePath"); } }
            set { using (RegistryKey key = LanrelorCommonSettingsKey(true)) { key.SetValue("SupportFileSharePath", value); } }
        }

        /// <summary>
        /// The values of CurrentShareType: definitions kept on this PC only, or shared from a folder.
        /// </summary>
        public enum ShareTypes { LocalOnly, Folder }
    }
}
