using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a list of segments in a AccessEEG data file.
	/// Indexed collection of recording segments.
	/// </summary>
	[ComVisible(true)]
	[Guid("FC610A17-1715-4e88-A2BD-FBC75695EFE5")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSSegmentList64 : IDisposable
	{
		/// <summary>
		/// Gets the number of the segments.
		/// number of segments in this list
		/// </summary>
        [DispId(1)]
        uint Count { get; }

		/// <summary>
		/// Gets the segment by index.
		/// item is based on index
		/// </summary>
		/// <param name="index">Index of the segment to be returned.</param>
		/// <returns>Segment object</returns>
		[DispId(2)]
		IPSSegment64 Item(uint index);
	}
}
