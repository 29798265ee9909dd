using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaTo
{
    /// <summary>
    /// One contact of an electrode group: whether it goes into montages and its hemisphere.
    /// </summary>
    public class ElecInfo
    {
        public bool Enabled = true;
        public ElecHemLoc CerebHemi = ElecHemLoc.NonLateralized;
    }

    /// <summary>
    /// A montage channel of an electrode group: its label, its contacts (the second is -1 for a
    /// referential channel) and its place in the group as (row, column).
    /// </summary>
    public class Chan
    {
        public string ChanName;
        public string GroupName;
        public int[] ContactIds;
        public double[] XyCoord;
    }

    /// <summary>
    /// An electrode group (depth electrode, strip or grid) of an implant. Contacts are numbered from
    /// 1, row by row: in a grid of 8 columns, row 2 column 3 is contact 11.
    /// </summary>
    public class ElecGroupInfo : IComparable<ElecGroupInfo>
    {
        public string Name = "";
        public int[] Dimensions = new int[2]; // rows, columns
        public double SpacingMm;
        public ElecType Type;
        public int MaxChansPerChanList;
        public List<ElecInfo> Electrodes = new List<ElecInfo>();
        public List<int[]> Neighbors = new List<int[]>(); // contact pairs of the bipolar channels, smaller first
        public int[] ImagingColor = new int[3];
        public int[] WaveformColor = new int[3];

        public ElecGroupInfo() { }

        /// <summary>
        /// A group of rows x cols enabled contacts. Given the implant's groups, it also takes a name
        /// and an imaging colour that none of them has.
        /// </summary>
        public ElecGroupInfo(int rows, int cols, double spacing, ElecType elecType, int chansPerTrend, List<ElecGroupInfo> implantElecGroups = null)
        {
            Dimensions = new int[] { rows, cols };
            SpacingMm = spacing;
            Type = elecType;
            MaxChansPerChanList = chansPerTrend;
            for (int i = 0; i < rows * cols; i++)
                Electrodes.Add(new ElecInfo());
            DeriveNeighbors();
            if (implantElecGroups != null)
            {
                for (int i = implantElecGroups.Count + 1; Name == "" || implantElecGroups.Exists(g => g.Name == Name); i++)
                    Name = "Group" + i;
                SetUniqueColor(implantElecGroups);
            }
        }

        public int CompareTo(ElecGroupInfo other)
        {
            return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        public bool IsGrid()
        {
            return Dimensions[0] > 1 && Dimensions[1] > 1;
        }

        /// <summary>
        /// Pairs each contact with its right-hand (same row) and lower (same column) neighbour. In a
        /// grid, Rows keeps only the pairs within rows and Columns only those within columns; a depth
        /// electrode or strip always pairs its consecutive contacts.
        /// </summary>
        public void DeriveNeighbors(GridNeighborTypes nborType = GridNeighborTypes.RowsAndColumns)
        {
            Neighbors = new List<int[]>();
            int nRow = Dimensions[0];
            int nCol = Dimensions[1];
            for (int id = 1; id <= nRow * nCol; id++)
            {
                if (id % nCol != 0 && (nborType != GridNeighborTypes.Columns || !IsGrid()))
                    Neighbors.Add(new int[] { id, id + 1 });
                if (id + nCol <= nRow * nCol && (nborType != GridNeighborTypes.Rows || !IsGrid()))
                    Neighbors.Add(new int[] { id, id + nCol });
            }
        }

        /// <summary>
        /// The 1-based (row, column) of a contact.
        /// </summary>
        public int[] RowAndColFromId(int id)
        {
            return new int[] { (id - 1) / Dimensions[1] + 1, (id - 1) % Dimensions[1] + 1 };
        }

        /// <summary>
        /// Every channel of the reference type the group gives: a bipolar channel per neighbour pair
        /// (e.g. "LA1-LA2"), else one per contact, labelled with Global.refSuffix (e.g. "LA1-Ref") or
        /// the average reference's name (e.g. "LA1-iEEGAvgRef").
        /// </summary>
        public List<Chan> GetChanNames(Reference refType)
        {
            var chans = new List<Chan>();
            List<int[]> contactIds = Neighbors;
            if (refType != Reference.Bipolar)
                contactIds = Enumerable.Range(1, Electrodes.Count).Select(id => new int[] { id, -1 }).ToList();
            foreach (int[] ids in contactIds)
            {
                int[] rc1 = RowAndColFromId(ids[0]);
                int[] rc2 = ids[1] > 0 ? RowAndColFromId(ids[1]) : rc1;
                string chanName = Name + ids[0] + "-" + Name + ids[1];
                if (refType == Reference.Referential)
                    chanName = Name + ids[0] + Global.refSuffix;
                else if (refType == Reference.AvgRef)
                    chanName = Name + ids[0] + "-" + Global.ieegAvgRefName;
                chans.Add(new Chan { ChanName = chanName, GroupName = Name, ContactIds = ids,
                    XyCoord = new double[] { (rc1[0] + rc2[0]) / 2.0, (rc1[1] + rc2[1]) / 2.0 } });
            }
            return chans;
        }

        /// <summary>
        /// The channels of the reference type whose contacts were all recorded, as contact pairs (a
        /// bipolar channel's neighbours derived by nborType), with their definitions in the recorded
        /// electrode names (e.g. "LA1-LA2", "LA1-Ref" as recorded, "LA1-iEEGAvgRef") and their labels
        /// (as GetChanNames(refType) gives them).
        /// </summary>
        public List<int[]> GetChanNames(GridNeighborTypes nborType, Reference refType, ImplantInfo implant,
            out List<string> chanNames, out List<string> chanNamesAsRecorded)
        {
            if (refType == Reference.Bipolar)
                DeriveNeighbors(nborType);
            var contactIds = new List<int[]>();
            chanNames = new List<string>();
            chanNamesAsRecorded = new List<string>();
            foreach (Chan chan in GetChanNames(refType))
            {
                string[] recorded = chan.ContactIds.Where(id => id > 0).Select(id => implant.AsRecordedChanNameMapping
                    .Find(c => c.ElecGroupName == Name && c.ContactNum == id)?.ChanName).ToArray();
                if (recorded.Contains(null))
                    continue;
                contactIds.Add(chan.ContactIds);
                chanNamesAsRecorded.Add(chan.ChanName);
                if (refType == Reference.Bipolar)
                    chanNames.Add(AsRecordedChan.DeRefChanName(recorded[0]) + "-" + AsRecordedChan.DeRefChanName(recorded[1]));
                else if (refType == Reference.Referential)
                    chanNames.Add(recorded[0]);
                else
                    chanNames.Add(AsRecordedChan.DeRefChanName(recorded[0]) + "-" + Global.ieegAvgRefName);
            }
            return contactIds;
        }

        /// <summary>
        /// Makes the group rows x cols: contacts past the new count are dropped, new ones are
        /// enabled and take the first contact's hemisphere, and the neighbours are derived again.
        /// </summary>
        public void SetDimensions(int rows, int cols)
        {
            Dimensions = new int[] { rows, cols };
            ElecHemLoc hemisphere = Electrodes.Count > 0 ? Electrodes[0].CerebHemi : ElecHemLoc.NonLateralized;
            while (Electrodes.Count > rows * cols)
                Electrodes.RemoveAt(Electrodes.Count - 1);
            while (Electrodes.Count < rows * cols)
                Electrodes.Add(new ElecInfo { CerebHemi = hemisphere });
            DeriveNeighbors();
        }

        public void SetCerebHemisphere(ElecHemLoc hemisphere)
        {
            foreach (ElecInfo elec in Electrodes)
                elec.CerebHemi = hemisphere;
        }

        /// <summary>
        /// Takes the first colour of RenderLib._qualRgb that no other group has, or, when all are
        /// taken, the one at the group count.
        /// </summary>
        public void SetUniqueColor(List<ElecGroupInfo> implantElecGroups)
        {
            int nColors = RenderLib._qualRgb.GetLength(0);
            for (int i = 0; i <= nColors; i++)
            {
                int k = i < nColors ? i : implantElecGroups.Count % nColors;
                ImagingColor = new int[] { RenderLib._qualRgb[k, 0], RenderLib._qualRgb[k, 1], RenderLib._qualRgb[k, 2] };
                if (!implantElecGroups.Exists(g => g != this && g.ImagingColor.SequenceEqual(ImagingColor)))
                    break;
            }
        }

        /// <summary>
        /// The waveform colour as a Windows COLORREF number (red + 256 green + 65536 blue).
        /// </summary>
        public string GetWaveformPenColor()
        {
            return (WaveformColor[0] + (WaveformColor[1] << 8) + (WaveformColor[2] << 16)).ToString();
        }

        public ElecGroupInfo DeepCopy()
        {
            return (ElecGroupInfo)FileMgmt.CloneObject(this);
        }
    }
}
