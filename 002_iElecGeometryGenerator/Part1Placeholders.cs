// Part 1 only (issue 9): the members of the two windows that MntgLib.SetImplantElecGroupsFromRcvdXml names,
// so that it builds while the windows are left out. Part 2 (issue 10) deletes this file when it brings in
// src/ChanGeometryGui*.cs and writes ProgressBarForm.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace iElecGeometryGenerator
{
    public partial class ChanGeometryGui : Form
    {
        public static bool _deleteNumericInitialChannels = true;
        public SolsaTo.ImplantInfo _implant;
        public List<string> _nonIEegChanNames = new List<string>();
        public Dictionary<string, List<int>> _chanDict = null;

        public void ExtractChanNamesFromXml() => throw new NotImplementedException();
    }

    static class ProgressBarForm
    {
        public static bool ProgressBarFormWrapper(Action work, string title, string units, Form parent) => throw new NotImplementedException();
    }
}
