/*
 * Reads license details from the shim's license object. The function codes are written as the
 * literals 1 to 3, matching the LicenseFunction values declared below. Each reply is decoded as a
 * string, an OLE date or a uint status.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("7766D94C-E64B-48C4-B41B-CCB9AD63DD5B")]
	[ProgId("Lanrelor.PSDataAPI64.PSLicense64")]
	public class PSLicense64 : PSPeerObject, IPSLicense64
	{
		public PSLicense64() : base(ObjectType.IPSLicense)
		{
		}

		public PSLicense64(uint objectId) : base(ObjectType.IPSLicense, objectId)
		{
		}

		public string Version
		{
			get
			{
				CallFunction((uint)1);
				return ReadResponseString();
			}
		}

		public DateTime EndDate
		{
			get
			{
				CallFunction((uint)2);
				return ReadResponseDateTime();
			}
		}

		public LicenseStatus GetComponentStatus(string component)
		{
			CallFunction((uint)3, component);
			uint u = ReadResponseUint32();
			// Status values 0 to 3 map to Purchased, Demo, Expired and Unauthorized. Any other
			// number is cast without a check.
			return (LicenseStatus)u;
		}
	}

    /// <summary>
    /// Licensing status
    /// </summary>
    [ComVisible(true), Guid("6981EC81-E4F0-4F0D-8F7E-FB23B6438DB8")]
    public enum LicenseStatus : int
    {
        Purchased = 0,
        Demo,
        Expired,
        Unauthorized
    }

    /// <summary>
    /// Names for the literal codes PSLicense64 sends. Changing one side alone breaks the match.
    /// </summary>
    internal enum LicenseFunction: uint
    {
        Version = 1,
        EndDate = 2,
        GetComponentStatus = 3
    }
}
