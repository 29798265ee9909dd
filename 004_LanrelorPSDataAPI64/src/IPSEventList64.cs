using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a list of events in a AccessEEG data file.
	/// Event collection offering both indexed access and a First/Next cursor.
	/// </summary>
	[ComVisible(true)]
	[Guid("53A410A8-58A6-493C-A21A-4533B1DBA875")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSEventList64 : IDisposable
	{
        /// <summary>
        /// Gets the Count of events
        /// number of events in this list
        /// </summary>
        [DispId(1)]
        uint Count { get; }

		/// <summary>
		/// Gets or sets whether hidden events are visible in the list.
		/// controls if marked events that have HideMask system flag are part of list
		/// </summary>
        [DispId(3)]
        bool ListHidden { get; set; }

        /// <summary>
        /// Gets or sets whether deleted events are visible in the list.
        ///  controls if marked events that have DeleteMask system flag are part of the list
        /// </summary>
        [DispId(4)]
        bool ListDeleted { get; set; }

        /// <summary>
        /// Gets the event by index.
        /// return item based on index
        /// </summary>
        /// <param name="index">Index of the event to be returned.</param>
        /// <returns>Event object</returns>
		[DispId(2)]
		IPSEvent64 Item(uint index);

        /// <summary>
        /// Gets the first event
        /// get first event in list or null
        /// </summary>
        [DispId(5)]
        IPSEvent64 First { get; }

        /// <summary>
        /// Gets the next event.
        /// get next event in list or null
        /// </summary>
        [DispId(6)]
        IPSEvent64 Next { get; }
	}
}
