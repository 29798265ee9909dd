/*
 * Runs as a Windows service that posts diagnostic log files, gzip-compressed, to a URL template
 * filled with the machine's registered MAC address and each file's name. OnStart resolves the
 * paths and loads the XML config. It then starts work at once, or polls daily for a MAC address
 * first. StartWork starts the upload timer and the licenser. Each upload tick sends the listed
 * files one by one, or as one zip, and failed uploads retry in the background. A file watcher
 * reloads the config, and the shared fields it changes (postUrl, filesToUpload, enableUpload) make
 * running uploads and retries stop early.
 */
using SoldaNo;
using JalveTia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;

namespace PSDiagnosticsSvc
{
    public class PSDiagnosticsSvc : ServiceBase
    {
        const string LOG_INFO = "I";
        const string LOG_ERROR = "E";
        const string LOG_WARNING = "W";
        const string LOG_CONTINUE = " ";
        const int MS_PER_SECOND = 1000;
        const int MS_PER_MINUTE = 60000; //60 Seconds per minute * 1,000 ms per second
        const int MS_PER_HOUR = 3600000; //60 minutes per hour * 60,000 ms per minute
        const int MINUTE_PER_DAY = 24 * 60;
        private string configFilePath = string.Empty;
        private string logFilePath = string.Empty;
        private string logFileCopyPath = string.Empty;
        private List<string> defaultUploadFiles = new List<string>();
        private FileSystemWatcher watcherConfig;
        private string macAddress = "";
        private string appDataPath = "";
        private bool logging = true;
        /// <summary>
        /// 3,600,000 × 24.0 = 86,400,000 ms, so a missing MAC address is looked up again once a
        /// day.
        /// </summary>
        private double macRetryInterval = MS_PER_HOUR * 24.0;
        /// <summary>
        /// The {MACADDR} and {LOGNAME} placeholders are filled per upload in UploadFile, while this
        /// field keeps the template; the config's UploadURL replaces it.
        /// </summary>
        private string postUrl = @"https://upload.example/v1/eegsuite/customer/{MACADDR}/stats/{LOGNAME}";
        /// <summary>
        /// Holds full paths. OnStart makes it the same list object as defaultUploadFiles, until
        /// LoadConfig assigns another list.
        /// </summary>
        private List<string> filesToUpload = new List<string>();
        /// <summary>
        /// Minutes between upload passes; the default is 24 × 60 = 1440. LoadConfig floors it at 15
        /// unless the value has a "T" prefix.
        /// </summary>
        private double intervalMin = MINUTE_PER_DAY;
        /// <summary>
        /// One entry per retry, each the wait in minutes before that retry, so { 1, 2 } allows two
        /// retries, about 1 and then 2 minutes apart.
        /// </summary>
        private int[] retryIntervalMin = { 1, 2 };
        /// <summary>
        /// A value of 0 turns uploads off; LoadConfig reads it from EnableUpload and uses 1 when
        /// that element is absent.
        /// </summary>
        private int enableUpload = 1;
        private int enableLicenser = 1;
        /// <summary>
        /// UploadFile returns only OK or FAIL, and only FAIL makes RetryUpload try again.
        /// </summary>
        enum Status { OK = 0, NO_MAC, FILE_NOT_FOUND, FAIL }
        private System.Timers.Timer timerUpload;
        private System.Timers.Timer timerMacAddr;
        private Random rand;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on pool threads, so this flag makes a tick that comes
        /// while a pass is running return at once.
        /// </summary>
        private bool processing = false;
        /// <summary>
        /// When true and more than one file is listed, a tick packs them into one zip; LoadConfig
        /// does not read this flag.
        /// </summary>
        private bool zipFiles = false;
        /// <summary>
        /// The config's write time at the last successful load; OnConfigChange reloads only when
        /// the file is newer than this.
        /// </summary>
        private DateTime lastConfigTime;
        /// <summary>
        /// The start time of the last upload pass; OnConfigChange counts a changed interval from
        /// it.
        /// </summary>
        private DateTime lastUploadTime;
        private const string macAddrUrlHolder = @"{MACADDR}";
        private const string logNameHolder = @"{LOGNAME}";
        private Licenser licenser;

