// Stands in for Microsoft Excel and its interop types (Microsoft.Office.Interop.Excel) as the
// program uses them: the user's Excel runs while the environment variable EXCEL_WORKBOOK names a
// CSV file, which is its active workbook; the file's first line is row 1, cells hold its texts.
// It has no XML maps, so the export to tmExportXmlData.xml is not reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSearchDirection { xlNext = 1 }
    public enum XlDirection { xlUp = -4162 }

    [ComVisible(true), ProgId("Excel.Application")]
    public class Application
    {
        public Application()
        {
            string csv = Environment.GetEnvironmentVariable("EXCEL_WORKBOOK");
            if (!string.IsNullOrEmpty(csv) && global::Office.RunningObjects.Register("Excel.Application", this)) ActiveWorkbook = new Workbook(csv);
        }
        public Workbook ActiveWorkbook { get; set; }
        public bool Visible { get; set; }
    }

    public class Workbook
    {
        public Workbook(string csvFile) { ActiveSheet = new Worksheet(csvFile); }
        public object ActiveSheet { get; }
        public XmlMaps XmlMaps { get; } = new XmlMaps();
    }

    public class Worksheet
    {
        internal readonly List<string[]> rows;

        public Worksheet(string csvFile)
        {
            var lines = File.ReadAllLines(csvFile);
            char sep = lines.Length > 0 && lines[0].Contains(';') ? ';' : ',';
            rows = lines.Select(l => l.Split(sep).Select(v => v.Trim().Trim('"')).ToArray()).ToList();
        }

        public Range Cells => new Range(this, 1, 1, true);
        public Range Rows => new Range(this, 1, 1, true);

        internal string Value(int r, int c) => r <= rows.Count && c <= rows[r - 1].Length && rows[r - 1][c - 1].Length > 0 ? rows[r - 1][c - 1] : null;
    }

    public class Range
    {
        readonly Worksheet sheet;
        readonly bool all;
        internal Range(Worksheet sheet, int row, int column, bool all = false) { this.sheet = sheet; Row = row; Column = column; this.all = all; }

        public int Row { get; }
        public int Column { get; }
        public int Count => all ? 1048576 : 1;
        /// <summary>
        /// The value is always a string, or null for an empty or absent cell, whereas Excel gives
        /// typed values such as doubles for numbers.
        /// </summary>
        public object Value => sheet.Value(Row, Column);
        public Range this[object row, object column] => new Range(sheet, Convert.ToInt32(row), Convert.ToInt32(column));
        public object Select() => true;

        public Range End(XlDirection direction)
        {
            int r = Row;
            while (r > 1 && sheet.Value(r, Column) == null) r--;
            return new Range(sheet, r, Column);
        }

        /// <summary>
        /// Every argument but What is ignored: the whole cell text is matched without regard to
        /// case, row by row from the first cell, where Excel honours After, LookAt, MatchCase and
        /// the other arguments.
        /// </summary>
        public Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat)
        {
            for (int r = 1; r <= sheet.rows.Count; r++)
                for (int c = 1; c <= sheet.rows[r - 1].Length; c++)
                    if (string.Equals(sheet.Value(r, c), Convert.ToString(What), StringComparison.OrdinalIgnoreCase)) return new Range(sheet, r, c);
            return null;
        }
    }

    public class XmlMaps
    {
        readonly List<XmlMap> maps = new List<XmlMap>();
        public int Count => maps.Count;
        public XmlMap this[object index] => maps[Convert.ToInt32(index) - 1];
    }

    public class XmlMap
    {
        public object Export(string Url, object Overwrite) => throw new NotSupportedException();
    }
}
