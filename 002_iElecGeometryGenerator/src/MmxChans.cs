/*
 * Named channel group holding Chan entries and two TrendType-keyed dictionaries that, unlike
 * MmxChanList's, map each trend type to a list of strings. The constructor sets only the name; the
 * collections start empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using SolsaTo;

using static iElecGeometryGenerator.MmxGenLib;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxChans
    {
        public string ChanGroupName { get; set; }
        public List<Chan> Chans { get; set; } = new List<Chan>();
        public Dictionary<TrendType, List<string>> InstrumentIdDict = new Dictionary<TrendType, List<string>>();
        public Dictionary<TrendType, List<string>> InstrumentNameDict = new Dictionary<TrendType, List<string>>();

        public MmxChans(string myChanGroupName)
        {
            ChanGroupName = myChanGroupName;
        }
    }
#pragma warning restore CS1591
}
