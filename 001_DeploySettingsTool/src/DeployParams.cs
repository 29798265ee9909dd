/*
 * Keeps named deployment configurations, and the name of the selected one, in an XML file beside
 * the program's assembly. Load clears the dictionary and reads each DeployConfig element, keyed by
 * its Name attribute. It then looks up that element's OEM package among those detected on this PC
 * and restores the selected name. When nothing was read, it adds an empty "Default" entry. Save
 * writes the dictionary back in the same element layout. ExtendFromPath and CompactFromPath turn a
 * from path into its full form and back to the form relative to the program folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using JalveTia;

namespace DeploySettingsTool
{
    /// <summary>
    /// The named deployment configurations and the selected one, kept in DeployParams.xml in the
    /// program's folder.
    /// </summary>
    public class DeployParams
    {
        public static DeployParams Instance { get; } = new DeployParams();

        public static string ProcessFolder = Path.GetDirectoryName(typeof(DeployParams).Assembly.Location);

        static string FileName { get { return Path.Combine(ProcessFolder, "DeployParams.xml"); } }

        // In the order of the auto-close combo box on the Log page
        public enum AutoCloseType
        {
            Never,
            OnSuccess,
            Always
        }

        public class DeployConfig
        {
            public string FromPath;
            public string DestPath;
            public int PrefStoreType;
            public bool ShareDefs;
            public string SharePath;
            public string ImagingPath;
            public string BatFile;
            public AutoCloseType AutoClose;
            public bool SaveLogOnExit;
            public PsOEMInfo.OEMInfo OemInfo;

            public PsOEMInfo.OEMPackage SelectedOemPackage { get { return OemInfo.Package; } }

            /// <summary>
            /// Takes the package as detected on this PC, so that its install location and version are
            /// known; a package that is not installed gets its display name only.
            /// </summary>
            public void SelectOemPackage(PsOEMInfo.OEMPackage package)
            {
                var detected = PsOEMInfo.DetectAllOEMs().Where(o => o.Package == package);
                // Takes the first detected entry for the package; an undetected package gets its
                // display name and an empty second value.
                OemInfo = detected.Any() ? detected.First() : new PsOEMInfo.OEMInfo(PsOEMInfo.GetOEMDisplayName(package), "");
            }
        }

        public Dictionary<string, DeployConfig> DeployConfigs = new Dictionary<string, DeployConfig>();
        public string SelectedDeployConfigName;
        public bool Loaded;

        /// <summary>
        /// The configuration of the selected name, null when there is none of that name.
        /// </summary>
        public DeployConfig SelectedDeployConfig
        {
            get
            {
                DeployConfig pc;
                // The null check comes first because Dictionary.TryGetValue throws on a null key.
                return SelectedDeployConfigName != null && DeployConfigs.TryGetValue(SelectedDeployConfigName, out pc) ? pc : null;
            }
            // Adds or replaces the entry under the selected name, so SelectedDeployConfigName must
            // be set before assigning.
            set { DeployConfigs[SelectedDeployConfigName] = value; }
        }

        // A from path below the program's folder is kept relative to it
        public string ExtendFromPath(string path)
        {
            // Path.Combine returns an absolute path unchanged, so only a relative path is rooted
            // at the program folder.
            return string.IsNullOrEmpty(path) ? path : Path.Combine(ProcessFolder, path);
        }

        public string CompactFromPath(string path)
        {
            // The trailing separator makes the prefix match whole folders only: with ProcessFolder
            // C:\Tools, C:\Tools\Builds\x becomes Builds\x, while C:\ToolsOld\x stays as it is.
            string folder = ProcessFolder + Path.DirectorySeparatorChar;
            return path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? path.Substring(folder.Length) : path;
        }

        /// <summary>
        /// Reads the saved configurations; without any, one named "Default" is made.
        /// </summary>
        public void Load()
        {
            DeployConfigs.Clear();
            if (File.Exists(FileName))
            {
                XElement root = XElement.Load(FileName);
                foreach (XElement e in root.Elements("DeployConfig"))
                {
                    // The string casts give null for a missing element, but the int and bool casts
                    // throw and so does Enum.Parse, so each of those elements must be present.
                    var pc = new DeployConfig
                    {
                        FromPath = (string)e.Element("FromPath"),
                        DestPath = (string)e.Element("DestPath"),
                        PrefStoreType = (int)e.Element("PrefStoreType"),
                        ShareDefs = (bool)e.Element("ShareDefs"),
                        SharePath = (string)e.Element("SharePath"),
                        ImagingPath = (string)e.Element("ImagingPath"),
                        BatFile = (string)e.Element("BatFile"),
                        AutoClose = (AutoCloseType)Enum.Parse(typeof(AutoCloseType), (string)e.Element("AutoClose")),
                        SaveLogOnExit = (bool)e.Element("SaveLogOnExit")
                    };
                    pc.SelectOemPackage((PsOEMInfo.OEMPackage)Enum.Parse(typeof(PsOEMInfo.OEMPackage), (string)e.Element("OemPackage")));
                    // A repeated name replaces the earlier entry, so the last one in the file
                    // wins.
                    DeployConfigs[(string)e.Attribute("Name")] = pc;
                }
                // A missing Selected attribute leaves the name null, and SelectedDeployConfig then
                // returns null.
                SelectedDeployConfigName = (string)root.Attribute("Selected");
            }

            if (DeployConfigs.Count == 0)
            {
                // The fallback entry does not change SelectedDeployConfigName.
                DeployConfigs["Default"] = new DeployConfig();
            }
            Loaded = true;
        }

        public void Save()
        {
            // Enums are written by name and booleans as true or false, which is the form the enum
            // parsing and bool casts in Load read back.
            new XElement("DeployParams", new XAttribute("Selected", SelectedDeployConfigName),
                DeployConfigs.Select(p => new XElement("DeployConfig", new XAttribute("Name", p.Key),
                    new XElement("FromPath", p.Value.FromPath),
                    new XElement("DestPath", p.Value.DestPath),
                    new XElement("PrefStoreType", p.Value.PrefStoreType),
                    new XElement("ShareDefs", p.Value.ShareDefs),
                    new XElement("SharePath", p.Value.SharePath),
                    new XElement("ImagingPath", p.Value.ImagingPath),
                    new XElement("OemPackage", p.Value.SelectedOemPackage),
                    new XElement("BatFile", p.Value.BatFile),
                    new XElement("AutoClose", p.Value.AutoClose),
                    new XElement("SaveLogOnExit", p.Value.SaveLogOnExit)))).Save(FileName);
        }
    }
}
