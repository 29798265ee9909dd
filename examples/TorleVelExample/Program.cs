using System;
using TorleVel;

namespace TorleVelExample
{
    /// <summary>
    /// Reads the tool settings kept under HKCU\Software\Lanrelor\Insight\Settings, as a tool would.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("PsCliExePath: " + LanrelorRegistry.GetValue(LanrelorRegistry.ValNames.PsCliExePath, "(not set)"));
            var input = new EegStudyBrowserInput();
            Console.WriteLine("MaxArchiveJobs: " + input.MaxArchiveJobs);
            Console.WriteLine("EegBrowserTemporaryDirectory: " + input.EegBrowserTemporaryDirectory);
        }
    }
}
