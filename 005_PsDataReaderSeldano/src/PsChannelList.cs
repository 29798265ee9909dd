/*
 * Exposes the file's channels as a list. Count loads channel info on first use. GetAt builds a new
 * PsChannel on every call, and an index outside ChanInfo throws.
 */
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    class PsChannelList : IPsChannelList
    {
        private FiffFile m_File;

        internal PsChannelList(FiffFile fiffFile)
        {
            m_File = fiffFile;
        }
        public int Count => this.m_File.ChannelCount;

        public IPsChannel GetAt(int index)
        {
            return (new PsChannel(this.m_File, this.m_File.ChanInfo[index]));
        }
    }
}
