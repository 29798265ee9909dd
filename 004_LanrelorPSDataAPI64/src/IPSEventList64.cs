using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a list of events in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("53A410A8-58A6-493C-A21A-4533B1DBA875")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSEventList64
	{
        /// <summary>
        /// Gets the Count of events
        /// </summary>
        uint Count { get; }

		/// <summary>
		/// Gets or sets whether hidden events are visible in the list.
		/// </summary>
        bool ListHidden { get; set; }

        /// <summary>
        /// Gets or sets whether deleted events are visible in the list.
        /// </summary>
        bool ListDeleted { get; set; }

        /// <summary>
        /// Gets the event by index.
        /// </summary>
        /// <param name="index">Index of the event to be returned.</param>
        /// <returns>Event object</returns>
		IPSEvent64 Item(uint index);

        /// <summary>
        /// Gets the first event
        /// </summary>
        IPSEvent64 First { get; }

        /// <summary>
        /// Gets the next event.
        /// </summary>
        IPSEvent64 Next { get; }
	}
}
