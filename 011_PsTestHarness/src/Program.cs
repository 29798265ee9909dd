/*
 * Starts a console process that turns off console quick-edit, installs a Ctrl/close handler that
 * restores it and exits, reads switches from the command line, opens the database named in shared
 * settings, and hands the results to a DatabasePoller whose PollDatabase loop is expected to run
 * until the process is stopped. Help is answered before any database check, and the database must
 * exist and open before any other switch is parsed. Each failed step logs and returns exit code 1,
 * while help and the console handler exit with 0. The threshold switches are only validated; their
 * text is forwarded to the poller joined by spaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Configuration;
using PSDBHandlerLib;
using JalveTia;

namespace PsTestHarness
{
    class Program
    {
        /// <summary>
        /// Matches the native console handler signature: it receives the control code and returns
        /// whether the event was handled.
        /// </summary>
        private delegate bool HandlerRoutine(CtrlType sig);

        /// <summary>
        /// Static so that Handler, which the system calls outside Main, can reach it to restore the
        /// console mode.
        /// </summary>
        private static ConQuickEditDisable _conQuickEditDisable;

        /// <summary>
        /// Kept in a field for the life of the process, so the delegate that native code calls is
        /// never collected.
        /// </summary>
        private static readonly HandlerRoutine _handler = Handler;

        /// <summary>
        /// Passing true adds the handler to the process's list; nothing here ever removes it.
        /// </summary>
        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(HandlerRoutine handlerRoutine, bool add);

        static int Main(string[] args)
        {
            // Created before the handler is registered, so a Ctrl+C that arrives after
            // registration always finds a non-null instance to restore.
            _conQuickEditDisable = new ConQuickEditDisable();

            SetConsoleCtrlHandler(_handler, true);

            //Get the arguments to the program.
            List<string> arguments = new List<string>(args).ConvertAll(s => s.ToLower());

            Logger.Trc("Found " + arguments.Count() + " arguments.");

            // Handle the help argument.
            string helpArgument = arguments.FirstOrDefault(s => s.StartsWith("/" + PSArgs.Help, StringComparison.OrdinalIgnoreCase));
            // StartsWith matches any argument that begins with the help switch, so a longer word
            // with that prefix also shows help; being checked first, help works even when the
            // database file is missing.
            if (helpArgument != null)
            {
                Logger.Inf("The help text will be emitted");
                Logger.Inf(GetHelpText());
                return 0;
            }

            PSDbTables db = new PSDbTables();
            string dbPath = PsCommonSettings.DBPath;
            // The existence check comes before Open so that a missing file gets its own fatal
            // message instead of whatever exception Open would raise.
            if (File.Exists(dbPath) == false)
            {
                Logger.Fat("The following database file does not exist: \"" + dbPath + "\"");
                return 1;
            }

            Logger.Trc("The database file \"" + dbPath + "\" exists.");

            // Any exception from Open, whatever its type, becomes a fatal log line carrying its
            // message and exit code 1.
            try
            {
                db.Open(dbPath);
            }
            catch (Exception ex)
            {
                Logger.Fat("Failed opening the database \"" + dbPath + "\" because \"" + ex.Message + "\"");
                return 1;
            }
            Logger.Trc("The database file was opened successfully.");

            // Handle the maximum jobs argument.
            string maxJobsExtendedArgument = arguments.FirstOrDefault(s => s.StartsWith("/" + PSArgs.Jobs + "=", StringComparison.OrdinalIgnoreCase));
            // The + 2 skips the leading slash and the equals sign; for a four-letter switch name,
            // "/jobs=7" gives Substring(6), which is "7". Only the first matching argument is used
            // if the switch is repeated.
            string maxJobsArgument = maxJobsExtendedArgument?.Substring(PSArgs.Jobs.Length + 2);
            // Stays 0 when the switch is absent and is passed to the poller as 0 in that case.
            int maxJobs = 0;
            if (maxJobsArgument != null)
            {
                // TryParse fails on an empty value such as "/jobs=", on non-integer text and on
                // values beyond the int range; negative numbers are accepted.
                if (int.TryParse(maxJobsArgument, out maxJobs) == false)
                {
                    Logger.Fat("Failed to parse the /" + PSArgs.Jobs + " argument. Call with /Help for usage instructions.");
                    return 1;
                }
                Logger.Inf("Found maximum jobs argument: \"" + maxJobsExtendedArgument + "\".");
            }

            // Handle the log file level argument.
            string logFileLevelExtendedArgument = arguments.FirstOrDefault(s => s.StartsWith("/" + PSArgs.LogFileLevel + "=", StringComparison.OrdinalIgnoreCase));
            string logFileLevelArgument = logFileLevelExtendedArgument?.Substring(PSArgs.LogFileLevel.Length + 2);
            if (logFileLevelArgument != null)
            {
                Logger.LogLevel logFileLevel;
                try
                {
                    // Parsing ignores case, so "debug" matches Debug; Enum.Parse also accepts
                    // numeric text such as "2".
                    logFileLevel = (Logger.LogLevel)Enum.Parse(typeof(Logger.LogLevel), logFileLevelArgument, true);
                }
                catch (Exception ex) when (ex is ArgumentNullException || ex is ArgumentException || ex is OverflowException)
                {
                    Logger.Fat("Failed to parse the /" + PSArgs.LogFileLevel + " argument. Call  with /Help for usage instructions.");
                    return 1;
                }
                // Only the file log level changes; it applies to messages logged from here on, not
                // to the earlier trace lines.
                Logger.LogFileLevel = logFileLevel;
            }

            // Handle the perception threshold argument.
            string seizureDetExtendedArguments = "";
            // Each threshold is parsed only to prove it is a number; the parsed value is discarded
            // and the whole lowercased switch text is appended with a trailing space for the
            // poller.
            string percTresholdExtendedArgument = arguments.FirstOrDefault(s => s.StartsWith("/" + PSArgs.DtSzPerceptThresh + "=", StringComparison.OrdinalIgnoreCase));
            string percThresholdArgument = percTresholdExtendedArgument?.Substring(PSArgs.DtSzPerceptThresh.Length + 2);

            if (percThresholdArgument != null)
            {
                // double.TryParse uses the current culture, so the accepted decimal separator
                // depends on the machine's settings.
                if (double.TryParse(percThresholdArgument, out double percThreshold) == false)
                {
                    Logger.Fat("Failed to parse the /" + PSArgs.DtSzPerceptThresh + " argument. Call with /Help for usage instructions.");
                    return 1;
                }
                seizureDetExtendedArguments += percTresholdExtendedArgument + " ";
                Logger.Inf("Found perception threshold argument: \"" + percTresholdExtendedArgument + "\".");
            }

            // Handle the duration threshold argument.
            string durationTresholdExtendedArgument = arguments.FirstOrDefault(s => s.StartsWith("/" + PSArgs.DtSzDurThresh + "=", StringComparison.OrdinalIgnoreCase));
            string durationThresholdArgument = durationTresholdExtendedArgument?.Substring(PSArgs.DtSzDurThresh.Length + 2);

            if (durationThresholdArgument != null)
            {
                if (double.TryParse(durationThresholdArgument, out double durationThreshold) == false)
                {
                    Logger.Fat("Failed to parse the /" + PSArgs.DtSzDurThresh + " argument. Call with /Help for usage instructions.");
                    return 1;
                }
                seizureDetExtendedArguments += durationTresholdExtendedArgument + " ";
                Logger.Inf("Found duration threshold argument: \"" + durationTresholdExtendedArgument + "\".");
            }

            if (seizureDetExtendedArguments.Length > 0)
            {
                // Drops the final space; "/a=0.2 /b=8 " becomes "/a=0.2 /b=8". When neither switch
                // is given, the string stays empty.
                seizureDetExtendedArguments = seizureDetExtendedArguments.Remove(seizureDetExtendedArguments.Length - 1);
            }

            // Get the acquisition stations to filter on.
            string acqStations = ConfigurationManager.AppSettings["AcquisitionStations"];
            List<string> acquisitionStations = null;

            // A missing, empty or whitespace-only setting leaves the list null, which is what the
            // poller receives when no station filter applies.
            if (!string.IsNullOrWhiteSpace(acqStations))
            {
                // Split by comma and trim whitespace
                acquisitionStations = acqStations.Split(',').Select(s => s.Trim()).ToList();

                // Validate that each station name is a valid hostname
                var invalidStations = acquisitionStations.Where(s => Uri.CheckHostName(s) == UriHostNameType.Unknown);
                // The query is lazy and is evaluated twice, once by Any and again by Join when
                // building the message.
                if (invalidStations.Any())
                {
                    Logger.Err("There are invalid station names in the AcquisitionStations setting: " + string.Join(", ", invalidStations));
                    return 1;
                }

                // Log the acquisition stations being used for filtering
                Logger.Inf("PsTestHarness is configured to only process exams from the acquisition stations: " + string.Join(", ", acquisitionStations));
            }
            else
            {
                Logger.Dbg("PsTestHarness is not configured with AcquisitionStations.");
            }

            // Begin the database polling process.
            DatabasePoller poller = new DatabasePoller(db, maxJobs, seizureDetExtendedArguments, acquisitionStations);
            // Blocks on the polling loop, so the code after it runs only if the loop returns.
            poller.PollDatabase();

            // The poll database function should never return, based on the latest revision. 
            // If it does, then it's an error condition.
            Logger.Fat("The polling loop returned unexpectedly.");
            // Returning from the loop is treated as a failure, so the exit code is 1.
            return 1;
        }

        /// <summary>
        /// Called by the system on its own thread for every control event; each one restores
        /// quick-edit and ends the process with exit code 0.
        /// </summary>
        private static bool Handler(CtrlType sig)
        {
            if (_conQuickEditDisable != null) _conQuickEditDisable.Restore();

            // Environment.Exit ends the process here, so the line after it is never reached.
            Environment.Exit(0);
            return true;
        }

        /// <summary>
        /// The numeric values are the event codes Windows passes to the console handler; only the
        /// members listed here are named.
        /// </summary>
        enum CtrlType
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }

        /// <summary>
        /// Returned as a verbatim string so its line breaks and indentation come out exactly as
        /// written when the help text is logged.
        /// </summary>
        static private string GetHelpText()
        {
            return @"NAME
  PsTestHarness -- Poll a database and invoke the P14 seizure detector
  on any studies that finish.

SYNOPSIS
  PsTestHarness
    [/Jobs=<Count>]
    [/PerceptionThreshold=<double>]
    [/DurationThreshold=<double>]
    [/Help]

DESCRIPTION
  The Lanrelor Test Harness polls the Lanrelor database for studies. If
  the study ended at least 30 minutes ago but no more than 8 hours and
  30 minutes ago, then it will be added to a queue. Items in this
  queue will be processed by the P14 seizure detector (using
  PSCLI.exe).

  The following study states are defined in PSTestHarness:
    HANDLING: The study was submitted for P14 seizure detection.
    SUCCEEDED: The P14 seizure detector was successfully run on the
      study.
    FAILED: The P14 seizure detector failed when running on the study.
    ACTIVE: The P14 seizure detector is currently running on the
      study.
    PRESTARTUP: The study ended before PsTestHarness was started and
      will not be processed.
    EXPIRED: The study is too old and will not be processed.

  ARGUMENTS
    /Jobs=<Count>
      Specifies the maximum number of concurrent operations to run at
      any given time. It is recommended to not exceed the default
      value to avoid an unresponsive system.

      DEFAULT: The number of supported hardware threads minus one, at least one.
        (This allows for one thread to handle user interaction and
        other programs.)

      EXAMPLE: /Jobs=7
        Run the requested operation on 7 records at a time.

    /PerceptionThreshold=<double>
      The seizure detection perception threshold.
      
      DEFAULT: 0.1

      EXAMPLE: /PerceptionThreshold=0.2

    /DurationThreshold=<double>
      The seizure detection duration threshold.
      
      DEFAULT: 1.0

      EXAMPLE: /DurationThreshold=8

    /LogFileLevel=<Trace|Debug|Information|Warning|Error|Fatal>
      Sets the most verbose log level that will be written to the log
      file.

      DEFAULT: Information

      EXAMPLE: /LogFileLevel=Debug

    /Help
      Displays this help text and exits.

  ERROR HANDLING
    If an error is encountered while running the P14 seizure detector
    on a study then the error will be propagated to the PsTestHarness
    output. The PsTestHarness will not stop looking for new studies
    if a single study fails.

    If the PsTestHarness begins falling behind the workload, it will
    emit a warning message indicating that there may be studies that
    will not have the P14 seziure detector run on them.

  EXAMPLES
    PsTestHarness /PerceptionThreshold=0.2 /DurationThreshold=8
      When starting the P14 seizure detector on a new study, set the
      perception threshold to 0.2 and the duration threshold to 8.

";
        }
    }
}
