using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to get license information.
	/// License details for the installed software, readable through late binding.
	/// </summary>
	[ComVisible(true)]
	[Guid("23F9AD22-C169-4D19-8AD8-1724FD77EF0B")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSLicense64 : IDisposable
	{
        /// <summary>
        /// Gets the Version data.
        /// returns a string representation of the Lanrelor software version.
        /// </summary>
        [DispId(1)]
        string Version
        {
            get;
        }

        /// <summary>
        /// Gets the End Date of the license.
        /// returns the date of the end of the license expiration.
        /// </summary>
        [DispId(2)]
        DateTime EndDate
        {
            // Arrives as an OLE Automation date double and is converted with DateTime.FromOADate.
            get;
        }

        /// <summary>
        /// Gets the status for the component
        /// Returns the LicenseStatus enumeration value describing the current state of the requested module
        /// </summary>
        /// <param name="component">Name of a component</param>
        [DispId(3)]
        LicenseStatus GetComponentStatus(string component);
	}
}
