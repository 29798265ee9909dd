/*
 * Outcome of a segmentation inspector run: a status, the path to its result file and an error
 * message.
 */
namespace TorleVel
{
    public enum EEpilogSegInspectorOutputStatus
    {
        Accepted,
        Cancelled,
        Revised,
        Error
    }

    public class EpilogSegInspectorOutput
    {
        public EEpilogSegInspectorOutputStatus Status { get; set; }
        public string ResultFilePath { get; set; }
        public string ErrorMessage { get; set; }
    }
}
