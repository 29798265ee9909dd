using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using iElecGeometryGenerator;
using SolsaTo;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    /// <summary>
    /// 002's window as the EEG review application starts it: the host stand-in (stubs/EegSuite) serves
    /// its sample request, with the imaging root moved to a folder of the test's own, over a pipe that
    /// the process's command line names, where PsPipe reads it.
    /// </summary>
    public class iElecGeometryGeneratorWindowTests
    {
        // Mono's embedding call behind Environment.GetCommandLineArgs
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        static string Request(string imagingRoot)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "EegSuite")))
                dir = Path.GetDirectoryName(dir);
            return File.ReadAllText(Path.Combine(dir, "stubs", "EegSuite", "iElecGeometryGeneratorRequest.xml")).Replace("/tmp/lanrelor/Imaging", imagingRoot);
        }

        static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iElecGeoGenTests", Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Opens the window with the command-line argument given as the process's own, answering what
        /// opens meanwhile; with a request, the host's pipe serves it and the task gets the reply (or
        /// stays waiting). The pipe ends with the test, as the host ends it once the program has.
        /// </summary>
        static ChanGeometryGui Start(string arg, string request, out Task<string> reply, out NamedPipeServerStream pipe, Action<Form> answer = null)
        {
            reply = null;
            pipe = null;
            if (request != null)
            {
                string name = "iElecTest" + Guid.NewGuid().ToString("N");
                NamedPipeServerStream host = pipe = new NamedPipeServerStream(name);
                reply = Task.Run(() => EegSuite.Program.Session(host, request));
                arg = @"/Pipe=\\.\pipe\" + name;
            }
            string[] args = Environment.GetCommandLineArgs();
            mono_runtime_set_main_args(2, new[] { "iElecGeometryGenerator.exe", arg });
            var form = new ChanGeometryGui(new[] { arg });
            try
            {
                Answer(form.Show, answer);
            }
            finally
            {
                mono_runtime_set_main_args(args.Length, args);
            }
            return form;
        }

        /// <summary>
        /// Runs the action and answers each modal window it opens: message boxes with Yes (or OK),
        /// others by the given answer; after 30 s, all with Cancel. Returns how many were answered.
        /// </summary>
        static int Answer(Action action, Action<Form> answer = null)
        {
            Form last = null;
            int count = 0;
            Stopwatch watch = Stopwatch.StartNew();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null || dialog == last) return;
                last = dialog;
                count++;
                if (watch.ElapsedMilliseconds > 30000)
                    dialog.DialogResult = DialogResult.Cancel;
                else if (dialog.GetType().Name == "MessageBoxForm" || answer == null)
                    dialog.DialogResult = DialogResult.Yes;
                else
                    answer(dialog);
            };
            timer.Start();
            action();
            timer.Dispose();
            return count;
        }

        /// <summary>
        /// Create Montages..., asking for all five montages and the trend file.
        /// </summary>
        static void CreateMontages(ChanGeometryGui form)
        {
            Answer(Click(form, "doneButton"), dialog =>
            {
                foreach (string box in new[] { "bipolarCheckBox", "refCheckBox", "refOlapCheckBox", "avgRefCheckBox", "avgRefOlapCheckBox", "genMmx_checkBox" })
                    C<CheckBox>(dialog, box).Checked = true;
                C<Button>(dialog, "continueButton").PerformClick();
            });
        }

        static XmlDocument Xml(string text)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        [Fact]
        public void NewImplantIsEditedAndItsMontagesGoBackToTheHost()
        {
            string root = NewDir();
            ChanGeometryGui form = Start(null, Request(root), out Task<string> reply, out NamedPipeServerStream pipe);
            using (pipe)
            {
                Assert.Equal(Request(root).TrimEnd(), File.ReadAllText(Path.Combine(Global.tempDir, "rcvd.xml")).TrimEnd());
                Control g = C<Control>(form, "G_ctrlRow");
                NumericUpDown[] numbers = g.Controls.OfType<NumericUpDown>().ToArray(); // rows, columns, spacing, chans/trend
                numbers[0].Value = 4;
                numbers[1].Value = 4;
                Answer(Click(form, "LA_nameButton"), dialog =>
                {
                    C<CheckedListBox>(dialog, "contactsListBox").SetItemChecked(5, false);
                    C<Button>(dialog, "okButton").PerformClick();
                });
                Answer(Click(form, "addNewGroupButton"), dialog =>
                {
                    C<TextBox>(dialog, "nameTextBox").Text = "RA";
                    C<Button>(dialog, "okButton").PerformClick();
                });
                Click(form, "sortButton")();
                Click(form, "RA_deleteButton")();
                Click(form, "undoChangesButton")();
                Assert.Equal(new[] { "G", "LA", "RA", "RH" }, form._implant.HardwareElecGroupInfo.Select(e => e.Name));
                Click(form, "RA_deleteButton")();
                CreateMontages(form);

                Assert.True(form.IsDisposed);
                Assert.True(reply.Wait(10000));
                XmlDocument doc = Xml(reply.Result);
                string mntg = doc.SelectSingleNode("/iElecGeometryGenerator/AddPatientSpecificMntg").InnerText;
                string implantDir = Path.GetDirectoryName(mntg);
                Assert.Equal(root, Path.GetDirectoryName(Path.GetDirectoryName(implantDir))); // <root>/<patient>/<implant>
                Assert.Equal(Path.Combine(implantDir, "LovelaceAdaB_" + DateTime.Now.ToString("yyyyMMdd") + "_bi.mmx"),
                    doc.SelectSingleNode("/iElecGeometryGenerator/AddMMX").InnerText);
                Assert.True(File.Exists(doc.SelectSingleNode("/iElecGeometryGenerator/AddMMX").InnerText));
                Assert.False(File.Exists(Path.Combine(implantDir, "activeUser.lock")));

                ImplantInfo implant = ImplantInfo.LoadImplantInfo(implantDir);
                Assert.Equal(new[] { "G", "LA", "RH" }, implant.HardwareElecGroupInfo.Select(e => e.Name));
                Assert.Equal(new[] { 4, 4 }, implant.HardwareElecGroupInfo[0].Dimensions);
                Assert.Equal(16, implant.HardwareElecGroupInfo[0].Electrodes.Count);
                Assert.Equal(new[] { true, true, true, true, true, false }, implant.HardwareElecGroupInfo[1].Electrodes.Select(e => e.Enabled));
                string mntgText = File.ReadAllText(mntg);
                Assert.Contains("\"G3-G4\"", mntgText); // pairs within the grid's rows
                Assert.DoesNotContain("\"G4-G5\"", mntgText);
            }
        }

        /// <summary>
        /// LA's row dragged down between RH and G lands between them.
        /// </summary>
        [Fact]
        public void RowDraggedDownLandsWhereItIsDropped()
        {
            ChanGeometryGui form = Start(null, Request(NewDir()), out Task<string> reply, out NamedPipeServerStream pipe);
            using (pipe)
            {
                Control la = C<Control>(form, "LA_ctrlRow");
                la.Top = (C<Control>(form, "RH_ctrlRow").Top + C<Control>(form, "G_ctrlRow").Top) / 2;
                form.DragIcon_MouseUp(la, EventArgs.Empty);
                Assert.Equal(new[] { "RH", "LA", "G" }, form._implant.HardwareElecGroupInfo.Select(e => e.Name));
                Answer(Click(form, "cancelButton"));
            }
        }

        /// <summary>
        /// The implant settings, confirmed with a spacing that is no number, warn and close,
        /// keeping the stored spacing.
        /// </summary>
        [Fact]
        public void SettingsWithASpacingThatIsNoNumberKeepTheStoredOne()
        {
            var form = new ImplantSettingsForm();
            form.Show();
            double spacing = form._tempSettings.DefaultElecSpacingMm;
            C<TextBox>(form, "spacingTextBox").Text = "3 mm";
            Func<string> box = AnswerNextBox(DialogResult.OK);
            Click(form, "continueButton")();
            Assert.NotNull(box());
            Assert.True(form.IsDisposed);
            Assert.Equal(spacing, Settings.GetSettingsFromPermFile().DefaultElecSpacingMm);
        }

        [Fact]
        public void ImplantIsFoundAgainAndDeleted()
        {
            string root = NewDir();
            ChanGeometryGui form = Start(null, Request(root), out Task<string> reply, out NamedPipeServerStream pipe);
            CreateMontages(form);
            pipe.Dispose();
            string implantDir = Directory.GetDirectories(Directory.GetDirectories(root).Single()).Single();

            int offered = 0;
            form = Start(null, Request(root), out Task<string> deleted, out pipe, dialog =>
            {
                offered++;
                C<Button>(dialog, "okButton").PerformClick(); // the implant, listed first
            });
            using (pipe)
            {
                Assert.Equal(1, offered);
                Assert.Equal(implantDir, form._implantInfoDir);
                Answer(Click(form, "deleteImplantButton"));
                Assert.True(deleted.Wait(10000));
                Assert.Equal("", Xml(deleted.Result).SelectSingleNode("/iElecGeometryGenerator/AddPatientSpecificMntg").InnerText);
                Assert.False(Directory.Exists(implantDir));
            }
        }

        [Fact]
        public void WindowClosesWhenTheHostEndsItsPipe()
        {
            ChanGeometryGui form = Start(null, Request(NewDir()), out Task<string> reply, out NamedPipeServerStream pipe);
            string implantDir = form._implantInfoDir;
            pipe.Dispose();
            Answer(() =>
            {
                for (Stopwatch watch = Stopwatch.StartNew(); !form.IsDisposed && watch.ElapsedMilliseconds < 10000;)
                    Application.DoEvents();
            });
            Assert.True(form.IsDisposed);
            Assert.False(Directory.Exists(implantDir)); // a new implant is dropped as on Cancel
        }

        /// <summary>
        /// Illegal arguments, a pipe argument without a pipe name and a request without the patient's
        /// birthdate each close the window after their message, creating no implant.
        /// </summary>
        [Fact]
        public void ErrorsCloseTheWindowWithoutAnImplant()
        {
            var form = new ChanGeometryGui(new[] { "/Other" });
            Assert.Equal(1, Answer(form.Show));
            Assert.True(form.IsDisposed);

            Assert.True(Start("/Pipe=nopipe", null, out Task<string> reply, out NamedPipeServerStream pipe).IsDisposed);

            string[] tempImplants = Directory.GetDirectories(Global.tempDir, "iLoc*");
            string root = NewDir();
            form = Start(null, Request(root).Replace("Birthdate=\"1990-12-10\"", ""), out reply, out pipe);
            using (pipe)
            {
                Assert.True(form.IsDisposed);
                Assert.Empty(Directory.GetDirectories(root));
                Assert.Equal(tempImplants, Directory.GetDirectories(Global.tempDir, "iLoc*"));
            }
        }
    }
}
