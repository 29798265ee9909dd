/*
 * Exposes machine and OEM software details to COM clients through the dual interface
 * IJalveTiaViaCOM. The system properties forward to the static PsSysInfo, which collects its
 * values on the first read and shares them with every instance in the process. The OEM properties
 * run PsOEMInfo.DetectOEM at most once per instance, on the first read of OEM, OEMVersion or
 * OEMType, and then answer from the cached result.
 */
using System;
using System.Runtime.InteropServices;

namespace JalveTia
{
    [ComVisible(true)]
    [Guid("EA911E52-F1E2-42B3-AF1A-36740022BD8C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JalveTiaViaCOM : IJalveTiaViaCOM
    {
        public string OSVersion { get { return PsSysInfo.OSVersion; } }
        public string ServicePack { get { return PsSysInfo.ServicePack; } }
        public string Architecture { get { return PsSysInfo.OSArchitecture; } }
        public string Processor { get { return PsSysInfo.Processor; } }
        public string NumberOfProcessors { get { return PsSysInfo.NumberOfProcessors; } }
        public string NumberOfCores { get { return PsSysInfo.NumberOfCores; } }
        public string RAM { get { return PsSysInfo.RAM; } }

        public string BiosSerialNumber { get { return PsSysInfo.BiosSerialNumber; } }
        public string BiosVersion { get { return PsSysInfo.BiosVersion; } }
        public string WinDeviceID { get { return PsSysInfo.WinDeviceID; } }
        public string WinProductID { get { return PsSysInfo.WinProductID; } }
        public string WinSystemID { get { return PsSysInfo.WinSystemID; } }
        public string WinCryptoID { get { return PsSysInfo.WinCryptoID; } }
        public string WinProductUUID { get { return PsSysInfo.WinProductUUID; } }
        public string Disk0SerialNumber { get { return PsSysInfo.Disk0SerialNumber; } }
        public string CurrentComputerName { get { return PsSysInfo.CurrentComputerName; } }
        public string Error { get { return PsSysInfo.Error; } }

        /// <summary>
        /// Set by Detect so that the registry scan behind the OEM properties runs once per object;
        /// later reads return the cached values even if software is installed in the meantime.
        /// </summary>
        bool _Initialized = false;

        PsOEMInfo.OEMInfo oemInfo;

        public string OEM
        {
            get
            {
                if ( !_Initialized) Detect();
                return oemInfo.Name;
            }
        }
        public string OEMVersion
        {
            get
            {
                if (!_Initialized) Detect();
                return oemInfo.Version;
            }
        }
        public string OEMType
        {
            get
            {
                if (!_Initialized) Detect();
                return oemInfo.Type;
            }
        }

        /// <summary>
        /// Keeps only the first detected installation, in the order Xltek, Nihon Kohden, then
        /// uninstall entries; when nothing is found, every OEM property is null.
        /// </summary>
        private void Detect()
        {
            oemInfo = PsOEMInfo.DetectOEM();
            _Initialized = true;
        }

        public string Description
        {
            get
            {
                return oemInfo.ToString();
            }
        }
    }
}
