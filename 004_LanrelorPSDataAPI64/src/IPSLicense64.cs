using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to get license information.
	/// </summary>
	[ComVisible(true)]
	[Guid("23F9AD22-C169-4D19-8AD8-1724FD77EF0B")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSLicense64
	{
        /// <summary>
        /// Gets the Version data.
        /// </summary>
        string Version
        {
            get;
        }

        /// <summary>
        /// Gets the End Date of the license.
        /// </summary>
        DateTime EndDate
        {
            // Arrives as an OLE Automation date double and is converted with DateTime.FromOADate.
            get;
        }

        /// <summary>
        /// Gets the status for the component
        /// </summary>
        /// <param name="component">Name of a component</param>
        LicenseStatus GetComponentStatus(string component);
	}
}
