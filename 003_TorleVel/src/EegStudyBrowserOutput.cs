/*
 * Result of EEG study browsing: layout and data file paths, segment names and timing, spike flags,
 * recording metadata and processing state.
 */
using System.Collections.Generic;

namespace TorleVel
{
    /// <summary>
    /// Whether the study was found processed, not processed or only partly processed; the values
    /// are 0, 1 and 2 in declaration order.
    /// </summary>
    public enum EEegProcessingType
    {
        Processed,
        NotProcessed,
        PartiallyProcessed
    }

    public class EegStudyBrowserOutput
    {
        public string LayFilePath { get; set; }
        public string DatFilePath { get; set; }
        public List<string> SegmentsNames { get; set; }
        public string SegmentsRange { get; set; }
        /// <summary>
        /// Version of the tool that processed the study; compare with LanrelorVersionStudyUploaded.
        /// </summary>
        public string LanrelorVersionStudyProcessed { get; set; }

        /// <summary>
        /// SegmentsNames starts as an empty list rather than null, so callers can add names without
        /// checking first.
        /// </summary>
        public EegStudyBrowserOutput() { SegmentsNames = new List<string>(); }

        public EEegProcessingType ProcessingType { get; set; }
        public bool HasManuallyAnnotatedSpikes { get; set; }
        public bool HasUserSelectedSpikes { get; set; }
        public long SegmentsDuration { get; set; }
        public long FileSize { get; set; }
        public string OEMType { get; set; }
        public string RecordedMontageName { get; set; }
        public string ChannelMap { get; set; }
        public bool IsEegFromDb { get; set; }
        public string LanrelorVersionStudyUploaded { get; set; }
        public long ResultProcessingTime { get; set; }

    }
}
