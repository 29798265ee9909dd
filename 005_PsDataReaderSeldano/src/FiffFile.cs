/*
 * Reads a FIFF file through its tag directory. Load follows the chain of 16-byte tag headers from
 * the start of the file to a directory-pointer tag, seeks to the offset it holds, and fills tagDir
 * with one entry per tag, each marked with its enclosing block. Later queries use tagDir and the
 * one open BinaryReader: FindValue and GetValue fetch tag payloads, while channels, sampling rate,
 * segments and start time are derived on first use and cached until the next Load. GetData maps a
 * sample range onto segments and their data buffers and returns calibrated values interleaved by
 * channel. Load must run before any other member.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
namespace PsDataReaderSeldano
{
    internal class FiffFile
    {
        /// <summary>
        /// Directory entries in file order. Positions in this list are the indices used by
        /// FindValue's startPos and by ParentBlockIndex.
        /// </summary>
        internal List<FiffDirEntry> tagDir = new List<FiffDirEntry>();
        /// <summary>
        /// Shared reader for every payload read. Load sets it and Close nulls it. GetValue restores
        /// its position after seeking; the block-reading GetData does not.
        /// </summary>
        private BinaryReader m_reader;

        /// <summary>
        /// Expects br at a FIFF_DIR tag header, whose payload is an array of 16-byte entries, so
        /// the count is size / 16. A BLOCK_START opens a block identified by the start entry's own
        /// index in tagDir and typed by its value. A BLOCK_END returns to the block recorded on
        /// that start entry. Example: START(A), START(B), X, END, END get parents (0, default), (0,
        /// A), (1, B), (1, B), (0, A). Returns the entry count, or 0 with tagDir empty when the tag
        /// is not a directory.
        /// </summary>
        private int ReadDirPtr(BinaryReader br)
        {
            tagDir.Clear();
            FiffTag tag = FiffTag.Read(br, false);
            if (tag.kind != FiffTagKind.FIFF_DIR)
            {
                PLog.Warning("FiffFile.ReadDir: expected FIFF_DIR, got {0}", tag.kind);
                return 0;
            }
            int nrtags = tag.size / 16;
            int curblkindx = 0;
            FiffBlockType curblktype = default(FiffBlockType);
            for (int i = 0; i < nrtags; ++i)
            {
                FiffDirEntry dent = FiffDirEntry.Read(br);
                // Every entry records the block that encloses it, so later lookups can filter by
                // parent block type, as ParseSamplingRate does for FIFFBT_MEAS_INFO.
                dent.ParentBlockIndex = curblkindx;
                dent.ParentBlockType = curblktype;
                if (dent.kind == FiffTagKind.FIFF_BLOCK_START)
                {
                    // The index this start entry receives when it is added below, so the entries
                    // nested in it point back to it.
                    curblkindx = tagDir.Count;
                    // The block type is the start entry's payload, fetched through m_reader; Load
                    // passes that same reader as br.
                    curblktype = (FiffBlockType)(int)dent.GetValue(m_reader);
                }
                else if (dent.kind == FiffTagKind.FIFF_BLOCK_END)
                {
                    // curblkindx points at the matching start entry, whose own parent fields name
                    // the enclosing block.
                    var prevblk = tagDir.ElementAt(curblkindx);
                    curblkindx = prevblk.ParentBlockIndex;
                    curblktype = prevblk.ParentBlockType;
                }
                // Added after its parent fields are set, so a BLOCK_END entry belongs to the block
                // it closes.
                tagDir.Add(dent);
            }
            return tagDir.Count;
        }

        /// <summary>
        /// Clears every cached derivation so that a second Load on the same object recomputes them
        /// from the new file. Opens the file with FileShare.ReadWrite, which lets other handles
        /// keep writing to it. If the next-pointer chain ends before a FIFF_DIR_POINTER, tagDir
        /// stays empty.
        /// </summary>
        internal void Load(string fileName)
        {
            tagDir.Clear();
            m_SamplingRate = 0;
            m_ParsedSamplingRates = false;
            m_channels = null;
            m_StartDateTime = DateTime.MinValue;
            m_Segments = null;
            m_reader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            bool done = false;
            while (!done)
            {
                // Reads only the 16-byte header; SeekNextTag skips over the payload.
                FiffTag tag = FiffTag.Read(m_reader);
                if (tag.kind == FiffTagKind.FIFF_DIR_POINTER)
                {
                    // The pointer's payload is an INT32 file offset of the directory. ReadData
                    // throws for sizes outside 1..65536, and GetData throws for any other value
                    // type.
                    tag.ReadData(m_reader);
                    int dir_ptr = (int)tag.GetData();
                    m_reader.BaseStream.Seek(dir_ptr, SeekOrigin.Begin);
                    ReadDirPtr(m_reader);
                    done = true;
                }
                else if (!tag.SeekNextTag(m_reader))
                    done = true;
            }
        }

        /// <summary>
        /// Can be called more than once: after the first call m_reader is null and further calls do
        /// nothing.
        /// </summary>
        internal void Close()
        {
            if (m_reader != null)
            {
                m_reader.Close();
                m_reader = null;
            }
        }

        /// <summary>
        /// Reads the payload at pos + 16 (just past its header) and converts it by value type. The
        /// stream position is restored, so a caller's sequential reads are not disturbed. An
        /// out-of-file range or a short read returns null. Unsupported types and conversion errors
        /// are caught, logged and also give null.
        /// </summary>
        internal object GetValue(FiffDirEntry entry)
        {
            try
            {
                if (!EntryFitsInFile(entry))
                    return null;
                long savepos = m_reader.BaseStream.Position;
                m_reader.BaseStream.Position = entry.pos + 16;
                byte[] buf = new byte[entry.size];
                int length = m_reader.Read(buf, 0, entry.size);
                m_reader.BaseStream.Position = savepos;
                if (entry.size != length)
                    return null;
                switch (entry.type)
                {
                    case FiffValueType.FIFFT_BYTE:
                        return buf[0];
                    case FiffValueType.FIFFT_INT16:
                        return buf.FiffToInt16();
                    case FiffValueType.FIFFT_INT32:
                        return buf.FiffToInt32();
                    case FiffValueType.FIFFT_FLOAT:
                        return buf.FiffToFloat();
                    case FiffValueType.FIFFT_STRING:
                        return buf.FiffToString();
                    case FiffValueType.FIFFT_CH_INFO_STRUCT:
                        return FiffChInfo.Read(buf);
                    default:
                        throw new Exception(String.Format("Unexpected value type {0}.", entry.type));
                }
            }
            catch (System.Exception e)
            {
                PLog.Error("FiffFile.GetValue Exception={0}", e.Message);
                return null;
            }
        }

        private bool EntryFitsInFile(FiffDirEntry entry)
        {
            // Long arithmetic keeps pos + 16 + size from overflowing int. Example: pos 100 and
            // size 40 need a stream length of at least 156.
            long dataPos = (long)entry.pos + 16;
            return entry.size >= 0 && dataPos >= 0 && dataPos + entry.size <= m_reader.BaseStream.Length;
        }

        /// <summary>
        /// Searches entries strictly after startPos. On a match it sets startPos to the match, so
        /// the next call continues after it; start at -1 to include entry 0. With no match,
        /// startPos becomes tagDir.Count and null is returned. A match whose value reads as null
        /// also returns null, which LoadChannels treats as the end.
        /// </summary>
        internal object FindValue(FiffTagKind tagKind, ref int startPos)
        {
            for (int i = startPos + 1; i < tagDir.Count; ++i)
            {
                FiffDirEntry entry = tagDir[i];
                if (entry.kind == tagKind)
                {
                    // Uses the entry's own GetValue, not this class's GetValue.
                    object val = entry.GetValue(m_reader);
                    startPos = i;
                    return val;
                }
            }
            startPos = tagDir.Count;
            return null;
        }

        internal object FindValue(FiffTagKind tagKind)
        {
            int pos = -1;
            return (FindValue(tagKind, ref pos));
        }

        /// <summary>
        /// Collects every FIFF_CH_INFO value in directory order; this order is the column order
        /// GetData uses. For MAGN, EL, EOG, EMG and ECG channels, unit_mul M becomes -6 with cal ×
        /// 1000, and unit_mul 0 becomes -6 with cal × 1e6; other values are left alone. MAGN
        /// channels then get unit_mul -12 and a further 1e6 factor, so a MAGN channel with unit_mul
        /// 0 and cal 1 ends with cal 1e12.
        /// </summary>
        private List<FiffChInfo> LoadChannels()
        {
            List<FiffChInfo> channels = new List<FiffChInfo>();

            int idx = -1;
            while (true)
            {
                object val = FindValue(FiffTagKind.FIFF_CH_INFO, ref idx);
                if (val == null)
                    break;
                FiffChInfo ch = (FiffChInfo)val;
                FiffChInfo.FiffChType[] domuls = { FiffChInfo.FiffChType.FIFF_CHANTYPE_MAGN, FiffChInfo.FiffChType.FIFF_CHANTYPE_EL, FiffChInfo.FiffChType.FIFF_CHANTYPE_EOG, FiffChInfo.FiffChType.FIFF_CHANTYPE_EMG, FiffChInfo.FiffChType.FIFF_CHANTYPE_ECG };
                for (int i = 0; i < domuls.Length; ++i)
                    if (ch.kind == domuls[i])
                    {
                        switch ((FiffUnitMul)ch.unit_mul)
                        {
                            case FiffUnitMul.M:
                                ch.unit_mul = -6; //* store channel data in microunits
                                ch.cal *= 1000.0f;
                                break;
                            case 0:
                                ch.unit_mul = -6; //* store channel data in microunits instead of SI-based
                                ch.cal *= 1000000.0f;
                                break;
                        }
                        if (ch.kind == FiffChInfo.FiffChType.FIFF_CHANTYPE_MAGN)
                        {
                            ch.unit_mul = -12; //* store magnetometer channel data in picounits
                            ch.cal *= 1000000.0f;
                        }
                        // Stops scanning the type list once the channel's type has matched.
                        break;
                    }
                channels.Add(ch);
            }
            return (channels);
        }

        private List<FiffChInfo> m_channels;
        /// <summary>
        /// Loaded on first use of either property; Load resets it to null.
        /// </summary>
        internal int ChannelCount { get { if (m_channels == null) m_channels = LoadChannels(); return m_channels.Count; } }
        internal List<FiffChInfo> ChanInfo { get { if (m_channels == null) m_channels = LoadChannels(); return m_channels; } }

        private DateTime m_StartDateTime;
        internal DateTime StartDateTime
        {
            get
            {
                // DateTime.MinValue marks "not computed". The value comes from the first segment,
                // so reading it triggers LoadSegments.
                if (DateTime.MinValue == m_StartDateTime)
                    m_StartDateTime = Segments[0].start;
                return (m_StartDateTime);
            }
        }

        /// <summary>
        /// Samples per data buffer: payload bytes divided by ChannelCount × bytes per value (4 for
        /// FLOAT and INT32, 2 for INT16 and DAU_PACK16). Example: 306 FLOAT channels with a
        /// 1,224,000-byte payload give 1000. Other types are logged and throw ApplicationException.
        /// </summary>
        private int SamplesPerBlock(FiffDirEntry entry)
        {
            switch (entry.type)
            {
                case FiffValueType.FIFFT_FLOAT:
                    return (entry.size / (this.ChannelCount * 4));
                case FiffValueType.FIFFT_INT32:
                    return (entry.size / (this.ChannelCount * 4));
                case FiffValueType.FIFFT_INT16:
                case FiffValueType.FIFFT_DAU_PACK16:
                    return (entry.size / (this.ChannelCount * 2));
            }
            string msg = String.Format("Unknown raw data type: {0}", entry.type);
            PLog.Error(msg);
            throw new ApplicationException(msg);
        }

        /// <summary>
        /// The base time is FIFF_MEAS_DATE (Unix seconds), plus FIFF_FIRST_SAMPLE / SamplingRate
        /// seconds when that tag exists. Data buffers extend the current segment; skip tags close
        /// it and add to a running total of skipped samples. startSample counts only stored
        /// samples, so it runs on without gaps across segments, while start times include the
        /// skipped samples. Any error is logged and rethrown as an ApplicationException that
        /// carries only the message.
        /// </summary>
        private List<SegmentInfo> LoadSegments()
        {
            List<SegmentInfo> segments = new List<SegmentInfo>();
            try
            {
                object val = FindValue(FiffTagKind.FIFF_MEAS_DATE);
                if (val == null)
                    throw new ApplicationException("FIFF_MEAS_DATE tag not found.");
                DateTime baseTime = FiffUtils.FromUnixTime((int)val);
                val = FindValue(FiffTagKind.FIFF_FIRST_SAMPLE);
                if (val != null)
                {
                    int firstsampl = (int)val;
                    // 1e7 converts seconds to TimeSpan ticks: 2000 first samples at 1000 Hz move
                    // the base by 2 s, or 20,000,000 ticks. SamplingRate is a double, so the
                    // division is not an integer division.
                    baseTime += new TimeSpan((long)(firstsampl / this.SamplingRate * 1e7));
                }
                // The block size comes from the first data buffer alone and is stored as every
                // segment's nominal samplesPerBlock.
                int samplesPerBlock = 0;
                foreach (FiffDirEntry de in tagDir)
                {
                    if (de.kind == FiffTagKind.FIFF_DATA_BUFFER)
                    {
                        samplesPerBlock = SamplesPerBlock(de);
                        break;
                    }
                }
                if (samplesPerBlock == 0)
                    throw new ApplicationException("No raw data buffers available.");
                int currSample = 0;
                int skipCount = 0;
                // dataTags stays null until a buffer arrives; that null is how a segment without
                // data is recognised.
                SegmentInfo currSeg = new SegmentInfo();
                foreach (FiffDirEntry de in tagDir)
                {
                    bool StartNewSegment = false;
                    switch (de.kind)
                    {
                    case FiffTagKind.FIFF_DATA_SKIP:
                        StartNewSegment = true;
                            {
                                int skipBlocks = (int)(de.GetValue(this.m_reader));
                                // Skip counts given in blocks are converted with the nominal block
                                // size.
                                int samplesToSkip = skipBlocks * samplesPerBlock;
                                skipCount += samplesToSkip;
                                break;
                            }
                    case FiffTagKind.FIFF_DATA_SKIP_SAMP:
                        StartNewSegment = true;
                            {
                                int samplesToSkip = (int)(de.GetValue(this.m_reader));
                                skipCount += samplesToSkip;
                                break;
                            }
                    case FiffTagKind.FIFF_DATA_BUFFER:
                        {
                            StartNewSegment = false;
                            if (currSeg.dataTags == null)
                            {
                                currSeg.dataTags = new List<FiffDirEntry>();
                                // Example: 10 buffers of 1000 samples, a skip of 2 blocks, then
                                // more buffers. The second segment gets startSample 10000 and a
                                // start time (10000 + 2000) / SamplingRate seconds after the base.
                                var offsSamples = (currSample + skipCount);
                                long offs = (long)(offsSamples / this.SamplingRate * 1e7);
                                currSeg.start = baseTime + new TimeSpan(offs);
                                currSeg.startSample = currSample;
                                currSeg.sampleCount = 0;
                                currSeg.samplesPerBlock = samplesPerBlock;
                            }
                            currSeg.dataTags.Add(de);
                            int blockSamples = SamplesPerBlock(de);
                            currSeg.sampleCount += blockSamples;
                            currSample += blockSamples;
                            break;
                        }
                    }
                    // A skip before any buffer, or a run of consecutive skips, only adds to
                    // skipCount and creates no empty segment.
                    if (StartNewSegment && currSeg.dataTags != null)
                    {
                        segments.Add(currSeg);
                        currSeg = new SegmentInfo();
                    }
                }
                // Adds the last open segment, which no skip tag closed.
                if (currSeg.dataTags != null && currSeg.dataTags.Count > 0)
                    segments.Add(currSeg);
            }
            catch (Exception e)
            {
                PLog.Error("FiffFile.LoadSegments Error=" + e.Message);
                throw new ApplicationException(e.Message);
            }
            return (segments);
        }

        private List<SegmentInfo> m_Segments;
        /// <summary>
        /// Computed on first access and cached until Load; that first access can throw from
        /// LoadSegments.
        /// </summary>
        internal List<SegmentInfo> Segments
        {
            get
            {
                if (m_Segments == null)
                    m_Segments = LoadSegments();
                return (m_Segments);
            }
        }

        /// <summary>
        /// One run of data buffers with no skip between them. It holds the start time, the first
        /// index in the skip-free sample numbering, the total sample count, the buffer entries in
        /// file order, and the nominal block size used to locate buffers.
        /// </summary>
        internal class SegmentInfo
        {
            internal DateTime start;
            internal int startSample;
            internal int sampleCount;
            /// <summary>
            /// Exclusive end index.
            /// </summary>
            internal int endSample { get { return (this.startSample + this.sampleCount); } }
            internal List<FiffDirEntry> dataTags;
            internal int samplesPerBlock;
        }

        /// <summary>
        /// StartSample uses the skip-free numbering of SegmentInfo.startSample. The result is
        /// interleaved by channel: ChannelCount values per sample, one sample after another. Each
        /// overlapping segment is asked for the samples still missing, starting where the previous
        /// one's output ended. Example: for segments [0,10000) and [10000,15000), start 9500 and
        /// count 1000, the first segment gives 500 and the second is asked for 500 from 10000.
        /// </summary>
        internal double[] GetData(long StartSample, int SampleCount)
        {
            var segments = this.Segments;
            List<double> res = new List<double>();
            int segmentIndex = 0;
            int currSampleCount = 0;
            for (; segmentIndex < segments.Count; ++segmentIndex)
            {
                SegmentInfo seg = segments[segmentIndex];
                // Segments are in ascending sample order, so no later segment can overlap.
                if (seg.startSample > StartSample + SampleCount)
                    break;
                // check if this segment overlaps the requested signal
                if ((seg.startSample + seg.sampleCount) >= StartSample)
                {
                    int getCount = GetData(seg, StartSample + currSampleCount, SampleCount - currSampleCount, ref res);
                    currSampleCount += getCount;
                    // check if we have read all the data requested
                    if (currSampleCount >= SampleCount)
                        break; // read all the samples
                }
            }
            return (res.ToArray());
        }


        /// <summary>
        /// Places block k at segment.startSample + samplesPerBlock × k, using the nominal block
        /// size. In the first overlapping block it starts at StartSample's offset; in later blocks
        /// that offset works out to 0 because totalSampReturned has grown. Example: block size
        /// 1000, segment at 0, start 2500, count 1200. Block 2 gives 500 samples from offset 500,
        /// block 3 gives 700 from offset 0, and block 4 starts at 4000 ≥ 3700, which ends the loop.
        /// Returns the number of samples appended.
        /// </summary>
        private int GetData(SegmentInfo segment, long StartSample, int SampleCount, ref List<double> res)
        {
            int totalSampReturned = 0;
            for (int blockIdx = 0; blockIdx < segment.dataTags.Count; ++blockIdx)
            {
                int blockStart = (segment.startSample + (segment.samplesPerBlock * blockIdx));
                int samplesInBlock = SamplesPerBlock(segment.dataTags[blockIdx]);
                if ((blockStart + samplesInBlock) >= StartSample)
                {
                    if (blockStart >= (StartSample + SampleCount))
                        break;  // we've confirmed there are no more wanted samples in rest of buffer.
                    long sampleToStartInBlock = (StartSample + totalSampReturned) - blockStart;
                    long samplesToReadInBlock = Math.Min(SampleCount - totalSampReturned, samplesInBlock - sampleToStartInBlock);
                    int sampReturned = GetData(segment.dataTags[blockIdx], (int)sampleToStartInBlock, (int)samplesToReadInBlock, ref res);
                    totalSampReturned += sampReturned;
                }
            }
            return (totalSampReturned);
        }

        /// <summary>
        /// Reads one whole buffer and appends the samples from startSampleInBlock for
        /// samplesToRead, clamped to what the buffer holds. Each sample becomes ChannelCount
        /// values, each scaled by its channel's range × cal. Leaves the stream after the buffer.
        /// Returns the number of samples (not values) appended, or 0 if the buffer lies outside the
        /// file or reads short.
        /// </summary>
        private int GetData(FiffDirEntry entry, int startSampleInBlock, int samplesToRead, ref List<double> res)
        {
            if (!EntryFitsInFile(entry))
            {
                // error!
                return (0);
            }
            m_reader.BaseStream.Position = entry.pos + 16;
            byte[] buf = new byte[entry.size];
            int bytesRead = m_reader.Read(buf, 0, entry.size);
            if (entry.size != bytesRead)
            {
                // error!
                return (0);
            }
            // Any type other than INT16 and DAU_PACK16 is read as 4 bytes per value.
            int bytesPerValue = (entry.type == FiffValueType.FIFFT_INT16 || entry.type == FiffValueType.FIFFT_DAU_PACK16) ? 2 : 4;

            // Clamp: with 3 INT16 channels, a 600-byte buffer holds 100 samples, so i never
            // reaches 100.
            int maxStartIdx = Math.Min(buf.Length / bytesPerValue / this.ChannelCount, startSampleInBlock + samplesToRead);
            for (int i = startSampleInBlock; i < maxStartIdx; ++i)
            {
                // Byte offset of sample i's first channel; for i 5 with 3 INT16 channels this is
                // 30.
                int sampIdx = (i * this.ChannelCount * bytesPerValue);
                for (int j = 0; j < this.ChannelCount; ++j)
                {
                    double value = 0;
                    switch (entry.type)
                    {
                        case FiffValueType.FIFFT_INT16:
                        case FiffValueType.FIFFT_DAU_PACK16:
                            value = buf.FiffToInt16(sampIdx);
                            break;
                        case FiffValueType.FIFFT_INT32:
                            value = buf.FiffToInt32(sampIdx);
                            break;
                        case FiffValueType.FIFFT_FLOAT:
                            value = buf.FiffToFloat(sampIdx);
                            break;
                    }
                    // Scaling uses the cal values adjusted in LoadChannels.
                    var channelInfo = this.ChanInfo[j];
                    value *= channelInfo.range * channelInfo.cal;
                    res.Add(value);
                    sampIdx += bytesPerValue;
                }
            }
            return (maxStartIdx - startSampleInBlock);
        }

        private double m_SamplingRate;
        /// <summary>
        /// Parsed on first read; Load clears the flag.
        /// </summary>
        internal double SamplingRate { get { if (!this.m_ParsedSamplingRates) this.ParseSamplingRate(); return (m_SamplingRate); } }
        private bool m_ParsedSamplingRates;

        private void ParseSamplingRate()
        {
            if (m_ParsedSamplingRates)
                return;
            // Set before parsing, so an absent or failing entry is not looked up again and the
            // rate stays 0.
            m_ParsedSamplingRates = true;
            // Only a FIFF_SFREQ directly inside a FIFFBT_MEAS_INFO block counts; this relies on
            // the parent types set in ReadDirPtr.
            FiffDirEntry sfreqEntry = this.tagDir.Where(t => t.kind == FiffTagKind.FIFF_SFREQ && t.ParentBlockType == FiffBlockType.FIFFBT_MEAS_INFO).FirstOrDefault();
            this.m_SamplingRate = Convert.ToDouble(sfreqEntry?.GetValue(this.m_reader));
        }

        private void DumpDirListToDbg()
        {
        }

        private void DumpSelectiveDirListToDbg()
        {
        }
    }
}
