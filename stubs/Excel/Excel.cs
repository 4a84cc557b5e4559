// STAND-IN for Microsoft.Office.Interop.Excel (Excel is a host program and is not here).
// Only the members that REPchannel calls. A workbook is a plain text file of sheets, named cells
// and cell values, so what the program pokes can be read back from the saved file:
//   [Sheet name]        starts a sheet
//   =name<TAB>B3        a name for a cell of that sheet
//   B3<TAB>value        a cell value (\t, \n and \\ escaped)
// A value that starts with '=' is a formula that joins "text", names and cells with '&'. The report
// templates' change macros are stood in for by TemplateMacros: writing to a cell named CreateSheet,
// Calculate, FindData or Summary runs the macro of that name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Imitates the Excel interop objects that REPchannel uses. Each workbook is kept as a text
    /// file of sheets, names and cells, which Open reads and SaveAs writes back, and writing to a
    /// named cell can run TemplateMacros.
    /// </summary>
    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }
    public enum XlSaveAsAccessMode { xlExclusive = 3, xlNoChange = 1, xlShared = 2 }

    public interface Application
    {
        string Version { get; }
        bool Visible { get; set; }
        XlWindowState WindowState { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private readonly Workbooks workbooks;
        public ApplicationClass() { workbooks = new Workbooks(this); }
        /// <summary>
        /// This stub always gives 12.0, while Excel reports the version that is installed.
        /// </summary>
        public string Version { get { return "12.0"; } }
        public bool Visible { get; set; }
        public XlWindowState WindowState { get; set; }
        public Workbooks Workbooks { get { return workbooks; } }
        /// <summary>
        /// Does nothing here, while Excel's Quit closes the application.
        /// </summary>
        public void Quit() { }
    }

    public class Workbooks
    {
        private readonly Application app;
        internal Workbooks(Application app) { this.app = app; }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format,
            object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin,
            object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad)
        {
            // Only Filename is used and every other argument is ignored. The file must be in the
            // text layout, not a real Excel workbook as Excel would open.
            return Workbook.Load(app, Filename);
        }
    }

    public class Workbook
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();
        private string fullName;

        public Application Application { get; private set; }
        public string FullName { get { return fullName; } }
        public Sheets Worksheets { get { return new Sheets(this); } }

        internal static Workbook Load(Application app, string fileName)
        {
            Workbook wbk = new Workbook { Application = app, fullName = Path.GetFullPath(fileName) };
            Worksheet sheet = null;
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    sheet = wbk.Add(line.Substring(1, line.Length - 2));
                    continue;
                }
                int tab = line.IndexOf('\t');
                if (sheet == null || tab < 0)
                    continue;
                string key = line.Substring(0, tab), text = Unescape(line.Substring(tab + 1));
                if (key.StartsWith("="))
                    sheet.Names[key.Substring(1)] = text.Trim();
                else
                {
                    int row, col;
                    Worksheet.ParseCell(key, out row, out col);
                    sheet.SetText(row, col, text);
                }
            }
            return wbk;
        }

        internal Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(this, name);
            sheets.Add(sheet);
            return sheet;
        }

        internal Worksheet TryFind(string name)
        {
            foreach (Worksheet s in sheets)
                if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                    return s;
            return null;
        }

        internal Worksheet Find(string name)
        {
            Worksheet s = TryFind(name);
            if (s == null)
                throw new System.Runtime.InteropServices.COMException("No sheet named " + name);
            return s;
        }

        public void Save() { SaveAs(fullName, null, null, null, null, null, XlSaveAsAccessMode.xlNoChange, null, null, null, null, null); }

        /// <summary>
        /// Writes the text layout whatever FileFormat, AccessMode or password arguments are given,
        /// while Excel would save in the requested format with those options.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode,
            object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            StringBuilder text = new StringBuilder();
            foreach (Worksheet s in sheets)
                s.Write(text);
            fullName = Path.GetFullPath((string)Filename);
            File.WriteAllText(fullName, text.ToString());
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // Saves only when SaveChanges is the bool true. Filename and RouteWorkbook are
            // ignored, while Excel would save under a given Filename.
            if (SaveChanges is bool && (bool)SaveChanges)
                Save();
        }

        internal static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        internal static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    b.Append(s[i]);
            }
            return b.ToString();
        }
    }

    public class Sheets
    {
        private readonly Workbook wbk;
        internal Sheets(Workbook wbk) { this.wbk = wbk; }
        /// <summary>
        /// Finds a sheet by name only, so a numeric index such as 1 looks for a sheet named "1".
        /// Excel takes a number as the sheet's position.
        /// </summary>
        public object this[object index] { get { return wbk.Find(Convert.ToString(index)); } }
    }

    public class Worksheet
    {
        internal readonly SortedDictionary<long, string> cells = new SortedDictionary<long, string>();
        internal readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly Workbook Book;

        public string Name { get; private set; }
        public Range Cells { get { return new Range(this, 1, 1, 1048576, 16384); } }

        internal Worksheet(Workbook book, string name) { Book = book; Name = name; }

        // The value a cell shows: a formula joins its "text" parts and the values of the names
        // and cells it refers to.
        internal string GetValue(int row, int col)
        {
            // Only joins of quoted text, names and cells work. Anything else, such as a function
            // or arithmetic, makes Resolve throw, where Excel would calculate it.
            string text = GetText(row, col);
            if (text == null || !text.StartsWith("="))
                return text;
            StringBuilder value = new StringBuilder();
            foreach (string part in text.Substring(1).Split('&'))
            {
                string p = part.Trim();
                if (p.Length >= 2 && p.StartsWith("\"") && p.EndsWith("\""))
                    value.Append(p, 1, p.Length - 2);
                else
                {
                    Range r = Resolve(p);
                    value.Append(GetValue(r.Row, r.Column));
                }
            }
            return value.ToString();
        }

        // The name a cell has on this sheet, if any.
        internal string NameOf(int row, int col)
        {
            string address = CellName(row, col);
            foreach (KeyValuePair<string, string> n in Names)
                if (string.Equals(n.Value.Replace("$", ""), address, StringComparison.OrdinalIgnoreCase))
                    return n.Key;
            return null;
        }

        internal string GetText(int row, int col)
        {
            string text;
            return cells.TryGetValue(((long)row << 16) + col, out text) ? text : null;
        }

        internal void SetText(int row, int col, string text)
        {
            long key = ((long)row << 16) + col;
            if (string.IsNullOrEmpty(text))
                cells.Remove(key);
            else
                cells[key] = text;
        }

        internal void Write(StringBuilder text)
        {
            text.Append('[').Append(Name).Append("]\n");
            foreach (KeyValuePair<string, string> n in Names)
                text.Append('=').Append(n.Key).Append('\t').Append(n.Value).Append('\n');
            foreach (KeyValuePair<long, string> c in cells)
                text.Append(CellName((int)(c.Key >> 16), (int)(c.Key & 0xFFFF))).Append('\t').Append(Workbook.Escape(c.Value)).Append('\n');
        }

        internal static string CellName(int row, int col)
        {
            string letters = "";
            for (int c = col; c > 0; c = (c - 1) / 26)
                letters = (char)('A' + (c - 1) % 26) + letters;
            return letters + row;
        }

        internal static bool ParseCell(string address, out int row, out int col)
        {
            row = col = 0;
            int i = 0;
            string a = address.Replace("$", "").ToUpperInvariant();
            while (i < a.Length && a[i] >= 'A' && a[i] <= 'Z')
                col = col * 26 + (a[i++] - 'A' + 1);
            return i > 0 && i < a.Length && int.TryParse(a.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out row) && row > 0;
        }

        // An A1 address, an A1:B2 range, or a name of this sheet.
        internal Range Resolve(object cell)
        {
            Range given = cell as Range;
            if (given != null)
                return given;
            string text = Convert.ToString(cell);
            string named;
            if (Names.TryGetValue(text, out named))
                text = named;
            string[] ends = text.Split(':');
            int r1, c1, r2, c2;
            if (!ParseCell(ends[0], out r1, out c1))
                throw new System.Runtime.InteropServices.COMException("No range " + cell + " on sheet " + Name);
            if (ends.Length < 2 || !ParseCell(ends[1], out r2, out c2))
            {
                r2 = r1;
                c2 = c1;
            }
            return new Range(this, r1, c1, r2, c2);
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            Range a = Resolve(Cell1);
            if (Cell2 == null || Cell2 == Type.Missing)
                return a;
            Range b = Resolve(Cell2);
            return new Range(this, Math.Min(a.Row, b.Row), Math.Min(a.Column, b.Column),
                Math.Max(a.LastRow, b.LastRow), Math.Max(a.LastColumn, b.LastColumn));
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        internal readonly int LastRow, LastColumn;

        public int Row { get; private set; }
        public int Column { get; private set; }

        internal Range(Worksheet sheet, int row, int col, int lastRow, int lastCol)
        {
            this.sheet = sheet;
            Row = row;
            Column = col;
            LastRow = lastRow;
            LastColumn = lastCol;
        }

        // Cells of a range, counted from its top left cell; assigning puts a value in that cell.
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return get_Item(RowIndex, ColumnIndex); }
            set { ((Range)get_Item(RowIndex, ColumnIndex)).Value2 = value; }
        }

        public object get_Item(object RowIndex, object ColumnIndex)
        {
            int r = Row + Convert.ToInt32(RowIndex) - 1, c = Column + Convert.ToInt32(ColumnIndex) - 1;
            return new Range(sheet, r, c, r, c);
        }

        // As in Excel, text that reads as a number is kept as a number.
        public object Value2
        {
            // For a range of several cells this gives only the top left value, while Excel gives a
            // two-dimensional array.
            get
            {
                string text = sheet.GetValue(Row, Column);
                double number;
                if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return number;
                return text;
            }
            set { set_Value(Type.Missing, value); }
        }

        /// <summary>
        /// RangeValueDataType is ignored, while Excel uses it to choose how the value is set.
        /// </summary>
        public void set_Value(object RangeValueDataType, object value)
        {
            Array values = value as Array;
            for (int r = Row; r <= LastRow; r++)
                for (int c = Column; c <= LastColumn; c++)
                {
                    object item = value;
                    if (values != null && values.Rank == 2)
                    {
                        int i = r - Row + values.GetLowerBound(0), j = c - Column + values.GetLowerBound(1);
                        item = i <= values.GetUpperBound(0) && j <= values.GetUpperBound(1) ? values.GetValue(i, j) : null;
                    }
                    sheet.SetText(r, c, item == null ? null : Convert.ToString(item, CultureInfo.InvariantCulture));
                }
            string name = sheet.NameOf(Row, Column);
            if (name != null && Row == LastRow && Column == LastColumn)
                TemplateMacros.Changed(sheet, name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
