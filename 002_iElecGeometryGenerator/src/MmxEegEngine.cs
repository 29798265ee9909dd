/*
 * Abstract engine base that adds EEG epoch and resampling settings, with defaults such as waveform
 * rate 128, which subclasses override.
 */
namespace iElecGeometryGenerator
{
    public abstract class MmxEegEngine : MmxEngine
    {
        public int ByEpochFlags { get; set; } = 1;

        public int WaveformRate { get; set; } = 128;

        public int EpochDataIsCentered { get; set; } 

        public int ResampleMethod { get; set; } = 2;

        public int EpochAnchor { get; set; }

        public int EpochAnchorIsVariable { get; set; }

    }
}
