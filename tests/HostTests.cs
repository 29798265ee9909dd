/*
 * Checks the host jobs against the machine the tests run on: starting and stopping services by
 * name, reading system information from the operating system, detecting and fixing OEM packages
 * through registry keys and files that the tests create, the support folder and log location, and
 * thread-safe set-up of the log. Tests that change the registry, a service or the log singleton
 * put them back in finally blocks, because later tests in the run read the same installed state.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JalveTia;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 012's jobs on the Windows host stand-ins, on the install that the test command made with
    /// stubs/install.sh.
    /// </summary>
    public class HostTests
    {
        [Fact]
        public void ServicesStopAndStartAndUnknownServiceFails()
        {
            // The service must be running when the test starts, as the install leaves it, and the
            // test ends with it running again so other tests find it that way.
            Assert.True(PsOEMAction.ServiceActive("PSLocatorService"));
            Assert.True(PsOEMAction.StopService("PSLocatorService", out bool wasRunning));
            Assert.False(PsOEMAction.ServiceActive("pslocatorservice"));
            Assert.True(PsOEMAction.StartService("PSLocatorService"));
            Assert.True(PsOEMAction.ServiceActive("PSLocatorService"));

            // Every call on an unknown service returns false instead of throwing, and the silent
            // stop reports the failure through its message, which names the service.
            Assert.False(PsOEMAction.StopServiceRetry("NoSuchService", null, false));
            Assert.False(PsOEMAction.StopServiceSilent("NoSuchService", out string message));
            Assert.Contains("NoSuchService", message);
            Assert.False(PsOEMAction.StartService("NoSuchService"));
            Assert.False(PsOEMAction.ServiceActive("NoSuchService"));
        }

        [Fact]
        public void SystemInformationComesFromThisMachine()
        {
            // Values are compared with /etc/os-release and /proc/cpuinfo, so the instance must
            // read this machine rather than return fixed text.
            var info = PsSysInfoInst.NewInitializedInstance();
            Assert.Null(info.Error);
            Assert.Contains(info.OSVersion, File.ReadAllText("/etc/os-release"));
            Assert.Equal(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit", info.OSArchitecture);
            Assert.Contains(info.Processor, File.ReadAllText("/proc/cpuinfo"));
            // The core count is text; it must parse as a whole number from 1 up to the logical
            // processor count.
            Assert.InRange(int.Parse(info.NumberOfCores), 1, Environment.ProcessorCount);
            // RAM is text with two decimals and a Gb suffix, so "0.00Gb" would mean the memory
            // size was not read.
            Assert.NotEqual("0.00Gb", info.RAM);
            Assert.Equal(Environment.MachineName, info.CurrentComputerName);
        }

        [Fact]
        public void NihonKohdenIsDetectedWithTypeFromItsIniFile()
        {
            // Nothing is detected before the keys below exist, so Single() sees only the package
            // created here.
            Assert.Empty(PsOEMInfo.DetectAllOEMs());
            string ini = Path.GetTempFileName();
            // Only the Title under [Common] counts. The spaces around key, equals sign and value
            // are dropped, and so are the quotes, giving "Acquisition(EEG-1200A)". The Title under
            // [Other] is ignored.
            File.WriteAllText(ini, "[Other]\nTitle=x\n[Common]\n Title = \"EEG-1200A\" \n");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NFX\EEG-1100\Common"))
            {
                // The test expects version "12" and revision "3" to appear as 2.3 after the model
                // name in oem.Version.
                key.SetValue("EEG_VERSION", "12");
                key.SetValue("EEG_REVISION", "3");
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NFX\EegExMgr"))
                key.SetValue("IniFilePath", ini);
            try
            {
                var oem = PsOEMInfo.DetectAllOEMs().Single();
                Assert.Equal(PsOEMInfo.OEMPackage.NihonKohden, oem.Package);
                Assert.Equal("EEG-1200 2.3", oem.Version);
                Assert.Equal("Acquisition(EEG-1200A)", oem.Type);
            }
            finally
            {
                // Deleting the whole tree removes both keys, so detection finds nothing in later
                // tests.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\NFX");
                File.Delete(ini);
            }
        }

        [Fact]
        public void NihonKohdenSettingsFileGetsTheToolbarSettings()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The settings file sits in an MMFrame folder beside the path named by IniFilePath.
            // The ini file is never written, so the fix needs only its directory.
            string settings = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "MMFrame")).FullName, "MMFrame.setting");
            File.WriteAllText(settings, "<MMFrameSettings><setting Other=\"1\"/></MMFrameSettings>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\NFX\EegExMgr"))
                key.SetValue("IniFilePath", Path.Combine(dir, "E12CFG.ini"));
            try
            {
                Assert.True(PsOEMAction.FixNihonKohden());
                // The existing Other attribute must survive, with the two toolbar attributes added
                // to the same element.
                var setting = System.Xml.Linq.XElement.Load(settings).Element("setting");
                Assert.Equal("1", (string)setting.Attribute("Other"));
                Assert.Equal("true", (string)setting.Attribute("MinimizeToolbar"));
                Assert.Equal("Medium", (string)setting.Attribute("MMToolbarIconSize"));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\NFX");
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SettingsAndLogUseTheInstalledSupportFolder()
        {
            // The support folder is derived from the registry file location: its parent folder,
            // then ProgramData and Lanrelor.
            string support = Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")), "ProgramData", "Lanrelor");
            Assert.Equal(support, PsCommonSettings.SupportFileDir);
            Assert.Equal(Path.Combine(support, "Log"), PsCommonSettings.LogDir);
            Assert.Equal(Path.Combine(support, "PSDatabase.psdb8"), PsCommonSettings.DBPath);

            PSLog.Core.Error("host test entry");
            Assert.Contains("host test entry", File.ReadAllText(Path.Combine(support, "Log", "Lanrelor.log")));
        }

        [Fact]
        public void XltekServiceRunsAgainWhenItsSetupFails()
        {
            // The service is started first, so the test can show it still runs after the fix
            // fails.
            Assert.True(PsOEMAction.StartService("XLAnalyzerSrv"));
            try
            {
                // A random path that does not exist makes the fix fail. The service must be
                // running again afterwards.
                Assert.False(PsOEMAction.FixXltek(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
                Assert.True(PsOEMAction.ServiceActive("XLAnalyzerSrv"));
            }
            finally
            {
                // The stop is in finally so the service is not left running when an assertion
                // fails.
                PsOEMAction.StopServiceRetry("XLAnalyzerSrv", null, false);
            }
        }

        [Fact]
        public void CommonSettingsWithoutTheirKeyReadDefaultsAndTheSetterCreatesIt()
        {
            // A 64-bit process (8-byte pointers) looks for the settings under Wow6432Node, and a
            // 32-bit one under the plain path.
            string path = IntPtr.Size == 8 ? @"SOFTWARE\Wow6432Node\Lanrelor\Common\Settings" : @"SOFTWARE\Lanrelor\Common\Settings";
            // The installed path is read before the key is deleted, so it can be written back.
            string support = PsCommonSettings.CurrentSupportFilePath;
            Registry.LocalMachine.DeleteSubKeyTree(path);
            try
            {
                Assert.Equal(PsCommonSettings.DefaultSupportFileDir, PsCommonSettings.SupportFileDir);
                Assert.Null(PsCommonSettings.CurrentSupportFileDir);
                Assert.Equal(-1, PsCommonSettings.CurrentShareType);
                // The setter must create the deleted key, since SupportFileDir then reads the
                // value back from it.
                PsCommonSettings.CurrentSupportFilePath = support;
                Assert.Equal(support, PsCommonSettings.SupportFileDir);
            }
            finally
            {
                // Writing the value back in finally restores the install even if an assertion
                // fails.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
                    key.SetValue("SupportFilePath", support);
            }
        }

        [Fact]
        public void AnotherThreadSeesTheLogOnlyOnceItIsSetUp()
        {
            // The singleton field is reached by reflection so the test can clear it and make PSLog
            // set itself up again.
            FieldInfo field = typeof(PSLog).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static);
            object installed = PSLog.Instance;
            Logger root = ((Hierarchy)LogManager.GetRepository()).Root;
            // Appenders present before the loop are kept, and only those added by each new set-up
            // are removed below.
            IAppender[] appenders = root.Appenders.ToArray();
            // Set up again a number of times, as the other thread may come too late to see it half done.
            for (int i = 0; i < 20; i++)
            {
                field.SetValue(null, null);
                ILog seen = null;
                var waiting = new ManualResetEventSlim();
                // The reader spins until the field is non-null and then reads Core. seen ends
                // non-null only if the instance is stored after its set-up is complete, not midway
                // through it.
                var reader = new Thread(() => { waiting.Set(); while (field.GetValue(null) == null) { } seen = PSLog.Core; }) { IsBackground = true };
                try
                {
                    reader.Start();
                    // Waiting here makes sure the reader is already spinning when the main thread
                    // starts the set-up.
                    waiting.Wait();
                    Assert.NotNull(PSLog.Core);
                    // The 10-second timeout turns a reader that never finishes into a failure
                    // instead of a blocked run.
                    Assert.True(reader.Join(10000));
                    Assert.NotNull(seen);
                }
                finally
                {
                    // Each set-up adds appenders to the root logger. Removing and closing the new
                    // ones keeps repeated set-ups from piling up appenders that write the same
                    // entries.
                    foreach (IAppender appender in root.Appenders.ToArray().Except(appenders))
                        root.RemoveAppender(appender).Close();
                    field.SetValue(null, installed);
                }
            }
        }
    }
}
