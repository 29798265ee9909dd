/*
 * Finds and starts the helper process that owns the named pipe the peer objects talk to. The
 * static constructor resolves the executable path once, from a registered COM server location or a
 * fixed fallback folder. Every PSPeerObject constructor calls EnsureShimRunning before connecting.
 * KillShim only stops a process this class started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;



namespace Lanrelor.PSDataAPI64
{
    public static class ShimManager
    {
        /// <summary>
        /// Set by the static constructor on first use of the class. Assigning it before the first
        /// EnsureShimRunning call replaces that path.
        /// </summary>
        public static string ShimExePath = null;

        private const string ShimExeName = "PSDataAPIShim.exe";

        private static Process s_shimProcess = null;

        private static Mutex s_Mutex = null;

        public static string LanrelorBinariesDirectory
        {
            get
            {
                string lanrelorBinDir = @"C:\Program Files\Lanrelor\Insight\";
                try
                {
                    string clsid = "{38A0CED0-DC0C-4484-A3DF-D2D670DA8106}";
                    string path = @"CLSID\" + clsid;
                    // A 64-bit process reads the 32-bit registry view through Wow6432Node and
                    // falls back to the x86 program folder.
                    if (IntPtr.Size == 8)
                    {
                        lanrelorBinDir = @"C:\Program Files (x86)\Lanrelor\Insight\";
                        path = @"Wow6432Node\" + path;
                    }
                    // A missing key makes OpenSubKey return null and this call throw. The catch
                    // below then lets the fallback folder be returned.
                    string dllLocation = (string)Registry.ClassesRoot.OpenSubKey(path + "\\InprocServer32").GetValue("");
                    // The registered path may be quoted, so the quotes are stripped before the
                    // directory part is taken.
                    dllLocation = dllLocation.Trim(new char[] { '"' });
                    dllLocation = Path.GetDirectoryName(dllLocation);
                    return dllLocation;
                }
                catch (Exception)
                {
                }
                return lanrelorBinDir;
            }
        }

        static ShimManager()
        {
            s_Mutex = new Mutex();
            ShimExePath = System.IO.Path.Combine(LanrelorBinariesDirectory, ShimExeName);
        }

        /// <summary>
        /// Ensures the shim is running, starting it if no shim process exists.
        /// </summary>
        public static void EnsureShimRunning(bool bShowGui = false)
        {
            // Matches by process name without the .exe suffix, so a shim started by any caller
            // counts as running and no second one is started.
            int shimProcessCount = Process.GetProcessesByName("PSDataAPIShim").Count();
            if (0 == shimProcessCount)
            {
                s_shimProcess = new Process();
                s_shimProcess.StartInfo.FileName = ShimManager.ShimExePath;
                if (bShowGui)
                {
                    // A GUI request passes --gui with a normal window. Otherwise no window is
                    // created and the process starts hidden.
                    s_shimProcess.StartInfo.Arguments = "--gui";
                    s_shimProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                }
                else
                {
                    s_shimProcess.StartInfo.CreateNoWindow = true;
                    s_shimProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }
                s_shimProcess.Start();
            }
        }

        public static void KillShim()
        {
            if (s_shimProcess != null)
            {
                // Only a process started by EnsureShimRunning in this process is killed. The
                // reference is cleared so a later call does nothing.
                s_shimProcess.Kill();
                s_shimProcess = null;
            }
        }
    }
}
