/*
 * Selects which artifact-reduced variant IPSData64.DataAR returns. PSData64 sends it to the shim
 * as a uint.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[Guid("EC867763-8624-41FB-B22B-75074CB6C529")]
	public enum ArtifactType : uint
	{
		Muscle,
		VerticalEye,
		LateralEye,
		All = 0xFFFF
	}
}
