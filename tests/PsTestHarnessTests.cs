/*
 * Tests the test harness two ways: as a separate process under mono, checking exit codes and
 * console output, and in process, through a DatabasePoller on a temp database file. Poller writes
 * the study records and opens the tables. Start runs the polling loop on a background thread.
 * WaitFor reads the rotating log until the expected Success, Failure, Queued or Requeued lines
 * appear, and each test aborts the thread in finally. Tests that touch the shared database path or
 * the exe's config restore them in finally.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using JalveTia;
using PSDBHandlerLib;
using PsTestHarness;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 011's jobs: the program started as a process, and its polling through DatabasePoller on a
    /// database file of the PSDBHandlerLib stand-in, running the PSCLI.exe stand-in.
    /// </summary>
    public class PsTestHarnessTests
    {
        /// <summary>
        /// The exe is looked for next to the assembly that holds DatabasePoller.
        /// </summary>
        static readonly string Exe = Path.Combine(Path.GetDirectoryName(typeof(DatabasePoller).Assembly.Location), "PsTestHarness.exe");

        static int Run(out string output, params string[] args)
        {
            // Output is read to the end before WaitForExit, so a full stdout pipe can't leave the
            // child blocked while the test waits for it to exit.
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(start))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>
        /// Date is an OLE Automation date. PhysicalDuration is in seconds, and changing it moves
        /// the study's end. Flags takes PSStudyFlags bits, such as sdyLive.
        /// </summary>
        static string Study(int id, string file, double date, int flags = 0, string station = "st-a", int seconds = 600)
        {
            return $"<Study><StudyID>{id}</StudyID><Filename>{file}</Filename><Date>{date}</Date><PhysicalDuration>{seconds}</PhysicalDuration>" +
                $"<Type>1</Type><Flags>{flags}</Flags><Station>{station}</Station></Study>";
        }

        static DatabasePoller Poller(string db, string studies, string arguments = "", string[] stations = null)
        {
            // Overwrites the file with only the given studies, so no other records can take part.
            File.WriteAllText(db, "<PSDatabase>" + studies + "</PSDatabase>");
            var tables = new PSDbTables();
            tables.Open(db);
            return new DatabasePoller(tables, 2, arguments, stations);
        }

        /// <summary>Runs the polling loop on a thread of its own, logging the detector's output too.</summary>
        static Thread Start(DatabasePoller poller, string culture = null)
        {
            // Debug level is set before the thread starts, so the detector output and the
            // per-study lines are written to the log.
            Logger.LogFileLevel = Logger.LogLevel.Debug;
            // A background thread doesn't keep the test process alive if Abort is never reached.
            var thread = new Thread(poller.PollDatabase) { IsBackground = true };
            if (culture != null)
                thread.CurrentCulture = new CultureInfo(culture);
            thread.Start();
            return thread;
        }

        /// <summary>The log, with the part the logger has moved to the _old file, once it matches all the patterns, or after 30 s.</summary>
        static string WaitFor(params string[] patterns)
        {
            for (int i = 0; ; i++)
            {
                string log = "";
                // The _old file is read first so lines keep their time order across a rotation.
                // The sharing flags let the logger keep writing, and rotate the file, while it is
                // open here. A log file that doesn't exist yet is skipped.
                foreach (string name in new[] { "PsTestHarness_old.log", "PsTestHarness.log" })
                    try
                    {
                        using (var s = new FileStream(Path.Combine(PsCommonSettings.LogDir, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                            log += new StreamReader(s).ReadToEnd();
                    }
                    catch (FileNotFoundException)
                    {
                    }
                // At most 300 rounds of 100 ms, about 30 seconds. After that the log is returned
                // unmatched, and the caller's assertion reports the failure.
                if (i == 300 || Array.TrueForAll(patterns, p => Regex.IsMatch(log, p)))
                    return log;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Matches one log line: the word, padding spaces, a colon, a numeric StudyId and then
        /// File= with the escaped path, all before the next newline.
        /// </summary>
        static string Line(string word, string file) => word + $" *: StudyId=\\d+; [^\\n]*File=\"{Regex.Escape(file)}\"";

        [Fact]
        public void HelpPrintsUsageAndExits0()
        {
            Assert.Equal(0, Run(out string output, "/Help"));
            Assert.Contains("SYNOPSIS", output);
        }

        [Fact]
        public void OnePollRunsDetectorOnFinishedStudiesAndSkipsLiveOne()
        {
            string db = Path.GetTempFileName(), ok = Path.GetTempFileName(), live = Path.GetTempFileName(), missing = ok + ".missing";
            double now = DateTime.Now.ToOADate();
            // Study 2 is marked live and study 3 names a file that doesn't exist; only studies 1
            // and 3 may reach the detector.
            Thread poll = Start(Poller(db, Study(1, ok, now) + Study(2, live, now, (int)PSStudyFlags.sdyLive) + Study(3, missing, now), "/perceptionthreshold=0.2"));
            try
            {
                string log = WaitFor(Line("Success", ok), Line("Failure", missing));
                Assert.Matches(Line("Success", ok), log);
                Assert.Contains($"Detecting seizures in \"{ok}\" (FileFormat_1), perception threshold 0.2, duration threshold 1.0.", log);
                Assert.Matches(Line("Failure", missing), log);
                Assert.Contains($"ERR: The source file \"{missing}\" does not exist.", log);
                Assert.DoesNotContain(live, log);
            }
            finally
            {
                poll.Abort();
            }
        }

        [Fact]
        public void StudyWhoseEndChangedIsRequeued()
        {
            string db = Path.GetTempFileName(), file = Path.GetTempFileName();
            double now = DateTime.Now.ToOADate();
            DatabasePoller poller = Poller(db, Study(1, file, now));
            // a poll a second instead of a minute
            typeof(DatabasePoller).GetField("_pollPeriod", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(poller, TimeSpan.FromSeconds(1));
            Thread poll = Start(poller);
            try
            {
                WaitFor(Line("Success", file));
                // The extra 1.5 s lets at least one more poll see the unchanged study, so a plain
                // repeat can be shown not to queue it.
                Thread.Sleep(1500);
                // Only PhysicalDuration changes, 600 to 900 seconds, so the study's end moves
                // while its ID and file stay the same.
                File.WriteAllText(db, "<PSDatabase>" + Study(1, file, now, seconds: 900) + "</PSDatabase>");
                string log = WaitFor(Line("Requeued", file), "(?s)" + Line("Success", file) + ".*" + Line("Success", file));
                // One Queued line, one Requeued line and two Success lines: the first run and the
                // run after the end changed.
                Assert.Single(Regex.Matches(log, Line("Queued", file)));
                Assert.Single(Regex.Matches(log, Line("Requeued", file)));
                Assert.Equal(2, Regex.Matches(log, Line("Success", file)).Count);
            }
            finally
            {
                poll.Abort();
            }
        }

        [Fact]
        public void StudyWhoseFilenameOnlyChangedCaseIsNotQueuedAgain()
        {
            string db = Path.GetTempFileName(), file = Path.GetTempFileName(), other = Path.GetTempFileName();
            double now = DateTime.Now.ToOADate();
            DatabasePoller poller = Poller(db, Study(1, file, now));
            typeof(DatabasePoller).GetField("_pollPeriod", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(poller, TimeSpan.FromSeconds(1));
            Thread poll = Start(poller);
            try
            {
                WaitFor(Line("Success", file));
                // the same study as before, and a new one whose success shows that the poll has seen both
                File.WriteAllText(db, "<PSDatabase>" + Study(1, file.ToUpperInvariant(), now) + Study(2, other, now) + "</PSDatabase>");
                string log = WaitFor(Line("Success", other));
                Assert.Matches(Line("Success", other), log);
                Assert.DoesNotMatch(Line("Queued", file.ToUpperInvariant()), log);
            }
            finally
            {
                poll.Abort();
            }
        }

        [Fact]
        public void PollUnderCommaDecimalCultureFindsStudies()
        {
            string db = Path.GetTempFileName(), file = Path.GetTempFileName();
            // The poll thread uses a culture whose decimal separator is a comma, while the
            // database still holds the date as it was written here.
            Thread poll = Start(Poller(db, Study(1, file, DateTime.Now.ToOADate())), "de-DE");
            try
            {
                Assert.Matches(Line("Success", file), WaitFor(Line("Success", file)));
            }
            finally
            {
                poll.Abort();
            }
        }

        [Fact]
        public void DetectorOutputLargerThanPipeBufferSucceeds()
        {
            // the detector repeats the threshold's text: 100,000 digits fill the pipe's 64 KiB
            string db = Path.GetTempFileName(), file = Path.GetTempFileName();
            // 100,000 zeros appended to the threshold; the two-second duration keeps the detector
            // run short.
            Thread poll = Start(Poller(db, Study(1, file, DateTime.Now.ToOADate(), seconds: 2), "/perceptionthreshold=0.2" + new string('0', 100000)));
            try
            {
                string log = WaitFor(Line("(Success|Failure)", file));
                Assert.Matches(Line("Success", file), log);
            }
            finally
            {
                poll.Abort();
            }
        }

        [Fact]
        public void SingleProcessorRunsStudiesByDefault()
        {
            // Runs the real program against the shared database path, so its content is saved here
            // and written back in finally.
            string db = PsCommonSettings.DBPath, content = File.ReadAllText(db), file = Path.GetTempFileName();
            // starts just after the harness does, so the first poll takes it
            File.WriteAllText(db, "<PSDatabase>" + Study(1, file, DateTime.Now.AddSeconds(5).ToOADate()) + "</PSDatabase>");
            // taskset -c 0 pins the harness to one CPU, so it runs with one processor and no /Jobs
            // argument.
            var start = new ProcessStartInfo("taskset", "-c 0 mono \"" + Exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(start))
            {
                try
                {
                    Assert.Matches(Line("Success", file), WaitFor(Line("Success", file)));
                }
                finally
                {
                    p.Kill();
                    File.WriteAllText(db, content);
                }
            }
        }

        [Fact]
        public void InvalidJobsOrThresholdExits1()
        {
            Assert.Equal(1, Run(out string output, "/Jobs=many"));
            Assert.Contains("FAT: Failed to parse the /Jobs argument", output);
            // the level spelled as the help text offers it is taken, so the threshold is what fails
            Assert.Equal(1, Run(out output, "/LogFileLevel=Information", "/PerceptionThreshold=high"));
            Assert.Contains("FAT: Failed to parse the /PerceptionThreshold argument", output);
            Assert.Equal(1, Run(out output, "/DurationThreshold=long"));
            Assert.Contains("FAT: Failed to parse the /DurationThreshold argument", output);
        }

        [Fact]
        public void StationFilterNarrowsQueryAndInvalidStationExits1()
        {
            string db = Path.GetTempFileName(), a = Path.GetTempFileName(), b = Path.GetTempFileName();
            double now = DateTime.Now.ToOADate();
            // Only st-a and st-c are polled; the st-b study must never appear in the log, not even
            // as skipped.
            Thread poll = Start(Poller(db, Study(1, a, now) + Study(2, b, now, station: "st-b"), stations: new[] { "st-a", "st-c" }));
            try
            {
                string log = WaitFor(Line("Success", a));
                Assert.Matches(Line("Success", a), log);
                Assert.DoesNotContain(b, log);
            }
            finally
            {
                poll.Abort();
            }

            string config = File.ReadAllText(Exe + ".config");
            // The replacement only happens if the config holds an empty AcquisitionStations value
            // exactly in this form. "st b" contains a space and is the only name reported as
            // invalid.
            File.WriteAllText(Exe + ".config", config.Replace("key=\"AcquisitionStations\" value=\"\"", "key=\"AcquisitionStations\" value=\"st-a, st b\""));
            try
            {
                Assert.Equal(1, Run(out string output));
                Assert.Contains("ERR: There are invalid station names in the AcquisitionStations setting: st b", output);
            }
            finally
            {
                File.WriteAllText(Exe + ".config", config);
            }
        }

        [Fact]
        public void MissingDatabaseFileExits1()
        {
            string db = PsCommonSettings.DBPath;
            // The database file is moved aside, not deleted, and moved back in finally so later
            // tests find it.
            File.Move(db, db + ".away");
            try
            {
                Assert.Equal(1, Run(out string output));
                Assert.Contains($"FAT: The following database file does not exist: \"{db}\"", output);
            }
            finally
            {
                File.Move(db + ".away", db);
            }
        }
    }
}
