using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// A contiguous span of samples within the recording.
    /// </summary>
    [ComVisible(true), Guid("4CCD7A6D-2301-4937-A72C-11A47715D621"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSSegment64:
    IDisposable
    {

        /// <summary>
        /// Start and count are 64-bit here while the list index is 32-bit.
        /// </summary>
        [DispId(1)] long SampleCount { get; }

        [DispId(2)] long SampleStart { get; }

        [DispId(3)] DateTime TimeStart { get; }

        [DispId(4)] double Duration { get; }
    }

    /// <summary>
    /// Order must follow the DispIds above, since values count up from 1.
    /// </summary>
    internal enum SegmentFunction : uint
    {
        SampleCount = 1,
        SampleStart,
        TimeStart,
        Duration
    }
}
