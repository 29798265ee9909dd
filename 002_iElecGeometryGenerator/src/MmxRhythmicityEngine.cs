/*
 * Rhythmicity engine whose constructor sets epoch timing from its arguments and derives the
 * waveform rate from the maximum frequency.
 */
using System;

namespace iElecGeometryGenerator
{
    public class MmxRhythmicityEngine : MmxEegEngine
    {
        public double P2D2FreqMin { get; set; } = 1;

        public double P2D2FreqMax { get; set; } = 50;

        public double Iterations { get; set; } = 6;
 
        public MmxRhythmicityEngine(int myRefId, double myEpochDuration, double myEpochStep, double myP2D2FreqMin, double myP2D2FreqMax)
        {
            this.ByEpochFlags = 0;
            this.EpochDuration = myEpochDuration;
            this.EpochStep = myEpochStep;
            this.EpochStepUseDefault = 0;
            this.EpochDataIsCentered = 1;
            this.EpochAnchor = 0;
            this.EpochAnchorIsVariable = 0;
            this.EngineName = @"RhythmicityEngine01";

            // The rate is the smallest power of two at least twice the maximum frequency. For max
            // 50: log2(100) ≈ 6.64, ceiling 7, rate 128. For max 150: log2(300) ≈ 8.23, ceiling 9,
            // rate 512.
            int waveformRateExpSmallest = (int)Math.Ceiling(Math.Log(2 * myP2D2FreqMax, 2));
            int waveformRateSmallest = (int)Math.Pow(2, waveformRateExpSmallest);
            this.WaveformRate = waveformRateSmallest;
            this.ResampleMethod = 2;
            this.EngineFlags = 268435520;
            this.P2D2FreqMin = myP2D2FreqMin;
            this.P2D2FreqMax = myP2D2FreqMax;
            this.ClsId = @"{B60E5A23-16AE-476D-858E-B9C02BF20E3F}";
            this.RefId = myRefId;
        }
    }
}
