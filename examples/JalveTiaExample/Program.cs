/*
 * Exits with 1 when another instance already holds the single-instance name, after asking that
 * instance to come forward. Otherwise it reads and prints each system property, then the info
 * object's error text, and returns 0.
 */
using System;
using JalveTia;

namespace JalveTiaExample
{
    /// <summary>
    /// Does what a COM client of JalveTia does: reads this machine's system and OEM information
    /// through JalveTiaViaCOM, and keeps to a single instance with PsSingleInstanceHelper.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            var instance = new PsSingleInstanceHelper("JalveTiaExample");
            if (!instance.IsFirstInstance())
            {
                Console.WriteLine("Another instance is running; asking it to come to the front.");
                instance.BringOtherInstanceToFront();
                // The exit code 1 marks a run that was refused as a second instance; 0 is returned
                // only after a full report.
                return 1;
            }

            IJalveTiaViaCOM info = new JalveTiaViaCOM();
            Console.WriteLine("OS: {0} {1} ({2})", info.OSVersion, info.ServicePack, info.Architecture);
            Console.WriteLine("Processor: {0}, processors {1}, cores {2}", info.Processor, info.NumberOfProcessors, info.NumberOfCores);
            Console.WriteLine("RAM: {0}", info.RAM);
            Console.WriteLine("BIOS: serial {0}, version {1}", info.BiosSerialNumber, info.BiosVersion);
            Console.WriteLine("Product UUID: {0}, disk serials: {1}", info.WinProductUUID, info.Disk0SerialNumber);
            Console.WriteLine("Computer: {0}", info.CurrentComputerName);
            Console.WriteLine("OEM: {0}", info.OEM ?? "(none)");
            // The error line is printed only when Error is non-null, and only after every value
            // has been printed.
            if (info.Error != null)
                Console.WriteLine("Error: {0}", info.Error);
            return 0;
        }
    }
}
