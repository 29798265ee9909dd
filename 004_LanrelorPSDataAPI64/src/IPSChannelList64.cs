using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a list of channels in a AccessEEG data file.
	/// Late-bound channel collection; DispIds 1 and 2 are what scripts call, so keep them fixed.
	/// </summary>
	[ComVisible(true)]
	[Guid("88111E57-66C9-453f-99F7-7EBB7BB84541")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSChannelList64 : IDisposable
	{
        /// <summary>
        /// Get the number of channels in the file
        /// </summary>
        [DispId(1)]
        uint Count
        {
            // Count is one round trip. Each Item call returns a new channel object with its own
            // pipe connection.
            get;
        }

        /// <summary>
        /// Get an IPSChannel interface to the channel at the specified index
        /// Index is unsigned, so a negative index cannot be passed.
        /// </summary>
        /// <param name="index">The index of the desired channel.</param>
        /// <returns>Channel interface</returns>
		[DispId(2)]
		IPSChannel64 Item(uint index);
	}
}
