/*
 * Checks the data API against the shim. A small FIF file is written with FiffWriter and opened
 * through PSComDataAPI64. Each object the API hands out (licence, patient, record, channels,
 * segments, events, data) is then compared with the values written. Every object is disposed in a
 * using block before the file is closed, and the file is deleted at the end.
 */
using System;
using System.IO;
using Lanrelor.PSDataAPI64;
using Microsoft.Win32;
using PsDataReaderSeldano;
using Xunit;

namespace Tests
{
    // 004's objects with the shim stand-in (stubs/PSDataAPIShim, started from the folder stubs/install.sh registers).
    public class PSDataAPITests
    {
        [Fact]
        public void OpenedFifGivesEachObjectsValues()
        {
            // Registers the reader as at install, since 005's tests unregister it, and writes it out for the shim.
            PsRecord.RegisterFunction(typeof(PsRecord));
            Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Lanrelor\Insight\DataReader\140827").Flush();
            // The file name is fixed, so each run overwrites any file an earlier failed run left
            // behind.
            string path = Path.GetTempPath() + "PSDataAPITests.fif";
            // The writer nests blocks through lambdas. The file holds two channels, a block with
            // two text tags, and two 300 tags of four values each.
            new FiffWriter().Block(100, m => m
                .Block(101, i => i.Tag(201, 4, 250).Tag(204, 3, 1500000000, 0).Channel("EEG 001", 2, 107).Channel("EEG 002", 2, 107)
                    .Block(106, s => s.Text(401, "Ada").Text(403, "Lovelace")))
                .Block(102, r => r.Tag(300, 4, 1e-5, 2e-5, 3e-5, 4e-5).Tag(301, 3, 1).Tag(300, 4, 5e-5, 6e-5, 7e-5, 8e-5))).Save(path);
            using (PSComDataAPI64 api = new PSComDataAPI64())
            {
                Assert.True(api.FileOpen(path, 0));
                using (IPSLicense64 license = api.License)
                    Assert.Equal(LicenseStatus.Unauthorized, license.GetComponentStatus("Prime"));
                using (IPSPatientInfo64 patient = api.PatientInfo)
                    Assert.Equal((13u, "LastName", "Lovelace", "Ada"), (patient.AttributeCount, patient.AttributeName(2), patient.AttributeValue(2), patient.Attribute("FirstName")));

                // StartDateTime is reported in local time, so the expected start is converted from
                // UTC.
                DateTime start = new DateTime(2017, 7, 14, 2, 40, 0, DateTimeKind.Utc).ToLocalTime();
                using (IPSRecordInfo64 record = api.RecordInfo)
                {
                    Assert.Equal((start, 250.0, 4ul), (record.StartDateTime, record.SamplingRate, record.SampleCount));
                    // Both conversions count from the start: recorded time 2 s is the start plus 2
                    // s, and the start plus 3 s is recorded time 3.0.
                    Assert.Equal((start.AddSeconds(2), 3.0), (record.RecordedTimeToClockTime(2), record.ClockTimeToRecordedTime(start.AddSeconds(3))));
                }
                using (IPSChannelList64 channels = api.ChannelList)
                using (IPSChannel64 channel = channels.Item(1))
                    Assert.Equal((2u, "EEG 002", "Ref", "uV", -100.0, 100.0), (channels.Count, channel.Name, channel.Grid2, channel.Unit, channel.MinValue, channel.MaxValue));
                using (IPSSegmentList64 segments = api.SegmentList)
                using (IPSSegment64 segment = segments.Item(1))
                    Assert.Equal((2u, 2L, 2L, start.AddMilliseconds(16), 0.008), (segments.Count, segment.SampleStart, segment.SampleCount, segment.TimeStart, segment.Duration));
                using (IPSEventList64 events = api.EventList)
                {
                    Assert.Equal(0u, events.Count);
                    // With no events, First is null instead of throwing.
                    Assert.Null(events.First);
                }
                using (IPSData64 data = api.Data)
                {
                    Assert.Equal(new[] { 40f, 60f }, data.DataRaw(1, 1, 2));
                    // DataAR throws over the same range that DataRaw reads without error.
                    Assert.Throws<InvalidOperationException>(() => data.DataAR(1, 1, 2, ArtifactType.All));
                }
                api.FileClose();
            }
            File.Delete(path);
        }

        [Fact]
        public void MissingFileIsReportedAndLicenceRefused()
        {
            using (PSComDataAPI64 api = new PSComDataAPI64())
                Assert.False(api.FileOpen(Path.GetTempPath() + "missing.fif", 0));
            using (PSLicense64 license = new PSLicense64())
                Assert.Equal(LicenseStatus.Unauthorized, license.GetComponentStatus("Prime"));
            // 008's licence query loads PSDataAPI64.dll from the registered folder by reflection
            Assert.Equal(SolsaTo.PsLicense.Status.Unauthorized, new SolsaTo.PsLicense().GetPrimeStatus());
        }
    }
}
