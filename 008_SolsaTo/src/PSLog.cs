using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;

using log4net;
using log4net.Core;
using log4net.Layout;
using log4net.Appender;



using ILog = log4net.ILog;

    using Microsoft.Win32;

namespace SolsaTo
{
    /// <summary>
    /// Process-wide logging front end: one lazily built instance reads settings from the registry
    /// under LOG_SETTINGS_ROOT_PATH plus LogName, attaches trace and rolling-file appenders to the
    /// log4net root, and hands out one ILog per Feature.
    /// </summary>
    public
sealed
class PSLog
{
    // This static and its syncRoot will be used to
    // implement singleton for this class.
    private static Object syncRoot = new Object();
    static private PSLog m_instance;  // was explicitly Initialized to null

    private const string DEFAULT_LOG_FILE_NAME = "PIW";

    public const string LOG_SETTINGS_ROOT_PATH = "SOFTWARE\\Lanrelor\\Logging\\";
    private const string SUPPORT_FILE_REG_VAL_NAME = "SupportFilePath";
    private const string SUPPORT_FILE_PATH_VAR = "%SupportFilePath%";
    private const string LANRELOR_COMMON_SETTINGS_32BIT_REG_PATH = "SOFTWARE\\WOW6432Node\\Lanrelor\\Common\\Settings";


    static string sLogName = DEFAULT_LOG_FILE_NAME;


    static public PSLog Instance
    {
        get
        {
            // Double-checked lock: the outer test skips the lock once built, and the inner test
            // stops a second thread that waited on the lock from building a second instance.
            if (null == m_instance)
            {
                lock (syncRoot)
                {
                    if (null == m_instance)
                    {
                        PSLog instance = new PSLog();
                        // InitSettings runs inside the lock and before the instance is published,
                        // so any property it reads sees no instance and the "too late" guard in
                        // LogName does not trip.
                        instance.InitSettings();
                        instance.bInited = true;
                        // Published only once initialized, so a thread passing the outer test
                        // never gets a half-initialized instance; if InitSettings throws, the
                        // next call tries again.
                        m_instance = instance;
                    }
                }
            }
            return m_instance;
        }
    }

    static public string LogName
    {
        get
        {
            return (sLogName);
        }

        set
        {
            // The name is baked into the registry key, the log file name and every logger name, so
            // changing it after the first logger exists would split output across two names.
            if ((null != m_instance) && m_instance.bInited)
            {
                throw new ApplicationException("It is too late to set log name.  " +
                    "This must be done before the first log message.");
            }
            sLogName = value;
        }
    }

    static public string LogFilePath
    {
        get
        {
            // Returns null until something has touched Instance; reading this property never
            // forces initialization.
            return (null == m_instance) ? null : m_instance.settings.sFileName;
        }
    }

    // Caller will access the desired Log(owner) by name
    // So for example: PSLog.EegBrowser.Error ("This message will be identified";

    private ILog _Core = null;
    private ILog _ElecLoc = null;
    private ILog _ImageBrowser = null;
    private ILog _EegBrowser = null;
    private ILog _PIWcore = null;
    private ILog _NiiPreviewForm = null;
    private ILog _DcmBrowserForm = null;
    private ILog _ImgDatabaseBrowseForm = null;
    private ILog _iElecGeoGen = null;
    private ILog _EpilogSegInspector = null;
    private ILog _EsiViewer = null;
    private ILog _PacsQry = null;
    private ILog _Usage = null;

    /// <summary>
    /// Each accessor refreshes the per-thread MemMB, Feature and TID context before returning the
    /// logger, so those columns describe the calling thread at the time of the call rather than at
    /// startup.
    /// </summary>
    public static ILog Core { get { UpdateLogVar(Feature.Core); return Instance._Core; } }
    public static ILog ElecLoc { get { UpdateLogVar(Feature.ElecLoc); return Instance._ElecLoc; } }
    public static ILog ImageBrowser { get { UpdateLogVar(Feature.ImageBrowser); return Instance._ImageBrowser; } }
    public static ILog EegBrowser { get { UpdateLogVar(Feature.EegBrowser); return Instance._EegBrowser; } }
    public static ILog PIWcore { get { UpdateLogVar(Feature.PIWcore); return Instance._PIWcore; } }
    public static ILog NiiPreviewForm { get { UpdateLogVar(Feature.NiiPreviewForm); return Instance._NiiPreviewForm; } }
    public static ILog DcmBrowserForm { get { UpdateLogVar(Feature.DcmBrowserForm); return Instance._DcmBrowserForm; } }

