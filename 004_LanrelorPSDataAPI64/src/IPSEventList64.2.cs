using System;
using System.Runtime.InteropServices;

namespace Lanrelor.PSDataAPI64
{
    /// <summary>
    /// Event collection offering both indexed access and a First/Next cursor.
    /// </summary>
    [ComVisible(true), Guid("9B35C406-F725-40DF-8F3C-B0963591C14C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPSEventList64:
    IDisposable
    {
        /// <summary>
        /// number of events in this list
        /// </summary>
        [DispId(1)] uint Count { get; }

        /// <summary>
        /// return item based on index
        /// </summary>
        [DispId(2)] IPSEvent64 Item(uint index);

        /// <summary>
        /// controls if marked events that have HideMask system flag are part of list
        /// </summary>
        [DispId(3)] bool ListHidden { get; set; }

        /// <summary>
        ///  controls if marked events that have DeleteMask system flag are part of the list
        /// </summary>
        [DispId(4)] bool ListDeleted { get; set; }

        /// <summary>
        /// get first event in list or null
        /// </summary>
        [DispId(5)] IPSEvent64 First { get; }

        /// <summary>
        /// get next event in list or null
        /// </summary>
        [DispId(6)] IPSEvent64 Next { get; }
    }
}
