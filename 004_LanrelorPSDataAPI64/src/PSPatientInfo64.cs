/*
 * Wraps the shim's patient-information object. Attributes can be listed by looping an index below
 * AttributeCount and pairing AttributeName with AttributeValue at the same index. They can also be
 * fetched directly by name through Attribute. Each call is one request and one string reply.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[ClassInterface(Default.DefaultClassInterfaceType)]
	[Guid("D1995865-94B3-4AB7-8155-5775173FD14E")]
	[ProgId("Lanrelor.PSDataAPI64.PSPatientInfo64")]
	public class PSPatientInfo64 : PSPeerObject, IPSPatientInfo64
	{
		public PSPatientInfo64() : base(ObjectType.IPSPatientInfo)
		{
		}

		public PSPatientInfo64(uint objectId) : base(ObjectType.IPSPatientInfo, objectId)
		{
		}

		/// <summary>
		/// Function codes: 1 AttributeCount, 2 AttributeName, 3 AttributeValue, 4
		/// Attribute by name.
		/// </summary>
		public uint AttributeCount
		{
			get
			{
				CallFunction((uint)PatientInfoFunction.AttributeCount);
				return ReadResponseUint32();
			}
		}

		public string AttributeName(uint index)
		{
			CallFunction((uint)PatientInfoFunction.AttributeName, index);
			return ReadResponseString();
		}

		public string AttributeValue(uint index)
		{
			CallFunction((uint)PatientInfoFunction.AttributeValue, index);
			return ReadResponseString();
		}

		public string Attribute(string attribute)
		{
			// The name is sent as an int32 character count followed by its UTF-16 bytes.
			CallFunction((uint)PatientInfoFunction.Attribute, attribute);
			return ReadResponseString();
		}
	}
}
