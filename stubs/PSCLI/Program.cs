// Stands in for PSCLI.exe, the product's command-line tools (not in this repo), for the call that
// 011_PsTestHarness makes:
//     PSCLI /DetectSeizures /SourceFile=<file> /FileType=FileFormat_<type> [/PerceptionThreshold=<x>] [/DurationThreshold=<x>]
// It checks the arguments and the source file and prints what it was asked to do. Exit code 0 on
// success, 1 for wrong arguments, 2 when the source file does not exist.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace PSCLI
{
    static class Program
    {
        static int Main(string[] args)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (!arg.StartsWith("/"))
                    return Fail(1, "Unexpected argument: " + arg);
                values[arg.Substring(1, (eq < 0 ? arg.Length : eq) - 1)] = eq < 0 ? null : arg.Substring(eq + 1);
            }

            if (!values.Remove("DetectSeizures") || !values.TryGetValue("SourceFile", out string file) || file == null
                || !values.TryGetValue("FileType", out string type) || type == null
                || !type.StartsWith("FileFormat_", StringComparison.OrdinalIgnoreCase) || !int.TryParse(type.Substring("FileFormat_".Length), out _))
                return Fail(1, "Usage: PSCLI /DetectSeizures /SourceFile=<file> /FileType=FileFormat_<type> [/PerceptionThreshold=<x>] [/DurationThreshold=<x>]");
            values.Remove("SourceFile");
            values.Remove("FileType");

            string perception = Threshold(values, "PerceptionThreshold", "0.1");
            string duration = Threshold(values, "DurationThreshold", "1.0");
            if (perception == null || duration == null || values.Count > 0)
                return Fail(1, "Unexpected or invalid arguments: " + string.Join(" ", args));

            if (!File.Exists(file))
                return Fail(2, "The source file \"" + file + "\" does not exist.");

            Console.WriteLine("Detecting seizures in \"" + file + "\" (" + type + "), perception threshold " + perception
                + ", duration threshold " + duration + ".");
            return 0;
        }

        /// <summary>
        /// The threshold's value, its default when not given, or null when it is not a number.
        /// </summary>
        static string Threshold(Dictionary<string, string> values, string name, string defaultValue)
        {
            if (!values.TryGetValue(name, out string value))
                return defaultValue;
            values.Remove(name);
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? value : null;
        }

        static int Fail(int code, string message)
        {
            Console.Error.WriteLine(message);
            return code;
        }
    }
}
