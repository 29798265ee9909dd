using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
namespace PsDataReaderSeldano
{
    internal class FiffFile
    {
        internal List<FiffDirEntry> tagDir = new List<FiffDirEntry>();
        private BinaryReader m_reader;

        private int ReadDirPtr(BinaryReader br)
        {
            tagDir.Clear();
            FiffTag tag = FiffTag.Read(br, false);
            if (tag.kind != FiffTagKind.FIFF_DIR)
            {
                PLog.Warning("FiffFile.ReadDir: expected FIFF_DIR, got {0}", tag.kind);
                return 0;
            }
            // Each directory entry is 16 bytes, so a 1600-byte FIFF_DIR payload holds 100 entries.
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
                    // The new current block index is the position this BLOCK_START entry will take
                    // once it is added below.
                    curblkindx = tagDir.Count;
                    curblktype = (FiffBlockType)(int)dent.GetValue(m_reader);
                }
                else if (dent.kind == FiffTagKind.FIFF_BLOCK_END)
                {
                    // On BLOCK_END the enclosing block becomes current again, taken from the
                    // parent index stored on the matching BLOCK_START entry.
                    var prevblk = tagDir.ElementAt(curblkindx);
                    curblkindx = prevblk.ParentBlockIndex;
                    curblktype = prevblk.ParentBlockType;
                }
                tagDir.Add(dent);
            }
            return tagDir.Count;
        }

        /// <summary>
        /// Resets every lazily cached value first, so reloading an instance never mixes results
        /// from a previous file.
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
            bool ReadError = false;
            // Walks the tag chain until it reaches the directory pointer, or until a tag reports
            // end of file; after the directory has been read the loop stops.
            while (!ReadError)
            {
                FiffTag tag = FiffTag.Read(m_reader);
                if (tag.kind == FiffTagKind.FIFF_DIR_POINTER)
                {
                    tag.ReadData(m_reader);
                    int dir_ptr = (int)tag.GetData();
                    m_reader.BaseStream.Seek(dir_ptr, SeekOrigin.Begin);
                    ReadDirPtr(m_reader);
                    ReadError = true;
                }
                else if (!tag.SeekNextTag(m_reader))
                    ReadError = true;
            }
        }

        internal void Close()
        {
            if (m_reader != null)
            {
                m_reader.Close();
                m_reader = null;
            }
        }

        internal object GetValue(FiffDirEntry entry)
        {
            try
            {
                // A directory entry whose offset or size points past the end of the file yields
                // null and is never read.
                if (!EntryFitsInFile(entry))
                    return null;
                // The stream position is saved and restored so that a lookup in the middle of a
                // sequential read leaves the caller's position unchanged.
                long savepos = m_reader.BaseStream.Position;
                // The 16 skips the tag header (kind, type, size, next, 4 bytes each), so the
                // payload starts right after it.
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
            long dataPos = (long)entry.pos + 16;
            return entry.size >= 0 && dataPos >= 0 && dataPos + entry.size <= m_reader.BaseStream.Length;
        }

        internal object FindValue(FiffTagKind tagKind, ref int startPos)
        {
            // The search begins after startPos, so passing the index of the previous hit finds the
            // next one. When nothing matches, startPos is set to Count so that a repeated call
            // also finds nothing.
            for (int i = startPos + 1; i < tagDir.Count; ++i)
            {
                FiffDirEntry entry = tagDir[i];
                if (entry.kind == tagKind)
                {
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
        /// Rescales channel calibration to microunits, or to picounits for magnetometers. For
        /// example, a channel in plain SI units has its cal multiplied by 1e6.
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
                        // Magnetometers end up in picounits. The 1e6 factor here is applied on top
                        // of any change made by the switch above.
                        if (ch.kind == FiffChInfo.FiffChType.FIFF_CHANTYPE_MAGN)
                        {
                            ch.unit_mul = -12; //* store magnetometer channel data in picounits
                            ch.cal *= 1000000.0f;
                        }
                        break;
                    }
                channels.Add(ch);
            }
            return (channels);
        }

        private List<FiffChInfo> m_channels;
        internal int ChannelCount { get { if (m_channels == null) m_channels = LoadChannels(); return m_channels.Count; } }
        internal List<FiffChInfo> ChanInfo { get { if (m_channels == null) m_channels = LoadChannels(); return m_channels; } }

        private DateTime m_StartDateTime;
        internal DateTime StartDateTime
        {
            get
            {
                // MinValue serves as the "not loaded" marker. Throws if there are no segments.
                if (DateTime.MinValue == m_StartDateTime)
                    m_StartDateTime = Segments[0].start;
                return (m_StartDateTime);
            }
        }

        /// <summary>
        /// Samples per buffer equal the byte size divided by the channel count times the bytes per
        /// value. For example, 306 channels of 4-byte floats in 1,224,000 bytes give 1000 samples.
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

        private List<SegmentInfo> LoadSegments()
        {
            List<SegmentInfo> segments = new List<SegmentInfo>();
            try
            {
                object val = FindValue(FiffTagKind.FIFF_MEAS_DATE);
                if (val == null)
                    throw new ApplicationException("FIFF_MEAS_DATE tag not found.");
                // The measurement date is taken as whole Unix seconds; the first sample then
                // shifts the base time forward.
                long tsto = (int)val;
                DateTime baseTime = FiffUtils.FromUnixTime((int)tsto);
                val = FindValue(FiffTagKind.FIFF_FIRST_SAMPLE);
                if (val != null)
                {
                    int firstsampl = (int)val;
                    // Ticks are 100 ns, so seconds times 1e7 gives ticks. For example, 1000
                    // samples at 1000 Hz gives 1e7 ticks, which is one second.
                    baseTime += new TimeSpan((long)(firstsampl / this.SamplingRate * 1e7));
                }
                // The first data buffer sets the block length for all segments. GetData assumes
                // every block in a segment has this same length.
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
                // currSample counts only stored samples, while skipCount adds skipped samples to
                // the time offset. Gaps therefore shift start times but never sample indices.
                int currSample = 0;
                int skipCount = 0;
                SegmentInfo currSeg = new SegmentInfo() { };
                foreach (FiffDirEntry de in tagDir)
                {
                    bool StartNewSegment = false;
                    switch (de.kind)
                    {
                    case FiffTagKind.FIFF_DATA_SKIP:
                        StartNewSegment = true;
                            {
                                int skipBlocks = (int)(de.GetValue(this.m_reader));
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
                                var offsSamples = (currSample + skipCount);
                                long offs = (long)(offsSamples / this.SamplingRate * 1e7);
                                currSeg.start = baseTime + new TimeSpan((long)offs);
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
                    // A skip closes the segment only if it already holds data. Consecutive skips
                    // accumulate into a single gap.
                    if (StartNewSegment && currSeg.dataTags != null)
                    {
                        segments.Add(currSeg);
                        currSeg = new SegmentInfo();
                    }
                }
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
        internal List<SegmentInfo> Segments
        {
            get
            {
                if (m_Segments == null)
                    m_Segments = LoadSegments();
                return (m_Segments);
            }
        }

        internal class SegmentInfo
        {
            internal DateTime start;
            internal int startSample;
            internal int sampleCount;
            internal int endSample { get { return (this.startSample + this.sampleCount); } }
            internal List<FiffDirEntry> dataTags;
            internal int samplesPerBlock;
        }

        internal double[] GetData(long StartSample, int SampleCount)
        {
            var segments = this.Segments;
            List<double> res = new List<double>();
            int segmentIndex = 0;
            int currSampleCount = 0;
            for (; segmentIndex < segments.Count; ++segmentIndex)
            {
                SegmentInfo seg = segments[segmentIndex];
                // The loop ends once a segment starts past the requested range, which assumes
                // segments are ordered by startSample.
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
                    // The offset continues from the samples already returned, so a read that spans
                    // several blocks resumes where the previous block stopped.
                    long sampleToStartInBlock = (StartSample + totalSampReturned) - blockStart;
                    long samplesToReadInBlock = Math.Min(SampleCount - totalSampReturned, samplesInBlock - sampleToStartInBlock);
                    int sampReturned = GetData(segment.dataTags[blockIdx], (int)sampleToStartInBlock, (int)samplesToReadInBlock, ref res);
                    totalSampReturned += sampReturned;
                }
            }
            return (totalSampReturned);
        }

        private int GetData(FiffDirEntry entry, int startSampleInBlock, int samplesToRead, ref List<double> res)
        {
            if (!EntryFitsInFile(entry))
            {
                // error!
                return (0);
            }
            // Unlike the other GetValue, this read leaves the stream position moved to the end of
            // the block.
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

            // Reading stops at whichever comes first: the block end or the requested count. The
            // return value is the number of samples read, not the number of values added.
            int maxStartIdx = Math.Min(buf.Length / bytesPerValue / this.ChannelCount, startSampleInBlock + samplesToRead);
            for (int i = startSampleInBlock; i < maxStartIdx; ++i)
            {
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
                    var channelInfo = this.ChanInfo[j];
                    // Output is interleaved sample by sample, with one value per channel each,
                    // scaled by range times cal.
                    value *= channelInfo.range * channelInfo.cal;
                    res.Add(value);
                    sampIdx += bytesPerValue;
                }
            }
            return (maxStartIdx - startSampleInBlock);
        }

        private double m_SamplingRate;
        internal double SamplingRate { get { if (!this.m_ParsedSamplingRates) this.ParseSamplingRate(); return (m_SamplingRate); } }
        private bool m_ParsedSamplingRates;

        private void ParseSamplingRate()
        {
            if (m_ParsedSamplingRates)
                return;
            // The flag is set before the lookup, so a missing or failing entry is not retried. A
            // missing FIFF_SFREQ leaves the rate at 0.
            m_ParsedSamplingRates = true;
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

namespace PsDataReaderSeldano {
    /// <summary>
    /// Tag kind codes as stored in each tag header; values must match the file format exactly,
    /// because lookup is by number, not by name.
    /// </summary>
    enum FiffTagKind {
        // * Constant Tags 
        FIFF_FILE_ID = 100,      //!< file id tag - custom data structure (START of FIFF Standard Tags)
        FIFF_DIR_POINTER = 101,  //!< dir ptr tag - integer
        FIFF_DIR = 102,          //!< dir tag (actually written as nop) - no data required at this tag
        FIFF_BLOCK_ID = 103,     //!< block id tag - custom data structure
        FIFF_BLOCK_START = 104,  //!< block start - custom data structure (with FIFF_BLOCK_END)
        FIFF_BLOCK_END = 105,    //!< block end - custom data structure (with FIFF_BLOCK_START)
        FIFF_FREE_LIST = 106,    //!< Additions to the standard tags - nothing required for any of these tags
        FIFF_FREE_BLOCK = 107,   //!< Additions to the standard tags - nothing required for any of these tags
        FIFF_NOP = 108,          //!< Additions to the standard tags - nothing required for any of these tags

        /// <summary>
        /// Only a continuation file carries these two tags, so their absence is normal for a
        /// single-file recording.
        /// </summary>
        FIFF_PARENT_FILE_ID = 109,  //is only present in a continuation file
        FIFF_PARENT_BLOCK_ID = 110, //is only present in a continuation file
        FIFF_BLOCK_NAME = 111,   //!< Block name - custom data structure
        FIFF_BLOCK_VERSION = 112,  //!< Block version - integer (FiffId::version)
        FIFF_CREATOR = 113,      //!< program that created the file (string)
        FIFF_MODIFIER = 114,     //!< program that modified the file (string)
        FIFF_REF_ROLE = 115,     //!< Modifier of the directory node (integer)
        FIFF_REF_FILE_ID = 116,  //!< Modifier of the directory node (FiffId)
        FIFF_REF_FILE_NUM = 117, //!< Modifier of the directory node (integer)
        FIFF_REF_FILE_NAME = 118,//!< Modifier of the directory node (string)
        /// <summary>
        /// No member uses 119, so the numbering skips it here.
        /// </summary>
        FIFF_REF_BLOCK_ID = 120, //!< Modifier of the directory node (FiffId)

        FIFF_DACQ_PARS = 150,    //!< DACQ parameters as unparsed text
        FIFF_DACQ_STIM = 151,    //!< DACQ stimulus parameters as unparsed text

        FIFF_DEVICE_TYPE = 152,  //!< Device type (integer - see FiffDevice)
        FIFF_DEVICE_MODEL = 153, //!< Specific type of device (string)
        FIFF_DEVICE_SERIAL = 154,//!< Serial number of the device (string)
        FIFF_DEVICE_SITE = 155,  //!< Scanner site name (string)
        FIFF_HE_LEVEL_RAW = 156, //!< Helium level raw (double)
        FIFF_HELIUM_LEVEL = 157, //!< Helium level (double)
        FIFF_ORIG_FILE_GUID = 158,//!< Original file universal identifier (3 integers)
        /// <summary>
        /// Stored as text such as "+02:00", so it must be parsed rather than read as a number.
        /// </summary>
        FIFF_UTC_OFFSET = 159,   //!< Offset between universal time (UTC) and local time (string of form +hh:mm)

        FIFF_NCHAN = 200,        //!< number of channels
        FIFF_SFREQ = 201,        //!< sampling frequency
        FIFF_DATA_PACK = 202,    //!< data pack parameters
        FIFF_CH_INFO = 203,      //!< channel information struct
        FIFF_MEAS_DATE = 204,    //!< measurement date
        FIFF_SUBJECT = 205,      //!< subject ID (no block where defined)
        FIFF_DESCRIPTION = 206,  //!< description (for analysis output only)
        FIFF_NAVE = 207,         //!< number of averages
        /// <summary>
        /// First and last sample are global sample indices, so a recording that does not start at
        /// zero has a nonzero first sample.
        /// </summary>
        FIFF_FIRST_SAMPLE = 208, //!< first sample (global pointer)
        FIFF_LAST_SAMPLE = 209,  //!< last sample (global pointer)
        FIFF_ASPECT_KIND = 210,  //!< aspect kind code (used in fiff_write_evoked)
        FIFF_REF_EVENT = 211,    //!< Specifies derived event values (only event block)
        FIFF_EXPERIMENTER = 212,  //!< who did this measurement
        FIFF_DIG_POINT = 213,    //!< A single (3D) digitized point (Isotrak pointset)
        FIFF_CH_POS_VEC = 214,   //!< positions of the channels (12-vector) fiff_ch_pos struct
        FIFF_HPI_SLOPES = 215,   //!< hpi coil slopes
        FIFF_HPI_NCOIL = 216,    //!< number of hpi coils
        FIFF_REQ_EVENT = 217,    //!< Specifies required event values
        FIFF_REQ_LIMIT = 218,    //!< Req event threshold
        FIFF_LOWPASS = 219,      //!< Lowpass filter freq
        FIFF_BAD_CHS = 220,      //!< Bad channel list
        FIFF_ARTEF_REMOVAL = 221,//!< Artefact removal done
        FIFF_COORD_TRANS = 222,  //!< Coordinate transformation
        FIFF_HIGHPASS = 223,     //!< Highpass filter freq
        /// <summary>
        /// Calibration applies to integer sample types only; float and double buffers already hold
        /// scaled values.
        /// </summary>
        FIFF_CH_CALS_VEC = 224,  //!< vector of the calibration values (not applicable to FLOAT and DOUBLE)
        FIFF_HPI_BAD_CHS = 225,  //!< List of bad coils from HPI fitting
        FIFF_HPI_CORR_COEFF = 226,  //!< HPI curve fit correlations
        FIFF_EVENT_COMMENT = 227,  //!< Comment about the events used in averaging
        FIFF_NO_SAMPLES = 228,   //!< Number of samples in an epoch for baselining
        FIFF_FIRST_TIME = 229,      //!< Time scale minimum
        FIFF_SUBAVE_SIZE = 230,     //!< Size of a subaverage
        FIFF_SUBAVE_FIRST = 231,     //!< Index of the first subaverage

        /* *
         * Additional channel information items 
         */
        FIFF_NAME = 233,
        FIFF_DIG_STRING = 234,
        FIFF_LINE_FREQ = 235,
        FIFF_HPI_COIL_FREQ = 236,//!< HPI coil excitation frequency
        FIFF_SIGNAL_CHANNEL = 237,//!< Kind of Signal Channel (meg, eeg, eog, ecg, emg,misc) for phantom
        /* *
        *Additions to the HPI Result
        */
        FIFF_HPI_COIL_MOMENTS = 240,//!<(nfreq*(nfreq+1)/2 floats)
        FIFF_HPI_FIT_GOODNESS = 241,//!< 1 value
        FIFF_HPI_FIT_ACCEPT = 242,//!< 1 value
        FIFF_HPI_FIT_GOOD_LIMIT = 243,//!< 1 value (g-o-f limit)
        FIFF_HPI_FIT_DIST_LIMIT = 244,//!< 1 value (dist limit)
        FIFF_HPI_COIL_NO = 245,
        FIFF_HPI_COILS_USED = 246,
        FIFF_HPI_DIGITIZATION_ORDER = 247,

        FIFF_CH_SCAN_NO = 250,   //!< Channel scanning (acquisition no) (integer)
        FIFF_CH_LOGICAL_NO = 251,//!< Logical (consecutive) channel number (integer)
        FIFF_CH_KIND = 252,      //!< (integer - see fiffChannelType)
        FIFF_CH_RANGE = 253,     //!< Conversion from scanning unit (e.g., DAC value) to physical unit (couple of floats)
        FIFF_CH_CAL = 254,       //!< Calibration factor from physical units to volts or teslas (couple of floats)
        FIFF_CH_POS = 255,       //!< Channel position on the scalp, fiff_ch_pos struct (9 floats)
        FIFF_CH_UNIT = 256,      //!< measurement units (fiffUnit_t)
        FIFF_CH_UNIT_MUL = 257,  //!< measurement unit multiplier exponent (integer)
        FIFF_CH_DACQ_NAME = 258, //!< Acquisition system name of the channel (string)

        /* *
         * Additions for the MAXSHIELD 
         */
        FIFF_SSS_FRAME = 263,//!< Coordinate frame for SSS-related calculations as defined in Maxwell filtering
        FIFF_SSS_JOB = 264,//!< Job Information for Maxwell filtering
        FIFF_SSS_ORIGIN = 265,//!< Expansion origin for SSS
        FIFF_SSS_ORD_IN = 266,//!< Internal expansion order in SSS
        FIFF_SSS_ORD_OUT = 267,//!< External expansion order in SSS
        FIFF_SSS_NMAG = 268,//!< Number of normal magnetometers in the data set
        FIFF_SSS_COMPONENTS = 269,//!< SSS components
        FIFF_SSS_CAL_CHANS = 270,//!< SSS calibration channels
        FIFF_SSS_CAL_CORRS = 271,//!< SSS calibration coefficients
        FIFF_SSS_ST_CORR = 272,//!< Spatiotemporal correlation limit between subspaces for tSSS
        FIFF_SSS_BASE_IN = 273,//!< Expansion base for SSS (internal)
        FIFF_SSS_BASE_OUT = 274,//!< Expansion base for SSS (external)
        FIFF_SSS_BASE_VIRT = 275,//!< Expansion base for SSS (virtual)
        FIFF_SSS_NORM = 276,//!< Norms of the SSS basis functions (internal)
        FIFF_SSS_ITERATE = 277,//!< Used in legacy Maxfilter version 1.7
        FIFF_SSS_NFREE = 278,//!< Free basis vectors for SSS
        FIFF_SSS_ST_LENGTH = 279,//!< Buffer length for tSSS
        FIFF_SSS_OPERATOR = 290,//!< SSS operator 
        FIFF_SSS_PSINV = 291,//!< SSS processing matrix 
        FIFF_SSS_CTC = 292,//!< SSS Calibration time correction 
        FIFF_GANTRY_TYPE = 280, //!< Gantry type for CT
        FIFF_GANTRY_MODEL = 281,//!< Detailed information for gantry
        FIFF_GANTRY_ANGLE = 282,//!< Gantry Angle

        /* *
         * Data buffers
         */
        FIFF_DATA_BUFFER = 300,  //!< Buffer containing measurement data
        FIFF_DATA_SKIP = 301,    //!< Data skip in buffers
        FIFF_EPOCH = 302,        //!< Buffer containing one epoch and channel
        /// <summary>
        /// Skips are counted in samples here, while the tag above counts whole buffers.
        /// </summary>
        FIFF_DATA_SKIP_SAMP = 303,//!< Data skip in samples
        FIFF_DATA_BUFFER2 = 304,  //!< Buffer containing measurement data
        FIFF_TIME_STAMP = 305,   //!< Time stamp


        /* *
         * Information about a person (type was previously used for subject information data)
         */
        FIFF_SUBJ_ID = 400,              //!< Person ID string
        FIFF_SUBJ_FIRST_NAME = 401,      //!< First name of the person
        FIFF_SUBJ_MIDDLE_NAME = 402,     //!< Middle name of the person
        FIFF_SUBJ_LAST_NAME = 403,       //!< Last name of the person
        FIFF_SUBJ_BIRTH_DAY = 404,       //!< Birthday of the person
        FIFF_SUBJ_SEX = 405,             //!< Sex of the person
        FIFF_SUBJ_HAND = 406,            //!< Handedness of the person
        FIFF_SUBJ_WEIGHT = 407,          //!< Weight of the person
        FIFF_SUBJ_HEIGHT = 408,          //!< Height of the person
        FIFF_SUBJ_COMMENT = 409,         //!< Comment about the person
        FIFF_SUBJ_HIS_ID = 410,          //!< ID of the subject in the hospital information system

        FIFF_PROJ_ID = 500,        //!< Project ID
        FIFF_PROJ_NAME = 501,      //!< Project name
        FIFF_PROJ_AIM = 502,       //!< Project aim
        FIFF_PROJ_PERSONS = 503,   //!< Persons in the project
        FIFF_PROJ_COMMENT = 504,   //!< Comment about the project

        FIFF_EVENT_CHANNELS = 600,   //!< Event channel numbers
        /// <summary>
        /// Each event is three integers, so a list of 4 events holds 12 integers.
        /// </summary>
        FIFF_EVENT_LIST = 601,       //!< List of events (integers: <sample before> <seg> <sample after>)
        FIFF_EVENT_CHANNEL = 602,    //!< Event channel
        FIFF_EVENT_BITS = 603,       //!< Event bits array

        /* *
         * Tags used in saving SQUID characteristics etc.
         */
        FIFF_SQUID_BIAS = 701,//!< SQUID bias
        FIFF_SQUID_OFFSET = 702,//!< SQUID offset
        FIFF_SQUID_GATE = 703,//!< SQUID gate

        /* *
         * Channel decoupler and cross-talk
         */
        FIFF_DECOUPLER_MATRIX = 800,
        FIFF_CTM_OPEN_AMPS = 801,
        FIFF_CTM_OPEN_PHASE = 802,
        FIFF_CTM_CLOS_AMPS = 803,
        FIFF_CTM_CLOS_PHASE = 804,
        FIFF_CTM_CLOS_DOTE = 805,
        FIFF_CTM_OPEN_DOTE = 806,
        FIFF_CTM_EXCI_FREQ = 807,

        /* *
        * MRI data tags 
        */
        FIFF_VOLUME_TYPE = 2001,
        FIFF_MRI_SOURCE_FORMAT = 2002,
        FIFF_MRI_PIXEL_ENCODING = 2003,
        FIFF_MRI_PIXEL_DATA_OFFSET = 2004,
        FIFF_MRI_PIXEL_SCALE = 2005,
        FIFF_MRI_PIXEL_DATA = 2006,
        FIFF_MRI_PIXEL_OVERLAY_ENCODING = 2007,
        FIFF_MRI_PIXEL_OVERLAY_DATA = 2008,
        FIFF_MRI_BOUNDING_BOX = 2009,
        FIFF_MRI_WIDTH = 2010,
        FIFF_MRI_WIDTH_M = 2011,
        FIFF_MRI_HEIGHT = 2012,
        FIFF_MRI_HEIGHT_M = 2013,
        FIFF_MRI_DEPTH = 2014,
        FIFF_MRI_DEPTH_M = 2015,
        FIFF_MRI_THICKNESS = 2016,
        FIFF_MRI_SCENE_AIM = 2017,
        FIFF_MRI_CALIBRATION_SCALE = 2018,
        FIFF_MRI_CALIBRATION_OFFSET = 2019,
        FIFF_MRI_ORIG_SOURCE_PATH = 2020,
        FIFF_MRI_ORIG_SOURCE_FORMAT = 2021,
        FIFF_MRI_ORIG_PIXEL_ENCODING = 2022,
        FIFF_MRI_ORIG_PIXEL_DATA_OFFSET = 2023,
        FIFF_MRI_TIME = 2024,
        FIFF_MRI_VOXEL_DATA = 2030,
        FIFF_MRI_VOXEL_ENCODING = 2031,
        FIFF_VOXEL_NCHANNELS = 2032,
        FIFF_MRI_DIFFUSION_WEIGHT = 2040,
        FIFF_MRI_DIFFUSION_PARAM = 2041,
        FIFF_MRI_MRILAB_SETUP = 2100,
        FIFF_MRI_SEG_REGION_ID = 2200,

        /* *
        * Conductor model tags 
        */
        FIFF_CONDUCTOR_MODEL_KIND = 3000,
        FIFF_SPHERE_ORIGIN = 3001,
        FIFF_SPHERE_COORD_FRAME = 3002,
        FIFF_SPHERE_LAYERS = 3003,
        FIFF_BEM_SURF_ID = 3101,
        FIFF_BEM_SURF_NAME = 3102,
        FIFF_BEM_SURF_NNODE = 3103,
        FIFF_BEM_SURF_NTRI = 3104,
        FIFF_BEM_SURF_NODES = 3105,
        FIFF_BEM_SURF_TRIANGLES = 3106,
        FIFF_BEM_SURF_NORMALS = 3107,
        FIFF_BEM_SURF_CURVS = 3108,
        FIFF_BEM_SURF_CURV_VALUES = 3109,
        FIFF_BEM_POT_SOLUTION = 3110,
        FIFF_BEM_APPROX = 3111,
        FIFF_BEM_COORD_FRAME = 3112,
        FIFF_BEM_SIGMA = 3113,
        FIFF_SOURCE_DIPOLE = 3201,
        FIFF_BEAMFORMER_INSTRUCTIONS = 3300,

        /* *
        * Xfit and projection tags 
        */
        FIFF_XFIT_LEAD_PRODUCTS = 3401,
        FIFF_XFIT_MAP_PRODUCTS = 3402,
        FIFF_XFIT_GRAD_MAP_PRODUCTS = 3403,
        FIFF_XFIT_VOL_INTEGRATION = 3404,
        FIFF_XFIT_INTEGRATION_RADIUS = 3405,
        FIFF_XFIT_CONDUCTOR_MODEL_NAME = 3406,
        FIFF_XFIT_CONDUCTOR_MODEL_TRANS_NAME = 3407,
        FIFF_XFIT_CONT_SURF_TYPE = 3408,
        FIFF_PROJ_ITEM_KIND = 3411,
        FIFF_PROJ_ITEM_TIME = 3412,
        FIFF_PROJ_ITEM_IGN_CHS = 3413,
        FIFF_PROJ_ITEM_NVEC = 3414,
        FIFF_PROJ_ITEM_VECTORS = 3415,
        FIFF_PROJ_ITEM_DEFINITION = 3416,
        FIFF_PROJ_ITEM_CH_NAME_LIST = 3417,
        FIFF_XPLOTTER_LAYOUT = 3501
    };

    enum FiffBlockType {
        // * MNE BLOCKS
        FIFFBT_ROOT = 999,
        FIFFBT_MEAS = 100,
        FIFFBT_MEAS_INFO = 101,
        FIFFBT_RAW_DATA = 102,
        FIFFBT_PROCESSED_DATA = 103,
        FIFFBT_EVOKED = 104,
        FIFFBT_ASPECT = 105,
        FIFFBT_SUBJECT = 106,
        FIFFBT_ISOTRAK = 107,
        FIFFBT_HPI_MEAS = 108,
        FIFFBT_HPI_RESULT = 109,
        FIFFBT_HPI_COIL = 110,
        FIFFBT_PROJECT = 111,
        FIFFBT_CONTINUOUS_DATA = 112,
        FIFFBT_BT_VOID = 114,
        FIFFBT_EVENTS = 115,
        FIFFBT_INDEX = 116,
        FIFFBT_DACQ_PARS = 117,
        FIFFBT_BT_REF = 118,
        FIFFBT_MAXSHIELD_RAW_DATA = 119,
        FIFFBT_MAXSHIELD_ASPECT = 120,
        FIFFBT_HPI_SUBSYSTEM = 121,
        FIFFBT_PHANTOM_SUBSYSTEM = 122,
        FIFFBT_STATUS_SUBSYSTEM = 123,
        FIFFBT_DEVICE_INFO = 124,
        FIFFBT_HELIUM_INFO = 125,
        FIFFBT_CHANNEL_INFO = 126,

        FIFFBT_STRUCTURAL_DATA = 200, // * Structural data 
        FIFFBT_VOLUME_DATA = 201,
        FIFFBT_VOLUME_SLICE = 202,
        FIFFBT_SCENERY = 203,
        FIFFBT_SCENE = 204,
        FIFFBT_MRI_SEG = 205,
        FIFFBT_MRI_SEG_REGION = 206,

        FIFFBT_SPHERE = 300, // * Concentric sphere model related 
        FIFFBT_BEM = 310,
        FIFFBT_BEM_SURF = 311,
        FIFFBT_CONDUCTOR_MODEL = 312,
        FIFFBT_SSP = 313,
        FIFFBT_SSP_ITEM = 314,
        FIFFBT_XFIT_AUX = 315,
        FIFFBT_FIFF_COV = 355,
        FIFFBT_BAD_CHANNELS = 359,

        FIFFBT_VOL_INFO = 400,

        FIFFBT_DATA_CORRECTION = 500,
        FIFFBT_CHANNELS_DECOUPLER = 501,
        FIFFBT_SSS_INFO = 502,
        FIFFBT_SSS_CAL_ADJUST = 503,
        FIFFBT_SSS_ST_INFO = 504,
        FIFFBT_SSS_BASES = 505,
        FIFFBT_SSS_OPERATOR = 506,

        FIFFBT_CT_MEAS = 507,
        FIFFBT_MAXSHIELD = 510,  // * Maxshield-related blocks *//

        FIFFBT_PROCESSING_HISTORY = 900,
        FIFFBT_PROCESSING_RECORD = 901,
    };

    /// <summary>
    /// Value type codes from the tag header; they set the element size used to split a tag's
    /// payload.
    /// </summary>
    enum FiffValueType {
        FIFFT_VOID = 0,    //!< Data type not set or ignored
        FIFFT_BYTE = 1,    //!< Signed byte
        FIFFT_INT16 = 2,   //!< Signed short
        FIFFT_INT32 = 3,   //!< Signed 32-bit integer
        FIFFT_FLOAT = 4,   //!< 32-bit floating point
        FIFFT_DOUBLE = 5,  //!< 64-bit floating point
        /// <summary>
        /// Counts whole days, so a date read from this type carries no time of day.
        /// </summary>
        FIFFT_JULIAN = 6,  //!< Modified Julian day time value (whole number of days since Jan. 01, 1950)
        FIFFT_UINT16 = 7,  //!< Unsigned short
        FIFFT_UINT32 = 8,  //!< Unsigned 32-bit integer
        FIFFT_UINT64 = 9,  //!< Unsigned long integer
        /// <summary>
        /// Both names share code 10, so converting 10 back to a name gives only one of them;
        /// compare by value, not by name.
        /// </summary>
        FIFFT_STRING = 10, //!< NULL terminated text string where the special character '&' is interpreted as line feed
        FIFFT_ASCII = 10,  //!< For backward compatibility: Deprecated
        FIFFT_INT64 = 11,  //!< Long integer
        /// <summary>
        /// Codes 12, 15 and 17-19 are not assigned; an unknown code has no matching member and
        /// should not be cast on trust.
        /// </summary>
        FIFFT_DAU_PACK13 = 13, //!< DAU specific data formats
        FIFFT_DAU_PACK14 = 14, //!< DAU specific data formats
        FIFFT_DAU_PACK16 = 16, //!< DAU specific data formats
        FIFFT_COMPLEX_FLOAT = 20,  //!< Complex floating point (32-bit real followed by 32-bit imaginary)
        FIFFT_COMPLEX_DOUBLE = 21, //!< Complex double precision (64-bit real followed by 64-bit imaginary)
        FIFFT_OLD_PACK = 23,   //!< DAU specific data formats

        /// <summary>
        /// Codes 30 and up are composite records, not plain number arrays, and need their own
        /// field-by-field decoding.
        /// </summary>
        FIFFT_CH_INFO_STRUCT = 30,    // Channel information as written by fiff_write_ch_info
        FIFFT_ID_STRUCT = 31,         // Fiff id
        FIFFT_DIR_ENTRY_STRUCT = 32,  // Fiff directory entry
        FIFFT_DIG_POINT_STRUCT = 33,  // Digitization point
        FIFFT_CH_POS_STRUCT = 34,     // Discrete channel position information ("loc" field)
        FIFFT_COORD_TRANS_STRUCT = 35,// Coordinate transformation
        FIFFT_DIG_STRING_STRUCT = 36, // Channel position system and naming
        FIFFT_STREAM_SEGMENT_STRUCT = 37    // Data stream segment
    };

    /*
     * Units
    */
    enum FiffUnit {
        NONE = -1,
        M = 1,
        KG = 2,
        SEC = 3,
        A = 4,
        K = 5,
        MOL = 6,
        RAD = 7,
        SR = 8,
        CD = 9,
        HZ = 101,
        N = 102,
        PA = 103,
        J = 104,
        W = 105,
        C = 106,
        V = 107,
        F = 108,
        OHM = 109,
        MHO = 110,
        WB = 111,
        T = 112,
        H = 113,
        CEL = 114,
        LM = 115,
        LX = 116,
        /// <summary>
        /// Derived units use 201 and up, base units 1-9 and named SI units 101-116.
        /// </summary>
        T_M = 201, // T/m
        AM = 202 // Am
    };

    /// <summary>
    /// Each value is the power of ten to multiply by; for example M = -3 turns a stored 5 into 5 ×
    /// 10^-3 = 0.005.
    /// </summary>
    enum FiffUnitMul {
        E = 18,     // exa
        PET = 15,   // peta
        /// <summary>
        /// Shares the name T with the tesla unit in FiffUnit, so the enum type must be written out
        /// wherever both are in scope.
        /// </summary>
        T = 12, // tera
        GIG = 9,    // giga
        MEG = 6,    // mega
        K = 3,  // kilo
        H = 2,  // hecto
        DA = 1, // deka
        /// <summary>
        /// Zero means the stored value is used as is, which is also what a missing multiplier tag
        /// reads as.
        /// </summary>
        NONE = 0,
        D = -1,  // deci
        C = -2,  // centi
        M = -3,  // milli
        MU = -6, // micro
        N = -9,  // nano
        P = -12, // pico
        F = -15, // femto
        A = -18
    };
}
