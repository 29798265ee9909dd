/*
 * Record-level facts: the start time from the first segment, the sampling rate from the
 * measurement info, and a sample count summed over all segments. That count excludes skipped
 * samples and is recomputed on each access. The acquisition station is always empty.
 */
using PsDataReaderI;
using System;

namespace PsDataReaderSeldano
{
    class PsRecordInfo : IPsRecordInfo
    {
        private FiffFile m_File;
        internal PsRecordInfo(FiffFile File) { m_File = File; }

        public DateTime RecordStartDateTime => this.m_File.StartDateTime;
        public double SamplingRate => this.m_File.SamplingRate;
        public Int64 SampleCount
        {
            get
            {
                int sscount = 0;
                foreach (var ss in this.m_File.Segments)
                    sscount += ss.sampleCount;
                return (sscount);
            }
        }

        public string AcquisitionStation => "";
    }
}
