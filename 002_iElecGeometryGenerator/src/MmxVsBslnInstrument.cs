/*
 * Vs-baseline trend instrument that does not derive from the instrument base but declares the
 * shared instrument properties itself. It writes them as XML, followed by a 3D chart and a legend.
 * The vs-baseline generator creates and writes it, supplying the name, source channels, title, a
 * new id, and the epoch duration and step from settings.
 */
using SolsaTo;
using System.Xml;
using System.Globalization;

namespace iElecGeometryGenerator
{
    public class MmxVsBslnInstrument
    {
        public string Name { get; set; }

        public string Channels { get; set; }

        public string EpochRegistration { get; set; } = "";

        public int CombineFlags { get; set; }

        public int EpochShift { get; set; }
        public int _IsFixedHeight { get; set; }
        public int _RelativeHeight { get; set; } = 2;
        public int _FixedHeightCM { get; set; }  = 2;
        public string GraphTitle { get; set; }
        public string InstanceID { get; set; }
        public double DurForeground { get; set; } = 1;
        public double EpochStep { get; set; } = 1;
        public int EpochStepUseDefault { get; set; }
        public int MCBaseline { get; set; } = 1;
        public string BaselineName { get; set; } = "";
        public int _OverlapPrevious { get; set; }
        public string ClsId { get; set; } = @"{495505DA-D59E-4E15-9D49-B5B1F7CFCA1D}";
        /// <summary>
        /// DurForeground takes the baseline epoch duration and EpochStep the step; with the
        /// settings defaults these are 1 and 0.5.
        /// </summary>
        public MmxVsBslnInstrument(string myName, string myChannels, string myGraphTitle, string myInstanceID, double myDurForeground, double myEpochStep)
        {
            this.Name = myName;
            this.Channels = myChannels;
            this.GraphTitle = myGraphTitle;
            this.InstanceID = myInstanceID;
            this.DurForeground = myDurForeground;
            this.EpochStep = myEpochStep;
        }
        
        
        public void ToXmlWriter(XmlWriter writer)
        {

            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);


            // Four chart arguments are parsed from "1E+308" with NumberStyles.Float, which accepts
            // exponent notation. The text has no decimal separator, so the current culture does
            // not change the parsed value.
            Mmx3dChart my3dChart = new Mmx3dChart(double.Parse("1E+308", NumberStyles.Float), double.Parse("1E+308", NumberStyles.Float), 1, 1, double.Parse("1E+308", NumberStyles.Float), double.Parse("1E+308", NumberStyles.Float), 1, 1, 1, 1, 1);
            FileMgmt.Object2XmlWithAttributes("Chart", my3dChart, writer, false);

            // The legend has 12 levels spanning -4 to 4, symmetric about zero, with overflow
            // setting 3.
            MmxLegend myLegend = new MmxLegend("2-sided bi-color 14 step c white middle", 12, -4, 4, 3);
            FileMgmt.Object2XmlWithAttributes("Legend", myLegend, writer, true);
            // Closes Chart, then Instrument.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
