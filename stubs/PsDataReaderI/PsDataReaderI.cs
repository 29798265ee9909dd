// Stands in for PsDataReaderI.dll, the EEG review application's reader interface assembly (not in
// this repo): the interfaces a data-reader plug-in implements, with the members the readers in
// 005_PsDataReaderSeldano implement.
using System;

namespace PsDataReaderI
{
    public enum PsChannelType { PsctEeg, PsctOther }

    public interface IPsReaderInfo
    {
        string SpecificationVersion { get; }
        UInt32 ReaderFlags { get; }
        Int32 ReaderID { get; }
        Guid CLSID { get; }
        string Name { get; }
        string Wildcard { get; }
        string ReaderVersion { get; }
        string Copyright { get; }
    }

    public interface IPsRecord
    {
        IPsReaderInfo ReaderInfo { get; }
        bool Open(string path);
        void Close();
        IPsPatientInfo PatientInfo { get; }
        IPsRecordInfo RecordInfo { get; }
        IPsChannelList ChannelList { get; }
        IPsSegmentList SegmentList { get; }
        IPsEventList EventList { get; }
        double[] GetData(long StartSample, int SampleCount);
    }

    public interface IPsPatientInfo
    {
        string FirstName { get; }
        string MiddleName { get; }
        string LastName { get; }
        string PatientId { get; }
        string Gender { get; }
        string Hand { get; }
        string DateOfBirth { get; }
        string Physician { get; }
        string Technician { get; }
        string Medications { get; }
        string History { get; }
        string Extra1 { get; }
        string Extra2 { get; }
    }

    public interface IPsRecordInfo
    {
        DateTime RecordStartDateTime { get; }
        double SamplingRate { get; }
        Int64 SampleCount { get; }
        string AcquisitionStation { get; }
    }

    public interface IPsChannelList
    {
        int Count { get; }
        IPsChannel GetAt(int index);
    }

    public interface IPsChannel
    {
        string Name { get; }
        string Reference { get; }
        PsChannelType ChannelType { get; }
        string Unit { get; }
        double SamplingRate { get; }
        double MinValue { get; }
        double MaxValue { get; }
    }

    public interface IPsSegmentList
    {
        int Count { get; }
        IPsSegment GetAt(int index);
    }

    public interface IPsSegment
    {
        DateTime StartTime { get; }
        Int64 StartSample { get; }
        Int64 SampleCount { get; }
    }

    public interface IPsEventList
    {
        int Count { get; }
        IPsEvent GetAt(int index);
        void Add(IPsEvent psEvent);
        bool Remove(IPsEvent psEvent);
        bool RemoveAt(int index);
    }

    public interface IPsEvent
    {
        string Text { get; }
        DateTime StartTime { get; }
        double Duration { get; }
        int EventType { get; }
        string Details { get; }
    }
}
