using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Sample reads are addressed by waveform number, a 64-bit start sample and a 32-bit count.
    /// </summary>
    [ComVisible(true), Guid("78CB5A05-2857-434B-9E83-698229F94083"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSData64 : IDisposable
    {
        [DispId(1)] float[] DataRaw(uint waveform, long sampleStart, uint sampleCount);

        /// <summary>
        /// Same addressing as DataRaw, with the artifact reduction selected by type.
        /// </summary>
        [DispId(2)] float[] DataAR(uint waveform, long sampleStart, uint sampleCount, ArtifactType type);
    }
}
