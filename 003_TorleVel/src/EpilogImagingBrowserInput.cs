/*
 * Input for the imaging browser: an XML path, a list of MRI paths and a temporary directory.
 */
using System.Collections.Generic;

namespace TorleVel
{
    public class EpilogImagingBrowserInput : InputBase
    {
        public string XmlPath { get; set; }
        public List<string> MriPath { get; set; }
        public string TempPath { get; set; }
    }
}
