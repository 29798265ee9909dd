/*
 * Abstract base holding the chart settings every chart subclass shares, which the instrument
 * writers pass to FileMgmt.Object2XmlWithAttributes as a Chart element. Toggles are integers used
 * as 0 or 1, colors are integers and display bounds are doubles. Properties without an initializer
 * start at 0.
 */
using System.Windows.Forms;

using SolsaTo;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    /// <summary>
    /// Contains general chart properties.
    /// </summary>
    public abstract class MmxChart
    {
        public int DrawOutline { get; set; } // 0 is unchecked, 1 is checked
        public int OutlineColor { get; set; }
        public int DrawFill { get; set; }
        public int SolidSurface { get; set; }
        public int DrawMesh { get; set; }
        public int DrawShaded { get; set; }
        public int DrawContours { get; set; }
        public int MeshTopColor { get; set; }
        public int MeshBottomColor { get; set; }
        public double XDisplayMin { get; set; }
        public int XDisplayMinUseDefault { get; set; }
        public int XDisplayMaxUseDefault { get; set; }
        public int XDisplaySymmetric { get; set; }
        public int XShowTicks { get; set; }
        public int XShowLabels { get; set; }
        public int XShowInside { get; set; }
        public int XReverse { get; set; }
        public int YRotation { get; set; }
        public double YDisplayMin { get; set; }
        public int YDisplaySymmetric { get; set; }
        public int YShowTicks { get; set; }
        public int YShowLabels { get; set; }
        public int YShowInside { get; set; }
        public int YReverse { get; set; }
        /// <summary>
        /// Writers override this base type: the CSB chart sets 6 and the event density chart sets
        /// 1.
        /// </summary>
        public int ChartType { get; set; } = 3;
        public int DimensionCount { get; set; } = 3;
        public string BottomLabel { get; set; } = "";
        public string TopLabel { get; set; } = "";
        public int FillColor { get; set; } = 7368816;
        public int DrawZones { get; set; } = 1;
        public int ZoneMethod { get; set; } = 2;
        public int DrawHiddenLines { get; set; } = 1;
        public double PerspectiveDepth { get; set; } = 2.5;
        public int SurfaceTopColor { get; set; } = 13882323;
        public int SurfaceBottomColor { get; set; } = 7368816;
        public int XRotation { get; set; } = 45;
        /// <summary>
        /// A chart built with no arguments spans X from 0 to 1800 and Y from 0 to 20. Both Y
        /// use-default flags are on and both X use-default flags are off.
        /// </summary>
        public double XDisplayMax { get; set; } = 1800;
        public int XShowAxis { get; set; } = 1;
        public double YDisplayMax { get; set; } = 20;
        public int YDisplayMinUseDefault { get; set; } = 1;
        public int YDisplayMaxUseDefault { get; set; } = 1;
        public int YShowAxis { get; set; } = 1;
        public int MasterControl { get; set; } = 1;
        public int HighlightContour { get; set; }
        public int HighlightContourValue { get; set; }
    }
#pragma warning restore CS1591
}
