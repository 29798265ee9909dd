/*
 * Writes Panel elements that list instruments generated elsewhere, identified by name and instance
 * id. Each panel entry is a small MmxPanelInstrument serialised as an Instrument element. Names
 * and ids come from the dictionaries on channel lists and channel groups, so the generators must
 * already have filled them for the requested trend types. WriteChanPanel and WriteUniChanPanel
 * also replace the caller's panel name list with the names of the panels they write.
 */
using SolsaTo;
using System.Collections.Generic;
using System.Xml;

namespace iElecGeometryGenerator
{
    public class MmxPanelInstrument
    {
        public string Name { get; set; } = "FFT_Spectrogram 0-50 Some chan";
        public string InstanceID { get; set; } = "{186ECE19-D7A3-4A4F-AC5B-ECCBF7B9ABE8}";
        public MmxPanelInstrument(string myName, string myInstanceID)
        {
            this.Name = myName;
            this.InstanceID = myInstanceID;
        }
        public string _OverlapPrevious { get; set; } = "0";

        /// <summary>
        /// Writes a single panel in this order: the optional max combination, one entry per channel
        /// list, heart rate when ECG was recorded, then the spike and seizure density trends when
        /// settings enable them. Each optional instrument must be non-null when its flag is set,
        /// because its InstanceID is read.
        /// </summary>
        public static void WriteChanListPanel(XmlWriter writer, MmxGenLib.TrendType myTrendType, string panelName, List<MmxChanList> mmxCLists, bool ecgRecorded, MmxSettings myMmxSettings, MmxHeartRateInstrument myHeartRateInstrument, MmxEventDensityInstrument mySpikeEvDensityInstrument, MmxEventDensityInstrument mySzrEvDensityInstrument, MmxCombinationInstrument maxInstrument = null)
        {
            writer.WriteStartElement("Panel");
            writer.WriteAttributeString("Name", panelName);
            writer.WriteAttributeString("StripCount", "1");

            if (maxInstrument != null)
            {
                MmxPanelInstrument maxPanelInstrument = new MmxPanelInstrument(maxInstrument.Name, maxInstrument.InstanceID);
                FileMgmt.Object2XmlWithAttributes("Instrument", maxPanelInstrument, writer, true);
            }

            foreach (MmxChanList chanList in mmxCLists)
            {
                MmxPanelInstrument myPanelInstrument = new MmxPanelInstrument(chanList.InstrumentNameDict[myTrendType], chanList.InstrumentIdDict[myTrendType]);
                FileMgmt.Object2XmlWithAttributes("Instrument", myPanelInstrument, writer, true);
            }

            if (ecgRecorded)
            {
                MmxPanelInstrument heartRatePanelInstrument = new MmxPanelInstrument("Heart Rate", myHeartRateInstrument.InstanceID);
                FileMgmt.Object2XmlWithAttributes("Instrument", heartRatePanelInstrument, writer, true);
            }

            if (myMmxSettings.ShowSpikeEventDensityTrend)
            {
                MmxPanelInstrument spikePanelInstrument = new MmxPanelInstrument("Spike Rate", mySpikeEvDensityInstrument.InstanceID);
                FileMgmt.Object2XmlWithAttributes("Instrument", spikePanelInstrument, writer, true);
            }
            if (myMmxSettings.ShowSzrEventDensityTrend)
            {
                MmxPanelInstrument szrPanelInstrument = new MmxPanelInstrument("Seizure Event", mySzrEvDensityInstrument.InstanceID);
                FileMgmt.Object2XmlWithAttributes("Instrument", szrPanelInstrument, writer, true);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one panel per channel list, named prefix + ": " + list name, for example "FFT:
        /// Grid". For each channel in the list, the code looks for a group with the same group name
        /// and then a channel with the same name, and writes that channel's instrument. A channel
        /// with no match is silently left out of the panel.
        /// </summary>
        public static void WriteChanPanel(XmlWriter writer, MmxGenLib.TrendType myTrendType, List<MmxChanList> mmxCLists, List<MmxChans> mmxCs, string panelNamePrefix, ref List<string> panelNameList)
        {
            // Assigning a new list discards whatever the caller passed in; the ref parameter
            // carries the new list back.
            panelNameList = new List<string>();

            foreach (MmxChanList chanList in mmxCLists)
            {
                writer.WriteStartElement("Panel");
                string panelName = panelNamePrefix + ": " + chanList.ChanListName;
                panelNameList.Add(panelName);
                writer.WriteAttributeString("Name", panelName);
                writer.WriteAttributeString("StripCount", "1");
                for (int i = 0; i < chanList.Chans.Count; i++)
                {
                    bool foundIt = false;
                    foreach (MmxChans myChans in mmxCs)
                    {
                        if (myChans.ChanGroupName == chanList.Chans[i].GroupName)
                        {
                            for (int j = 0; j < myChans.Chans.Count; j++)
                            {
                                if (myChans.Chans[j].ChanName == chanList.Chans[i].ChanName)
                                {
                                    // Index j selects both the name and the id, so those per-group
                                    // lists must be in the same order as the group's Chans.
                                    MmxPanelInstrument myPanelInstrument = new MmxPanelInstrument(myChans.InstrumentNameDict[myTrendType][j], myChans.InstrumentIdDict[myTrendType][j]);
                                    FileMgmt.Object2XmlWithAttributes("Instrument", myPanelInstrument, writer, true);
                                    foundIt = true;
                                    break;
                                }
                            }
                        }
                        // Stops searching further groups after the first match, so a channel
                        // present in several groups is written once.
                        if (foundIt)
                        {
                            break;
                        }
                    }
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one panel per channel across all groups; for example, prefix "Spectra" and
        /// channel "A1" give "Spectra: A1". Each panel holds one entry per trend type, in the given
        /// order, taken at the channel's index, so every type must have entries for every channel.
        /// </summary>
        public static void WriteUniChanPanel(XmlWriter writer, List<MmxChans> mmxCs, string panelNamePrefix, ref List<string> panelNameList, List<MmxGenLib.TrendType> fftTrendTypes)
        {
            panelNameList = new List<string>();

            foreach (MmxChans myChans in mmxCs)
            {
                for (int i = 0; i < myChans.Chans.Count; i++)
                {
                    writer.WriteStartElement("Panel");
                    string panelName = panelNamePrefix + ": " + myChans.Chans[i].ChanName;
                    panelNameList.Add(panelName);
                    writer.WriteAttributeString("Name", panelName);
                    writer.WriteAttributeString("StripCount", "1");

                    foreach (MmxGenLib.TrendType myTrendType in fftTrendTypes)
                    {
                        MmxPanelInstrument myPanelInstrument = new MmxPanelInstrument(myChans.InstrumentNameDict[myTrendType][i], myChans.InstrumentIdDict[myTrendType][i]);
                        FileMgmt.Object2XmlWithAttributes("Instrument", myPanelInstrument, writer, true);
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Walks the bands in reverse list order, last band first, and adds entries to whatever
        /// element is currently open, without writing a Panel element of its own.
        /// </summary>
        public static void WriteCsbBandPanel(XmlWriter writer, List<CsbParams> csbParamList)
        {
            for (int i = csbParamList.Count - 1; i >= 0; i--)
            {
                MmxPanelInstrument myPanelInstrument = new MmxPanelInstrument(csbParamList[i].CsbName, csbParamList[i].InstID);
                FileMgmt.Object2XmlWithAttributes("Instrument", myPanelInstrument, writer, true);
            }
        }
    }
}
