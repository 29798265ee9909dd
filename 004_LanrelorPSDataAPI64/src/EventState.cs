using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[Guid("17676F96-E814-42B6-B08F-770F41877349")]
	[Flags]
	public enum EventState
	{
		Hidden = 0x0001,
		Deleted = 0x0002,
		Selected = 0x0004,
		Reviewed = 0x0008,
		Action = 0x0010,
		Dirty = 0x0020,
		Incomplete = 0x0040,
		Manual = 0x0080,
		Pending = 0x0100,
		Active = 0x0200,
		Silenced = 0x0400,
		Marked = 0x0800,

		OEMPendingNotification = 0x1000,
		SeizureNotifiedEvent = 0x2000,
		Filtered = 0x8000,

		// Spike match bits
		SpikeMatchLow = 0x00010000,    // Low (1 match) sensitivity spike match
		SpikeMatchMedium = 0x00020000, // Medium (2 matches) sensitivity spike match
		/// <summary>
		/// High sets both the low and medium bits (0x30000). Compare (state &amp; SpikeMatchMask)
		/// to a level, since HasFlag(SpikeMatchLow) is also true for High.
		/// </summary>
		SpikeMatchHigh = SpikeMatchMask,   // High (3 matches) sensitivity spike match
		SpikeMatchMask = SpikeMatchLow | SpikeMatchMedium // Mask for spike match sensitivity
	}
}
