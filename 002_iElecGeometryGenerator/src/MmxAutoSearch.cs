/*
 * Settings holder for an automatic search: an active flag, start time, duration and step as
 * integers, and three thresholds as doubles that all default to 1.
 */
using System.Windows.Forms;

using SolsaTo;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxAutoSearch
    {
        public int Active { get; set; } = 1;
        public int StartTime { get; set; } = 60;
        public int Duration { get; set; } = 30;
        public int Step { get; set; } = 1;
        public double AverageEQThreshold { get; set; } = 1;
        public double SzProbThreshold { get; set; } = 1;
        public double ChewingThreshold { get; set; } = 1;
    }
#pragma warning restore CS1591
}
