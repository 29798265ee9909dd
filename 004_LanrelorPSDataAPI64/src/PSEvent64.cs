/*
 * Wraps one event held by the shim. Each getter is a separate request and reply keyed by its
 * EventFunction code, and nothing is cached.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("6FCC66A7-CC10-4870-A106-646B9EB35A4C")]
	[ProgId("Lanrelor.PSDataAPI64.PSEvent64")]
	public class PSEvent64 : PSPeerObject, IPSEvent64
	{
		public PSEvent64() : base(ObjectType.IPSEvent)
		{
		}

		public PSEvent64(uint objectId) : base(ObjectType.IPSEvent, objectId)
		{
		}

		public string Text
		{
			get
			{
				CallFunction((uint)EventFunction.Text);
				return ReadResponseString();
			}
		}

		public DateTime StartTime
		{
			get
			{
				CallFunction((uint)EventFunction.StartTime);
				// The start time arrives as an OLE Automation date double and is converted with
				// DateTime.FromOADate.
				return ReadResponseDateTime();
			}
		}

		public double Duration
		{
			get
			{
				CallFunction((uint)EventFunction.Duration);
				return ReadResponseDouble();
			}
		}

		public EventOrigin Origin
		{
			get
			{
				CallFunction((uint)EventFunction.Origin);
				// The raw uint is cast without checking, so codes the enum does not name come
				// through as plain numbers.
				return (EventOrigin)ReadResponseUint32();
			}
		}

		public EventType EvType
		{
			get
			{
				CallFunction((uint)EventFunction.EvType);
				return (EventType)ReadResponseUint32();
			}
		}

		public EventState State
		{
			get
			{
				CallFunction((uint)EventFunction.State);
				// State is a flags value, so several EventState bits can be set in one reply.
				return (EventState)ReadResponseUint32();
			}
		}
	}
}
