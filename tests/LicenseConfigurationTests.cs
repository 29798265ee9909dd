/*
 * Tests how Configuration reads its XML file from the support folder. Values in the file replace
 * the defaults, reading stops at the first value that cannot be parsed, and a missing or
 * unparsable file keeps every default and sets ErrorMessage. Each test writes the file and then
 * builds a Configuration, which reads it when constructed.
 */
using System.IO;
using PSLicenseServerClient.Config;
using Xunit;

namespace Tests
{
    public class LicenseConfigurationTests
    {
        readonly string configPath;

        /// <summary>
        /// xUnit creates a new instance for each test, so the file is deleted before every test.
        /// File.Delete does nothing when the file is absent.
        /// </summary>
        public LicenseConfigurationTests()
        {
            configPath = Path.Combine(JalveTia.PsCommonSettings.SupportFileDir, "LanrelorLicenseConfig.xml");
            File.Delete(configPath);
        }

        [Fact]
        public void FileValuesReplaceDefaults()
        {
            File.WriteAllText(configPath, "<Config version=\"1\"><LicenseServer><PeriodicRequest><Enabled>false</Enabled>" +
                "<MinutesBetween>30</MinutesBetween><RetryMaximumNumber>2</RetryMaximumNumber></PeriodicRequest>" +
                "<UnitTest><MacAddress>00:11:22:33:44:55</MacAddress></UnitTest></LicenseServer></Config>");
            var config = new Configuration();
            Assert.Null(config.ErrorMessage);
            Assert.Equal(configPath, config.ConfigFilePath);
            Assert.False(config.PeriodicLicenseRequest.IsEnabled);
            Assert.Equal(30, config.PeriodicLicenseRequest.SpanBetween.TotalMinutes);
            Assert.Equal(2, config.PeriodicLicenseRequest.RetryMaximumNumber);
            // SubsequentIntervalSeconds is absent from the file and keeps its default of 60.
            Assert.Equal(60, config.PeriodicLicenseRequest.SubsequentIntervalSeconds);
            Assert.Equal("00:11:22:33:44:55", config.UnitTest.MacAddress);
            // A path the file lacks returns the given fallback.
            Assert.Equal("x", config.TryReturnString("LicenseServer/Url", "x"));
        }

        [Fact]
        public void UnparsableValueStopsReadingAtThatValue()
        {
            File.WriteAllText(configPath, "<Config version=\"1\"><LicenseServer><PeriodicRequest><MinutesBetween>30</MinutesBetween>" +
                "<InitialIntervalSeconds>soon</InitialIntervalSeconds><SubsequentIntervalSeconds>5</SubsequentIntervalSeconds>" +
                "</PeriodicRequest></LicenseServer></Config>");
            var config = new Configuration();
            // MinutesBetween comes before the bad value and is applied. SubsequentIntervalSeconds
            // comes after it and stays 60, although the file sets 5.
            Assert.Equal(30, config.PeriodicLicenseRequest.SpanBetween.TotalMinutes);
            Assert.Equal(30, config.PeriodicLicenseRequest.InitialIntervalSeconds);
            Assert.Equal(60, config.PeriodicLicenseRequest.SubsequentIntervalSeconds);
            Assert.Contains("InitialIntervalSeconds", config.ErrorMessage);
        }

        [Fact]
        public void MissingOrBadFileKeepsDefaultsWithErrorMessage()
        {
            var missing = new Configuration();
            Assert.Contains("missing", missing.ErrorMessage);
            // The default span is 2880 minutes, which is two days.
            Assert.Equal(2880, missing.PeriodicLicenseRequest.SpanBetween.TotalMinutes);

            // A file with no version attribute and an empty LicenseServer is reported as a parse
            // failure, and the defaults stay, such as enabled requests and a null MAC address.
            File.WriteAllText(configPath, "<Config><LicenseServer/></Config>");
            var bad = new Configuration();
            Assert.Contains("Failed to parse", bad.ErrorMessage);
            Assert.True(bad.PeriodicLicenseRequest.IsEnabled);
            Assert.Null(bad.UnitTest.MacAddress);
        }
    }
}
