/*
 * Gathers a snapshot of the machine's hardware and Windows identity into string fields, using WMI
 * queries, registry values and the machine name. PsSysInfoInst does the collection in one
 * Initialize pass. PsSysInfo keeps one instance in a static field, built on the first property
 * read or by an explicit Initialize call, and every static property answers from it. Collection
 * does not throw: for most properties a failed read stores the exception message as the value,
 * while a failure elsewhere ends the pass and puts a message in Error.
 */
using System;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using System.Text;

namespace JalveTia
{
    /// <summary>
    /// Each field holds text, with the counts and RAM as formatted numbers; a null field means its
    /// source had nothing or collection stopped before reaching it.
    /// </summary>
    public class PsSysInfoInst
    {
        /// <summary>
        /// Null unless Initialize stopped early; in that case it holds the reason, and the fields
        /// not yet reached stay null.
        /// </summary>
        public string Error;

        public string OSVersion;
        public string ServicePack;
        public string OSArchitecture;

        public string NumberOfProcessors;
        public string Processor;
        public string NumberOfCores;

        public string RAM;

        public string BiosSerialNumber;
        public string BiosVersion;
        public string WinDeviceID;
        public string WinProductID;
        public string WinSystemID;
        public string WinCryptoID;
        public string WinProductUUID;
        public string Disk0SerialNumber;

        public string CurrentComputerName;
        /// <summary>
        /// Builds and fills an instance in one call, so the static cache is assigned only after
        /// collection has finished.
        /// </summary>
        public static PsSysInfoInst NewInitializedInstance()
        {
            var sysInfo = new PsSysInfoInst();
            sysInfo.Initialize();
            return sysInfo;
        }

