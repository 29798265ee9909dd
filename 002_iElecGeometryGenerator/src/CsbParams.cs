/*
 * Holds the display settings for a color-scaled bar, chosen by the graph title passed to the
 * constructor: palette name, contour color string, bar name and frequency band. Every property has
 * a public setter, so callers can override these values, and InstID is never set here.
 */
namespace iElecGeometryGenerator
{
    public class CsbParams
    {
		public (int lowHz, int highHz) FreqHzTuple { get; set; } = (0, 20);
		public string ColorLineContourColors { get; set; }
		public string PaletteName { get; set; }
		public string GraphTitle { get; set; }


		public string CsbName { get; set; }

		public string InstID { get; set; }

		
		public CsbParams(string myGraphTitle)
		{
			GraphTitle = myGraphTitle;
			// Matching is exact and case-sensitive; any other title, including null, falls to the
			// default with band 140 to 200 Hz.
			switch (myGraphTitle)
			{
				case "vsB FFT Max 0-20 Hz":
					PaletteName = "Green9CB";
					ColorLineContourColors = "00e0f5e500c0e9c7009bd9a10076c474005dab4100458b23002c6d00";
					CsbName = "Color-Scaled Bar03010101010101";
					FreqHzTuple = (0, 20);
					break;
				case "vsB FFT Max 20-80 Hz":
					PaletteName = "Purple9CB";
					ColorLineContourColors = "00f5edef00ebdada00dcbdbc00c89a9e00ba7d8000a3516a008f2754";
					CsbName = "Color-Scaled Bar010101010101";
					FreqHzTuple = (20, 80);
					break;
				case "vsB FFT Max 80-140 Hz":
					PaletteName = "Blue9CB";
					ColorLineContourColors = "00f7ebde00efdbc600e1ca9e00d6ae6b00c6924200b57121009c5108";
					CsbName = "Color-Scaled Bar01010101010101";
					FreqHzTuple = (80, 140);
					break;
				default:
					PaletteName = "Red9CB";
					ColorLineContourColors = "00d2e0fe00a1bbfc007292fc004a6afb002c3bef001d18cb00150fa5";
					CsbName = "Color-Scaled Bar02010101010101";
					FreqHzTuple = (140, 200);
					break;
			}
		}
    }
}
