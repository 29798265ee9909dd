using System;
using System.Windows.Forms;

namespace PSDiagnostics
{
    /// <summary>
    /// Starts the Windows Forms message loop with FormStart as the main window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormStart());
        }
    }
}
