namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Wire codes for segment list calls; must match the shim's numbering.
	/// Implicit numbering makes Item equal 2, matching its DispId.
	/// </summary>
	public enum SegmentListFunction : uint
	{
		Count = 1,
		Item = 2
	}
}
