/*
 * Both values come from the only constructor, so the "14" and description defaults are always
 * overwritten.
 */
using SolsaTo;
using System;

namespace iElecGeometryGenerator
{
    public class MmxLTMPage
    {
        public string Version { get; set; } = "14";
        public string Description { get; set; } = "iEEG FFT Coarse";
        public MmxLTMPage(string vsn, string mmxDescr)
        {
            this.Version = vsn;
            this.Description = mmxDescr;
        }
    }
}
