/*
 * Prepares a machine for new definition files and switches it over to them, logging every step
 * through the injected IDeployLog. Every method reads the selected configuration from the
 * DeployParams singleton through Params, so that selection must be made before any of them is
 * called. One path through the class stops the services, backs up the current definition files,
 * copies in the new set, rewrites the common settings and runs the OEM steps and an optional
 * external tool. Each public step reports success as a bool, and exceptions inside the copy and
 * tool steps are caught, logged and returned as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Diagnostics;

using JalveTia;

namespace DeploySettingsTool
{
    public class SettingsMover
    {
        /// <summary>
        /// Shared sink for all progress and error messages; supplied by the caller and never
        /// replaced.
        /// </summary>
        IDeployLog log;
        /// <summary>
        /// Set by StopUsingApps through the out parameter of StopService.
        /// </summary>
        bool bWasLocatorRunning = false;

        string PSLocatorService = "PSLocatorService";
        string XLAnalyzerService = "XLAnalyzerSrv";

        public SettingsMover(IDeployLog log)
        {
            this.log = log;
        }

        DeployParams Params { get { return DeployParams.Instance; } }

        /// <summary>
        /// Stop the XLAnalyzerSrv and PSLocatorService
        /// </summary>
        /// <returns></returns>
        public bool StopUsingApps()
        {
            bool bSuccess = PsOEMAction.StopService(PSLocatorService, out bWasLocatorRunning, log);
            
            // Don't stop Analyzer service unless it already existed,
            // or it will require a reboot after install to fully start the service. 
            // Except for EMBARC system, when we will know to reboot for system validation.
            if (PsOEMAction.ServiceActive(XLAnalyzerService) || Params.SelectedDeployConfig?.OemInfo.Package == PsOEMInfo.OEMPackage.RENTAVIA_EMBARC_LE144)
            {
                // The &= keeps a false from the locator stop even if the analyzer stop succeeds.
                bSuccess &= PsOEMAction.StopService(XLAnalyzerService, log);
            }
            return bSuccess;
        }

        /// <summary>
        /// Restart the PSLocatorService
        /// </summary>
        /// <returns></returns>
        public bool RestartUsingApps()
        {
            return PsOEMAction.StartService("PSLocatorService", log);
        }

        /// <summary>
        /// Lists all definition files
        /// </summary>
        private string[] ListDefinitionFiles(string Dir)
        {
            // Only the top level of Dir is searched, and each extension is gathered separately, so
            // the list is grouped by type rather than sorted by name.
            List<string> fileList = new List<string>();
            fileList.AddRange(Directory.GetFiles(Dir, "*.xml"));
            fileList.AddRange(Directory.GetFiles(Dir, "*.ini"));
            fileList.AddRange(Directory.GetFiles(Dir, "*.mmx"));
            fileList.AddRange(Directory.GetFiles(Dir, "*.wav"));
            fileList.AddRange(Directory.GetFiles(Dir, "*.mtg"));  //	Needed in overwrite situation.  (Created if after install.) 

            return fileList.ToArray();
        }

        /// <summary>
        /// Saves the current ddfs to a backup directory
        /// </summary>
        public bool SaveBackup()
        {
            // check if definitions directory exists
            string sourFolder = Params.SelectedDeployConfig?.DestPath;
            // A missing or unset destination is not an error, because a first deployment has
            // nothing to back up.
            if(string.IsNullOrEmpty(sourFolder) || !Directory.Exists(sourFolder))
            {
                log.Info("Skipping backup: no definitions found at {0}", sourFolder);
                return true;
            }

            // create a backup directory
            string destFolder = Params.SelectedDeployConfig?.DestPath;
            // For example, C:\Defs becomes C:\Defs.YYYYMMDD, and if that exists the loop tries
            // C:\Defs.YYYYMMDD(1), then (2), and so on.
            destFolder += DateTime.Now.ToString(".yyyyMMdd");
            string dir = destFolder;
            for(int i = 1; i < 1000; ++i)
            {
                // If every name up to (999) already exists, the loop ends on that last existing
                // name, and its files are overwritten.
                if(!Directory.Exists(dir))
                    break;
                
                dir = string.Format("{0}({1})", destFolder, i);
            }
            destFolder = dir;

            log.Info("Backing up old definitions:");
            log.Info("> From: {0}", sourFolder);
            log.Info("> To: {0}", destFolder);

            // copy definition
            try
            {
                // Files copied before an exception stay in the backup folder, and the method
                // returns false.
                Directory.CreateDirectory(destFolder);

                string[] fileList = ListDefinitionFiles(sourFolder);

                foreach(string file in fileList)
                {
                    // Only file names are kept, which matches the flat listing from
                    // ListDefinitionFiles.
                    string dest = Path.Combine(destFolder, Path.GetFileName(file));

                    // copy
                    File.Copy(file, dest, true);
                }


                log.Info("> Success: copied {0} files", fileList.Length);
            }
            catch(Exception ex)
            {
                log.Error(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copy definition files
        /// </summary>
        public bool DeployDefinitions()
        {
            string sourFolder = Params.SelectedDeployConfig?.FromPath;
            // The configured source path is passed through ExtendFromPath before it is checked.
            sourFolder = Params.ExtendFromPath(sourFolder);
            if(string.IsNullOrEmpty(sourFolder) || !Directory.Exists(sourFolder))
            {
                log.Error("From path invalid {0}", sourFolder);
                return false;
            }

            string destFolder = Params.SelectedDeployConfig?.DestPath;
            // The destination folder does not have to exist yet; if it is missing, File.Copy
            // throws, which is logged and returned as false.
            if(string.IsNullOrEmpty(destFolder))
            {
                log.Error("Definitions path invalid {0}", destFolder);
                return false;
            }

            
            log.Info("Copying new definitions:");
            log.Info("> From: {0}", sourFolder);
            log.Info("> To: {0}", destFolder);

            // copy definition
            try
            {
                string[] fileList = ListDefinitionFiles(sourFolder);

                foreach(string file in fileList)
                {
                    string dest = Path.Combine(destFolder, Path.GetFileName(file));

                    FileInfo fiDest = new FileInfo(dest);
                    if(fiDest.Exists)
                    {
                        // try setting isReadOnly to false - it looks like readOnly-ness from source file
                        // might be copied to destination, 
                        // see https://stackoverflow.com/questions/2379132/preserving-readonly-file-attribute-when-copying-file-in-c-sharp
                        fiDest.IsReadOnly = false;
                        // Refresh reloads the cached attributes after the change, before the file
                        // is overwritten.
                        fiDest.Refresh();
                    }
            
                    // copy
                    File.Copy(file, dest, true);

                    // A new FileInfo reads the attributes of the copied file, which come from the
                    // source.
                    FileInfo fi = new FileInfo(dest);
                    if(fi.IsReadOnly)
                    {
                        // The file does not have a newer timestamp,
                        // and if read-only the app won't process it. 
                        fi.IsReadOnly = false;    
                    }
                    
                }

                log.Info("> Success: copied {0} files", fileList.Length);
            }
            catch(Exception ex)
            {
                log.Error(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rewrite the <AppData>\CommonSettings.xml so that the new CurrentSupportFilePath is active
        /// </summary>
        public bool DeployValues()
        {
            // With no selected configuration, nothing is written and the method still reports
            // success.
            var deploy = Params.SelectedDeployConfig;
            if(deploy != null)
            {
                PsCommonSettings.CurrentSupportFilePath = deploy.DestPath;
                PsCommonSettings.CurrentPrefStoreType = deploy.PrefStoreType;
                // For example, ShareDefs true gives ShareTypes.Folder, and false gives
                // ShareTypes.LocalOnly.
                PsCommonSettings.CurrentShareType = deploy.ShareDefs ? (int)PsCommonSettings.ShareTypes.Folder : (int)PsCommonSettings.ShareTypes.LocalOnly;
                if(deploy.ShareDefs)   //	Must come after CurrentShareType
                {
                    PsCommonSettings.CurrentSharePath = deploy.SharePath;
                }
                
                
                if (deploy.ImagingPath != "")
                {
                    // The preferences file is the file named by DefaultPrefFileFullName, inside
                    // the new DestPath, so DestPath must already contain it.
                    try
                    {
                        PsPrefsFile file = new PsPrefsFile();
                        string sPrefPath = Path.Combine(deploy.DestPath, Path.GetFileName(PsCommonSettings.DefaultPrefFileFullName));
                        file.Load(sPrefPath);
                        file.SetPrefString("Insight\\Settings", "LanrelorSourceImagingRootDir", deploy.ImagingPath);
                        file.Save(sPrefPath);
                        log.Info("ImagingDirectory set to '" + deploy.ImagingPath + "'");
                    }
                    catch (Exception ex)
                    {
                        // A failure here is only logged, and DeployValues still returns true.
                        log.Error("ImagingDirectory not set: '" + ex.Message + "'");
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Run OEM-specific steps
        /// </summary>
        internal bool DeployOemSpecific()
        {
            // A missing configuration or the None package counts as nothing to do and returns
            // success.
            if(Params.SelectedDeployConfig == null || Params.SelectedDeployConfig.OemInfo.Package == PsOEMInfo.OEMPackage.None)
                return true;

            return PsOEMAction.ConfigureOEM(Params.SelectedDeployConfig.OemInfo, log);
        }
        /// <summary>
        /// Uses the same guard as DeployOemSpecific and then passes the OEM info to
        /// InformOemManualSteps.
        /// </summary>
        internal bool InformOemManualSteps()
        {
            if (Params.SelectedDeployConfig == null || Params.SelectedDeployConfig.OemInfo.Package == PsOEMInfo.OEMPackage.None)
                return true;

            return PsOEMAction.InformOemManualSteps(Params.SelectedDeployConfig.OemInfo, log);
        }
        /// <summary>
        /// Run custom tool after deploy
        /// </summary>
        public bool RunExtraTool(string path)
        {
            try
            {
                // A relative path is resolved against the current working directory.
                string file = Path.GetFullPath(path);
                int exitCode;

                log.Info("Running {0}", file);

                // The doubled quotes make the command line /c ""C:\My Tools\x.bat""; cmd removes
                // the outer pair and keeps the quoted path, so spaces in the path still work.
                var startInfo = new ProcessStartInfo("cmd.exe", "/c \"\"" + file + "\"\"")
                {
                    CreateNoWindow = false,
                    UseShellExecute = false,
                };

                Process deployProc = Process.Start(startInfo);

                // Blocks the calling thread until the tool exits.
                deployProc.WaitForExit();
                exitCode = deployProc.ExitCode;
                deployProc.Close();

                // The exit code is only logged, so a tool that exits with an error still returns
                // true.
                log.Info("ExitCode: {0}", exitCode);
            }
            catch (Exception ex)
            {
                log.Error("Exception: {0}", ex.Message);
                return false;
            }

            return true;
        }
    }
}
