/*
 * Process-wide singleton logger that writes timestamped, level-tagged lines to the console and to
 * a file opened in append mode in PsCommonSettings.LogDir. The static helpers go through Instance
 * to InstLog, which checks a separate console threshold and file threshold, formats the line,
 * writes it under a shared lock and then calls LogTrim. Once the file reaches half of
 * m_MaxLogFileLength, it is moved to an "_old" file, which replaces any earlier one, and a fresh
 * file is opened. A failure to open the file is printed to the console and ends the process.
 */
using JalveTia;
using System;
using System.Diagnostics;
using System.IO;
using System.Security;

namespace PsTestHarness
{
    class Logger
    {
        /// <summary>
        /// Static and shared by InstLog, LogTrim and the finalizer. LogTrim takes it again while
        /// InstLog holds it, which Monitor allows on the same thread.
        /// </summary>
        static private readonly object _LoggerLock = new object();
        private StreamWriter m_LogFileSW;

        static private string m_LogFileExtension = ".log";
        private string LogFilePath { get { return m_LogFilePath.Value; } }
        /// <summary>
        /// Information is an alias with the same value as Infomation, so either name selects the
        /// same level.
        /// </summary>
        public enum LogLevel { Trace, Debug, Infomation, Warning, Error, Fatal, Information = Infomation };
        /// <summary>
        /// The first call to any static helper creates the instance, which opens the file and
        /// writes the opening line.
        /// </summary>
        private static readonly Lazy<Logger> instance = new Lazy<Logger>(() => new Logger());
        private static readonly long m_MaxLogFileLength = 1024 * 1024;
        public LogLevel m_LogLevel = LogLevel.Infomation;
        public LogLevel m_LogFileLevel = LogLevel.Infomation;
        /// <summary>
        /// The log is named after this program's executable (not the host process, which under Mono
        /// is mono) with ".vshost" taken out, so a hosted debug run writes to the same file.
        /// </summary>
        private Lazy<string> m_LogFilePath = new Lazy<string>(() => {
            using (Process p = Process.GetCurrentProcess())
            {
                string fileName = typeof(Logger).Assembly.Location;
                fileName = Path.GetFileNameWithoutExtension(fileName).Replace(".vshost", "");
                fileName += m_LogFileExtension;

                string dir = PsCommonSettings.LogDir;

                return Path.Combine(dir, fileName);
            }
        });

        public Logger()
        {
            try
            {
                // Opening with append set keeps the lines from earlier runs.
                m_LogFileSW = new StreamWriter(LogFilePath, true);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is ArgumentException || ex is ArgumentNullException || ex is DirectoryNotFoundException || ex is IOException || ex is PathTooLongException || ex is SecurityException)
            {
                m_LogFileSW = null;
                var Message = "Failed to open the log file " + LogFilePath + " because " + ex.Message + ".";
                Console.WriteLine(Message);
                // The process ends with exit code 1, so nothing runs with a missing log file.
                Environment.Exit(1);
            }
            // Every write reaches the file at once, so BaseStream.Length in LogTrim reflects
            // everything written so far.
            m_LogFileSW.AutoFlush = true;
            m_LogLevel = LogLevel.Infomation;
            m_LogFileLevel = LogLevel.Infomation;

            var openLogMessage = "Opening log. PID=" + Process.GetCurrentProcess().Id.ToString();
            InstLog(openLogMessage, LogLevel.Infomation);
        }

        /// <summary>
        /// The writer reference is cleared first, so the closing line reaches the console only.
        /// </summary>
        ~Logger()
        {
            lock (_LoggerLock)
            {
                m_LogFileSW = null;
            }

            var closeLogMessage = "Closing log. PID=" + Process.GetCurrentProcess().Id.ToString();
            // Under Mono the console's stream may be finalized first at exit; the message is then lost.
            try { InstLog(closeLogMessage, LogLevel.Infomation); } catch (NotSupportedException) { }
        }

        public static Logger Instance
        {
            get
            {
                return instance.Value;
            }
        }

