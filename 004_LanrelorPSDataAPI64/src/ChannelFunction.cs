/*
 * These are the function codes PSChannel64 sends to the shim, one for each channel getter.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum ChannelFunction : uint
	{
		Grid1 = 1,
		Grid2 = 2,
		Name = 3,
		DataType = 4,
		Unit = 5,
		MinValue = 6,
		MaxValue = 7
	}
}
