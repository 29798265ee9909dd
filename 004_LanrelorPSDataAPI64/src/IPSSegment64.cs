using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a segement in an PSDataAPI data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("C9591685-0B41-49F6-9612-4ABEE52B2771")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSSegment64
	{
		/// <summary>
		/// Gets the sample count in the segment.
		/// </summary>
		long SampleCount { get; }

		/// <summary>
		/// Gets the number of first sample in this segment.
		/// </summary>
		long SampleStart { get; }

		/// <summary>
		/// Gets the absolute time for the start of the segment.
		/// </summary>
		DateTime TimeStart { get; }

		/// <summary>
		/// Gets the duration in second of the segment.
		/// </summary>
		double Duration { get; }
	}
}
