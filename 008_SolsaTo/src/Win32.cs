using System.Runtime.InteropServices;

namespace SolsaTo
{
    /// <summary>
    /// Win32-specific API access utilities
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Returns the native OS thread id, which differs from the managed thread id.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "GetCurrentThreadId", ExactSpelling = true)]
        public static extern int GetCurrentWin32ThreadId();
    }
}
