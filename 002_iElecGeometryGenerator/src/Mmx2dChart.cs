/*
 * Builds two-dimensional chart settings on the MmxChart base. One constructor sets up an XY chart
 * with display limits and axis flags from the caller, and the other sets up a filled color-map
 * chart from fixed presets.
 */
namespace iElecGeometryGenerator
{
	public class Mmx2dChart : MmxChart
	{
		public Mmx2dChart(double myXDisplayMin, double myXDisplayMax, int myXDisplayMinUseDefault, int myXDisplayMaxUseDefault, double myYDisplayMin,
			double myYDisplayMax, int myYDisplayMinUseDefault, int myYDisplayMaxUseDefault, int myYShowAxis, int myYShowTicks, int myYShowLabels) {
			ChartType = 0;			// XY
			DimensionCount = 2;
			DrawOutline = 1;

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

		/// <summary>
		/// This color-map preset takes no arguments; both X limits are flagged to use defaults, and
		/// the Y display maximum is forced to zero.
		/// </summary>
		public Mmx2dChart() {
			ChartType = 1;			// Color Map
			DimensionCount = 2;
			DrawOutline = 0;
			DrawFill = 1;
			FillColor = 0x00FF0000;
			DrawHiddenLines = 0;

			PerspectiveDepth = 1000000.0;
			SurfaceTopColor = 0;
			SurfaceBottomColor = 0;
			XDisplayMinUseDefault = 1;
			XDisplayMaxUseDefault = 1;
			YDisplayMax = 0.0;
		}
	}
}
