/*
 * Rhythmicity trend instrument that writes itself as XML with a reference to its engine, a 3D
 * chart and a legend. The FreqMax given to the constructor is serialised with the instrument and
 * also passed to the chart constructor, so both use the same value.
 */
using SolsaTo;
using System.Xml;

namespace iElecGeometryGenerator
{
    public class MmxRhythmicityInstrument : MmxInstrument
    {
        public int FreqMin { get; set; } = 1;
        public double FreqMax { get; set; } = 50;
        public int PowerType { get; set; } = 3;
        public int dBMin { get; set; } = -20;
        public int FFTParam { get; set; }
        public int OutputBand { get; set; } = -1;
        public int FreqScale { get; set; } = 1;
        public int FundamentalBand { get; set; } = 1;
        public int HarmonicOrder { get; set; } = 1;
        public int Normalize { get; set; }

        public MmxRhythmicityInstrument(string myName, string myChannels, string myGraphTitle, string myInstanceID, double myFreqMax)
        {
            this.Name = myName;
            this.Channels = myChannels;
            this.GraphTitle = myGraphTitle;
            this.InstanceID = myInstanceID;
            this.FreqMax = myFreqMax;
            this.ClsId = @"{2CE069FC-6A16-449F-A17C-141772735DDD}";
        }

        /// <summary>
        /// The engine instance supplies the RefId and EngineName copied into the Engine element.
        /// Instrument and Chart are left open and Legend is closed, so the two final calls end
        /// Chart and then Instrument.
        /// </summary>
        public void ToXmlWriter(XmlWriter writer, MmxRhythmicityEngine myEngine)
        {

            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);

            writer.WriteStartElement("Engine");
            writer.WriteAttributeString("RefId", myEngine.RefId.ToString());
            writer.WriteAttributeString("EngineName", myEngine.EngineName);
            writer.WriteEndElement();

            Mmx3dChart my3dChart = new Mmx3dChart(38239, 40039, 0, 0, 1, this.FreqMax, 0, 0, 1, 1, 1);
            FileMgmt.Object2XmlWithAttributes("Chart", my3dChart, writer, false);

            MmxLegend myLegend = new MmxLegend("YellowGreenBlue9CB", 8, 0, 6, 1);
            FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
