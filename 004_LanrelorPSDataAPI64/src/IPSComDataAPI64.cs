using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface for interacting with an EEG data file.
	/// Root dispatch interface for one opened file; the Guid and DispIds form the contract seen by
	/// COM clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("3394DFCB-EC37-47AC-9D18-314BAA20B6B2")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSComDataAPI64 : IDisposable
	{
        /// <summary>
        /// Gets the license.
        /// LIcensing information
        /// </summary>
        [DispId(1)]
        IPSLicense64 License {
            // Each object property returns a new wrapper with its own pipe connection on every
            // read, so callers should keep one and dispose it. FileOpen's type is sent as a plain
            // int32.
            get;
    }

        /// <summary>
        /// Opens the specified data file.
        /// Open file for reading
        /// </summary>
        /// <param name="path">Fully qualified path of file to open.</param>
        /// <param name="type">AccessPLUS, DeltaMed, Deltamed</param>
        /// <returns>True if file is opened</returns>
        [DispId(2)]
        bool FileOpen(string path, int type);

        /// <summary>
        /// Closes the file.
        /// Close file for reading
        /// </summary>
        [DispId(3)]
        void FileClose();

        /// <summary>
        /// Gets the Patient Information for the opened data file.
        /// Patient Information
        /// </summary>
        [DispId(4)]
        IPSPatientInfo64 PatientInfo { get; }

        /// <summary>
        /// Gets the record information
        /// Record information
        /// </summary>
        [DispId(5)]
        IPSRecordInfo64 RecordInfo { get; }

        /// <summary>
        /// Gets the channels from the open data file.
        /// List of channels in the PSD
        /// </summary>
        [DispId(6)]
        IPSChannelList64 ChannelList { get; }

        /// <summary>
        /// Gets the segments in the file.
        /// list of segments in the PSD
        /// </summary>
        [DispId(7)]
        IPSSegmentList64 SegmentList { get; }

        /// <summary>
        /// Gets the event list from the file.
        /// list of events in the PSD
        /// </summary>
        [DispId(8)]
        IPSEventList64 EventList { get; }

        /// <summary>
        /// Gets the data.
        /// interface for data
        /// </summary>
        [DispId(9)]
        IPSData64 Data { get; }
	}
}
