/*
 * These are the function codes PSChannelList64 sends to read the channel count and to look up a
 * channel by index.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum ChannelListFunction : uint
	{
		Count = 1,
		Item = 2
	}
}
