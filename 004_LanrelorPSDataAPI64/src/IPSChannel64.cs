using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a channel in a AccessEEG data file.
	/// Dispatch-only COM interface; scripting clients bind by DispId, so these numbers must stay
	/// stable when members are added.
	/// </summary>
	[ComVisible(true)]
	[Guid("9FEF335B-C920-4DD0-A500-97A692B26276")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSChannel64 : IDisposable
	{
        /// <summary>
        /// Gets the Grid1 value
        /// </summary>
        [DispId(1)]
        string Grid1
        {
            // Every getter here is a separate pipe round trip with no caching. Read once when
            // looping over many channels.
            get;
        }

        /// <summary>
        /// Gets the Grid2 value
        /// </summary>
		[DispId(2)]
		string Grid2
		{
			get;
		}

        /// <summary>
        /// Gets the Name of the Channel
        /// </summary>
        [DispId(3)]
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the Data Type of the channel
        /// </summary>
        [DispId(4)]
        string DataType
        {
            get;
        }

        /// <summary>
        /// Gets the Unit for the channel
        /// </summary>
        [DispId(5)]
        string Unit
        {
            get;
        }

        /// <summary>
        /// Gets the minimum value of the channel
        /// </summary>
        [DispId(6)]
        double MinValue
        {
            get;
        }

        /// <summary>
        /// Gets the maximum value of the channel
        /// </summary>
        [DispId(7)]
        double MaxValue
        {
            get;
        }
	}
}
