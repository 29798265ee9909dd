using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to the data in a AccessEEG data file.
	/// Sample reads are addressed by waveform number, a 64-bit start sample and a 32-bit count.
	/// </summary>
	[ComVisible(true)]
	[Guid("C345D58C-10B9-4E57-B9CC-B1F3AA38018B")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSData64 : IDisposable
	{
		/// <summary>
		/// Gets a Raw montage data.
		/// </summary>
		/// <param name="waveform">Montages</param>
		/// <param name="sampleStart">Start of the data on the chosen montage</param>
		/// <param name="sampleCount">Count of the samples to return</param>
		/// <returns>Requested numeric montage data</returns>
		[DispId(1)]
		float[] DataRaw(uint waveform, long sampleStart, uint sampleCount);

		/// <summary>
		/// Gets an 'Artifact removed' version of the montage data.
		/// Same addressing as DataRaw, with the artifact reduction selected by type.
		/// </summary>
		/// <param name="waveform">Montage (Fp1-F7, F7-T7, etc.)</param>
		/// <param name="sampleStart">Start of the data</param>
		/// <param name="sampleCount">Count of the samples to return</param>
		/// <param name="type">Specifies which flavor of artifact removed data to return</param>
		/// <returns>Requested numeric montage data</returns>
		[DispId(2)]
		float[] DataAR(uint waveform, long sampleStart, uint sampleCount, ArtifactType type);
	}
}
