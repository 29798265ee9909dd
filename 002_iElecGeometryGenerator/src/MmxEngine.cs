/*
 * Abstract engine base holding a name, flag value, class id, epoch timing and a reference id that
 * starts at -1 until a caller sets one.
 */
using System.Windows.Forms;

using SolsaTo;


namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public abstract class MmxEngine
    {
        public string EngineName { get; set; }
        public int EngineFlags { get; set; } = 65;
        public string ClsId { get; set; }
        public double EpochDuration { get; set; } = 1;
        public double EpochStep { get; set; } = 1;
        public int EpochStepUseDefault { get; set; } = 1;
        public int RefId { get; set; } = -1;
    }
#pragma warning restore CS1591
}