        public PSDiagnosticsSvc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks the calling thread in one-second steps and logs the time left at each step,
        /// measured by the wall clock; since the check comes after the sleep, a zero or negative
        /// span still sleeps once.
        /// </summary>
        private void Sleep(TimeSpan spanDelay)
        {
            var dtNow = DateTime.Now;
            TimeSpan ts = spanDelay;
            do
            {
                QLog.Log(QLog.Severity.INFO, $"Sleeping...  {ts.TotalSeconds:F1} seconds remaining");
                Thread.Sleep(MS_PER_SECOND);
                ts = spanDelay - (DateTime.Now - dtNow);
            }
            while (ts.TotalSeconds > 0);
            QLog.Log(QLog.Severity.INFO, "Sleeping done...");
        }

        
        /// <summary>
        /// The order matters: QLog gets its path before the first log line, and the default file
        /// list is built before LoadConfig, which falls back to it. The MAC lookup then picks an
        /// immediate start or the daily retry timer.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // HttpWebRequest uploads use TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            rand = new Random();

            appDataPath = PsCommonSettings.CurrentSupportFileDir;
            // Drops one trailing backslash; relative UploadFile entries are later combined with
            // this path.
            if (appDataPath.EndsWith("\\"))
                appDataPath = appDataPath.Substring(0, appDataPath.Length - 1);

            string logDir = PsCommonSettings.LogDir;
            // With no configured log directory, logs go to appDataPath\Log, which is created when
            // missing.
            if(string.IsNullOrEmpty(logDir))
                logDir = Path.Combine(appDataPath, "Log");
            else if (logDir.EndsWith("\\"))
                logDir = logDir.Substring(0, logDir.Length - 1);
            if (Directory.Exists(logDir) == false)
                Directory.CreateDirectory(logDir);

            var exeFile = typeof(PSDiagnosticsSvc).Assembly.Location;
            var appName = Path.GetFileNameWithoutExtension(exeFile);
            var machineName = Environment.MachineName;
            // All three names come from the executable's name, e.g. "PSDiagnosticsSvc.exe" gives
            // PSDiagnosticsSvc.log, PSDiagnosticsSvc(Copy).log and PSDiagnosticsSvcConfig.xml;
            // renaming the executable moves them.
            logFilePath = Path.Combine(logDir, $"{appName}.log");
            // The copy of the service's own log; this copy is the file sent when the log itself is
            // in the upload list.
            logFileCopyPath = Path.Combine(logDir, $"{appName}(Copy).log");
            configFilePath = Path.Combine(appDataPath, $"{appName}Config.xml");
            var version = FileVersionInfo.GetVersionInfo(exeFile).ProductVersion;
            // A missing product version is logged as "n/a", and the file version is added after a
            // space.
            if(version == null)
                version = @"n/a";
            var productAndFileVersion = version + $@" {FileVersionInfo.GetVersionInfo(exeFile).FileVersion}";

            // Until FilePath is set, each QLog call fails inside QLog and reaches only Trace
            // output.
            QLog.FilePath = logFilePath;
            QLog.Enabled = logging;
            QLog.Log(QLog.Severity.INFO, @"Starting Service ...");
            QLog.Log(QLog.Severity.INFO, $@"ExeFile=""{exeFile}"", version=""{productAndFileVersion}"".");
            QLog.Log(QLog.Severity.INFO, $@"LogFile=""{logFilePath}"", configFile=""{configFilePath}"".");

            // Default set: top-level log-directory files named "<machine>.*.log" (on machine PC1,
            // for example, "PC1.app.log"), plus the ESI history file for the current yyyy-MM
            // month. The list is built once, so files that appear later join it only after a
            // restart.
            defaultUploadFiles = Directory.EnumerateFiles(logDir, $"{machineName}.*.log", SearchOption.TopDirectoryOnly).ToList();
            defaultUploadFiles.Add(Path.Combine(appDataPath, "ESI", "Esi.History-" + DateTime.Now.ToString("yyyy-MM") + ".log"));
            filesToUpload = defaultUploadFiles;

            // Load errors are logged inside LoadConfig and the defaults stay in place; the return
            // value is not needed here.
            LoadConfig(configFilePath);

