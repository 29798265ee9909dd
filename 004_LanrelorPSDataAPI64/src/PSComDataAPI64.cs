/*
 * Root object for one data-file session. Its only constructor asks the shim to create a new root
 * object. FileOpen then sends the path and type code, and the other members fetch child objects.
 * Each child property sends its function code, reads back an object id and wraps it in a new peer
 * object with its own pipe connection. So every property read yields a separate wrapper, and the
 * caller must dispose each one.
 */
using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("63B5766E-9A37-4E26-B8AD-DC95526AB5B4")]
	[ProgId("Lanrelor.PSDataAPI64.PSComDataAPI64")]
	public class PSComDataAPI64 : PSPeerObject, IPSComDataAPI64
	{
		public PSComDataAPI64() : base(ObjectType.IPSComDataAPI)
		{
		}

		public IPSLicense64 License
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.License);
				uint id = ReadResponseUint32();
				return new PSLicense64(id);
			}
		}

		/// <summary>
		/// The type code goes as a 4-byte int after the length-prefixed path. The reply is a 2-byte
		/// variant boolean, where any nonzero value means the file opened.
		/// </summary>
		public bool FileOpen(string path, int type)
		{
			CallFunction((uint)ComDataAPIFunction.FileOpen, path, type);
			return ReadResponseVariantBool();
		}

		public void FileClose()
		{
			CallFunction((uint)ComDataAPIFunction.FileClose);
			// The reply is read even though it carries no value. This keeps the next call on this
			// pipe paired with its own response and lets a failure code throw.
			ReadResponseVoid();
		}

		public IPSPatientInfo64 PatientInfo
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.PatientInfo);
				uint id = ReadResponseUint32();
				return new PSPatientInfo64(id);
			}
		}

		public IPSRecordInfo64 RecordInfo
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.RecordInfo);
				uint id = ReadResponseUint32();
				return new PSRecordInfo64(id);
			}
		}

		public IPSChannelList64 ChannelList
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.ChannelList);
				uint id = ReadResponseUint32();
				return new PSChannelList64(id);
			}
		}

		public IPSSegmentList64 SegmentList
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.SegmentList);
				uint id = ReadResponseUint32();
				return new PSSegmentList64(id);
			}
		}

		public IPSEventList64 EventList
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.EventList);
				uint id = ReadResponseUint32();
				return new PSEventList64(id);
			}
		}

		public IPSData64 Data
		{
			get
			{
				CallFunction((uint)ComDataAPIFunction.Data);
				uint id = ReadResponseUint32();

				return new PSData64(id);
			}
		}
	}
}
