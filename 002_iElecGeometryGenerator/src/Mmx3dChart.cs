/*
 * Extends the shared chart settings with a third-axis group: display range, use-default flags,
 * symmetric, axis, inside, reverse, tick and label toggles, and a rotation that starts at 45. The
 * parameterless constructor keeps every default, and MmxCsbChart builds on it. The other
 * constructor sets only X and Y range fields and Y axis toggles, so all Z settings keep their
 * defaults.
 */
using System.Windows.Forms;

using SolsaTo;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class Mmx3dChart : MmxChart
    {
        public double ZDisplayMin { get; set; }
        public double ZDisplayMax { get; set; }
        public int ZDisplaySymmetric { get; set; }
        public int ZShowAxis { get; set; }
        public int ZShowInside { get; set; }
        public int ZReverse { get; set; }
        public int ZRotation { get; set; } = 45;
        public int ZDisplayMinUseDefault { get; set; } = 1;
        public int ZDisplayMaxUseDefault { get; set; } = 1;
        public int ZShowTicks { get; set; } = 1;
        public int ZShowLabels { get; set; } = 1;

        public Mmx3dChart()
        {
        }

        /// <summary>
        /// Callers here pass X from 0 to 1800 and Y from 0 to a maximum frequency. Fields not
        /// listed, such as XShowAxis at 1 and the rotations, keep their defaults.
        /// </summary>
        public Mmx3dChart(
            double myXDisplayMin,
            double myXDisplayMax,
            int myXDisplayMinUseDefault,
            int myXDisplayMaxUseDefault,
            double myYDisplayMin,
            double myYDisplayMax,
            int myYDisplayMinUseDefault,
            int myYDisplayMaxUseDefault,
            int myYShowAxis,
            int myYShowTicks,
            int myYShowLabels
        )
        {
            XDisplayMin = myXDisplayMin;
            XDisplayMax = myXDisplayMax;
            XDisplayMinUseDefault = myXDisplayMinUseDefault;
            XDisplayMaxUseDefault = myXDisplayMaxUseDefault;
            YDisplayMin = myYDisplayMin;
            YDisplayMax = myYDisplayMax;
            YDisplayMinUseDefault = myYDisplayMinUseDefault;
            YDisplayMaxUseDefault = myYDisplayMaxUseDefault;
            YShowAxis = myYShowAxis;
            YShowTicks = myYShowTicks;
            YShowLabels = myYShowLabels;
        }
    }
#pragma warning restore CS1591
}
