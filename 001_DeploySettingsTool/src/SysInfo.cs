/*
 * Writes a short hardware and OS summary to the deploy log, using WMI queries. One
 * ManagementObjectSearcher is reused for three queries, each run by changing its Query before
 * calling Get. Any exception ends the summary early and is logged as Info, not as an error.
 */
using System;
using System.Management;
using JalveTia;

namespace DeploySettingsTool
{
    public class SysInfo
    {
        IDeployLog log;

        public SysInfo(IDeployLog log)
        {
            this.log = log;
        }

        public void QuickInfo()
        {
           try
            {
            // Display OS        
            using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher())
            {
            oSearcher.Query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");

            using (ManagementObjectCollection oOSCollection = oSearcher.Get())
            foreach(ManagementObject mo in oOSCollection)
            {
                log.Info("{0}, {1}",mo["Caption"],mo["CSDVersion"]);
                log.Info("OSLanguage={0}, CodeSet={1}, Locale={2}",mo["OSLanguage"],mo["CodeSet"],mo ["Locale"]);
                log.Info("OSArchitecture: {0}", mo["OSArchitecture"]);

            }

            // Display RAM and CPU
            string sNumProcessors = "";
            oSearcher.Query = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
            ManagementObjectCollection oReturnCollection = oSearcher.Get (); 
            using (oReturnCollection)
            foreach (ManagementObject oReturn in oReturnCollection)
            {
                // Parsed as UInt64 because installed memory in bytes can exceed the Int32 range;
                // for example, 17179869184 bytes / 1024³ logs 16.00 Gb.
                UInt64 iTotalMemory = UInt64.Parse(oReturn["TotalPhysicalMemory"].ToString()); 
                log.Info("PhysicalMemorySize={0:0.00} Gb",  iTotalMemory / 1024.0 / 1024.0 / 1024.0 ); 
                // If several rows were returned, the value from the last one is kept.
                sNumProcessors = oReturn["NumberOfProcessors"].ToString();
            }

            // Cores is different than Processors
            oSearcher.Query = new ObjectQuery("SELECT * FROM Win32_Processor");
            int iNumCores = 0; 
            oReturnCollection = oSearcher.Get (); 
            using (oReturnCollection)
            foreach (ManagementObject oReturn in oReturnCollection)
            {
                    // Cores are summed over every processor instance, so two sockets of 8 cores
                    // each log 16.
                    iNumCores += Int32.Parse(oReturn["NumberOfCores"].ToString()); 
            }

            log.Info("NumberOfProcessors={0}, NumberOfCores={1}",sNumProcessors, iNumCores);
            }
            }
            catch (System.Exception e)
            {
                log.Info("Error getting info: {0}", e.Message);
            }


        }

    }
}
