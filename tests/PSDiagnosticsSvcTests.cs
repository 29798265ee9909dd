/*
 * Tests the diagnostics service in process, against upload and licence servers run from Python
 * scripts on loopback ports. The constructor resets the log, the diagnostics file and the licence
 * config before each test. Each test writes the service config, starts the service through the
 * Service subclass, then polls the log or the upload folder with WaitFor. Every test calls End in
 * a finally block so a failed assertion never leaves the service running. Dispose kills any server
 * process the test started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using PSLicenseServerClient.Proxy;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 007's service with 009's client and 010's licence library stand-in, against the upload and
    /// licence server stand-ins (stubs/*.py) started here on free loopback ports.
    /// </summary>
    public class PSDiagnosticsSvcTests : IDisposable
    {
        /// <summary>
        /// Makes the protected OnStart and OnStop callable so a test can start and stop the service
        /// without a service host; Start passes an empty argument array.
        /// </summary>
        class Service : PSDiagnosticsSvc.PSDiagnosticsSvc
        {
            public void Start() => OnStart(new string[0]);
            public void End() => OnStop();
        }

        static readonly string Support = JalveTia.PsCommonSettings.SupportFileDir;
        static readonly string LogFile = Path.Combine(JalveTia.PsCommonSettings.LogDir, "PSDiagnosticsSvc.log");
        const string LicenseKey = @"SOFTWARE\Lanrelor\License";
        /// <summary>
        /// Read once, when the class is first used, so every test needs the licence key to exist
        /// with both MacAddress and RegistrationNumber values.
        /// </summary>
        static readonly string Mac = (string)Registry.LocalMachine.OpenSubKey(LicenseKey).GetValue("MacAddress");
        static readonly string Number = (string)Registry.LocalMachine.OpenSubKey(LicenseKey).GetValue("RegistrationNumber");
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so files uploaded by an
        /// earlier test can never satisfy a later WaitFor.
        /// </summary>
        readonly string uploads = Path.Combine(Path.GetTempPath(), "psdiag-uploads-" + Guid.NewGuid().ToString("N"));
        readonly string diagFile = Path.Combine(Support, "diag.txt");
        Process upload, license;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with no log file, with
        /// diag.txt holding a fresh GUID (an old upload can't equal it), and with a licence config
        /// aimed at port 1 with periodic requests off.
        /// </summary>
        public PSDiagnosticsSvcTests()
        {
            File.Delete(LogFile);
            File.WriteAllText(diagFile, "line 1\nline 2 " + Guid.NewGuid() + "\n");
            WriteLicenseConfig("http://127.0.0.1:1/", false);
        }

        public void Dispose()
        {
            // Only servers this test started are non-null; WaitForExit makes sure the port is
            // released before the next test runs.
            foreach (var p in new[] { upload, license })
                if (p != null) { p.Kill(); p.WaitForExit(); }
        }

        /// <summary>
        /// Climbs from the test binary folder through its parents until one of them holds a stubs
        /// folder. It then runs the script named by args[0] with python3, passing the remaining
        /// arguments joined by spaces.
        /// </summary>
        static Process StandIn(out string url, params string[] args)
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
                stubs = Path.GetDirectoryName(stubs);
            var p = Process.Start(new ProcessStartInfo("python3", Path.Combine(stubs, "stubs", args[0]) + " " + string.Join(" ", args, 1, args.Length - 1))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // The script's first line of output is its URL; ReadLine blocks until the script has
            // printed it.
            url = p.StandardOutput.ReadLine();
            return p;
        }

        /// <summary>
        /// Asks the OS for a free loopback port by binding port 0 and then releases it. Nothing
        /// listens there afterwards, so connections to it fail.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void WriteLicenseConfig(string url, bool enabled)
        {
            File.WriteAllText(Path.Combine(Support, "LanrelorLicenseConfig.xml"), $"<Config version=\"1\"><LicenseServer><Url>{url}</Url>" +
                $"<PeriodicRequest><Enabled>{enabled}</Enabled><InitialIntervalSeconds>1</InitialIntervalSeconds></PeriodicRequest></LicenseServer></Config>");
        }

        static void WriteConfig(string url, int enable)
        {
            // The doubled braces write the literal placeholders {MACADDR}/{LOGNAME} into the URL.
            // Uploaded expects the server to store the file under the upper-cased MAC with the
            // name diag.
            File.WriteAllText(Path.Combine(Support, "PSDiagnosticsSvcConfig.xml"), $"<LanrelorXML><UploadURL>{url}{{MACADDR}}/{{LOGNAME}}</UploadURL>" +
                $"<UploadFile>diag.txt</UploadFile><RetryIntervalMin>1</RetryIntervalMin><EnableUpload>{enable}</EnableUpload></LanrelorXML>");
        }

        /// <summary>
        /// Checks every 200 ms until the deadline and then once more, so a condition that becomes
        /// true during the last sleep still counts. With 10 seconds that is about 50 checks.
        /// </summary>
        static bool WaitFor(Func<bool> done, int seconds)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
                if (done()) return true;
            return done();
        }

        static string Log() => File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";

        string Uploaded => Path.Combine(uploads, Mac.ToUpper(), "diag");

        [Fact]
        public void UploadReachesServerUngzippedAndServiceLogsStartAndStop()
        {
            // Port "0" lets the server pick its own port; the URL it prints carries the port it
            // chose.
            upload = StandIn(out string url, "upload_server.py", "0", uploads);
            WriteConfig(url, 1);
            var svc = new Service();
            svc.Start();
            try { Assert.True(WaitFor(() => File.Exists(Uploaded) && Log().Contains("End Uploading"), 10)); }
            finally { svc.End(); }
            // Equal text shows the server stored exactly what diag.txt holds, so the upload did
            // not arrive compressed.
            Assert.Equal(File.ReadAllText(diagFile), File.ReadAllText(Uploaded));
            Assert.Contains("Starting Service ...", Log());
            Assert.Contains("Stopped.", Log());
        }

        [Fact]
        public void FailedUploadIsRetried()
        {
            // Nothing listens on this port yet, so the service's first upload fails.
            string url = $"http://127.0.0.1:{FreePort()}/";
            WriteConfig(url, 1);
            var svc = new Service();
            svc.Start();
            try
            {
                Assert.True(WaitFor(() => Log().Contains("Upload fail"), 10));
                // The server is started on the same port the config already names, so the retry
                // can reach it with no config change.
                upload = StandIn(out url, "upload_server.py", new Uri(url).Port.ToString(), uploads);
                // RetryIntervalMin 1: the retry comes 60 to 80 seconds after the failure.
                Assert.True(WaitFor(() => File.Exists(Uploaded), 90));
            }
            finally { svc.End(); }
            Assert.Contains("Retry upload ...", Log());
        }

        [Fact]
        public void ConfigChangeEnablesUploadWithoutRestart()
        {
            upload = StandIn(out string url, "upload_server.py", "0", uploads);
            WriteConfig(url, 0);
            var svc = new Service();
            svc.Start();
            try
            {
                // Two seconds with EnableUpload 0 must produce no upload before the config is
                // switched on.
                Thread.Sleep(2000);
                Assert.DoesNotContain("Start Uploading", Log());
                // Rewriting the file while the service runs is what triggers the reload; the
                // service is not restarted.
                WriteConfig(url, 1);
                Assert.True(WaitFor(() => File.Exists(Uploaded), 20));
            }
            finally { svc.End(); }
            Assert.Contains("OnConfigChange() is reloading configuration", Log());
        }

        [Fact]
        public void NoRegisteredMacMeansNoUploadAndNoLicenceRequest()
        {
            upload = StandIn(out string url, "upload_server.py", "0", uploads);
            WriteConfig(url, 1);
            WriteLicenseConfig(url, true);
            var svc = new Service();
            using (var key = Registry.LocalMachine.OpenSubKey(LicenseKey, true))
                try
                {
                    // Removes only the MAC value; the finally block writes back the value cached
                    // in Mac even when Start throws.
                    key.DeleteValue("MacAddress");
                    svc.Start();
                    Thread.Sleep(2500);
                    svc.End();
                }
                finally { key.SetValue("MacAddress", Mac); }
            Assert.Contains("No registered MAC address found.  Checking again in 1440 minutes", Log());
            Assert.DoesNotContain("Start Uploading", Log());
            Assert.DoesNotContain("Fetching license", Log());
            // The tests never create uploads themselves, so if the folder is missing, no file
            // reached the server.
            Assert.False(Directory.Exists(uploads));
        }

        [Fact]
        public void LicenceRequestIsRefusedMessageWrittenNoKeyAndRetryScheduled()
        {
            license = StandIn(out string url, "license_server.py", "0");
            WriteLicenseConfig(url, true);
            // EnableUpload 0 keeps the upload path quiet, so only the licence request shows in the
            // log.
            WriteConfig(url, 0);
            string messageFile = Path.Combine(Support, "LicenseMessage.txt");
            File.Delete(messageFile);
            var svc = new Service();
            svc.Start();
            // Retry #1 is logged only after the refused request has been handled, so everything
            // asserted below is already in the log.
            try { Assert.True(WaitFor(() => Log().Contains("Retry #1 in"), 15)); }
            finally { svc.End(); }
            string log = Log();
            Assert.Contains("(licenser) URL: " + url, log);
            Assert.Contains($"<RegistrationNumber>{Number}</RegistrationNumber>", log);
            Assert.Contains("<OSArchitecture>", log);
            string message = $"No licence is available for registration number {Number}.";
            Assert.Contains($"Received message: \"{message}\"", log);
            // The message file holds exactly the server's text, with no quotes or newline added.
            Assert.Equal(message, File.ReadAllText(messageFile));
            Assert.DoesNotContain("Wrote license key", log);
        }

        [Fact]
        public void UnreachableServerGivesFalseWithoutMessage()
        {
            // An unreachable server must give false and leave both the message and the licence
            // empty, not null.
            WriteLicenseConfig($"http://127.0.0.1:{FreePort()}/", true);
            var client = new LicenseServerClient();
            Assert.False(client.PerformLicenseRequest("<LicenseRegistration/>"));
            Assert.Equal("", client.GetMessage());
            Assert.Equal("", client.GetLicenseAsString());
        }
    }
}
