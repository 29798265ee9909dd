/*
 * Wraps one channel object held by the shim process. Each getter makes one round trip:
 * CallFunction sends the matching ChannelFunction code for this object's id, and the paired
 * ReadResponse method checks the leading result code and decodes the value. Nothing is cached, so
 * every read asks the shim again.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("52FE5F1B-8728-4EBB-835C-4596F25D387C")]
	[ProgId("Lanrelor.PSDataAPI64.PSChannel64")]
	public class PSChannel64 : PSPeerObject, IPSChannel64
	{
		/// <summary>
		/// Asks the shim to create a new channel object and keeps the id it assigns.
		/// </summary>
		public PSChannel64() : base(ObjectType.IPSChannel)
		{
		}

		/// <summary>
		/// Binds to a channel the shim already holds, such as an id returned by
		/// PSChannelList64.Item.
		/// </summary>
		public PSChannel64(uint objectId) : base(ObjectType.IPSChannel, objectId)
		{
		}

		public string Grid1
		{
			get
			{
				CallFunction((uint)ChannelFunction.Grid1);
				return ReadResponseString();
			}
		}

		public string Grid2
		{
			get
			{
				CallFunction((uint)ChannelFunction.Grid2);
				return ReadResponseString();
			}
		}

		public string Name
		{
			get
			{
				CallFunction((uint)ChannelFunction.Name);
				return ReadResponseString();
			}
		}

		public string DataType
		{
			get
			{
				CallFunction((uint)ChannelFunction.DataType);
				return ReadResponseString();
			}
		}

		public string Unit
		{
			get
			{
				CallFunction((uint)ChannelFunction.Unit);
				return ReadResponseString();
			}
		}

		/// <summary>
		/// The limits come back as 8-byte doubles, not strings like the other getters.
		/// </summary>
		public double MinValue
		{
			get
			{
				CallFunction((uint)ChannelFunction.MinValue);
				return ReadResponseDouble();
			}
		}

		public double MaxValue
		{
			get
			{
				CallFunction((uint)ChannelFunction.MaxValue);
				return ReadResponseDouble();
			}
		}
	}
}
