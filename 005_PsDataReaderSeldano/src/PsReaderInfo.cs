/*
 * Fixed metadata describing this reader. Registration copies ReaderID, CLSID, Name, Wildcard and
 * ReaderFlags into the registry. CLSID is the GUID of the PsRecord type.
 */
using PsDataReaderI;
using System;

namespace PsDataReaderSeldano
{
    public class PsReaderInfo : IPsReaderInfo
    {
        public string SpecificationVersion => "2017.03.10";
        public UInt32 ReaderFlags => 1;
        public Int32 ReaderID => 140827;
        public Guid CLSID => typeof(PsRecord).GUID;
        public string Name => "Seldano Neuromag FIFF";
        public string Wildcard => "*.fif";
        public string ReaderVersion => "1.0";
        public string Copyright => "Copyright (C) 2014 Lanrelor Development Corporation";
    }
}
