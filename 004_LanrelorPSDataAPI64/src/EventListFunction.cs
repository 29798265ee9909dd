/*
 * These are the function codes PSEventList64 sends. The hidden and deleted flags each have
 * separate get and put codes.
 */
namespace Lanrelor.PSDataAPI64
{
	internal enum EventListFunction : uint
	{
		Count = 1,
		Item = 2,
		ListHiddenGet = 3,
		ListHiddenPut = 4,
		ListDeletedGet = 5,
		ListDeletedPut = 6,
		First = 7,
		Next = 8
	}
}
