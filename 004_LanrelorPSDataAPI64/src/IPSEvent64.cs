using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to an event in a AccessEEG data file.
	/// One annotated event exposed to COM clients; members are read-only.
	/// </summary>
	[ComVisible(true)]
	[Guid("29079BFF-7AB3-4B5D-ADA6-A85DC1864B8C")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSEvent64 : IDisposable
	{
		/// <summary>
		/// description of event
		/// </summary>
		[DispId(1)]
		string Text { get; }

		/// <summary>
		/// start time of event or protocol
		/// </summary>
		[DispId(2)]
		DateTime StartTime { get; }

		/// <summary>
		/// duration of the event in seconds
		/// </summary>
		[DispId(3)]
		double Duration { get; }

		/// <summary>
		/// source of event
		/// </summary>
		[DispId(4)]
		EventOrigin Origin { get; }

		/// <summary>
		/// general type of event
		/// </summary>
		[DispId(5)]
		EventType EvType { get; }

		/// <summary>
		/// A flags value; test spike-match levels through SpikeMatchMask.
		/// current event state
		/// </summary>
		[DispId(6)]
		EventState State { get; }
	}
}
