using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Lanrelor.PSDataAPI64
{

    /// <summary>
    /// Root dispatch interface for one opened file; the Guid and DispIds form the contract seen by
    /// COM clients.
    /// </summary>
    [ComVisible(true), Guid("17BB6DEF-AC5D-4DA4-88B2-75C6D701AB21"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSComDataAPI64 : IDisposable
    {
        /// <summary>
        /// LIcensing information
        /// </summary>
        [DispId(1)] IPSLicense64 License { get; }

        /// <summary>
        /// Open file for reading
        /// </summary>
        [DispId(2)] bool FileOpen(string path, int type);

        /// <summary>
        /// Close file for reading
        /// </summary>
        [DispId(3)] void FileClose();

        /// <summary>
        /// Patient Information
        /// </summary>
        [DispId(4)] IPSPatientInfo64 PatientInfo { get; }

        /// <summary>
        /// Record information
        /// </summary>
        [DispId(5)] IPSRecordInfo64 RecordInfo { get; }

        /// <summary>
        /// List of channels in the PSD
        /// </summary>
        [DispId(6)] IPSChannelList64 ChannelList { get; }

        /// <summary>
        /// list of segments in the PSD
        /// </summary>
        [DispId(7)] IPSSegmentList64 SegmentList { get; }

        /// <summary>
        /// list of events in the PSD
        /// </summary>
        [DispId(8)] IPSEventList64 EventList { get; }

        /// <summary>
        /// interface for data
        /// </summary>
        [DispId(9)] IPSData64 Data { get; }
    }

    /// <summary>
    /// Several names share a value: VPlotType equals SDProtocol (4) and Video equals SDTimeVsClock
    /// (5), so converting a number back to a name is ambiguous.
    /// </summary>
    [ComVisible(true), Guid("20ECCCC1-5CD1-4A0A-A48E-4E3F8ABB2B6D")]
    public enum EventType : int
    {
        /// <summary>
        /// Zero acts as the wildcard type rather than a real event kind.
        /// </summary>
        AnyType = 0,
        SDSpike = 1,
        SDSpikeBurst = 2,
        SDRhythmBurst = 3,
        SDProtocol = 4,
        SDTimeVsClock = 5,
        SDSzP14 = 6,
        VPlotType = 4,
        Video = 5,
        NotificationAdvisory = 100,
        NotificationWarning = 101,
        NotificationCrisis = 102,
        NotificationConditionsInitial = 120,
        NotificationConditionsChanged = 121,
        EmailAlarm = 140,
        EmailSnapshot = 141,
        EmailConfirmation = 142,
    }
}
