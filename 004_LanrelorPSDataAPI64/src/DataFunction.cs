/*
 * These are the function codes PSData64 sends for raw reads and for artifact-removed reads.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum DataFunction : uint
	{
		DataRaw = 1,
		DataAR = 2
	}
}
