using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to an event in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("29079BFF-7AB3-4B5D-ADA6-A85DC1864B8C")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSEvent64
	{
		string Text { get; }

		DateTime StartTime { get; }

		double Duration { get; }

		EventOrigin Origin { get; }

		EventType EvType { get; }

		/// <summary>
		/// A flags value; test spike-match levels through SpikeMatchMask.
		/// </summary>
		EventState State { get; }
	}
}
