/*
 * Turns off the console's quick edit bit when an instance is constructed and writes the saved
 * console mode back when the instance is finalized, so selecting text in the console does not
 * stall the process. The constructor calls Disable, which stores the handle and original mode in
 * fields. The finalizer calls Restore, which writes that stored mode back only if Disable actually
 * changed it.
 */
using System;
using System.Runtime.InteropServices;

namespace PsTestHarness
{
    class ConQuickEditDisable
    {
        IntPtr _consoleHandle = default(IntPtr);
        uint _originalConsoleMode = default(uint);
        /// <summary>
        /// Set only when Disable cleared the bit successfully, so Restore leaves alone any mode it
        /// never changed.
        /// </summary>
        bool _needToRestore = false;

        public ConQuickEditDisable()
        {
            if (!Disable())
            {
                Logger.Wrn("Failed to disable quick edit mode for the console. The application will freeze indefinitely while text is selected." +
                    " Please disable  quick edit mode by opening the context menu for the console title bar and disabling Edit > Properties > Options > Edit Options > QuickEdit Mode. ");
            }
        }

        ~ConQuickEditDisable()
        {
            if (!Restore())
            {
                Logger.Wrn("Failed to restore the quick edit mode for the console.");
            }
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr GetStdHandle(int nStdHandle);

        [DllImport("kernel32.dll")]
        static extern bool GetConsoleMode(IntPtr hConsoleHandle, out uint lpMode);

        [DllImport("kernel32.dll")]
        static extern bool SetConsoleMode(IntPtr hConsoleHandle, uint dwMode);


        public bool Disable()
        {
            _consoleHandle = GetStdHandle(-10);
            if (! GetConsoleMode(_consoleHandle, out _originalConsoleMode))
            {
                //Error getting console mode
                return false;
            }

            if ((_originalConsoleMode & 0x40) != 0x40)
            {
                //Quick edit mode is either not yet enabled or not present.
                return true;
            }

            // Only the 0x40 bit is cleared, and every other bit keeps its value from the saved
            // mode.
            _needToRestore = SetConsoleMode(_consoleHandle, _originalConsoleMode & (~(0x00000040U)));
            Logger.Trc("Quick edit mode has been disabled.");
            return _needToRestore;
        }

        public bool Restore()
        {
            if (_needToRestore)
            {
                Logger.Trc("Quick edit mode has been restored.");
                // A failed SetConsoleMode leaves the flag true, so Restore returns false and a
                // later call can try again.
                _needToRestore = !SetConsoleMode(_consoleHandle, _originalConsoleMode);
            }
            return !_needToRestore;
        }
    }
}
