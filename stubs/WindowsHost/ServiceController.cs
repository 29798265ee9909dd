// Stand-in for System.ServiceProcess.ServiceController of Windows' service control manager, which
// Mono does not implement. The installed services of this machine are the files of one folder,
// <MONO_REGISTRY_PATH>/Services (the registry folder every process of the install shares; the
// installer stand-in stubs/install.sh lists the product's services there). Each file is named after
// its service and holds lines "Status=<ServiceControllerStatus>" and "StartName=<account>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        internal static string ServicesDir
        {
            get
            {
                string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") ?? "/etc/mono/registry";
                return Path.Combine(registry, "Services");
            }
        }

        ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        /// <summary>
        /// Read once and kept until Refresh, as the framework caches it.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null)
                    status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), Read(ServiceName)["Status"]);
                return status.Value;
            }
        }

        public SafeHandle ServiceHandle
        {
            get
            {
                Read(ServiceName);
                return new SafeWaitHandle(new IntPtr(1), false);
            }
        }

        public static ServiceController[] GetServices()
        {
            if (!Directory.Exists(ServicesDir))
                return new ServiceController[0];
            return Directory.GetFiles(ServicesDir).Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }

        public void Start()
        {
            if (Status == ServiceControllerStatus.Running)
                throw new InvalidOperationException(string.Format("Cannot start service {0} on computer '.'.", ServiceName));
            Write(ServiceName, "Status", ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            if (Status == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException(string.Format("Cannot stop {0} service on computer '.'.", ServiceName));
            Write(ServiceName, "Status", ServiceControllerStatus.Stopped.ToString());
        }

        public void Refresh()
        {
            status = null;
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            for (Refresh(); Status != desiredStatus; Refresh())
            {
                if (DateTime.UtcNow >= end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// The lines of a service's file as names and values; a service without a file is not installed.
        /// </summary>
        internal static Dictionary<string, string> Read(string name)
        {
            return File.ReadAllLines(FileOf(name)).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        /// <summary>
        /// Service names are case-insensitive, as on Windows.
        /// </summary>
        static string FileOf(string name)
        {
            string path = Directory.Exists(ServicesDir) ? Directory.GetFiles(ServicesDir)
                .FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            if (path == null)
                throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", name));
            return path;
        }

        internal static void Write(string name, string valueName, string value)
        {
            var values = Read(name);
            values[valueName] = value;
            File.WriteAllLines(FileOf(name), values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }
}