    public static ILog ImgDatabaseBrowseForm { get { UpdateLogVar(Feature.ImgDatabaseBrowseForm); return Instance._ImgDatabaseBrowseForm; } }

    public static ILog iElecGeoGen { get { UpdateLogVar(Feature.iElecGeoGen); return Instance._iElecGeoGen; } }
    public static ILog EpilogSegInspector { get { UpdateLogVar(Feature.EpilogSegInspector); return Instance._EpilogSegInspector; } }
    public static ILog EsiViewer { get { UpdateLogVar(Feature.EsiViewer); return Instance._EsiViewer; } }
    public static ILog PacsQry { get { UpdateLogVar(Feature.PacsQry); return Instance._PacsQry; } }
    public static ILog Usage { get { UpdateLogVar(Feature.Usage); return Instance._Usage; } }

    /// <summary>Update logging context vars that depend upon the current state of execution</summary>
    static void UpdateLogVar(Feature feature)
    {
        // Virtual size in whole MB, truncated: 1,610,612,736 bytes / 1,048,576 = 1536.
        long mem = Process.GetCurrentProcess().VirtualMemorySize64 / (1024 * 1024);

        ThreadContext.Properties["MemMB"] = mem.ToString();

        // Feature
        ThreadContext.Properties["Feature"] = ((int) feature).ToString();

        // m_instance is checked for null so the first accessor call, which runs before Instance is
        // built, skips TID instead of triggering recursion; InitSettings sets TID on that thread
        // instead.
        if ((null != m_instance) && (null != m_instance.settings) && m_instance.settings.bIncludeThreadID)
            ThreadContext.Properties["TID"] = Win32.GetCurrentWin32ThreadId().ToString();
    }

    /// <summary>
    /// Any value not listed, including combined flags or 0, falls back to the Core log.
    /// </summary>
    public static ILog GetLog(Feature feature)
    {
        switch (feature)
        {
            case Feature.ElecLoc:
                return ElecLoc;
            case Feature.ImageBrowser:
                return ImageBrowser;
            case Feature.EegBrowser:
                return EegBrowser;
            case Feature.PIWcore:
                return PIWcore;
            case Feature.NiiPreviewForm:
                return NiiPreviewForm;
            case Feature.DcmBrowserForm:
                return DcmBrowserForm;
            case Feature.ImgDatabaseBrowseForm:
                return ImgDatabaseBrowseForm;
            case Feature.iElecGeoGen:
                return iElecGeoGen;
            case Feature.EpilogSegInspector:
                return EpilogSegInspector;
            case Feature.EsiViewer:
                return EsiViewer;
            case Feature.PacsQry:
                return PacsQry;
            case Feature.Usage:
                return Usage;
            case Feature.Core:
            default:
                return Core;
        }
    }
    /// <summary>number differentiates messages between processes</summary>
    const string LOG_PATTERN_SANS_THREAD =
        "%d{yyyy-MM-dd HH:mm:ss.fff}" +
        "\t%X{MemMB}" +
        "\t%X{PID}" +
        "\t%X{Ver}" +
        "\t%-5p\t%X{Feature}\t%m%n";

    /// <summary>number differentiates messages between threads</summary>
    const string LOG_PATTERN_WITH_THREAD =
        "%d{yyyy-MM-dd HH:mm:ss.fff}" +
        "\t%X{MemMB}" +
        "\t%X{PID}.%X{TID}" +
        "\t%X{Ver}" +
        "\t%-5p\t%X{Feature}\t%m%n";


    public static class LogLevel
    {
        public const string Error = "Error";
        public const string Warn = "Warn";
        public const string Info = "Info";
        public const string Debug = "Debug";

        public const string Default = Error;
    }


    /// <summary>
    /// Values must stay single powers of two in ascending order: they are OR-ed into nFtMask
    /// (SelectedFeatures in the registry) and CheckFeatureEnumIsBitField warns on the first gap. A
    /// new member also needs its own field, accessor, GetLog case and a line in
    /// SetLogSeverityThreashold.
    /// </summary>
    public enum Feature
    {
        Core = 1,
        ElecLoc = 2,
        ImageBrowser = 4,
        EegBrowser = 8,
        PIWcore = 16,
        NiiPreviewForm = 32,
        DcmBrowserForm = 64,

