/*
 * Shared COM attribute values: interfaces are dispatch-only, and classes get no generated class
 * interface, so clients reach members only through the declared interfaces.
 */
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
	public static class Default
	{
		public const ComInterfaceType DefaultComInterfaceType = ComInterfaceType.InterfaceIsIDispatch;
		public const ClassInterfaceType DefaultClassInterfaceType = ClassInterfaceType.None;
	}
}
