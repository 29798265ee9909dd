/*
 * Finds an external licensing library's install directory through its COM registration, loads the
 * library's DLL by reflection, and asks it whether a named component is licensed. The constructor
 * creates the license object once, and GetStatus then calls into it through a dynamic reference.
 * Failures are logged and returned as Error rather than thrown, and ApiAvailable tells callers
 * whether loading succeeded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace SolsaTo
{
    public class PsLicense
    {
        /// <summary>
        /// Error covers both a failed load and an exception during a check. Unauthorized covers any
        /// library status other than purchased or expired.
        /// </summary>
        public enum Status
        {
            Purchased,
            Expired,
            Unauthorized,
            Error
        }

        /// <summary>
        /// Both fields stay null when the constructor fails, and ApiAvailable and GetStatus rely on
        /// that.
        /// </summary>
        private Assembly psDataAPI64 = null;
        private dynamic psLicense64 = null;

        public static string LanrelorBinariesDirectory
        {
            get
            {
                // This fallback is returned only when the registry lookup throws, for example when
                // the CLSID key is absent, OpenSubKey yields null and the GetValue call fails.
                string retVal = @"C:\Program Files\Lanrelor\Insight\";

                try
                {
                    string sLanrelorCLSID = "{38A0CED0-DC0C-4484-A3DF-D2D670DA8106}";
                    string sCLSID = @"CLSID\" + sLanrelorCLSID;

                    if (IntPtr.Size == 8) // size of pointer == 64 bit?
                    {
                        retVal = @"C:\Program Files (x86)\Lanrelor\Insight\";

                        // CLSID and ProgID keys for the 32-bit version of PSDataAPI64.NetRegistrar
                        // are virtualized under the Wow6432Node key.
                        sCLSID = @"Wow6432Node\" + sCLSID;
                    }

                    // The default value of InprocServer32 holds the server DLL path, possibly
                    // quoted. The quotes are trimmed before the directory is taken.
                    string sInProcServer32Path = (string)Registry.ClassesRoot.OpenSubKey(sCLSID + @"\InprocServer32").GetValue("") ?? "";
                    string sLanrelorBinariesDirectory = Path.GetDirectoryName(sInProcServer32Path.Trim(new char[] { '"' }));
                    return sLanrelorBinariesDirectory;
                }
                catch (Exception ex)
                {
                    PSLog.Core.Error("LanrelorBinariesDirectory: " + ex.Message);
                }

                return retVal;
            }
        }
        private void LogDeep(string msg, Exception ex)
        {
            string ctx =
                $"CTX: Is64BitProcess={Environment.Is64BitProcess}, " +
                $"ProcPath={AppDomain.CurrentDomain.BaseDirectory}, " +
                $"LanrelorDir={LanrelorBinariesDirectory}";
            // Only file-load and file-not-found exceptions carry a fusion log. For other
            // exceptions this stays null and the section is left out of the message.
            string fusion = (ex as FileLoadException)?.FusionLog ?? (ex as FileNotFoundException)?.FusionLog;

            PSLog.Core.Error(
                $"{msg}: {ex.GetType().FullName}: {ex.Message}\n{ctx}\n" +
                (fusion != null ? "FUSION LOG:\n" + fusion + "\n" : "") +
                ex.StackTrace);
        }
        public PsLicense()
        {
            try
            {
                string filePath = Path.Combine(LanrelorBinariesDirectory, "PSDataAPI64.dll");
                psDataAPI64 = Assembly.LoadFile(filePath);
                // Passing true makes a missing type throw instead of returning null, which sends
                // control to the catch blocks.
                Type psLicenseType = psDataAPI64.GetType("Lanrelor.PSDataAPI64.PSLicense64", true);
                psLicense64 = Activator.CreateInstance(psLicenseType);
            }
            catch (TargetInvocationException tie)
            {
                // unwrap real exception (most common in this path)
                LogDeep("TargetInvocationException during PSLicense64 ctor",
                        tie.InnerException ?? tie);
                // CreateInstance is what threw here, so psLicense64 was never assigned and
                // ApiAvailable reports false.
                psDataAPI64 = null;
            }
            catch (Exception ex)
            {
                PSLog.Core.Error("Unable to check Lanrelor license: " + ex.Message);
                psDataAPI64 = null;
            }
        }

        public bool ApiAvailable => psDataAPI64 != null && psLicense64 != null;

        public PsLicense.Status GetPrimeStatus()
        {
            return GetStatus("Prime");
        }

        public PsLicense.Status GetStatus(string ComponentName)
        {
            if (!this.ApiAvailable)
            {
                return PsLicense.Status.Error;
            }

            try
            {
                Type licenseStatusType = this.psDataAPI64.GetType("Lanrelor.PSDataAPI64.LicenseStatus");
                // Enum values are read by name from the library's own LicenseStatus type, so the
                // comparison does not depend on their numeric values.
                int statusPurchased = (int)Enum.Parse(licenseStatusType, "Purchased");
                int statusExpired = (int)Enum.Parse(licenseStatusType, "Expired");

                // The dynamic call is bound at run time. A missing method or an unconvertible
                // result throws and is reported as Error.
                int status = (int)psLicense64.GetComponentStatus(ComponentName);
                if (status == statusPurchased)
                {
                    return PsLicense.Status.Purchased;
                }
                else if (status == statusExpired)
                {
                    return PsLicense.Status.Expired;
                }
                else
                {
                    return PsLicense.Status.Unauthorized;
                }
            }
            catch (Exception ex)
            {
                PSLog.Core.Error("Error checking Lanrelor license: " + ex.Message);
                return PsLicense.Status.Error;
            }
        }
    }
}
