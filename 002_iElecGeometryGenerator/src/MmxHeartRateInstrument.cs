/*
 * Describes a heart-rate trend instrument and writes it as XML with the instrument's own
 * properties, an Engine element that links to its engine, a 2D chart and a legend. ToXmlWriter
 * passes false for Instrument and Chart and true for Legend, and then makes two closing calls. The
 * result puts Engine and Chart inside Instrument and Legend inside Chart. Panel code places the
 * heart-rate trend by the instance id given to the constructor.
 */
using SolsaTo;
using System.Xml;

namespace iElecGeometryGenerator
{
    public class MmxHeartRateInstrument : MmxInstrument
    {
        public string ChannelRef { get; set; } = "Ref";
        public int BeatsToAverage { get; set; } = 15;
        public int CalcRangeMode { get; set; } = 1;
        public int AutoChannel { get; set; } = 2;

        /// <summary>
        /// Name and class id are fixed here, and the channel reference argument replaces the "Ref"
        /// default.
        /// </summary>
        public MmxHeartRateInstrument(string myChannels, string myInstanceId, string myChannelRef) : base()
        {
            this.Name = "Heart Rate (iEEG trends)";
            this.ClsId = @"{7F4EDDBB-AAD6-4F46-900F-C70EAFAC4E49}";
            this.Channels = myChannels;
            this.InstanceID = myInstanceId;
            this.ChannelRef = myChannelRef;
        }

        /// <summary>
        /// The engine passed in supplies the RefId and EngineName that tie this instrument to it.
        /// </summary>
        public void ToXmlWriter(XmlWriter writer, MmxHeartRateEngine myHrEngine)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);

            writer.WriteStartElement("Engine");
            writer.WriteAttributeString("RefId", myHrEngine.RefId.ToString());
            writer.WriteAttributeString("EngineName", myHrEngine.EngineName);
            writer.WriteEndElement();

            Mmx2dChart myChart = new Mmx2dChart(0, 0, 1, 1, 30, 150, 0, 0, 1, 0, 0);
            myChart.FillColor = 0xff;
            myChart.OutlineColor = 0x3d8000;
            myChart.DrawHiddenLines = 0;
            myChart.PerspectiveDepth = 1e6;
            myChart.SurfaceTopColor = 0;
            myChart.SurfaceBottomColor = 0;
            myChart.MeshTopColor = 0;
            myChart.MeshBottomColor = 0;
            myChart.MasterControl = 0;
            FileMgmt.Object2XmlWithAttributes("Chart", myChart, writer, false);

            MmxLegend myLegend = new MmxLegend("RGBCube", 21, -1, 1, 1);
            myLegend.LevelFloorUseDefault = 1;
            myLegend.LevelCeilingUseDefault = 1;
            FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);

            // Closes Chart, then Instrument.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
