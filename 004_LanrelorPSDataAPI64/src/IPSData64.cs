using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	/// <summary>
	/// Interface to the data in a AccessEEG data file.
	/// </summary>
	[ComVisible(true)]
	[Guid("C345D58C-10B9-4E57-B9CC-B1F3AA38018B")]
	[InterfaceType(Default.DefaultComInterfaceType)]
	public interface IPSData64
	{
		/// <summary>
		/// Gets a Raw montage data.
		/// </summary>
		/// <param name="waveform">Montages</param>
		/// <param name="sampleStart">Start of the data on the chosen montage</param>
		/// <param name="sampleCount">Count of the samples to return</param>
		/// <returns>Requested numeric montage data</returns>
		float[] DataRaw(uint waveform, long sampleStart, uint sampleCount);

		/// <summary>
		/// Gets an 'Artifact removed' version of the montage data.
		/// </summary>
		/// <param name="waveform">Montage (Fp1-F7, F7-T7, etc.)</param>
		/// <param name="sampleStart">Start of the data</param>
		/// <param name="sampleCount">Count of the samples to return</param>
		/// <param name="type">Specifies which flavor of artifact removed data to return</param>
		/// <returns>Requested numeric montage data</returns>
		float[] DataAR(uint waveform, long sampleStart, uint sampleCount, ArtifactType type);
	}
}
