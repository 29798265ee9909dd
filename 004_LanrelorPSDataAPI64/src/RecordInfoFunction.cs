/*
 * Internal uint codes from 1 naming record facts, including recorded-to-clock time conversions
 * both ways.
 */
namespace Lanrelor.PSDataAPI64
{
    internal enum RecordInfoFunction : uint
    {
        StartDateTime = 1,
        SamplingRate,
        SampleCount,
        AcquisitionStation,
        RecordedTimeToClockTime,
        ClockTimeToRecordedTime
    }
}