        public void Initialize()
        {
            // A single outer try: an exception not caught locally skips every later step but keeps
            // the fields already filled.
            try
            {
                // Trimmed from both ends of IDs and serials, e.g. "{1234-ABCD}" becomes
                // "1234-ABCD" and "SN01. " becomes "SN01".
                char[] trimmers = new[] { '.', ' ', '{', '}' };
                ManagementObjectSearcher searcher = new ManagementObjectSearcher();

                searcher.Query = new ObjectQuery("SELECT Caption,CSDVersion,OSArchitecture FROM Win32_OperatingSystem");
                // The null guards keep the first object's values, and a second Initialize on the
                // same instance leaves these fields as they were.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    // Caption -> Microsoft Windows 7 Professional.
                    if (OSVersion == null)
                    {
                        try { OSVersion = queryObj["Caption"]?.ToString(); }
                        catch (Exception ex) { OSVersion = ex.Message; }
                    }
                    //CSDVersion -> Service Pack 1
                    if (ServicePack == null)
                    {
                        try { ServicePack = queryObj["CSDVersion"]?.ToString(); }
                        catch (Exception ex) { ServicePack = ex.Message; }
                    }
                    //OSArchitecture -> 64-bit            
                    if (OSArchitecture == null)
                    {
                        try { OSArchitecture = queryObj["OSArchitecture"].ToString(); }
                        catch (Exception ex) { OSArchitecture = ex.Message; }
                    }
                }
                searcher.Query = new ObjectQuery("SELECT NumberOfProcessors FROM Win32_ComputerSystem");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    if (NumberOfProcessors == null)
                    {
                        try { NumberOfProcessors = queryObj["NumberOfProcessors"]?.ToString(); }
                        catch (Exception ex) { NumberOfProcessors = ex.Message; }
                    }
                }
                searcher.Query = new ObjectQuery("SELECT Name,NumberOfCores FROM Win32_Processor");
                uint numberOfCores = 0;
                // Cores are summed over every processor object, so two sockets of 4 cores give
                // "8".
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    try
                    {
                        // The cast throws when the core count is null or of another type, and that
                        // processor then adds nothing.
                        numberOfCores += (UInt32)queryObj["NumberOfCores"];
                    }
                    catch (Exception)
                    {
                    }
                    // Only the first processor's name is kept.
                    if (Processor == null)
                    {
                        // Intel(R) Core(TM) i7-3770 CPU @ 3.40GHz
                        try { Processor = queryObj["Name"]?.ToString(); }
                        catch (Exception ex) { Processor = ex.Message; }
                    }
                }
                if (NumberOfCores == null)
                {
                    NumberOfCores = numberOfCores.ToString();
                }
                searcher.Query = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
                UInt64 ram = 0;
                // Capacity is given in bytes per memory module; the sum is shown in binary
                // gigabytes, e.g. two 8589934592-byte modules give "16.00Gb".
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    ram += (UInt64)queryObj["Capacity"];
                }
                RAM = String.Format("{0:0.00}Gb", ram / 1024.0 / 1024.0 / 1024.0);

                searcher.Query = new ObjectQuery("SELECT * FROM Win32_BIOS");
                // There is no null guard here, so with several BIOS objects the last one's values
                // win.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    BiosSerialNumber = queryObj["SerialNumber"]?.ToString();
                    BiosVersion = queryObj["Version"]?.ToString();
                }
                searcher.Query = new ObjectQuery("SELECT UUID FROM Win32_ComputerSystemProduct");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    if (WinProductUUID == null)
                    {
                        try
                        {
                            WinProductUUID = queryObj["UUID"]?.ToString();
                            // Stored with braces, dots and spaces trimmed from its ends.
                            WinProductUUID = WinProductUUID?.Trim(trimmers);
                        }
                        catch (Exception ex) { WinProductUUID = ex.Message; }
                    }
                }
                StringBuilder diskserial = new StringBuilder();
                {
                    string error = null;
                    searcher.Query = new ObjectQuery("SELECT SerialNumber FROM Win32_DiskDrive");
                    // All disks are joined in WMI order with commas and blank serials skipped: "
                    // AB12 " and "CD34." give "AB12,CD34".
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        try
                        {
                            string serialNumber = queryObj["SerialNumber"]?.ToString();
                            if (serialNumber == null) continue;
                            serialNumber = serialNumber.Trim(trimmers);
                            if (serialNumber.Length == 0) continue;
                            if (diskserial.Length > 0) diskserial.Append(",");
                            diskserial.Append(serialNumber);
                        }
                        catch (Exception ex)
                        {
                            error = ex.Message;
                            // One failing disk ends the scan, and later disks are not read.
                            break;
                        }
                    }
                    // Serials gathered before a failure win over its message, which is stored only
                    // when no serial was found; with neither, the field stays null.
                    if (diskserial.Length > 0) Disk0SerialNumber = diskserial.ToString();
                    else if (!String.IsNullOrEmpty(error))
                    {
                        Disk0SerialNumber = error;
                    }
                }

                // The 64-bit registry view is read so that a 32-bit process gets the same values
                // as a 64-bit one rather than the redirected ones.
                WinDeviceID = GetRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\SQMClient", "MachineID", RegistryView.Registry64);
                WinDeviceID = WinDeviceID?.Trim(trimmers);
                WinProductID = GetRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductID", RegistryView.Registry64);
                WinProductID = WinProductID?.Trim(trimmers);
                WinCryptoID = GetRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Cryptography", "MachineGUID", RegistryView.Registry64);
                WinCryptoID = WinCryptoID?.Trim(trimmers);
                WinSystemID = null;

                // Environment.MachineName gives the NetBIOS name of this computer.
                CurrentComputerName = Environment.MachineName;
            }
            catch (Exception ex)
            {
                Error = "Not all system information was collected successfully: " + ex.Message;
            }
        }

        /// <summary>
        /// Returns null when the subkey is missing or the value is absent or not a string, such as
        /// a DWORD; both keys are disposed before returning.
        /// </summary>
        private string GetRegistryValue(RegistryHive hiveRoot, string sSubKey, string sName, RegistryView view = RegistryView.Registry64)
        {
            string strRetVal = null;

            using (RegistryKey key = RegistryKey.OpenBaseKey(hiveRoot, view))
            using (RegistryKey readKey = key.OpenSubKey(sSubKey, RegistryKeyPermissionCheck.ReadSubTree))
            {
                strRetVal = readKey?.GetValue(sName) as string;
            }
            return strRetVal;
        }
    }

    /// <summary>
    /// Static front for one shared PsSysInfoInst; the first property read pays for all the WMI
    /// queries.
    /// </summary>
    public class PsSysInfo
    {
        static PsSysInfoInst _sysInfo = null;
        /// <summary>
        /// Calling it again replaces the cached snapshot with a fresh collection.
        /// </summary>
        public static void Initialize()
        {
            _sysInfo = PsSysInfoInst.NewInitializedInstance();
        }

        static void EnsureInitialized()
        {
            if (_sysInfo == null) Initialize();
        }

        public static string OSVersion
        {
            get 
            { 
                EnsureInitialized();
                return _sysInfo?.OSVersion;
            }
        }
        public static string ServicePack
        {
            get 
            { 
                EnsureInitialized();
                // The only getter that maps null to an empty string, e.g. when WMI reports no
                // service pack.
                return _sysInfo?.ServicePack ?? string.Empty;
            }
        }
        public static string OSArchitecture
        {
            get 
            { 
                EnsureInitialized();
                return _sysInfo?.OSArchitecture;
            }
        }
        public static string NumberOfProcessors
        {
            get 
            { 
                EnsureInitialized();
                return _sysInfo?.NumberOfProcessors;
            }
        }
        public static string Processor
        {
            get 
            { 
                EnsureInitialized();
                return _sysInfo?.Processor;
            }
        }
        public static string NumberOfCores
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.NumberOfCores;
            }
        }
        public static string RAM
        {
            get 
            { 
                EnsureInitialized();
                return _sysInfo?.RAM;
            }
        }
        /// <summary>
        /// Null after a complete collection; otherwise it returns the message set by Initialize.
        /// </summary>
        public static string Error
        {
            get 
            { 
                EnsureInitialized();
                if ( _sysInfo != null )
                {
                    return _sysInfo.Error;
                }
                return "_sysInfo is null after EnsureInitialized()";
            }
        }
        public static string BiosSerialNumber
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.BiosSerialNumber;
            }
        }
        public static string BiosVersion
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.BiosVersion;
            }
        }
        public static string WinDeviceID
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.WinDeviceID;
            }
        }
        public static string WinProductID
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.WinProductID;
            }
        }
        public static string WinSystemID
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.WinSystemID;
            }
        }
        public static string WinCryptoID
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.WinCryptoID;
            }
        }
        public static string WinProductUUID
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.WinProductUUID;
            }
        }
        public static string Disk0SerialNumber
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.Disk0SerialNumber;
            }
        }
        public static string CurrentComputerName
        {
            get
            {
                EnsureInitialized();
                return _sysInfo?.CurrentComputerName;
            }
        }
    }
}