        ImgDatabaseBrowseForm = 128,

        iElecGeoGen = 256,
        EpilogSegInspector = 512,
        EsiViewer = 1024,
        PacsQry = 2048,     // Needs to be updated in SetLogSeverityThreshold
        Usage = 4096,       // Telemetry: what the tools were used for
    }

    PSLog()
    {
    }

    private
    bool bInited = false;

    /// <summary>
    /// Overwrites a fixed file at the root of C: on each call, so only the latest failure is kept;
    /// any error while writing it is swallowed so that reporting cannot throw back into logging
    /// setup.
    /// </summary>
    void ReportError(System.Exception ex, string sContext= null)
    {
        string m = PsSrc.Method (this, "ReportError");
        string cn = PsSrc.ClassName(this);

        try
        {
            using (StreamWriter sw = new StreamWriter(@"C:\PSLogError.txt"))
            {
                DateTime dtNow = DateTime.Now;
                string sMain = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

                sw.WriteLine(
                    string.Format("{0} This report was created at {1:yyyy.MM.dd H:mm:ss} by {2}",
                        m, dtNow,
                        SolsaTo.StringExtension.QuotedSafely(sMain)));
                sw.WriteLine("");
                if (!string.IsNullOrEmpty (sContext))
                {
                    sw.WriteLine(m + " A problem occurred in " +  cn + ", in context '" + sContext + "'");
                }
                else
                {
                    sw.WriteLine(m + 
                        " A problem occurred in " + cn + ", but no context was provided.");
                    
                }
                sw.WriteLine("");
                if (null != ex)
                {
                    sw.WriteLine (m + " An exception (of type " + ex.GetType().Name + ") was caught.");
                    sw.WriteLine(m + " Exception.Message = " + SolsaTo.StringExtension.QuotedSafely(ex.Message) + ".");
                    sw.WriteLine(m + " Exception details follow:");
                    sw.WriteLine("");
                    sw.WriteLine(string.Format("{0}", ex));
                    sw.WriteLine("");
                    sw.WriteLine(m + " End");
                }
                else
                {
                    sw.WriteLine(m + " No Exception object was provided");
                }
            }
        }
        catch (System.Exception been)
        {
            Nothing.NoOp(been);
        }
    }
    /// <summary>
    /// Returns a list of just the log level names, e.g. { "Error", "Warn", ... }
    /// </summary>
    /// <returns>A list of just the log level names, e.g. { "Error", "Warn", ... }</returns>
    public static
    IEnumerable<string> GetLogLevelNames()
    {
          List<string> labels = new List<string> { LogLevel.Error,
                LogLevel.Warn, LogLevel.Info, LogLevel.Debug };
            return labels;
    }

    // Would be nice if this was an extension method of Log
static public void SetLevel (string loggerName, string levelName)
{
    // https://stackoverflow.com/questions/13997007/changing-log4net-loggers-logging-level
    var log = LogManager.GetLogger(loggerName);
    // The cast assumes log4net's default Hierarchy repository; LevelMap returns null for an
    // unknown name, which turns the level off-override into inheriting the parent's level.
    var loggerImpl = (log4net.Repository.Hierarchy.Logger)log.Logger;
    loggerImpl.Level = loggerImpl.Hierarchy.LevelMap[levelName];
}

/// <summary>Immutable type that represents the settings for logging in this application process</summary>
public class Settings : IEquatable<Settings>
{
    /// <summary>
    /// Compared by value in Equals; used as the rolling appender's MaxFileSize in bytes.
    /// </summary>
    internal const int DEFAULT_MAX_FILE_SIZE = 10000000;    // 10 MB
    // default as Error
    internal const string DEFAULT_SEVERITY_ALL = LogLevel.Error;
    // Default severity level for printing messages on specified features
    internal const string DEFAULT_SEVERITY_SELECTED = LogLevel.Debug;

    public
    Settings()
    {
    }

    // Bit-wise OR of Feature values
    public int nFtMask = 0x0;

    public
    bool bLoadedFromSerialization { get; internal set; } = false;

    public
    bool bIncludeThreadID = false;

    public
    bool bAddPCName = false;

