/*
 * Reads sample blocks from the shim for one data object. Both methods send their arguments in
 * order, check the leading result code, then decode a count-prefixed float list and copy it into
 * an array for COM callers.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("3BEE22D6-A079-413F-B6E5-5B29A1E95772")]
	[ProgId("Lanrelor.PSDataAPI64.PSData64")]
	public class PSData64 : PSPeerObject, IPSData64
	{
		public PSData64() : base(ObjectType.IPSData)
		{
		}

		public PSData64(uint objectId) : base(ObjectType.IPSData, objectId)
		{
		}

		public float[] DataRaw(uint waveform, long sampleStart, uint sampleCount)
		{
			CallFunction((uint)DataFunction.DataRaw, waveform, sampleStart, sampleCount);

			using (var stream = ReadResponse())
			{
				ReadAndVerifyHResult(stream);
				return stream.ReadFloatArray().ToArray();
			}
		}

		public float[] DataAR(uint waveform, long sampleStart, uint sampleCount, ArtifactType type)
		{
			// The artifact type is cast to uint because CallFunction encodes arguments by exact
			// runtime type and rejects enum types with NotSupportedException.
			CallFunction((uint)DataFunction.DataAR, waveform, sampleStart, sampleCount, (uint)type);

			using (var stream = ReadResponse())
			{
				ReadAndVerifyHResult(stream);
				return stream.ReadFloatArray().ToArray();
			}
		}
	}
}
