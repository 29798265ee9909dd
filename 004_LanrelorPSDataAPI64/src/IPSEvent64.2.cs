using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// One annotated event exposed to COM clients; members are read-only.
    /// </summary>
    [ComVisible(true), Guid("180870D5-9B77-486A-8AEE-C70DEAA9EAC6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSEvent64:
    IDisposable
    {
        /// <summary>
        /// description of event
        /// </summary>
        [DispId(1)] string Text { get; }

        /// <summary>
        /// start time of event or protocol
        /// </summary>
        [DispId(2)] DateTime StartTime { get; }

        /// <summary>
        /// duration of the event in seconds
        /// </summary>
        [DispId(3)] double Duration { get; }

        /// <summary>
        /// source of event
        /// </summary>
        [DispId(4)] EventOrigin Origin { get; }

        /// <summary>
        /// general type of event
        /// </summary>
        [DispId(5)] EventType EvType { get; }

        /// <summary>
        /// current event state
        /// </summary>
        [DispId(6)] EventState State { get; }
    }
}