    public
    bool bAddProcID = false;

    public
    bool bAddExeName = false;


    public
    bool Equals(Settings that)
    {
        // File name and level names compare case-insensitively, so "ERROR" written by SaveSettings
        // equals "Error"; bLoadedFromSerialization is deliberately not compared.
        return
            (null != that)
            &&
            (0 == String.Compare(this.sFileName, that.sFileName, true))
            &&
            (this.nMaxFileSize == that.nMaxFileSize)
            &&
            (0 == String.Compare(this.sLogLevelAll, that.sLogLevelAll, true))
            &&
            (0 == String.Compare(this.sLogLevelSelected, that.sLogLevelSelected, true))
            &&
            (this.nFtMask == that.nFtMask)
            &&
            (this.bIncludeThreadID == that.bIncludeThreadID)
            &&
            (this.bLogToFile == that.bLogToFile)
            &&
            (this.bLogToTrace == that.bLogToTrace)
            &&
            (this.bAddPCName == that.bAddPCName)
            &&
            (this.bAddProcID == that.bAddProcID)
            &&
            (this.bAddExeName == that.bAddExeName);
    }

    public
    Settings MakeCopy()
    {
        // Shallow copy is enough since every field is a value type or an immutable string.
        return (Settings)this.MemberwiseClone();
    }

    // pattern for value retrieval elsewhere
    // Spelling is important here!
    internal class RegistryValueName
    {
        /// <summary>
        /// These strings must match the registry value names exactly, since SaveSettings and
        /// LoadSettings both use them as keys.
        /// </summary>
        internal const string FileName = "FileName";
        internal const string MaxFileSize = "MaxFileSize";
        internal const string SeverityLevelAll = "SeverityLevelAll";

        // Severity level for just features specified by nFtMask
        internal const string SeverityLevelSelected = "SeverityLevelSelected";
        // nFtMask = bit or of Feature
        internal const string SelectedFeatures = "SelectedFeatures";

        internal const string IncludeThreadID = "IncludeThreadID";
        internal const string LogToFile = "LogToFile";

        internal const string LogToTrace = "LogToTrace";
        internal const string AddPCName = "AddPCName";
        internal const string AddProcID = "AddProcID";
        internal const string AddExeName = "AddExeName";
    };

    public
    string sFileName = "";
    public
    int nMaxFileSize = DEFAULT_MAX_FILE_SIZE;
    /// <summary>Default severity level for printing messages in all features.</summary>
    public
    string sLogLevelAll = DEFAULT_SEVERITY_ALL;

    /// <summary>
    /// Default severity level for printing messages on specified features
    /// </summary>
    public
    string sLogLevelSelected = DEFAULT_SEVERITY_SELECTED;

    public
    bool bLogToFile = true;
    public
    bool bLogToTrace = true;
}

private
Settings settings = new Settings();

public
static
Settings CurrentSettings
{
    get
    {
        // Callers get a copy, so editing the returned object never changes live settings until it
        // is assigned back.
        return Instance.settings.MakeCopy();
    }
    set
    {
        Instance.settings = value.MakeCopy();
    }
}

void SetRegValue<T>(out string sOperation, RegistryKey reg, string sName, T val)
{
    sOperation =
    "setting " + typeof(T).Name + " registry value named \"" + sName + "\"";
    reg.SetValue(sName, val);
}

void SetRegValue(out string sOperation, RegistryKey reg, string sName, bool bValue)
{
    sOperation =
    "setting bool (DWORD) registry value named \"" + sName + "\"";
    // Bools are stored as DWORD 0/1, matching the int cast in the bool GetRegValue overload.
    reg.SetValue(sName, bValue ? 1 : 0, RegistryValueKind.DWord);
}

/// <summary>
/// Write the listed preferences (best we can) to the registry
/// </summary>
/// <returns></returns>
bool SaveSettings()
{
    bool bResult = false;
    string sContext = "nothing yet";

    try
    {
        // permission error if you do not run as administrator
        sContext = "creating subkey with write access";

        // HKLM write access normally needs administrator rights; the failure is caught below and
        // reported to the error file, returning false.
        using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(
            LOG_SETTINGS_ROOT_PATH + LogName, true))

        {
            // Every value that LoadSettings reads is written; the file name is built from Path,
            // which is left as it is in the registry.
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.MaxFileSize, settings.nMaxFileSize);

            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.SeverityLevelAll, settings.sLogLevelAll.ToUpper());
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.SeverityLevelSelected, settings.sLogLevelSelected.ToUpper());
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.SelectedFeatures, settings.nFtMask);

            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.IncludeThreadID, settings.bIncludeThreadID);
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.LogToFile, settings.bLogToFile);
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.LogToTrace, settings.bLogToTrace);
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.AddPCName, settings.bAddPCName);
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.AddProcID, settings.bAddProcID);
            SetRegValue(out sContext, reg,
                Settings.RegistryValueName.AddExeName, settings.bAddExeName);
            sContext = "leaving using block";
        }
        sContext = "recording successful completion";
        bResult = true;
    }
    catch (System.Exception ex)
    {
        ReportError(ex, sContext);
    }
    return bResult;
}
public
static
bool CurrentSettingsCanBeSaved()
{
    return Global.IsAdministrator();
}

