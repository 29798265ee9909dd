/*
 * Lists the file's segments. Count forces LoadSegments on first use, which can throw. GetAt wraps
 * any index without checking it.
 */
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    class PsSegmentList : IPsSegmentList
    {
        private FiffFile m_File;

        internal PsSegmentList(FiffFile fiffFile)
        {
            m_File = fiffFile;
        }

        public int Count => this.m_File.Segments.Count;

        public IPsSegment GetAt(int index)
        {
            return (new PsSegment(this.m_File, index));
        }
    }
}
