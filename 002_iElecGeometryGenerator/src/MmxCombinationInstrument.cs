/*
 * Configures an instrument that combines the trends of several channels and writes it as XML. The
 * constructor checks CombinationParam against 0 to 3, joins the channel names into one bracketed
 * string, and fixes CombineFlags to 1 along with the class id. ToXmlWriter emits the Instrument
 * element, then a fixed chart spanning 0 to 1800 on X and 0 to the given maxFreq on Y, then a
 * legend.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using SolsaTo;



namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxCombinationInstrument : MmxInstrument
    {
        public int CombinationParam { get; set; } = 3; // 0 is None, 1 is H.Xcorr, 2 is W.Xcorr, 3 is mixed

        /// <summary>
        /// The combination param that takes the maximum over all the inputs.
        /// </summary>
        public enum MaxMinFlag { MaxAll = 3 }

        public MmxCombinationInstrument(
            int myCombinationParam,
            List<string> chanNameList,
            string myInstanceID,
            string myName,
            string myGraphTitle
        )
        {
            // Values outside 0 to 3 throw before any property is set.
            if (myCombinationParam < 0 || myCombinationParam > 3)
            {
                throw new System.Exception($"MmxCombinationInstrument: unsupported value of CombinationParam {myCombinationParam}");
            }
            this.Name = myName;
            this.GraphTitle = myGraphTitle;
            this.Channels = "";
            // Names are joined as "[a] [b] [c]"; an empty list leaves Channels empty.
            for (int idx = 0; idx < chanNameList.Count; idx++)
            {
                if (idx == 0)
                {
                    this.Channels = "[" + chanNameList[idx] + "]";
                }
                else
                {
                    this.Channels += " [" + chanNameList[idx] + "]";
                }
            }
            this.InstanceID = myInstanceID;
            this.CombineFlags = 1;
            this.CombinationParam = myCombinationParam;
            this.ClsId = "{A0A5E139-3D72-11D6-809D-006008184043}";
        }

        public void ToXmlWriter(XmlWriter writer, double maxFreq)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
            // hard coded created with trends that need to do a combination.
            Mmx3dChart mmxFreqCombinationChartComponents = new Mmx3dChart(
                0,
                1800,
                0,
                0,
                0,
                maxFreq,
                0,
                0,
                1,
                1,
                1
            );
            FileMgmt.Object2XmlWithAttributes("Chart", mmxFreqCombinationChartComponents, writer, false);
            MmxLegend mmxFreqCombinationLegendComponents = new MmxLegend(
                "Red9CB",
                7,
                2.5,
                5d,
                3
            );
            FileMgmt.Object2XmlWithAttributes("Legend", mmxFreqCombinationLegendComponents, writer, true);
            // These two calls balance the Instrument and Chart calls passed false; the Legend call
            // passes true and needs no closing call.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
#pragma warning restore CS1591
}