/// <summary>
/// Replace current Log settings with the specified new settings document, if sufficiently different
/// </summary>
/// <param name="incoming">the new setting to compare to the current settings</param>
/// <param name="bHonorNewSettingsImmediately">
/// If true, this new setting will be applied immediately to the running
/// logging object.
/// </param>
/// <returns>false if the specified settings are same (or almost)</returns>
public
static
bool
CurrentSettingsAdopt(Settings incoming, bool bHonorNewSettingsImmediately = false)
{
    // Equals with a null incoming returns false, so null reaches MakeCopy on the next line and
    // throws.
    if (Instance.settings.Equals(incoming))
        return false;

    PSLog.CurrentSettings = incoming;
    if (bHonorNewSettingsImmediately)
        Instance.AdjustAppenders();

    return true;
}


/// <summary>CurrentSettings actually updates in memory, and on registry, if this referenced setting changed</summary>
/// <param name="incoming">the provided settings to compare</param>
/// <param name="bHonorNewSettingsImmediately">
/// If true, this new setting will be applied immediately to the running
/// logging object.
/// </param>
/// <returns>truee if persistent settings (on registry) were assigned to incoming via SaveSettings</returns>
public
static
bool CurrentSettingSaveIfDifferent(Settings incoming, bool bHonorNewSettingsImmediately = false)
{
    string sMethod = PsSrc.StaticMethod(nameof(CurrentSettingSaveIfDifferent));
    // Checked before adopting, so without admin rights the in-memory settings stay unchanged as
    // well.
    if (!CurrentSettingsCanBeSaved())
    {
        // Logged through the PacsQry logger, so it appears under that feature's number.
        PacsQry.WarnDF(() => sMethod + $" unable to write due to lack of Administrator privileges");
        return false;
    }

    if (!CurrentSettingsAdopt(incoming, bHonorNewSettingsImmediately))
        return false;

    return Instance.SaveSettings();
}

static bool GetRegValue<T>(out string sOperation, RegistryKey reg, string name, ref T val)
{
    sOperation =
    "getting " + typeof(T).Name + " value named \"" + name + "\" from registry";
    object o = reg.GetValue(name);
    if (null == o)
    {
        return false;
    }

    // A type mismatch is not handled here; the cast below throws InvalidCastException, e.g. a
    // REG_SZ read into int, and LoadSettings then stops reading remaining values.
    if (typeof(T) != o.GetType())
    {
        Nothing.NoOp();
    }


    sOperation =
    string.Format("casting a value ({0}) of type {1} to type {2} and assigning to ref parameter {3}",
        o, o.GetType().Name, typeof(T).Name, nameof(val));


    val = (T)o;
    return true;
}

bool GetRegValue(out string sOperation, RegistryKey reg, string name, ref bool val)
{
    sOperation = "getting bool value (using int) named \"" + name + "\" from registry";
    object o = reg.GetValue(name);
    if (null == o)
    {
        return false;
    }
    // The cast requires a REG_DWORD; a string value throws and aborts the rest of LoadSettings.
    val = ((int)o != 0);
    return true;
}

