/*
 * Checks that values are read from the current user's settings key, that a missing value gives the
 * caller's default, and that the browser input reads the archive job limit each time it is built.
 */
using Microsoft.Win32;
using TorleVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TorleVelTests
    {
        const string SettingsKey = @"Software\Lanrelor\Insight\Settings";

        [Fact]
        public void RegistryValueIsReadAndMissingValueGivesDefault()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                key.SetValue("_MaximumArchiveJobs", 7, RegistryValueKind.DWord);
            try
            {
                Assert.Equal(7, (int)LanrelorRegistry.GetValue(LanrelorRegistry.ValNames.MaximumArchiveJobs, 0));
                Assert.Equal(7, new EegStudyBrowserInput().MaxArchiveJobs);
                Assert.Equal("dflt", LanrelorRegistry.GetValue(LanrelorRegistry.ValNames.PsCliExePath, "dflt"));
            }
            finally
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
                    key.DeleteValue("_MaximumArchiveJobs");
            }
            Assert.Equal(0, new EegStudyBrowserInput().MaxArchiveJobs);
        }
    }
}
