/*
 * Wraps the shim's segment list. Item turns an index into a PSSegment64 bound to the returned id,
 * which opens its own pipe connection and needs its own Dispose.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("903A05B8-9ED9-4044-87A2-F886EBE13389")]
	[ProgId("Lanrelor.PSDataAPI64.PSSegmentList64")]
	public class PSSegmentList64 : PSPeerObject, IPSSegmentList64
	{
		public PSSegmentList64() : base(ObjectType.IPSSegmentList)
		{
		}

		public PSSegmentList64(uint objectId) : base(ObjectType.IPSSegmentList, objectId)
		{
		}

		public uint Count
		{
			get
			{
				CallFunction((uint)SegmentListFunction.Count);
				return ReadResponseUint32();
			}
		}

		public IPSSegment64 Item(uint index)
		{
			CallFunction((uint)SegmentListFunction.Item, index);
			uint id = ReadResponseUint32();

			return new PSSegment64(id);
		}
	}
}
