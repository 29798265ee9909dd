using System;
using UnblockFilesLib;

namespace UnblockFilesExample
{
    /// <summary>
    /// Prints the zone of the file given through ZoneHelper, removes its zone marker ("unblocks"
    /// it) and prints the zone again.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: UnblockFilesExample.exe <file>");
                return 1;
            }
            Console.WriteLine("Zone: {0}", ZoneHelper.GetZone(args[0]));
            ZoneHelper.Remove(args[0]);
            Console.WriteLine("Zone after removing: {0}", ZoneHelper.GetZone(args[0]));
            return 0;
        }
    }
}
