namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Wire codes for segment getters; must match the shim's numbering.
	/// Order must follow the DispIds above, since values count up from 1.
	/// </summary>
	internal enum SegmentFunction : uint
	{
		SampleCount = 1,
		SampleStart = 2,
		TimeStart = 3,
		Duration = 4
	}
}
