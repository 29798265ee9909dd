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
	public interface IPSRecordInfo64
	{
        /// <summary>
        /// Gets the Start time of the record
        /// </summary>
        DateTime StartDateTime { get; }

        /// <summary>
        /// Gets the samples per second
        /// </summary>
        double SamplingRate { get; }

        /// <summary>
        /// Gets the total number of samples in the file.
        /// </summary>
        ulong SampleCount { get; }

        /// <summary>
        /// Gets the Acquisition Station name
        /// </summary>
        string AcquisitionStation { get; }

        /// <summary>
        /// Converts the recorded time to clocktime given the record start time.
        /// </summary>
        /// <param name="recordedSec">Recorded time in seconds</param>
        DateTime RecordedTimeToClockTime(double recordedSec);

		/// <summary>
		/// Converts a given clock time to recorded time.
		/// </summary>
		/// <param name="dateTime">Date time in absolute time</param>
		/// <returns>recorded seconds</returns>
		double ClockTimeToRecordedTime(DateTime dateTime);
	}
}
