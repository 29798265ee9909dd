/*
 * Configures a channel-less instrument carrying a Constant value over epochs of the given duration
 * and step, with the graph title repeating the name. ToXmlWriter emits only the Instrument
 * element, with no chart or legend.
 */
using System.Windows.Forms;
using System.Xml;

using SolsaTo;


namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    internal class MmxConstantInstrument : MmxInstrument
    {
        public double Constant { get; set; } = 1;
        public int ByEpochFlags { get; set; }
        public int EpochStepUseDefault { get; set; } = 1;
        public int EpochDataIsCentered { get; set; }
        public int EpochAnchor { get; set; }
        public int EpochAnchorIsVariable { get; set; }
        public double EpochDuration { get; set; } = 1;
        public double EpochStep { get; set; } = 1;

        public MmxConstantInstrument(string myName, double constantValue, string myInstanceID, double myEpochDuration, double myEpochStep)
        {
            Name = myName;
            Channels = "";
            GraphTitle = myName;
            InstanceID = myInstanceID;
            EpochDuration = myEpochDuration;
            EpochStep = myEpochStep;
            Constant = constantValue;
            ClsId = "{4DE2D53F-A8B3-11D3-809D-006008184043}";
        }

        public void ToXmlWriter(XmlWriter writer)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
            // Balances the Instrument call passed false, since nothing is nested inside it.
            writer.WriteEndElement();
        }
    }
#pragma warning restore CS1591
}
