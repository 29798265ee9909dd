/*
 * Configures external software packages on the local machine: ConfigureOEM dispatches on the
 * package value to FixXltek, FixNeurovirtual or FixNihonKohden, each of which edits registry
 * values, an INI file or an XML settings file and reports success as a bool. FixXltek is the
 * longest path: it stops the XltekSvcName service if it was active, reads a definitions-file path
 * from the preferences XML, writes it to three registry locations, sets a service logon account,
 * installs a workspace file and restarts the service. Stopping goes through StopService, then
 * StopServiceRetry, then StopServiceSilent, and can block on a Retry/Cancel dialog; StartService
 * and ServiceActive query and start services directly. Registry keys are obtained through
 * CreateOrOpen, which can redirect HKLM "Software\" paths in a 64-bit process.
 * InformOemManualSteps shows a modal message box for packages that need manual work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using log4net;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Management;
using System.Text;

namespace JalveTia
{
    /// <summary>
    /// Provide actions to configure OEM devices according to <see cref="PsOEMInfo.OEMPackage"/> values in the user settings.
    /// </summary>
    public class PsOEMAction
    {
        /// <summary>
        /// Configure the specified OEM.
        /// </summary>
        /// <param name="oem">The OEM descriptor.</param>
        /// <param name="log">An optional log.</param>
        /// <returns>True if the operation was successful.</returns>
        /// <remarks>See the <see cref="PsOEMAction"/> class for operation context.</remarks>
        public static bool ConfigureOEM(PsOEMInfo.OEMInfo oem, IDeployLog log)
        {
            // Each configurable package logs its friendly name and returns the result of its own
            // Fix method; None needs no work and counts as success, while ProFusionEEG and any
            // unlisted value are logged as errors and return false.
            switch (oem.Package)
            {
                case PsOEMInfo.OEMPackage.Xltek:
                    if (log != null)
                    {
                        log.Info("Configuring {0}...", oem.FriendlyName);
                    }

                    // An empty preference path makes FixXltek fall back to
                    // PsCommonSettings.DefaultPrefFileFullName, because it tests the argument with
                    // string.IsNullOrEmpty.
                    return FixXltek("", log);
                case PsOEMInfo.OEMPackage.BWAnalysis:
                    if (log != null)
                    {
                        log.Info("Configuring {0}...", oem.FriendlyName);
                    }

                    // FixNeurovirtual needs oem.InstallLocation to find its INI file, so the whole
                    // descriptor is passed rather than just the log.
                    return FixNeurovirtual(oem, log);
                case PsOEMInfo.OEMPackage.NihonKohden:
                    if (log != null)
                    {
                        log.Info("Configuring {0}...", oem.FriendlyName);
                    }

                    return FixNihonKohden(log);
                case PsOEMInfo.OEMPackage.None:
                    return true;
                case PsOEMInfo.OEMPackage.ProFusionEEG:
                default:
                    if (log != null)
                    {
                        log.Error("No known config steps: {0}", oem.FriendlyName);
                    }

                    return false;
            }
        }

        /// <summary>
        /// Stop a service.
        /// </summary>
        /// <param name="Name">Case-insensitive name of the service.</param>
        /// <param name="WasRunning">Whether the service was running before we stopped it.</param>
        /// <param name="Log">An optional activity log.</param>
        /// <returns>Whether the operation was successful.</returns>
        /// <remarks>
        /// Method works in all scenarios where we try to stop service except when service is operable.
        /// </remarks>
        public static bool StopService(string Name, out bool WasRunning, IDeployLog Log = null)
        {
            // WasRunning is assigned false here and nothing below changes it; the stop itself goes
            // through StopServiceRetry with prompting on, so a failure can show a retry dialog.
            WasRunning = false;
            return StopService(Name, Log);
        }

        /// <summary>
        /// Stop a service and take no action other than to determine the final state of the service.
        /// </summary>
        /// <param name="Name">Case-insensitive name of the service.</param>
        /// <param name="Message">Details about success conditions if method succeeds or failure details if it fails.</param>
        /// <returns>Whether the operation was successful.</returns>
        /// <remarks>
        /// Method works in all scenarios where we try to stop service except when service is operable.
        /// </remarks>
        public static bool StopServiceSilent(string Name, out string Message)
        {
            // Shows no UI and writes no log: every outcome, including exceptions, comes back as a
            // bool plus a readable Message, which StopServiceRetry puts in its dialog and logs.
            ServiceController controller;
            TimeSpan waitTime;

            try
            {
                // ServiceController matches the name case-insensitively; a missing service shows
                // up when the handle or status is read, and any exception there lands in the catch
                // below.
                controller = new ServiceController(Name);
                // Check if the service is installed
                if (controller.ServiceHandle == null)
                {
                    Message = string.Format("Service {0} cannot be stopped: not installed", Name);
                    return false;
                }
                // The status is read once and kept so the default branch can name the original
                // state in its messages even after Refresh has changed controller.Status.
                ServiceControllerStatus status = controller.Status;
                // Each wait below is bounded by 30 seconds; the StartPending branch waits twice,
                // so it can block for up to about 60 seconds.
                waitTime = TimeSpan.FromSeconds(30);

                switch (status)
                {
                    case ServiceControllerStatus.Running:
                        // Stop only sends the request; WaitForStatus blocks until Stopped or the
                        // timeout, and when the timeout passes it throws, which the catch turns
                        // into a false result.
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, waitTime);
                        // Refresh is needed because ServiceController caches Status; without it
                        // the check below would compare the value read before the wait.
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Stopped)
                        {
                            Message = string.Format("Service {0} failed to change from  Running to Stopped status in {1} seconds.", Name, waitTime.TotalSeconds.ToString());
                            return false;
                        }
                        Message = string.Format("Service {0} stopped from Running status.", Name);
                        return true;
                    case ServiceControllerStatus.StartPending:
                        // For the service to stop, it needs to be Running first. So wait until it is Running
                        controller.WaitForStatus(ServiceControllerStatus.Running, waitTime);

                        // Once the service has reached Running it can accept the stop request,
                        // which then gets its own 30-second wait for Stopped.
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Stopped)
                        {
                            Message = string.Format("Service {0} failed to change from  StartPending to Stopped status in {1} seconds.", Name, waitTime.TotalSeconds.ToString());
                            return false;
                        }
                        Message = string.Format("Service {0} stopped from StartPending status.", Name);
                        return true;
                    case ServiceControllerStatus.Stopped:
                        // An already stopped service counts as success and no control request is
                        // sent.
                        Message = string.Format("Service {0} already stopped.", Name);
                        return true;
                    case ServiceControllerStatus.StopPending:
                        // Wait for the service until it is Stopped
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Stopped)
                        {
                            Message = string.Format("Service {0} failed to change from  StopPending to Stopped status in {1} seconds.", Name, waitTime.TotalSeconds.ToString());
                            return false;
                        }
                        Message = string.Format("Service {0} stopped from StopPending status.", Name);
                        return true;
                    case ServiceControllerStatus.Paused:
                    default:
                        // Paused and any other state take the same path as Running: send a stop
                        // and wait for Stopped; the message uses the saved status, e.g. "stopped
                        // from Paused status."
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Stopped)
                        {
                            Message = string.Format("Service {0} failed to change from  {2} to Stopped status in {1} seconds.", Name, waitTime.TotalSeconds.ToString(), status);
                            return false;
                        }
                        Message = string.Format("Service {0} stopped from {1} status.", Name, status);
                        return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing service or an expired wait, becomes a false
                // result with the exception text in Message; nothing is rethrown.
                Message = string.Format("Service {0} cannot be started. Details: {1}", Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Start a service.
        /// </summary>
        /// <param name="Name">Case-insensitive name of the service.</param>
        /// <param name="Log">An optional activity log.</param>
        /// <returns>Whether the operation was successful.</returns>
        /// <remarks>
        /// Method works in all scenarios where we try to start service except when service is operable.
        /// </remarks>
        public static bool StartService(string Name, IDeployLog Log = null)
        {
            // Reports through the optional log instead of an out message; the result is true for a
            // service that is already Running or reaches Running within the waits.
            ServiceController controller;
            TimeSpan waitTime;

            try
            {
                controller = new ServiceController(Name);
                // Check if the service is installed
                if (controller.ServiceHandle == null)
                {
                    if (Log != null) { Log.Error("Service {0} cannot be started: not installed", Name); }
                    return false;
                }
                waitTime = TimeSpan.FromSeconds(30);

                // Status is read fresh for the switch; every branch that waits calls Refresh
                // before rechecking because the controller caches the value.
                switch (controller.Status)
                {
                    case ServiceControllerStatus.Running:
                        if (Log != null) { Log.Info("Service {0} already running.", Name); }
                        // No start request is sent for a service that is already running.
                        return true;
                    case ServiceControllerStatus.StartPending:
                        // Service cannot be started while in StartPending status: wait until [hopefully] it reaches Running
                        controller.WaitForStatus(ServiceControllerStatus.Running, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Running)
                        {
                            if (Log != null) { Log.Error("Service {0} failed to change from  StartPending to Running status in {1} seconds.", Name, waitTime.TotalSeconds.ToString()); }
                            return false;
                        }
                        return true;
                    case ServiceControllerStatus.Stopped:
                        // Start is issued only from Stopped; it returns after sending the request,
                        // so success is decided by the wait and the refreshed status.
                        controller.Start();
                        controller.WaitForStatus(ServiceControllerStatus.Running, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Running)
                        {
                            if (Log != null) { Log.Error("Service {0} failed to change from  Stopped to Running status in {1} seconds.", Name, waitTime.TotalSeconds.ToString()); }
                            return false;
                        }
                        return true;
                    case ServiceControllerStatus.StopPending:
                        // Service cannot be started while in Stop Pending: as StopPending applies to all stop conditions, wait until it is Stopped, then start
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Stopped)
                        {
                            if (Log != null) { Log.Error("Service {0} failed to change from  StopPending to Stopped status in {1} seconds.", Name, waitTime.TotalSeconds.ToString()); }
                            return false;
                        }
                        // Service now considered Stopped, so start service
                        controller.Start();
                        // This second 30-second wait follows the earlier one, so the StopPending
                        // path can take up to about 60 seconds.
                        controller.WaitForStatus(ServiceControllerStatus.Running, waitTime);
                        controller.Refresh();
                        if (controller.Status != ServiceControllerStatus.Running)
                        {
                            if (Log != null) { Log.Error("Service {0} failed to change from  Stopped to Running status in {1} seconds.", Name, waitTime.TotalSeconds.ToString()); }
                            return false;
                        }
                        return true;
                    case ServiceControllerStatus.Paused:
                    default:
                        // Service NEEDS to be Stopped to start
                        if (Log != null) { Log.Error("Service {0} had unexpected initial status! ({1})", Name, (int)controller.Status); }
                        // Paused and unknown states are neither resumed nor stopped first; the
                        // method gives up and the log shows the numeric status value.
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, e.g. from a service that is not installed or an expired wait, are
                // logged and turned into false.
                if (Log != null) { Log.Error("Service {0} cannot be started. Details: {1}", Name, ex.Message); }
                return false;
            }
        }

        /// <summary>
        /// Determine if a service is actively starting (StartPending) or started (Running).
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool ServiceActive(string name)
        {
            try
            {
                // All installed services are listed and matched ignoring case; a missing service
                // gives a null status through ?., which fails both comparisons below, so the
                // result is false.
                var status = ServiceController.GetServices()
                    .FirstOrDefault(s => name.Equals(s.ServiceName, StringComparison.OrdinalIgnoreCase))?.Status;

                // Only StartPending and Running count as active; Paused, StopPending and Stopped
                // all return false.
                if (
                    status == ServiceControllerStatus.StartPending ||
                    status == ServiceControllerStatus.Running
                )
                {
                    return true;
                }
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (ArgumentNullException) { }
            catch (ArgumentException) { }
            // Errors from the service manager or bad arguments are swallowed and reported as
            // inactive.
            return false;
        }

        /// <summary>
        /// Set the account username and password that the service will use to log on.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        /// <remarks>
        /// Using WMI to set the log on identity of a service will also implicitly grant the account a "Log on as a service" user right.
        /// </remarks>
        static bool SetServiceAccount(string serviceName, string username, string password, IDeployLog log = null)
        {
            try
            {
                // WMI addresses the service by its Name key, inserted between single quotes in the
                // object path.
                using (var managementObject = new ManagementObject("Win32_Service.Name='" + serviceName + "'"))
                {
                    // Win32_Service.Change takes eleven arguments in a fixed order; the seventh
                    // and eighth are the start account and its password, and null for the others
                    // leaves those settings as they are.
                    object result = managementObject.InvokeMethod("Change", new object[] { null, null, null, null, null, null, username, password, null, null, null });

                    // Change returns a numeric code where 0 means success; the code is compared as
                    // text and logged when it differs.
                    if (result.ToString() != "0")
                    {
                        if (log != null) { log.Error("Service {0} account cannot be set to '{1}'. Error code: {2}", serviceName, username, result); }
                    }
                    else
                    {
                        if (log != null) { log.Info("Service {0} account set to '{1}'", serviceName, username); }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only an exception, such as an unknown service or a WMI failure, makes this
                // method return false.
                if (log != null) { log.Error("Service {0} account cannot be set. Details: {1}", serviceName, ex.Message); }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Service that FixXltek stops before editing settings and restarts afterwards;
        /// ServiceActive finds it by a case-insensitive name match.
        /// </summary>
        private static string XltekSvcName = "XLAnalyzerSrv";


        /// <summary>
        /// Walks nested Key elements by their name attribute, one backslash-separated segment per
        /// level, and returns the first element matching the full path or null. For
        /// "PSMMarker\Settings" the segments are "PSMMarker" and "Settings" and the remainder
        /// passed down is "Settings"; a child named "PSMMarker" whose subtree lacks "Settings" is
        /// skipped and later siblings with the same name are still tried.
        /// </summary>
        private static XmlNode SelectLanrelorPrefNode(XmlNode root, string path)
        {
            if (root == null)
            {
                // A null root, e.g. when SelectSingleNode found no matching top element, ends the
                // search with null rather than throwing.
                return null;
            }

            string[] pathelements = path.Split('\\');
            // The remainder is everything after the first segment and its separator; with a single
            // segment it is empty and unused.
            string subpath = pathelements.Length > 1 ? path.Substring(pathelements[0].Length + 1) : "";
            foreach (XmlNode node in root.SelectNodes("Key"))
            {
                // Every Key child is expected to carry a name attribute; names are compared
                // case-sensitively.
                if (node.Attributes["name"].Value == pathelements[0])
                {
                    if (pathelements.Length == 1)
                    {
                        return node;
                    }
                    else
                    {
                        XmlNode n = SelectLanrelorPrefNode(node, subpath);
                        if (n != null)
                        {
                            return n;
                        }
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Opens sPath under root for writing and creates it when OpenSubKey returns null, so
        /// callers get a writable key whether or not it existed before.
        /// </summary>
        private static RegistryKey CreateOrOpen(RegistryKey root, string sPath)
        {
            // On a 64-bit computer, 32-bit services and hardware configuration applications can view and modify this setting using the Reg.exe or Regedit.exe tools in
            // the %systemroot%\syswow64 directory
            if (root == Registry.LocalMachine && IntPtr.Size == 8 &&
                sPath.StartsWith(@"Software\"))
            {
                // Applies only to HKLM in a 64-bit process and only when the path begins with
                // exactly "Software\", since StartsWith is case-sensitive here; those nine
                // characters are replaced, so "Software\A\B" becomes "Software\Wow6432Node\A\B",
                // while a path written "SOFTWARE\..." passes through unchanged.
                sPath = @"Software\Wow6432Node\" + sPath.Substring(9);
            }

            RegistryKey key = root.OpenSubKey(sPath, true);
            if (key == null)
            {
                // CreateSubKey creates any missing intermediate keys and returns the key opened
                // for writing.
                key = root.CreateSubKey(sPath);
            }
            return key;
        }


        /// <summary>
        /// Update Xltek configuration on the local machine
        /// </summary>
        /// <returns></returns>
        public static bool FixXltek(string sPrefFile = null, IDeployLog log = null)
        {
            // ////////////////////////////////////////////////////////////////////////
            // Stop the collector
            bool bStarted = false;

            // Only a service that was active before is restarted, at the end or when a later step
            // fails.
            if (ServiceActive(XltekSvcName))
            {
                if (log != null) { log.Info("Stopping the " + XltekSvcName + " service..."); }

                // StopService goes through StopServiceRetry with prompting on, so a failed stop
                // can block on a Retry/Cancel dialog before this returns false.
                if (!StopService(XltekSvcName, log))
                {
                    if (log != null) { log.Error("Failed to stop the " + XltekSvcName + " service."); }
                    return false;
                }

                bStarted = true;
            }

            if (log != null) { log.Info("Setting up Xltek..."); }

            // ////////////////////////////////////////////////////////////////////////
            // Extract MMX path from XML file
            if (string.IsNullOrEmpty(sPrefFile))
            {
                // A null or empty argument, including the empty string passed by ConfigureOEM,
                // selects the default preferences file.
                sPrefFile = PsCommonSettings.DefaultPrefFileFullName;
            }
            if (log != null) { log.Info("> XML path = \"{0}\"", sPrefFile); }
            // This default is kept when the XML has no matching node or no DefinitionsFile value;
            // only a load or parse failure aborts.
            string sMMXPath = "Trend Settings Version P14.mmx";     // default
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(sPrefFile);
                // The definitions path lives under nested Key elements named PSMMarker then
                // Settings below the top element, each matched by its name attribute.
                XmlNode rootnode = SelectLanrelorPrefNode(
                    doc.SelectSingleNode("Lanrelor"),
                    @"PSMMarker\Settings"
                );

                if (rootnode != null)
                {
                    // If several Value elements are named DefinitionsFile, the last one wins;
                    // surrounding double quotes are stripped, so "a.mmx" in quotes becomes a.mmx.
                    foreach (XmlElement subnode in rootnode.SelectNodes("Value"))
                    {
                        if (subnode.Attributes["name"].Value == "DefinitionsFile")
                        {
                            sMMXPath = subnode.InnerText;
                            sMMXPath = sMMXPath.Trim('\"');
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (log != null) { log.Error("Unable to resolve MMX path: \"{0}\"", ex.Message); }
                // The service is restarted on this early exit so a failed configuration does not
                // leave it stopped.
                if (bStarted) { StartService(XltekSvcName, log); }
                return false;
            }
            if (log != null) { log.Info("> MMX path = {0}", sMMXPath); }


            // ////////////////////////////////////////////////////////////////////////
            // Set values
            try
            {
                // Xltek requires HKEY_LOCAL_MACHINE key to have run-time changes communicated to it
                RegistryKey keyW;
                // The path starts with "SOFTWARE\" in capitals, so CreateOrOpen's case-sensitive
                // redirect leaves it as written.
                keyW = CreateOrOpen(Registry.LocalMachine,
                                @"SOFTWARE\ExcelTech\NeuroWorks EEG\Settings");

                if (keyW != null)
                {
                    keyW.SetValue("MMBSOverrideDefinitionsFile", sMMXPath);
                    // Both values go into the same key; the int 0 is stored by SetValue as a
                    // DWORD, the path as a string.
                    keyW.SetValue("MMBSUseCurrentDefinitionsFile", 0);
                    if (log != null) { log.Info("> Wave is set"); }
                }
                else
                {
                    if (log != null) { log.Error("> Wave key not found"); }
                }


                // HKEY_USERS key is used to service requests
                NTAccount acct = new NTAccount(System.Environment.UserName);
                // HKEY_USERS is keyed by SID strings, so the current user name is mapped to its
                // SID; Translate throws when the name cannot be mapped, which the catch below
                // reports before restarting the service.
                SecurityIdentifier sid = (SecurityIdentifier)acct.Translate(typeof(SecurityIdentifier));

                // For example a SID S-1-5-21-...-1001 yields
                // "S-1-5-21-...-1001\Software\...\PSMMarker\Settings"; Registry.Users is not HKLM,
                // so CreateOrOpen never redirects it.
                string sKeyPath = string.Format(@"{0}\Software\Lanrelor\PSMMarker\Settings", sid.ToString());
                RegistryKey keyP = CreateOrOpen(Registry.Users, sKeyPath);
                if (keyP != null)
                {
                    keyP.SetValue("DefinitionsFile", sMMXPath);
                    if (log != null) { log.Info("> " + XltekSvcName + " key is set"); }
                }
                else
                {
                    if (log != null) { log.Error("> " + XltekSvcName + " key not found"); }
                }

                // Current User key is used by PSLocator instances.
                RegistryKey keyC;
                // The same DefinitionsFile value is written a third time under HKCU; CreateOrOpen
                // only redirects HKLM paths, so this one is used as written.
                keyC = CreateOrOpen(Registry.CurrentUser,
                                @"Software\Lanrelor\PSMMarker\Settings");

                if (keyC != null)
                {
                    keyC.SetValue("DefinitionsFile", sMMXPath);
                    if (log != null) { log.Info("> 'Lanrelor default' is set"); }
                }
                else
                {
                    if (log != null) { log.Error("> 'Lanrelor default' key not found"); }
                }

            }
            catch (Exception ex)
            {
                if (log != null) { log.Error(ex.Message); }
                // Any registry or SID failure skips the remaining steps, including the account and
                // workspace setup, and restarts the service if it had been stopped.
                if (bStarted) { StartService(XltekSvcName, log); }
                return false;
            }

            // Runs only after the registry writes succeeded; the results of this call and of
            // XltekSetupWorkspace are logged inside those methods and do not change what FixXltek
            // returns.
            SetServiceAccount("PSLocatorService", @".\xluser", "<xluser-password>", log);

            XltekSetupWorkspace(log);

            // ////////////////////////////////////////////////////////////////////////
            // Start the collector
            if (bStarted)
            {
                if (log != null) { log.Info("Starting the " + XltekSvcName + " service..."); }

                // A failed restart makes the whole method return false even though every setting
                // was already written.
                if (!StartService(XltekSvcName, log))
                {
                    if (log != null) { log.Error("Failed to start the " + XltekSvcName + " service."); }
                    return false;
                }
            }

             return true;
        }

        private static bool XltekSetupWorkspace(IDeployLog log = null)
        {
            try
            {
                // The install root is read from HKLM; CreateOrOpen creates this key if it is
                // missing, in which case DfltLocation is absent and the method stops below.
                const string KeyXltekRoot = @"SOFTWARE\ExcelTech\NeuroWorks\General";
                RegistryKey xltekRootKey = CreateOrOpen(Registry.LocalMachine, KeyXltekRoot);
                string xltekRoot = xltekRootKey.GetValue("DfltLocation") as string;
                if (string.IsNullOrEmpty(xltekRoot))
                {
                    if (log != null) { log.Error("> Failed to find NeuroWorks install path."); }
                    return false;
                }

                string settingsFolder = Path.Combine(xltekRoot, "Settings");
                // The Settings folder must already exist under the install root; it is not created
                // here.
                if (string.IsNullOrEmpty(settingsFolder) || !Directory.Exists(settingsFolder))
                {
                    if (log != null) { log.Error("> The NeuroWorks directory could not be determined."); }
                    return false;
                }

                // The pristine workspace is expected in a lanrelorbackup folder next to the
                // running application, located through the AppDomain base directory.
                string wksFile = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lanrelorbackup"), "Xltek_Lanrelor_Pristine.wks");
                if (!File.Exists(wksFile))
                {
                    if (log != null) { log.Error("> Failed to find the pristine Xltek Lanrelor workspace at \"{0}\".", wksFile); }
                    return false;
                }

                string outFile = Path.Combine(settingsFolder, "Lanrelor.wks");
                // An existing workspace is never overwritten, so changes made to it survive
                // repeated runs.
                if (!File.Exists(outFile))
                {
                    File.Copy(wksFile, outFile);
                    var fileInfo = new FileInfo(outFile);
                    // File.Copy carries over the source's attributes, so a read-only source would
                    // give a read-only target; the flag is cleared so the installed copy can be
                    // edited.
                    if (fileInfo.IsReadOnly) { fileInfo.IsReadOnly = false; }
                }
                else
                {
                    if (log != null) { log.Info("> The Xltek Lanrelor workspace is already installed."); }
                }

                // The workspace selection is written per user under HKCU on every successful pass,
                // whether or not the file was just copied.
                RegistryKey workspaceKey = CreateOrOpen(Registry.CurrentUser, @"SOFTWARE\ExcelTech\NeuroWorks EEG\Settings");
                workspaceKey?.SetValue("Workspace", "Lanrelor - Right|ini|common");
            }
            catch (Exception ex)
            {
                if (log != null) { log.Error(ex.Message); }
                return false;
            }

            if (log != null) { log.Info("> Installed the Xltek Lanrelor workspace."); }

            return true;
        }

        // ////////////////////////////////////////////////////////////////////////
        // 2. NeuroVirtual
        public static bool FixNeurovirtual(PsOEMInfo.OEMInfo oem, IDeployLog log = null)
        {
            // Without a known install folder there is no INI path, so the method fails without
            // touching any file.
            if (string.IsNullOrEmpty(oem.InstallLocation))
            {
                if (log != null) { log.Info("BWAnalysis installation path is unknown"); }
                return false;
            }

            string sIniFile = Path.Combine(oem.InstallLocation, "BWAnalysis.ini");
            if (log != null) { log.Info("Updating '{0}'", sIniFile); }
            try
            {
                // Output goes to a temporary sibling file first, so the original stays untouched
                // until the whole file has been rewritten.
                string sTmpFile = sIniFile + ".lanrelor";

                // Reader and writer share Encoding.Default so the rewritten text is saved in the
                // same encoding it was read with.
                using (StreamReader streamReader = new StreamReader(sIniFile, Encoding.Default))
                {
                    using (StreamWriter streamWriter = new StreamWriter(sTmpFile, false, Encoding.Default))
                    {
                        string line;
                        string section = "";
                        while ((line = streamReader.ReadLine()) != null)
                        {
                            string newLine = line;
                            // Any line starting with '[' begins a new section; its trimmed text is
                            // remembered and later lines are judged against it until the next
                            // header.
                            if (line.StartsWith("["))
                            {
                                section = line.Trim();
                            }

                            // Only keys inside [Acquisition] are changed; keys of the same name in
                            // other sections pass through as they were.
                            if (section == "[Acquisition]")
                            {
                                int pos = newLine.IndexOf('=');

                                // pos > 0 skips lines with no '=' and lines that start with it, so
                                // blank and comment lines are copied unchanged.
                                if (pos > 0)
                                {
                                    // Keys are compared exactly after trimming, e.g. "AutoSave =
                                    // 0" yields key AutoSave and is replaced by AutoSave=1, and
                                    // "AutoSaveDelay=5" becomes AutoSaveDelay=2; keys that are
                                    // missing are not added.
                                    string key = newLine.Substring(0, pos).Trim();
                                    if ("AutoSave" == key)
                                    {
                                        newLine = "AutoSave=1";
                                    }
                                    else if ("AutoSaveDelay" == key)
                                    {
                                        newLine = "AutoSaveDelay=2";
                                    }
                                }
                            }
                            // WriteLine ends every line with the writer's newline, so line endings
                            // in the output are uniform.
                            streamWriter.WriteLine(newLine);
                        }
                    }
                }

                string sBakFile = sIniFile + ".bak";
                // File.Delete does not throw when the file is missing, so only a previous backup
                // is removed; the original then becomes the new .bak and the temporary file takes
                // its name.
                File.Delete(sBakFile);
                File.Move(sIniFile, sBakFile);
                File.Move(sTmpFile, sIniFile);
                if (log != null) { log.Info("Update complete. Original file saved to '{0}'", sBakFile); }
            }
            catch (Exception ex)
            {
                // Any read, write or move failure is logged with the INI path and reported as
                // false.
                if (log != null) { log.Error("Failed to modify '{0}': {1}", sIniFile, ex.Message); }
                return false;
            }

            return true;
        }


        // ////////////////////////////////////////////////////////////////////////
        // 3. Nihon Kohden
        public static bool FixNihonKohden(IDeployLog log = null)
        {

            if (log != null) { log.Info("Setting up Nihon Kohden..."); }

            try
            {
                RegistryKey key;
                // The path already names WOW6432Node in capitals, so CreateOrOpen's case-sensitive
                // "Software\" check leaves it unchanged and no second Wow6432Node is added.
                key = CreateOrOpen(Registry.LocalMachine,
                                @"SOFTWARE\WOW6432Node\NFX\EegExMgr");

                string sPath = key.GetValue("IniFilePath") as string;
                if (string.IsNullOrEmpty(sPath))
                {
                    // A missing IniFilePath value means the install location is unknown; this exit
                    // returns false without logging.
                    return false;
                }

                string folder = Path.GetDirectoryName(sPath);
                // The settings file sits in an MMFrame folder beside the INI file, e.g. an INI at
                // D:\App\x.ini gives D:\App\MMFrame\MMFrame.setting.
                string settingsDocPath = Path.Combine(folder, "MMFrame", "MMFrame.setting");

                XmlDocument doc = new XmlDocument();
                XmlNode rootNode = null;
                XmlElement settingNode = null;

                // An existing file is loaded so its other content is kept; only the first setting
                // element under MMFrameSettings is reused.
                if (File.Exists(settingsDocPath))
                {
                    doc.Load(settingsDocPath);
                    if (doc != null)
                    {
                        rootNode = doc.SelectSingleNode("MMFrameSettings");
                        if (rootNode != null)
                        {
                            settingNode = rootNode.SelectSingleNode("setting") as XmlElement;
                        }
                    }
                }

                // With no file, or a file lacking MMFrameSettings at the top, a new root is
                // appended; a loaded document that already has a different root element cannot
                // take a second one, so AppendChild throws and the catch returns false.
                if (rootNode == null)
                {
                    rootNode = doc.CreateNode(XmlNodeType.Element, "MMFrameSettings", "");
                    if (rootNode == null)
                    {
                        if (log != null) { log.Error("> Failed to create the NK frame settings XML node."); }
                        return false;
                    }
                    doc.AppendChild(rootNode);
                }

                // creatingSettings records whether the element is new, because only a new element
                // must be attached to the root after its attributes are set.
                bool creatingSettings = settingNode == null;
                if (creatingSettings)
                {
                    settingNode = doc.CreateNode(XmlNodeType.Element, "setting", "") as XmlElement;
                    if (settingNode == null)
                    {
                        if (log != null) { log.Error("> Failed to create the NK settings XML node."); }
                        return false;
                    }
                }

                // Both attributes are set whether the element is new or existing, overwriting any
                // earlier values.
                settingNode.SetAttribute("MinimizeToolbar", "true");
                settingNode.SetAttribute("MMToolbarIconSize", "Medium");

                if (creatingSettings)
                {
                    var addedNode = rootNode.AppendChild(settingNode);
                    if (addedNode == null)
                    {
                        if (log != null) { log.Error("> Failed to append the NK settings XML node."); }
                        return false;
                    }
                }

                // Attempt to remove the read-only attribute.
                bool reset = false;
                FileAttributes attributes = new FileAttributes();
                // The read-only flag is cleared only on an existing file so Save can overwrite it;
                // the original attributes are kept to be put back after saving.
                if (File.Exists(settingsDocPath))
                {
                    attributes = File.GetAttributes(settingsDocPath);
                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        if (log != null) { log.Info("Removing r/o attribute from '{0}'", settingsDocPath); }
                        File.SetAttributes(settingsDocPath, attributes & ~FileAttributes.ReadOnly);
                        reset = true;
                    }
                }

                // Save creates the file when it did not exist; the MMFrame folder is not created
                // here, so a missing folder makes Save throw.
                doc.Save(settingsDocPath);

                // Attempt to restore the file attributes.
                if (reset) { File.SetAttributes(settingsDocPath, attributes); }
            }
            catch (Exception ex)
            {
                // Registry, XML and file errors all end here as false, with the exception text
                // logged on its own line.
                if (log != null) { log.Error("> Failed to modify the NK settings XML."); }
                if (log != null) { log.Error(ex.Message); }
                return false;
            }

            if (log != null) { log.Info("> Successfully modified the NK settings XML."); }
            return true;
        }

        /// <summary>
        /// Get all OEMs that are configurable.
        /// </summary>
        /// <returns></returns>
        public static List<PsOEMInfo.OEMPackage> GetConfigurableOEMs()
        {
            // The list holds None plus the three packages that ConfigureOEM has a Fix method for;
            // ProFusionEEG, which ConfigureOEM rejects, is not in it.
            return new List<PsOEMInfo.OEMPackage>()
            {
                PsOEMInfo.OEMPackage.None,
                PsOEMInfo.OEMPackage.Xltek,
                PsOEMInfo.OEMPackage.BWAnalysis,
                PsOEMInfo.OEMPackage.NihonKohden
            };
        }

        /// <summary>
        /// Show message box informing user of OEM 'manual' steps to be taken.
        /// </summary>
        /// <param name="oem">The OEM.</param>
        /// <param name="log">An optional log.</param>
        /// <returns>True if message was shown.</returns>
        /// <remarks>
        /// OEMs with configuration complicated enough that user action is likely are expected to
        /// have information for them in their individual case.
        /// </remarks>
        public static bool InformOemManualSteps(PsOEMInfo.OEMInfo oem, IDeployLog log)
        {
            // Only NihonKohden shows a dialog and returns true; every other package is logged as
            // not applicable and returns false.
            switch (oem.Package)
            {
                case PsOEMInfo.OEMPackage.NihonKohden:
                    if (log != null) { log.Info("Inform OEM Manual Steps: NihonKohden..."); }
                    return InformGeneric(oem, log);
                default:
                    if (log != null) { log.Info("Inform OEM Manual Steps: N/A for {0}.", oem.FriendlyName); }
                    break;
            }
            return false;
        }

        internal static bool InformGeneric(PsOEMInfo.OEMInfo oem, IDeployLog log = null)
        {
            // The dialog title starts with the entry executable's name without extension, e.g. an
            // entry assembly at C:\Tools\Deploy.exe gives "Deploy - Manual Steps Required".
            string postCommand =
                Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);

            if (log != null) { log.Info("> Building MessageBox for {0}", oem.FriendlyName); }

            string postMessage = "Please perform the manual configuration steps required when integrating with " +
                oem.FriendlyName + "." +
                "\n\n" +
                "Contact Lanrelor Support for details."
                ;

            string postTitle = postCommand + " - Manual Steps Required";

            if (log != null) { log.Info("> MessageBox show Title=\"{0}\", Text=\"{1}\", Buttons=OK", postTitle, postMessage); }
            // MessageBox.Show is modal and blocks the calling thread until the user clicks OK or
            // closes the box.
            DialogResult dres = MessageBox.Show(
                postMessage,
                postTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);

            if (log != null) { log.Info("> User clicked {0}.", dres.ToString()); }
            // The result is true whenever the box was shown, whatever the user clicked.
            return true;
        }

        /// <summary>
        /// Stop the named service.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Log"></param>
        /// <returns></returns>
        public static bool StopService(string Name, IDeployLog Log = null)
        {
            // Delegates with PromptForRetry left at true, so a failed stop can show the
            // Retry/Cancel dialog.
            return StopServiceRetry(Name, Log);
        }

        /// <summary>
        /// Try to stop a service with an option to retry.  If service cannot be stopped, a dialog prompts the user to retry.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Log"></param>
        /// <param name="PromptForRetry"></param>
        /// <returns></returns>
        public static bool StopServiceRetry(string Name, IDeployLog Log = null, bool PromptForRetry = true)
        {
            string message;
            bool success;

            // Each pass makes a fresh attempt through StopServiceSilent; the loop ends on success,
            // when prompting is off, or when the user does not choose Retry.
            while (true)
            {
                message = String.Empty;
                success = StopServiceSilent(Name, out message);

                // if we don't do retries, we can't fail or we'll throw infinitely
                if (!PromptForRetry | success)
                {
                    return success;
                }

                // The dialog text joins StopServiceSilent's message with a question; any result
                // other than Retry, including closing the box, ends the loop.
                if (System.Windows.Forms.MessageBox.Show(
                    message + " The settings may not successfully be deployed. Do you want to retry stopping the service?",
                    "Failed To Stop Service",
                    MessageBoxButtons.RetryCancel)
                    != DialogResult.Retry)
                {
                    // the service was not successfully stopped and retry isn't wanted, so we log the
                    // failure info message and exit this loop through 'break'
                    break;
                }

                // activate this loop again if the user clicks Retry
                if (Log != null) { Log.Info("Service stop command will be retried."); }
            }

            // if we've exited the while loop with a 'break', we log the failure info and return
            if (Log != null) { Log.Error(message); }
            // After a declined retry, success is false here, so the failure message is logged as
            // an error and false is returned; a successful stop never reaches this log.
            return success;
        }
    }
}
