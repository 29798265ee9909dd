using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a list of segments in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("FC610A17-1715-4e88-A2BD-FBC75695EFE5")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSSegmentList64
	{
		/// <summary>
		/// Gets the number of the segments.
		/// </summary>
        uint Count { get; }

		/// <summary>
		/// Gets the segment by index.
		/// </summary>
		/// <param name="index">Index of the segment to be returned.</param>
		/// <returns>Segment object</returns>
		IPSSegment64 Item(uint index);
	}
}
