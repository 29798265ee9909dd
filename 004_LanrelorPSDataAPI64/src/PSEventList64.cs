/*
 * Wraps the shim's event list. Count and Item give indexed access, while First and Next walk the
 * list; the walk position is not held in this class. The walk ends when the shim returns object id
 * 0. ListHidden and ListDeleted change which events the shim includes, each using separate get and
 * put function codes.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("9E53CA7E-FF58-454A-8A76-18E879F4A5AE")]
	[ProgId("Lanrelor.PSDataAPI64.PSEventList64")]
	public class PSEventList64 : PSPeerObject, IPSEventList64
	{
		public PSEventList64() : base(ObjectType.IPSEventList)
		{
		}

		public PSEventList64(uint objectId) : base(ObjectType.IPSEventList, objectId)
		{
		}

		public uint Count
		{
			get
			{
				CallFunction((uint)EventListFunction.Count);
				return ReadResponseUint32();
			}
		}

		public bool ListHidden
		{
			set
			{
				// The flag is written through Serializer.Write(bool) as a 4-byte -1 or 0. The
				// empty reply is still read to keep requests and responses paired.
				CallFunction((uint)EventListFunction.ListHiddenPut, value);
				ReadResponseVoid();
			}
			get
			{
				CallFunction((uint)EventListFunction.ListHiddenGet);
				return ReadResponseVariantBool();
			}
		}

		public bool ListDeleted
		{
			set
			{
				CallFunction((uint)EventListFunction.ListDeletedPut, value);
				ReadResponseVoid();
			}
			get
			{
				CallFunction((uint)EventListFunction.ListDeletedGet);
				return ReadResponseVariantBool();
			}
		}

		public IPSEvent64 Item(uint index)
		{
			CallFunction((uint)EventListFunction.Item, index);
			uint id = ReadResponseUint32();

			return new PSEvent64(id);
		}

		public IPSEvent64 First
		{
			get
			{
				CallFunction((uint)EventListFunction.First);
				uint id = ReadResponseUint32();

				// An id of 0 means there is no event, so null is returned instead of a wrapper.
				// Callers loop First, then Next until null.
				return 0 != id ? new PSEvent64(id) : null;
			}
		}

		public IPSEvent64 Next
		{
			get
			{
				CallFunction((uint)EventListFunction.Next);
				uint id = ReadResponseUint32();

				// Returns null once the shim reports id 0 after the last event.
				return 0 != id ? new PSEvent64(id) : null;
			}
		}
	}
}
