// Stand-in for Microsoft Excel, the host (Microsoft.Office.Interop.Excel): an application with
// workbooks, windows and one working sheet per workbook whose cells hold values and formulas.
// It keeps only the members the add-in calls and what a host needs to fill and read the sheet;
// it evaluates plain numbers, array constants and cell references, not worksheet functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public class Application
    {
        public string Version = "16.0";
        public bool UseSystemSeparators = true;
        public string DecimalSeparator = ".";
        /// <summary>5 list separator, 12 and 13 array braces, 14 array column separator.</summary>
        public Dictionary<int, string> International = new Dictionary<int, string>
        {
            { 5, CultureInfo.CurrentCulture.TextInfo.ListSeparator }, { 12, "{" }, { 13, "}" }, { 14, "," }
        };
        public Workbook ActiveWorkbook;
        public Window ActiveWindow;

        public Range Selection { get { return ActiveWindow == null ? null : ActiveWindow.Selection; } }

        internal string DecimalInUse
        {
            get { return UseSystemSeparators ? CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator : DecimalSeparator; }
        }

        internal string ListSeparatorInUse
        {
            get { return UseSystemSeparators ? CultureInfo.CurrentCulture.TextInfo.ListSeparator : International[5]; }
        }

        /// <summary>Excel's error value as Evaluate hands it back: 0x800A0000 + the error number.</summary>
        static int ErrorValue(int number)
        {
            return unchecked((int)0x800A0000) + number;
        }

        internal bool TryParseNumber(string s, out double d)
        {
            var nf = new NumberFormatInfo { NumberDecimalSeparator = DecimalInUse, NumberGroupSeparator = "\u0001" };
            return double.TryParse(s.Trim(), NumberStyles.Float, nf, out d);
        }

        /// <summary>
        /// A number written with the decimal separator in use, an array constant, or an A1
        /// reference into the active workbook's sheet. Anything else gives #NAME?.
        /// </summary>
        public object Evaluate(object Name)
        {
            string s = ((string)Name).Trim();
            if (s.StartsWith("=")) s = s.Substring(1).Trim();
            double d;
            if (TryParseNumber(s, out d)) return d;
            string open = International[12], close = International[13];
            if (s.StartsWith(open) && s.EndsWith(close) && s.Length > open.Length + close.Length)
            {
                // Only one-row array constants are read here, because the text is split only on
                // the column separator; Excel also reads rows split by the row separator.
                string[] items = s.Substring(open.Length, s.Length - open.Length - close.Length).Split(new[] { International[14] }, StringSplitOptions.None);
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { 1, items.Length }, new[] { 1, 1 });
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i].Trim();
                    if (TryParseNumber(item, out d)) values[1, i + 1] = d;
                    else if (item.Length >= 2 && item.StartsWith("\"") && item.EndsWith("\"")) values[1, i + 1] = item.Substring(1, item.Length - 2);
                    else return ErrorValue(2029);
                }
                return values;
            }
            Range r = ActiveWorkbook == null ? null : ActiveWorkbook.ActiveSheet.RangeFromA1(s);
            return r == null ? (object)ErrorValue(2029) : r.Value2;
        }

        /// <summary>A small modal prompt; the typed text, or false on Cancel.</summary>
        public object InputBox(string Prompt, object Title = null, object Default = null, object Type = null)
        {
            // Type is ignored here and the typed text is always returned, while Excel checks the
            // entry against Type and, for 8, returns a Range.
            using (var form = new Form { Text = (string)Title ?? "", Width = 360, Height = 150, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen })
            {
                var label = new Label { Text = Prompt, Left = 10, Top = 10, Width = 330 };
                var text = new TextBox { Name = "answer", Text = (string)Default ?? "", Left = 10, Top = 35, Width = 330 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 180, Top = 70 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 265, Top = 70 };
                form.Controls.AddRange(new Control[] { label, text, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK) return false;
                return text.Text;
            }
        }

        /// <summary>Turns absolute R1C1 references such as R3C1:R5C1 into A1 ones ($A$3:$A$5).</summary>
        public string ConvertFormula(object Formula, XlReferenceStyle FromReferenceStyle, object ToReferenceStyle)
        {
            string f = (string)Formula;
            // Only absolute references are converted here; relative ones such as R[1]C pass
            // through unchanged, and Excel converts them.
            if (FromReferenceStyle != XlReferenceStyle.xlR1C1 || (XlReferenceStyle)ToReferenceStyle != XlReferenceStyle.xlA1) return f;
            return Regex.Replace(f, @"\bR(\d+)C(\d+)\b", m => "$" + Range.ColumnName(int.Parse(m.Groups[2].Value)) + "$" + m.Groups[1].Value);
        }
    }

    public class Workbook
    {
        public Application Application { get; private set; }
        public Worksheet ActiveSheet { get; private set; }

        /// <summary>A new workbook with one sheet and one window, made the active ones.</summary>
        public Workbook(Application application)
        {
            Application = application;
            ActiveSheet = new Worksheet(this);
            application.ActiveWorkbook = this;
            NewWindow();
        }

        /// <summary>Opens another window onto this workbook and makes it the active window.</summary>
        public Window NewWindow()
        {
            var w = new Window(this);
            Application.ActiveWindow = w;
            return w;
        }
    }

    public class Window
    {
        static int lastHwnd;

        internal Range Selection;
        public int Hwnd { get; private set; }

        internal Window(Workbook wb)
        {
            Hwnd = ++lastHwnd;
            Selection = wb.ActiveSheet.Cells[1, 1];
        }

        public Range ActiveCell { get { return Selection.Cells[1, 1]; } }
    }

    /// <summary>Worksheet.Range[first, last]: the range that spans two cells.</summary>
    public class RangeSpan
    {
        readonly Worksheet sheet;
        internal RangeSpan(Worksheet sheet) { this.sheet = sheet; }

        public Range this[Range first, Range last]
        {
            get
            {
                return new Range(sheet, Math.Min(first.Row, last.Row), Math.Min(first.Column, last.Column),
                    Math.Max(first.Row + first.RowCount - 1, last.Row + last.RowCount - 1),
                    Math.Max(first.Column + first.ColumnCount - 1, last.Column + last.ColumnCount - 1));
            }
        }
    }

    public class Worksheet
    {
        internal class Cell
        {
            internal object Value;
            internal string Formula;
            internal bool InArray;
        }

        internal readonly Dictionary<Tuple<int, int>, Cell> cells = new Dictionary<Tuple<int, int>, Cell>();

        public Workbook Parent { get; private set; }
        public RangeSpan Range { get; private set; }
        public Microsoft.Office.Interop.Excel.Range Cells { get; private set; }

        internal Worksheet(Workbook wb)
        {
            Parent = wb;
            Range = new RangeSpan(this);
            Cells = new Microsoft.Office.Interop.Excel.Range(this, 1, 1, 1048576, 16384);
        }

        /// <summary>The block from the first to the last cell that holds something, or null.</summary>
        public Microsoft.Office.Interop.Excel.Range UsedRange
        {
            get
            {
                // A sheet with nothing in it gives null here, where Excel returns the single cell
                // A1.
                var used = cells.Where(c => c.Value.Value != null || c.Value.Formula != null).Select(c => c.Key).ToList();
                if (used.Count == 0) return null;
                return new Microsoft.Office.Interop.Excel.Range(this, used.Min(k => k.Item1), used.Min(k => k.Item2), used.Max(k => k.Item1), used.Max(k => k.Item2));
            }
        }

        internal Cell CellAt(int row, int col, bool create)
        {
            Cell c;
            var key = Tuple.Create(row, col);
            if (!cells.TryGetValue(key, out c) && create)
            {
                c = new Cell();
                cells[key] = c;
            }
            return c;
        }

        /// <summary>An A1 reference such as A3, $A$1 or A3:A5, or null.</summary>
        internal Microsoft.Office.Interop.Excel.Range RangeFromA1(string text)
        {
            var m = Regex.Match(text, @"^\$?([A-Za-z]{1,3})\$?(\d+)(?::\$?([A-Za-z]{1,3})\$?(\d+))?$");
            if (!m.Success) return null;
            int r1 = int.Parse(m.Groups[2].Value), c1 = Microsoft.Office.Interop.Excel.Range.ColumnNumber(m.Groups[1].Value);
            int r2 = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : r1;
            int c2 = m.Groups[3].Success ? Microsoft.Office.Interop.Excel.Range.ColumnNumber(m.Groups[3].Value) : c1;
            if (r1 < 1 || r2 < 1) return null;
            return new Microsoft.Office.Interop.Excel.Range(this, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2));
        }
    }

    public class Range
    {
        enum CountBy { Cells, Rows, Columns }

        readonly Worksheet sheet;
        readonly int row1, col1, row2, col2;
        readonly CountBy countBy;

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
            : this(sheet, row1, col1, row2, col2, CountBy.Cells)
        {
        }

        Range(Worksheet sheet, int row1, int col1, int row2, int col2, CountBy countBy)
        {
            this.sheet = sheet;
            this.row1 = row1; this.col1 = col1; this.row2 = row2; this.col2 = col2;
            this.countBy = countBy;
        }

        internal int RowCount { get { return row2 - row1 + 1; } }
        internal int ColumnCount { get { return col2 - col1 + 1; } }
        Application App { get { return sheet.Parent.Application; } }

        public Worksheet Parent { get { return sheet; } }
        public int Row { get { return row1; } }
        public int Column { get { return col1; } }
        public Range Cells { get { return new Range(sheet, row1, col1, row2, col2); } }
        public Range Rows { get { return new Range(sheet, row1, col1, row2, col2, CountBy.Rows); } }
        public Range Columns { get { return new Range(sheet, row1, col1, row2, col2, CountBy.Columns); } }

        public int Count
        {
            get { return countBy == CountBy.Rows ? RowCount : countBy == CountBy.Columns ? ColumnCount : RowCount * ColumnCount; }
        }

        /// <summary>One cell, counted from this range's top-left cell as [1, 1].</summary>
        public Range this[int row, int col]
        {
            get { return new Range(sheet, row1 + row - 1, col1 + col - 1, row1 + row - 1, col1 + col - 1); }
        }

        public string Address
        {
            get
            {
                string a = "$" + ColumnName(col1) + "$" + row1;
                return (RowCount == 1 && ColumnCount == 1) ? a : a + ":$" + ColumnName(col2) + "$" + row2;
            }
        }

        /// <summary>The formula in English, or the constant as text; for the top-left cell.</summary>
        public string Formula
        {
            get
            {
                var c = sheet.CellAt(row1, col1, false);
                if (c == null) return "";
                if (c.Formula != null) return c.Formula;
                return c.Value is double ? ((double)c.Value).ToString("R", CultureInfo.InvariantCulture) : (string)c.Value ?? "";
            }
            set { SetEach(value, false); }
        }

        /// <summary>
        /// A formula written with the list and decimal separators in use is stored in English; a
        /// constant is read as a number in the local format, else as text.
        /// </summary>
        public string FormulaLocal
        {
            set
            {
                double d;
                if (value.StartsWith("=")) SetEach(ToEnglish(value), false);
                else if (App.TryParseNumber(value, out d)) Value2 = d;
                else Value2 = value;
            }
        }

        /// <summary>Enters one array formula, written in English, over the whole range.</summary>
        public string FormulaArray
        {
            get { var c = sheet.CellAt(row1, col1, false); return c != null && c.InArray ? c.Formula : null; }
            set { SetEach(value, true); }
        }

        /// <summary>A double or text for one cell, a 1-based object[,] for several.</summary>
        public object Value2
        {
            get
            {
                if (RowCount == 1 && ColumnCount == 1) return CellValue(row1, col1);
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { RowCount, ColumnCount }, new[] { 1, 1 });
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        values[r + 1, c + 1] = CellValue(row1 + r, col1 + c);
                return values;
            }
            set
            {
                // An array value is not spread over the cells here: each cell gets the whole
                // value, where Excel puts one element in each cell.
                for (int r = row1; r <= row2; r++)
                    for (int c = col1; c <= col2; c++)
                    {
                        var cell = sheet.CellAt(r, c, true);
                        cell.Value = value is string && (string)value == "" ? null : value;
                        cell.Formula = null;
                        cell.InArray = false;
                    }
            }
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            Value2 = value;
        }

        /// <summary>Becomes the active window's selection; its top-left cell the active cell.</summary>
        public void Select()
        {
            App.ActiveWindow.Selection = this;
        }

        object CellValue(int row, int col)
        {
            var c = sheet.CellAt(row, col, false);
            return c == null ? null : c.Value;
        }

        void SetEach(string text, bool inArray)
        {
            double d;
            if (!text.StartsWith("="))
            {
                Value2 = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : text;
                return;
            }
            // A formula cell keeps no value here, so reading it gives null, where Excel stores the
            // calculated result.
            for (int r = row1; r <= row2; r++)
                for (int c = col1; c <= col2; c++)
                {
                    var cell = sheet.CellAt(r, c, true);
                    cell.Formula = text;
                    cell.Value = null;
                    cell.InArray = inArray;
                }
        }

        /// <summary>
        /// Outside string literals the list separator in use becomes ",", the decimal separator
        /// ".", and inside an array constant the column separator ",".
        /// </summary>
        string ToEnglish(string local)
        {
            // Function names are not translated here, where Excel turns localized function names
            // into English ones.
            var app = App;
            var sb = new StringBuilder();
            bool inString = false;
            int braces = 0;
            for (int i = 0; i < local.Length; i++)
            {
                char ch = local[i];
                string rest = local.Substring(i);
                if (ch == '"') inString = !inString;
                if (inString || ch == '"') { sb.Append(ch); continue; }
                if (rest.StartsWith(app.International[12])) braces++;
                if (rest.StartsWith(app.International[13])) braces--;
                if (braces > 0 && rest.StartsWith(app.International[14])) { sb.Append(','); i += app.International[14].Length - 1; }
                else if (rest.StartsWith(app.ListSeparatorInUse)) { sb.Append(','); i += app.ListSeparatorInUse.Length - 1; }
                else if (rest.StartsWith(app.DecimalInUse)) { sb.Append('.'); i += app.DecimalInUse.Length - 1; }
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        internal static string ColumnName(int col)
        {
            string s = "";
            for (; col > 0; col = (col - 1) / 26) s = (char)('A' + (col - 1) % 26) + s;
            return s;
        }

        internal static int ColumnNumber(string name)
        {
            int col = 0;
            foreach (char ch in name.ToUpperInvariant()) col = col * 26 + (ch - 'A' + 1);
            return col;
        }
    }
}
