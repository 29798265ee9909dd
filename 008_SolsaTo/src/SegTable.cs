using System;
using System.Collections.Generic;

namespace SolsaTo
{
    /// <summary>
    /// The labels of a segmented series' regions; a region's index in SegLabels numbers its files.
    /// </summary>
    [Serializable]
    public class SegTable
    {
        public enum SubSegType { Surface, SmoothSurface }

        public List<string> SegLabels = new List<string>();
    }
}
