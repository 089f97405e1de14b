// Stand-in for NetOffice.ExcelApi and the Excel program behind it: workbooks opened from .xlsx files
// with DocumentFormat.OpenXml into memory (sheets with their visibility, cell values and formulas,
// the count of drawn shapes), with the members the parts call to find whether a workbook holds data.
// Binary .xls files cannot be read here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;
using NetOffice.ExcelApi.Enums;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace NetOffice.ExcelApi
{
    public class Application : COMObject
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }
        public Worksheet ActiveSheet { get; internal set; }
        public Range ActiveCell { get; internal set; }
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks : COMObject, IEnumerable<Workbook>
    {
        private readonly Application _application;
        private readonly List<Workbook> _books = new List<Workbook>();

        internal Workbooks(Application application)
        {
            _application = application;
        }

        public int Count { get { return _books.Count; } }
        public Workbook this[object index] { get { return _books[(int)index - 1]; } }

        /// <summary>Opens an .xlsx file.</summary>
        public Workbook Open(string filename, object updateLinks = null, object readOnly = null, object format = null,
            object password = null, object writeResPassword = null, object ignoreReadOnlyRecommended = null, object origin = null,
            object delimiter = null, object editable = null, object notify = null, object converter = null, object addToMru = null,
            object local = null, object corruptLoad = null)
        {
            var book = new Workbook(_application, filename);
            _books.Add(book);
            if (book.Worksheets.Count > 0)
                book.Worksheets.Sheet(1).Activate();
            return book;
        }

        public void Close()
        {
            _books.Clear();
            _application.ActiveSheet = null;
            _application.ActiveCell = null;
        }

        internal void Remove(Workbook book)
        {
            _books.Remove(book);
        }

        public IEnumerator<Workbook> GetEnumerator()
        {
            return _books.ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Workbook : COMObject
    {
        private readonly Application _application;

        internal Workbook(Application application, string path)
        {
            _application = application;
            FullName = path;
            Worksheets = new Sheets();
            using (var package = SpreadsheetDocument.Open(path, false))
            {
                var part = package.WorkbookPart;
                var shared = part.SharedStringTablePart?.SharedStringTable?.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList()
                    ?? new List<string>();
                foreach (var sheet in part.Workbook.Sheets.Elements<S.Sheet>())
                {
                    var ws = (WorksheetPart)part.GetPartById(sheet.Id);
                    var state = sheet.State?.Value;
                    var visible = state == S.SheetStateValues.Hidden ? XlSheetVisibility.xlSheetHidden
                        : state == S.SheetStateValues.VeryHidden ? XlSheetVisibility.xlSheetVeryHidden : XlSheetVisibility.xlSheetVisible;
                    int shapes = ws.DrawingsPart?.WorksheetDrawing?.ChildElements.Count ?? 0;
                    var worksheet = new Worksheet(application, sheet.Name, visible, shapes);
                    foreach (var cell in ws.Worksheet.Descendants<S.Cell>())
                    {
                        var formula = cell.CellFormula?.Text;
                        string value = cell.CellValue?.Text ?? cell.InlineString?.InnerText;
                        if (cell.DataType != null && cell.DataType.Value == S.CellValues.SharedString && value != null)
                            value = shared[int.Parse(value)];
                        if (!string.IsNullOrEmpty(value) || !string.IsNullOrEmpty(formula))
                            worksheet.SetCell(cell.CellReference, value, formula);
                    }
                    Worksheets.Add(worksheet);
                }
            }
        }

        public string FullName { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(FullName); } }
        public Sheets Worksheets { get; private set; }
        public Sheets Sheets { get { return Worksheets; } }

        public void Close(object saveChanges = null, object filename = null, object routeWorkbook = null)
        {
            _application.Workbooks.Remove(this);
        }
    }

    public class Sheets : COMObject
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public int Count { get { return _sheets.Count; } }

        /// <summary>A sheet by 1-based index or by name.</summary>
        public object this[object index]
        {
            get
            {
                var name = index as string;
                var sheet = name != null ? _sheets.FirstOrDefault(s => s.Name == name)
                    : (int)index >= 1 && (int)index <= _sheets.Count ? _sheets[(int)index - 1] : null;
                if (sheet == null)
                    throw new COMException("Subscript out of range: " + index);
                return sheet;
            }
        }

        internal Worksheet Sheet(int index)
        {
            return _sheets[index - 1];
        }

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }
    }

    public class Worksheet : COMObject
    {
        private readonly Application _application;
        // Cells by (row, column), 1-based: the value as text and the formula without '='.
        internal readonly SortedDictionary<Tuple<int, int>, Tuple<string, string>> CellData = new SortedDictionary<Tuple<int, int>, Tuple<string, string>>();

        internal Worksheet(Application application, string name, XlSheetVisibility visible, int shapes)
        {
            _application = application;
            Name = name;
            Visible = visible;
            Shapes = new Shapes(shapes);
            Cells = new CellRange(this, 1, 1, 1048576, 16384);
        }

        public string Name { get; set; }
        public XlSheetVisibility Visible { get; set; }
        public Shapes Shapes { get; private set; }
        public Range Cells { get; private set; }
        public Application Application { get { return _application; } }

        public void Activate()
        {
            _application.ActiveSheet = this;
            _application.ActiveCell = new CellRange(this, 1, 1, 1, 1);
        }

        internal void SetCell(string reference, string value, string formula)
        {
            CellData[CellRange.Parse(reference)] = Tuple.Create(value, formula);
        }
    }

    public class Shapes : COMObject
    {
        internal Shapes(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    /// <summary>Cells of a sheet (an interface, as in NetOffice, so that it can have a member named
    /// Range).</summary>
    public interface Range
    {
        int Row { get; }
        int Column { get; }
        Worksheet Worksheet { get; }
        object Value { get; }
        object Value2 { get; }
        Range get_Range(object cell1, object cell2 = null);
        Range Range(object cell1, object cell2 = null);
        object Activate();
        Range Find(object what, object after = null, object lookIn = null, object lookAt = null, object searchOrder = null,
            object searchDirection = null, object matchCase = null, object matchByte = null, object searchFormat = null);
    }

    internal class CellRange : COMObject, Range
    {
        private readonly Worksheet _sheet;
        private readonly int _row, _column, _lastRow, _lastColumn;

        internal CellRange(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
        }

        public int Row { get { return _row; } }
        public int Column { get { return _column; } }
        public Worksheet Worksheet { get { return _sheet; } }

        /// <summary>The value of the range's first cell: a number as double, else its text; null when empty.</summary>
        public object Value
        {
            get
            {
                Tuple<string, string> cell;
                if (!_sheet.CellData.TryGetValue(Tuple.Create(_row, _column), out cell) || cell.Item1 == null)
                    return null;
                double number;
                return double.TryParse(cell.Item1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
                    ? (object)number : cell.Item1;
            }
        }

        public object Value2 { get { return Value; } }

        /// <summary>The cells between two references, e.g. ("A1", "B3").</summary>
        public Range get_Range(object cell1, object cell2 = null)
        {
            var a = Parse((string)cell1);
            var b = cell2 is string ? Parse((string)cell2) : a;
            return new CellRange(_sheet, Math.Min(a.Item1, b.Item1), Math.Min(a.Item2, b.Item2), Math.Max(a.Item1, b.Item1), Math.Max(a.Item2, b.Item2));
        }

        Range Range.Range(object cell1, object cell2)
        {
            return get_Range(cell1, cell2);
        }

        public object Activate()
        {
            _sheet.Activate();
            _sheet.Application.ActiveCell = new CellRange(_sheet, _row, _column, _row, _column);
            return true;
        }

        /// <summary>The first cell after `after` (in rows or columns order, wrapping) whose formula
        /// (xlFormulas) or value matches what, with Excel's * and ? wildcards; null when none does.</summary>
        public Range Find(object what, object after = null, object lookIn = null, object lookAt = null, object searchOrder = null,
            object searchDirection = null, object matchCase = null, object matchByte = null, object searchFormat = null)
        {
            var pattern = "^" + Regex.Escape(Convert.ToString(what)).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            if (!(lookAt is XlLookAt) || (XlLookAt)lookAt == XlLookAt.xlPart)
                pattern = ".*" + pattern.Substring(1, pattern.Length - 2) + ".*";
            var regex = new Regex(pattern, matchCase is bool && (bool)matchCase ? RegexOptions.Singleline : RegexOptions.Singleline | RegexOptions.IgnoreCase);
            bool byColumns = searchOrder is XlSearchOrder && (XlSearchOrder)searchOrder == XlSearchOrder.xlByColumns;
            bool formulas = !(lookIn is XlFindLookIn) || (XlFindLookIn)lookIn == XlFindLookIn.xlFormulas;

            var cells = _sheet.CellData
                .Where(c => c.Key.Item1 >= _row && c.Key.Item1 <= _lastRow && c.Key.Item2 >= _column && c.Key.Item2 <= _lastColumn)
                .Where(c => regex.IsMatch(formulas && c.Value.Item2 != null ? "=" + c.Value.Item2 : c.Value.Item1 ?? ""))
                .Select(c => c.Key)
                .OrderBy(k => byColumns ? k.Item2 : k.Item1).ThenBy(k => byColumns ? k.Item1 : k.Item2)
                .ToList();
            if (searchDirection is XlSearchDirection && (XlSearchDirection)searchDirection == XlSearchDirection.xlPrevious)
                cells.Reverse();
            if (cells.Count == 0)
                return null;
            var start = after as CellRange;
            var next = start == null ? cells[0] : cells.FirstOrDefault(k => After(k, start, byColumns)) ?? cells[0];
            return new CellRange(_sheet, next.Item1, next.Item2, next.Item1, next.Item2);
        }

        private static bool After(Tuple<int, int> k, CellRange start, bool byColumns)
        {
            return byColumns
                ? k.Item2 > start._column || (k.Item2 == start._column && k.Item1 > start._row)
                : k.Item1 > start._row || (k.Item1 == start._row && k.Item2 > start._column);
        }

        /// <summary>"B12" as (row 12, column 2).</summary>
        internal static Tuple<int, int> Parse(string reference)
        {
            var m = Regex.Match(reference ?? "", @"^\$?([A-Za-z]+)\$?(\d+)$");
            if (!m.Success)
                throw new COMException("Not a cell reference: " + reference);
            int column = 0;
            foreach (var c in m.Groups[1].Value.ToUpperInvariant())
                column = column * 26 + (c - 'A' + 1);
            return Tuple.Create(int.Parse(m.Groups[2].Value), column);
        }
    }
}

namespace NetOffice.ExcelApi.Enums
{
    public enum XlSheetVisibility
    {
        xlSheetVisible = -1,
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2
    }

    public enum XlFindLookIn
    {
        xlFormulas = -4123,
        xlComments = -4144,
        xlValues = -4163
    }

    public enum XlLookAt
    {
        xlWhole = 1,
        xlPart = 2
    }

    public enum XlSearchOrder
    {
        xlByRows = 1,
        xlByColumns = 2
    }

    public enum XlSearchDirection
    {
        xlNext = 1,
        xlPrevious = 2
    }
}
