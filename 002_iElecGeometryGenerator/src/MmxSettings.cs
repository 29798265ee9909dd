/*
 * User preferences for trend generation, stored as XML in a fixed file under the machine-wide
 * application data folder. SaveToDisk serialises the whole object there. LoadFromDisk reads it
 * back, and returns a new object with the property defaults when the file is absent or cannot be
 * read. Failures in either direction are logged and shown to the user in a warning box, not
 * thrown.
 */
using log4net;
using SolsaTo;
using System;
using System.Windows.Forms;
using System.IO;

namespace iElecGeometryGenerator
{
    public class MmxSettings
    {
        /// <summary>
        /// Static and computed once at type initialisation; SaveToDisk and the parameterless
        /// LoadFromDisk both use this path.
        /// </summary>
        public static string permMmxSettingsFullFname = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), Path.Combine("Lanrelor", @"LanrelorIeegMmxPreferencesPiw.xml"));
        public Reference MmxReference { get; set; }

        public GridNeighborTypes GridNeighborType { get; set; }
        public bool GenMmx { get; set; } = true;
        public bool IncludeNonIeegChans { get; set; }
        public string EcgChannelName { get; set; } = "ECG";
        public bool ShowSpikeEventDensityTrend { get; set; }
        public bool ShowSzrEventDensityTrend { get; set; }
        public bool GenBipolarMntg { get; set; } = true;
        public bool GenAvgRefMntg { get; set; } = true;
        public bool GenAvgRefOlapMntg { get; set; } = true;
        public bool GenRefMntg { get; set; } = true;
        public bool GenRefOlapMntg { get; set; } = true;
        public double MaxFreqInHz { get; set; } = 150;
        public int FftFreqResolutionInHz { get; set; } = 2;
        public double SpectrogramEpochDuration { get; set; } = 1;
        public double SpectrogramEpochStep { get; set; } = 0.5;
        /// <summary>
        /// Every vs-baseline instrument takes these two values as DurForeground and EpochStep, and
        /// the duration also appears between &amp;lt; &amp;gt; in its name.
        /// </summary>
        public double VsBslnEpochDuration { get; set; } = 1;
        public double VsBslnEpochStep { get; set; } = 0.5;
        public bool UseFft { get; set; } = true;
        public bool UseRhythmicity { get; set; }
        public bool UseAeeg { get; set; }
        public bool OverlapFFTWindows { get; set; }
        public bool MergeWithScalpMmx { get; set; }

        public MmxSettings()
        {
        }

        public void SaveToDisk()
        {
            try
            {
                FileMgmt.Object2Xml(this, permMmxSettingsFullFname);
            }
            catch (Exception e)
            {
                PSLog.iElecGeoGen.Error("Unable to write to " + permMmxSettingsFullFname + ": " + e.Message);
                MessageBox.Show("Unable to save trend settings to disk. Error: " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public static MmxSettings LoadFromDisk()
        {
            bool successTemp = false;
            // The success flag is discarded, so a caller cannot tell a failed read from a missing
            // file except through the message box.
            return LoadFromDisk(permMmxSettingsFullFname, out successTemp);
        }
        public static MmxSettings LoadFromDisk(string mmxSettingsFullFname, out bool success)
        {
            // success stays true when the file does not exist, so true means either loaded or
            // defaulted for lack of a file. Only a read or parse failure sets it false, and that
            // case still returns defaults.
            success = true;
            if (File.Exists(mmxSettingsFullFname))
            {
                try
                {
                    string myXml = File.ReadAllText(mmxSettingsFullFname);
                    return (MmxSettings)FileMgmt.Xml2Object(myXml, typeof(MmxSettings));
                }
                catch (Exception e)
                {
                    PSLog.iElecGeoGen.Error("Unable to read " + mmxSettingsFullFname + ": " + e.Message);
                    MessageBox.Show("Unable to read iEEG trend settings to disk. Error: " + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    success = false;
                }
            }

            return new MmxSettings();
        }
    }
}
