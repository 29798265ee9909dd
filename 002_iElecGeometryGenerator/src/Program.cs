using System;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    static class Program
    {
        /// <summary>
        /// Started by the EEG review application with /Pipe=\\.\pipe\name.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ChanGeometryGui(args));
        }
    }
}
