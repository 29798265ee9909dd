// Stand-in for System.Management (WMI), which Mono does not implement: the searcher answers the
// WMI classes and properties the parts ask for from this machine's own data (/etc/os-release,
// /proc/cpuinfo, /proc/meminfo, /sys/class/dmi/id, /sys/block, /sys/class/drm), and Win32_Service's
// Change method records the account in the service's file (see ServiceController.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher()
        {
        }

        public ManagementObjectSearcher(string queryString)
        {
            Query = new ObjectQuery(queryString);
        }

        public ObjectQuery Query { get; set; }

        /// <summary>
        /// Runs "SELECT * | p1,p2 FROM class"; the objects hold only the selected properties.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            // Only the words between SELECT and FROM and the one after FROM are read. A WHERE
            // clause is ignored and every instance is returned, unlike WMI, which filters by it.
            string[] words = Query.QueryString.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            string[] selected = string.Join("", words, 1, from - 1).Split(',');
            var result = new ManagementObjectCollection();
            foreach (var instance in MachineData.Instances(words[from + 1]))
            {
                result.Add(new ManagementObject(selected[0] == "*" ? instance
                    : instance.Where(p => selected.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).ToDictionary(p => p.Key, p => p.Value)));
            }
            return result;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class ManagementObject : IDisposable
    {
        readonly Dictionary<string, object> properties;
        readonly string serviceName;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// An object path such as Win32_Service.Name='PSLocatorService'.
        /// </summary>
        public ManagementObject(string path)
        {
            // Only Win32_Service paths are accepted, and the object holds nothing but Name.
            // System.Management binds any valid path and exposes all of the class's properties.
            if (!path.StartsWith("Win32_Service.Name=", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid object path " + path);
            serviceName = path.Substring(path.IndexOf('=') + 1).Trim('\'', '"');
            properties = new Dictionary<string, object> { { "Name", serviceName } };
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                // A missing property throws ArgumentException here, whereas System.Management
                // throws ManagementException.
                if (!properties.TryGetValue(propertyName, out value))
                    throw new ArgumentException("Not found: " + propertyName);
                return value;
            }
        }

        public IEnumerable<PropertyData> Properties
        {
            get { return properties.Select(p => new PropertyData(p.Key, p.Value)).ToList(); }
        }

        /// <summary>
        /// Win32_Service.Change: arguments 7 and 8 are the start name and password; null leaves the
        /// account as it is. Returns 0 on success, as WMI does.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            // Only Change on an object built from a Win32_Service path works; other methods throw
            // ArgumentException, where WMI would run them.
            if (serviceName == null || methodName != "Change")
                throw new ArgumentException("Invalid method " + methodName);
            // Only the start name is recorded; the password in args[7] is ignored, whereas
            // Win32_Service.Change sets it too.
            if (args[6] != null)
                ServiceController.Write(serviceName, "StartName", args[6].ToString());
            else
                ServiceController.Read(serviceName);
            return 0u;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The instances of each WMI class, read from this machine.
    /// </summary>
    static class MachineData
    {
        public static IEnumerable<Dictionary<string, object>> Instances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_operatingsystem":
                    return new[] { new Dictionary<string, object> {
                        { "Caption", OsRelease("PRETTY_NAME") },
                        { "CSDVersion", null },
                        { "OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit" },
                        { "OSLanguage", (uint)CultureInfo.InstalledUICulture.LCID },
                        { "CodeSet", Encoding.Default.CodePage.ToString() },
                        { "Locale", CultureInfo.CurrentCulture.LCID.ToString("X4") } } };
                case "win32_computersystem":
                    return new[] { new Dictionary<string, object> {
                        { "NumberOfProcessors", (uint)Packages().Count() },
                        { "TotalPhysicalMemory", MemTotal() } } };
                case "win32_processor":
                    return Packages().Select(p => new Dictionary<string, object> {
                        { "Name", p.First().ContainsKey("model name") ? p.First()["model name"] : null },
                        { "NumberOfCores", p.First().ContainsKey("cpu cores") ? uint.Parse(p.First()["cpu cores"]) : (uint)p.Count() } });
                case "win32_physicalmemory":
                    // This gives one instance with the total from /proc/meminfo; WMI gives one
                    // instance per installed memory module.
                    return new[] { new Dictionary<string, object> { { "Capacity", MemTotal() } } };
                case "win32_bios":
                    return new[] { new Dictionary<string, object> {
                        { "SerialNumber", ReadSys("/sys/class/dmi/id/product_serial") },
                        { "Version", ReadSys("/sys/class/dmi/id/bios_version") } } };
                case "win32_computersystemproduct":
                    return new[] { new Dictionary<string, object> { { "UUID", ReadSys("/sys/class/dmi/id/product_uuid") } } };
                case "win32_diskdrive":
                    return Directory.GetDirectories("/sys/block").Where(d => Directory.Exists(Path.Combine(d, "device")))
                        .Select(d => new Dictionary<string, object> {
                            { "SerialNumber", ReadSys(Path.Combine(d, "serial")) ?? ReadSys(Path.Combine(d, "device", "serial")) } });
                case "win32_displayconfiguration":
                    return (Directory.Exists("/sys/class/drm") ? Directory.GetDirectories("/sys/class/drm", "card*") : new string[0])
                        .Where(d => !Path.GetFileName(d).Contains("-") && Directory.Exists(Path.Combine(d, "device")))
                        .Select(d => new Dictionary<string, object> { { "Description", DisplayAdapter(Path.Combine(d, "device")) } });
                default:
                    // An unknown class throws ArgumentException here; System.Management throws
                    // ManagementException for an invalid class.
                    throw new ArgumentException("Invalid class " + className);
            }
        }

        static string ReadSys(string path)
        {
            try { return File.ReadAllText(path).Trim(); }
            catch (Exception) { return null; }
        }

        static string OsRelease(string name)
        {
            string line = File.ReadAllLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(name + "="));
            return line?.Substring(name.Length + 1).Trim('"');
        }

        static ulong MemTotal()
        {
            string line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            return ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
        }

        /// <summary>
        /// The logical processors of /proc/cpuinfo grouped by physical package.
        /// </summary>
        static IEnumerable<IGrouping<string, Dictionary<string, string>>> Packages()
        {
            return File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(block => block.Split('\n').Where(l => l.Contains(':'))
                    .GroupBy(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim())
                    .ToDictionary(g => g.Key, g => g.First()))
                .Where(p => p.ContainsKey("processor"))
                .GroupBy(p => p.ContainsKey("physical id") ? p["physical id"] : "0");
        }

        /// <summary>
        /// The adapter's vendor, from its PCI vendor id, and its kernel driver.
        /// </summary>
        static string DisplayAdapter(string device)
        {
            var vendors = new Dictionary<string, string> { { "0x10de", "NVIDIA" }, { "0x8086", "Intel" }, { "0x1002", "AMD" } };
            string vendor = ReadSys(Path.Combine(device, "vendor")) ?? "";
            string driver = (ReadSys(Path.Combine(device, "uevent")) ?? "").Split('\n').FirstOrDefault(l => l.StartsWith("DRIVER="))?.Substring(7);
            return ((vendors.ContainsKey(vendor) ? vendors[vendor] : vendor) + " " + driver).Trim();
        }
    }
}
