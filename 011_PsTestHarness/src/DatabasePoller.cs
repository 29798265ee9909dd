/*
 * Repeatedly queries the study database for studies inside an expiry window and runs a detection
 * task for each new or edited one, up to a fixed number at a time. A study moves from _queue to
 * _inProgress when its task starts, and then to _success or _failure when the task returns. A
 * study already in _success or _failure is queued again only when its EndTime differs from the
 * stored copy. Finished tasks are handled synchronously inside SleepAndWaitAnyTask on the polling
 * thread, so every collection here is touched by that one thread.
 */
using PSDBHandlerLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace PsTestHarness
{
    class DatabasePoller
    {
        /// <summary>
        /// By default one processor is left free, with a floor of one task. For example, 8
        /// processors give 7 concurrent tasks. The constructor replaces this value when it is given
        /// a positive maxTasks.
        /// </summary>
        private readonly int _maxTasks = Math.Max(1, Environment.ProcessorCount - 1);
        private readonly TimeSpan _pollPeriod = new TimeSpan(0, 0, 60);
        /// <summary>
        /// Seven days. Studies that started before this span, measured back from the current poll,
        /// are dropped from the query and from memory.
        /// </summary>
        private readonly TimeSpan _expirationPeriod = new TimeSpan(7, 0, 0, 0); 

        /// <summary>
        /// When this stays empty, the query has no station clause, so studies from every station
        /// match.
        /// </summary>
        private readonly string[] _acquisitionStationsFilter = new string[] { };
        private List<Task<P14SzDtStudy>> _tasks = new List<Task<P14SzDtStudy>>();

        /// <summary>
        /// Each study maps to itself, so TryGetValue returns the stored instance, whose EndTime can
        /// then be compared with a freshly queried copy. Lookups use P14SzDtStudy's own equality.
        /// </summary>
        private readonly Dictionary<P14SzDtStudy, P14SzDtStudy> _inProgress = new Dictionary<P14SzDtStudy, P14SzDtStudy>();
        private readonly List<P14SzDtStudy> _queue = new List<P14SzDtStudy>();
        private readonly Dictionary<P14SzDtStudy, P14SzDtStudy> _success = new Dictionary<P14SzDtStudy, P14SzDtStudy>();
        private readonly Dictionary<P14SzDtStudy, P14SzDtStudy> _failure = new Dictionary<P14SzDtStudy, P14SzDtStudy>();

        /// <summary>
        /// The counts last logged by EmitSummary, so it can tell whether anything changed.
        /// </summary>
        private int _lastTaskCount;
        private int _lastQueueCount;
        private int _lastSuccessCount;
        private int _lastFailureCount;
        /// <summary>
        /// Read once and cached. Because of it, the expiry cutoff never reaches back past the
        /// moment this process started.
        /// </summary>
        private static readonly Lazy<DateTime> ProcessStart =
            new Lazy<DateTime>(() => {
                using (Process p = Process.GetCurrentProcess())
                {
                    return p.StartTime;
                }
            });

        private readonly PSDbTables _dbTables;
        private readonly int _queueWarnSize;
        private readonly string _additionalArguments;
        private DateTime _thisPollStart;

        /// <summary>
        /// The later of process start and seven days before the current poll. For example, with a
        /// poll on day 10 at noon and a start on day 5, the cutoff would be day 3 at noon, so the
        /// day 5 start is used instead.
        /// </summary>
        private DateTime _expiration
        {
            get
            {
                DateTime cutoff = _thisPollStart - _expirationPeriod;
                DateTime start = ProcessStart.Value;
                return (start > cutoff) ? start : cutoff;
            }
        }

        public DatabasePoller(PSDbTables dbTables, int maxTasks = 0, string additionalArguments = "", IEnumerable<string> acqStationsFilter = null)
        {
            _dbTables = dbTables;
            _maxTasks = maxTasks > 0 ? maxTasks : _maxTasks;
            // A queue longer than three times the task limit triggers a warning. For example, 7
            // tasks give a warning above 21 queued studies.
            _queueWarnSize = _maxTasks * 3;
            _additionalArguments = additionalArguments;

            if (acqStationsFilter != null)
            {
                _acquisitionStationsFilter = acqStationsFilter.ToArray();
            }
        }

        public void PollDatabase()
        {
            // The loop has no exit, so this method does not return normally and the handler is
            // subscribed once per call.
            SystemEvents.TimeChanged += SystemEvents_TimeChanged;
            Logger.Trc("The polling loop is beginning.");

            while (true) // Main polling loop
            {
                // Fixed once per pass, so the query filter, the pruning and the summary all use
                // the same cutoff.
                _thisPollStart = DateTime.Now;

                foreach (P14SzDtStudy study in QueryStudies(_dbTables))
                {
                    bool requeued = false;


                    // Studies that are already waiting or running are skipped, so re-querying them
                    // on each pass creates no duplicates.
                    if (!_queue.Contains(study) && 
                        !_inProgress.ContainsKey(study))
                    {
                        // determine if we've already considered this study and if so, decided whether to discard or requeue it.
                        if (_success.TryGetValue(study, out P14SzDtStudy succStudy))
                        {
                            if (study.EndTime == succStudy.EndTime)
                            {
                                continue; // skip it, we have already successfully detected this one
                            }

                            // EndTime has changed! The study database has been manually edited. Reprocess this study.
                            requeued = _success.Remove(succStudy);
                        } else if (_failure.TryGetValue(study, out P14SzDtStudy failStudy))
                        {
                            if (study.EndTime == failStudy.EndTime)
                            {
                                continue; // skip it, we have already tried and detection does not find something to be detected.
                            }

                            // EndTime has changed! The study database has been manually edited. Reprocess this study.
                            requeued = _failure.Remove(failStudy);
                        }

                        // New studies and edited studies are added at the back of the queue, and
                        // the start loop takes them from the front.
                        _queue.Add(study);

                        if (requeued)
                        {
                            Logger.Inf($"Requeued: {study}");
                        } else
                        {
                            Logger.Inf($"Queued  : {study}");
                        }
                    }
                }

                // StartTime is an OLE Automation date. Queued studies that started before the
                // cutoff are dropped before any task is started for them.
                int totalStudiesPruned = _queue.RemoveAll(s => _expiration > DateTime.FromOADate(s.StartTime));
                if (totalStudiesPruned > 0)
                {
                    Logger.Err($"{totalStudiesPruned} studies expired while waiting for detection!");
                }

                // Delete studies that are too old to emit warnings about
                List<P14SzDtStudy> successTooOld = _success.Where(s => _expiration > DateTime.FromOADate(s.Key.StartTime)).Select(s => s.Key).ToList();
                foreach (P14SzDtStudy olds in successTooOld)
                {
                    // This total combines the queue prunes with the dictionary prunes for the
                    // single debug line below.
                    if (_success.Remove(olds)) totalStudiesPruned++;
                    else Logger.Err($"Could not remove the study from the success list: {olds}");
                }
                List<P14SzDtStudy> failTooOld = _failure.Where(s => _expiration > DateTime.FromOADate(s.Key.StartTime)).Select(s => s.Key).ToList();
                foreach (P14SzDtStudy olds in failTooOld) 
                {
                    if (_failure.Remove(olds)) totalStudiesPruned++;
                    else Logger.Err($"Could not remove the study from the failure list: {olds}");
                }
                if (totalStudiesPruned > 0) Logger.Dbg($"{totalStudiesPruned} studies total were pruned from memory.");

                // Fills free task slots from the front of the queue. For example, with a limit of
                // 7, 5 tasks running and 4 queued, 2 tasks are started and 2 studies stay queued.
                while (_queue.Count > 0 && _tasks.Count < _maxTasks)
                {
                    P14SzDtStudy study = _queue.First();
                    _queue.RemoveAt(0);

                    Logger.Dbg($"Handling: {study}");
                    // Start is called here, so GetTask has to return a task that has not been
                    // started yet.
                    Task<P14SzDtStudy> task = study.GetTask(_additionalArguments);
                    task.Start();
                    _tasks.Add(task);
                    // The Contains checks in the query loop keep a study from being queued or
                    // started twice, so this Add finds no existing key.
                    _inProgress.Add(study, study);
                }

                EmitSummary();

                // Swallow scheduled tasks until polling interval expires
                SleepAndWaitAnyTask(ref _tasks, Convert.ToInt32(_pollPeriod.TotalMilliseconds), HandleTaskReturn);
            }
        }

        /// <summary>
        /// Runs the filter built by QueryString and wraps each returned row in a P14SzDtStudy,
        /// keeping the result order.
        /// </summary>
        private List<P14SzDtStudy> QueryStudies(IPSDbTables dbTables)
        {
            PSStudyList studies = dbTables.GetStudiesEx(QueryString, 0, -1, out int iErr);
            List<P14SzDtStudy> results = new List<P14SzDtStudy>();
            for (int i = 0; i < studies.Count; i++)
            {
                results.Add(new P14SzDtStudy(studies[i]));
            }
            return results;
        }

        /// <summary>
        /// Builds up to three parenthesised groups joined by " and ": allowed flag values, the date
        /// cutoff and the stations. Each group holds its own terms joined by " or ". An
        /// illustrative result: (Flags=0 or Flags=2) and (Date &gt; 45000.5) and (Station='A').
        /// </summary>
        private string QueryString
        {
            get
            {
                int count = Enum.GetValues(typeof(PSStudyFlags)).Length;
                // For example, with 3 enum members max is 7, so Range yields the candidates 0
                // through 6. Any candidate that contains the live or blacklisted flag is then
                // dropped.
                int max = (1 << count) - 1;

                // Build or'd list of flags
                IEnumerable<int> flags = Enumerable.Range(0, max).Cast<PSStudyFlags>()
                    .Where(f => !f.HasFlag(PSStudyFlags.sdyLive) && !f.HasFlag(PSStudyFlags.sdyBlacklisted))
                    .Cast<int>();
                StringBuilder sbFlags = new StringBuilder();
                foreach (int f in flags)
                {
                    sbFlags.Append($"Flags={f}{" or "}");
                }
                // Where the last " or " used to be
                sbFlags.Remove(sbFlags.Length - " or ".Length, " or ".Length);

                // Build or'd list of weekday filters
                StringBuilder sbWeekday = new StringBuilder();
                // Invariant culture keeps '.' as the decimal separator whatever the machine's
                // locale. This group is never empty.
                sbWeekday.Append($"Date > {_expiration.ToOADate().ToString(CultureInfo.InvariantCulture)}");

                // Build or'd list of station filters
                StringBuilder sbStation = new StringBuilder();
                foreach (string station in _acquisitionStationsFilter)
                {
                    // Single quotes are doubled, so a name such as Lab's becomes 'Lab''s' and
                    // stays one literal. A null name gives Station=''.
                    sbStation.Append("Station='" + station?.Replace("'", "''") + "' or ");
                }
                // Where the last " or " used to be
                if (sbStation.Length > 0)
                {
                    sbStation.Remove(sbStation.Length - " or ".Length, " or ".Length);
                }

                // Build joined filters
                StringBuilder sb = new StringBuilder();
                if (sbFlags.Length > 0)
                {
                    sb.Append("(" + sbFlags.ToString() + ") and ");
                }
                if (sbWeekday.Length > 0)
                {
                    sb.Append("(" + sbWeekday.ToString() + ") and ");
                }
                if (sbStation.Length > 0)
                {
                    sb.Append("(" + sbStation.ToString() + ") and ");
                }

                // Where the last " and " used to be
                if (sb.Length > 0)
                {
                    // Removes the trailing " and " left by whichever group was appended last.
                    sb.Remove(sb.Length - " and ".Length, " and ".Length);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Logs a line only when at least one count changed since the last call, so a steady state
        /// adds nothing to the log. The queue-size warning is checked only on those passes.
        /// </summary>
        void EmitSummary()
        {
            // Only log when count changes.
            bool anyChanges = false;
            StringBuilder sb = new StringBuilder("Handling ");
            sb.Append(FormatEmitCount(_tasks.Count, ref _lastTaskCount, ref anyChanges));
            sb.Append("; Queued ");
            sb.Append(FormatEmitCount(_queue.Count, ref _lastQueueCount, ref anyChanges));
            sb.Append("; Succeded ");
            sb.Append(FormatEmitCount(_success.Count, ref _lastSuccessCount, ref anyChanges));
            sb.Append("; Failed ");
            sb.Append(FormatEmitCount(_failure.Count, ref _lastFailureCount, ref anyChanges));
            sb.Append("; (Studies started earlier than ");
            sb.Append(_expiration);
            sb.Append(" ago have been pruned.)");

            if (anyChanges)
            {
                Logger.Inf($"{sb.ToString()}");

                if ((_queue.Count > _queueWarnSize))
                {
                    Logger.Wrn($"The queue is abnormally large.");
                }
            }
        }
        /// <summary>
        /// Returns the count with its signed change and records the new value. For example,
        /// previous 3 and current 5 give "5 (+2)", and previous 5 and current 2 give "2 (-3)". When
        /// the count is unchanged, neither previous nor changed is touched.
        /// </summary>
        static string FormatEmitCount(int current, ref int previous, ref bool changed)
        {
            if (current == previous)
            {
                return $"{current}";
            }
            string increment = $"{current} ({current - previous:+0;-#})";
            previous = current;
            changed = true; // Report that there is new information, to make it more likely (later in EmitSummary) to emit a line in the log
            return increment;
        }

        /// <summary>
        /// Spends the whole timeout waiting. Each finished task is removed from the list and passed
        /// to the callback on the calling thread. When no tasks remain, the method sleeps out the
        /// rest. A WaitAny timeout returns -1, and the elapsed time subtracted afterwards then ends
        /// the loop.
        /// </summary>
        public static void SleepAndWaitAnyTask<T>(ref List<Task<T>> tasks, 
                                                  int millisecondsTimeout,
                                                  Action<Task<T>> callback
            ) where T : class
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The stopwatch is restarted after each pass's time is subtracted, so time left falls
            // with real time. Example: 60000 ms with passes ending at 10 s and 25 s leaves 35000 ms.
            while (millisecondsTimeout > 0)
            {
                if (tasks.Count > 0)
                {
                    // Wait on any task finishing
                    Task[] tArray = tasks.ToArray();
                    // tArray was copied from tasks in the same order just above, so the returned
                    // index also picks the right element of tasks.
                    int i = Task.WaitAny(tArray, millisecondsTimeout);

                    if (i != -1)
                    {
                        // Remove the finished task and invoke the callback with its results object.
                        Task<T> finishedTask = tasks[i];
                        tasks.RemoveAt(i);
                        callback(finishedTask);
                    }
                }
                else
                {
                    Thread.Sleep(millisecondsTimeout);
                }
                millisecondsTimeout -= Convert.ToInt32(sw.ElapsedMilliseconds);
                sw.Restart();
            }
        }

        private void HandleTaskReturn(Task<P14SzDtStudy> finishedTask)
        {
            P14SzDtStudy study = finishedTask.Result;
            string word;
            // Any state other than Succeeded is counted as a failure.
            if (study.State == P14SzDtStudy.StudyState.Succeeded)
            {
                // A study that was queued again had its old entry removed before queueing, so this
                // Add finds no existing key.
                _success.Add(study, study);   // mark study as successfully detected indefinitely
                _inProgress.Remove(study);
                word = "Success";
            } else
            {
                _failure.Add(study, study); // mark study as failed indefinitely (may reprocess after detection updates)
                _inProgress.Remove(study);
                word = "Failure";
            }
            Logger.Inf($"{word} : {study}");

            // Task output is logged at Debug level, while error output is logged at Error level.
            if (study.StdOut.Length > 0)
            {
                Logger.Dbg(study.StdOut);
            }

            if (study.StdErr.Length > 0)
            {
                Logger.Err(study.StdErr);
            }
        }

        /// <summary>
        /// Only logs a warning. It changes neither the poll timing nor the expiry cutoff.
        /// </summary>
        static void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            Logger.Wrn("The system time has changed and may cause unexpected behavior. The system time is now " + System.DateTime.Now.ToString() + ".");
        }
    }
}
