/*
 * Configures an event density instrument for a given event text in two presets: one for TotalCount
 * and one that Spike and Szr share. The constructor picks epoch timing, origin, sum type and
 * heights by type. ToXmlWriter must be given the type again, because the instance does not keep
 * it. It writes a filled 2D chart whose Y range depends on that type, then an RGBCube legend.
 */
using System.Windows.Forms;
using System.Xml;

using SolsaTo;


namespace iElecGeometryGenerator
{
#pragma warning disable CS1591

    /// <summary>
    /// What an event density instrument counts: every event, spikes or seizures.
    /// </summary>
    public enum EventDensityInstrumentType { TotalCount, Spike, Szr }

    public class MmxEventDensityInstrument : MmxInstrument
    {
        public int ByEpochFlags { get; set; }
        public int EpochStepUseDefault { get; set; }
        public int Origin { get; set; } = 4;
        public int SumType { get; set; } = 2;
        public int EpochAnchor { get; set; }
        public string EventText { get; set; } = "";
        public double EpochDuration { get; set; } = 1;
        public double EpochStep { get; set; } = 1;
        public int EpochDataIsCentered { get; set; } = 1;
        public int EpochAnchorIsVariable { get; set; } = 1;

        public MmxEventDensityInstrument(string myInstrumentName, string myInstanceId, string myEventText, EventDensityInstrumentType myEventDensityInstrumentType)
        {
            ClsId = "{A0A5E13A-3D72-11D6-809D-006008184043}";
            Name = myInstrumentName;
            Channels = "";
            InstanceID = myInstanceId;
            EventText = myEventText;

            // TotalCount gets 1 s centred epochs with a variable anchor, Origin 4, SumType 2 and
            // both heights 2.
            if (myEventDensityInstrumentType == EventDensityInstrumentType.TotalCount)
            {
                EpochDuration = 1;
                EpochStep = 1;
                EpochDataIsCentered = 1;
                EpochStepUseDefault = 0;
                EpochAnchorIsVariable = 1;
                _FixedHeightCM = 2;
                Origin = 4;
                SumType = 2;
                _RelativeHeight = 2;
            }
            else
            {
                // Spike and Szr share 5 s uncentred epochs with a 5 s step, the default-step flag
                // on, Origin 0, SumType 0 and heights 1.
                EpochDuration = 5;
                EpochStep = 5;
                EpochDataIsCentered = 0;
                EpochStepUseDefault = 1;
                EpochAnchorIsVariable = 0;
                _FixedHeightCM = 1;
                Origin = 0;
                SumType = 0;
                _RelativeHeight = 1;
            }
        }

        // myFillColor
        // blue (255, 0, 0): 16711680
        public void ToXmlWriter(XmlWriter writer, int myFillColor, EventDensityInstrumentType myEventDensityInstrumentType)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);

            // Built with X from 0 to 60 and Y from 0 to 3, with the Y axis shown but no ticks or
            // labels. The assignments below switch it to type 1 with a solid fill and no outline.
            Mmx2dChart mmx2dChartComponents = new Mmx2dChart(
                0,
                60,
                0,
                0,
                0,
                3,
                0,
                0,
                1,
                0,
                0
            );

            mmx2dChartComponents.ChartType = 1;
            mmx2dChartComponents.DrawOutline = 0;
            mmx2dChartComponents.DrawFill = 1;
            mmx2dChartComponents.FillColor = myFillColor;
            mmx2dChartComponents.DrawHiddenLines = 0;
            mmx2dChartComponents.PerspectiveDepth = 1000000;
            mmx2dChartComponents.SurfaceTopColor = 0;
            mmx2dChartComponents.SurfaceBottomColor = 0;
            mmx2dChartComponents.MeshTopColor = 0;
            mmx2dChartComponents.MeshBottomColor = 0;
            mmx2dChartComponents.MasterControl = 1;
            mmx2dChartComponents.XReverse = 0;
            mmx2dChartComponents.YReverse = 0;
            // TotalCount keeps 0 to 3, and Spike and Szr get 0 to 1. A type differing from the
            // constructor's pairs one preset's epochs with the other's range.
            if (myEventDensityInstrumentType == EventDensityInstrumentType.TotalCount)
            {
                mmx2dChartComponents.YDisplayMin = 0;
                mmx2dChartComponents.YDisplayMax = 3;
            }
            else
            {
                mmx2dChartComponents.YDisplayMin = 0;
                mmx2dChartComponents.YDisplayMax = 1;
            }

            FileMgmt.Object2XmlWithAttributes("Chart", mmx2dChartComponents, writer, false);

            MmxLegend mmx2dLegendComponents = new MmxLegend(
                "RGBCube",
                21,
                0d,
                3d,
                1
            );
            // After construction, the floor and ceiling use-default flags are turned on and the
            // ceiling is set to 1.0.
            mmx2dLegendComponents.LevelFloorUseDefault = 1;
            mmx2dLegendComponents.LevelCeiling = 1.0;
            mmx2dLegendComponents.LevelCeilingUseDefault = 1;
            FileMgmt.Object2XmlWithAttributes("Legend", mmx2dLegendComponents, writer, true);
            // Closes the Chart and Instrument elements written with false.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
#pragma warning restore CS1591

}
