using System.ServiceProcess;

namespace PSDiagnosticsSvc
{
    /// <summary>
    /// Hosts the single PSDiagnosticsSvc instance under the Windows Service Control Manager.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new PSDiagnosticsSvc()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
