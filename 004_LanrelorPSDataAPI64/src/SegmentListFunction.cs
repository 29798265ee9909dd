namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Wire codes for segment list calls; must match the shim's numbering.
	/// </summary>
	public enum SegmentListFunction : uint
	{
		Count = 1,
		Item = 2
	}
}
