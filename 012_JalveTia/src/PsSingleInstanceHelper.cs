using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace JalveTia
{
    class NativeWin32
    {
        public const int HWND_BROADCAST = 0xffff;

        [DllImport("user32")] public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
        [DllImport("user32")] public static extern uint RegisterWindowMessage(string message);
    }
    /// <summary>
    /// Enforces a single running instance through a named mutex, and asks an existing instance to
    /// come to the front through a registered window message.
    /// </summary>
    public class PsSingleInstanceHelper
    {
        String _uniqueName;
        Mutex _singleInstance;
        bool _isSameSession;
        uint _broadcastMessageID;

        public PsSingleInstanceHelper(String uniqueName)
        {
            String methodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            _uniqueName = uniqueName;
            // Every process that registers the same string gets the same message ID, so instances
            // can recognise each other's broadcast.
            _broadcastMessageID = NativeWin32.RegisterWindowMessage("WM_TO_FRONT_" + _uniqueName);
            PSLog.Core.Debug(String.Format("{0} registered broadcast message ID {1}", methodName, _broadcastMessageID));
        }

        public bool IsFirstInstance()
        {
            String methodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            // Use mutex approach
            bool firstInstance;
            try
            {
                // The mutex is not requested as initially owned, so WaitOne with a zero timeout
                // takes it once and reports whether this thread now owns it; one release then
                // frees it.
                _singleInstance = new Mutex(false, _uniqueName + "_Mutex");
                firstInstance = _singleInstance.WaitOne(TimeSpan.Zero, true);
                _isSameSession = true;
            }
            catch (AbandonedMutexException)
            {
                // An instance ended without releasing the mutex; this thread now owns it.
                firstInstance = true;
                _isSameSession = true;
            }
            catch (Exception ex)
            {
                PSLog.Core.Error(String.Format("{0} exception {1}", methodName, ex));
                firstInstance = false;
            }
            PSLog.Core.Debug(String.Format("{0} Returning IsFirstInstance={1} (_isSameSession={2}).", methodName, firstInstance, _isSameSession));
            return firstInstance;
        }
        /// <summary>
        /// Only valid after IsFirstInstance succeeded, since _singleInstance must be non-null and
        /// owned by this thread.
        /// </summary>
        public void PrepareToRunNewInstance()
        {
            // If we are running a new version of the process,
            //   close myMutex before starting new instance.
            _singleInstance.ReleaseMutex();
            _singleInstance = null;
            _isSameSession = false;
        }


        /////
        // Posting a message here is a PROCESS level action. Need to send to window.
        public void BringOtherInstanceToFront()
        {
            String methodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            /////
            // Here we send a message to another instance of our process. We send it to the BROADCAST address and only our other process will get it.
            // That process received the message in WndProc
            PSLog.Core.Debug(String.Format("{0} Posting registered broadcast message ID {1}.  (_isSameSession={2})", methodName, _broadcastMessageID, _isSameSession));
            // PostMessage returns right away and does not wait for the other instance to handle
            // the message.
            bool result = NativeWin32.PostMessage((IntPtr)NativeWin32.HWND_BROADCAST, (int)_broadcastMessageID, IntPtr.Zero, IntPtr.Zero);
            // PostMessage is declared without SetLastError, so this code may not come from this
            // call.
            int error = Marshal.GetLastWin32Error();
            PSLog.Core.Debug(String.Format
                ("{0} PostMessage returned {1}.  Last Win32 error code={2}",
                    methodName,
                    result ? "SUCCESS" : "FAILURE",
                    error));
        }
        /////////
        // WndProc ** handling in our WINFORM object handler ** .
        // So this is the WINFORM handler of the above ** PostMessage **, the CORE of this approach.
        // If we received the registered message, bring our main form to the top of z order
        public bool HandleBringThisInstanceToTop(ref Message m)
        {
            // Messages other than the registered ID are left to the caller's normal handling.
            if (m.Msg != _broadcastMessageID) { return false; }
            String methodName = MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name + "()";
            PSLog.Core.Debug(methodName + " handling registered broadcast message ID " + _broadcastMessageID);
            if (m.HWnd == IntPtr.Zero)
            {
                PSLog.Core.Error(methodName + " Message has no handle, cannot get Form");
                return false;
            }

            Form mainForm = Control.FromHandle(m.HWnd) as Form;
            if (mainForm == null)
            {
                PSLog.Core.Error(methodName + " failed to get Form from Message");
                return false;
            }
            PSLog.Core.Debug(methodName + " Bringing Form to front.");

            // Minimizing and then restoring, together with briefly setting TopMost, pushes the
            // form above other windows while keeping its original TopMost setting.
            mainForm.WindowState = FormWindowState.Minimized;
            mainForm.WindowState = FormWindowState.Normal;
            bool formWasTopMost = mainForm.TopMost;
            mainForm.TopMost = true;
            mainForm.TopMost = formWasTopMost;

            return true;
        }
    }
}
