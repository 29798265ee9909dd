using System;
using System.Diagnostics;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Core;
using Microsoft.Win32;

namespace JalveTia
{
    /// <summary>
    /// Process-wide logger set up once from HKLM settings, with one logger for each Feature.
    /// </summary>
    public sealed class PSLog
    {
        private static volatile PSLog m_instance = null;
        public static PSLog Instance
        {
            get
            {
                if (m_instance == null)
                {
                    // Double-checked lock, so only one thread builds and initialises the instance;
                    // it is published only once set up, so no other thread sees it half made.
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                        {
                            PSLog instance = new PSLog();
                            instance.InitSettings();
                            // bInited is set only after InitSettings, so the LogName setter stays
                            // open until setup finishes.
                            instance.bInited = true;
                            m_instance = instance;
                        }
                    }
                }
                return m_instance;
            }
        }

        // Set the application log name
        public static string LogName
        {
            get
            {
                return sLogName;
            }
            set
            {
                // LogName chooses both the registry key and the log file name, so it must be set
                // before the first access to Instance.
                if (m_instance != null && m_instance.bInited)
                {
                    throw new System.ApplicationException("Too late to set log name");
                }
                sLogName = value;
            }
        }

        // Use one of these log instances to report events
        public static ILog Core { get { return Instance._Core; } }
        public static ILog Database { get { return Instance._Database; } }
        public static ILog Control { get { return Instance._Control; } }

        public static ILog GetLog(Feature feature)
        {
            switch (feature)
            {
                case Feature.Database:
                    return Database;
                case Feature.Control:
                    return Control;
                default:
                    return Core;
            }
        }

        public static void SetLevel(string loggerName, string levelName)
        {
	        Logger logger = (Logger)LogManager.GetLogger(loggerName).Logger;
	        // LevelMap returns null for an unknown name, which leaves the logger inheriting its
	        // level from its parent.
	        logger.Level = logger.Hierarchy.LevelMap[levelName];
        }
        // Feature flags
        public enum Feature
        {
            /// <summary>
            /// The values are bit flags so that they can be tested against the SelectedFeatures
            /// mask.
            /// </summary>
            Core = 0x1,
            Database = 0x2,
            Control = 0x4
        }

        private PSLog() {  }  // private constructor to prevent callers from creating instances

        static object syncRoot = new System.Object();


        static string sLogName = "Lanrelor";
        
        PSLog.Settings settings = new PSLog.Settings();
        
        bool bInited = false;
        ILog _Core = null;
        ILog _Database = null;
        ILog _Control = null;

        const string LOG_PATTERN = "%d{yyyy-MM-dd HH:mm:ss.fff} %P{PID}:%t %-5p %logger{1} %m%n";

        // for each log type you're logging, store these values in the registry
        class Settings
        {
            internal int nFtMask;
            internal bool bAddPCName;
            internal bool bAddProcID;
            internal string sFileName = "";
            internal int nMaxFileSize = 1000000;
            internal string sSeverityAll = "ERROR";
            internal string sSeveritySelected = "DEBUG";
            internal bool bLogToFile = true;
            internal bool bLogToTrace = true;
        }

        void ReportError(Exception ex)
        {
            // Alert user that logging is not working
            try
            {
                // Writes to a fixed path and overwrites any earlier error; a failure here is
                // silently dropped.
                using (StreamWriter writer = new StreamWriter(@"C:\PSLogError.txt"))
                {
                    writer.WriteLine(ex.Message);
                }
            }
            catch (Exception) { }
        }

        bool GetRegValue<T>(RegistryKey reg, string name, ref T val)
        {
            object regValue = reg.GetValue(name);
            if (regValue == null)
                return false;
            // Throws InvalidCastException when the registry type differs from T; the caller's
            // catch then skips the remaining reads.
            val = (T)regValue;
            return true;
        }

        bool GetRegValueSeverity(RegistryKey reg, string name, ref string val)
        {
            object regValue = reg.GetValue(name);
            if (regValue == null)
                return false;

            if (regValue is string)
            {
                val = (string)regValue;
                return true;
            }

            if (regValue is int)
            {
                switch ((int)regValue)
                {
                    // An integer severity is mapped here: 3 and 4 both become INFO, and any other
                    // value, including a negative one, becomes ALL.
                    case 0:     val = "FATAL";  break;
                    case 1:     val = "ERROR";  break;
                    case 2:     val = "WARN";   break;
                    case 3: 
                    case 4:     val = "INFO";   break;
                    case 5:     val = "DEBUG";  break;
                    default:    val = "ALL";    break;
                }
                return true;
            }

            return false;
        }

        bool GetRegValue(RegistryKey reg, string name, ref bool val)
        {
            object regValue = reg.GetValue(name);
            if (regValue == null)
                return false;
            // The flag must be stored as a DWORD; any value other than zero counts as true.
            val = ((int)regValue != 0);
            return true;
        }

        const string SUPPORT_FILE_PATH_VAR = "%SupportFilePath%";

