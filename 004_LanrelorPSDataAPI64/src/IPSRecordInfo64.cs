using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a record information in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("0C848AC8-43A4-4705-B399-0E4493747192")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSRecordInfo64 : IDisposable
	{
        /// <summary>
        /// Gets the Start time of the record
        /// Clock time at which recording began, the anchor for the conversions below.
        /// </summary>
        [DispId(1)]
        DateTime StartDateTime { get; }

        /// <summary>
        /// Gets the samples per second
        /// </summary>
        [DispId(2)]
        double SamplingRate { get; }

        /// <summary>
        /// Gets the total number of samples in the file.
        /// </summary>
        [DispId(3)]
        ulong SampleCount { get; }

        /// <summary>
        /// Gets the Acquisition Station name
        /// </summary>
        [DispId(4)]
        string AcquisitionStation { get; }

        /// <summary>
        /// Converts the recorded time to clocktime given the record start time.
        /// Converts seconds from the start of recording into wall-clock time;
        /// ClockTimeToRecordedTime is its inverse.
        /// </summary>
        /// <param name="recordedSec">Recorded time in seconds</param>
        [DispId(5)]
        DateTime RecordedTimeToClockTime(double recordedSec);

		/// <summary>
		/// Converts a given clock time to recorded time.
		/// </summary>
		/// <param name="dateTime">Date time in absolute time</param>
		/// <returns>recorded seconds</returns>
		[DispId(6)]
		double ClockTimeToRecordedTime(DateTime dateTime);
	}
}