        /// <summary>
        /// Maps each level to a three-letter tag. Any value outside the enum is tagged as an error.
        /// </summary>
        private string ToString(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Trace:
                    return "TRC";
                case LogLevel.Debug:
                    return "DBG";
                case LogLevel.Infomation:
                    return "INF";
                case LogLevel.Warning:
                    return "WRN";
                case LogLevel.Error:
                    return "ERR";
                case LogLevel.Fatal:
                    return "FAT";
                default:
                    return ToString(LogLevel.Error);
            }
        }

        /// <summary>
        /// Each target is checked against its own threshold. For example, with the file at
        /// Information and the console at Warning, a Debug message returns early, and a Warning
        /// message goes to both.
        /// </summary>
        private void InstLog(string Message, LogLevel Level)
        {
            // Only log if its level is at least the level set in properties.
            bool LogFile = Level >= m_LogFileLevel;
            bool LogCmdWin = Level >= m_LogLevel;

            if (!LogFile && !LogCmdWin)
            {
                return;
            }

            // Generate the loggable text
            string msg = String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}{3}",
                DateTime.Now, ToString(Level), Message,
                Message.EndsWith(Environment.NewLine) ? "" : Environment.NewLine);

            lock (_LoggerLock)
            {
                // Emit to console
                if(LogCmdWin)
                {
                    Console.Write(msg);
                }

                // Log to file
                if (LogFile && m_LogFileSW != null && m_LogFileSW.BaseStream.CanWrite)
                {
                    m_LogFileSW.Write(msg);
                }

                // If the log is getting too big, move it
                LogTrim();
            }
        }

        private void LogTrim()
        {
            lock (_LoggerLock)
            {
                // The trim threshold is half of 1048576, which is 524288 bytes.
                if (m_LogFileSW == null || ((m_LogFileSW.BaseStream.Length < m_MaxLogFileLength / 2)))
                {
                    return;
                }

                // Close the log file
                m_LogFileSW.Close();
                m_LogFileSW.Dispose();
                m_LogFileSW = null;

                // Copy the current log file, renaming it "_old".
                string LogOldFile = LogFilePath.Replace(m_LogFileExtension, "_old" + m_LogFileExtension);
                if (File.Exists(LogOldFile))
                {
                    // File.Move throws when the destination already exists, so any earlier old
                    // file is deleted first.
                    File.Delete(LogOldFile);
                }
                File.Move(LogFilePath, LogOldFile);

                // Open a new log file
                try
                {
                    m_LogFileSW = new StreamWriter(LogFilePath, true);
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is ArgumentException || ex is ArgumentNullException || ex is DirectoryNotFoundException || ex is IOException || ex is PathTooLongException || ex is SecurityException)
                {
                    m_LogFileSW = null;
                    var Message = "Failed to reopen the log file " + LogFilePath + " because " + ex.Message + ".";
                    Console.WriteLine(Message);
                    Environment.Exit(1);
                }
                m_LogFileSW.AutoFlush = true;
            }
        }

        /// <summary>
        /// Sets only the file threshold. The console threshold is the public field m_LogLevel.
        /// </summary>
        static public LogLevel LogFileLevel { get { return Instance.m_LogFileLevel; }
            set { Instance.m_LogFileLevel = value; } }

        /// <summary>
        /// Messages logged without a level are written at Debug.
        /// </summary>
        public static void Log(string msg, LogLevel level = LogLevel.Debug)
        {
            Instance.InstLog(msg, level);
        }

        public static void Trc(string msg)
        {
            Log(msg, LogLevel.Trace);
        }

        public static void Dbg(string msg)
        {
            Log(msg, LogLevel.Debug);
        }

        public static void Inf(string msg)
        {
            Log(msg, LogLevel.Infomation);
        }

        public static void Wrn(string msg)
        {
            Log(msg, LogLevel.Warning);
        }

        public static void Err(string msg)
        {
            Log(msg, LogLevel.Error);
        }

        public static void Fat(string msg)
        {
            Log(msg, LogLevel.Fatal);
        }
    }
}
