using System;
using System.Linq;
using System.Threading.Tasks;
using PSDBHandlerLib;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PsTestHarness
{
    /// <summary>
    /// One recorded study run through PSCLI. Two records are equal when filename (case ignored),
    /// study id and start time match.
    /// </summary>
    class P14SzDtStudy : IEquatable<P14SzDtStudy>
    {

        #region properties
        
        public enum StudyState
        {
            Unprocessed, Handling, Succeeded, Failed
        }

        public StudyState State;

        private string _additionalArgs;

        #region Record data

        public readonly string Filename;
        public readonly double StartTime;
        public readonly double EndTime;
        public readonly int StudyId;
        public readonly int FileType;
        private readonly TimeSpan _duration;

        #endregion //Record data

        public string StdErr { get; private set; } = "";
        public string StdOut { get; private set; } = "";

        #endregion //Properties

        #region member functions
        #region Formatting
        public override string ToString()
        {
            return $"StudyId={StudyId}; Start={DateTime.FromOADate(StartTime):yyyy-MM-dd HH:mm:ss}; File=\"{Filename}\"";
        }

        #endregion //Formatting

        #region Comparisons

        public bool Equals(P14SzDtStudy obj)
        {
            if (obj == null)
                return false;
            return Filename.Equals(obj.Filename, StringComparison.InvariantCultureIgnoreCase) && StudyId == obj.StudyId &&
                   StartTime == obj.StartTime;
        }

        public override bool Equals(Object obj) => Equals(obj as P14SzDtStudy);

        public override int GetHashCode()
        {
            var hash = 27;
            hash = (13 * hash) + StringComparer.InvariantCultureIgnoreCase.GetHashCode(Filename);
            hash = (13 * hash) + StudyId.GetHashCode();
            hash = (13 * hash) + StartTime.GetHashCode();
            return hash;
        }
        #endregion //Comparisons

        /// <summary>
        /// Builds a P14SzDtStudy record based on key attributes of a PSStudy record
        /// </summary>
        /// <param name="study"></param>
        public P14SzDtStudy(IPSStudy study)
        {
            Filename = study.Filename;
            StudyId = study.StudyID;
            StartTime = study.Date;
            _duration = TimeSpan.FromSeconds(study.PhysicalDuration);
            // EndTime is the start plus the physical duration, as an OLE Automation date. For
            // example, a start of 45000.5 plus 3600 seconds gives about 45000.5417.
            var end = DateTime.FromOADate(StartTime);
            end = end.Add(_duration);
            EndTime = end.ToOADate();
            FileType = study.Type;
        }

        /// <summary>
        /// Seeding from a new Guid gives each process its own sequence of simulated sleeps and
        /// outcomes.
        /// </summary>
        private static readonly Random Rng = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// Multiplier on the file duration to determine the timeout
        /// </summary>
        private const double TimeoutMultiplier = 3;
        /// <summary>
        /// Set to true for debugging only.  If this flag is false, the real PSCLI will be run against the file.
        /// If the flag is true, then a simulated run will be performed
        /// </summary>
        private readonly bool _debugUsingSleep;

        /// <summary>
        /// The task is returned unstarted, so the caller must start it. The arguments are kept on
        /// the instance and read when the task runs.
        /// </summary>
        public Task<P14SzDtStudy> GetTask(string additionalArgs)
        {
            _additionalArgs = additionalArgs;
            // ReSharper disable once InconsistentlySynchronizedField
            return new Task<P14SzDtStudy>(() =>
            {
                Handle();
                return this;
            });
        }

        /// <summary>
        /// Must runs within a task, because it just blocks while it waits for the out-of-process call to return
        /// </summary>
        private void Handle()
        {
            if (_debugUsingSleep)
            {
                // This sleeps for 0 to 59,999 ms.
                var sleepTime = Rng.Next() % 60000; //sleep up to a minute
                Thread.Sleep(sleepTime);
                // About one simulated run in five fails.
                State = Rng.Next() % 5 == 0 ? StudyState.Failed : StudyState.Succeeded;
                if (State == StudyState.Succeeded)
                {
                    StdOut = "This is a sample message from PSCLI.";
                    return;
                }
                StdOut = "This is a sample message from PSCLI.";
                StdErr = "This is a sample error from PSCLI.";
                return;
            }

            State = StudyState.Handling;
            // Run PSCLI.exe to do the actual run.
            var p = new Process();
            // PSCLI.exe is expected in the same folder as this program's executable (not the host
            // process, which under Mono is mono).
            var root = Path.GetDirectoryName(typeof(P14SzDtStudy).Assembly.Location);
            p.StartInfo.FileName = Path.Combine(root, "PSCLI.exe");
            // If the tool is missing, the run fails without starting a process.
            if (!File.Exists(p.StartInfo.FileName))
            {
                StdErr += $"Cannot handle record because PSCLI does not exist at: \"{p.StartInfo.FileName}\". " +
                          Environment.NewLine;
                State = StudyState.Failed;
                return;
            }

            var args = $"/{PSArgs.DetectSz}";
            // ReSharper disable once UseStringInterpolation
            args += " /" + PSArgs.SourceFile + "=\"" + Filename + "\"";
            args += $" /{PSArgs.FileType}=\"{PSArgs.FileFormat}{FileType}\"";
            p.StartInfo.Arguments = args;
            if (!string.IsNullOrEmpty(_additionalArgs))
                p.StartInfo.Arguments += " " + _additionalArgs;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardOutput = true;
            // Redirecting the tool's output and errors only works with shell execute turned off.
            p.StartInfo.UseShellExecute = false;
            // A 1-hour recording gives 3,600,000 × 3 = 10,800,000 ms. Recordings longer than about
            // 8.28 days go past Int32 here and make Convert throw. A zero duration means the wait
            // returns at once.
            var milliseconds = Convert.ToInt32(_duration.TotalMilliseconds * TimeoutMultiplier);
            p.Start();
            // Both streams are read while the tool runs, so it never blocks on a full pipe.
            var stdErr = p.StandardError.ReadToEndAsync();
            var stdOut = p.StandardOutput.ReadToEndAsync();
            var completed = p.WaitForExit(milliseconds);
            if (!completed)
            {
                try
                {
                    p.Kill();
                }
                catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is System.NotSupportedException || e is System.InvalidOperationException)
                {
                    //permission problems, process already ended, process not started.  Whatever, we will still wait in case it is still terminating.
                    StdErr += e.Message + Environment.NewLine;
                }

                // This gives the killed process one second to exit, so the message can say whether
                // it actually ended.
                if (p.WaitForExit(1000))
                    StdErr += "The process was terminated because it did not finish before the timeout of " +
                              Convert.ToInt32(_duration.TotalMinutes * TimeoutMultiplier) + " minutes." +
                              Environment.NewLine;
                else
                    StdErr += "The process timed out but could not be terminated." + Environment.NewLine;

                // Whatever the tool wrote before the timeout is still kept once its streams close
                // within a second, and the study is marked failed.
                if (Task.WaitAll(new Task[] { stdErr, stdOut }, 1000))
                {
                    StdErr += stdErr.Result;
                    StdOut += stdOut.Result;
                }
                State = StudyState.Failed;
                return;
            }

            StdErr += stdErr.Result;
            StdOut += stdOut.Result;
            //ignoring the possibility of lost data since the run completed
            State = p.ExitCode == 0 ? StudyState.Succeeded : StudyState.Failed;
        }
        #endregion //member functions

    }
}
