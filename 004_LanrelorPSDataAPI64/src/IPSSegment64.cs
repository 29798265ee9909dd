using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a segement in an PSDataAPI data file.
	/// A contiguous span of samples within the recording.
	/// </summary>
	[ComVisible(true)]
	[Guid("C9591685-0B41-49F6-9612-4ABEE52B2771")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSSegment64 : IDisposable
	{
		/// <summary>
		/// Gets the sample count in the segment.
		/// Start and count are 64-bit here while the list index is 32-bit.
		/// </summary>
		[DispId(1)]
		long SampleCount { get; }

		/// <summary>
		/// Gets the number of first sample in this segment.
		/// </summary>
		[DispId(2)]
		long SampleStart { get; }

		/// <summary>
		/// Gets the absolute time for the start of the segment.
		/// </summary>
		[DispId(3)]
		DateTime TimeStart { get; }

		/// <summary>
		/// Gets the duration in second of the segment.
		/// </summary>
		[DispId(4)]
		double Duration { get; }
	}
}
