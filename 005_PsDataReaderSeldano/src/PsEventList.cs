/*
 * Event list that reports no events: Count is 0, Add changes nothing, and both removal methods
 * return false. GetAt still constructs a PsEvent for any index, holding only the file.
 */
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    class PsEventList : IPsEventList
    {
        private FiffFile m_File;
        internal PsEventList(FiffFile fiffFile)
        {
            this.m_File = fiffFile;
        }

        public int Count => 0;

        public IPsEvent GetAt(int index)
        {
            return new PsEvent(this.m_File, index);
        }

        public void Add(IPsEvent psEvent)
        {
        }

        public bool Remove(IPsEvent psEvent)
        {
            return false;
        }

        public bool RemoveAt(int index)
        {
            return false;
        }
    }
}
