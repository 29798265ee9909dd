/*
 * Finds installed EEG review and acquisition software on the local machine by probing fixed
 * registry keys and the Windows uninstall lists, and describes each hit as an OEMInfo value.
 * DetectAllOEMs runs the Xltek probe, then the Nihon Kohden probe, then scans the uninstall
 * entries, so the list always comes in that order; DetectOEM takes its first element. Two lookup
 * tables tie uninstall display-name prefixes and printable names to OEMPackage values, and each
 * detected entry takes its Name from OEMDisplayNames rather than from the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace JalveTia
{
    public class PsOEMInfo
    {
        /// <summary>
        /// A value type: copies held by callers or stored in the list are independent, and
        /// List.Contains compares two entries field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OEMInfo
        {
            public string Name;
            public string Version;
            public string Type;
            public string InstallLocation;
            public OEMPackage Package;
            /// <summary>
            /// Derives Package from an exact, case-insensitive match of Name against
            /// OEMDisplayNames, so "cadwell arc" gives Arc and any unlisted name gives None;
            /// InstallLocation starts null.
            /// </summary>
            public OEMInfo(string Name, string Version, string Type = "")
            {
                this.Name = Name;
                this.Version = Version;
                this.Type = Type;
                this.InstallLocation = null;
                this.Package = GetOEMFromDisplayName(Name);
            }
            /// <summary>
            /// Example: Name "Cadwell Arc", Version "2.1" and an empty Type give "OEM"="Cadwell
            /// Arc", "Version"="2.1"; empty parts are left out, but the OEM part is always written,
            /// even for a null Name.
            /// </summary>
            public override string ToString()
            {
                string s = String.Format("\"OEM\"=\"{0}\"", Name);
                if ( !String.IsNullOrEmpty(Version) ) s += String.Format(", \"Version\"=\"{0}\"", Version);
                if ( !String.IsNullOrEmpty(Type) ) s += String.Format(", \"Type\"=\"{0}\"", Type);
                return s;
            }
            /// <summary>
            /// Examples: no Type and Version "10" give "Natus Xltek NeuroWorks v10"; an empty
            /// Version, or one already inside Name, gives Name alone; a Type gives "Name (Type)
            /// vVersion".
            /// </summary>
            public string FriendlyName
            {
                get
                {
                    if ( String.IsNullOrEmpty(Type) )
                    {
                        if ( String.IsNullOrEmpty(Name) ) return "Unknown";
                        if ( String.IsNullOrEmpty(Version) ) return Name;
                        if ( Name.Contains(Version) ) return Name;
                        return String.Format("{0} v{1}", Name, Version);
                    }
                    return String.Format("{0} ({2}) v{1}", Name, Version, Type);
                }
            }
        }

        /// <summary>
        /// Prefixes tested with StartsWith, ignoring case, against each uninstall DisplayName, and
        /// the first matching entry wins; the trailing space in "Arc " stops names that merely
        /// begin with those letters, such as "Archive", from matching.
        /// </summary>
        private static Dictionary<string, OEMPackage> OEMInstallNames = new Dictionary<string, OEMPackage>()
        {
            {"Easy III",        OEMPackage.EasyIII },       // Cadwell Easy III
            {"Arc ",            OEMPackage.Arc },           // Cadwell Arc
            {"NicoletEEG",      OEMPackage.NicoletEEG },    // Natus Nicolet EEG
            {"ProFusion EEG",   OEMPackage.ProFusionEEG },  // Compumedics ProFusion EEG
            {"BWAnalysis",      OEMPackage.BWAnalysis }     // Neurovirtual BWAnalysis
        };
        /// <summary>
        /// Printable names; RENTAVIA_EMBARC_LE144 has no entry, so GetOEMDisplayName returns "None"
        /// for it.
        /// </summary>
        public static Dictionary<OEMPackage, string> OEMDisplayNames = new Dictionary<OEMPackage, string>()
        {
            {OEMPackage.None,           "None" },
            {OEMPackage.Xltek,          "Natus Xltek NeuroWorks"},
            {OEMPackage.NihonKohden,    "Nihon Kohden NeuroWorkbench"},
            {OEMPackage.BWAnalysis,     "Neurovirtual BWAnalysis"},
            {OEMPackage.EasyIII,        "Cadwell Easy III"},
            {OEMPackage.Arc,            "Cadwell Arc"},
            {OEMPackage.NicoletEEG,     "Natus Nicolet EEG"},
            {OEMPackage.ProFusionEEG,   "Compumedics ProFusion EEG"},
        };
        public static string GetOEMDisplayName(OEMPackage package)
        {
            if ( OEMDisplayNames.ContainsKey(package))
            {
                return OEMDisplayNames[package];
            }
            // The recursion ends after one step because None is a key; without that key this call
            // would never return.
            return GetOEMDisplayName(OEMPackage.None);
        }
        public static OEMPackage GetOEMFromDisplayName(string name)
        {
            // With no match, FirstOrDefault yields a default pair whose Key is OEMPackage.None,
            // the enum's zero value; a null name ends up there too.
            return OEMDisplayNames.FirstOrDefault(x=>String.Compare(x.Value, name, true)==0).Key;
        }

        public enum OEMPackage
        {
            None,
            Xltek,
            BWAnalysis,
            NihonKohden,
            EasyIII,
            Arc,
            NicoletEEG,
            ProFusionEEG,
            RENTAVIA_EMBARC_LE144
        }
        private static bool DetectXltekNeuroworks(ref OEMInfo oemInfo)
        {
            try
            {
                // Natus Xltek
                object objValue = Registry.GetValue(String.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\ExcelTech\\Neuroworks"), "InstallVersion", null);
                // Registry.GetValue returns the supplied null both when the key is absent and when
                // InstallVersion is missing, so only a present value counts as an install.
                if ( objValue != null )
                {
                    oemInfo.Package = OEMPackage.Xltek;
                    oemInfo.Name = GetOEMDisplayName(oemInfo.Package);
                    oemInfo.Version = objValue.ToString();
                    objValue = Registry.GetValue(String.Format("HKEY_LOCAL_MACHINE\\SOFTWARE\\ExcelTech\\Neuroworks\\General"), "EEGStationType", null);
                    if ( objValue != null && String.Compare("EEGAcquisition", objValue.ToString()) == 0 )
                        oemInfo.Type = "Acquisition";
                    else oemInfo.Type = "Review";
                    return true;
                }
            }
            catch {}
            return false;
        }
        private static bool DetectNihonKohden(ref OEMInfo oemInfo)
        {
            try
            {
                // Nihon Kohden
                string keyPath = "SOFTWARE\\NFX\\EEG-1100\\Common";
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, false);
                // The key's presence alone marks an install; the version and type below are best
                // effort, and their failures still return true.
                if ( key != null )
                {
                    oemInfo.Package = OEMPackage.NihonKohden;
                    oemInfo.Name = GetOEMDisplayName(oemInfo.Package);
                    int major = 0, minor = 0;
                    try
                    {
                        // If EEG_VERSION is missing or not a number, both parts stay 0; if only
                        // EEG_REVISION fails, major is kept and minor stays 0.
                        major = int.Parse(key.GetValue("EEG_VERSION").ToString());
                        minor = int.Parse(key.GetValue("EEG_REVISION").ToString());
                    }
                    catch { }

                    // Majors of 10 and above are reported as EEG-1200 with 10 taken off:
                    // EEG_VERSION 12 with EEG_REVISION 3 gives "EEG-1200 2.3", while 5 and 1 give
                    // "EEG-1100 5.1".
                    if (major >= 10)
                    {
                        oemInfo.Version = "EEG-1200";
                        major -= 10;
                    }
                    else
                        oemInfo.Version = "EEG-1100";
                    
                    oemInfo.Version += String.Format(" {0}.{1}", major, minor);
                    
                    try
                    {
                        string fileName = "C:\\nfx11\\E12CFG.ini";
                        keyPath = "SOFTWARE\\NFX\\EegExMgr";
                        key = Registry.LocalMachine.OpenSubKey(keyPath, false);
                        if (key != null)
                        {
                            object temp = key.GetValue("IniFilePath");
                            if ( temp != null )
                            {
                                fileName = (string)temp;
                            }
                        }
                        StringBuilder builder = new StringBuilder(255);
                        // Reads Title from the [Common] section into a 255-character buffer; a
                        // missing file, section or key yields the empty default, and longer titles
                        // are cut short.
                        GetPrivateProfileString("Common", "Title", "", builder, 255, fileName);
                        string typeDesc = builder.ToString();
                        // Titles starting with "EEG" are wrapped as Acquisition(...) and those
                        // starting with "QP-112" as Review(...); any other title, including an
                        // empty one, is stored unchanged.
                        if (typeDesc.StartsWith("EEG"))
                        {
                            typeDesc = String.Format("Acquisition({0})", typeDesc);
                        }
                        else if (typeDesc.StartsWith("QP-112"))
                        {
                            typeDesc = String.Format("Review({0})", typeDesc);
                        }

                        oemInfo.Type = typeDesc;
                    }
                    catch (Exception){}
                    return true;
                }
            }
            catch (Exception) {}
            return false;
        }

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(String Section, String Key, String Default, StringBuilder RetVal, int Size, String FilePath);

        public static OEMInfo DetectOEM()
        {
            // An empty list yields a default OEMInfo, with Name, Version and Type null and Package
            // None.
            return DetectAllOEMs().FirstOrDefault();
        }
        public static List<OEMInfo> DetectAllOEMs()
        {
            List<OEMInfo> listOEM = new List<OEMInfo>();
            OEMInfo oemInfo;
            // A fresh struct before each probe keeps fields set by a failed or partial probe out
            // of the next entry.
            oemInfo = new OEMInfo();
            if ( DetectXltekNeuroworks(ref oemInfo) )
            {
                listOEM.Add(oemInfo);
            }
            oemInfo = new PsOEMInfo.OEMInfo();
            if (DetectNihonKohden(ref oemInfo))
            {
                listOEM.Add(oemInfo);
            }
            DetectOthers(ref listOEM);
            return listOEM;
        }
        static void DetectOthers(ref List<OEMInfo> listOEM)
        {
            // Checks the per-user uninstall list, the machine list and the machine list under
            // Wow6432Node, so one product can appear more than once.
            foreach ( var pair in new[]
            {
                new { key = Registry.CurrentUser,  path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall" },
                new { key = Registry.LocalMachine, path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall" },
                new { key = Registry.LocalMachine, path = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall" }
            })
            {
                using RegistryKey rk = pair.key.OpenSubKey(pair.path);
                if (rk != null)
                {
                    foreach (string skName in rk.GetSubKeyNames())
                    {
                        using RegistryKey sk = rk.OpenSubKey(skName);
                        AddOtherOEM(ref listOEM, sk);
                    }
                }
            }
        }
        static void AddOtherOEM(ref List<OEMInfo> listOEM, RegistryKey key)
        {
            string displayName = key.GetValue("DisplayName") as string;
            if (displayName == null) return;
            // Takes the first table entry whose prefix begins the DisplayName, ignoring case; when
            // none matches, the default pair has a null Key and the entry is dropped.
            KeyValuePair<string,OEMPackage> tuple = OEMInstallNames.FirstOrDefault(o=>displayName.StartsWith(o.Key, StringComparison.OrdinalIgnoreCase));
            if ( string.IsNullOrEmpty(tuple.Key) ) return;
            string version = key.GetValue("DisplayVersion") as string;
            if ( version == null ) version = "";
            OEMInfo newOEM = new OEMInfo();
            newOEM.Package = tuple.Value;
            newOEM.Name = GetOEMDisplayName(newOEM.Package);
            newOEM.Type = "";
            newOEM.Version = version;
            string installLocation = key.GetValue("InstallLocation") as string;
            if ( installLocation != null )
            {
                newOEM.InstallLocation = installLocation;
            }
            // Drops exact duplicates only: because equality is field by field, the same product
            // listed twice with the same version and install path is added once, while a different
            // version or path keeps both.
            if ( listOEM.Contains(newOEM)) return;
            listOEM.Add(newOEM);
        }
    }
}