            macAddress = GetMacAddress();
            if (string.IsNullOrEmpty(macAddress))
            {
                QLog.Log(QLog.Severity.INFO, $@"No registered MAC address found.  Checking again in {macRetryInterval/MS_PER_MINUTE} minutes...");
                // AutoReset keeps firing every macRetryInterval until a tick finds an address.
                timerMacAddr = new System.Timers.Timer();
                timerMacAddr.AutoReset = true;
                timerMacAddr.Interval = macRetryInterval; // Retry interval
                timerMacAddr.Elapsed += onTimerMacAddrTick;
                timerMacAddr.Enabled = true;
            }
            else
                StartWork();

            // The config watcher starts whether or not a MAC address was found; timer changes on
            // reload wait until timerUpload exists.
            MonitorConfigChange();
        }

        /// <summary>
        /// The watcher is disposed first so no reload runs during shutdown. The timers are only
        /// disabled, and an upload or retry already running is not awaited. Break adds a blank line
        /// that separates service runs in the log.
        /// </summary>
        protected override void OnStop()
        {
            QLog.Log(QLog.Severity.INFO, @"Ending Service ...");
            watcherConfig?.Dispose();
            if(timerMacAddr != null)
                timerMacAddr.Enabled = false;
            if (timerUpload != null)
                timerUpload.Enabled = false;
            licenser?.Stop();
            QLog.Log(QLog.Severity.INFO, @"Stopped.");
            QLog.Break();
        }

        private void onTimerMacAddrTick(object sender, ElapsedEventArgs e)
        {
            macAddress = GetMacAddress();
            if (!string.IsNullOrEmpty(macAddress))
            {
                // The retry timer is stopped and disposed before StartWork, so the upload timer is
                // created from here just once.
                timerMacAddr.Enabled = false;   // Disable the timer
                timerMacAddr.Dispose();
                StartWork();
            }
        }

        /// <summary>
        /// Reached from OnStart when a MAC address exists at start, or from onTimerMacAddrTick once
        /// one appears.
        /// </summary>
        private void StartWork()
        {
            StartUploadTimer();
            InitializeLicenser();
        }

        private void StartUploadTimer()
        {
            timerUpload = new System.Timers.Timer();
            timerUpload.AutoReset = true;
            // The first tick comes after one second, and that tick sets the real IntervalMin
            // period, so the first pass runs almost at once.
            timerUpload.Interval = MS_PER_SECOND;
            timerUpload.Elapsed += onTimerUploadTick;
            timerUpload.Enabled = true;
        }

        private void InitializeLicenser()
        {
            // OnStop stops the licenser with a null check, so skipping it here is allowed.
            if (enableLicenser==0)
                return;
            licenser = new Licenser();
            licenser.Start();
        }

        /// <summary>
        /// Returns whether the paths to two files are the same
        /// </summary>
        private bool IsSameFile(string file1, string file2)
        {
            // Compares the strings as given, without normalizing them, so "C:\a\..\b.log" and
            // "C:\b.log" count as different files.
            return string.Equals(file1, file2, StringComparison.OrdinalIgnoreCase);
        }

