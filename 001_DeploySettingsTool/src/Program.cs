using System;
using System.Linq;
using System.Windows.Forms;

using System.IO;
using Microsoft.Win32;

using System.Reflection;

namespace DeploySettingsTool
{
    static class Program
    {
        static string[] LoadAssemblies;
        
        /// <summary>
        /// Registers the resolver before Main runs, so a type from JalveTia can be resolved the
        /// first time a method that uses it is compiled.
        /// </summary>
        static Program()
        {
            LoadAssemblies = new string[]{
                            "JalveTia.dll"
                            };
            System.AppDomain.CurrentDomain.AssemblyResolve += new
                    System.ResolveEventHandler(MyResolveEventHandler);

        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Quiet mode is on when any command-line argument is exactly "/q"; the match is
            // case-sensitive.
            Application.Run(new FrmDeploy() { QuietMode = Array.IndexOf(Environment.GetCommandLineArgs(), "/q") > -1 } );
        }


        /// <summary>
        /// Resolves only the assemblies listed in LoadAssemblies from the install folder; any other
        /// name shows an alert and ends the program.
        /// </summary>
        private static System.Reflection.Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            string assemblyFile = new AssemblyName( args.Name).Name;
            // Satellite resource lookups fall back to the default culture when null is returned,
            // so they are not treated as load failures; nor is Mono's optional UI automation assembly.
            if (assemblyFile.EndsWith(".resources") || assemblyFile == "UIAutomationWinforms")
            {
                return null;
            }

            // An assembly already in the domain is returned as is, which avoids loading a second
            // copy of it from the install folder.
            Assembly loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => String.Compare(assemblyFile, a.GetName().Name) == 0);
            if( loadedAssembly != null){
                return loadedAssembly;
            }
            
            assemblyFile += ".dll";

            if( !LoadAssemblies.Contains(assemblyFile) ){
                AlertFailedLoad(assemblyFile);
                Exit();
                return null;
            }

            string programFolderX86 =  Environment.GetEnvironmentVariable("PROGRAMFILES(X86)");
            // PROGRAMFILES(X86) exists only on 64-bit Windows; on 32-bit the plain Program Files
            // folder is used instead.
            if (programFolderX86 == null)  // Win32 OS
                programFolderX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string assemblyPath = @"Lanrelor\Insight\" + assemblyFile;
            string fullPath = Path.Combine(programFolderX86, assemblyPath);

            if( !File.Exists(fullPath) ){
                AlertFailedLoad(assemblyFile);
                Exit();
                return null;
            }

            try{
                return Assembly.LoadFile(fullPath);
            }catch( Exception ){
                AlertFailedLoad(assemblyFile);
                Exit();
                return null;
            }
        }

        private static void AlertFailedLoad(string Assembly)
        {
            MessageBox.Show(string.Format("Failed to load the assembly {0}. Please re-install Lanrelor.", Assembly), "Failed to Load Assembly");
        }

        /// <summary>
        /// Application.Exit only works once a message loop is running, so a failure before
        /// Application.Run ends the process with exit code 1.
        /// </summary>
        private static void Exit(){
            if( Application.MessageLoop ){
                Application.Exit();
            }else{
                Environment.Exit(1);
            }
        }
    
    }
}
