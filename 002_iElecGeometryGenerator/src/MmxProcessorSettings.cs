/*
 * Processor options with defaults: caching on, spike limit enabled at 1000, seizures sent,
 * acquisition tracking off with interval value 30.
 */
namespace iElecGeometryGenerator
{
    internal class MmxProcessorSettings
    {
        public int UseInstrumentCaching { get; set; } = 1;
        public int AutoTrackAcquisition { get; set; }
        public int UseOEMSpikeLimit { get; set; } = 1;
        public int OEMSpikeLimit { get; set; } = 1000;
        public int SendSeizuresToOEM { get; set; } = 1;

        public int AutoTrackAcquisitionSec { get; set; } = 30;
    }
}
