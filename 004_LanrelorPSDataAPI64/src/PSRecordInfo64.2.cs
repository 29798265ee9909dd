using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    [ComVisible(true), Guid("10200B57-FC27-452A-A89C-42CC5AD98A3D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSRecordInfo64:
    IDisposable
    {
        /// <summary>
        /// Clock time at which recording began, the anchor for the conversions below.
        /// </summary>
        [DispId(1)] DateTime StartDateTime { get; }

        [DispId(2)] double SamplingRate { get; }

        [DispId(3)] ulong SampleCount { get; }

        [DispId(4)] string AcquisitionStation { get; }

        /// <summary>
        /// Converts seconds from the start of recording into wall-clock time;
        /// ClockTimeToRecordedTime is its inverse.
        /// </summary>
        [DispId(5)] DateTime RecordedTimeToClockTime(double recordedSec);

        [DispId(6)] double ClockTimeToRecordedTime(DateTime dateTime);
    }

    /// <summary>
    /// Members must keep the DispId order, since implicit values count up from 1.
    /// </summary>
    internal enum RecordInfoFunction : uint
    {
        StartDateTime = 1,
        SamplingRate,
        SampleCount,
        AcqusitionStation,
        RecordedTimeToClockTime,
        ClockTimeToRecordedTime
    }
}
