/*
 * Colour-scale settings for a trend: palette name, level count, floor and ceiling values, and
 * overflow colours. Both constructors set these five values. The longer one also sets the floor
 * and ceiling use-default flags, which otherwise stay 0 unless assigned afterwards, as the
 * heart-rate instrument does.
 */
namespace iElecGeometryGenerator
{
    public class MmxLegend
    {
        public int LightenPalette { get; set; }

        public int ReversePalette { get; set; }

        public double LevelFloor { get; set; }

        public int LevelFloorUseDefault { get; set; }

        public int LevelCeilingUseDefault { get; set; }

        public int LevelsRangeSymmetric { get; set; }

        public int DataRangeShow { get; set; }

        public int InvertPalette { get; set; }

        public string PaletteName { get; set; } = "RGBCube";

        public int LevelCount { get; set; } = 21;

        public double LevelCeiling { get; set; } = 10;

        public int OverflowColors { get; set; } = 1;

        /// <summary>
        /// Example from the rhythmicity instrument: palette "YellowGreenBlue9CB", 8 levels, floor
        /// 0, ceiling 6, overflow 1.
        /// </summary>
        public MmxLegend(string myPaletteName, int myLevelCount, double myLevelFloor, double myLevelCeiling, int myOverflowColors)
        {
            this.PaletteName = myPaletteName;
            this.LevelCount = myLevelCount;
            this.LevelFloor = myLevelFloor;
            this.LevelCeiling = myLevelCeiling;
            this.OverflowColors = myOverflowColors;
        }
        public MmxLegend(string myPaletteName, int myLevelCount, double myLevelFloor, double myLevelCeiling, int myOverflowColors, int myLevelFloorUseDefault, int myLevelCeilingUseDefault)
        {
            this.PaletteName = myPaletteName;
            this.LevelCount = myLevelCount;
            this.LevelFloor = myLevelFloor;
            this.LevelCeiling = myLevelCeiling;
            this.OverflowColors = myOverflowColors;
            this.LevelFloorUseDefault = myLevelFloorUseDefault;
            this.LevelCeilingUseDefault = myLevelCeilingUseDefault;
        }

    }
}
