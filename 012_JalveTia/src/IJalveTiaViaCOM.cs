using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace JalveTia
{
    /// <summary>
    /// COM contract. Members must only be appended, never reordered, to keep the dual-interface
    /// layout stable for existing clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("70183031-9000-4084-AAAC-55A6ECF1E43B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJalveTiaViaCOM
    {
        string OSVersion { get; }
        string ServicePack { get; }
        string Architecture { get; }
        string Processor { get; }
        string NumberOfProcessors { get; }
        string NumberOfCores { get; }
        string RAM { get; }
        string OEM { get; }
        string OEMVersion { get; }
        string OEMType { get; }
        /// <summary>
        /// Shows the OEM only after one of the OEM properties has been read.
        /// </summary>
        string Description { get; }
        // hardware-related OS ids
        string BiosSerialNumber { get; }
        string BiosVersion { get; }
        string WinDeviceID { get; } // from registry HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\SQMClient:MachineID
        string WinProductID { get; }    // from registry HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion: ProductID
        string WinSystemID { get; }     // always null
        string WinCryptoID { get; } // from registry HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography: MachineGUID
        string WinProductUUID { get; }  // wmi
        string Disk0SerialNumber { get; }   // wmi

        string CurrentComputerName { get; }

        /// <summary>
        /// Null when collection succeeded, otherwise the message of the first failure that stopped
        /// it.
        /// </summary>
        string Error { get; } // pass error along in case it occurs!
    }
}
