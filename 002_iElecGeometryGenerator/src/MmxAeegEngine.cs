/*
 * Fixes the settings of the aEEG engine: one-second epochs stepped by one second, a waveform rate
 * of 64 and text defaults for the filters. Only the reference id comes from the caller.
 */
namespace iElecGeometryGenerator
{
	public class MmxAeegEngine : MmxEegEngine
	{
		public string HighFilter { get; set; } = "26 Hz";
		public string LowFilter { get; set; } = "0.2 sec";
		public string NotchFilter { get; set; } = "50+60 Hz";
		public string CustomFilter { get; set; } = "";

		public MmxAeegEngine(int myRefId) {
			ByEpochFlags = 0;
			EpochDuration = 1.0;
			EpochStep = 1.0;
			EpochStepUseDefault = 0;
			EpochDataIsCentered = 1;
			EpochAnchor = 0;
			EpochAnchorIsVariable = 0;
			EngineName = "aEEG01";
			WaveformRate = 64;
			ResampleMethod = 2;
			EngineFlags = 0x48;
			ClsId = "{BE6A543C-E969-4159-9A5F-903189E6EE1C}";
			RefId = myRefId;
		}
	}
}
