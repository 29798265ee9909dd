/*
 * The licence status is read and printed before any file is opened. The patient, record, channel,
 * segment and event objects are taken only after FileOpen succeeds. Each object the API hands out
 * is disposed at the end of its own using block. args[0] must be given, or the index throws before
 * anything opens.
 */
using System;
using Lanrelor.PSDataAPI64;

namespace PSDataAPIExample
{
    /// <summary>
    /// Does a data API client's part: opens the file given on the command line through
    /// PSComDataAPI64 (each object served by PSDataAPIShim.exe over its pipe) and prints the licence
    /// status, the patient, the record information, the channels, segments and events, and the
    /// first samples of each channel.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            using (IPSComDataAPI64 api = new PSComDataAPI64())
            {
                using (IPSLicense64 license = api.License)
                    Console.WriteLine("Licence (Prime): {0}", license.GetComponentStatus("Prime"));
                // On a failed open the program returns 1, and the licence line has already been
                // printed by then.
                if (!api.FileOpen(args[0], 0))
                {
                    Console.WriteLine("Cannot open {0}", args[0]);
                    return 1;
                }
                using (IPSPatientInfo64 patient = api.PatientInfo)
                    for (uint i = 0; i < patient.AttributeCount; i++)
                        Console.WriteLine("Patient {0}: {1}", patient.AttributeName(i), patient.AttributeValue(i));
                // This is declared outside the record block so the count survives the record
                // object's disposal; it limits how many samples each channel reads.
                ulong sampleCount;
                using (IPSRecordInfo64 record = api.RecordInfo)
                {
                    sampleCount = record.SampleCount;
                    Console.WriteLine("Record: start {0:u}, {1} samples/s, {2} samples, station '{3}'",
                        record.StartDateTime, record.SamplingRate, sampleCount, record.AcquisitionStation);
                }
                using (IPSChannelList64 channels = api.ChannelList)
                using (IPSData64 data = api.Data)
                {
                    // Each channel reads from sample 0 at most five samples. A 3-sample record
                    // gives Math.Min of 3, and a million-sample record gives 5. The data object
                    // shares the channel list's scope, so it stays open for the whole loop.
                    for (uint i = 0; i < channels.Count; i++)
                        using (IPSChannel64 channel = channels.Item(i))
                            Console.WriteLine("Channel {0}: {1}-{2} ({3}), {4} to {5} {6}, first samples {7}", i, channel.Grid1, channel.Grid2,
                                channel.DataType, channel.MinValue, channel.MaxValue, channel.Unit,
                                string.Join(" ", data.DataRaw(i, 0, (uint)Math.Min(sampleCount, 5))));
                }
                // The last sample printed is start plus count minus one: a start of 100 with a
                // count of 50 ends at 149.
                using (IPSSegmentList64 segments = api.SegmentList)
                    for (uint i = 0; i < segments.Count; i++)
                        using (IPSSegment64 segment = segments.Item(i))
                            Console.WriteLine("Segment {0}: samples {1} to {2}, start {3:yyyy-MM-dd HH:mm:ss.fff}, {4} s", i, segment.SampleStart,
                                segment.SampleStart + segment.SampleCount - 1, segment.TimeStart, segment.Duration);
                using (IPSEventList64 events = api.EventList)
                {
                    Console.WriteLine("Events: {0}", events.Count);
                    // Events are walked with First and then Next until null, and each one is
                    // disposed right after it is printed.
                    for (IPSEvent64 ev = events.First; ev != null; ev = events.Next)
                        using (ev)
                            Console.WriteLine("Event at {0:u}, {1} s: {2} ({3}, {4})", ev.StartTime, ev.Duration, ev.Text, ev.EvType, ev.Origin);
                }
                // The file is closed explicitly before the API object is disposed when its using
                // block ends.
                api.FileClose();
            }
            return 0;
        }
    }
}
