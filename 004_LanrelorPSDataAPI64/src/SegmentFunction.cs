namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Wire codes for segment getters; must match the shim's numbering.
	/// </summary>
	internal enum SegmentFunction : uint
	{
		SampleCount = 1,
		SampleStart = 2,
		TimeStart = 3,
		Duration = 4
	}
}
