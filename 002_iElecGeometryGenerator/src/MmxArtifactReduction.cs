/*
 * Holds artifact reduction settings with their defaults: impedance use on, a 50 kOhm threshold and
 * MissingAsOpen on.
 */
namespace iElecGeometryGenerator
{
    public class MmxArtifactReduction
    {
		public int CalculateAR { get; set; } = 0;
		public int UseImpedance { get; set; } = 1;
		public int ImpedanceThresholdKOhm { get; set; } = 50;
		public int MissingAsOpen { get; set; } = 1;
		public string ExcludedChannelList { get; set; } = "";

		public MmxArtifactReduction() {
        }
    }
}
