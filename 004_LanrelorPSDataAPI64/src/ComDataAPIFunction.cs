/*
 * These are the function codes PSComDataAPI64 sends. License is 1 and the rest count up by one to
 * Data at 9.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum ComDataAPIFunction : uint
	{
		License = 1,
		FileOpen,
		FileClose,
		PatientInfo,
		RecordInfo,
		ChannelList,
		SegmentList,
		EventList,
		Data
	}
}
