namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Sent as uint in the create message's type field.
	/// </summary>
	public enum ObjectType : uint
	{
		// These must be kept in sync with PSDataAPISHimLib's PSPeerObjectType

		IPSLicense = 1,
		IPSPatientInfo = 2,
		IPSRecordInfo = 3,
		IPSEventList = 4,
		IPSEvent = 5,
		IPSChannelList = 6,
		IPSChannel = 7,
		IPSSegmentList = 8,
		IPSSegment = 9,
		IPSComDataAPI = 10,
		IPSData = 11
	};
}
