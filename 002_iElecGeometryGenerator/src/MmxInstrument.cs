/*
 * Abstract base holding the properties shared by trend instruments, plus two static generators.
 * GenVsBaselineInstruments creates one vs-baseline instrument per channel list and one per
 * channel. It stores each new id and name in the lists' and groups' dictionaries under the given
 * trend type, and writes each instrument to the XML as it goes. GenChannelComboInstrument later
 * reads the per-channel names stored under a trend type to build and write one combination
 * instrument, so that type must already have been generated for every group.
 */
using SolsaTo;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace iElecGeometryGenerator
{
    public abstract class MmxInstrument
    {
        protected MmxInstrument()
        { }
        public string Name { get; set; }
        public string Channels { get; set; }
        public int CombineFlags { get; set; }
        /// <summary>
        /// For FftSgramPcntZ, the names are built from names already stored under FftSgramPcnt, so
        /// that type must have been generated for the same lists and channels first, or the
        /// dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public static void GenVsBaselineInstruments(XmlWriter writer, MmxSettings myMmxSettings, ref List<MmxChanList> mmxCLists, ref List<MmxChans> mmxChans, string namePrefix, MmxGenLib.TrendType myTrendType)
        {
            foreach (MmxChanList chanList in mmxCLists)
            {
                // Each id is a new GUID in braces, so every run yields different ids, and panels
                // locate instruments only through the ids stored here.
                string myInstrumentId = @"{" + Guid.NewGuid().ToString() + @"}";
                chanList.InstrumentIdDict[myTrendType] = myInstrumentId;
                MmxVsBslnInstrument myVsBslnInstrument = null;
                if (myTrendType == MmxGenLib.TrendType.FftSgramPcntZ)
                {
                    // The name embeds the epoch duration, e.g. a duration of 1 with list "Grid"
                    // and prefix "FFT" gives "VsBaselineNValue &lt;1&gt; [FFT Grid_avg]"; the
                    // entities are kept literally in the string.
                    chanList.InstrumentNameDict[myTrendType] = string.Format("VsBaselineNValue &lt;{0}&gt; [{1}]", myMmxSettings.VsBslnEpochDuration, chanList.InstrumentNameDict[MmxGenLib.TrendType.FftSgramPcnt]);
                    myVsBslnInstrument = new MmxVsBslnInstrument(chanList.InstrumentNameDict[myTrendType], "[" + chanList.InstrumentNameDict[MmxGenLib.TrendType.FftSgramPcnt] + "]", "VsBaseline", myInstrumentId, myMmxSettings.VsBslnEpochDuration, myMmxSettings.VsBslnEpochStep);
                }
                else
                {
                    // Channels is the bracketed source trend name, for example "[FFT Grid_avg]",
                    // and the graph title is "VsBaseline_" plus the list name, unlike the plain
                    // "VsBaseline" used in the Z branch.
                    chanList.InstrumentNameDict[myTrendType] = string.Format("VsBaselineNValue &lt;{0}&gt; [{1} {2}_avg]", myMmxSettings.VsBslnEpochDuration, namePrefix, chanList.ChanListName);
                    myVsBslnInstrument = new MmxVsBslnInstrument(chanList.InstrumentNameDict[myTrendType], "[" + namePrefix + " " + chanList.ChanListName + "_avg]", "VsBaseline_" + chanList.ChanListName, myInstrumentId, myMmxSettings.VsBslnEpochDuration, myMmxSettings.VsBslnEpochStep);
                }
                myVsBslnInstrument.ToXmlWriter(writer);
            }
            foreach (MmxChans myChans in mmxChans)
            {
                // chanIdx keeps the stored names and ids aligned with positions in Chans; the Z
                // branch reads the FftSgramPcnt name at the same index, so both lists must follow
                // the same channel order.
                int chanIdx = 0;
                // Add, unlike the indexer used for channel lists, throws ArgumentException if this
                // trend type is already present for the group, so each type can be generated only
                // once per group.
                myChans.InstrumentIdDict.Add(myTrendType, new List<string>());
                myChans.InstrumentNameDict.Add(myTrendType, new List<string>());
                foreach (Chan chan in myChans.Chans)
                {
                    string myInstrumentId = @"{" + Guid.NewGuid().ToString() + @"}";
                    myChans.InstrumentIdDict[myTrendType].Add(myInstrumentId);
                    MmxVsBslnInstrument myVsBslnInstrument = null;
                    if (myTrendType == MmxGenLib.TrendType.FftSgramPcntZ)
                    {
                        myChans.InstrumentNameDict[myTrendType].Add(string.Format("VsBaselineNValue &lt;{0}&gt; [{1}]", myMmxSettings.VsBslnEpochDuration, myChans.InstrumentNameDict[MmxGenLib.TrendType.FftSgramPcnt][chanIdx]));
                        myVsBslnInstrument = new MmxVsBslnInstrument(myChans.InstrumentNameDict[myTrendType][chanIdx], "[" + myChans.InstrumentNameDict[MmxGenLib.TrendType.FftSgramPcnt][chanIdx] + "]", "VsBaseline", myInstrumentId, myMmxSettings.VsBslnEpochDuration, myMmxSettings.VsBslnEpochStep);
                    }
                    else
                    {
                        myChans.InstrumentNameDict[myTrendType].Add(string.Format("VsBaselineNValue &lt;{0}&gt; [{1} {2}_avg]", myMmxSettings.VsBslnEpochDuration, namePrefix, chan.ChanName));
                        myVsBslnInstrument = new MmxVsBslnInstrument(myChans.InstrumentNameDict[myTrendType][chanIdx], "[" + namePrefix + " " + chan.ChanName + "_avg]", "VsBaseline", myInstrumentId, myMmxSettings.VsBslnEpochDuration, myMmxSettings.VsBslnEpochStep);
                    }
                    myVsBslnInstrument.ToXmlWriter(writer);
                    chanIdx++;
                }
            }
        }

        /// <summary>
        /// Flattens the per-channel names for the trend type across all groups in order, gives the
        /// combination a new GUID id, writes it using the maximum frequency from settings, and
        /// returns it. Callers can then reference its Name and InstanceID, as the channel-list
        /// panel does for its max instrument.
        /// </summary>
        public static MmxCombinationInstrument GenChannelComboInstrument(XmlWriter writer, MmxSettings myMmxSettings, ref List<MmxChans> mmxChans, string trendName, string trendDisplayName, int comboOperation, MmxGenLib.TrendType myTrendType)
        {
            List<string> mmxTrendNames = new List<string>();
            foreach (MmxChans myChans in mmxChans)
            {
                foreach (string trendDoubleName in myChans.InstrumentNameDict[myTrendType])
                {
                    mmxTrendNames.Add(trendDoubleName);
                }
            }
            string myComboInstanceId = @"{" + Guid.NewGuid().ToString() + @"}";
            MmxCombinationInstrument mmxChanCombo = new MmxCombinationInstrument(comboOperation, mmxTrendNames, myComboInstanceId, trendName, trendDisplayName);
            mmxChanCombo.ToXmlWriter(writer, myMmxSettings.MaxFreqInHz);
            return mmxChanCombo;
        }

        public string EpochRegistration { get; set; } = "";

        public int EpochShift { get; set; }
        public int _IsFixedHeight { get; set; }
        public int _RelativeHeight { get; set; } = 2;
        public double _FixedHeightCM { get; set; } = 2;
        public string GraphTitle { get; set; } = "";
        public string InstanceID { get; set; }
        public int _OverlapPrevious { get; set; }
        public string ClsId { get; set; }
    }
}
