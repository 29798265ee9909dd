/*
 * Describes an aEEG display instrument and writes it as XML, linking it to its engine by putting
 * the engine's RefId and EngineName in a nested Engine element.
 */
using System.Xml;
using SolsaTo;

namespace iElecGeometryGenerator
{
	public class MmxAeegInstrument : MmxInstrument
	{
		public int AEEGOutput { get; set; }
		public int AEEGColor { get; set; }

		public int AEEGCombineTrendColors { get; set; }
		public int AEEGGridColor { get; set; } = 0x00BDBDBD;

		public MmxAeegInstrument(string myName, string myChannels, string myGraphTitle, string myInstanceID) {
			Name = myName;
			Channels = myChannels;
			CombineFlags = 0;
			EpochShift = 0;
			EpochRegistration = "";
			_RelativeHeight = 2;
			_IsFixedHeight = 0;
			_FixedHeightCM = 2.0;
			_OverlapPrevious = 0;
			GraphTitle = myGraphTitle;
			InstanceID = myInstanceID;
			ClsId = "{62BFE41D-4844-479B-9884-1095E6474228}";
		}

		/// <summary>
		/// The Instrument element is left open here so that the Engine element nests inside it, and
		/// the last WriteEndElement closes Instrument.
		/// </summary>
		public void ToXmlWriter(XmlWriter writer, MmxAeegEngine myAeegEngine) {
			FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
			{
				writer.WriteStartElement("Engine");
				writer.WriteAttributeString("RefId", myAeegEngine.RefId.ToString());
				writer.WriteAttributeString("EngineName", myAeegEngine.EngineName);
				writer.WriteEndElement();
			} writer.WriteEndElement();		//Instrument
		}
	}
}
