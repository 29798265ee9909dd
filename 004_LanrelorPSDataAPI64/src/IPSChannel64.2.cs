using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Dispatch-only COM interface; scripting clients bind by DispId, so these numbers must stay
    /// stable when members are added.
    /// </summary>
    [ComVisible(true), Guid("E3AE4345-E524-4AF0-A5F4-DB72A20AD900"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSChannel64:
    IDisposable
    {
        [DispId(1)] string Grid1 { get; }
        [DispId(2)] string Grid2 { get; }
        [DispId(3)] string Name { get; }
        [DispId(4)] string DataType { get; }
        [DispId(5)] string Unit { get; }
        [DispId(6)] double MinValue { get; }
        [DispId(7)] double MaxValue { get; }
    }
}
