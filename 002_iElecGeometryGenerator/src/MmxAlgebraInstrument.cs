/*
 * Describes an instrument that shows one channel divided by another and writes it as XML with a
 * nested chart and color legend. The constructor builds the instrument name and channel list from
 * two channel labels. Of the two ToXmlWriter overloads, one writes a color-map 2D chart and the
 * other a 3D chart whose legend depends on the trend type.
 */
using System.Xml;
using SolsaTo;

namespace iElecGeometryGenerator
{
	internal class MmxAlgebraInstrument : MmxInstrument
	{
		public int AlgebraParam { get; set; } = 1;

		// This instruments can support display of various algebraic combinations. Only the Division is supported now
		
		public MmxAlgebraInstrument(int myAlgebraParam, string chan1, string chan2, string myInstanceID, string myGraphTitle) {
			// Only 1, for division, is accepted, and any other value throws before Name or any
			// other property is assigned. For channels C3 and C4, Name becomes [C3] / [C4] and
			// Channels becomes [C3] [C4].
			if (myAlgebraParam == 1) {
				Name = "[" + chan1 + "] / [" + chan2 + "]";
			} else {
				throw new System.Exception(string.Format("MmxAlgebraInstrument: unsupported value of AlgebraParam {0}", myAlgebraParam));
			}
			GraphTitle = myGraphTitle;
			Channels = "[" + chan1 + "] [" + chan2 + "]";
			InstanceID = myInstanceID;
			AlgebraParam = myAlgebraParam;
			ClsId = "{A0A5E131-3D72-11D6-809D-006008184043}";
		}

		public void ToXmlWriter(XmlWriter writer) {
			FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
			{
				var myChart = new Mmx2dChart();
				FileMgmt.Object2XmlWithAttributes("Chart", myChart, writer, false);

				var myLegend = new MmxLegend("RGBCube", 21, -1.0, 1.0, 1, 1, 1);
				FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);

			} writer.WriteEndElement();			//Chart
			writer.WriteEndElement();			//Instrument
		}

		public void ToXmlWriter(XmlWriter writer, double maxFreq, double defaultZDisplayMax, MmxGenLib.TrendType myTrendType) {
			// This one writes the FFT LogFFT SGram

			FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
			{
				// X spans 0 to 1800 and Y 0 to maxFreq, both with their bounds fixed.
				var myChart = new Mmx3dChart(0.0, 1800.0, 0, 0, 0.0, maxFreq, 0, 0, 1, 1, 1);
				myChart.ZDisplayMax = defaultZDisplayMax;
				myChart.ZDisplayMaxUseDefault = 0;
				FileMgmt.Object2XmlWithAttributes("Chart", myChart, writer, false);

				MmxLegend myLegend = new MmxLegend("YellowGreenBlue9CB", 8, 0.0, 6.0, 1);
	            // The percent-of-maximum trend replaces the default legend with one running from
	            // 85 up to the chart's ZDisplayMax, so ZDisplayMax has to be set above before this
	            // point.
	            if (myTrendType == MmxGenLib.TrendType.FftSgramPcntMax)
		            myLegend = new MmxLegend("YellowGreen9CB", 8, 85.0, myChart.ZDisplayMax, 2);
				FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);

			} writer.WriteEndElement(); //Chart
			writer.WriteEndElement(); //Instrument
		}

		public enum MmxAlgebraInstrumenColorMap
		{
			YellowGreenBlue9CB = 0,
			Cividis15 = 1,
		}
	}
}
