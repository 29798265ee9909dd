/*
 * Upgrades a montage XML file read from SourceMMX and writes the result to ResultMMX, logging each
 * change through the supplied deploy log. Run loads the document and passes its root element
 * through a fixed sequence of edits. It stamps the format version, removes the v1 seizure engine
 * with its instruments and panel trends, and adds the P14 engine, instruments and panel trends. It
 * then converts qualifying VsControl trends to VsBaseline and reconciles every panel trend against
 * the montage. The steps share state through fields: RemoveSzV1 records where each affected panel
 * should receive new trends, and AddSzP14 fixes the P14 RefId that BuildP14SzXmlNode writes into
 * every node it builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PSDiagnostics
{
    internal class MMXUpgrader
    {
        /// <summary>
        /// Path of the montage file to read; the same path is recorded in the FileHistory note.
        /// </summary>
        internal string SourceMMX;
        /// <summary>
        /// Path the upgraded XML is written to; StreamWriter overwrites an existing file there.
        /// </summary>
        internal string ResultMMX;
        /// <summary>
        /// Optional; when null, the root's existing Description attribute is left as it is.
        /// </summary>
        internal string Description;

        /// <summary>
        /// Format version written to the root's Version attribute, distinct from the assembly
        /// version stored in FileHistory.
        /// </summary>
        private const string version = "14";

        /// <summary>
        /// First RefId tried for a newly added P14 engine; AddSzP14 counts upward from it past any
        /// RefId already taken.
        /// </summary>
        private enum RefIds
        {
            EngineSzP14 = 1
        }

        /// <summary>
        /// Selects the XML template BuildP14SzXmlNode returns. Detections shares the value of
        /// InstrumentStart, so the members from InstrumentStart up to but excluding InstrumentEnd
        /// are the three instruments Detections, Probability and TimeOnSz, in the order AddSzP14
        /// inserts them.
        /// </summary>
        private enum P14SzElem
        {
            Engine,
            InstrumentStart,
            Detections = InstrumentStart,
            Probability,
            TimeOnSz,
            InstrumentEnd
        }

        /// <summary>
        /// How AddSzP14 places the first new trend in a panel: at the front, after a named trend,
        /// or at the end. After the first insert it switches to At, so the rest follow in order.
        /// </summary>
        enum InsertPos
        {
            Undef,
            Prepend,
            At,
            Append
        }

        /// <summary>
        /// Set by Run before any step, since every step writes to it.
        /// </summary>
        private JalveTia.IDeployLog log;

        // RefId of the P14 engine, set by AddSzP14 before the P14 nodes are built
        private string refIdP14;

        /// <summary>
        /// Filled by RemoveSzV1 with panel name mapped to the name of that panel's first trend that
        /// survived removal, or null if none did. Only panels that lost a trend get a key, and
        /// AddSzP14 adds P14 trends only to those panels.
        /// </summary>
        Dictionary<string, string> InsertPlacePanelAndTrend;

        /// <summary>
        /// Callers set SourceMMX and ResultMMX first. RemoveSzV1 must run before AddSzP14 because
        /// it creates InsertPlacePanelAndTrend. CheckConsistency runs after the edits so it sees
        /// the final montage.
        /// </summary>
        internal void Run(JalveTia.IDeployLog log)
        {
            this.log = log;
            var doc = new XmlDocument();

            log.Info("Reading '{0}'", SourceMMX);
            // If Load throws on a missing file or malformed XML, the exception leaves Run before
            // Save, so nothing is written.
            doc.Load(SourceMMX);

            var root = doc.DocumentElement;

            UpgradeVersion(ref root);
            RemoveSzV1(ref root);
            AddSzP14(ref root);
            ReplaceVscontrolToVsbaseline(ref root);
            CheckConsistency(ref root);

            AddUpgradeNote(ref root);

            log.Info("Writing '{0}'", ResultMMX);
            Save(doc);
        }

        private void Save(XmlDocument doc)
        {
            // Indent with empty IndentChars puts each element on its own CRLF-terminated line
            // without leading whitespace, and the XML declaration is left out.
            var setting = new XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                Indent = true,
                IndentChars = "",
                NewLineChars = "\r\n",
                NewLineHandling = NewLineHandling.None
            };

            // The XML is built in memory first so self-closing tags can be reshaped before the
            // text reaches disk.
            var sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, setting))
            {
                doc.Save(writer);
            }

            // XmlWriter writes empty elements with a space before the slash; this removes that
            // space throughout the text.
            sb = sb.Replace(" />", "/>");
            using (var streamWriter = new StreamWriter(ResultMMX))
            {
                // WriteLine adds one trailing newline after the document.
                streamWriter.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Only attributes on the root element change; no child nodes are touched.
        /// </summary>
        private void UpgradeVersion(ref XmlElement root)
        {
            root.SetAttribute("Version", version);
            if(Description != null)
            {
                root.SetAttribute("Description", Description);
            }
        }

        /// <summary>
        /// Deletes the first Engine under Instruments/Montage whose ClsId matches the v1 detector.
        /// It also deletes each montage Instrument bound to that engine or named with the v1
        /// detection event, and the panel trends that point at those instruments.
        /// Instruments/Montage must exist, and each Engine and Instrument needs the attributes read
        /// here.
        /// </summary>
        private void RemoveSzV1(ref XmlElement root)
        {
            var engines = root.SelectSingleNode("Instruments").SelectSingleNode("Montage");

            XmlNode engineV1 = null;
            var removedInstrumentIds = new List<string>();
            foreach (XmlNode engine in engines.SelectNodes("Engine"))
            {
                if (engine.Attributes["ClsId"].Value == "{0CB2E275-CCA2-48C3-AB1B-0CD7EC2885D5}")
                {
                    // seizure detector v1
                    engineV1 = engine;
                    // Only the first matching engine is taken.
                    break;
                }
            }

            // Stays null when no v1 engine exists, in which case instruments are matched by name
            // alone.
            string refIdOfEngine = null;
            if (engineV1 != null)
            {
                engines.RemoveChild(engineV1);
                refIdOfEngine = engineV1.Attributes["RefId"].Value;
                log.Info("Removed engine '{0}'", engineV1.Attributes["EngineName"].Value);
            }

            // Matches are gathered first and removed in a separate loop, so the node list being
            // enumerated is not changed during enumeration.
            var instrsV1 = new List<XmlNode>();
            foreach (XmlNode instr in engines.SelectNodes("Instrument"))
            {
                // An instrument is removed when its child Engine reference carries the removed
                // engine's RefId; instruments without a child Engine fall through to the name
                // test.
                if (refIdOfEngine != null)
                {
                    XmlNode refSzV1 = instr.SelectSingleNode("Engine");
                    if (refSzV1 != null)
                    {
                        if (refSzV1.Attributes["RefId"].Value == refIdOfEngine)
                        {
                            instrsV1.Add(instr);
                            continue;
                        }
                    }
                }

                // The name test applies even when no v1 engine was found, so leftover v1
                // instruments are still cleared.
                if (instr.Attributes["Name"].Value.Contains("@SeizureDetected(Lanrelor)"))
                {
                    instrsV1.Add(instr);
                }
            }

            foreach (XmlNode n in instrsV1)
            {
                engines.RemoveChild(n);
                // Collected so panel trends can be matched to the removed instruments by
                // InstanceID.
                removedInstrumentIds.Add(n.Attributes["InstanceID"].Value);
                log.Info("Removed instrument '{0}'", n.Attributes["Name"].Value);
            }

            // Recreated on each call, so a reused MMXUpgrader does not keep panels from a previous
            // file.
            InsertPlacePanelAndTrend = new Dictionary<string, string>();
            foreach (XmlNode panel in root.SelectNodes("Panel"))
            {
                var trendsToRemove = new List<XmlNode>();
                XmlNode insertPosTrend = null;
                // insertPosTrend becomes the first trend in the panel that is not being removed,
                // wherever it sits. Example: with trends A, B, C and only A removed it is B; with
                // all three removed it stays null.
                foreach (XmlNode instr in panel.SelectNodes("Instrument"))
                {
                    string instID = instr.Attributes["InstanceID"].Value;
                    if (removedInstrumentIds.Contains(instID))
                    {
                        trendsToRemove.Add(instr);
                    }
                    else if (insertPosTrend == null)
                    {
                        insertPosTrend = instr;
                    }
                }

                foreach(XmlNode instr in trendsToRemove)
                {
                    panel.RemoveChild(instr);
                }

                if (trendsToRemove.Count > 0)
                {
                    string panelName = panel.Attributes["Name"].Value;
                    log.Info("Removed corresponding trends from panel '{0}'", panelName);

                    // A null value tells AddSzP14 to prepend the new trends. A later panel with
                    // the same Name overwrites the entry.
                    InsertPlacePanelAndTrend[panelName] = insertPosTrend == null ? null : insertPosTrend.Attributes["Name"].Value;
                }
            }
        }

        /// <summary>
        /// Ensures the P14 engine exists. Unless a P14 instrument is already present, it then adds
        /// the three P14 instruments to the montage, adds the Detections and Probability trends to
        /// the panels recorded by RemoveSzV1, and points the LTMPage numeric display at Time on Sz.
        /// refIdP14 is set on every path before any node is built.
        /// </summary>
        private void AddSzP14(ref XmlElement root)
        {
            var engines = root.SelectSingleNode("Instruments").SelectSingleNode("Montage");

            XmlNode engineP14 = null;
            XmlNode lastEngine = null;
            var usedRefIds = new List<string>();

            // With no P14 engine the loop visits every engine, so lastEngine ends as the last
            // Engine and usedRefIds holds every engine's RefId; on a match those two are not
            // needed.
            foreach (XmlNode engine in engines.SelectNodes("Engine"))
            {
                lastEngine = engine;
                usedRefIds.Add(((XmlElement)engine).GetAttribute("RefId"));
                if (engine.Attributes["ClsId"].Value == "{685F1CA1-03E3-450F-BBD2-85530414FA72}")
                {
                    // seizure detector P14
                    engineP14 = engine;
                    break;
                }
            }

            if (engineP14 != null)
            {
                refIdP14 = ((XmlElement)engineP14).GetAttribute("RefId");
                log.Info("Engine SeizureProbabilityP14 already exists");
            }
            else
            {
                // RefIds.EngineSzP14 unless another engine has it, else the next free number
                var refId = (int)RefIds.EngineSzP14;
                // Example: engines with RefIds 1 and 2 give 3; with RefIds 2 and 5, the first try,
                // 1, is free and kept.
                while (usedRefIds.Contains(refId.ToString()))
                    refId++;
                refIdP14 = refId.ToString();
                engineP14 = BuildP14SzXmlNode(P14SzElem.Engine, root.OwnerDocument);
                // InsertAfter with a null reference node inserts at the start, so with no engines
                // the new engine becomes the first child of Montage.
                engines.InsertAfter(engineP14, lastEngine);
                log.Info("Added engine 'SeizureProbabilityP14'");
            }

            bool existingInstrs = false;
            XmlNode instrP14 = null;
            // Without a P14 instrument the loop runs to the end, leaving instrP14 on the last
            // montage Instrument so the new instruments are chained after it. With no instruments
            // it stays null and the first new one goes to the front.
            foreach (XmlNode instr in engines.SelectNodes("Instrument"))
            {
                instrP14 = instr;
                if (instr.Attributes["ClsId"].Value == "{934F0588-2F91-4F05-B2FB-061775E3CDAC}")
                {
                    existingInstrs = true;
                    break;
                }
            }

            // The early return also skips the panel and numeric panel updates, so upgrading an
            // already upgraded file adds nothing here.
            if (existingInstrs)
            {
                log.Info("One or more instrument SeizureProbabilityP14 already exists");
                return;
            }

            var insertedTrendNodes = new List<XmlNode>();

            // InsertAfter returns the inserted node, which becomes the anchor for the next one,
            // keeping Detections, Probability and Time on Sz in that order.
            for (var i = P14SzElem.InstrumentStart; i < P14SzElem.InstrumentEnd; i++)
            {
                var n = BuildP14SzXmlNode(i, root.OwnerDocument);
                instrP14 = engines.InsertAfter(n, instrP14);
                // Time on Sz stays out of the panels; only Detections and Probability become panel
                // trends.
                if (i != P14SzElem.TimeOnSz)
                {
                    insertedTrendNodes.Add(n);
                }
                log.Info("Added instrument '{0}'", n.Attributes["Name"].Value);
            }

            // Panel-level Instrument elements repeat the new montage instruments' Name and
            // InstanceID, which CheckConsistency later matches by InstanceID.
            foreach (XmlNode panel in root.SelectNodes("Panel"))
            {
                string panelName = panel.Attributes["Name"].Value;
                if(InsertPlacePanelAndTrend.ContainsKey(panelName))
                {
                    XmlNode insertPosTrendNode = null;
                    // Append remains when the recorded trend name is no longer found in the panel.
                    var insertPos = InsertPos.Append;

                    string trendName = InsertPlacePanelAndTrend[panelName];
                    if (string.IsNullOrEmpty(trendName))
                    {
                        insertPos = InsertPos.Prepend;
                    }
                    else
                    {
                        foreach (XmlNode instr in panel.SelectNodes("Instrument"))
                        {
                            if (instr.Attributes["Name"].Value == trendName)
                            {
                                insertPosTrendNode = instr;
                                insertPos = InsertPos.At;
                                break;
                            }
                        }
                    }

                    foreach (XmlNode trendNode in insertedTrendNodes)
                    {
                        XmlElement n = root.OwnerDocument.CreateElement("Instrument");
                        n.SetAttribute("Name", trendNode.Attributes["Name"].Value);
                        n.SetAttribute("InstanceID", trendNode.Attributes["InstanceID"].Value);
                        n.SetAttribute("_OverlapPrevious", "0");

                        switch (insertPos)
                        {
                            case InsertPos.Prepend:
                                // Each case keeps the inserted node as the anchor, so the next
                                // trend goes right after it. Example: a panel B, C with B recorded
                                // becomes B, Detections, Probability, C.
                                insertPosTrendNode = panel.PrependChild(n);
                                break;
                            case InsertPos.At:
                                insertPosTrendNode = panel.InsertAfter(n, insertPosTrendNode);
                                break;
                            case InsertPos.Append:
                                insertPosTrendNode = panel.AppendChild(n);
                                break;
                        }

                        insertPos = InsertPos.At;
                    }
                    log.Info("Added corresponding trends to panel '{0}'", panelName);
                }
            }

            // Optional section; files without it, or without an LTMPage numeric panel, skip this
            // step. An LTMPage panel is expected to contain a NumericDisplay.
            var numPanel = root.SelectSingleNode("NumericPanelDefinitions");
            if (numPanel != null)
            {
                XmlNode numPanelNode = null;
                foreach (XmlNode n in numPanel.SelectNodes("NumericPanel"))
                {
                    if (n.Attributes["Name"].Value == "LTMPage")
                    {
                        numPanelNode = n;
                        break;
                    }
                }

                if (numPanelNode != null)
                {
                    var nodeNumDisplay = numPanelNode.SelectSingleNode("NumericDisplay");
                    foreach (XmlNode n in nodeNumDisplay.SelectNodes("InstNumeric"))
                    {
                        if (n.Attributes["Name"].Value == "Seizure Detector")
                        {
                            // update instrument of numeric data "Lanrelor Seizure Detector" to use "Time on Sz"
                            var timeOnSzP14 = BuildP14SzXmlNode(P14SzElem.TimeOnSz, root.OwnerDocument);
                            // Only the name of the built Time on Sz node is used; the node itself
                            // is not inserted. Its Name attribute holds the entity-decoded text,
                            // so the numeric entry carries the same name as the montage
                            // instrument.
                            string timeOnSzP14InstName = timeOnSzP14.Attributes["Name"].Value;
                            n.Attributes["Instrument"].Value = timeOnSzP14InstName;
                            log.Info("Numeric panel is updated to use '{0}'", timeOnSzP14InstName);
                            // Only the first entry named Seizure Detector is updated.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a node owned by doc, built from the fixed XML template for elem. Each call draws
        /// a new GUID, so repeated calls for the same elem give different InstanceIDs. refIdP14
        /// must already have been set by AddSzP14.
        /// </summary>
        private XmlNode BuildP14SzXmlNode(P14SzElem elem, XmlDocument doc)
        {
            string sEngine = "<Engine ByEpochFlags=\"48\" EpochDuration=\"1\" EpochStep=\"1\" EpochStepUseDefault=\"0\" EpochDataIsCentered =\"0\" EpochAnchor=\"0\" EpochAnchorIsVariable=\"0\" EngineName =\"SeizureProbabilityP1401\" WaveformRate=\"128\" ResampleMethod=\"2\" EngineFlags =\"2\" NotificationProbabilityThreshold=\"0.9\" NotificationDurationThreshold=\"8\" DetectionProbabilityThreshold =\"0.8\" DetectionDurationThreshold =\"8\" AcquisitionLatencyStopProcessingThreshold =\"120\" AcquisitionLatencyRestartProcessingThreshold =\"60\" UseEarlyDetection=\"1\" ClsId =\"{685F1CA1-03E3-450F-BBD2-85530414FA72}\" RefId=\"{RefId}\"/>";
            string sInstStart = "<Instrument Name=\"SeizureProbabilityP14 Detections\" Channels=\"\" CombineFlags=\"0\" EpochShift=\"0\" EpochRegistration=\"\" _RelativeHeight=\"0.85\" _IsFixedHeight=\"1\" _FixedHeightCM=\"0.85\" _OverlapPrevious=\"0\" GraphTitle=\"Seizure Detections\" InstanceID=\"{InstanceID}\" Origin=\"4\" SumType=\"9\" EventText=\"SeizureDetected(Lanrelor)\" ByEpochFlags=\"0\" EpochDuration=\"1\" EpochStep=\"1\" EpochStepUseDefault=\"1\" EpochDataIsCentered=\"0\" EpochAnchor=\"0\" EpochAnchorIsVariable=\"0\" OutputIndex=\"1\" ClsId=\"{934F0588-2F91-4F05-B2FB-061775E3CDAC}\"><Engine RefId=\"{RefId}\" EngineName=\"SeizureProbabilityP1401\"/><Chart ChartType=\"0\" DimensionCount=\"2\" BottomLabel=\"\" TopLabel=\"\" DrawOutline=\"0\" OutlineColor=\"0\" DrawFill=\"1\" FillColor=\"1841623\" SolidSurface=\"0\" DrawMesh=\"0\" DrawShaded=\"0\" DrawContours=\"0\" DrawZones=\"1\" ZoneMethod=\"2\" DrawHiddenLines=\"0\" PerspectiveDepth=\"1e+06\" SurfaceTopColor=\"0\" SurfaceBottomColor=\"0\" MeshTopColor=\"0\" MeshBottomColor=\"0\" XDisplayMin=\"0\" XDisplayMax=\"0\" XDisplayMinUseDefault=\"1\" XDisplayMaxUseDefault=\"1\" XDisplaySymmetric=\"0\" XShowAxis=\"1\" XShowTicks=\"0\" XShowLabels=\"0\" XShowInside=\"0\" YDisplayMin=\"0\" YDisplayMax=\"1\" YDisplayMinUseDefault=\"0\" YDisplayMaxUseDefault=\"0\" YDisplaySymmetric=\"0\" YShowAxis=\"1\" YShowTicks=\"0\" YShowLabels=\"0\" YShowInside=\"0\" HighlightContour=\"0\" HighlightContourValue=\"0\" MasterControl=\"0\"><Legend PaletteName=\"RGBCube\" LightenPalette=\"0\" ReversePalette=\"0\" LevelCount=\"21\" LevelFloor=\"-1\" LevelCeiling=\"1\" LevelFloorUseDefault=\"1\" LevelCeilingUseDefault=\"1\" LevelsRangeSymmetric=\"0\" DataRangeShow=\"0\" InvertPalette=\"0\" OverflowColors=\"1\"/></Chart></Instrument>";
            string sTrendProb = "<Instrument Name=\"SeizureProbabilityP14 Probability\" Channels=\"\" CombineFlags=\"0\" EpochShift=\"0\" EpochRegistration=\"\" _RelativeHeight=\"1\" _IsFixedHeight=\"0\" _FixedHeightCM=\"1\" _OverlapPrevious=\"0\" GraphTitle=\"Seizure Probability\" InstanceID=\"{InstanceID}\" Origin=\"4\" SumType=\"9\" EventText=\"SeizureDetected(Lanrelor)\" ByEpochFlags=\"0\" EpochDuration=\"1\" EpochStep=\"1\" EpochStepUseDefault=\"1\" EpochDataIsCentered=\"0\" EpochAnchor=\"0\" EpochAnchorIsVariable=\"0\" OutputIndex=\"0\" ClsId=\"{934F0588-2F91-4F05-B2FB-061775E3CDAC}\">\n<Engine RefId=\"{RefId}\" EngineName=\"SeizureProbabilityP1401\"/>\n<Chart ChartType=\"1\" DimensionCount=\"2\" BottomLabel=\"\" TopLabel=\"\" DrawOutline=\"0\" OutlineColor=\"0\" DrawFill=\"1\" FillColor=\"1841623\" SolidSurface=\"0\" DrawMesh=\"0\" DrawShaded=\"0\" DrawContours=\"0\" DrawZones=\"1\" ZoneMethod=\"2\" DrawHiddenLines=\"0\" PerspectiveDepth=\"1e+06\" SurfaceTopColor=\"0\" SurfaceBottomColor=\"0\" MeshTopColor=\"0\" MeshBottomColor=\"0\" XDisplayMin=\"0\" XDisplayMax=\"0\" XDisplayMinUseDefault=\"1\" XDisplayMaxUseDefault=\"1\" XDisplaySymmetric=\"0\" XShowAxis=\"1\" XShowTicks=\"0\" XShowLabels=\"0\" XShowInside=\"0\" YDisplayMin=\"0\" YDisplayMax=\"1\" YDisplayMinUseDefault=\"0\" YDisplayMaxUseDefault=\"0\" YDisplaySymmetric=\"0\" YShowAxis=\"1\" YShowTicks=\"0\" YShowLabels=\"0\" YShowInside=\"0\" HighlightContour=\"0\" HighlightContourValue=\"0\" MasterControl=\"0\">\n<Legend PaletteName=\"RGBCube\" LightenPalette=\"0\" ReversePalette=\"0\" LevelCount=\"21\" LevelFloor=\"-1\" LevelCeiling=\"1\" LevelFloorUseDefault=\"1\" LevelCeilingUseDefault=\"1\" LevelsRangeSymmetric=\"0\" DataRangeShow=\"0\" InvertPalette=\"0\" OverflowColors=\"1\"/>\n</Chart>\n</Instrument>";
            string sTrendTimeOnSz = "<Instrument Name=\"Time Max &lt;0,120&gt; [SeizureProbabilityP14 Detections]\" Channels=\"[SeizureProbabilityP14 Detections]\" CombineFlags=\"0\" EpochShift=\"0\" EpochRegistration=\"\" _RelativeHeight=\"2\" _IsFixedHeight=\"0\" _FixedHeightCM=\"2\" _OverlapPrevious=\"0\" GraphTitle=\"Time on Sz\" InstanceID=\"{InstanceID}\" TimeParam=\"3\" DurLag=\"0\" DurForeground=\"120\" ClsId=\"{A0A5E134-3D72-11D6-809D-006008184043}\"><Chart ChartType=\"0\" DimensionCount=\"2\" BottomLabel=\"\" TopLabel=\"\" DrawOutline=\"0\" OutlineColor=\"0\" DrawFill=\"1\" FillColor=\"16711680\" SolidSurface=\"0\" DrawMesh=\"0\" DrawShaded=\"0\" DrawContours=\"0\" DrawZones=\"1\" ZoneMethod=\"2\" DrawHiddenLines=\"0\" PerspectiveDepth=\"1e+06\" SurfaceTopColor=\"0\" SurfaceBottomColor=\"0\" MeshTopColor=\"0\" MeshBottomColor=\"0\" XDisplayMin=\"0\" XDisplayMax=\"0\" XDisplayMinUseDefault=\"1\" XDisplayMaxUseDefault=\"1\" XDisplaySymmetric=\"0\" XShowAxis=\"1\" XShowTicks=\"0\" XShowLabels=\"0\" XShowInside=\"0\" YDisplayMin=\"0\" YDisplayMax=\"0\" YDisplayMinUseDefault=\"0\" YDisplayMaxUseDefault=\"0\" YDisplaySymmetric=\"0\" YShowAxis=\"1\" YShowTicks=\"0\" YShowLabels=\"0\" YShowInside=\"0\" HighlightContour=\"0\" HighlightContourValue=\"0\" MasterControl=\"0\"><Legend PaletteName=\"RGBCube\" LightenPalette=\"0\" ReversePalette=\"0\" LevelCount=\"21\" LevelFloor=\"-1\" LevelCeiling=\"1\" LevelFloorUseDefault=\"1\" LevelCeilingUseDefault=\"1\" LevelsRangeSymmetric=\"0\" DataRangeShow=\"0\" InvertPalette=\"0\" OverflowColors=\"1\"/></Chart><Notification Active=\"0\" Message=\"Attention\" Sound=\"default.wav\" RelayBoxItem=\"1\" UseOnTrue=\"0\" UseUpperLimit=\"1\" UseLowerLimit=\"0\" UpperLimit=\"0.5\" LowerLimit=\"0\" Severity=\"100\" MinimumDuration=\"0\" ShowDigital=\"1\" EmailNotify=\"0\" AudioOn=\"0\"/></Instrument>";
            string xmlString = null;

            // Detections needs no case of its own, since it has the same value as InstrumentStart.
            switch (elem)
            {
                case P14SzElem.Engine:
                    xmlString = sEngine;
                    break;
                case P14SzElem.InstrumentStart:
                    xmlString = sInstStart;
                    break;
                case P14SzElem.Probability:
                    xmlString = sTrendProb;
                    break;
                case P14SzElem.TimeOnSz:
                    xmlString = sTrendTimeOnSz;
                    break;
            }

            // Format B gives a braced GUID, upper-cased to match the ClsId values in the
            // templates. The Engine template has no InstanceID placeholder, so this replacement
            // leaves it unchanged.
            var instID = Guid.NewGuid().ToString("B").ToUpper();
            xmlString = xmlString.Replace("{InstanceID}", instID);

            // The new engine and the instrument Engine references get the same RefId, that of
            // the P14 engine chosen by AddSzP14, which links them to each other.
            xmlString = xmlString.Replace("{RefId}", refIdP14);

            // The text is parsed in a scratch document and imported deeply, because a node created
            // by one XmlDocument cannot be inserted into another.
            var doc2 = new XmlDocument();
            doc2.LoadXml(xmlString);
            return doc.ImportNode(doc2.DocumentElement, true);
        }

        /// <summary>
        /// Appends a FileHistory element as the root's last child, recording the local upgrade
        /// time, the source path and the tool's version.
        /// </summary>
        private void AddUpgradeNote(ref XmlElement root)
        {
            XmlElement n = root.OwnerDocument.CreateElement("FileHistory");
            // Format s is the sortable pattern yyyy-MM-ddTHH:mm:ss, in local time without an
            // offset.
            n.SetAttribute("UpgradeDate", DateTime.Now.ToString("s"));
            n.SetAttribute("Source", SourceMMX);
            // This local shadows the version constant, so FileHistory gets the executing
            // assembly's version, not the format version set on the root.
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            n.SetAttribute("Version", version);
            root.AppendChild(n);
        }

        /// <summary>
        /// Converts montage trends of either VsControl ClsId whose VsControlParam is exactly 8 to
        /// the matching VsBaseline ClsId and rewrites their names. It then copies the new names
        /// onto panel trends with the same InstanceID. Trends with any other VsControlParam, or
        /// none, are left untouched.
        /// </summary>
        private void ReplaceVscontrolToVsbaseline(ref XmlElement root)
        {
            var root_Montage_Instruments = root.SelectSingleNode("Instruments/Montage").SelectNodes("Instrument");

            var clsIdTrendVsControl = "{F4E0486C-1495-451A-B7BA-893A1B1A55F1}";
            var clsIdTrendVsControlNValue = "{4DE2D542-A8B3-11D3-809D-006008184043}";

            var countReplaceTrendVsControl = 0;
            var countReplaceTrendVsControlNValue = 0;
            var validTrends = new Dictionary<string, string>();     // [new_id, new_name]

            for (var i = 0; i < root_Montage_Instruments.Count; i++)
            {
                var n = root_Montage_Instruments[i] as XmlElement;
                var instrClsId = n.GetAttribute("ClsId");
                if (instrClsId == clsIdTrendVsControl || instrClsId == clsIdTrendVsControlNValue)
                {
                    var vsControlParam = n.GetAttribute("VsControlParam");
                    if (vsControlParam != "8")
                    {
                        continue;
                    }

                    n.RemoveAttribute("VsControlParam");

                    // Example: VsControlNValue EmpiricalNull [X] becomes VsBaselineNValue [X], and
                    // VsControl EmpericalNull [X] becomes VsBaseline [X]; both spellings are
                    // removed together with their trailing space.
                    string newName = n.GetAttribute("Name");
                    newName = newName.Replace("VsControlNValue", "VsBaselineNValue");
                    newName = newName.Replace("VsControl", "VsBaseline");
                    newName = newName.Replace("EmpiricalNull ", "");
                    newName = newName.Replace("EmpericalNull ", "");
                    n.SetAttribute("Name", newName);

                    if (instrClsId == clsIdTrendVsControl)
                    {
                        n.SetAttribute("ClsId", "{B16B1D09-FE97-4750-B16B-1761774D3C5F}");
                        countReplaceTrendVsControl++;
                    }
                    else
                    {
                        n.SetAttribute("ClsId", "{495505DA-D59E-4E15-9D49-B5B1F7CFCA1D}");
                        // Only the NValue variant has its palette remapped, and these trends are
                        // expected to carry a Chart/Legend element.
                        var legend_Chart_Instr = n.SelectSingleNode("Chart/Legend") as XmlElement;
                        if(legend_Chart_Instr.GetAttribute("PaletteName") == "VsB 2-Tone Z 14 Color")
                        {
                            legend_Chart_Instr.SetAttribute("PaletteName", "2-sided bi-color 14 step c white middle");
                        }

                        countReplaceTrendVsControlNValue++;
                    }

                    // Keyed by InstanceID so panel trends, which share that id, can be renamed.
                    validTrends[n.GetAttribute("InstanceID")] = newName;
                }
            }

            var panels = root.SelectNodes("Panel");
            foreach (XmlElement panel in panels)
            {
                foreach (XmlElement instr in panel.SelectNodes("Instrument"))
                {
                    var instrInstID = instr.GetAttribute("InstanceID");
                    if (validTrends.ContainsKey(instrInstID))
                    {
                        instr.SetAttribute("Name", validTrends[instrInstID]);
                    }
                }
            }

            log.Info("VsControl -> VsBaseline: {0} trends", countReplaceTrendVsControl);
            log.Info("VsControlNValue -> VsBaselineNValue: {0} trends", countReplaceTrendVsControlNValue);
        }

        /// <summary>
        /// Makes every panel trend agree with the montage. A trend whose InstanceID names a montage
        /// instrument takes that instrument's current Name, and a trend whose InstanceID matches
        /// none is removed from its panel. This also carries over to panels any renames made by
        /// earlier steps.
        /// </summary>
        private void CheckConsistency(ref XmlElement root)
        {
            var trends_Montage = new Dictionary<string,string>();

            foreach (XmlElement n in root.SelectSingleNode("Instruments/Montage").SelectNodes("Instrument"))
            {
                // With duplicate InstanceIDs in the montage, the name of the last one wins.
                trends_Montage[n.GetAttribute("InstanceID")] = n.GetAttribute("Name");
            }

            var panels = root.SelectNodes("Panel");
            int countRenamedTrend = 0;
            var removedWrongTrends = new List<string>();

            foreach (XmlNode panel in panels)
            {
                var panelTrends = panel.SelectNodes("Instrument");
                for (var i = 0; i < panelTrends.Count; i++)
                {
                    var trend = panelTrends[i] as XmlElement;
                    var instID = trend.GetAttribute("InstanceID");
                    var name = trend.GetAttribute("Name");

                    if (trends_Montage.ContainsKey(instID))
                    {
                        var correctName = trends_Montage[instID];
                        if (name != correctName)
                        {
                            trend.SetAttribute("Name", correctName);
                            countRenamedTrend++;
                        }
                    }
                    else
                    {
                        // Recorded as panel name and trend name joined by a comma, for the summary
                        // log lines below.
                        removedWrongTrends.Add(string.Format("{0},{1}", panel.Attributes["Name"].Value, name));
                        panel.RemoveChild(trend);
                    }
                }
            }

            log.Info("Checking trend names in panels. Updated: {0}, Removed: {1}", countRenamedTrend, removedWrongTrends.Count);
            foreach (var n in removedWrongTrends)
            {
                log.Info("- '{0}'", n);
            }
        }
    }
}
