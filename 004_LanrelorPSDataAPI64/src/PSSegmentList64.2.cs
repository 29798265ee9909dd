using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Indexed collection of recording segments.
    /// </summary>
    [ComVisible(true), Guid("9057EDF5-E5FE-4785-8075-ECA2A2D40CF2"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSSegmentList64:
    IDisposable
    {
        /// <summary>
        /// number of segments in this list
        /// </summary>
        [DispId(1)] uint Count { get; }

        /// <summary>
        /// item is based on index
        /// </summary>
        [DispId(2)] IPSSegment64 Item(uint index);
    }

    /// <summary>
    /// Implicit numbering makes Item equal 2, matching its DispId.
    /// </summary>
    internal enum SegmentListFunction : uint
    {
        Count = 1,
        Item
    }
}
