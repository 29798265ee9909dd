using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// License details for the installed software, readable through late binding.
    /// </summary>
    [ComVisible(true), Guid("2003ACCF-731D-41F8-91F7-F0E000CDE73C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSLicense64:IDisposable
    {
        /// <summary>
        /// returns a string representation of the Lanrelor software version.
        /// </summary>
        [DispId(1)] string Version { get; }
        /// <summary>
        /// returns the date of the end of the license expiration.
        /// </summary>
        [DispId(2)] DateTime EndDate { get; }

        /// <summary>
        /// Returns the LicenseStatus enumeration value describing the current state of the requested module
        /// </summary>
        [DispId(3)] LicenseStatus GetComponentStatus(string component);
    }

    /// <summary>
    /// Licensing status
    /// </summary>
    [ComVisible(true), Guid("6981EC81-E4F0-4F0D-8F7E-FB23B6438DB8")]
    public enum LicenseStatus : int
    {
        /// <summary>
        /// Values run 0 to 3 in declaration order; inserting a member shifts every later value seen
        /// by COM clients.
        /// </summary>
        Purchased = 0,
        Demo,
        Expired,
        Unauthorized
    }

    /// <summary>
    /// Internal codes start at 1 and follow the interface's DispId order.
    /// </summary>
    internal enum LicenseFunction: uint
    {
        Version = 1,
        EndDate = 2,
        GetComponentStatus = 3
    }
}
