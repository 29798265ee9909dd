/*
 * Wraps the shim's record-information object: start time, sampling rate, total sample count and
 * station name. It also converts between seconds from the start of recording and clock time, with
 * the shim doing the conversion. DateTime values cross the pipe as OLE Automation date doubles in
 * both directions.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("BB61D6C3-AB04-43B8-B87B-0FF99DFA1119")]
	[ProgId("Lanrelor.PSDataAPI64.PSRecordInfo64")]
	public class PSRecordInfo64 : PSPeerObject, IPSRecordInfo64
	{
		public PSRecordInfo64() : base(ObjectType.IPSRecordInfo)
		{
		}

		public PSRecordInfo64(uint objectId) : base(ObjectType.IPSRecordInfo, objectId)
		{
		}

		public DateTime StartDateTime {
			get
			{
				CallFunction((uint)RecordInfoFunction.StartDateTime);
				return ReadResponseDateTime();
			}
		}

		public double SamplingRate
		{
			get
			{
				CallFunction((uint)RecordInfoFunction.SamplingRate);
				return ReadResponseDouble();
			}
		}

		public ulong SampleCount
		{
			get
			{
				CallFunction((uint)RecordInfoFunction.SampleCount);
				// The total sample count is read as an unsigned 8-byte value.
				return ReadResponseUint64();
			}
		}

		public string AcquisitionStation
		{
			get
			{
				CallFunction((uint)RecordInfoFunction.AcquisitionStation);
				return ReadResponseString();
			}
		}

		public double ClockTimeToRecordedTime(DateTime dateTime)
		{
			// The DateTime argument goes through Serializer as an OLE Automation date double, and
			// the reply is seconds as a double.
			CallFunction((uint)RecordInfoFunction.ClockTimeToRecordedTime, dateTime);
			return ReadResponseDouble();
		}

		public DateTime RecordedTimeToClockTime(double recordedSec)
		{
			CallFunction((uint)RecordInfoFunction.RecordedTimeToClockTime, recordedSec);
			return ReadResponseDateTime();
		}
	}
}
