/*
 * Event whose properties all return constants: empty text and details, a default DateTime, zero
 * duration and type 1. The index passed in is not stored.
 */
using System;
using PsDataReaderI;

namespace PsDataReaderSeldano
{
    class PsEvent : IPsEvent
    {
        private FiffFile m_File;
        internal PsEvent(FiffFile fiffFile, int index)
        {
            this.m_File = fiffFile;
        }

        public string Text => "";
        public DateTime StartTime => new DateTime();
        public double Duration => 0;
        public int EventType => 1;
        public string Details => "";

    }
}
