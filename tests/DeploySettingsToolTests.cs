/*
 * Exercises the FrmDeploy window of DeploySettingsTool. Each test points DeployParams at a fresh
 * temporary folder, opens the window and works its controls by name through C and Click from
 * Dialogs. Buttons that open a modal window run inside Answer, whose WinForms timer ticks within
 * that window's own loop and clicks the wanted button, so the test thread never blocks. Tests that
 * change the machine's common settings or registry undo this in finally blocks, through
 * RestoreSettings. The static constructor puts stubs/WindowsPrograms first on PATH, so the
 * programs the tool starts, such as msinfo32, are found there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DeploySettingsTool;
using JalveTia;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    /// <summary>
    /// 001's window on folders of the tests' own, with the install the test command made (services
    /// in $MONO_REGISTRY_PATH/Services) and the msinfo32 and cmd.exe stand-ins of stubs/WindowsPrograms on PATH.
    /// </summary>
    public class DeploySettingsToolTests
    {
        /// <summary>
        /// Set at type load; Path.Combine throws if MONO_REGISTRY_PATH is unset, failing every test
        /// here. Moving this entry away makes the locator service look uninstalled, and its text is
        /// what Extra.bat copies to see the service's state.
        /// </summary>
        static readonly string Locator = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "Services", "PSLocatorService");

        static DeploySettingsToolTests()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder to the one holding stubs/WindowsPrograms. If
            // no folder has it, GetDirectoryName of the root gives null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(root, "stubs", "WindowsPrograms")))
                root = Path.GetDirectoryName(root);
            // ':' is the Unix PATH separator; placing the folder first makes its programs win over
            // any of the same name later on PATH.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "WindowsPrograms") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        static string NewFolder(string name = "")
        {
            // Each call makes its own random root, so NewFolder("dest") is never inside an earlier
            // NewFolder(). An empty name leaves the root itself.
            string dir = Path.Combine(Path.GetTempPath(), "DeployTest" + Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The window as the program starts it, with its configurations in the given folder.
        /// </summary>
        static FrmDeploy Start(string processFolder)
        {
            // DeployParams.Instance outlives each test; clearing Loaded after setting the folder
            // makes the new window read this folder's configurations, not those an earlier test
            // loaded.
            DeployParams.ProcessFolder = processFolder;
            DeployParams.Instance.Loaded = false;
            var form = new FrmDeploy();
            // Show, not ShowDialog, so the call returns and the test can work the window.
            form.Show();
            return form;
        }

        /// <summary>
        /// Runs the action and answers the modal window it opens (typing the input into FrmInput) with
        /// the button of the given text; returns the modal window's title, null if none opened.
        /// </summary>
        static string Answer(Action action, string button, string input = null)
        {
            string title = null;
            // A WinForms timer ticks on this thread only while a message loop runs, here the modal
            // window's own loop inside action(). Every 100 ms it looks for an open modal form.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null) return;
                // Stopped before clicking, so only the first modal window is answered; a second
                // one opened by the same action would stay open.
                timer.Stop();
                title = dialog.Text;
                if (input != null) ((FrmInput)dialog).Input = input;
                FindButton(dialog, button).PerformClick();
            };
            timer.Start();
            // If the action opens no modal window, nothing is answered and title stays null.
            action();
            timer.Dispose();
            return title;
        }

        static Button FindButton(Control parent, string text)
        {
            // Searches depth-first through nested controls, dropping '&' mnemonic markers, so a
            // button shown as "&OK" matches "OK". It gives null when no button has the text.
            return parent.Controls.Cast<Control>().Select(c => c is Button b && b.Text.Replace("&", "") == text ? b : FindButton(c, text)).FirstOrDefault(b => b != null);
        }

        /// <summary>
        /// Puts back the install's settings, which the deployments and tests change.
        /// </summary>
        static void RestoreSettings(string supportFilePath)
        {
            PsCommonSettings.CurrentSupportFilePath = supportFilePath;
            // The three storage and share values are deleted rather than written back; false keeps
            // a value that is already missing from throwing.
            using (var key = PsCommonSettings.LanrelorCommonSettingsKey(true))
                foreach (string name in new[] { "SettingsStorageType", "SupportFileShareType", "SupportFileSharePath" })
                    key.DeleteValue(name, false);
        }

        static bool Written(string file, string text)
        {
            // Polls up to 100 times, 100 ms apart (about 10 s), because the file comes from
            // another process that may finish after the window has closed.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if (File.Exists(file) && File.ReadAllText(file).Contains(text))
                    return true;
            return false;
        }

        static string[] Configurations(Form form)
        {
            // Cast<string> throws if any item is not a string.
            return C<ComboBox>(form, "cbConfiguration").Items.Cast<string>().ToArray();
        }

        [Fact]
        public void ProgramOpensTheWindow()
        {
            // Mono's trace of the window's Load handler tells that the window opened
            var startInfo = new ProcessStartInfo("mono", "--trace=M:DeploySettingsTool.FrmDeploy:Form1_Load DeploySettingsTool.exe /q")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process program = Process.Start(startInfo))
            {
                bool opened = false;
                var reader = new Thread(() =>
                {
                    string line;
                    // Reads until the Form1_Load trace line or the end of output; opened is true
                    // only when the loop stopped at the trace line.
                    while ((line = program.StandardOutput.ReadLine()) != null && !line.Contains("ENTER: DeploySettingsTool.FrmDeploy:Form1_Load")) { }
                    opened = line != null;
                });
                reader.Start();
                // joined, not awaited: an await would move the remaining tests to another thread, where Mono's
                // WinForms posts (e.g. BackgroundWorker events) never arrive, as they go to the first control's thread
                reader.Join(60000);
                // Killed in every case; if the 60 s limit passed without the trace line, opened
                // stays false.
                program.Kill();
                Assert.True(opened);
            }
        }

        [Fact]
        public void ConfigurationsAreAddedSwitchedAndComeBackAfterSave()
        {
            string dir = NewFolder();
            using (var form = Start(dir))
            {
                // An empty folder starts with the single configuration Default.
                Assert.Equal(new[] { "Default" }, Configurations(form));
                // The name typed into FrmInput becomes a new configuration, which is then
                // selected, so the fields set below belong to Second.
                Answer(Click(form, "butAdd"), "OK", "Second");
                C<TextBox>(form, "tbFromPath").Text = dir;
                C<TextBox>(form, "tbDestPath").Text = "/second";
                C<ComboBox>(form, "cbOEM").SelectedIndex = 1;
                C<ComboBox>(form, "cbAutoCloseType").SelectedIndex = 2;
                C<CheckBox>(form, "cbSaveLogOnExit").Checked = true;
                C<ComboBox>(form, "cbConfiguration").SelectedItem = "Default";
                // Fields are kept per configuration, so switching back to Default shows its own
                // empty destination.
                Assert.Equal("", C<TextBox>(form, "tbDestPath").Text);
                C<TextBox>(form, "tbFromPath").Text = dir;
                Answer(Click(form, "bSave"), "OK");
            }

            // A new window on the same folder reads back what bSave wrote.
            using (var form = Start(dir))
            {
                Assert.Equal(new[] { "Default", "Second" }, Configurations(form));
                Assert.Equal("Default", C<ComboBox>(form, "cbConfiguration").Text);
                C<ComboBox>(form, "cbConfiguration").SelectedItem = "Second";
                Assert.Equal("/second", C<TextBox>(form, "tbDestPath").Text);
                // cbOEM index 1 is read back as the Xltek package of the selected configuration.
                Assert.Equal(PsOEMInfo.OEMPackage.Xltek, DeployParams.Instance.SelectedDeployConfig.SelectedOemPackage);
                Assert.Equal(1, C<ComboBox>(form, "cbOEM").SelectedIndex);
                Assert.Equal(2, C<ComboBox>(form, "cbAutoCloseType").SelectedIndex);
                Assert.True(C<CheckBox>(form, "cbSaveLogOnExit").Checked);
            }
        }

        [Fact]
        public void ConfigurationIsRenamedAndDeletedButNotTheLast()
        {
            string dir = NewFolder();
            using (var form = Start(dir))
            {
                C<TextBox>(form, "tbFromPath").Text = dir;
                Answer(Click(form, "butRename"), "OK", "Renamed");
                Assert.Equal(new[] { "Renamed" }, Configurations(form));
                // Deleting the only configuration is refused: the message is dismissed with OK and
                // the list is unchanged.
                Answer(Click(form, "butDelete"), "OK");
                Assert.Equal(new[] { "Renamed" }, Configurations(form));

                Answer(Click(form, "butAdd"), "OK", "Other");
                // With two configurations the delete asks for confirmation, answered Yes; Renamed
                // is selected again, with its from path back in the field.
                Answer(Click(form, "butDelete"), "Yes");
                Assert.Equal(new[] { "Renamed" }, Configurations(form));
                Assert.Equal(dir, C<TextBox>(form, "tbFromPath").Text);
            }
        }

        [Fact]
        public void BrowseDefaultAndCurrentFillTheFields()
        {
            // These are the machine's current settings that bDestCurrent should take over.
            PsCommonSettings.CurrentPrefStoreType = 1;
            PsCommonSettings.CurrentShareType = (int)PsCommonSettings.ShareTypes.Folder;
            PsCommonSettings.CurrentSharePath = "/share";
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "defs"));
            try
            {
                using (var form = Start(dir))
                {
                    // a from path below the program's folder is kept relative to it
                    C<TextBox>(form, "tbFromPath").Text = Path.Combine(dir, "defs");
                    Answer(Click(form, "bFromPathBrowse"), "OK");
                    Assert.Equal("defs", C<TextBox>(form, "tbFromPath").Text);

                    C<Button>(form, "bDestDefault").PerformClick();
                    Assert.Equal(PsCommonSettings.DefaultSupportFileDir, C<TextBox>(form, "tbDestPath").Text);
                    // Choosing the default destination also sets the preference source to index 2.
                    Assert.Equal(2, C<ComboBox>(form, "cbPrefSource").SelectedIndex);
                    // bDestCurrent asks first; "Take over" copies the current path, the store type
                    // 1 set above and the share settings.
                    Answer(Click(form, "bDestCurrent"), "Take over");
                    Assert.Equal(PsCommonSettings.CurrentSupportFilePath, C<TextBox>(form, "tbDestPath").Text);
                    Assert.Equal(1, C<ComboBox>(form, "cbPrefSource").SelectedIndex);
                    Assert.True(C<CheckBox>(form, "cbShare").Checked);
                    Assert.Equal("/share", C<TextBox>(form, "tbSharePath").Text);
                }
            }
            finally
            {
                // Passing the current path writes it back unchanged, so only the three deleted
                // values are reset.
                RestoreSettings(PsCommonSettings.CurrentSupportFilePath);
            }
        }

        [Fact]
        public void RunDeploysDefinitionsValuesAndOemWithTheLocatorStoppedAndClosesOnSuccess()
        {
            // from holds two definition files and one other file, and dest an older file; bw is
            // the BWAnalysis install that the Uninstall key below points to.
            string dir = NewFolder(), from = Path.Combine(dir, "from"), dest = Path.Combine(dir, "dest"), bw = Path.Combine(dir, "bw");
            string log = Path.Combine(dir, Environment.MachineName + ".log");
            foreach (string folder in new[] { from, dest, bw })
                Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(from, "LanrelorPreferences.xml"), "<Lanrelor/>");
            File.WriteAllText(Path.Combine(from, "Review.ini"), "[A]");
            File.WriteAllText(Path.Combine(from, "readme.txt"), "not a definition");
            File.WriteAllText(Path.Combine(dest, "Old.ini"), "[old]");
            File.WriteAllText(Path.Combine(bw, "BWAnalysis.ini"), "[Acquisition]\r\nAutoSave=0\r\n");
            // the extra program records the locator's state while the deployment runs
            File.WriteAllText(Path.Combine(dir, "Extra.bat"), "@echo off\r\ncat \"" + Locator + "\" > \"" + dir + "/locator.txt\"\r\n");
            const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\BWAnalysis";
            // This entry is how the deployment finds BWAnalysis and its ini in bw; it is deleted
            // in finally.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Uninstall))
            {
                key.SetValue("DisplayName", "BWAnalysis");
                key.SetValue("InstallLocation", bw);
            }
            string support = PsCommonSettings.CurrentSupportFilePath;
            try
            {
                // Two runs on the same folders, quiet first; each window closes itself, so none is
                // wrapped in using.
                foreach (bool quiet in new[] { true, false })
                {
                    var form = Start(dir);
                    form.QuietMode = quiet;
                    C<TextBox>(form, "tbFromPath").Text = from;
                    C<TextBox>(form, "tbDestPath").Text = dest;
                    C<ComboBox>(form, "cbPrefSource").SelectedIndex = 2;
                    C<CheckBox>(form, "cbShare").Checked = true;
                    C<TextBox>(form, "tbSharePath").Text = "/share";
                    C<TextBox>(form, "tbImagingFolder").Text = "/imaging";
                    C<ComboBox>(form, "cbOEM").SelectedIndex = 2;
                    C<TextBox>(form, "tbBatFile").Text = Path.Combine(dir, "Extra.bat");
                    C<ComboBox>(form, "cbAutoCloseType").SelectedIndex = 1;
                    C<CheckBox>(form, "cbSaveLogOnExit").Checked = true;
                    // A successful run opens no modal window, and with cbAutoCloseType at index 1
                    // the window disposes itself.
                    Assert.Null(Answer(Click(form, "bRun"), "OK"));
                    Assert.True(form.IsDisposed);
                    // the OEM's manual steps are told unless in quiet mode
                    Assert.Equal(quiet ? 0 : 1, File.ReadAllText(log).Split(new[] { "Inform OEM Manual Steps" }, StringSplitOptions.None).Length - 1);
                }

                // The dated copy of dest holds only Old.ini, while dest keeps Old.ini and gains
                // the two definition files; readme.txt is not deployed.
                Assert.Equal(new[] { "Old.ini" }, Directory.GetFiles(dest + DateTime.Now.ToString(".yyyyMMdd")).Select(Path.GetFileName));
                Assert.Equal(new[] { "LanrelorPreferences.xml", "Old.ini", "Review.ini" }, Directory.GetFiles(dest).Select(Path.GetFileName).OrderBy(f => f));
                // The run stores the destination and the chosen storage and share settings as the
                // machine's current ones.
                Assert.Equal(dest, PsCommonSettings.CurrentSupportFilePath);
                Assert.Equal(2, PsCommonSettings.CurrentPrefStoreType);
                Assert.Equal((int)PsCommonSettings.ShareTypes.Folder, PsCommonSettings.CurrentShareType);
                Assert.Equal("/share", PsCommonSettings.CurrentSharePath);
                var prefs = new PsPrefsFile();
                prefs.Load(Path.Combine(dest, "LanrelorPreferences.xml"));
                Assert.Equal("/imaging", prefs.GetPrefString(@"Insight\Settings", "LanrelorSourceImagingRootDir"));
                Assert.Contains("AutoSave=1", File.ReadAllText(Path.Combine(bw, "BWAnalysis.ini")));
                // locator.txt shows the locator was stopped while the extra program ran, and
                // ServiceActive shows it running again afterwards.
                Assert.Equal("Status=Stopped", File.ReadAllText(Path.Combine(dir, "locator.txt")).Trim());
                Assert.True(PsOEMAction.ServiceActive("PSLocatorService"));
                Assert.Contains("Done, 0 error(s)\r\nSuccess, closing", File.ReadAllText(log));
            }
            finally
            {
                RestoreSettings(support);
                Registry.LocalMachine.DeleteSubKeyTree(Uninstall);
            }
        }

        [Fact]
        public void RunRefusesAnInvalidFromPathAndStopsWhenTheLocatorWillNotStop()
        {
            string dir = NewFolder(), dest = NewFolder("dest");
            File.WriteAllText(Path.Combine(dir, "Review.ini"), "[A]");
            using (var form = Start(dir))
            {
                var log = C<TextBox>(form, "tbLog");
                // A missing from path is refused with a modal message before anything is logged.
                C<TextBox>(form, "tbFromPath").Text = Path.Combine(dir, "missing");
                Assert.NotNull(Answer(Click(form, "bRun"), "OK"));
                Assert.Equal("", log.Text);

                // a locator service that is not installed cannot be stopped; the retry is cancelled
                C<TextBox>(form, "tbFromPath").Text = dir;
                C<TextBox>(form, "tbDestPath").Text = dest;
                // With its entry moved away, the locator counts as not installed, so stopping it
                // fails; finally moves it back so later tests find the service.
                File.Move(Locator, Locator + ".off");
                try
                {
                    // Cancel on the retry prompt ends the run with one error and nothing copied to
                    // dest.
                    Assert.Equal("Failed To Stop Service", Answer(Click(form, "bRun"), "Cancel"));
                }
                finally
                {
                    File.Move(Locator + ".off", Locator);
                }
                Assert.Contains("ERROR: Service PSLocatorService cannot be", log.Text);
                Assert.Contains("Done, 1 error(s)", log.Text);
                Assert.Empty(Directory.GetFiles(dest));
            }
        }

        [Fact]
        public void LogIsSavedToTheMachineLogAndCleared()
        {
            string dir = NewFolder();
            using (var form = Start(dir))
            {
                // These are the form's own log methods; each error raises the count shown in the
                // title.
                form.Info("entry {0}", 1);
                form.Error("failure");
                Assert.EndsWith("1 Error(s)", form.Text);
                C<TabControl>(form, "tabControl1").SelectedIndex = 1;
                Click(form, "bSaveLog")();
                // Save writes the log to the machine-named file in the process folder; Clear
                // empties the log and drops the count from the title.
                Click(form, "bClearLog")();
                Assert.Equal("", C<TextBox>(form, "tbLog").Text);
                Assert.Equal("Lanrelor Settings Deployment", form.Text);
            }
            // Checked after the window is disposed: the entries keep their order and the ERROR:
            // prefix.
            Assert.Contains("entry 1\r\nERROR: failure\r\n", File.ReadAllText(Path.Combine(dir, Environment.MachineName + ".log")));
        }

        [Fact]
        public void SysInfoReportsAreWrittenByMsinfo32()
        {
            string dir = NewFolder(), report = Path.Combine(dir, Environment.MachineName);
            using (var form = Start(dir))
            {
                var sysInfo = C<ComboBox>(form, "cbSysInfo");
                // Choosing index 1 and then 2 starts the two reports, and the box ends back at
                // index 0.
                sysInfo.SelectedIndex = 1;
                sysInfo.SelectedIndex = 2;
                Assert.Equal(0, sysInfo.SelectedIndex);
            }
            // msinfo32 from stubs/WindowsPrograms writes the machine-named reports into the
            // process folder; Written waits for them.
            Assert.True(Written(report + ".txt", "System Name: " + Environment.MachineName));
            Assert.True(Written(report + ".nfo", "</MsInfo>"));
        }
    }
}
