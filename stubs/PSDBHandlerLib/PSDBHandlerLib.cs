// Stands in for PSDBHandlerLib, the study database's COM type library (not in this repo), with the
// members 011_PsTestHarness calls. The database file is a DataSet XML file, one Study element per
// study:
//     <PSDatabase>
//       <Study><StudyID>1</StudyID><Filename>/data/a.eeg</Filename><Date>45900.5</Date>
//         <PhysicalDuration>3600</PhysicalDuration><Type>1</Type><Flags>0</Flags><Station>host</Station></Study>
//     </PSDatabase>
// Date is an OLE Automation date (local time), PhysicalDuration is in seconds, Flags is a sum of
// PSStudyFlags. The filter of GetStudiesEx is evaluated by DataTable.Select.
using System;
using System.Data;
using System.Linq;

namespace PSDBHandlerLib
{
    [Flags]
    public enum PSStudyFlags
    {
        sdyLive = 1,
        sdyBlacklisted = 2
    }

    public interface IPSStudy
    {
        string Filename { get; }
        int StudyID { get; }
        double Date { get; }
        double PhysicalDuration { get; }
        int Type { get; }
    }

    public interface IPSDbTables
    {
        PSStudyList GetStudiesEx(string where, int first, int count, out int err);
    }

    class PSStudy : IPSStudy
    {
        readonly DataRow _row;
        public PSStudy(DataRow row) { _row = row; }
        public string Filename => (string)_row["Filename"];
        public int StudyID => (int)_row["StudyID"];
        public double Date => (double)_row["Date"];
        public double PhysicalDuration => (double)_row["PhysicalDuration"];
        public int Type => (int)_row["Type"];
    }

    public class PSStudyList
    {
        readonly DataRow[] _rows;
        internal PSStudyList(DataRow[] rows) { _rows = rows; }
        public int Count => _rows.Length;
        public IPSStudy this[int index] => new PSStudy(_rows[index]);
    }

    public class PSDbTables : IPSDbTables
    {
        string _path;

        public void Open(string path)
        {
            Read(path);
            _path = path;
        }

        /// <summary>
        /// The studies matching the filter, from the first'th on, at most count of them (-1: all).
        /// The file is read on each call, so studies written into it meanwhile are seen.
        /// </summary>
        public PSStudyList GetStudiesEx(string where, int first, int count, out int err)
        {
            DataRow[] rows = Read(_path).Tables["Study"].Select(where).Skip(first).ToArray();
            err = 0;
            return new PSStudyList(count < 0 ? rows : rows.Take(count).ToArray());
        }

        static DataSet Read(string path)
        {
            var ds = new DataSet("PSDatabase");
            DataTable t = ds.Tables.Add("Study");
            t.Columns.Add("StudyID", typeof(int));
            t.Columns.Add("Filename", typeof(string));
            t.Columns.Add("Date", typeof(double));
            t.Columns.Add("PhysicalDuration", typeof(double));
            t.Columns.Add("Type", typeof(int));
            t.Columns.Add("Flags", typeof(int));
            t.Columns.Add("Station", typeof(string));
            ds.ReadXml(path, XmlReadMode.IgnoreSchema);
            return ds;
        }
    }
}
