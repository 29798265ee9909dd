using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to a channel in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("9FEF335B-C920-4DD0-A500-97A692B26276")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSChannel64
	{
        /// <summary>
        /// Gets the Grid1 value
        /// </summary>
        string Grid1
        {
            // Every getter here is a separate pipe round trip with no caching. Read once when
            // looping over many channels.
            get;
        }

        /// <summary>
        /// Gets the Grid2 value
        /// </summary>
		string Grid2
		{
			get;
		}

        /// <summary>
        /// Gets the Name of the Channel
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the Data Type of the channel
        /// </summary>
        string DataType
        {
            get;
        }

        /// <summary>
        /// Gets the Unit for the channel
        /// </summary>
        string Unit
        {
            get;
        }

        /// <summary>
        /// Gets the minimum value of the channel
        /// </summary>
        double MinValue
        {
            get;
        }

        /// <summary>
        /// Gets the maximum value of the channel
        /// </summary>
        double MaxValue
        {
            get;
        }
	}
}
