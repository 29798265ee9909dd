/*
 * Wraps one recording segment held by the shim. Start and count come back as signed 8-byte values,
 * the start time as an OLE date and the duration as a double, each from its own request.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("5899E4A2-7C53-49E1-A090-F66A7380FEDC")]
	[ProgId("Lanrelor.PSDataAPI64.PSSegment64")]
	public class PSSegment64 : PSPeerObject, IPSSegment64
	{
		public PSSegment64() : base(ObjectType.IPSSegment)
		{
		}

		public PSSegment64(uint objectId) : base(ObjectType.IPSSegment, objectId)
		{
		}

		public long SampleCount
		{
			get
			{
				CallFunction((uint)SegmentFunction.SampleCount);
				return ReadResponseInt64();
			}
		}

		public long SampleStart
		{
			get
			{
				CallFunction((uint)SegmentFunction.SampleStart);
				return ReadResponseInt64();
			}
		}

		public DateTime TimeStart
		{
			get
			{
				CallFunction((uint)SegmentFunction.TimeStart);
				return ReadResponseDateTime();
			}
		}

		public double Duration
		{
			get
			{
				CallFunction((uint)SegmentFunction.Duration);
				return ReadResponseDouble();
			}
		}
	}
}
