/*
 * Instrument that derives a trend from another named trend, as either a plain sum of values or a
 * percentile range. It writes itself as Instrument, then Chart, then Legend, with no Engine
 * element. The name, channels and graph title all embed the source trend's name, which Channels
 * wraps in brackets.
 */
using SolsaTo;
using System.Xml;

namespace iElecGeometryGenerator
{
    internal class MmxSumValuesInstrument : MmxInstrument
    {
        public int SumValuesParam { get; set; }
        public int SumValuesAbsolute { get; set; }
        public int SumValuesLowerIndex { get; set; } = -1;
        public int SumValuesUpperIndex { get; set; } = -1;
        public int SumValuesPercent { get; set; } = 100;

        public MmxSumValuesInstrument(string sourceTrendName, string myInstanceID)
        {
            this.Name = "SumValues [" + sourceTrendName + "]";
            this.Channels = "[" + sourceTrendName + "]";
            this.GraphTitle = this.Name;
            this.InstanceID = myInstanceID;
            this.ClsId = @"{4DE2D554-A8B3-11D3-809D-006008184043}";
        }

        /// <summary>
        /// Percentile form: source "FFT Grid", low 5 and high 95 give "Percentile_5-95 [FFT Grid]".
        /// SumValuesParam becomes 2, and the given indices replace the -1 defaults.
        /// </summary>
        public MmxSumValuesInstrument(string sourceTrendName, string myInstanceID, int lowIndex, int highIndex)
        {
            this.Name = string.Format("Percentile_{0}-{1} [{2}]", lowIndex, highIndex, sourceTrendName);
            this.Channels = "[" + sourceTrendName + "]";
            this.GraphTitle = this.Name;
            this.InstanceID = myInstanceID;
            this.SumValuesParam = 2;
            this.SumValuesLowerIndex = lowIndex;
            this.SumValuesUpperIndex = highIndex;
            this.ClsId = @"{4DE2D554-A8B3-11D3-809D-006008184043}";
        }

        public void ToXmlWriter(XmlWriter writer)
        {

            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);

            // The chart keeps every default from the parameterless constructor.
            Mmx2dChart my2dChart = new Mmx2dChart();
            FileMgmt.Object2XmlWithAttributes("Chart", my2dChart, writer, false);

            MmxLegend myLegend = new MmxLegend("RGBCube", 21, -1, 1, 1, 1, 1);
            FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);

            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
