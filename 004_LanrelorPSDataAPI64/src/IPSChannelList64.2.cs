using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Late-bound channel collection; DispIds 1 and 2 are what scripts call, so keep them fixed.
    /// </summary>
    [ComVisible(true), Guid("ED4ACAE6-D398-4F3C-BADB-5F543F220A01"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSChannelList64:
    IDisposable
    {
        [DispId(1)] uint Count { get; }
        /// <summary>
        /// Index is unsigned, so a negative index cannot be passed.
        /// </summary>
        [DispId(2)] IPSChannel64 Item(uint index);
    }
}