        void LoadSettings()
        {
            try
            {
                // This key is opened as named, without the Wow6432Node adjustment used in
                // PsCommonSettings.
                RegistryKey logKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lanrelor\Logging\" + LogName);

                // assume a default output path?
                string path = logKey == null ? null : logKey.GetValue("Path") as string;
                if (string.IsNullOrEmpty(path))
                    path = @"%SupportFilePath%\Log";
                // If the common key or its SupportFilePath value is missing, this step throws; the
                // catch then leaves sFileName empty.
                if (path.StartsWith(SUPPORT_FILE_PATH_VAR))
                {
                    RegistryKey commonKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lanrelor\Common\Settings");
                    string spath = commonKey.GetValue("SupportFilePath") as string;
                    path = path.Replace(SUPPORT_FILE_PATH_VAR, spath);
                }

                if (logKey != null)
                {
                    // if the software writing the log has admin privileges, these settings can be set in the registry 
                    // otherwise, just uses the default settings
                    GetRegValue<int>(logKey, "MaxFileSize", ref settings.nMaxFileSize);
                    // Values that are absent leave the defaults in Settings unchanged.
                    GetRegValueSeverity(logKey, "SeverityLevelAll", ref settings.sSeverityAll);		    // Levels for non-selected features
                    GetRegValueSeverity(logKey, "SeverityLevelSelected", ref settings.sSeveritySelected);  // Levels for selected features
                    // Example: a mask of 3 selects Core and Database, so Control is filtered at
                    // sSeverityAll.
                    GetRegValue<int>(logKey, "SelectedFeatures", ref settings.nFtMask);               // Feature flags
                    GetRegValue(logKey, "LogToFile", ref settings.bLogToFile);						// Log to file flag
                    GetRegValue(logKey, "LogToTrace", ref settings.bLogToTrace);						// Log to trace flag
                    GetRegValue(logKey, "AddPCName", ref settings.bAddPCName);  // Store the PC name with the log file name
                    GetRegValue(logKey, "AddProcID", ref settings.bAddProcID);  // Store the process id with the log file name
                }

                string baseName = LogName;
                if (settings.bAddPCName) baseName += "." + Environment.MachineName;
                // Example: LogName "Lanrelor" on machine WS1 with process 1234 gives
                // "Lanrelor.WS1.1234.log".
                if (settings.bAddProcID) baseName += String.Format(".{0}", Process.GetCurrentProcess().Id);
                settings.sFileName = Path.Combine(path, baseName + ".log");

            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        void InitSettings()
        {
            LoadSettings();

            // Set the global properties
            log4net.GlobalContext.Properties["PID"] = Process.GetCurrentProcess().Id;

            // The name gives %t readable text instead of a bare thread id.
            if (System.Threading.Thread.CurrentThread.Name == null)
                System.Threading.Thread.CurrentThread.Name = "MainThread";

            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = LOG_PATTERN;
            patternLayout.ActivateOptions();

            // Set log4net output strategy: OutputDebugString and Rolling file
            Hierarchy log4Net = (Hierarchy)LogManager.GetRepository();

            if (settings.bLogToTrace)
            {
                // Configure the OutputDebugString appender 
                TraceAppender traceAppender = new TraceAppender();
                traceAppender.Layout = patternLayout;
                traceAppender.ActivateOptions();
                log4Net.Root.AddAppender(traceAppender);
            }

            if (settings.bLogToFile)
            {
                // Configure the RollingFileAppender
                RollingFileAppender rollingFileAppender = new RollingFileAppender();
                rollingFileAppender.Layout = patternLayout;

                rollingFileAppender.AppendToFile = true;                // true to append, otherwise overwrites existing log at launch

                rollingFileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
                // With the default size of 1000000 bytes, this keeps up to five files, about 5 MB
                // in total.
                rollingFileAppender.MaxSizeRollBackups = 4;             // max of 4 backup log files
                rollingFileAppender.MaximumFileSize = settings.nMaxFileSize.ToString();
                rollingFileAppender.StaticLogFileName = true;           // Disable renaming on initialization

                rollingFileAppender.File = settings.sFileName;          // The actual path/filename of the log file
                rollingFileAppender.ActivateOptions();

                log4Net.Root.AddAppender(rollingFileAppender);
            }

            // The root lets every event through, so all filtering happens in the feature loggers
            // set in InitFeature.
            log4Net.Root.Level = Level.All;  // Process all log events sent to each appender
            log4Net.Configured = true;

            // Init up to three logs for different features
            _Core = InitFeature(Feature.Core);
            _Database = InitFeature(Feature.Database);
            _Control = InitFeature(Feature.Control);
        }

        // filter out unwanted levels for this specific feature
        ILog InitFeature(Feature feature)
        {
            // The logger name is LogName plus the flag value, for example "Lanrelor.4" for
            // Control.
            ILog log = LogManager.GetLogger(LogName + "." + ((int)feature).ToString());
            Logger logger = (Logger)log.Logger;

            // A severity name that LevelMap does not know yields null, and the logger then
            // inherits the root level All.
            if ((settings.nFtMask & (int)feature) == 0)
            {
                // this feature is not selected
                logger.Level = logger.Hierarchy.LevelMap[settings.sSeverityAll];
            }
            else
            {
                // this feature is selected
                logger.Level = logger.Hierarchy.LevelMap[settings.sSeveritySelected];
            }

            return log;
        }

    }
}