        private void onTimerUploadTick(object sender, ElapsedEventArgs e)
        {
            bool needLogUpload = false;

            // The interval is set back to the full period on every tick, so a shortened wait from
            // OnConfigChange lasts for one wait only; for example IntervalMin 60 gives 3,600,000
            // ms.
            var msInterval = intervalMin * MS_PER_MINUTE;
            if (timerUpload.Interval != msInterval)
                timerUpload.Interval = msInterval;

            // This runs after the interval reset, so a disabled or busy tick still keeps the
            // period up to date.
            if (processing || enableUpload == 0) return;
            processing = true;
            lastUploadTime = DateTime.Now;
            QLog.Log(QLog.Severity.INFO, "Start Uploading file(s)");

            if (zipFiles && filesToUpload.Count() > 1)
            {
                // Only the file name is used, so the zip is created in the process's current
                // directory; for example "C:\Logs\PC1.app.log" gives "PC1.app_multiple.zip".
                string strZipFileName = Path.GetFileNameWithoutExtension(filesToUpload[0]) + @"_multiple.zip";

                try
                {
                    // A leftover zip is deleted because ZipArchiveMode.Create needs a fresh file.
                    if (File.Exists(strZipFileName))
                        File.Delete(strZipFileName);
                    using (ZipArchive archive = ZipFile.Open(strZipFileName, ZipArchiveMode.Create))
                    {
                        foreach (var file in filesToUpload)
                        {
                            // The service's own log is left out here and sent after the pass as a
                            // copy.
                            if (IsSameFile(file, logFilePath))
                            {
                                needLogUpload = true;
                                QLog.Log(QLog.Severity.INFO, "Log file found in upload list.");
                            }
                            else
                            {
                                var zipEntry = archive.CreateEntry(Path.GetFileName(file));
                                zipEntry.LastWriteTime = File.GetLastWriteTime(file);
                                // FileShare.ReadWrite lets the service read files that other
                                // processes still have open for writing.
                                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (Stream zs = zipEntry.Open())
                                    fs.CopyTo(zs);
                            }
                        }
                    }

                    // A zip path is never in filesToUpload, so RetryUpload stops before any retry
                    // of it.
                    if (File.Exists(strZipFileName))
                        UploadFileWithRetry(postUrl, strZipFileName, retryIntervalMin);
                }
                catch (Exception ex)
                {
                    QLog.Log(QLog.Severity.ERROR, ex.Message);
                }
                finally
                {
                    // The zip is deleted whether the upload worked or not.
                    if (File.Exists(strZipFileName))
                        File.Delete(strZipFileName);
                }
            }
            else
            {
                try
                {
                    // These snapshots let the loop stop when a config reload changes the URL or
                    // the file list, or turns uploads off, during the pass; the rest then wait for
                    // the next tick, which OnConfigChange usually brings forward to 10 s.
                    var lastPostUrl = postUrl;
                    var lastFiles = string.Join(";", filesToUpload);
                    foreach (var file in filesToUpload)
                    {
                        if (IsSameFile(file, logFilePath))
                        {
                            needLogUpload = true;
                            QLog.Log(QLog.Severity.INFO, "Log file found in upload list.");
                        }
                        else
                        {
                            UploadFileWithRetry(postUrl, file, retryIntervalMin);
                            if (lastPostUrl != postUrl || lastFiles != string.Join(";", filesToUpload) || enableUpload == 0)
                                break;
                        }
                    }
                }
                catch
                {
                    //do nothing
                }
            }

            // The log is copied to the "(Copy)" file, and that copy is sent, so QLog can keep
            // writing the original. The copy is sent once with no retry, and its LOGNAME becomes
            // "<appName>(Copy)".
            if (needLogUpload)
            {
                try
                {
                    FileInfo fi = new FileInfo(logFilePath);
                    if (fi.Exists && fi.Length > 0)
                    {
                        if (File.Exists(logFileCopyPath))
                            File.Delete(logFileCopyPath);
                        File.Copy(logFilePath, logFileCopyPath, true);
                        if (File.Exists(logFileCopyPath))
                            UploadFile(postUrl, logFileCopyPath);
                    }
                }
                catch
                {
                    //do nothing
                }
            }

            QLog.Log(QLog.Severity.INFO, "End Uploading file(s)");
            // Cleared at the end so the next tick can start a pass.
            processing = false;
        }

        private string GetMacAddress()
        {
            string macAddress = "";
            using (MileNo mileNo = new MileNo())
            {
                // MileNo is disposed right after the lookup; an empty result stays "", which
                // OnStart and the MAC timer treat as not found.
                mileNo.GetMacAddress(ref macAddress);
            }
            if(string.IsNullOrEmpty(macAddress))
                QLog.Log(QLog.Severity.INFO, "No registered MAC address found!");
            // Upper case keeps the URL segment the same whatever case the lookup returns.
            return macAddress.ToUpper();
        }

