/*
 * Turns a received XML channel list into electrode groups on an implant, then writes montage
 * templates to a .mntg XML file and can trigger one MMX file. SetImplantElecGroupsFromRcvdXml gets
 * a prefix-to-positions map from ExtractChanNamesFromXml, which uses GetChanCharPrefix to split
 * each name into a character prefix and a trailing number. It then builds one ElecGroupInfo per
 * prefix and assigns a hemisphere through IsLeft and IsRight. GenMontageAndMmxFile opens a single
 * writer and calls GenOneIEegMontageAndMmx once per requested montage. Those calls share the
 * implant, a list of contacts missed from the bipolar montage, and an mmxGenerated flag that
 * allows at most one MMX.
 */
using log4net;
using SolsaTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    /// <summary>
    /// Holds only static helpers. The only shared values are the two sensitivity strings, which are
    /// written as UvPerMM attributes.
    /// </summary>
    public class MntgLib
    {
        /// <summary>
        /// Written as UvPerMM for the ECG channel, and also used literally for other non-iEEG
        /// channels.
        /// </summary>
        static string _ecgSensitivity = "100 uV";
        /// <summary>
        /// Written as UvPerMM for 10-20 scalp channels and for the fixed bipolar longitudinal
        /// channels.
        /// </summary>
        static string _scalpChanSensitivity = "20 uV";

        /// <summary>
        /// Replaces the implant's electrode groups with one group per channel prefix. It returns
        /// true only when the user cancelled extraction, after closing the form, and false
        /// otherwise. The ref arguments may be replaced by new objects, so callers must use them
        /// after the call.
        /// </summary>
        public static bool SetImplantElecGroupsFromRcvdXml(
            ref ImplantInfo implant,
            XmlDocument rcvdXmlMsgDoc,
            ref Dictionary<string, List<int>> chanDict,
            ref List<string> nonIEegChanNames,
            Settings piwSettings,
            string patientName,
            ChanGeometryGui parentForm)
        {

            // Clear out any previous electrode groups from implant
            implant.HardwareElecGroupInfo.Clear();

            // Read the channel names from the XML doc
            XmlNodeList channelSegs = rcvdXmlMsgDoc.GetElementsByTagName("Channel");
            bool cancelled = false;
            // Above 300 channels, extraction runs through the form's own method behind a progress
            // bar. The results are then read back from the form's fields and overwrite the three
            // ref arguments.
            if (channelSegs.Count > 300)
            {
                cancelled = ProgressBarForm.ProgressBarFormWrapper(parentForm.ExtractChanNamesFromXml, "Reading channel names", "seconds", parentForm);
                nonIEegChanNames = parentForm._nonIEegChanNames;
                implant = parentForm._implant;
                chanDict = parentForm._chanDict;
            }
            else
            {
                chanDict = ExtractChanNamesFromXml(rcvdXmlMsgDoc, ref nonIEegChanNames, ref implant, piwSettings, ChanGeometryGui._deleteNumericInitialChannels);
            }

            // Cancelling returns before any group is built or any hemisphere is assigned.
            if (cancelled)
            {
                parentForm.Close();
                return true;
            }

            PSLog.iElecGeoGen.Debug("# of Elec Groups: " + chanDict.Count);

            foreach (string g in chanDict.Keys)
            {
                // Each group spans electrode 1 up to the highest position seen, so gaps in
                // numbering still produce electrodes. For example, recorded LA1, LA2 and LA5 give
                // a group of 5.
                int maxElecNum = chanDict[g].Max();
                PSLog.iElecGeoGen.Debug("Generating group info for " + g);
                int maxChansPerChanList = implant.DefaultMaxChansPerChanList;
                if (piwSettings.DivideGroupsByProportion)
                {
                    // Example: highest position 10 and a proportion of 0.25 give 2.5, which rounds
                    // away from zero to 3 channels per list.
                    maxChansPerChanList = (int)Math.Round(maxElecNum * piwSettings.DefaultProportionChansPerChanList, MidpointRounding.AwayFromZero);
                }

                var eGroup = new ElecGroupInfo(1, maxElecNum, implant.DefaultElecSpacingMm, implant.DefaultElecType, maxChansPerChanList);
                eGroup.Name = g;
                // Called before Add, so the color is chosen against the groups already added and
                // not against this one.
                eGroup.SetUniqueColor(implant.HardwareElecGroupInfo);
                implant.HardwareElecGroupInfo.Add(eGroup);
            }

            implant.SetDefaultImplantName(patientName);

            foreach (var eGroup in implant.HardwareElecGroupInfo)
            {
                // A group matching both conventions gets only a warning and no SetCerebHemisphere
                // call.
                if (IsLeft(eGroup.Name, piwSettings) && IsRight(eGroup.Name, piwSettings))
                {   // This condition should never be happen if validation in Settings was done.
                    MessageBox.Show("According to the naming conventions in settings, electrode group " + eGroup.Name + " is in both the right AND left hemispheres. Assigning it to neither hemisphere.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (IsLeft(eGroup.Name, piwSettings))
                    eGroup.SetCerebHemisphere(ElecHemLoc.Left);
                else if (IsRight(eGroup.Name, piwSettings))
                    eGroup.SetCerebHemisphere(ElecHemLoc.Right);
                else
                    eGroup.SetCerebHemisphere(ElecHemLoc.NonLateralized);
            }
            return false;
        }

        /// <summary>
        /// Matches the left convention without regard to case, as a prefix or a suffix depending on
        /// settings. For example, a prefix "L" matches "lah". Under IfNotRightMustBeLeft the answer
        /// is simply the negation of IsRight. IsRight negates IsLeft only under the other rule. The
        /// setting holds one rule, so at most one of the two can defer to the other and the mutual
        /// calls cannot loop.
        /// </summary>
        private static bool IsLeft(string elecGroupName, Settings piwSettings)
        {
            if (piwSettings.HemNamingConventionRule == HemNamingConventionRules.IfNotRightMustBeLeft)
            {
                return !IsRight(elecGroupName, piwSettings);
            }
            if (piwSettings.LeftHemNameConventionIsPrefix)
                return elecGroupName.StartsWith(piwSettings.LeftHemNameConvention, true, System.Globalization.CultureInfo.CurrentCulture);
            return elecGroupName.EndsWith(piwSettings.LeftHemNameConvention, true, System.Globalization.CultureInfo.CurrentCulture);
        }
        private static bool IsRight(string elecGroupName, Settings piwSettings)
        {
            if (piwSettings.HemNamingConventionRule == HemNamingConventionRules.IfNotLeftMustBeRight)
            {
                return !IsLeft(elecGroupName, piwSettings);
            }
            if (piwSettings.RightHemNameConventionIsPrefix)
                return elecGroupName.StartsWith(piwSettings.RightHemNameConvention, true, System.Globalization.CultureInfo.CurrentCulture);
            return elecGroupName.EndsWith(piwSettings.RightHemNameConvention, true, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Builds a map from channel prefix to the electrode positions seen for it, fills a fresh
        /// list of non-iEEG channel names, and rebuilds the implant's as-recorded mapping and
        /// recorded-channel list. It also sets Global.refSuffix to the most common text after the
        /// hyphen.
        /// </summary>
        public static Dictionary<string, List<int>> ExtractChanNamesFromXml(
            XmlDocument xmlDoc,
            ref List<string> nonIEegChanNames,
            ref ImplantInfo implant,
            Settings piwSettings,
            bool deleteNumericInitialChannels)
        {
            nonIEegChanNames = new List<string>();
            var chanNamesDict = new Dictionary<string, List<int>>();

            // Get the channel names from the document
            XmlNodeList channelSegs = xmlDoc.GetElementsByTagName("Channel");

            PSLog.iElecGeoGen.Debug(string.Format("Extracting names of {0} channels", channelSegs.Count));

            bool hyphenErrorShown = false;

            // Both implant lists are rebuilt from scratch, so repeated extraction does not
            // accumulate entries.
            implant.AsRecordedChanNameMapping.Clear();
            implant.ClearRecordedChannelsList();

            Dictionary<string, int> numericPostfixes = new Dictionary<string, int>();

            for (int i = 0; i < channelSegs.Count; ++i)
            {
                var chanAttribs = channelSegs.Item(i).Attributes;
                string chanName = chanAttribs["Name"].Value;
                // Every channel is recorded here, including switched-off ones, because this
                // happens before the On check.
                implant.RecordedChannelsListAdd(chanName);

                XmlAttribute ccOn = chanAttribs["On"];
                // Channels with On="0" get no mapping entry and go into neither the groups nor the
                // non-iEEG list.
                if (ccOn != null && ccOn.Value == "0") continue;

                string[] chanNameToks = chanName.Split('-');
                // The hyphenErrorShown flag limits the warning to one per extraction, however many
                // names have extra hyphens.
                if (chanNameToks.Length > 2 && !hyphenErrorShown)
                {
                    MessageBox.Show("One or more channels names contain multiple hyphens (e.g., " +
                        chanName + "). Multiple hyphens are not supported. These channels will not be included in the montage.",
                        "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    hyphenErrorShown = true;
                }

                //calculate numeric suffix frequency for naming conventions
                //only if it is bipolar channels
                if (chanNameToks.Length == 2)
                {
                    // Example: "LA1-REF" and "LB2-REF" bring the count for "REF" to 2.
                    if (numericPostfixes.ContainsKey(chanNameToks[1]))
                    {
                        numericPostfixes[chanNameToks[1]]++;
                    }
                    else
                    {
                        numericPostfixes.Add(chanNameToks[1], 1);
                    }
                }
                // Only the text before the first hyphen decides the group and the position.
                string chanNameStr = chanNameToks[0];

                // Find character prefix to see which electrode this belongs to
                int elecPosInStrip;
                // Example: "LA12" gives prefix "LA" and position 12. A name with no trailing
                // digits gives position -1.
                string chanCharPrefix = GetChanCharPrefix(chanNameStr, out elecPosInStrip);

                implant.AsRecordedChanNameMapping.Add(new AsRecordedChan(chanName, chanCharPrefix, elecPosInStrip));

                // The settings decide whether this is iEEG, which routes it either into the prefix
                // map or into the non-iEEG list.
                if (!piwSettings.IsNonIEegChan(chanNameStr, chanCharPrefix, elecPosInStrip))
                {
                    PSLog.iElecGeoGen.Debug("iEEG chan: " + chanCharPrefix);
                    if (!chanNamesDict.ContainsKey(chanCharPrefix))
                    {
                        chanNamesDict.Add(chanCharPrefix, new List<int>());
                    }

                    var channels = chanNamesDict[chanCharPrefix];
                    // Positions are appended as seen, so a repeated name adds the same number
                    // again. Only the maximum is used by the caller.
                    channels.Add(elecPosInStrip);
                    chanNamesDict[chanCharPrefix] = channels;
                }
                else
                {
                    // The prefix is empty only when the name before the hyphen is all digits or
                    // empty, as in "123". Such channels are then dropped entirely.
                    if (deleteNumericInitialChannels && chanCharPrefix == "")
                    {
                        // We will not add the channel to our list, so it will be deleted
                    }
                    else
                    {
                        PSLog.iElecGeoGen.Debug("Non-EEG chan: " + chanCharPrefix);

                        // Add it to this new list
                        nonIEegChanNames.Add(chanName);
                    }
                }
            }

            // Only a strictly greater count replaces the choice, so on a tie the first key reached
            // in enumeration wins. With no two-part names, Global.refSuffix keeps its earlier
            // value.
            int max = 0;
            foreach (string key in numericPostfixes.Keys)
            {
                //choose most frequent suffix to use in our common ref name
                if (numericPostfixes[key] > max)
                {
                    Global.refSuffix = "-" + key;
                    max = numericPostfixes[key];
                }
            }

            return chanNamesDict;
        }

        /// <summary>
        /// Writes every montage whose name is non-empty into one new .mntg file inside
        /// implantInfoDir and returns its path. If every name is empty it writes nothing and
        /// returns null. It also saves the implant with state MontagesGenerated and warns about
        /// recorded contacts left out of the bipolar montage. mmxFullFname is set only when an MMX
        /// is produced.
        /// </summary>
        public static string GenMontageAndMmxFile(
            string implantInfoDir,
            SolsaTo.ImplantInfo implant,
            MmxSettings myMmxSettings,
            ref List<string> contactsMissedInBipolarMontage,
            string bipolarMontageName,
            string referentialMontageName,
            string referentialOlapMontageName,
            string avgRefMontageName,
            string avgRefOlapMontageName,
            List<string> nonIEegChanNames,
            ref string mmxFullFname
            )
        {

            var neededMntgs = new string[] { bipolarMontageName, referentialMontageName,
                referentialOlapMontageName, avgRefMontageName, avgRefOlapMontageName };
            bool atLeastOne = false;
            foreach (var mntgName in neededMntgs)
            {
                if (mntgName != "")
                {
                    atLeastOne = true;
                    break;
                }
            }
            if (atLeastOne)
            {
                // The file name comes from CreateGuidName within the implant directory, with a
                // .mntg extension.
                string mntgOutputFileName = System.IO.Path.Combine(implantInfoDir,
                    FileMgmt.CreateGuidName(implantInfoDir, "", "", false) + ".mntg");

                // Now write the channels to an XML document
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.Encoding = Encoding.UTF8;
                // Closed also when a montage cannot be generated.
                using XmlWriter writer = XmlWriter.Create(mntgOutputFileName, xmlSettings);

                PSLog.iElecGeoGen.Debug("Writing " + mntgOutputFileName);

                // The LanrelorXML and Templates elements are never ended explicitly. Closing an
                // XmlWriter writes the end tags of any elements still open.
                writer.WriteStartElement("LanrelorXML");

                writer.WriteStartElement("Templates");

                bool mmxGenerated = false;

                // Merging adds a first template named after the chosen reference's montage plus
                // "_BiLongitudinal", for example "Bipolar_BiLongitudinal". It is generated with
                // mntgReference equal to MmxReference, so it claims the MMX before the ordinary
                // templates when GenMmx is on. Its missed contacts go into a throwaway list.
                if (myMmxSettings.MergeWithScalpMmx)
                {
                    string mmxEegMntgRef = "BiLongitudinal";
                    switch (myMmxSettings.MmxReference)
                    {
                        case Reference.Bipolar:
                            mmxEegMntgRef = bipolarMontageName + "_" + mmxEegMntgRef;
                            break;
                        case Reference.Referential:
                            mmxEegMntgRef = referentialMontageName + "_" + mmxEegMntgRef;
                            break;
                        case Reference.AvgRef:
                            mmxEegMntgRef = avgRefMontageName + "_" + mmxEegMntgRef;
                            break;
                        default:
                            // Any other reference throws before any template is written inside
                            // Templates.
                            throw new Exception(String.Format("MntgLib.GenMontageAndMmxFile: Unsupported MMX reference {0}", myMmxSettings.MmxReference));
                    }
                    var droppedContacts = new List<string>();
                    GenOneIEegMontageAndMmx(writer, mmxEegMntgRef, false, myMmxSettings.MmxReference,
                                myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames, ref droppedContacts,
                                implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }

                // All remaining templates share contactsMissedInBipolarMontage. Only a bipolar
                // template that finds the list empty adds to it, so the first bipolar template
                // decides its contents.
                if (bipolarMontageName != "")
                {
                    GenOneIEegMontageAndMmx(writer, bipolarMontageName, false, Reference.Bipolar,
                        myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames, ref contactsMissedInBipolarMontage,
                        implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }
                if (referentialMontageName != "")
                {
                    GenOneIEegMontageAndMmx(writer, referentialMontageName, false, Reference.Referential,
                        myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames, ref contactsMissedInBipolarMontage,
                        implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }
                if (referentialOlapMontageName != "")
                {
                    GenOneIEegMontageAndMmx(writer, referentialOlapMontageName, true, Reference.Referential,
                        myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames, ref contactsMissedInBipolarMontage,
                        implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }
                if (avgRefMontageName != "")
                {
                    GenOneIEegMontageAndMmx(writer, avgRefMontageName, false, Reference.AvgRef,
                        myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames,
                        ref contactsMissedInBipolarMontage, implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }
                if (avgRefOlapMontageName != "")
                {
                    GenOneIEegMontageAndMmx(writer, avgRefOlapMontageName, true, Reference.AvgRef,
                        myMmxSettings.GridNeighborType, implant, myMmxSettings, nonIEegChanNames,
                        ref contactsMissedInBipolarMontage, implantInfoDir, ref mmxGenerated, ref mmxFullFname);
                }

                // end montage file
                writer.Flush();
                writer.Close();

                // Save implant doc
                implant.ImplantState = ImplantStateOfCompletion.MontagesGenerated;
                implant.SaveImplantInfo(implantInfoDir);

                if (bipolarMontageName != "" && (contactsMissedInBipolarMontage.Count > 0))
                {
                    // Duplicates are removed and the rest joined with spaces. For example, LA3,
                    // LB7 and LA3 give "LA3 LB7".
                    contactsMissedInBipolarMontage = contactsMissedInBipolarMontage.Distinct().ToList<string>();
                    string contactStr = contactsMissedInBipolarMontage[0];
                    for (int i = 1; i < contactsMissedInBipolarMontage.Count; i++)
                    {
                        contactStr += " " + contactsMissedInBipolarMontage[i];
                    }

                    MessageBox.Show("The following contacts are being recorded but are not in the bipolar montage because their neighbors are not recorded.\n\n"
                        + "To add them to the montage, see 'Insert a Channel' in our help documentation.\n\n" +
                        "Missing contacts: " + contactStr, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // Counts every electrode in every group, enabled or not, and sends the total to
                // the telemetry log.
                int iEEGcontactsCount = 0;
                foreach (var eGroup in implant.HardwareElecGroupInfo)
                {
                    iEEGcontactsCount += eGroup.Electrodes.Count();
                }
                SolsaTo.FileMgmt.TelemetryLog(string.Format("# of iEEG contacts {0}", iEEGcontactsCount), PSLog.Feature.Usage);

                return mntgOutputFileName;
            }
            else
                return null;

        }

        /// <summary>
        /// Writes one Template element with a Defn made of these parts in order: iEEG channels
        /// group by group with gaps between groups, the non-iEEG or ECG channels, optional 10-20
        /// bipolar channels, the AvgRef, channel lists, and the recorded channels. If this is the
        /// first template whose reference matches the MMX settings, it then runs MMX generation.
        /// The writer must already be inside a Templates element.
        /// </summary>
        public static void GenOneIEegMontageAndMmx(
            XmlWriter writer,
            string montageName,
            bool overlap,
            Reference mntgReference,
            GridNeighborTypes nborType,
            SolsaTo.ImplantInfo implant,
            MmxSettings myMmxSettings,
            List<string> nonIEegChanNames,
            ref List<string> contactsMissedInBipolarMontage,
            string implantInfoDir,
            ref bool mmxGenerated,
            ref string mmxFilePath)
        {
            PSLog.iElecGeoGen.Debug(string.Format("Starting GenOneIEegMontageAndMmx: overlap={0}, bipolar={1},",
                    overlap, Enum.GetName(typeof(Reference), mntgReference)) +
                " nborType=" + nborType.ToString());

            // allUsedDefs collects each distinct contact name used by an iEEG channel and feeds
            // the AvgRef and the missed-contact check. allUsedDefsMmxNonIeeg does the same for
            // non-iEEG channels. The three name lists hold as-recorded channel names for the
            // AllIntraChans list and the Left and Right lists.
            List<string> allUsedDefs = new List<string>();
            List<string> allUsedDefsMmxNonIeeg = new List<string>();
            List<string> allUsedChanNamesLeft = new List<string>();
            List<string> allUsedChanNamesRight = new List<string>();
            List<string> allUsedChanNames = new List<string>();

            writer.WriteStartElement("Template");
            writer.WriteAttributeString("Name", montageName);
            writer.WriteAttributeString("ClsId", "{7B1FC068-2A13-11D3-809D-006008184043}");

            writer.WriteStartElement("Defn");
            writer.WriteAttributeString("ClassName", "Montage");


            int groupCount = 0;

            // We will write the channels for each group.
            foreach (var eGroup in implant.HardwareElecGroupInfo)
            {
                PSLog.iElecGeoGen.Debug("Writing group: " + eGroup.Name);

                // If this isn't the first group, write a 'gap' channel, 
                //   which imitates the kind of output the Neurofile system gives whenever  
                //   there is a pause in electrodes (e.g. if there is a cable disconnect or
                //   change of how the electrodes are connected)
                //
                if (groupCount > 0)
                {
                    WriteGap(writer);
                }
                if (eGroup.IsGrid())
                {
                    eGroup.DeriveNeighbors(nborType);
                }
                else
                {
                    eGroup.DeriveNeighbors();
                }

                // nameAndDefStrs, chanNames, chanNamesAsRecorded and the cluster list returned
                // below are parallel lists, and GetOlapClusters may rewrite all of them. The index
                // i must step through them together. Electrode numbers in each token are 1-based,
                // hence the "- 1" when indexing Electrodes.
                var nameAndDefStrs = eGroup.GetChanNames(nborType, mntgReference, implant, out List<string> chanNames, out List<string> chanNamesAsRecorded);

                List<int> olapChanClusters = ChanList.GetOlapClusters(eGroup, nborType,
                    mntgReference == Reference.Bipolar, ref nameAndDefStrs,
                    ref chanNames, ref chanNamesAsRecorded);

                List<int> writtenChanClusters = new List<int>();

                int i = 0;
                foreach (var nameDefTok in nameAndDefStrs)
                {
                    // Determine if the channel can be added to any channel list, based
                    // on whether the electrodes are connected. Also, determine which
                    // list it can be added to: left, right, or bilateral.
                    bool writeToContactList = true;
                    bool writeToLeftOnly = false;
                    bool writeToRightOnly = false;
                    // A bipolar pair is written only if both electrodes are enabled. It joins a
                    // side list only if both are on that side, so a pair spanning hemispheres
                    // joins neither list. Example: electrode 3 enabled and 4 disabled means pair
                    // 3-4 is skipped.
                    if (mntgReference == Reference.Bipolar)
                    {
                        writeToContactList = eGroup.Electrodes[nameDefTok[0] - 1].Enabled && eGroup.Electrodes[nameDefTok[1] - 1].Enabled;
                        writeToLeftOnly = eGroup.Electrodes[nameDefTok[0] - 1].CerebHemi == ElecHemLoc.Left &&
                            eGroup.Electrodes[nameDefTok[1] - 1].CerebHemi == ElecHemLoc.Left;
                        writeToRightOnly = eGroup.Electrodes[nameDefTok[0] - 1].CerebHemi == ElecHemLoc.Right &&
                             eGroup.Electrodes[nameDefTok[1] - 1].CerebHemi == ElecHemLoc.Right;
                    }
                    else // referential or averageRef
                    {
                        writeToContactList = eGroup.Electrodes[nameDefTok[0] - 1].Enabled;
                        writeToLeftOnly = eGroup.Electrodes[nameDefTok[0] - 1].CerebHemi == ElecHemLoc.Left;
                        writeToRightOnly = eGroup.Electrodes[nameDefTok[0] - 1].CerebHemi == ElecHemLoc.Right;
                    }

                    // Write out the bipolar or referential channels to the Montage.
                    // iEEG Channels affect group contact lists
                    if (writeToContactList)
                    {
                        writer.WriteStartElement("Channel");
                        if (mntgReference == Reference.Bipolar)
                        {
                            writer.WriteAttributeString("Name", chanNamesAsRecorded[i]);
                            allUsedChanNames.Add(chanNamesAsRecorded[i]);
                            writer.WriteAttributeString("Definition", chanNames[i]);
                            // Example: "LA1-LA2" records both LA1 and LA2. The last token is taken
                            // so the second contact is always the final piece.
                            string[] names = chanNames[i].Split('-');
                            AddElecDefOrName(ref allUsedDefs, names[0]);
                            AddElecDefOrName(ref allUsedDefs, names[names.Count() - 1]);
                        }
                        else
                        {
                            writer.WriteAttributeString("Name", chanNamesAsRecorded[i]);
                            allUsedChanNames.Add(chanNamesAsRecorded[i]);
                            writer.WriteAttributeString("Definition", chanNames[i]);

                            // Referential and average-reference channels record the single contact
                            // name that DeRefChanName derives from the definition.
                            AddElecDefOrName(ref allUsedDefs, AsRecordedChan.DeRefChanName(chanNames[i]));
                        }
                        if (writeToLeftOnly)
                        {
                            allUsedChanNamesLeft.Add(chanNamesAsRecorded[i]);
                        }
                        if (writeToRightOnly)
                        {
                            allUsedChanNamesRight.Add(chanNamesAsRecorded[i]);
                        }
                        writer.WriteAttributeString("MasterControl", "1");
                        writer.WriteAttributeString("PenColor", eGroup.GetWaveformPenColor());

                        // With overlap on, the first channel written from a cluster gets
                        // OverlapPrevious 0 and later ones from the same cluster get 1. For
                        // example, clusters 0, 0, 1 give 0, 1, 0. The set of written clusters
                        // starts empty for each group.
                        if (overlap && writtenChanClusters.Contains(olapChanClusters[i]))
                        {
                            writer.WriteAttributeString("OverlapPrevious", "1");
                        }
                        else
                        {
                            writer.WriteAttributeString("OverlapPrevious", "0");
                        }

                        writer.WriteEndElement();

                        if (!writtenChanClusters.Contains(olapChanClusters[i]))
                        {
                            writtenChanClusters.Add(olapChanClusters[i]);
                        }
                    }
                    // The index advances even for skipped channels, which keeps it aligned with
                    // the parallel lists.
                    i++;
                }

                // Reset
                if (eGroup.IsGrid() && nborType != GridNeighborTypes.RowsAndColumns)
                {
                    eGroup.DeriveNeighbors();
                }
                groupCount++;

            } // End separate group channels

            // If no iEEG channel was written, the whole montage file generation fails through this
            // exception.
            if (allUsedDefs.Count() == 0)
            {
                throw new Exception("No intracranial channels found in as recorded montage.");
            }

            // Finds the first non-iEEG name whose part before the hyphen equals the configured ECG
            // name. The text after the hyphen becomes ecgPolarity, for example "REF" from
            // "ECG-REF" when the ECG name is "ECG". ecgPos stays -1 if none matches.
            int ecgPos = -1;
            string ecgPolarity = "";
            int chanInd = 0;
            foreach (var str in nonIEegChanNames)
            {
                var toks = str.Split('-');
                if (toks[0] == myMmxSettings.EcgChannelName)
                {
                    ecgPos = chanInd;
                    if (toks.Length > 1)
                        ecgPolarity = toks[1];
                    break;
                }
                chanInd++;
            }
            // All non-iEEG channels are written only when including them is enabled and scalp
            // merging is off. Otherwise only the ECG channel, if found, is written.
            if (myMmxSettings.IncludeNonIeegChans && !myMmxSettings.MergeWithScalpMmx)
            {
                // Write the scalp contacts / non iEEG channels, if any
                if (nonIEegChanNames.Count > 0)
                {
                    WriteGap(writer);
                }
                int nonePosInd = 0;
                foreach (string s in nonIEegChanNames)
                {
                    writer.WriteStartElement("Channel");
                    writer.WriteAttributeString("Name", s);
                    writer.WriteAttributeString("Definition", s);
                    writer.WriteAttributeString("MasterControl", "0");
                    // The 10-20 test comes first, so an ECG channel with a 10-20 name gets the
                    // scalp sensitivity.
                    if (Settings.Is1020Chan(s))
                    {
                        // Slightly higher sensitivity for the 20 electrodes.
                        writer.WriteAttributeString("UvPerMM", _scalpChanSensitivity);
                    }
                    else if (nonePosInd == ecgPos)
                    {
                        // Higher sensitivity for ECG
                        writer.WriteAttributeString("UvPerMM", _ecgSensitivity);
                    }
                    else
                    {
                        // Same sensitivity as other neocortical recordings
                        writer.WriteAttributeString("UvPerMM", "100 uV");
                    }
                    writer.WriteEndElement();

                    nonePosInd++;
                    // Both ends of a name such as "ECG-PZ" are recorded, so those contacts are not
                    // reported later as missed from the bipolar montage.
                    var toks = s.Split('-');
                    // Record both sides of potential refs like ECC-PZ
                    AddElecDefOrName(ref allUsedDefsMmxNonIeeg, toks[0]);

                    AddElecDefOrName(ref allUsedDefsMmxNonIeeg, toks[toks.Count() - 1]);
                }
            }
            else
            {
                if (ecgPos >= 0)
                {
                    if (nonIEegChanNames.Count > 0)
                    {
                        WriteGap(writer);
                    }
                    var s = nonIEegChanNames[ecgPos];
                    writer.WriteStartElement("Channel");
                    writer.WriteAttributeString("Name", s);
                    writer.WriteAttributeString("Definition", s);
                    writer.WriteAttributeString("MasterControl", "0");
                    writer.WriteAttributeString("UvPerMM", _ecgSensitivity);
                    writer.WriteEndElement();

                    var toks = s.Split('-');
                    // Record both sides of potential refs like ECC-PZ
                    AddElecDefOrName(ref allUsedDefsMmxNonIeeg, toks[0]);

                    AddElecDefOrName(ref allUsedDefsMmxNonIeeg, toks[toks.Count() - 1]);

                }
            }

            // With merging, 18 fixed scalp bipolar channels follow after a gap.
            if (myMmxSettings.MergeWithScalpMmx)
            {
                AddBpLongitudinalChans(writer);
            }

            // Write the avgRef group		
            writer.WriteStartElement("AvgRef");
            // The AvgRef definition joins the used iEEG contacts with "+". For example, LA1 and
            // LA2 give "LA1+LA2". The list cannot be empty here because of the check above, so
            // removing the trailing "+" is always possible.
            writer.WriteAttributeString("Name", Global.ieegAvgRefName);
            string elecDef = "";
            foreach (var str in allUsedDefs)
            {
                elecDef += str + "+";
            }

            // Remove extra '+' at end
            elecDef = elecDef.Remove(elecDef.Length - 1);
            writer.WriteAttributeString("Definition", elecDef);

            writer.WriteEndElement();

            // This list serves both the missed-contact check and MMX generation.
            var inRecordedChannelsList = implant.GetListOfInRecordedContacts();
            try
            {
                // The check runs only for a bipolar template without scalp merging, and only while
                // the shared list is still empty. A recorded contact counts as missed when no
                // channel here uses it, its trailing number is positive, and the group with the
                // same prefix has that electrode enabled. Example: LA5 in a 6-electrode LA group
                // with electrode 5 enabled but in no pair is added.
                if (mntgReference == Reference.Bipolar && contactsMissedInBipolarMontage.Count == 0 && (!myMmxSettings.MergeWithScalpMmx))
                {
                    foreach (var contact in inRecordedChannelsList)
                    {
                        if (!allUsedDefs.Contains(contact) && !allUsedDefsMmxNonIeeg.Contains(contact))
                        {
                            int chanNum;
                            string chanNameWithoutNumeric = GetChanCharPrefix(contact, out chanNum);

                            if (chanNum <= 0)
                                continue;

                            foreach (var elecGroup in implant.HardwareElecGroupInfo)
                            {
                                if (elecGroup.Name == chanNameWithoutNumeric && elecGroup.Electrodes.Count >= chanNum && elecGroup.Electrodes[chanNum - 1].Enabled)
                                {
                                    contactsMissedInBipolarMontage.Add(contact);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with only its message kept.
                throw (new Exception("Error when checking for channels missed from bipolar montage. " + ex.Message));
            }

            // This stays null when no iEEG channel name was used and is passed to MMX generation
            // unchanged.
            string allChansName = null;

            //Write AllIntraChans
            if (allUsedChanNames.Count > 0)
            {
                allChansName = "AllIntraChans";
                writer.WriteStartElement("ChannelList");
                writer.WriteAttributeString("Name", allChansName);

                string s = "";
                foreach (var str in allUsedChanNames)
                {
                    s += str + " ";
                }

                s = s.Remove(s.Length - 1);
                writer.WriteAttributeString("List", s);
                writer.WriteEndElement();
            }

            //Write Left and Right Separately
            if (allUsedChanNamesLeft.Count > 0 & allUsedChanNamesRight.Count > 0)
            {
                string shortLabel = "";
                if (mntgReference == Reference.Bipolar)
                {
                    shortLabel = "Bi";
                }
                else if (mntgReference == Reference.AvgRef)
                {
                    shortLabel = "Av";
                }
                else
                {
                    shortLabel = "Ref";
                }
                if (allUsedChanNamesLeft.Count > 0)
                {
                    writer.WriteStartElement("ChannelList");
                    writer.WriteAttributeString("Name", "Left" + shortLabel);

                    string s = "";
                    foreach (var str in allUsedChanNamesLeft)
                    {
                        s += str + " ";
                    }

                    s = s.Remove(s.Length - 1);
                    writer.WriteAttributeString("List", s);
                    writer.WriteEndElement();
                }
                if (allUsedChanNamesRight.Count > 0)
                {
                    writer.WriteStartElement("ChannelList");
                    writer.WriteAttributeString("Name", "Right" + shortLabel);

                    string s = "";
                    foreach (var str in allUsedChanNamesRight)
                    {
                        s += str + " ";
                    }

                    s = s.Remove(s.Length - 1);
                    writer.WriteAttributeString("List", s);
                    writer.WriteEndElement();
                }
            }
            List<MmxChanList> mChanLists = new List<MmxChanList>();
            List<MmxChans> mGroups = new List<MmxChans>();

            // Now write chanlist for each group
            foreach (var eGroup in implant.HardwareElecGroupInfo)
            {
                PSLog.iElecGeoGen.Debug("Creating ChannelList for group: " + eGroup.Name);

                // Writes one list per non-empty cluster of this group and quotes names that
                // contain spaces. For example, A 1 is written as "A 1" in quotes.
                Dictionary<string, List<Chan>> groupedChanNames = ChanList.GetChanListClusters(eGroup, nborType,
                    mntgReference, allUsedChanNames);

                mGroups.Add(new MmxChans(eGroup.Name));
                foreach (string key in groupedChanNames.Keys)
                {
                    if (groupedChanNames[key].Count > 0)
                    {
                        writer.WriteStartElement("ChannelList");
                        writer.WriteAttributeString("Name", key);

                        string s = "";
                        foreach (Chan nm in groupedChanNames[key])
                        {
                            if (nm.ChanName.Contains(' '))
                                s += "\"" + nm.ChanName + "\"" + " ";
                            else
                                s += nm.ChanName + " ";
                        }

                        s = s.Remove(s.Length - 1);
                        writer.WriteAttributeString("List", s);
                        writer.WriteEndElement();

                        // Each cluster written here also becomes an MMX channel list. Its channels
                        // are appended to the current group's MmxChans, which is the last element
                        // of mGroups.
                        mChanLists.Add(new MmxChanList(key, eGroup.Name, groupedChanNames[key]));
                        foreach (var ch in groupedChanNames[key])
                        {
                            mGroups[mGroups.Count - 1].Chans.Add(ch);
                        }
                    }
                }
            }

            if (myMmxSettings.MergeWithScalpMmx)
            {
                // Merging adds 22 fixed scalp channel lists after the iEEG ones.
                AddBpLongitudinalChanLists(writer);
            }

            // Write out as recorded channels
            writer.WriteElementString("RecordedChannels", implant.RecordedChannelsListGet());

            // End channel list and build configuration
            writer.WriteEndElement();

            // End montage
            writer.WriteEndElement();

            // Only the first template whose reference equals the MMX reference generates the MMX,
            // and only while mmxGenerated is false. If GenMmx reports failure, the flag stays
            // false, the path is set to null, and a later matching template tries again.
            if (myMmxSettings.GenMmx && (mmxGenerated == false) && mntgReference == myMmxSettings.MmxReference)
            {
                var mmxGen = new MmxGenLib();
                mmxGen.OutputFolder = implantInfoDir;

                mmxGenerated = mmxGen.GenMmx(mChanLists, mGroups, montageName,
                    myMmxSettings, inRecordedChannelsList, implant,
                    allChansName, ecgPolarity);

                mmxFilePath = mmxGenerated ? mmxGen.OutputFileName : null;
            }

        }

        /// <summary>
        /// Writes a gap and then the 18 fixed scalp bipolar channels. They are not
        /// master-controlled and use the scalp sensitivity.
        /// </summary>
        private static void AddBpLongitudinalChans(XmlWriter writer)
        {
            // For use with long bipolar iEEG
            WriteGap(writer);
            List<string> bipolarRefs = new List<string> { "FP1-F7", "F7-T7", "T7-P7", "P7-O1",
                   "FP2-F8","F8-T8", "T8-P8", "P8-O2", "FP1-F3", "F3-C3", "C3-P3", "P3-O1",
                   "FP2-F4", "F4-C4", "C4-P4", "P4-O2", "Fz-Cz","CZ-PZ" };
            foreach (var s in bipolarRefs)
            {
                writer.WriteStartElement("Channel");
                writer.WriteAttributeString("Name", s);
                writer.WriteAttributeString("Definition", s);
                writer.WriteAttributeString("MasterControl", "0");
                writer.WriteAttributeString("UvPerMM", _scalpChanSensitivity);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Each entry becomes a ChannelList whose name is the key and whose List is the
        /// space-separated channel string.
        /// </summary>
        private static void AddBpLongitudinalChanLists(XmlWriter writer)
        {
            var bpChanLists = new Dictionary<string, string>();
            bpChanLists["All 10-20"] = "FP1-F7 F7-T7 T7-P7 P7-O1 FP2-F8 F8-T8 T8-P8 P8-O2 FP1-F3 F3-C3 C3-P3 P3-O1 FP2-F4 F4-C4 C4-P4 P4-O2 Fz-Cz CZ-PZ";
            bpChanLists["Asym Anterior"] = "FP1-F7 F7-T7 FP1-F3 F3-C3";
            bpChanLists["Asym Hemi"] = "Fp1-F3 F3-C3 C3-P3 P3-O1 Fp1-F7 F7-T7 T7-P7 P7-O1";
            bpChanLists["Asym Parasagittal"] = "Fp1-F3 F3-C3 C3-P3 P3-O1";
            bpChanLists["Asym Posterior"] = "T7-P7 P7-O1 C3-P3 P3-O1";
            bpChanLists["Asym Temporal"] = "Fp1-F7 F7-T7 T7-P7 P7-O1";
            bpChanLists["L CT"] = "F7-T7 T7-P7 F3-C3 C3-P3";
            bpChanLists["Left Anterior"] = "FP1-F7 F7-T7 FP1-F3 F3-C3";
            bpChanLists["Left Hemi (No Fp)"] = "F7-T7 T7-P7 P7-O1 F3-C3 C3-P3 P3-O1";
            bpChanLists["Left Hemisphere"] = "FP1-F7 F7-T7 T7-P7 P7-O1 FP1-F3 F3-C3 C3-P3 P3-O1";
            bpChanLists["Left Posterior"] = "T7-P7 P7-O1 C3-P3 P3-O1";
            bpChanLists["R CT"] = "F8-T8 T8-P8 F4-C4 C4-P4";
            bpChanLists["Right Anterior"] = "FP2-F8 F8-T8 FP2-F4 F4-C4";
            bpChanLists["Right Hemi (No Fp)"] = "F8-T8 T8-P8 P8-O2 F4-C4 C4-P4 P4-O2";
            bpChanLists["Right Hemisphere"] = "FP2-F8 F8-T8 T8-P8 P8-O2 FP2-F4 F4-C4 C4-P4 P4-O2";
            bpChanLists["Right Posterior"] = "T8-P8 P8-O2 C4-P4 P4-O2";
            bpChanLists["F7T7P7"] = "F7-T7 T7-P7";
            bpChanLists["F3C3P3"] = "F3-C3 C3-P3";
            bpChanLists["P3P7O1"] = "P7-O1 P3-O1";
            bpChanLists["F8T8P8"] = "F8-T8 T8-P8";
            bpChanLists["F4C4P4"] = "F4-C4 C4-P4";
            bpChanLists["P4P8O2"] = "P8-O2 P4-O2";

            foreach (var bpChanList in bpChanLists.Keys)
            {
                writer.WriteStartElement("ChannelList");
                writer.WriteAttributeString("Name", bpChanList);
                writer.WriteAttributeString("List", bpChanLists[bpChanList]);
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Figure out where the channel number breaks in the data
        /// </summary>
        public static string GetChanCharPrefix(string chanName, out int chanNum)
        {
            //Find character prefix to see which eGroup this belongs to
            string chanPrefix = "";
            // Only the digits at the very end of the name go into this number. Digits earlier in
            // the name stay in the prefix.
            string numericPart = "";

            bool numberStarted = false;

            // Scans from the end. Digits are collected until the first non-digit, and from then on
            // every character, digit or not, goes into the prefix. Examples: "LA12" gives "LA" and
            // 12, "G1A3" gives "G1A" and 3, "EKG" gives "EKG" and -1, and "123" gives an empty
            // prefix and 123.
            for (int i = chanName.Length - 1; i >= 0; i--)
            {
                if (char.IsNumber(chanName[i]))
                {
                    //build chanNum
                    if (!numberStarted)
                        numericPart = chanName[i] + numericPart;
                }
                else
                {
                    numberStarted = true;
                }

                //build chanprefix
                if (numberStarted)
                    chanPrefix = chanName[i] + chanPrefix;
            }

            // No trailing digits gives -1, which callers such as the missed-contact check skip
            // through their chanNum <= 0 test.
            if (numericPart == "")
            {
                chanNum = -1;
            }
            else if (!Int32.TryParse(numericPart, out chanNum))
            {
                // this should never happen.
                PSLog.iElecGeoGen.Error("ChanGeometryGui.GetChanCharPrefix: Unable to convert " + numericPart + " to int.");
                // TryParse fails when, for example, the trailing digits exceed the int range, as
                // in "A99999999999".
                throw (new Exception("Unable to process channel names."));
            }

            return chanPrefix;
        }
        /// <summary>
        /// Keeps the first-seen order and drops repeats. Each call does a linear search of the
        /// list.
        /// </summary>
        private static void AddElecDefOrName(ref List<string> usedList, string elecDefOrName)
        {
            if (!usedList.Contains(elecDefOrName))
            {
                usedList.Add(elecDefOrName);
            }
        }
        /// <summary>
        /// Writes an unnamed, master-controlled channel defined as "Gap4". It separates electrode
        /// groups and marks the start of non-iEEG and scalp channels.
        /// </summary>
        private static void WriteGap(XmlWriter writer)
        {
            writer.WriteStartElement("Channel");
            writer.WriteAttributeString("Name", "");
            writer.WriteAttributeString("MasterControl", "1");
            writer.WriteAttributeString("OverlapPrevious", "0");
            writer.WriteAttributeString("Definition", "Gap4");
            writer.WriteEndElement();
        }

    }
}
