/*
 * Input settings for an EEG study browser run, derived from InputBase; MaxArchiveJobs is read from
 * the registry when the object is constructed, falling back to 0.
 */
namespace TorleVel
{
    using System.IO;

    public class EegStudyBrowserInput : InputBase
    {
        public int MaxArchiveJobs { get; set; } = (int)LanrelorRegistry.GetValue(LanrelorRegistry.ValNames.MaximumArchiveJobs, 0);

        public string XmlPath { get; set; }

        public static string EegBrowserTemporaryDirectoryDefault { get => Path.Combine(Path.GetTempPath(), "LanrelorImagingTemp", "EegStudyBrowser"); }

        /// <summary>
        /// Starts equal to the static default path but can be overridden per instance.
        /// </summary>
        public string EegBrowserTemporaryDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "LanrelorImagingTemp", "EegStudyBrowser");

        public string ESICreatedOn { get; set; }
    }
}
