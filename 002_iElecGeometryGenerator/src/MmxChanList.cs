/*
 * Pairs a named channel list with its hardware group name and its Chan entries, plus two
 * TrendType-keyed dictionaries holding one string each. The constructor stores the given list
 * reference, replacing the empty default, so a null argument leaves Chans null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using SolsaTo;

using static iElecGeometryGenerator.MmxGenLib;

namespace iElecGeometryGenerator
{
#pragma warning disable CS1591
    public class MmxChanList
    {
        public string ChanListName { get; set; }
        public string CorrespondingHardwareGroup { get; set; }
        public List<Chan> Chans { get; set; } = new List<Chan>();
        public Dictionary<TrendType, string> InstrumentIdDict = new Dictionary<TrendType, string>();
        public Dictionary<TrendType, string> InstrumentNameDict = new Dictionary<TrendType, string>();

        public MmxChanList(string myChanListName, string myCorrespondingHardwareGroup, List<Chan> myChans)
        {
            ChanListName = myChanListName;
            CorrespondingHardwareGroup = myCorrespondingHardwareGroup;
            Chans = myChans;
        }
    }
#pragma warning restore CS1591
}
