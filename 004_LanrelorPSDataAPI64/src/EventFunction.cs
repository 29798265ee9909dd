/*
 * These are the function codes PSEvent64 sends, one for each event getter.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum EventFunction : uint
	{
		Text = 1,
		StartTime = 2,
		Duration = 3,
		Origin = 4,
		EvType = 5,
		State = 6
	}
}
