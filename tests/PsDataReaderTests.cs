/*
 * Tests the FIFF data reader, reading files built in memory by FiffWriter and saved to temp files.
 * PsRecord is tested through the IPsRecord interfaces: patient, record, channel and segment info,
 * and scaled sample data. FiffFile is tested directly for channel positions and for reuse after
 * Close. Registration is checked through the registry values it writes and removes.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using PsDataReaderI;
using PsDataReaderSeldano;
using Xunit;

namespace Tests
{
    public class PsDataReaderTests
    {
        // FIFF numbers: blocks MEAS 100, MEAS_INFO 101, RAW_DATA 102, SUBJECT 106; tags SFREQ 201,
        // MEAS_DATE 204, FIRST_SAMPLE 208, DATA_BUFFER 300, DATA_SKIP 301, SUBJ_* 400-410; types
        // INT16 2, INT32 3, FLOAT 4, DOUBLE 5, UINT32 8, UINT64 9, DAU_PACK16 16; channel kinds
        // MAGN 1, EL 2, STIM 3; units NONE -1, V 107, T/m 201.
        static string Write(FiffWriter fiff)
        {
            // Each call saves to a new temp file; the test that asked for it deletes it.
            string path = Path.GetTempFileName();
            fiff.Save(path);
            return path;
        }

        [Fact]
        public void RegisterWritesDataReaderKeyAndUnregisterRemovesIt()
        {
            // A 64-bit process checks the Wow6432Node branch, so the test finds the key wherever
            // registration wrote it.
            string node = (IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\" : @"SOFTWARE\") + @"Lanrelor\Insight\DataReader\140827";
            PsRecord.RegisterFunction(typeof(PsRecord));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(node))
            {
                Assert.Equal("{2f405b60-70f7-4138-b835-04e4e3136801}", key.GetValue("CLSID"));
                Assert.Equal("Seldano Neuromag FIFF", key.GetValue("Name"));
                Assert.Equal("*.fif", key.GetValue("Wildcard"));
                Assert.Equal(1, key.GetValue("ReaderFlags"));
            }
            PsRecord.UnregisterFunction(typeof(PsRecord));
            Assert.Null(Registry.LocalMachine.OpenSubKey(node));
        }

        [Fact]
        public void OpenFileGivesPatientRecordChannelsSegmentsAndScaledData()
        {
            // The file holds 256 Hz, two channels (EEG in V, MEG in T/m), and three subject texts.
            // Its raw data is two two-sample buffers, a skip of one buffer, and one more
            // two-sample buffer. Buffer values are listed sample by sample, one value per channel.
            string path = Write(new FiffWriter().Block(100, m => m
                .Block(101, i => i.Tag(201, 4, 256).Tag(204, 3, 1500000000, 0).Channel("EEG 001", 2, 107).Channel("MEG 0113", 1, 201)
                    .Block(106, s => s.Text(401, "Ada").Text(403, "Lovelace").Text(410, "H-7")))
                .Block(102, r => r.Tag(208, 3, 256).Tag(300, 4, 1e-5, 1e-12, 2e-5, 2e-12).Tag(300, 4, 3e-5, 3e-12, 4e-5, 4e-12)
                    .Tag(301, 3, 1).Tag(300, 4, 5e-5, 5e-12, 6e-5, 6e-12))));
            IPsRecord record = new PsRecord();
            Assert.True(record.Open(path));

            IPsPatientInfo patient = record.PatientInfo;
            Assert.Equal(new[] { "Ada", "Lovelace", "H-7" }, new[] { patient.FirstName, patient.LastName, patient.PatientId });

            IPsRecordInfo info = record.RecordInfo;
            // FIRST_SAMPLE 256 at SFREQ 256 adds one second to MEAS_DATE.
            DateTime start = new DateTime(2017, 7, 14, 2, 40, 1); // MEAS_DATE plus FIRST_SAMPLE / SFREQ, in UTC
            Assert.Equal(start, info.RecordStartDateTime.ToUniversalTime());
            Assert.Equal(256, info.SamplingRate);
            // Six samples: three stored buffers of two each; the skipped buffer adds none.
            Assert.Equal(6, info.SampleCount);

            IPsChannelList channels = record.ChannelList;
            Assert.Equal(2, channels.Count);
            IPsChannel eeg = channels.GetAt(0), meg = channels.GetAt(1);
            // Volts are reported as microvolts and T/m as pT/m; the EEG range is ±100 uV.
            Assert.Equal(("EEG 001", PsChannelType.PsctEeg, "uV", -100.0, 100.0), (eeg.Name, eeg.ChannelType, eeg.Unit, eeg.MinValue, eeg.MaxValue));
            Assert.Equal(("MEG 0113", PsChannelType.PsctEeg, "pT/m", 30.0), (meg.Name, meg.ChannelType, meg.Unit, meg.MaxValue));

            IPsSegmentList segments = record.SegmentList;
            Assert.Equal(2, segments.Count);
            IPsSegment first = segments.GetAt(0), second = segments.GetAt(1);
            Assert.Equal((0L, 4L, start), (first.StartSample, first.SampleCount, first.StartTime.ToUniversalTime()));
            // The skipped two-sample buffer moves the second segment's time to sample 6: 6/256 s
            // is 234375 ticks. Its StartSample stays 4, because skipped samples aren't counted.
            Assert.Equal((4L, 2L, start.AddTicks(234375)), (second.StartSample, second.SampleCount, second.StartTime.ToUniversalTime()));

            // Samples 3 and 4 lie on both sides of the skip; EEG in microvolts, MEG in picotesla per metre.
            Assert.Equal(new[] { 40.0, 4, 50, 5 }, record.GetData(3, 2).Select(v => Math.Round(v, 3)));
            record.Close();
            File.Delete(path);
        }

        [Fact]
        public void WideValuesSixteenBitBuffersAndRateAfterNestedBlockAreRead()
        {
            // SFREQ comes after the nested SUBJECT block, and the data buffers use the INT16,
            // DAU_PACK16 and INT32 types. The subject values are an unsigned 32-bit and a 64-bit
            // integer.
            string path = Write(new FiffWriter().Block(100, m => m
                .Block(101, i => i.Block(106, s => s.Tag(400, 8, 70000).Tag(410, 9, 5e9))
                    .Tag(201, 5, 256).Tag(204, 3, 1500000000, 0).Channel("STI 014", 3, -1))
                .Block(102, r => r.Tag(300, 2, -2, 3).Tag(300, 16, 300, -400).Tag(300, 3, 70000, 5))));
            IPsRecord record = new PsRecord();
            Assert.True(record.Open(path));
            // The 32-bit value 70000 goes into Extra2 as ID=70000, and the 64-bit 5e9 becomes the
            // patient ID written in full, not in exponent form.
            Assert.Equal(("ID=70000", "5000000000"), (record.PatientInfo.Extra2, record.PatientInfo.PatientId));
            Assert.Equal(256, record.RecordInfo.SamplingRate);
            Assert.Equal(6, record.RecordInfo.SampleCount);
            // A STIM channel is typed as other, not EEG.
            Assert.Equal(PsChannelType.PsctOther, record.ChannelList.GetAt(0).ChannelType);
            // Integer buffers give their values unscaled, and 70000 shows that INT32 is not cut to
            // 16 bits.
            Assert.Equal(new[] { -2.0, 3, 300, -400, 70000, 5 }, record.GetData(0, 6));
            record.Close();
            File.Delete(path);
        }

        [Fact]
        public void ChannelPositionsAreFloatsAndReloadReadsTheNewRate()
        {
            // The six floats after the unit are r0 followed by ex: (0.5, -0.25, 0.125) and (0,
            // 0.6, 0.8).
            string first = Write(new FiffWriter().Block(100, m => m.Block(101, i => i.Tag(201, 4, 256)
                .Channel("MEG 0113", 1, 201, 0.5, -0.25, 0.125, 0, 0.6, 0.8))));
            string second = Write(new FiffWriter().Block(100, m => m.Block(101, i => i.Tag(201, 4, 500))));
            FiffFile fiff = new FiffFile();
            fiff.Load(first);
            Assert.Equal(256, fiff.SamplingRate);
            FiffChInfo meg = fiff.ChanInfo[0];
            Assert.Equal(new[] { 0.5f, -0.25f, 0.125f, 0, 0.6f, 0.8f }, meg.r0.Concat(meg.ex));
            fiff.Close();
            // The same FiffFile object is loaded a second time after Close and must report the
            // second file's 500 Hz, not the 256 Hz left from the first file.
            fiff.Load(second);
            Assert.Equal(500, fiff.SamplingRate);
            fiff.Close();
            File.Delete(first);
            File.Delete(second);
        }

        [Fact]
        public void OpenOfMissingOrNonFiffFileFails()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "This is a text file, not FIFF.");
            IPsRecord record = new PsRecord();
            // A text file fails to open and leaves RecordInfo null; a missing path also fails
            // instead of throwing.
            Assert.False(record.Open(path));
            Assert.Null(record.RecordInfo);
            Assert.False(record.Open(path + ".missing"));
            File.Delete(path);
        }
    }
}
