/*
 * Tests the preference file store, the option-text constants and the single-instance guard. The
 * guard tests create their helpers on separate threads, because a mutex is owned by the thread
 * that takes it.
 */
using System;
using System.IO;
using System.Threading;
using JalveTia;
using Xunit;

namespace Tests
{
    public class JalveTiaTests
    {
        [Fact]
        public void PrefsFileRoundTripKeepsValuesAndCreatesKeys()
        {
            string path = Path.GetTempFileName();
            // Nested Key elements form the backslash path, so A\B names the inner key.
            File.WriteAllText(path, "<Lanrelor><Key name=\"A\"><Key name=\"B\"><Value name=\"n\">5</Value></Key></Key></Lanrelor>");
            var prefs = new PsPrefsFile();
            prefs.Load(path);
            Assert.Equal(5, prefs.GetPrefInt(@"A\B", "n", -1));
            // Setting a value under a missing path creates every key along it, here C and D.
            prefs.SetPrefString(@"A\C\D", "s", "text");
            prefs.SetPrefInt(@"A\B", "n", 6);
            prefs.SetPrefDouble(@"A\B", "d", 1.5);
            prefs.Save(path);

            // A fresh instance reads the saved file, so these checks cover what Save wrote rather
            // than what stayed in memory.
            var reread = new PsPrefsFile();
            reread.Load(path);
            Assert.Equal("text", reread.GetPrefString(@"A\C\D", "s"));
            Assert.Equal(6, reread.GetPrefInt(@"A\B", "n", -1));
            Assert.Equal(1.5, reread.GetPrefDouble(@"A\B", "d", 0));
            Assert.Equal("none", reread.GetPrefString(@"A\X", "s", "none"));
            // A value that does not parse as the requested type gives the default, as an absent
            // key does.
            Assert.Equal(-1, reread.GetPrefInt(@"A\C\D", "s", -1));
            File.Delete(path);
        }

        [Fact]
        public void ArgsCarryTheOptionTextNotTheFieldName()
        {
            Assert.Equal("DetectSeizures", PSArgs.DetectSz);
            Assert.Equal("Component", PSArgs.Components);
            Assert.Equal("FileFormat_", PSArgs.FileFormat);
            Assert.Equal("_StdOut", PSArgs.PipePostfixStdOut);
        }

        [Fact]
        public void SingleInstanceIsTakenOverAfterItsReleaseAndAfterItsOwnerEnded()
        {
            // The Guid keeps this name from clashing with other runs or tests.
            string name = "JalveTiaTests" + Guid.NewGuid();
            var first = new PsSingleInstanceHelper(name);
            Assert.True(first.IsFirstInstance());
            // After the release, a helper on another thread becomes the first instance.
            first.PrepareToRunNewInstance();
            Assert.True(OnItsOwnThread(() => new PsSingleInstanceHelper(name).IsFirstInstance()));
            // That thread ended still owning the mutex.
            Assert.True(OnItsOwnThread(() => new PsSingleInstanceHelper(name).IsFirstInstance()));
        }

        /// <summary>
        /// Runs the call on a new thread and waits for it. Join makes the result written by that
        /// thread visible here.
        /// </summary>
        static bool OnItsOwnThread(Func<bool> call)
        {
            bool result = false;
            var thread = new Thread(() => result = call());
            thread.Start();
            thread.Join();
            return result;
        }
    }
}