// values from registry to settings
void LoadSettings()
{
    string sLocation = PsSrc.Method(this, nameof(LoadSettings));
    string sContext = "do nothing";

    try
    {
        string path = null;         // dim once, with initial null value

        // retrieve the value from the registry
        using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(PSLog.LOG_SETTINGS_ROOT_PATH + LogName))
        {
            sContext = ("get path from registry");
            path = ((null == reg) ? null : reg.GetValue ("Path") as string);

            {
                sContext = ("possibly constructing default path");

                // An absent key or empty "Path" falls back to the %SupportFilePath% placeholder
                // plus "\Log".
                if (string.IsNullOrEmpty(path))
                {
                    path = SUPPORT_FILE_PATH_VAR + "\\Log";
                }

                // Check for %SupportFilePath% on front of path in registry key
                sContext = ("checking path for presence of %SupportFilePath%");
                // Only a leading placeholder is resolved; one elsewhere in the path stays literal.
                if (path.StartsWith(SUPPORT_FILE_PATH_VAR))
                {
                    {
                        sContext = ("opening HKLM\\" + LANRELOR_COMMON_SETTINGS_32BIT_REG_PATH);

                        using (RegistryKey regs = Registry.LocalMachine.OpenSubKey(LANRELOR_COMMON_SETTINGS_32BIT_REG_PATH))
                        {
                            // we already checked the path for the environment variable
                            
                            if (null != regs)
                            {
                                sContext = ("getting string for regs2");
                                string sRoot = regs.GetValue(SUPPORT_FILE_REG_VAL_NAME) as string;

                                sContext = ("string.Replace() variable with value from registry");
                                // If SupportFilePath is missing, sRoot is null and Replace removes
                                // the placeholder, leaving a path like "\Log" relative to the
                                // current drive.
                                path = path.Replace(SUPPORT_FILE_PATH_VAR, sRoot);
                            }
                            else
                            {
                                sContext = ("Combining CommonApplicationData folder with Lanrelor and Log");

                                // The whole path is replaced here, dropping any suffix after the
                                // placeholder that came from the registry.
                                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrelor", "Log");
                            }
                        }
                    }
                }
            }

            // Without a key every setting keeps its default and bLoadedFromSerialization stays
            // false.
            if (null != reg)
            {
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.MaxFileSize, ref settings.nMaxFileSize);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.SeverityLevelAll, ref settings.sLogLevelAll);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.SeverityLevelSelected, ref settings.sLogLevelSelected);

                // bitfield = category
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.SelectedFeatures, ref settings.nFtMask);

                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.IncludeThreadID, ref settings.bIncludeThreadID);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.LogToFile, ref settings.bLogToFile);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.LogToTrace, ref settings.bLogToTrace);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.AddPCName, ref settings.bAddPCName);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.AddProcID, ref settings.bAddProcID);
                GetRegValue(out sContext, reg,
                    Settings.RegistryValueName.AddExeName, ref settings.bAddExeName);

                settings.bLoadedFromSerialization = true;
            }
        }

        sContext = ("fetching Log file name");
        // Suffixes are added in the fixed order PC name, exe name, process id, e.g.
        // "PIW.WS01.Viewer.4120.log".
        string sBase = LogName;
        if (settings.bAddPCName)
        {
            sContext = ("adding PC Name to log file name");
            sBase += "." + Environment.MachineName;
        }
        
        if (settings.bAddExeName)
        {
            sContext = ("adding EXE name to log file name");
            sBase += "." + System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }
        
        if (settings.bAddProcID)
        {
            sContext = ("adding process ID to log file name");
            sBase += String.Format(".{0}", System.Diagnostics.Process.GetCurrentProcess().Id);
        }
        sContext= ("combining path component");

        // On any earlier exception this line is skipped, leaving sFileName empty for the file
        // appender.
        settings.sFileName = Path.Combine(path, sBase + ".log");

    }
    catch (System.Exception ex)
    {
        ReportError(ex, $"{sLocation} was {sContext}");
    }
}

// Initialize values.
string CheckFeatureEnumIsBitField()
{
    string warning = null;
    Array values = Enum.GetValues(typeof(Feature));

    // Expects Core = 1 and each later member (in value order, as GetValues sorts) to double;
    // reports only the first mismatch.
    int nCalculatedValue = 0x1;
    foreach (Feature f in values)
    {
        if (nCalculatedValue != (int)f)
        {
            warning = string.Format("Underlying value of {0}.{1}.{2} is {3}, but \"bit-field numbering\" expects a value of {4}",
                nameof(PSLog), nameof(Feature), f, (int)f, nCalculatedValue);
            break;
        }
        nCalculatedValue <<= 1;
    }

    return warning;
}


