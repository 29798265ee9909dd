/*
 * Wraps the shim's channel list. Count reads the number of channels, and Item turns an index into
 * a new PSChannel64 bound to the id the shim returns.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("531F3064-7B5D-495D-A392-2B0EB9043E10")]
	[ProgId("Lanrelor.PSDataAPI64.PSChannelList64")]
	public class PSChannelList64 : PSPeerObject, IPSChannelList64
	{
		public PSChannelList64() : base(ObjectType.IPSChannelList)
		{
		}

		public PSChannelList64(uint objectId) : base(ObjectType.IPSChannelList, objectId)
		{
		}

		public uint Count
		{
			get
			{
				CallFunction((uint)ChannelListFunction.Count);
				return ReadResponseUint32();
			}
		}

		public IPSChannel64 Item(uint index)
		{
			CallFunction((uint)ChannelListFunction.Item, index);
			// The reply carries only the channel's object id. The new wrapper opens its own pipe
			// connection, so the caller should dispose it.
			uint id = ReadResponseUint32();

			return new PSChannel64(id);
		}
	}
}
