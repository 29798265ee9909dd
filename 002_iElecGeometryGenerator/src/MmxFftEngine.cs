/*
 * Derives the FFT engine settings from a target maximum frequency, epoch timing and frequency
 * resolution, computing waveform rate, points per window and windows per epoch in turn. The FFT
 * instrument writes its own settings and refers to such an engine only by RefId and EngineName. It
 * then adds a chart whose Y range runs to FreqMax, followed by a legend. GetNumberOfFrequencies
 * recomputes the bin count from the stored rate and window length.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using SolsaTo;


namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxFftEngine : MmxEegEngine
    {
        public int PtsPerWindow { get; set; } = 128;
        public int SmoothFactor { get; set; } = 1;
        public int WindowType { get; set; } = 7; // Default value is 7, Gaussian window
        public int OverlapWindows { get; set; }
        public int WindowsPerEpoch { get; set; } = 1;

        /// <summary>
        /// Order matters: WaveformRate feeds PtsPerWindow, and both feed WindowsPerEpoch.
        /// </summary>
        public MmxFftEngine(int myRefId, double maxFreqHz, double myEpochDuration, double myEpochStep, double myFreqResolutionHz, bool myOverlapWindows)
        {
            EpochStepUseDefault = 0;
            EngineName = $"FFTEngine01";
            EngineFlags = 65;
            ClsId = "{A0A5E108-3D72-11D6-809D-006008184043}"; // FFT Engine
            EpochDuration = myEpochDuration;
            EpochStep = myEpochStep;
            // The rate is the smallest power of two at or above twice maxFreqHz: for 50 Hz,
            // log2(100) is about 6.64, rounded up to 7, giving 128.
            double log2MaxFreqHz = Math.Log(2 * maxFreqHz, 2);
            double sampFreqHz = Math.Pow(2, (int)Math.Ceiling(log2MaxFreqHz));

            WaveformRate = (int)sampFreqHz;
            // A resolution finer than 1/epoch duration is raised to it, with a message box: 0.25
            // Hz with a 2 s epoch becomes 0.5 Hz.
            if (myFreqResolutionHz < (1 / myEpochDuration))
            {
                double oldFreqResoluion = myFreqResolutionHz;
                myFreqResolutionHz = 1 / myEpochDuration;
                MessageBox.Show($"Desired frequency resolution, {oldFreqResoluion} Hz, is too fine for the epoch duration, {myEpochDuration} sec. A frequency resolution of {myFreqResolutionHz} Hz will be used instead.");
            }
            // Rate over resolution, rounded: 128 at 0.5 Hz gives 256 points, which is a 2 s
            // window.
            PtsPerWindow = (int)Math.Round(WaveformRate / myFreqResolutionHz);
            double WindowDurationSecond = ((double)PtsPerWindow / WaveformRate);
            if (myOverlapWindows)
            {
                OverlapWindows = 1;
                // With overlap the windows advance by half a window, so one less than twice as
                // many fit in the epoch, for example a 2 s epoch with 1 s windows gives 3.
                WindowsPerEpoch = (int)Math.Floor((EpochDuration * 2) / WindowDurationSecond) - 1;
            }
            else
            {
                OverlapWindows = 0;
                // Counts whole windows in the epoch's samples: 128 × 2 / 256 gives 1, and a window
                // longer than the epoch gives 0.
                WindowsPerEpoch = (int)Math.Floor((WaveformRate * EpochDuration) / PtsPerWindow);
            }
            EpochDataIsCentered = 1; // Epochs that lie half in the past and half in the future
            RefId = myRefId;
        }

        public int GetNumberOfFrequencies()
        {
            // Counts bins up to half the rate: with rate 128 and 256 points, 64 × 2 gives 128.
            double maxFreqSpectral = WaveformRate / 2;
            double WindowDurationSecond = (double)PtsPerWindow / WaveformRate;
            // Multiplying by the window duration divides by the bin width, which may be
            // fractional: a 2 s window has bins of 0.5 Hz. Only the count is truncated.
            int totalNumFreq = (int)(maxFreqSpectral * WindowDurationSecond);
            return totalNumFreq;
        }
    }

    public class MmxFftInstrument : MmxInstrument
    {
        public double FreqMax { get; set; } = 50;
        public int FreqMin { get; set; }
        public int PowerType { get; set; } = 3; // Default value is 3
        public int dBMin { get; set; } = -20;

        public MmxFftInstrument(string myName, string myChannels, string myGraphTitle, string myInstanceID, double myFreqMax)
        {
            Name = myName;
            Channels = myChannels;
            GraphTitle = myGraphTitle;
            InstanceID = myInstanceID;
            FreqMax = myFreqMax;
            ClsId = "{7B1FC075-2A13-11D3-809D-006008184043}";
        }

        /// <summary>
        /// The Engine child carries only the engine's RefId and EngineName. The final two
        /// WriteEndElement calls balance the Instrument and Chart calls passed false.
        /// </summary>
        public void ToXmlWriter(XmlWriter writer, MmxFftEngine myFftEngine)
        {
            FileMgmt.Object2XmlWithAttributes("Instrument", this, writer, false);
            writer.WriteStartElement("Engine");
            writer.WriteAttributeString(
                "RefId",
                myFftEngine.RefId.ToString());
            writer.WriteAttributeString(
                "EngineName",
                myFftEngine.EngineName);
            writer.WriteEndElement();
            Mmx3dChart mmxFreqChartComponents = new Mmx3dChart(
                0,
                1800,
                0,
                0,
                0,
                FreqMax,
                0,
                0,
                1,
                1,
                1
            );
            FileMgmt.Object2XmlWithAttributes("Chart", mmxFreqChartComponents, writer, false);
            MmxLegend mmxFreqLegendComponents = new MmxLegend(
                "YellowOrangeRed9CB",
                8,
                0d,
                5d,
                1
            );
            FileMgmt.Object2XmlWithAttributes("Legend", mmxFreqLegendComponents, writer, true);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
#pragma warning restore CS1591
}