void InitSettings()
{
    LoadSettings();

    // PID and Ver go in GlobalContext because they are fixed for the process; TID goes in
    // ThreadContext because it differs per thread.
    GlobalContext.Properties["PID"] = Process.GetCurrentProcess().Id;
    if (settings.bIncludeThreadID)
        ThreadContext.Properties["TID"] = Win32.GetCurrentWin32ThreadId();

    Assembly currentAssem = GetType().Assembly;
    GlobalContext.Properties["Ver"] = currentAssem.GetName().Version.ToString();

    // There appear to be other threads, so we set the current thread to have a name
    if (null == Thread.CurrentThread.Name)
        Thread.CurrentThread.Name = "MainThread";

    // Appenders need settings loaded and context properties set first so the first message has
    // every column.
    InitializeAppenders();

    string warning = CheckFeatureEnumIsBitField();
    if (!String.IsNullOrEmpty(warning))
    {
        // _Core is assigned by InitializeAppenders, so this warning must come after it.
        _Core.Warn("PSLog.InitSettings() initialized log features, with warning: " + warning);
    }
}

PatternLayout patternLayout;
RollingFileAppender roller;
TraceAppender tracer;

void InitializeAppenders()
{
    patternLayout = new PatternLayout();
    //  data:  HH is 24 hour clock
    patternLayout.ConversionPattern =
    settings.bIncludeThreadID ? PSLog.LOG_PATTERN_WITH_THREAD  : PSLog.LOG_PATTERN_SANS_THREAD;

    // pattern is in every log message
    patternLayout.ActivateOptions();

    log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();

    // ITraceAppender : IAppender
    if (settings.bLogToTrace)
    {
        tracer = new TraceAppender();
        tracer.Layout = patternLayout;
        tracer.ActivateOptions();
        h.Root.AddAppender(tracer);
    }

    // IRollingFileAppender : IAppender
    if (settings.bLogToFile)
    {

        roller = new RollingFileAppender();
        roller.Layout = patternLayout;
        roller.AppendToFile = true;
        // Size-based rolling keeps the active file plus at most 4 numbered backups, about 5 ×
        // nMaxFileSize on disk.
        roller.RollingStyle = RollingFileAppender.RollingMode.Size;
        roller.MaxSizeRollBackups = 4;
        roller.MaxFileSize = settings.nMaxFileSize;
        roller.StaticLogFileName = true;
        roller.File = settings.sFileName;
        roller.ActivateOptions();   // Defer setting properties until the last minute

        h.Root.AddAppender(roller);
    }

    // Both destinations...

    // This is required to bypass filter of overall Warn
    h.Root.Level = log4net.Core.Level.All;
    h.Configured = true;    // repeat of what LogManager.Repository does
    SetLogSeverityThreashold();
}
void AdjustAppenders()
{
    // Nothing to adjust before InitializeAppenders has run.
    if (null == patternLayout)
        return;     //  unable to adjust a null patternLayout; appenders are not initialized

    log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();

    patternLayout.ConversionPattern =
    settings.bIncludeThreadID ? PSLog.LOG_PATTERN_WITH_THREAD  : PSLog.LOG_PATTERN_SANS_THREAD;

    // pattern is in every log message
    patternLayout.ActivateOptions();

    // ITraceAppender : IAppender
    if (settings.bLogToTrace)
    {
        // Trace may have been off at startup, so the appender is made here if need be; adding
        // one that is already attached to the root changes nothing.
        if (null == tracer)
            tracer = new TraceAppender();
        tracer.Layout = patternLayout;

        tracer.ActivateOptions();
        h.Root.AddAppender(tracer);
    }
    else if (null != tracer)
    {
        h.Root.RemoveAppender(tracer);
        tracer = null;
    }

    // IRollingFileAppender : IAppender
    if (settings.bLogToFile)
    {
        // As for trace, made as InitializeAppenders makes it if file output was off.
        if (null == roller)
        {
            roller = new RollingFileAppender();
            roller.AppendToFile = true;
            roller.RollingStyle = RollingFileAppender.RollingMode.Size;
            roller.MaxSizeRollBackups = 4;
            roller.StaticLogFileName = true;
        }
        roller.Layout = patternLayout;
        roller.MaxFileSize = settings.nMaxFileSize;
        roller.File = settings.sFileName;
        roller.ActivateOptions();   // Defer setting properties until the last minute
        h.Root.AddAppender(roller);
    }
    else if (null != roller)
    {
        h.Root.RemoveAppender(roller);
        roller.Close();
        roller = null;
    }

    // Both destinations...

    // This is required to bypass filter of overall Warn
    h.Root.Level = log4net.Core.Level.All;
    h.Configured = true;    // repeat of what LogManager.Repository does
    SetLogSeverityThreashold();

    // Notifies log4net listeners that the repository configuration changed after levels were
    // reset.
    h.RaiseConfigurationChanged(EventArgs.Empty);
}
void SetLogSeverityThreashold()
{
    _Core = SetLogSeverityThreashold(Feature.Core);

    _ElecLoc = SetLogSeverityThreashold(Feature.ElecLoc);
    _ImageBrowser = SetLogSeverityThreashold(Feature.ImageBrowser);
    _EegBrowser = SetLogSeverityThreashold(Feature.EegBrowser);
    _PIWcore = SetLogSeverityThreashold(Feature.PIWcore);
    _NiiPreviewForm = SetLogSeverityThreashold(Feature.NiiPreviewForm);
    _DcmBrowserForm = SetLogSeverityThreashold(Feature.DcmBrowserForm);
    _ImgDatabaseBrowseForm = SetLogSeverityThreashold(Feature.ImgDatabaseBrowseForm);

    _iElecGeoGen = SetLogSeverityThreashold(Feature.iElecGeoGen);
    _EpilogSegInspector = SetLogSeverityThreashold(Feature.EpilogSegInspector);
    _EsiViewer = SetLogSeverityThreashold(Feature.EsiViewer);

    _PacsQry = SetLogSeverityThreashold(Feature.PacsQry);
    _Usage = SetLogSeverityThreashold(Feature.Usage);
}

