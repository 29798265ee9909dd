/*
 * Event source codes. PSEvent64.Origin casts the shim's uint reply to this enum without checking
 * it.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	[ComVisible(true)]
	[Guid("D3D19C9C-66D5-4233-8317-E695DC7B080D")]
	public enum EventOrigin
	{
		AnyOrigin = 0,
		InsightText = 1,
		RecSysText = 2,
		RecSysChng = 3,
		DetectorText = 4
	}
}
