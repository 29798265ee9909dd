/*
 * Directories handed to the segmentation inspector: imaging root, report folder and MRI folder.
 */
namespace TorleVel
{
    public class EpilogSegInspectorInput : InputBase
    {
        public string ImagingRootDirectory { get; set; }
        public string ReportFolder { get; set; }
        public string MriFolder { get; set; }
    }
}