ILog SetLogSeverityThreashold(Feature feature)
{
    // Logger names are LogName plus the numeric feature, e.g. "PIW.8" for EegBrowser, matching the
    // Feature column in the pattern.
    ILog log = LogManager.GetLogger(PSLog.LogName + "." + ((int)feature).ToString());

    log4net.Repository.Hierarchy.Logger logger = (log4net.Repository.Hierarchy.Logger)log.Logger;

    // settings.nFtMask     - is what's stored in the registry, eg SelectedFeatures
    // (int)feature         - is what's built in program, eg Core = 0x1

    if (0 != (settings.nFtMask & (int)feature))
    {
        logger.Level = logger.Hierarchy.LevelMap[settings.sLogLevelSelected];
    }
    else
    {
        logger.Level = logger.Hierarchy.LevelMap[settings.sLogLevelAll];
    }

    return log;
}

public
static
void LogExceptionWithMessageBox (string msg, bool justWarn, log4net.ILog logDomain)
{
    MessageBoxIcon icon = MessageBoxIcon.Error;      // Value is 16
    if (justWarn)
    {
        icon = MessageBoxIcon.Warning;       // Value is 48
    }
    // Always logged at Error level; justWarn changes only the dialog icon.
    logDomain.Error (msg);
    MessageBox.Show(msg, "", MessageBoxButtons.OK, icon);
}

/// <summary>
/// Display a message box to the user and log a message.
/// </summary>
/// <param name="msg">a message to both display and log</param>
/// <param name="ex">the exception causing this error.</param>
/// <param name="justWarn">
/// Determines the icon asociated with the displayed message.  Nothing else is affected.
/// </param>
/// <param name="logDomain">The log to receive the message</param>
/// <seealso cref="LogExceptionWithMessageBox(string, bool, log4net.ILog)">alternative; it doesn't need exceptions.</seealso>
public
static
void LogExceptionWithMessageBox (string msg, System.Exception ex, bool justWarn, log4net.ILog logDomain)
{
    // ex must not be null; its type name and message are appended to the shown text.
    msg = msg + " Ex: " + ex.GetType().Name + ":  " +
        ExceptionExtension.MessageAtVerbosity(ex, ExceptionExtension.MessageVerbosityEn.BuildDependent);

    PSLog.LogExceptionWithMessageBox (msg, justWarn, logDomain);
}



}   // class PSLog
}   // namespace SolsaTo
