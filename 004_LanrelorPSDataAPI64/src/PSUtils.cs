namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Numeric tags naming each interface kind; values are fixed from 1 upward, so reordering or
    /// renumbering changes what callers receive.
    /// </summary>
    public enum ObjectType : uint
    {
        IPSLicense = 1,
        IPSPatientInfo = 2,
        IPSRecordInfo = 3,
        IPSChannelList = 4,
        IPSChannel = 5,
        IPSSegmentList = 6,
        IPSSegment = 7,
        IPSEventList = 8,
        IPSEvent = 9,
        IPSData = 10,
        IPSComDataAPI = 11
    }

    /// <summary>
    /// Codes start at 1, leaving 0 unused as a value.
    /// </summary>
    public enum Operation : uint
    {
        Create = 1,
        Call = 2,
        Destroy = 3,
        Identify = 4
    }



}
