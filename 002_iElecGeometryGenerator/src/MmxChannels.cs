/*
 * Holds a montage's name and four filter settings as display strings. The constructor replaces
 * only the name, so every instance starts with the same filter strings whatever montage it names.
 */
using System.Windows.Forms;

using SolsaTo;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxChannels
    {
        public string Name { get; set; } = "RH_ONSETLONG_20230706_bi";
        public string LowFilter { get; set; } = "0.16 sec"; // Long-term: 0.1 <= 0.16 sec; Short-term: 0.16 sec
        public string HighFilter { get; set; } = "(off)"; // Long-term: 70 <= 75 Hz; Short-term: (off)
        public string NotchFilter { get; set; } = "(On)"; // Long-term: 60 <= 50 Hz; Short-term: (off)
        public string CustomFilter { get; set; } = "(off)";

        public MmxChannels(string montageName)
        {
            Name = montageName;
        }
    }
#pragma warning restore CS1591
}
