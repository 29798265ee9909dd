/*
 * Result of the imaging browser for one MRI: file name, age and date of scan, the pptnCvrg value,
 * file type and defacing flag.
 */
using System;

namespace TorleVel
{
    public enum EMriFileType
    {
        DICOM,
        NiFTI
    };

    public class EpilogImagingBrowserOutput
    {
        public string niiFullFname { get; set; }
        public double ageAtScan { get; set; }
        public double pptnCvrg { get; set; }
        public DateTime mriScanDate { get; set; }
        public EMriFileType FileType { get; set; }
        public bool IsDefaced { get; set; }

    }
}
