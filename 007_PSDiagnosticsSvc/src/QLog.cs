/*
 * Appends timestamped, severity-coded lines to the text file at FilePath. Each call opens the
 * file, writes and closes it again, so the file is not held open between calls. One lock
 * serializes all writes, so lines from concurrent threads don't interleave. I/O errors go to Trace
 * output instead of reaching the caller, and with Enabled false every entry point does nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;


namespace PSDiagnosticsSvc
{
    internal static class QLog
    {
        public enum Severity { INFO, WARN, ERROR };
        private const string LOG_LINE_PREFIX_INFO = "I";
        private const string LOG_LINE_PREFIX_WARNING = "W";
        private const string LOG_LINE_PREFIX_ERROR = "E";
        private const string LOG_LINE_PREFIX_CONTINUE = " ";
        /// <summary>
        /// Indexed by the Severity value, so this order must stay INFO, WARN, ERROR.
        /// </summary>
        static string[] saSeverityPrefix = new string[] { LOG_LINE_PREFIX_INFO, LOG_LINE_PREFIX_WARNING, LOG_LINE_PREFIX_ERROR };
        private static readonly object _lockStream = new object();
        public static bool Enabled = true;

        /// <summary>
        /// Log file path.
        /// </summary>
        public static string FilePath;

        public static void Log(Severity enSeverity, string msg)
        {
            LogWithPrefix(saSeverityPrefix[(int)enSeverity], msg);
        }

        public static void Info(string msg)
        {
            LogWithPrefix(saSeverityPrefix[(int)Severity.INFO], msg);
        }

        public static void Warn(string msg)
        {
            LogWithPrefix(saSeverityPrefix[(int)Severity.WARN], msg);
        }

        public static void Error(string msg)
        {
            LogWithPrefix(saSeverityPrefix[(int)Severity.ERROR], msg);
        }

        /// <summary>
        /// Writes an empty line that separates runs in the file.
        /// </summary>
        public static void Break()
        {
            if (Enabled == false) return;
            lock (_lockStream)
            {
                try
                {
                    using (StreamWriter sw = NewStreamWriter())
                    {
                        sw.WriteLine("");
                    }
                    return;
                }
                catch (Exception ex)
                {
                    string sMethodPath = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
                    Trace.WriteLine($"{sMethodPath} caught {ex.GetType().Name} exception: {ex}");
                }
            }
        }

        static void LogWithPrefix(string prefix, string msg)
        {
            if (Enabled == false) return;
            // The lock covers both open and write, so two threads never append to the file at
            // once.
            lock (_lockStream)
            {
                try
                {
                    using (StreamWriter sw = NewStreamWriter())
                    {
                        LogLine(sw, prefix, msg);
                    }
                    return;
                }
                catch (Exception ex)
                {
                    string sMethodPath = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
                    Trace.WriteLine($"{sMethodPath} caught {ex.GetType().Name} exception: {ex}");
                }
            }
        }

        /// <summary>
        /// Returns a stream writer that appends to the given path, or to FilePath if no path is given.
        /// </summary>
        static StreamWriter NewStreamWriter(string sLogFilePath = null)
        {
            if (Enabled == false) return null;
            if (string.IsNullOrEmpty(sLogFilePath)) { sLogFilePath = FilePath; }

            return new StreamWriter(sLogFilePath, true);
        }

        static void LogLine(StreamWriter sw, string code, string msg)
        {
            if (Enabled == false || sw == null) return;
            string prefix = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (string line in msg.Replace("\r\n", "\n").Split('\n'))
            {
                sw.WriteLine("[{0}] {1} {2}", prefix, code, line);
                code = LOG_LINE_PREFIX_CONTINUE;
            }
        }
    }
}
