/*
 * Tests electrode group detection, montage and trend page generation, implant storage and the user
 * lock of the geometry generator. Most facts share one path: Implant turns an XML channel message
 * into an ImplantInfo, Generate makes G a grid and writes five montages plus the bipolar trend
 * page, and the asserts read the written XML back through XPath with Attrs. Each fact works in its
 * own folder from NewDir, and message boxes raised on the way are answered in advance through
 * AnswerNextBox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using iElecGeometryGenerator;
using SolsaTo;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    public class iElecGeometryGeneratorTests
    {
        /// <summary>
        /// A fresh folder per call, unique by its GUID, so saved implants and locks of one fact
        /// never reach another.
        /// </summary>
        static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iElecGeoGenTests", Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Groups derived, as the window does, from a message of depth electrodes LA (contact 3 not
        /// recorded) and RH, grid G1..G16, ECG, a numeric channel and a channel switched off.
        /// </summary>
        static ImplantInfo Implant(Settings settings, string patientDir, out List<string> nonIEeg)
        {
            var doc = new XmlDocument();
            // The 21 iEEG names are all marked on; with the three extra channels below they make
            // 24 channel elements.
            var chans = new[] { "LA1", "LA2", "LA4", "RH1", "RH2" }.Concat(Enumerable.Range(1, 16).Select(i => "G" + i))
                .Select(c => $"<Channel Name='{c}-Ref' On='1'/>");
            // ECG has no On attribute, 12 is purely numeric and X1 is switched off, covering three
            // kinds of channel that form no group.
            doc.LoadXml("<Msg>" + string.Concat(chans) + "<Channel Name='ECG-Ref'/><Channel Name='12-Ref'/><Channel Name='X1-Ref' On='0'/></Msg>");
            var implant = new ImplantInfo("20240101", "", patientDir);
            var chanDict = new Dictionary<string, List<int>>();
            nonIEeg = null;
            // The test expects false here, and the groups, channel dictionary and nonIEeg are
            // filled through the ref arguments.
            Assert.False(MntgLib.SetImplantElecGroupsFromRcvdXml(ref implant, doc, ref chanDict, ref nonIEeg, settings, "LeeAnn", null));
            return implant;
        }

        static Settings Defaults()
        {
            var settings = new Settings();
            // A new Settings is reset to defaults so the laterality rule starts at its default
            // value.
            settings.ResetToDefaults();
            return settings;
        }

        static string[] Attrs(XmlNode parent, string element, string attr)
        {
            // Reads attr from each child matching the XPath in element, in document order; a
            // missing attribute gives an empty string.
            return parent.SelectNodes(element).Cast<XmlElement>().Select(e => e.GetAttribute(attr)).ToArray();
        }

        [Fact]
        public void GroupsComeFromReceivedChannelsWithLateralityRules()
        {
            Settings settings = Defaults();
            ImplantInfo implant = Implant(settings, NewDir(), out List<string> nonIEeg);

            Assert.Equal(new[] { "LA", "RH", "G" }, implant.HardwareElecGroupInfo.Select(g => g.Name));
            ElecGroupInfo la = implant.HardwareElecGroupInfo[0];
            // LA spans 1 by 4 though LA3 is missing, since its highest contact number is 4.
            Assert.Equal(new[] { 1, 4 }, la.Dimensions);
            Assert.Equal(2, la.MaxChansPerChanList); // half of 4 contacts
            Assert.Equal(new[] { ElecHemLoc.Left, ElecHemLoc.Right, ElecHemLoc.NonLateralized },
                implant.HardwareElecGroupInfo.Select(g => g.Electrodes[0].CerebHemi).ToArray());
            // Each group gets its own imaging color.
            Assert.NotEqual(la.ImagingColor, implant.HardwareElecGroupInfo[1].ImagingColor);
            Assert.Equal(new[] { "ECG-Ref" }, nonIEeg); // the numeric channel is dropped, X1 is off
            // 24 counts every received channel element, not only grouped ones: 21 iEEG plus ECG,
            // 12 and X1.
            Assert.Equal(24, implant.RecordedChannels.Count);
            // The reference suffix is taken from the channel names and kept in Global.
            Assert.Equal("-Ref", Global.refSuffix);
            // The implant name starts with the given patient label and an underscore.
            Assert.StartsWith("LeeAnn_", implant.ImplantName);

            // With this rule a name that is not left, such as G, is placed right; the opposite
            // rule below places it left.
            settings.HemNamingConventionRule = HemNamingConventionRules.IfNotLeftMustBeRight;
            Assert.Equal(ElecHemLoc.Right, Implant(settings, NewDir(), out nonIEeg).HardwareElecGroupInfo[2].Electrodes[0].CerebHemi);
            settings.HemNamingConventionRule = HemNamingConventionRules.IfNotRightMustBeLeft;
            Assert.Equal(ElecHemLoc.Left, Implant(settings, NewDir(), out nonIEeg).HardwareElecGroupInfo[2].Electrodes[0].CerebHemi);
        }

        /// <summary>
        /// All five montages of the implant with G made a 4x4 grid, with the trend page for bipolar.
        /// </summary>
        static XmlDocument Generate(string dir, ImplantInfo implant, List<string> nonIEeg, out string mmx, out List<string> missed)
        {
            // Set before generating, since the dimensions decide how the 16 contacts are paired.
            implant.HardwareElecGroupInfo[2].Dimensions = new[] { 4, 4 };
            missed = new List<string>();
            mmx = null;
            // The generator reports missing contacts in a box, answered OK here and checked after
            // the call.
            Func<string> box = AnswerNextBox(DialogResult.OK);
            // The five names are written in this order as montage names; the result is the montage
            // file path and mmx receives the trend page path.
            string mntg = MntgLib.GenMontageAndMmxFile(dir, implant, new MmxSettings(), ref missed, "Bi", "Ref", "RefOlap", "Av", "AvOlap", nonIEeg, ref mmx);
            Assert.NotNull(box()); // the missing contacts
            var doc = new XmlDocument();
            doc.Load(mntg);
            return doc;
        }

        [Fact]
        public void MontagesOfEachTypeHaveTheirChannelsAndLists()
        {
            string dir = NewDir();
            ImplantInfo implant = Implant(Defaults(), dir, out List<string> nonIEeg);
            XmlDocument doc = Generate(dir, implant, nonIEeg, out string mmx, out List<string> missed);

            // LA4 is the only contact reported, as LA3 is absent and LA4 has no neighbour to pair
            // with.
            Assert.Equal(new[] { "LA4" }, missed);
            // Generating also advances the saved implant state.
            Assert.Equal(ImplantStateOfCompletion.MontagesGenerated, ImplantInfo.LoadImplantInfo(dir).ImplantState);
            XmlNodeList templates = doc.SelectNodes("/LanrelorXML/Templates/Template");
            Assert.Equal(new[] { "Bi", "Ref", "RefOlap", "Av", "AvOlap" }, templates.Cast<XmlElement>().Select(t => t.GetAttribute("Name")));

            XmlNode bi = templates[0].SelectSingleNode("Defn");
            string[] names = Attrs(bi, "Channel", "Name");
            // Bipolar channels pair neighbouring contacts and leave an empty channel between
            // groups, so LA gives only LA1-LA2.
            Assert.Equal(new[] { "LA1-LA2", "", "RH1-RH2", "" }, names.Take(4));
            // A 4x4 grid paired within rows gives 3 pairs in each of 4 rows, 12 in all.
            Assert.Equal(12, names.Count(n => n.StartsWith("G"))); // pairs within rows
            Assert.Equal("ECG-Ref", names.Last());
            Assert.StartsWith("LA1+LA2+RH1+RH2+G", ((XmlElement)bi.SelectSingleNode("AvgRef")).GetAttribute("Definition"));
            string[] lists = Attrs(bi, "ChannelList", "Name");
            // Lists start with all intracranial channels, then one per side, then one per group
            // segment.
            Assert.Equal(new[] { "AllIntraChans", "LeftBi", "RightBi", "LA1-2Bi", "RH1-2Bi" }, lists.Take(5));
            Assert.Equal("LA1-LA2", ((XmlElement)bi.SelectSingleNode("ChannelList[@Name='LeftBi']")).GetAttribute("List"));
            Assert.Equal(implant.RecordedChannelsListGet(), bi.SelectSingleNode("RecordedChannels").InnerText);

            XmlNode refOlap = templates[2].SelectSingleNode("Defn");
            // The overlapped referential montage marks every channel of a group as overlapping the
            // one before except the first, which the plain Ref montage never does.
            Assert.Equal(new[] { "LA1-Ref", "LA2-Ref", "LA4-Ref" }, Attrs(refOlap, "Channel", "Definition").Take(3));
            Assert.Equal(new[] { "0", "1", "1" }, Attrs(refOlap, "Channel", "OverlapPrevious").Take(3));
            Assert.DoesNotContain("1", Attrs(templates[1].SelectSingleNode("Defn"), "Channel", "OverlapPrevious"));
            XmlNode av = templates[3].SelectSingleNode("Defn");
            // Average montage channels are referenced to the iEEG average.
            Assert.Equal("LA1-iEEGAvgRef", Attrs(av, "Channel", "Definition")[0]);
            // Lists hold at most half a group's contacts: LA's 4 make lists of 2, LA1-2 then LA4,
            // and RH's 2 make lists of 1.
            Assert.Equal(new[] { "LA1-2Av", "LA4Av", "RH1Av", "RH2Av" }, Attrs(av, "ChannelList", "Name").Skip(3).Take(4));
            string[] gridLists = Attrs(av, "ChannelList[starts-with(@Name, 'G')]", "List"); // 16 contacts in lists of 8
            // G's 16 contacts give two lists of 8.
            Assert.Equal(new[] { 8, 8 }, gridLists.Select(l => l.Split(' ').Length));
        }

        [Fact]
        public void TrendPageHasEnginesInstrumentsAndPanels()
        {
            string dir = NewDir();
            ImplantInfo implant = Implant(Defaults(), dir, out List<string> nonIEeg);
            Generate(dir, implant, nonIEeg, out string mmx, out List<string> missed);

            // The trend page is named after the bipolar montage and written in the implant folder.
            Assert.Equal(Path.Combine(dir, "Bi.mmx"), mmx);
            var doc = new XmlDocument();
            doc.Load(mmx);
            XmlNode montage = doc.SelectSingleNode("/LTMPage/Instruments/Montage");
            Assert.Equal(new[] { "FFTEngine01", "Heart Rate Engine01" }, Attrs(montage, "Engine", "EngineName"));
            string[] instruments = Attrs(montage, "Instrument", "Name");
            Assert.Contains("FFT_Spectrogram 0-150 G9-16Bi_avg", instruments);
            Assert.Contains("VsBaselineNValue <1> [FFT_Spectrogram 0-150 LA1-LA2_avg]", instruments);
            Assert.Contains("EventDensity Spike <Detector,Count_sec>", instruments); // escaped once in the file
            XmlElement[] freqCharts = montage.SelectNodes("Instrument/Chart[@YDisplayMax='150']").Cast<XmlElement>().ToArray();
            Assert.Contains(freqCharts, c => ((XmlElement)c.ParentNode).GetAttribute("GraphTitle").StartsWith("% FFT"));
            // Charts on the 0 to 150 Hz scale must clear both default flags, so their minimum and
            // maximum stay fixed.
            Assert.All(freqCharts, c => Assert.Equal("00", c.GetAttribute("YDisplayMinUseDefault") + c.GetAttribute("YDisplayMaxUseDefault")));
            // Every instrument with this class id must carry EpochStepUseDefault.
            Assert.All(montage.SelectNodes("Instrument[@ClsId='{495505DA-D59E-4E15-9D49-B5B1F7CFCA1D}']").Cast<XmlElement>(),
                e => Assert.True(e.HasAttribute("EpochStepUseDefault")));
            string[] panels = Attrs(doc.DocumentElement, "Panel", "Name");
            Assert.Contains("FFT_Spectrogram 0-150 Hz: LA1-2Bi", panels);
            Assert.Contains("Uni-Chan FFT 0-150 Hz: G15-G16", panels);
            // The all-channels spectrogram is the panel shown first.
            Assert.Equal("FFT Spectrogram 0-150 Hz: All Channels", ((XmlElement)doc.SelectSingleNode("//ActivePanel")).GetAttribute("Name"));
            Assert.Contains("Heart Rate", Attrs(doc.SelectSingleNode("//Panel"), "Instrument", "Name"));
            // ECG is picked as the automatic EKG channel.
            Assert.Equal("ECG-Ref", ((XmlElement)doc.SelectSingleNode("//AutoEKGChannels/EKGChannel")).GetAttribute("Channel"));
        }

        /// <summary>
        /// Merged into a scalp trend page, the iEEG engines, instruments and panels keep their order
        /// after the template's anchors, so each instrument follows those it names.
        /// </summary>
        [Fact]
        public void MergedTrendPageKeepsTheIeegOrder()
        {
            string dir = NewDir();
            ImplantInfo implant = Implant(Defaults(), dir, out List<string> nonIEeg);
            Generate(dir, implant, nonIEeg, out string mmx, out List<string> missed);
            var ieeg = new XmlDocument();
            ieeg.Load(mmx);
            string scalp = Path.Combine(dir, "ScalpEEG.mmx");
            // A scalp page with one named and one unnamed engine, two instruments and two panels,
            // whose first entries act as anchors for the insertion.
            File.WriteAllText(scalp, "<LTMPage><Channels/><Instruments><Montage><Engine EngineName='FFTEngine01'/><Engine/>" +
                "<Instrument Name='Artifact' GraphTitle='Artifact Intensity'/><Instrument Name='Scalp' GraphTitle='Scalp'/></Montage></Instruments>" +
                "<Panel Name='VsBaseline RAV'/><Panel Name='Scalp'/><PanelGroups><Group2-Member2/></PanelGroups></LTMPage>");

            // The merge writes its result back into the iEEG trend file.
            new MmxGenLib().MergeIeegAndScalpMmx(mmx, "Bi", scalp);
            var merged = new XmlDocument();
            merged.Load(mmx);
            XmlNode montage = merged.SelectSingleNode("//Montage");
            // Lists iEEG elements carrying attr; each has only one of Name or EngineName, so
            // joining both gives its name.
            Func<string, string, string[]> named = (tag, attr) => ieeg.GetElementsByTagName(tag).Cast<XmlElement>()
                .Where(e => e.HasAttribute(attr)).Select(e => e.GetAttribute("Name") + e.GetAttribute("EngineName")).ToArray();
            // For engines, instruments and panels alike the order is the scalp anchor, then every
            // iEEG item in its own order, then the remaining scalp items.
            Assert.Equal(new[] { "FFTEngine01" }.Concat(named("Engine", "EngineName")).Concat(new[] { "" }), Attrs(montage, "Engine", "EngineName"));
            Assert.Equal(new[] { "Artifact" }.Concat(named("Instrument", "GraphTitle")).Concat(new[] { "Scalp" }), Attrs(montage, "Instrument", "Name"));
            Assert.Equal(new[] { "VsBaseline RAV" }.Concat(named("Panel", "Name")).Concat(new[] { "Scalp" }), Attrs(merged.DocumentElement, "Panel", "Name"));
        }

        /// <summary>
        /// A 4 x 7 grid's bipolar pairs in rows and columns: the last row and the last column are
        /// paired apart from the tiling, each in clusters of its own, and no pair is lost.
        /// </summary>
        [Fact]
        public void BipolarGridPairsKeepTheirClusters()
        {
            // A 4 by 7 grid whose contacts the checks below take as numbered row by row, 1 to 28.
            var g = new ElecGroupInfo(4, 7, 3, ElecType.Subdural, 8);
            var pairs = new List<int[]>(g.Neighbors);
            List<string> names = pairs.Select(p => p[0] + "-" + p[1]).ToList(), shown = new List<string>(names);
            // GetOlapClusters may reorder and extend pairs, names and shown, and returns one
            // cluster number for each pair.
            List<int> clusters = ChanList.GetOlapClusters(g, GridNeighborTypes.RowsAndColumns, true, ref pairs, ref names, ref shown);

            // Pairs may repeat, but every original neighbour pair must remain.
            Assert.Equal(g.Neighbors.Count, pairs.Distinct(new PairComparer()).Count());
            Assert.Equal(pairs.Count, clusters.Count);
            // Pairs starting at contact 22 or above lie in the last row.
            int[] lastRow = clusters.Where((c, i) => pairs[i][0] > 21).Distinct().ToArray();
            // Column pairs step by 7, and a second contact that is a multiple of 7 lies in the
            // last column.
            int[] lastCol = clusters.Where((c, i) => pairs[i][1] == pairs[i][0] + 7 && pairs[i][1] % 7 == 0).Distinct().ToArray();
            Assert.Empty(lastRow.Intersect(lastCol));
        }

        class PairComparer : IEqualityComparer<int[]>
        {
            public bool Equals(int[] a, int[] b) => a.SequenceEqual(b);
            /// <summary>
            /// Contact numbers below 1000 give each pair a distinct hash.
            /// </summary>
            public int GetHashCode(int[] a) => a[0] * 1000 + a[1];
        }

        /// <summary>
        /// 150 Hz is sampled at 512/s. At 0.5 Hz a window is 2 s: half-window steps fit one window
        /// in a 2 s epoch, with 512 bins of 0.5 Hz; at 1.5 Hz a window of 341 points gives 170 bins.
        /// </summary>
        [Fact]
        public void FftEngineFitsWindowsAndBinsToTheResolution()
        {
            // At 0.5 Hz a window lasts 1 / 0.5 = 2 s, so 2 x 512 = 1024 points fill the 2 s epoch
            // once, with 1024 / 2 = 512 bins.
            var engine = new MmxFftEngine(1, 150, 2, 1, 0.5, true);
            Assert.Equal(1024, engine.PtsPerWindow);
            Assert.Equal(1, engine.WindowsPerEpoch);
            Assert.Equal(512, engine.GetNumberOfFrequencies());

            // At 1.5 Hz, 512 / 1.5 = 341.3 gives 341 points and 170 bins; steps of 170 points fit
            // (1024 - 341) / 170 = 4 full steps after the first window, 5 windows in all.
            engine = new MmxFftEngine(1, 150, 2, 1, 1.5, true);
            Assert.Equal(341, engine.PtsPerWindow);
            Assert.Equal(5, engine.WindowsPerEpoch);
            Assert.Equal(170, engine.GetNumberOfFrequencies());
        }

        /// <summary>
        /// Reset in the montage and trend dialog brings back the scalp trends, non-intracranial
        /// channels and grid pairing boxes and the size estimate along with the settings.
        /// </summary>
        [Fact]
        public void ResetBringsBackEveryTrendControl()
        {
            ImplantInfo implant = Implant(Defaults(), NewDir(), out List<string> nonIEeg);
            implant.HardwareElecGroupInfo[2].Dimensions = new[] { 4, 4 };
            nonIEeg.Add("Fp1-Ref");
            // An extra scalp channel gives the non-intracranial option something to add.
            var form = new MontageNameAndMmxParamForm("Implant", NewDir(), new MmxSettings(), implant, nonIEeg);
            // Shown so control handlers and the size label behave as in use.
            form.Show();
            Label size = C<Label>(form, "mg2FileSize_label");
            string initialSize = size.Text;
            C<CheckBox>(form, "addScalpTrends_checkBox").Checked = true;
            C<CheckBox>(form, "includeNonIntraChan_checkBox").Checked = true;
            C<RadioButton>(form, "gridRowsAndColumns_radioButton").Checked = true;
            // Each option changes the estimated file size.
            Assert.NotEqual(initialSize, size.Text);

            Click(form, "resetButton")();
            // Reset must clear both the working settings and the boxes, and return grid pairing to
            // rows only.
            Assert.False(form._tempMmxSettings.MergeWithScalpMmx || form._tempMmxSettings.IncludeNonIeegChans);
            Assert.False(C<CheckBox>(form, "addScalpTrends_checkBox").Checked);
            Assert.False(C<CheckBox>(form, "includeNonIntraChan_checkBox").Checked);
            Assert.True(C<RadioButton>(form, "gridRows_radioButton").Checked);
            Assert.Equal(initialSize, size.Text);
            form.Dispose();
        }

        [Fact]
        public void ImplantIsSavedFoundUndoneAndNamedUniquely()
        {
            string patientDir = NewDir();
            string dir = Directory.CreateDirectory(Path.Combine(patientDir, "iLoc1")).FullName;
            ImplantInfo implant = Implant(Defaults(), patientDir, out List<string> nonIEeg);
            // Saving to a temp id before making it permanent mirrors how the window starts.
            Assert.True(implant.SaveTempImplantInfo(dir)); // the window's starting state
            ImplantInfo.MakeTempImplantInfoPerm(dir);
            string name = implant.ImplantName;
            // A second implant in the same patient folder gets _2 because the first name is taken.
            Assert.Equal(name + "_2", Implant(Defaults(), patientDir, out nonIEeg).ImplantName);

            // Two more temp saves stack ids 1 and 2 while the permanent file keeps all three
            // groups.
            implant.HardwareElecGroupInfo.RemoveAt(0);
            Assert.True(implant.SaveTempImplantInfo(dir));
            implant.ImplantName = "Other";
            Assert.True(implant.SaveTempImplantInfo(dir));
            Assert.Equal(new[] { 1, 2 }, ImplantInfo.GetTempImplantInfoIds(dir).OrderBy(i => i));
            Assert.Equal(3, ImplantInfo.LoadImplantInfo(dir).HardwareElecGroupInfo.Count);
            // Dropping temp id 2 discards the rename, so committing keeps the first name and only
            // the removed group.
            ImplantInfo.RmTempImpInfo(dir, 2); // undo the renaming
            ImplantInfo.MakeTempImplantInfoPerm(dir);
            Assert.False(ImplantInfo.TempImplantInfoExists(dir));
            ImplantInfo saved = ImplantInfo.LoadImplantInfo(dir);
            Assert.Equal(name, saved.ImplantName);
            Assert.Equal(new[] { "RH", "G" }, saved.HardwareElecGroupInfo.Select(g => g.Name));
            // Grid neighbours survive the save and load.
            Assert.Equal(implant.HardwareElecGroupInfo[1].Neighbors, saved.HardwareElecGroupInfo[1].Neighbors);

            var chanList = new EEGChannelList();
            foreach (string chan in implant.RecordedChannels)
                chanList.AppendListItem(chan);
            // An iLoc folder is found by its recorded channel list; a single channel matches
            // nothing.
            Assert.Equal(new[] { dir }, ImplantInfo.FindiLocDirs(patientDir, chanList.GetList()));
            Assert.Empty(ImplantInfo.FindiLocDirs(patientDir, "LA1-Ref"));
            // The name counts as unique against other folders when dir is excluded; with no folder
            // excluded, the implant's own folder holds the same name.
            Assert.True(saved.ImplantNameIsUnique(dir, patientDir));
            Assert.False(saved.ImplantNameIsUnique(null, patientDir));
        }

        [Fact]
        public void ActiveUserLockKeepsOtherUsersOut()
        {
            string dir = NewDir();
            var user = new ActiveUser(dir);
            // The lock is taken in dir for the current user, who may then write.
            user.StartActiveUserLock();
            Assert.True(user.UserCanWrite);
            // A lock held by the same user does not count as in use, but the holder is still
            // returned.
            Assert.False(ActiveUser.ImplantInUse(dir, out ActiveUserInfo holder));
            Assert.Equal(Environment.UserName, holder.UserName);

            // Overwrites the lock file as if another user held it.
            FileMgmt.Object2Xml(new ActiveUserInfo { UserName = "other" }, Path.Combine(dir, "activeUser.lock"));
            Assert.True(ActiveUser.ImplantInUse(dir, out holder));
            Assert.Equal("other", holder.UserName);

            // After stopping, the folder reports no lock and no holder, even though the lock had
            // been overwritten.
            user.StopActiveUserLock();
            Assert.False(ActiveUser.ImplantInUse(dir, out holder));
            Assert.Null(holder);
        }
    }
}