        private string GetUploadFullPath(string fileName)
        {
            string fp = fileName;
            // A path that starts with a backslash or has a colon is kept as it is; anything else
            // is relative to appDataPath, so "ESI\x.log" becomes appDataPath\ESI\x.log.
            if (!fileName.StartsWith(@"\") && !fileName.Contains(":"))
                fp = Path.Combine(appDataPath, fileName);
            return fp;
        }

        /// <summary>
        /// Parses a human-readable interval string (e.g., "5" or "T15") and returns the value in minutes.
        /// A leading "t" is removed and lowers the minimum to 1; an invalid number returns the minimum.
        /// Ensures the returned interval is greater than or equal to minimum.
        /// </summary>
        private int ParseInterval(string str, int minimum)
        {
            // Examples with minimum 15: "5" gives 15, "T5" gives 5, "T0" gives 1, and "abc" gives
            // 15.
            if (str.ToLower().StartsWith("t"))
            {
                str = str.Substring(1);
                minimum = 1;
            }
            int interval;
            if (int.TryParse(str, out interval) == false)   //if value invalid, skip the remainder of this function
                return minimum;
            return Math.Max(interval, minimum); //set minimum value
        }

        /// <summary>
        /// Parses a human-readable interval string (e.g., "5" or "T15") and returns the value in minutes.
        /// </summary>
        private int ParseRetryInterval(string str)
        {
            // LoadConfig passes only all-digit tokens, so the "T" branch is never reached from
            // there, and "0" becomes 1.
            return ParseInterval(str, 1);
        }

        /// <summary>
        /// Loads the specified configuration XML file, retrieving the upload URL, interval, upload files, retry intervals and enable flag.
        /// </summary>
        private bool LoadConfig(string xmlConfigFile)
        {
            bool bLoad = false;
            try
            {
                // Every setting is a direct child element of this root element.
                var xmlNodeName = @"LanrelorXML";
                var xDoc = new XmlDocument();
                xDoc.Load(xmlConfigFile);
                // A missing element keeps the current value, so a reload without UploadURL or
                // IntervalMin keeps the earlier setting rather than the default.
                postUrl = xDoc.SelectSingleNode(xmlNodeName + "/UploadURL")?.InnerText ?? postUrl;
                intervalMin = ParseInterval(xDoc.SelectSingleNode(xmlNodeName + "/IntervalMin")?.InnerText ?? intervalMin.ToString(), 15);
                // Blank entries are dropped and each path goes through GetUploadFullPath.
                List<string> uploadFiles = xDoc.SelectNodes(xmlNodeName + "/UploadFile")?.Cast<XmlNode>()
                    .Where(node => !string.IsNullOrWhiteSpace(node.InnerText)).Select(node => GetUploadFullPath(node.InnerText)).ToList();
                // The list is replaced only when its ';'-joined form differs or the current list
                // is empty; with no entries, the default set is used.
                if (string.Join(";", uploadFiles) != string.Join(";", filesToUpload) || filesToUpload.Count == 0)
                    filesToUpload = uploadFiles.Count > 0 ? uploadFiles : defaultUploadFiles;
                // Tokens are split on commas and trimmed, and only all-digit ones are kept, so "1,
                // 5,x,10" gives { 1, 5, 10 }. A missing element gives an empty array, which means
                // no retries.
                retryIntervalMin = (xDoc.SelectSingleNode(xmlNodeName + "/RetryIntervalMin")?.InnerText.Split(',')
                    .Select(xs => xs.Trim()).Where(xs => xs.All(char.IsDigit) && !string.IsNullOrEmpty(xs)).Select(ParseRetryInterval).ToArray()) ?? new int[0];
                // A non-numeric value throws here, after the fields above are already updated.
                // lastConfigTime then stays old and LoadConfig returns false.
                enableUpload = int.Parse(xDoc.SelectSingleNode(xmlNodeName + "/EnableUpload")?.InnerText ?? "1");

                // This is set only after a full success, so a failed load is tried again on the
                // next change event.
                lastConfigTime = File.GetLastWriteTime(xmlConfigFile);
                bLoad = true;
            }
            catch (Exception ee)
            {
                QLog.Log(QLog.Severity.ERROR, "Load Config Error: " + ee.Message);
            }
            finally
            {
                // The settings in effect are logged even after a failed load.
                try
                {
                    QLog.Log(QLog.Severity.INFO, $"Diagnostics Upload settings:" +
                        $"\n(uploader) URL: {postUrl}" +
                        $"\n(uploader) Interval: {intervalMin}" +
                        $"\n(uploader) Retries: {string.Join(",", retryIntervalMin)}" +
                        $"\n(uploader) File(s): {string.Join(";", filesToUpload)}" +
                        $"\n(uploader) Enable: {enableUpload}");
                }
                catch
                {
                    //do nothing
                }
            }
            return bLoad;
        }

        private void OnConfigChange(object source, FileSystemEventArgs e)
        {
            // A single save can raise several Changed events; once a load succeeds, the write-time
            // check skips the repeats.
            if (lastConfigTime.CompareTo(File.GetLastWriteTime(configFilePath)) < 0)
            {
                // The old values are saved before the reload so the timer changes below can
                // compare against them.
                int oldEnable = enableUpload;
                double oldInterval = intervalMin;
                var lastFiles = string.Join(";", filesToUpload);
                var lastPostUrl = postUrl;
                // Gives the writer 200 ms to finish before the file is read.
                Thread.Sleep(200);   //wait file written complete
                QLog.Log(QLog.Severity.INFO, "OnConfigChange() is reloading configuration");
                // The timer changes only apply after a successful load, and only once the upload
                // timer exists.
                if (LoadConfig(configFilePath) && timerUpload != null)
                {
                    if (oldEnable == 0 && enableUpload != 0)
                    {
                        // When uploads are turned back on, the next pass runs in 10 s.
                        timerUpload.Interval = MS_PER_SECOND * 10;  //10 seconds
                    }
                    else if (oldInterval != intervalMin)
                    {
                        // The next wait is counted from the last pass's start. For example, 50
                        // minutes after that start with a new interval of 60 gives 600,000 ms; a
                        // negative or tiny result becomes 10 s.
                        var span = DateTime.Now - lastUploadTime;
                        var newInterval = intervalMin * MS_PER_MINUTE - span.TotalMilliseconds;
                        timerUpload.Interval = newInterval > MS_PER_SECOND * 10 ? newInterval : MS_PER_SECOND * 10;
                    }
                    else if (enableUpload != 0)
                    {
                        // A new URL or file list gets uploaded within 10 s.
                        if (lastPostUrl != postUrl || lastFiles != string.Join(";", filesToUpload))
                            timerUpload.Interval = MS_PER_SECOND * 10;  //10 seconds
                    }
                }
            }
        }
        
        /// <summary>
        /// Watches only LastWrite on the config file's name in its directory. A setup failure is
        /// caught, and the service then runs without reloading the config.
        /// </summary>
        private void MonitorConfigChange()
        {
            try
            {
                watcherConfig = new FileSystemWatcher();   
                if (watcherConfig != null)
                {
                    watcherConfig.NotifyFilter = NotifyFilters.LastWrite;
                    watcherConfig.Path = Path.GetDirectoryName(configFilePath);
                    watcherConfig.Filter = Path.GetFileName(configFilePath);
                    watcherConfig.Changed += OnConfigChange;
                    watcherConfig.EnableRaisingEvents = true;
                }
            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// Missing and empty files are skipped with no retry. The first attempt blocks, but
        /// RetryUpload is async void, so the caller goes on while the retries wait.
        /// </summary>
        private void UploadFileWithRetry(string strUrl, string fileToUpload, int[] retryIntervalMin)
        {
            var fi = new FileInfo(fileToUpload);
            if (!fi.Exists)
            {
                QLog.Log(QLog.Severity.ERROR, $"Upload file '{fileToUpload}' does not exist!");
                return;
            }
            if(fi.Length == 0)
            {
                QLog.Log(QLog.Severity.WARN, $"File '{fileToUpload}' is empty and will not be uploaded.");
                return;
            }
            Status status = Status.FILE_NOT_FOUND;

            // First try to upload without delay
            status = UploadFile(strUrl, fileToUpload);

            // Retry if isn't successful OK
            RetryUpload(strUrl, fileToUpload, retryIntervalMin, status);
        }

        /// <summary>
        /// Each retry waits its entry in minutes plus 0 to 19,999 ms, so { 1, 2 } means about 60–80
        /// s, then 120–140 s. It stops on success, or after a wait finds a changed URL, the file
        /// gone from the list, or uploads turned off.
        /// </summary>
        private async void RetryUpload(string strUrl, string fileToUpload, int[] retryIntervalMin, Status status)
        {
            if (retryIntervalMin != null && retryIntervalMin.Count() > 0)
            {
                int retryCount = 0;
                while (retryCount < retryIntervalMin.Count() && status == Status.FAIL)
                {
                    await Task.Delay((retryIntervalMin[retryCount] * MS_PER_MINUTE) + rand.Next(20000)); // Convert to minutes & add random seconds
                    if (strUrl != postUrl || !filesToUpload.Contains(fileToUpload) || enableUpload == 0)
                        break;
                    QLog.Log(QLog.Severity.INFO, "Retry upload ...");
                    status = UploadFile(strUrl, fileToUpload);
                    retryCount++;
                }
            }
        }

        private FileStream GetFileStream(string fileName)
        {
            FileStream fs = null;
            // Share modes are tried from most open to exclusive; the first that opens wins, and
            // the last failure is rethrown.
            var shareOptions = new[] { FileShare.ReadWrite, FileShare.Read, FileShare.None };

            foreach (var share in shareOptions)
            {
                try
                {
                    // Attempt to open the file with the current share option  
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, share);
                }
                catch
                {
                    if (share == shareOptions.Last())
                        throw;
                    continue;
                }
                break;
            }

            return fs;
        }

        private Status UploadFile(string postUrl, string fileToUpload)
        {
            Status status = Status.FAIL;
            StreamWriter swLog = null;
            try
            {
                // Only the local copy of the URL is changed; an empty MAC address leaves that
                // segment empty.
                postUrl = Regex.Replace(postUrl, macAddrUrlHolder, macAddress, RegexOptions.IgnoreCase);

                // Optional name code structure
                var name = Path.GetFileNameWithoutExtension(fileToUpload);
                // Monthly history files all post under the LOGNAME "Esi.History", whatever their
                // month suffix.
                if (name.ToLower().StartsWith("esi.history-"))
                    name = "Esi.History";
                postUrl = Regex.Replace(postUrl, logNameHolder, name, RegexOptions.IgnoreCase);

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(postUrl);
                req.Method = "POST";
                req.ContentType = "application/octet-stream";
                req.Headers.Add("X-Submit-Secret", "SUBMIT_SECRET_PLACEHOLDER");
                
                QLog.Log(QLog.Severity.INFO, $"URL:  {postUrl}\nFile: {fileToUpload}");
                // The body is the gzip-compressed file. Disposing the GZipStream closes the
                // request stream before GetResponse sends the request.
                using (GZipStream zipStream = new GZipStream(req.GetRequestStream(), CompressionMode.Compress))
                using (var fileStream = GetFileStream(fileToUpload))
                    fileStream.CopyTo(zipStream);

                try
                {
                    // HttpWebRequest throws WebException for error status codes, so OK is set only
                    // when a response comes back without one.
                    using (var resp = (HttpWebResponse)req.GetResponse())
                    using (var stream = resp.GetResponseStream())
                    using (var reader = string.IsNullOrEmpty(resp.CharacterSet) ? new StreamReader(stream) : new StreamReader(stream, Encoding.GetEncoding(resp.CharacterSet)))
                    {
                        string content = reader.ReadToEnd();
                        QLog.Log(QLog.Severity.INFO, $"Response: {resp.StatusCode}\n{content}");
                        status = Status.OK;
                    }
                }
                catch (WebException ee)
                {
                    // Failures with no response, such as a failed connection, are rethrown to the
                    // outer catch; either way the status stays FAIL.
                    if (ee.Response == null)
                        throw;
                    // The error response is closed so its connection is free for the next upload.
                    using (var resp = (HttpWebResponse)ee.Response)
                        QLog.Log(QLog.Severity.ERROR, $"Upload fail: {ee.Message}");
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception ee)
            {
                // Any failure is logged and returned as FAIL, which lets UploadFileWithRetry
                // retry.
                QLog.Log(QLog.Severity.ERROR, $"Upload fail: {ee.Message}");
            }
            finally
            {
                if(swLog != null)
                    swLog.Dispose();
            }

            return status;
        }

        protected override void Dispose(bool disposing)
        {
            // Follows the designer pattern: the components container is disposed only on an
            // explicit Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "PSDiagnosticsSvc";
        }

        #endregion
    }
}
