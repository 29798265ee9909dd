using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface for interacting with an EEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("3394DFCB-EC37-47AC-9D18-314BAA20B6B2")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSComDataAPI64
	{
        /// <summary>
        /// Gets the license.
        /// </summary>
        IPSLicense64 License {
            // Each object property returns a new wrapper with its own pipe connection on every
            // read, so callers should keep one and dispose it. FileOpen's type is sent as a plain
            // int32.
            get;
    }

        /// <summary>
        /// Opens the specified data file.
        /// </summary>
        /// <param name="path">Fully qualified path of file to open.</param>
        /// <param name="type">AccessPLUS, DeltaMed, Deltamed</param>
        /// <returns>True if file is opened</returns>
        bool FileOpen(string path, int type);

        /// <summary>
        /// Closes the file.
        /// </summary>
        void FileClose();

        /// <summary>
        /// Gets the Patient Information for the opened data file.
        /// </summary>
        IPSPatientInfo64 PatientInfo { get; }

        /// <summary>
        /// Gets the record information
        /// </summary>
        IPSRecordInfo64 RecordInfo { get; }

        /// <summary>
        /// Gets the channels from the open data file.
        /// </summary>
        IPSChannelList64 ChannelList { get; }

        /// <summary>
        /// Gets the segments in the file.
        /// </summary>
        IPSSegmentList64 SegmentList { get; }

        /// <summary>
        /// Gets the event list from the file.
        /// </summary>
        IPSEventList64 EventList { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        IPSData64 Data { get; }
	}
}
