/*
 * Service installer that install tools find through RunInstaller(true); InitializeComponent
 * configures it.
 */
namespace PSDiagnosticsSvc
{
    [System.ComponentModel.RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {

        public ProjectInstaller()
                {
            InitializeComponent();
        }
    }
}
