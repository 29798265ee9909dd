/*
 * Views one segment by index. Each property reads the file's cached Segments list on access, so an
 * index out of range throws there.
 */
using PsDataReaderI;
using System;

namespace PsDataReaderSeldano
{
    class PsSegment : IPsSegment
    {
        private FiffFile m_File;
        private int index;

        internal PsSegment(FiffFile fiffFile, int index)
        {
            this.m_File = fiffFile;
            this.index = index;
        }
        public DateTime StartTime => this.m_File.Segments[this.index].start;

        public Int64 StartSample => this.m_File.Segments[this.index].startSample;

        public Int64 SampleCount => this.m_File.Segments[this.index].sampleCount;
    }
}
