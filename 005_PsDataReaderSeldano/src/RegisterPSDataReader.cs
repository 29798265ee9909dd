/*
 * Writes or removes the registry key under HKEY_LOCAL_MACHINE that announces this reader, using
 * the values from PsReaderInfo.
 */
using Microsoft.Win32;
using System;

namespace PsDataReaderSeldano
{
    public static class RegisterPSDataReader
    {
        /// <summary>
        /// In a 64-bit process (IntPtr.Size 8) the key goes under Wow6432Node, the 32-bit registry
        /// view; otherwise it goes directly under SOFTWARE.
        /// </summary>
        private static string RegistryNode(int ReaderID)
        {
            var s = "Lanrelor\\Insight\\DataReader\\" + ReaderID.ToString();
            if (IntPtr.Size == 8)
                return ("SOFTWARE\\Wow6432Node\\" + s);
            return ("SOFTWARE\\" + s);
        }

        public static void Register()
        {
            var readerInfo = new PsReaderInfo();
            using (var regKey = Registry.LocalMachine.CreateSubKey(RegistryNode(readerInfo.ReaderID)))
            {
                // Format "B" writes the GUID in braces with hyphens.
                regKey.SetValue("CLSID", readerInfo.CLSID.ToString("B"));
                regKey.SetValue("Name", readerInfo.Name);
                regKey.SetValue("Wildcard", readerInfo.Wildcard);
                regKey.SetValue("ReaderFlags", readerInfo.ReaderFlags, RegistryValueKind.DWord);
            }
        }

        public static void Unregister()
        {
            var readerInfo = new PsReaderInfo();
            try
            {
                // Any failure, such as a missing key, is swallowed, so unregistering an absent
                // reader does not throw.
                Registry.LocalMachine.DeleteSubKey(RegistryNode(readerInfo.ReaderID));
            }
            catch (Exception) { }
        }
    }
}
