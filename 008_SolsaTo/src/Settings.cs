/*
 * Holds user preferences for import and export folders, electrode naming, channel grouping, the
 * imaging temp directory and GPU use, stored as XML at a fixed path. GetSettingsFromPermFile loads
 * that file or, when it is absent, builds defaults, probes the graphics hardware and writes them;
 * loading through GetSettingsFromFile also clamps values and pushes the imaging temp directory
 * into Global.tempDir. IsNonIEegChan and Is1020Chan classify channel names from the stored
 * prefixes and a fixed list of 10-20 names, and UpdateGpuAcceleration applies the GPU choice by
 * adding or removing a DLL beside the executable.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using System.Management;

namespace SolsaTo
{
    public class Settings
    {
        public static string DefaultImportDir = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        public static string DefaultExportDir = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

        /// <summary>
        /// Fixed standard 10-20 electrode names, compared case-insensitively by Is1020Chan.
        /// </summary>
        public static List<string> defaultTen20Chans = new List<string>
        { "Fz", "Cz", "Pz", "Fp1", "Fp2", "F7", "F8",
                "F3", "F4", "A1", "A2","T3", "T4", "C3", "C4",
           "T5", "T6", "P3", "P4","O1", "O2"};

        /// <summary>
        /// Template for NonEegChanPrefixes; the reset methods hand instances a copy made with
        /// ToList, so editing an instance's list leaves this one unchanged.
        /// </summary>
        public static List<string> defaultNonEegChanPrefixes = new List<string>
        { "ECG" ,"EKG" , "Event" , "Mark" , "DC" , "OSAT" , "EOG" , "EMG"};

        public ElecType DefaultElecType;

        /// <summary>
        /// Null on a freshly constructed instance until ResetToDefaults or
        /// ResetNonEegChannelsToDefaults assigns it; IsNonIEegChan iterates it and needs it set.
        /// </summary>
        public List<string> NonEegChanPrefixes;
        public bool ignore10_20Chans;

        public bool DefacePriorToUpload;

        public FileMgmt.DataSource defaultImagingSource;

        /// <summary>
        /// Evaluated on each access, so it follows any change to Fnames.piwSettingsPath.
        /// </summary>
        public static string permSettingsFullFname => Fnames.piwSettingsPath;

        public string SettingsVersion = Global.PsVersion;
        public string ImportDir = DefaultImportDir;
        public string ExportDir = DefaultExportDir;

        public string StudyCreator = "Unknown";

        public double DefaultElecSpacingMm = 3.5;

        public bool LeftHemNameConventionIsPrefix = true;
        public string LeftHemNameConvention = "L";
        public bool RightHemNameConventionIsPrefix = true;
        public string RightHemNameConvention = "R";
        public HemNamingConventionRules HemNamingConventionRule =
            HemNamingConventionRules.NeitherRightNorLeftPossible;

        public int DefaultMaxChansPerChanList = 8;
        public bool DivideGroupsByProportion = true;
        public double DefaultProportionChansPerChanList = 0.5;

        public bool UseGpuAcceleration = true;
        public string ImagingTempDir = Global.tempDir;

        public Settings()
        {
            // default constructor does nothing at present
        }

        /// <summary>
        /// Assigns all instance fields, including DefaultElecType and NonEegChanPrefixes, which
        /// have no field initializer; Global.tempDir is only read here, not changed.
        /// </summary>
        public void ResetToDefaults()
        {
            SettingsVersion = Global.PsVersion;
            ImportDir = DefaultImportDir;
            ExportDir = DefaultExportDir;
            StudyCreator = "Unknown";
            DefaultElecType = ElecType.Depth;
            DefaultElecSpacingMm = 3.0;
            LeftHemNameConventionIsPrefix = true;
            LeftHemNameConvention = "L";
            RightHemNameConventionIsPrefix = true;
            RightHemNameConvention = "R";
            HemNamingConventionRule =
                HemNamingConventionRules.NeitherRightNorLeftPossible;
            NonEegChanPrefixes = defaultNonEegChanPrefixes.ToList();
            ignore10_20Chans = false;
            DefaultMaxChansPerChanList = 8;
            DefacePriorToUpload = false;
            DivideGroupsByProportion = true;
            DefaultProportionChansPerChanList = 0.5;
            defaultImagingSource = FileMgmt.DataSource.dicom;
            UseGpuAcceleration = true;
            ImagingTempDir = Global.tempDir;
        }

        public void ResetNonEegChannelsToDefaults()
        {
            NonEegChanPrefixes = defaultNonEegChanPrefixes.ToList();
        }

        /// <summary>
        /// MemberwiseClone copies field values only, so the clone and the original share one
        /// NonEegChanPrefixes list; adding to it through either is seen by both, while assigning a
        /// new list to the field is not.
        /// </summary>
        public Settings ShallowCopy()
        {
            return (Settings)this.MemberwiseClone();
        }

        public void SaveSettings(string settingsFname)
        {
            // Stamped with the running version just before writing, so the saved file records
            // which version wrote it.
            SettingsVersion = Global.PsVersion;
            FileMgmt.Object2Xml(this, settingsFname);
        }

        public void SaveSettings()
        {
            SettingsVersion = Global.PsVersion;
            FileMgmt.Object2Xml(this, permSettingsFullFname);
        }

        /// <summary>
        /// Any exception from writing is logged and swallowed, so the caller gets no sign that the
        /// file was not saved.
        /// </summary>
        public void SaveSettingsSafe()
        {
            try
            {
                SaveSettings();
            }
            catch (Exception ex)
            {
                PSLog.Core.Error($"{ex.TypeNameSafely()} at {PsSrc.Location()}: {ex.Message}");
                // do nothing, silently fail
            }
        }

        /// <summary>
        /// Returns true for channels to exclude, testing in order: a negative channel number, an
        /// empty letter prefix, a prefix equal ignoring case to an entry of NonEegChanPrefixes,
        /// and, only when ignore10_20Chans is set, a standard 10-20 name. The prefix must equal a
        /// whole entry: "ekg" matches "EKG", but "EKGX" does not.
        /// </summary>
        public bool IsNonIEegChan(string fullChanName, string chanCharPrefix, int chanNum)
        {
            if (chanNum < 0)
            {
                return true;
            }
            if (chanCharPrefix.Length == 0)
            {
                // must be something wrong if we are here ... leads to exception in chan band below
                return true;
            }
            foreach (string nonEegPrefix in NonEegChanPrefixes)
            {
                if (string.Equals(chanCharPrefix, nonEegPrefix, StringComparison.CurrentCultureIgnoreCase))
                { return true; }

            }

            if (ignore10_20Chans && Is1020Chan(fullChanName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clamps DefaultMaxChansPerChanList to at least 1 and a non-positive DefaultElecSpacingMm
        /// to 1.0, swaps a missing ImagingTempDir for Global.defaultTempDir, and then makes that
        /// directory the process-wide temp directory, creating it if it still does not exist.
        /// </summary>
        public void EnsureValidValues()
        {
            if(this.DefaultMaxChansPerChanList < 1)
            {
                this.DefaultMaxChansPerChanList = 1;
            }
            if(this.DefaultElecSpacingMm <= 0)
            {
                this.DefaultElecSpacingMm = 1.0;
            }
            if (!Directory.Exists(this.ImagingTempDir))
            {
                this.ImagingTempDir = Global.defaultTempDir;
            }
            UpdateGlobalImagingTempDir(this.ImagingTempDir);
        }

        public void UpdateGlobalImagingTempDir(string newTempDir)
        {
            if (!Directory.Exists(newTempDir))
            {
                FileMgmt.DirSafeCreate(newTempDir, false, "Imaging Temporary Directory");
            }
            Global.tempDir = newTempDir;
        }

        public static Settings GetSettingsFromFile(string settingsFullFname)
        {
            Settings settings = (Settings)FileMgmt.Xml2Object(File.ReadAllText(settingsFullFname), typeof(Settings));
            settings.EnsureValidValues();
            return settings;
        }

        /// <summary>
        /// With no file present, defaults are built, UseGpuAcceleration is taken from the hardware
        /// probe rather than left at true, and the result is written at once; when the file exists
        /// it is read and passed through EnsureValidValues.
        /// </summary>
        public static Settings GetSettingsFromPermFile()
        {
            Settings settings = new Settings();
            if (File.Exists(Settings.permSettingsFullFname))
            {
                settings = Settings.GetSettingsFromFile(Settings.permSettingsFullFname);
            }
            else
            {
                settings.ResetToDefaults();
                settings.UseGpuAcceleration = PhysicalGpuFound();
                settings.SaveSettings(Settings.permSettingsFullFname);
            }
            return settings;
        }

        /// <summary>
        /// Unlike GetSettingsFromFile, this skips EnsureValidValues, so out-of-range values stay as
        /// stored and Global.tempDir is left as it is.
        /// </summary>
        public static Settings LoadSettings(string XmlFname)
        {
            return (Settings)FileMgmt.Xml2Object(File.ReadAllText(XmlFname), typeof(Settings));
        }

        /// <summary>
        /// Only the text before the first hyphen is compared: "fp1-Ref" yields "fp1", which matches
        /// "Fp1". Null or empty names return false.
        /// </summary>
        public static bool Is1020Chan(string fullChanName)
        {
            if (!String.IsNullOrEmpty(fullChanName))
            {
                foreach (string greenChan1020 in Settings.defaultTen20Chans)
                {
                    // remove any suffix to get only the base channel name
                    // and reference tekn20 channels using a a non-case-sensitive comparison
                    if (String.Equals(fullChanName.Split('-')[0], greenChan1020, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The GPU choice is applied through opengl32.dll in the executable directory: when enabled
        /// that copy is deleted, when disabled it is copied in from Binaries\OPENGL_DLLS\64_BIT
        /// unless already present. A missing backup copy is reported in a message box, and any
        /// other failure is logged and shown through GpuChangeErrorForm.
        /// </summary>
        public void UpdateGpuAcceleration()
        {
             

            PSLog.Core.Debug("Running Settings.UpdateGpuAcceleration");
            string exe_dir_opengl32_dll_path = Path.Combine(FileMgmt.GetExecutingDirectoryName(), "opengl32.dll");
            string opengl_dll_backup_path = Path.Combine(FileMgmt.GetExecutingDirectoryName(), @"Binaries\OPENGL_DLLS\64_BIT\", "opengl32.dll");
            try
            {
                
                if (UseGpuAcceleration)
                {
                    if (File.Exists((exe_dir_opengl32_dll_path)))
                    {
                        FileMgmt.RmFile(exe_dir_opengl32_dll_path, false);
                    }
                }
                else
                {
                    if (!File.Exists(exe_dir_opengl32_dll_path))
                    {
                        if (!File.Exists(opengl_dll_backup_path))
                        {
                            // The missing path becomes the exception message, which the handler
                            // below quotes to the user.
                            throw new FileNotFoundException(opengl_dll_backup_path);
                        }

                        PSLog.Core.Debug($"Attempting to move {opengl_dll_backup_path} to {exe_dir_opengl32_dll_path}");
                        File.Copy(opengl_dll_backup_path, exe_dir_opengl32_dll_path, true);
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                string message = "Unable to disable GPU acceleration as per PIW settings. Missing file " + e.Message + ".";
                PSLog.Core.Error(message);
                MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                PSLog.Core.Error("Unable to change GPU acceleration setting to " + UseGpuAcceleration.ToString() + ". " + e.Message);
                GpuChangeErrorForm.GenGpuChangeErrorForm(UseGpuAcceleration, exe_dir_opengl32_dll_path);
            }
        }

        /// <summary>
        /// Queries WMI Win32_DisplayConfiguration and lowercases each Description, returning true
        /// if any description contains one of the listed brand words; since both sides are
        /// lowercase, letter case in the description does not matter. The break leaves only the
        /// brand loop, so later configurations are still logged while the result stays true.
        /// </summary>
        public static bool PhysicalGpuFound()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_DisplayConfiguration");
            string cardName = string.Empty;
            List<string> cardBrands = new List<string>() {"nvidia", "intel", "amd", "apple", "asus", "gigabyte", "pcpartner", "zotac", "evga", "msi"};
            bool physicalCardFound = false;

            foreach (ManagementObject displayConfig in query.Get())
            {
                foreach (PropertyData property in displayConfig.Properties)
                {
                    if (property.Name == "Description")
                    {
                        cardName = property.Value.ToString().ToLower();
                        PSLog.Core.Debug("Graphics card " + cardName);
                        foreach (string cardBrand in cardBrands)
                        {
                            if (cardName.Contains(cardBrand))
                            {
                                physicalCardFound = true;
                                PSLog.Core.Debug("Graphics card brand recognized. Assuming GPU access.");
                                break;
                            }
                        }
                        
                    }
                }
            }

            if (!physicalCardFound)
            {
                PSLog.Core.Debug("Graphics card brand NOT recognized. Assuming no GPU access.");
            }

            return physicalCardFound;
        }
    }
}  // namespace
