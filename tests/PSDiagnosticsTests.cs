/*
 * Tests the page upgrade run from the PSDiagnostics form. RunForm fills the source, result and
 * description boxes, clicks Run and returns the log text. The tests then load the result file and
 * check the XML. The Mmx page covers the main cases together: a v1 engine with its instruments, a
 * VsControl trend, and a panel holding a stale name and an orphan entry.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PSDiagnostics;
using Xunit;

namespace Tests
{
    public class PSDiagnosticsTests
    {
        const string SzV1 = "{0CB2E275-CCA2-48C3-AB1B-0CD7EC2885D5}";
        /// <summary>
        /// The name the upgrade gives to the numeric display that pointed at the removed Sz
        /// instrument.
        /// </summary>
        const string TimeOnSz = "Time Max <0,120> [SeizureProbabilityP14 Detections]";

        // v1 engine with an instrument on it and one named by its event, a VsControl trend, and a panel
        // holding a stale name, the v1 trend and an orphan entry
        const string Mmx = "<Page Version=\"12\" Description=\"old\"><Instruments><Montage>" +
            "<Engine EngineName=\"SzV1\" ClsId=\"" + SzV1 + "\" RefId=\"3\"/>" +
            "<Instrument Name=\"Sz\" InstanceID=\"{A1}\" ClsId=\"{C0}\"><Engine RefId=\"3\"/></Instrument>" +
            "<Instrument Name=\"Count @SeizureDetected(Lanrelor)\" InstanceID=\"{A2}\" ClsId=\"{C0}\"/>" +
            "<Instrument Name=\"EmpiricalNull Alpha VsControl\" InstanceID=\"{B1}\" VsControlParam=\"8\" ClsId=\"{F4E0486C-1495-451A-B7BA-893A1B1A55F1}\"/>" +
            "<Instrument Name=\"Amplitude\" InstanceID=\"{C1}\" ClsId=\"{C0}\"/></Montage></Instruments>" +
            "<Panel Name=\"P\"><Instrument Name=\"Amp\" InstanceID=\"{C1}\"/><Instrument Name=\"Sz\" InstanceID=\"{A1}\"/>" +
            "<Instrument Name=\"EmpiricalNull Alpha VsControl\" InstanceID=\"{B1}\"/><Instrument Name=\"Gone\" InstanceID=\"{D1}\"/></Panel>" +
            "<NumericPanelDefinitions><NumericPanel Name=\"LTMPage\"><NumericDisplay><InstNumeric Name=\"Seizure Detector\" Instrument=\"Sz\"/>" +
            "</NumericDisplay></NumericPanel></NumericPanelDefinitions></Page>";

        /// <summary>
        /// Finds controls by name through form.Controls, so renaming tbSource, tbResult,
        /// tbDescription, bRun or tbLog breaks every test. The click runs the upgrade synchronously
        /// and the log box is the only output read.
        /// </summary>
        static string RunForm(string source, string result, string description)
        {
            using (var form = new FormStart())
            {
                form.Show();
                form.Controls["tbSource"].Text = source;
                form.Controls["tbResult"].Text = result;
                form.Controls["tbDescription"].Text = description;
                ((Button)form.Controls["bRun"]).PerformClick();
                return form.Controls["tbLog"].Text;
            }
        }

        static string[] Names(XmlNode parent)
        {
            // Returns the Name attributes of the direct Instrument children only, in document
            // order. Order is part of what the tests assert.
            return parent.SelectNodes("Instrument").Cast<XmlElement>().Select(n => n.GetAttribute("Name")).ToArray();
        }

        [Fact]
        public void UpgradeReplacesSzV1RenamesVsControlAndDropsOrphans()
        {
            string source = Path.GetTempFileName(), result = Path.GetTempFileName();
            File.WriteAllText(source, Mmx);
            string log = RunForm(source, result, "upgraded");

            // Every run must log nothing containing ERROR; the removed engine and the dropped
            // panel entry are named in the log.
            Assert.DoesNotContain("ERROR", log);
            Assert.Contains("Removed engine 'SzV1'", log);
            Assert.Contains("- 'P,Gone'", log);
            var doc = new XmlDocument();
            doc.Load(result);
            var root = doc.DocumentElement;
            // The upgrade raises the version from 12 to 14 and replaces the old description with
            // the one typed in the form.
            Assert.Equal("14", root.GetAttribute("Version"));
            Assert.Equal("upgraded", root.GetAttribute("Description"));
            var montage = root.SelectSingleNode("Instruments/Montage");
            Assert.Null(montage.SelectSingleNode("Engine[@ClsId='" + SzV1 + "']"));
            var engineP14 = (XmlElement)montage.SelectSingleNode("Engine[@ClsId='{685F1CA1-03E3-450F-BBD2-85530414FA72}']");
            // The new engine takes RefId 1 even though the removed engine had RefId 3.
            Assert.Equal("1", engineP14.GetAttribute("RefId"));
            // Sz and the Count instrument named by its event are gone, the VsControl trend is
            // renamed, and the two new instruments plus the Time Max instrument appear. The list
            // is sorted by name.
            Assert.Equal(new[] { "Alpha VsBaseline", "Amplitude", "SeizureProbabilityP14 Detections", "SeizureProbabilityP14 Probability", TimeOnSz },
                Names(montage));
            // The trend keeps its InstanceID {B1} but gets a new ClsId, and VsControlParam is
            // removed.
            var vs = (XmlElement)montage.SelectSingleNode("Instrument[@InstanceID='{B1}']");
            Assert.Equal("{B16B1D09-FE97-4750-B16B-1761774D3C5F}", vs.GetAttribute("ClsId"));
            Assert.False(vs.HasAttribute("VsControlParam"));
            // The panel keeps its order: the stale name Amp becomes Amplitude, Sz is replaced in
            // place by the two new instruments, the trend is renamed, and the orphan Gone is
            // dropped.
            Assert.Equal(new[] { "Amplitude", "SeizureProbabilityP14 Detections", "SeizureProbabilityP14 Probability", "Alpha VsBaseline" },
                Names(root.SelectSingleNode("Panel")));
            // The numeric display that pointed at Sz now points at the Time Max instrument.
            Assert.Equal(TimeOnSz, ((XmlElement)root.SelectSingleNode("NumericPanelDefinitions/NumericPanel/NumericDisplay/InstNumeric")).GetAttribute("Instrument"));
            // FileHistory records the source path the page was upgraded from.
            Assert.Equal(source, ((XmlElement)root.SelectSingleNode("FileHistory")).GetAttribute("Source"));
            File.Delete(source);
            File.Delete(result);
        }

        [Fact]
        public void NewP14InstrumentsReferToTheP14EngineWhateverItsRefId()
        {
            // The first pass has only Fft holding RefId 1, so the new engine must take another id.
            // The second pass adds an existing engine with RefId 2 that no instrument uses yet.
            const string P14 = "{685F1CA1-03E3-450F-BBD2-85530414FA72}", Fft = "<Engine EngineName=\"Fft\" ClsId=\"{E0}\" RefId=\"1\"/>";
            // another engine holds RefId 1; then also a P14 engine with RefId 2 but no P14 instruments
            foreach (var engines in new[] { Fft, Fft + "<Engine EngineName=\"P14\" ClsId=\"" + P14 + "\" RefId=\"2\"/>" })
            {
                string source = Path.GetTempFileName(), result = Path.GetTempFileName();
                File.WriteAllText(source, "<Page Version=\"12\"><Instruments><Montage>" + engines +
                    "<Instrument Name=\"Power\" InstanceID=\"{C1}\" ClsId=\"{C0}\"><Engine RefId=\"1\"/></Instrument></Montage></Instruments></Page>");
                Assert.DoesNotContain("ERROR", RunForm(source, result, ""));
                var montage = new XmlDocument();
                montage.Load(result);
                var refIds = montage.SelectNodes("//Montage/Engine").Cast<XmlElement>().Select(n => n.GetAttribute("RefId")).ToArray();
                // No two engines may share a RefId after the upgrade.
                Assert.Equal(refIds.Distinct().Count(), refIds.Length);
                string refIdP14 = ((XmlElement)montage.SelectSingleNode("//Montage/Engine[@ClsId='" + P14 + "']")).GetAttribute("RefId");
                // Both new instruments must refer to the new engine by whatever RefId it ended up
                // with, not by a fixed number.
                Assert.Equal(new[] { refIdP14, refIdP14 },
                    montage.SelectNodes("//Montage/Instrument[@ClsId='{934F0588-2F91-4F05-B2FB-061775E3CDAC}']/Engine").Cast<XmlElement>().Select(n => n.GetAttribute("RefId")));
                File.Delete(source);
                File.Delete(result);
            }
        }

        [Fact]
        public void EmptyOrMissingSourceIsLoggedAsError()
        {
            string result = Path.Combine(Path.GetTempPath(), "PSDiagnosticsNoResult.mmx");
            File.Delete(result);
            // An empty path and a path to a missing file both log an error and must not create the
            // result file.
            Assert.Contains("ERROR: ", RunForm("", result, ""));
            Assert.Contains("ERROR: ", RunForm(Path.Combine(Path.GetTempPath(), "missing.mmx"), result, ""));
            Assert.False(File.Exists(result));
        }
    }
}
