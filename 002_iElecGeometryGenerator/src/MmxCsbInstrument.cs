/*
 * Pairs a chart preset with an instrument that lists several channels and takes its title from a
 * frequency band. MmxCsbChart starts from the 3D chart defaults and overrides type, fill,
 * perspective, rotations and ranges, so X spans 1432.5 to 1447.5 and Y has one row per channel.
 * MmxCsbInstrument joins its channel names and sets epoch timing and class id. Its ToXmlWriter
 * then writes the instrument, that chart and a legend named by the caller's palette.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using SolsaTo;


namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxCsbChart : Mmx3dChart
    {
        public int ColorLineThickness { get; set; } = 45; // Default value is 45
        public int ColorLinesCount { get; set; } = 1;

        /// <summary>
        /// nChan sets both YDisplayMax and ColorLinesCount, so the two stay equal. Z ticks and
        /// labels are turned off.
        /// </summary>
        public MmxCsbChart(int myFillColor, int nChan)
        {
            ChartType = 6;                   // Defaults to 3; Cartesian sand box
            DrawFill = 1;                    // 1 means fills color; Defaults to 0
            FillColor = myFillColor;         // A bright blue color; defaults to some light gray
            DrawHiddenLines = 0;
            PerspectiveDepth = 1000000;      // Default is 2.5
            SurfaceTopColor = 0;
            SurfaceBottomColor = 0;
            XRotation = 0;
            XDisplayMin = 1432.5f;           // Defaults to calculated (-1.25)
            XDisplayMax = 1447.5f;           // Defaults to 1800
            YDisplayMax = nChan;                  // Defaults to calculated (21.75)
            ZRotation = 0;
            ZShowTicks = 0;
            ZShowLabels = 0;
            ColorLinesCount = nChan;
        }
    }

    internal class MmxCsbInstrument : MmxInstrument
    {
        public double EpochDuration { get; set; } = 0.25;
        public double EpochStep { get; set; } = 0.125;
        public int ByEpochFlags { get; set; }
        public int EpochStepUseDefault { get; set; }
        public int EpochDataIsCentered { get; set; }
        public int EpochAnchor { get; set; }
        public int EpochAnchorIsVariable { get; set; }

        public MmxCsbInstrument(string myName, List<string> myChans, string myInstanceID, double myEpochDuration, double myEpochStep, (int lowFreqHz, int highFreqHz) lowHighFreqHz)
        {
            Name = myName;
            Channels = "";
            // Channel names are joined as "[a] [b]"; an empty list leaves Channels empty.
            for (int idx = 0; idx < myChans.Count; idx++)
            {
                if (idx == 0)
                {
                    Channels = "[" + myChans[idx] + "]";
                }
                else
                {
                    Channels += " [" + myChans[idx] + "]";
                }
            }
            // For a band of (1, 4) the title reads "vsB FFT Max 1-4 Hz".
            GraphTitle = $"vsB FFT Max {lowHighFreqHz.lowFreqHz}-{lowHighFreqHz.highFreqHz} Hz";
            EpochDuration = myEpochDuration;
            EpochStep = myEpochStep;
            InstanceID = myInstanceID;
            ClsId = "{E4D5779D-A5B4-4387-AE7E-357C94DF6C79}";
        }

        /// <summary>
        /// nChan is taken as given, not counted from Channels, and it sizes the chart's Y range and
        /// color lines.
        /// </summary>
        public void ToXmlWriter(XmlWriter writer, string myPaletteName, int nChan)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
            MmxCsbChart mmFreqCsbChartComponents = new MmxCsbChart(16711680, nChan);
            FileMgmt.Object2XmlWithAttributes("Chart", mmFreqCsbChartComponents, writer, false);
            MmxLegend mmxFreqCsbLegendComponents = new MmxLegend(
                myPaletteName,
                7,
                2.5,
                5d,
                3,
                0,
                0
            );
            FileMgmt.Object2XmlWithAttributes("Legend", mmxFreqCsbLegendComponents, writer, true);
            // These close the Chart and Instrument elements written with false; the Legend call
            // passes true.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
#pragma warning restore CS1591
}
