/*
 * Exercises the imaging import, child process runners, logger, settings and version helpers
 * through their public calls, each fact building its own state in fresh temporary folders,
 * registry values or captured console streams. The import facts share one path: Series builds
 * patient metadata, Import writes a temporary volume and DICOM folder and hands both to
 * MvTempFilesToDatabase, and the asserts read the stored series back through
 * ListArchivedRawImaging and FileMgmt. Facts that change shared state (a message filter,
 * Console.Error, a machine registry key) put it back before asserting or in a finally block,
 * because the other facts run in the same process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net.Appender;
using Microsoft.Win32;
using SolsaTo;
using Xunit;
using static Tests.Dialogs;
using Codes = TorleVel.ExitCodes;

namespace Tests
{
    public class SolsaToTests
    {
        /// <summary>
        /// Returns a new empty folder under the system temp path; the GUID in N format makes each
        /// call's folder unique, so facts never see each other's files.
        /// </summary>
        static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SolsaToTests", Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Builds metadata for one DICOM MR series of the given patient; two calls with the same
        /// patientId describe the same series, which the duplicate and patient folder facts rely
        /// on.
        /// </summary>
        static PiwImageMetadata Series(string patientId = "P1")
        {
            var m = new PiwImageMetadata { FirstName = "Ann", LastName = "Lee", PatientID = patientId, Birthdate = "19900315",
                EegFileType = "DICOM (*.dcm)", SeriesDescr = "T1", DcmModality = "MR", SpacingMm = new[] { 1.0, 1.0, 1.0 } };
            // Called for its effect: BirthdateParsesByEegFileType shows the parsed date is kept on
            // the object, so each series starts with it already set from Birthdate.
            m.GetBirthdate(true);
            return m;
        }

        /// <summary>
        /// Imports a temporary NIfTI file and a DICOM folder of two (or nDcms) files into root as
        /// the imaging tools do.
        /// </summary>
        static bool Import(string root, PiwImageMetadata meta, bool deleteTempDcmDir, out string nii, out string tempDcmDir, int nDcms = 2)
        {
            // Every import gets its own temp folder holding the volume and the dcms subfolder,
            // which lets the cancel fact find the volume as the sibling of tempDcmDir.
            string temp = NewDir();
            File.WriteAllText(Path.Combine(temp, "t.nii.gz"), "nii");
            tempDcmDir = Directory.CreateDirectory(Path.Combine(temp, "dcms")).FullName;
            File.WriteAllText(Path.Combine(tempDcmDir, "1.dcm"), "a");
            File.WriteAllText(Path.Combine(tempDcmDir, "2.dcm"), "b");
            // Starts at 3 because two files are always written, so an nDcms of 2 or less gives two
            // files and 3000 gives 3000.
            for (int i = 3; i <= nDcms; i++)
                File.WriteAllText(Path.Combine(tempDcmDir, i + ".dcm"), "c");
            nii = "";
            string msg = "";
            // nii comes back as the stored volume's full path, which the facts use to locate the
            // new series folder.
            return MoveFilesForm.MvTempFilesToDatabase(Path.Combine(temp, "t.nii.gz"), tempDcmDir, root, ref nii, meta, ref msg, false, "", null, deleteTempDcmDir);
        }

        [Fact]
        public void ImportStoresNewSeriesThatListsBackTheSame()
        {
            string root = NewDir();
            var meta = Series();
            // Passing true asks for the temporary DICOM folder to be removed once it has been
            // copied, which the next assert checks.
            Assert.True(Import(root, meta, true, out string nii, out string tempDcmDir));

            Assert.False(Directory.Exists(tempDcmDir));
            // The DICOM copies sit beside the volume in a folder named by the id taken from the
            // volume's file name plus _dcms; two files were written, so two are expected.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Path.GetDirectoryName(nii), FileMgmt.IdFromNiiFname(nii) + "_dcms")).Length);
            var dict = new Dictionary<string, string>();
            // Single fails if the root holds anything but the one new series; dict is filled with
            // the folder of each listed metadata file.
            PiwImageMetadata listed = PiwImageMetadata.ListArchivedRawImaging(root, dict).Single();
            Assert.True(PiwImageMetadata.SameSeries(meta, listed));
            Assert.Equal(Path.GetFileName(nii), listed.NiiFname);
            // The key is the metadata file name and the value is its folder, which GetNiiFullFname
            // then uses to resolve the volume.
            Assert.Equal(Path.GetDirectoryName(nii), dict[listed.GetMetadataFname()]);
            Assert.Equal("nii", File.ReadAllText(listed.GetNiiFullFname(dict)));
            // DeleteSeries removes the whole series folder, not only the files in it.
            Assert.True(listed.DeleteSeries(Path.GetDirectoryName(nii)));
            Assert.False(Directory.Exists(Path.GetDirectoryName(nii)));
        }

        [Fact]
        public void ImportOverDuplicateOldStyleSeriesAnsweredOverwriteReplacesIt()
        {
            string root = NewDir();
            var old = Series();
            // Lays out an older series with only a volume and its metadata XML and no _dcms
            // folder, for the same patient and series as the import below.
            string oldDir = Directory.CreateDirectory(Path.Combine(root, "s1")).FullName;
            old.NiiFname = "s1.nii.gz";
            File.WriteAllText(Path.Combine(oldDir, "s1.nii.gz"), "old");
            FileMgmt.Object2Xml(old, Path.Combine(oldDir, "s1.xml"));

            // Answers Yes to the next message box; calling box afterwards is expected to give that
            // box's caption.
            Func<string> box = AnswerNextBox(DialogResult.Yes);
            Assert.True(Import(root, Series(), true, out string nii, out _));

            // The duplicate query was the box answered, and Yes removed the old folder while the
            // new volume was stored.
            Assert.Equal("Overwrite Series Query", box());
            Assert.False(Directory.Exists(oldDir));
            Assert.True(File.Exists(nii));
        }

        [Fact]
        public void ImportKeepingTempDicomsKeepsTheNewSeries()
        {
            // With false the temporary DICOM folder keeps both files, and the series is still
            // stored.
            Assert.True(Import(NewDir(), Series(), false, out string nii, out string tempDcmDir));
            Assert.True(File.Exists(nii));
            Assert.Equal(2, Directory.GetFiles(tempDcmDir).Length);
        }

        [Fact]
        public void ImportCancelledOrFailedLeavesNoSeriesAndKeepsTheTemporaryFiles()
        {
            // Cancel pressed while the DICOM files are copied, at the first message the shown
            // dialog's loop takes (a timer would wait for the progress messages to drain)
            string root = NewDir();
            var cancel = new CancelAtFirstMessage();
            Application.AddMessageFilter(cancel);
            // 3000 files keep the copy running long enough for the filter to press the button
            // while the dialog is up.
            bool moved = Import(root, Series(), true, out string nii, out string tempDcmDir, 3000);
            Application.RemoveMessageFilter(cancel);
            Assert.False(moved);
            // Cancelling leaves the root with no series folder, while the volume and every
            // temporary DICOM file stay where they were.
            Assert.Empty(Directory.GetDirectories(root));
            Assert.Equal("nii", File.ReadAllText(Path.Combine(Path.GetDirectoryName(tempDcmDir), "t.nii.gz")));
            Assert.Equal(3000, Directory.GetFiles(tempDcmDir).Length);

            // The temporary volume is missing, so moving it fails in the worker
            nii = "";
            string msg = "";
            // An empty DICOM folder path and a volume that does not exist; the returned message
            // must name the missing file.
            Assert.False(MoveFilesForm.MvTempFilesToDatabase(Path.Combine(root, "none.nii.gz"), "", root, ref nii, Series(), ref msg, false, "", null));
            Assert.Contains("none.nii.gz", msg);
            Assert.Empty(Directory.GetDirectories(root));
        }

        /// <summary>
        /// Message filter that presses the move dialog's button1 once, at the first message after
        /// the button can be selected.
        /// </summary>
        class CancelAtFirstMessage : IMessageFilter
        {
            /// <summary>
            /// Set after the first click so every later message passes untouched.
            /// </summary>
            bool done;

            public bool PreFilterMessage(ref Message m)
            {
                Form form = Application.OpenForms.OfType<MoveFilesForm>().FirstOrDefault();
                // PerformClick does nothing until the dialog shows
                if (!done && form != null && C<Button>(form, "button1").CanSelect)
                {
                    done = true;
                    Click(form, "button1")();
                }
                // Returning false lets every message reach its window, so the dialog keeps running
                // normally.
                return false;
            }
        }

        [Fact]
        public void ChildFillingStderrBeforeClosingStdoutCompletes()
        {
            // The shell writes 100000 bytes to stderr, each zero byte turned into e, before
            // writing ok to stdout, so a runner that read stdout to the end before draining stderr
            // would block on a full stderr pipe.
            string args = "-c \"head -c 100000 /dev/zero | tr -c e e >&2; echo ok\"";
            int exitCode = -1;
            // The result joins stdout with the length of stderr, so ok, a newline and 100000 show
            // that both streams were read whole.
            Task<string> bkgnd = Task.Run(() => RunExe.RunCmdBkgnd("/bin/sh", args, ref exitCode, out string err) + err.Length);
            Assert.True(bkgnd.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("ok\n100000", bkgnd.Result);
            Assert.Equal(0, exitCode);

            // Runs on another task under a timeout so a hang fails the fact instead of stalling
            // the whole run.
            Task foregnd = Task.Run(() => RunExe.RunCmdForegnd("/bin/sh", args, ref exitCode, out _));
            Assert.True(((IAsyncResult)foregnd).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)));
            // The foreground runner is expected to fault when there is stderr output, with a
            // message carrying the exit code and the start of the stderr text.
            Assert.Contains("exitCode=0 stdEr=eee", foregnd.Exception.InnerException.Message);
        }

        [Fact]
        public void RadixStringFillsToWidthAndNullTakesAnEmptyPlaceholder()
        {
            // 5 is 5 in base 36, padded on the left with zeros to 20 characters.
            Assert.Equal("00000000000000000005", 5.ToRadixString(36, 20));
            Assert.Equal("", ((object)null).OrPlaceHolder(""));
        }

        /// <summary>
        /// The logger of a process whose registry turns trace and file output off, in a domain of
        /// its own: two threads use it first at once, then settings that turn trace on and select
        /// features are adopted at once and saved.
        /// </summary>
        [Fact]
        public void LoggerFirstUsedOnTwoThreadsThenAdoptsAndSavesSettings()
        {
            PSLog.Core.Debug("This domain's logger is set up before the registry changes.");
            // The key is machine wide, so this fact needs rights to write under HKLM; before
            // records the value names already present so that only the added ones are deleted
            // afterwards.
            using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(PSLog.LOG_SETTINGS_ROOT_PATH + "PIW"))
            {
                string[] before = reg.GetValueNames();
                // Both outputs start off, so any trace appender seen later must come from the
                // adopted settings.
                reg.SetValue("LogToTrace", 0);
                reg.SetValue("LogToFile", 0);
                reg.Flush();
                // A fresh AppDomain gives PSLog new static state, so its first use happens under
                // these registry values; base folder and config file are this assembly's, so the
                // domain loads the same code and configuration.
                AppDomain domain = AppDomain.CreateDomain("PSLog", null, new AppDomainSetup
                {
                    ApplicationBase = Path.GetDirectoryName(typeof(SolsaToTests).Assembly.Location),
                    ConfigurationFile = typeof(SolsaToTests).Assembly.Location + ".config",
                });
                try
                {
                    domain.DoCallBack(LoggerInFreshDomain);
                    // Expected in order: the first and second use both got a logger, the settings
                    // were saved, a trace appender is attached, and the key holds INFO, the
                    // PIWcore mask, trace on as 1 and file output still off as 0.
                    Assert.Equal(new object[] { true, true, true, true, "INFO", (int)PSLog.Feature.PIWcore, 1, 0 }, (object[])domain.GetData("result"));
                }
                finally
                {
                    // Runs even when the callback or an assert fails, so the domain is dropped and
                    // the values this fact added are removed.
                    AppDomain.Unload(domain);
                    foreach (string name in reg.GetValueNames().Except(before))
                        reg.DeleteValue(name);
                    reg.Flush();
                }
            }
        }

        /// <summary>
        /// DoCallBack takes a delegate with no result, so the outcome goes back through the
        /// domain's data slot as an array of plain values.
        /// </summary>
        static void LoggerInFreshDomain()
        {
            log4net.ILog second = null;
            // The second thread waits until the first use has set LogFilePath and then reads Core
            // while that first use may still be finishing, so both threads meet the setup
            // together.
            var thread = new Thread(() => { while (PSLog.LogFilePath == null) Thread.SpinWait(10); second = PSLog.Core; });
            thread.Start();
            bool first = PSLog.Core != null;
            thread.Join();

            // Starts from the current settings so that only trace, level and feature mask differ
            // from what is stored.
            PSLog.Settings settings = PSLog.CurrentSettings;
            settings.bLogToTrace = true;
            settings.sLogLevelSelected = PSLog.LogLevel.Info;
            settings.nFtMask = (int)PSLog.Feature.PIWcore;
            // Expected to return true because the settings differ from the stored ones, and to
            // write them to the key read below.
            bool saved = PSLog.CurrentSettingSaveIfDifferent(settings, true);
            using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(PSLog.LOG_SETTINGS_ROOT_PATH + "PIW"))
            {
                AppDomain.CurrentDomain.SetData("result", new object[] { first, second != null, saved,
                    log4net.LogManager.GetRepository().GetAppenders().OfType<TraceAppender>().Any(),
                    reg.GetValue("SeverityLevelSelected"), reg.GetValue("SelectedFeatures"), reg.GetValue("LogToTrace"), reg.GetValue("LogToFile") });
            }
        }

        [Fact]
        public void BirthdateParsesByEegFileType()
        {
            // This file type reads month-day-year strings.
            var m = new PiwImageMetadata { EegFileType = "Neurovirtual(*.eeg)", Birthdate = "12-25-1990" };
            Assert.Equal(new DateTime(1990, 12, 25), m.GetBirthdate(true));
            // a layout tries every format; a listed type whose format fails keeps the last date
            m.EegFileType = "LanrelorLayout (*.lay)";
            m.Birthdate = "1990/03/15";
            Assert.Equal(new DateTime(1990, 3, 15), m.GetBirthdate(true));
            m.EegFileType = "XLTEK (*.erd)";
            m.Birthdate = "1990-03-16";
            // The dashed string does not match this type's format, so the date parsed for the
            // layout case comes back instead of the day written here.
            Assert.Equal(new DateTime(1990, 3, 15), m.GetBirthdate(true));
        }

        [Fact]
        public void PatientFolderIsFoundOnlyForTheSamePatient()
        {
            string root = NewDir();
            // Creates the patient folder under root from the series' patient data; the same
            // patient id must find it and another id must not.
            string dir = Series().CreatePatientPiwRootDir(root);
            Assert.Equal(dir, Series().FindPatientImagingRootDir(root));
            Assert.Null(Series("P2").FindPatientImagingRootDir(root));
        }

        [Fact]
        public void SettingsFirstRunDetectsGpuAndReloadKeepsStoredValues()
        {
            // Removing the stored file forces the first-run path, which writes a new file and sets
            // GPU use from the hardware check.
            File.Delete(Settings.permSettingsFullFname);
            Settings first = Settings.GetSettingsFromPermFile();
            Assert.True(File.Exists(Settings.permSettingsFullFname));
            Assert.Equal(Settings.PhysicalGpuFound(), first.UseGpuAcceleration);
            Assert.Equal(3.0, first.DefaultElecSpacingMm);

            first.StudyCreator = "Dr Lee";
            // A folder that does not exist; on reload it is replaced by the default temp folder,
            // and Global.tempDir follows it.
            first.ImagingTempDir = "/nonexistent/imaging-temp";
            first.SaveSettings();
            Settings reloaded = Settings.GetSettingsFromPermFile();
            Assert.Equal("Dr Lee", reloaded.StudyCreator);
            Assert.Equal(Global.defaultTempDir, reloaded.ImagingTempDir);
            Assert.Equal(Global.defaultTempDir, Global.tempDir);
        }

        [Fact]
        public void PacsSettingsOfOlderVersionAreUpgradedWithRotatedBackups()
        {
            string f = Fnames.pacsDevSettingsFullFname;
            // Settings stamped with an older version signature, so loading them must upgrade the
            // file and back it up.
            string old = "<?xml version=\"1.0\"?><SettingsPACS><VersionSignature>20200101</VersionSignature>" +
                "<PacsQueryRetrieveEnabled>true</PacsQueryRetrieveEnabled></SettingsPACS>";
            File.WriteAllText(f, old);
            // Five existing backups make the rotation reach its limit.
            for (int i = 1; i <= 5; i++)
                File.WriteAllText(f + ".bak." + i, "backup " + i);

            // Reading Instance loads and upgrades the file, and the stored flag survives the
            // upgrade.
            SettingsPacsDev settings = SettingsPacsDev.Instance;
            Assert.True(settings.PacsQueryRetrieveEnabled);
            Assert.Equal(SettingsPacsDev.CurrentVersionSignature, settings.VersionSignature);
            // The pre-upgrade file becomes backup 1 and the old backups 1 to 4 move to 2 to 5, so
            // the old backup 5 is dropped and no sixth appears.
            Assert.Equal(old, File.ReadAllText(f + ".bak.1"));
            Assert.Equal(new[] { "backup 1", "backup 2", "backup 3", "backup 4" }, Enumerable.Range(2, 4).Select(i => File.ReadAllText(f + ".bak." + i)));
            Assert.False(File.Exists(f + ".bak.6"));
            // The enabled flag can be read and written on the file directly, without Instance.
            Assert.True(SettingsPacsDev.GetPacsEnabledSettingFromFile(f));
            SettingsPacsDev.SetPacsEnabledSettingInFile(f, false);
            Assert.False(SettingsPacsDev.GetPacsEnabledSettingFromFile(f));
        }

        [Fact]
        public void NewerResultsVersionWarns()
        {
            string f = Path.GetTempFileName();
            // A results version far above this build, so the check must show a warning.
            File.WriteAllText(f, "v99.0.0.0");
            Func<string> box = AnswerNextBox(DialogResult.OK);
            VersionCheck.CheckPsEsiVersion(f, "Epilog");
            Assert.NotNull(box());
            Assert.Equal(new[] { 99, 0, 0, 0 }, VersionCheck.GetPsEsiVersion(f));
            // Neither a lower version nor the two-part 99.0 counts as newer.
            Assert.False(VersionCheck.PsVersionFromFuture("0.9.0.0"));
            Assert.False(VersionCheck.PsVersionFromFuture("99.0"));
            // Major version 4 in the text is taken as newer than MostAdvancedEsiVersion, and
            // parsing it does not fail.
            Assert.True(VersionCheck.EpilogMajorVersionFromFuture("Epilog v4.0.1", out bool fail, Global.MostAdvancedEsiVersion));
            Assert.False(fail);
        }

        [Fact]
        public void ExitCodesTranslateAndErrorsAreLoggedInSupportFolder()
        {
            // A request for documents counts as success, and a user abort keeps its own code.
            Assert.Equal(Codes.PiwExitCodes.Success, SolsaTo.ExitCodes.ExitCodeAndMsg(Codes.ImageBrowsing.DocsRequested, PSLog.Feature.PIWcore));
            Assert.Equal(Codes.PiwExitCodes.UserAbort, SolsaTo.ExitCodes.ExitCodeAndMsg(Codes.ImageBrowsing.UserAbort, PSLog.Feature.PIWcore));
            // stderr is swapped for a writer so the message can be read, and restored before any
            // assert can throw.
            TextWriter stderr = Console.Error;
            var err = new StringWriter();
            Console.SetError(err);
            // The detail t1 goes only to the log: stderr gets the bare message while the log line
            // ends with it.
            Codes.PiwExitCodes rc = SolsaTo.ExitCodes.ExitCodeAndMsg(Codes.ImageBrowsing.TestMriCoverageFailed, PSLog.Feature.ImageBrowser, "t1");
            Console.SetError(stderr);

            Assert.Equal(Codes.PiwExitCodes.Error, rc);
            Assert.Equal("MRI head coverage test failed.", err.ToString().Trim());
            // The log file lives in the Log folder of the support folder.
            Assert.Equal(Path.Combine(Fnames.SupportFolderPath, "Log", "PIW.log"), PSLog.LogFilePath);
            Assert.Contains("Exit: MRI head coverage test failed. t1", File.ReadAllText(PSLog.LogFilePath));
        }
    }
}
