// Stand-in for Word itself behind the interop interfaces (ApplicationClass): documents opened from
// .docx files are held in memory as DocumentFormat.OpenXml packages and saved back to their file.
// Layout is not computed. A line is a paragraph of the body or a row of a table; the selection is
// an insertion point on one line. Its horizontal place is kept as a fraction of the page width,
// as Word keeps the caret's x: it starts where the first line's text starts (the middle for a
// centred line) and picks, in each table row it moves to, the cell under it (by the table grid's
// column widths). Text set through the selection's range goes to the end of that paragraph or cell,
// and the selection then stands after it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Word, started on its own (new ApplicationClass()).</summary>
    public class ApplicationClass : Application
    {
        private readonly WordDocuments _documents;

        public ApplicationClass()
        {
            _documents = new WordDocuments(this);
        }

        public Documents Documents
        {
            get { return _documents; }
        }

        public Selection Selection
        {
            get
            {
                if (_documents.Active == null)
                    throw new COMException("This command is not available because no document is open.");
                return _documents.Active.Selection;
            }
        }

        public string Caption { get; set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (var doc in _documents.Items.ToList())
                doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
        }
    }

    internal class WordDocuments : Documents
    {
        private readonly ApplicationClass _application;

        internal readonly List<WordDocument> Items = new List<WordDocument>();

        internal WordDocuments(ApplicationClass application)
        {
            _application = application;
        }

        internal WordDocument Active
        {
            get { return Items.LastOrDefault(); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>Opens a .docx file; the other arguments (read-only, passwords, visibility…) change nothing here.</summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            var doc = new WordDocument(_application, this, (string)FileName);
            Items.Add(doc);
            return doc;
        }
    }

    internal class WordDocument : Document
    {
        private readonly ApplicationClass _application;
        private readonly WordDocuments _documents;
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly WordprocessingDocument _package;
        private string _path;

        internal WordDocument(ApplicationClass application, WordDocuments documents, string path)
        {
            _application = application;
            _documents = documents;
            _path = path;
            var bytes = File.ReadAllBytes(path);
            _stream.Write(bytes, 0, bytes.Length);
            _package = WordprocessingDocument.Open(_stream, true);
            Saved = true;
            Selection = new WordSelection(this);
        }

        internal W.Body Body
        {
            get { return _package.MainDocumentPart.Document.Body; }
        }

        internal WordSelection Selection { get; private set; }

        public Application Application
        {
            get { return _application; }
        }

        public bool Saved { get; set; }

        public Range Content
        {
            get { return new WordRange(this, Body, false, null); }
        }

        public void Save()
        {
            Write(_path);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            _path = (string)FileName;
            Write(_path);
        }

        /// <summary>Saves first when SaveChanges is true or wdSaveChanges (-1); Word would ask when it is
        /// missing, and no one is there to answer, so then nothing is saved.</summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (SaveChanges is bool ? (bool)SaveChanges : SaveChanges is int && (int)SaveChanges == -1)
                Save();
            _package.Dispose();
            _documents.Items.Remove(this);
        }

        private void Write(string path)
        {
            _package.MainDocumentPart.Document.Save();
            _package.Save();
            File.WriteAllBytes(path, _stream.ToArray());
            Saved = true;
        }

        /// <summary>The document's lines: each paragraph of the body and each row of its tables.</summary>
        internal List<OpenXmlElement> Lines()
        {
            var lines = new List<OpenXmlElement>();
            foreach (var element in Body.ChildElements)
            {
                if (element is W.Paragraph)
                    lines.Add(element);
                else if (element is W.Table)
                    lines.AddRange(element.Elements<W.TableRow>());
            }
            return lines;
        }
    }

    internal class WordSelection : Selection
    {
        private readonly WordDocument _document;
        private int _line;
        private double _x;

        internal WordSelection(WordDocument document)
        {
            _document = document;
            var lines = document.Lines();
            if (lines.Count == 0)
                return;
            var row = lines[0] as W.TableRow;
            if (row == null)
            {
                _x = Indent((W.Paragraph)lines[0]);
                return;
            }
            var first = row.Elements<W.TableCell>().FirstOrDefault();
            double left, right;
            if (first != null && Span(row, first, out left, out right))
                _x = left + (right - left) * Indent(first.Elements<W.Paragraph>().FirstOrDefault());
        }

        public Range Range
        {
            get
            {
                var lines = _document.Lines();
                if (lines.Count == 0)
                    return new WordRange(_document, _document.Body, true, this);
                _line = Math.Min(_line, lines.Count - 1);
                var row = lines[_line] as W.TableRow;
                return new WordRange(_document, row == null ? lines[_line] : CellAt(row), true, this);
            }
        }

        /// <summary>Moves Count lines down (up when negative), stopping at the first or last line;
        /// gives the number of lines moved. Only Word's line unit is known here.</summary>
        public int MoveDown(ref object Unit, ref object Count, ref object Extend)
        {
            if (!(Unit == null || Unit is Missing || Convert.ToInt32(Unit) == (int)WdUnits.wdLine))
                throw new COMException("Only wdLine moves are known to this stand-in of Word.");
            int count = Count == null || Count is Missing ? 1 : Convert.ToInt32(Count);
            var lines = _document.Lines();
            int target = Math.Max(0, Math.Min(lines.Count - 1, _line + count));
            int moved = target - _line;
            _line = target;
            return moved;
        }

        /// <summary>Text added at the caret's paragraph of the body adds lines: the caret goes to the last.</summary>
        internal void LinesAdded(int count)
        {
            _line += count;
        }

        /// <summary>The cell of the row under the caret's x (the last cell when x lies past them).</summary>
        private W.TableCell CellAt(W.TableRow row)
        {
            var cells = row.Elements<W.TableCell>().ToList();
            foreach (var cell in cells)
            {
                double left, right;
                if (Span(row, cell, out left, out right) && _x < right)
                    return cell;
            }
            return cells.Last();
        }

        /// <summary>Where a cell lies across its table, as fractions of the grid's width.</summary>
        private static bool Span(W.TableRow row, W.TableCell cell, out double left, out double right)
        {
            left = right = 0;
            var table = row.Parent as W.Table;
            var grid = table?.GetFirstChild<W.TableGrid>()?.Elements<W.GridColumn>()
                .Select(c => double.TryParse(c.Width?.Value, out var w) ? w : 0).ToList() ?? new List<double>();
            int columns = Math.Max(grid.Count, row.Elements<W.TableCell>().Sum(c => GridSpan(c)));
            while (grid.Count < columns)
                grid.Add(0);
            if (grid.All(w => w <= 0))
                grid = grid.Select(w => 1.0).ToList();
            double total = grid.Sum();
            int column = 0;
            foreach (var c in row.Elements<W.TableCell>())
            {
                int span = GridSpan(c);
                if (c == cell)
                {
                    left = grid.Take(column).Sum() / total;
                    right = grid.Take(column + span).Sum() / total;
                    return true;
                }
                column += span;
            }
            return false;
        }

        private static int GridSpan(W.TableCell cell)
        {
            var span = cell.TableCellProperties?.GridSpan?.Val;
            return span != null && span.Value > 1 ? span.Value : 1;
        }

        /// <summary>Where a paragraph's text starts across its width: the middle when centred, the end when right-aligned.</summary>
        private static double Indent(W.Paragraph paragraph)
        {
            var justification = paragraph?.ParagraphProperties?.Justification?.Val;
            if (justification == null)
                return 0;
            if (justification.Value == W.JustificationValues.Center)
                return 0.5;
            if (justification.Value == W.JustificationValues.Right || justification.Value == W.JustificationValues.End)
                return 0.99;
            return 0;
        }
    }

    /// <summary>The body, a cell or a paragraph; as an insertion point (the selection's range) it
    /// stands at the end of its paragraph or cell and holds no text.</summary>
    internal class WordRange : Range
    {
        private readonly WordDocument _document;
        private readonly OpenXmlElement _element;
        private readonly bool _insertionPoint;
        private readonly WordSelection _selection;

        internal WordRange(WordDocument document, OpenXmlElement element, bool insertionPoint, WordSelection selection)
        {
            _document = document;
            _element = element;
            _insertionPoint = insertionPoint;
            _selection = selection;
        }

        /// <summary>Word's text of the range: a paragraph ends in "\r", a cell in "\r\a" (its last
        /// paragraph mark becomes the end-of-cell mark), a row in "\r\a"; tabs are "\t", line breaks "\v".</summary>
        public string Text
        {
            get { return _insertionPoint ? string.Empty : TextOf(_element); }
            set
            {
                var lines = (value ?? string.Empty).Replace("\r\n", "\r").Replace('\n', '\r').Split('\r');
                W.Paragraph paragraph;
                if (_insertionPoint)
                {
                    paragraph = _element as W.Paragraph ?? Last(_element);
                }
                else
                {
                    var first = _element.Elements<W.Paragraph>().FirstOrDefault();
                    paragraph = new W.Paragraph();
                    if (first?.ParagraphProperties != null)
                        paragraph.ParagraphProperties = (W.ParagraphProperties)first.ParagraphProperties.CloneNode(true);
                    foreach (var child in _element.ChildElements.Where(c => c is W.Paragraph || c is W.Table).ToList())
                        child.Remove();
                    _element.Append(paragraph);
                }
                var runProperties = paragraph.Elements<W.Run>().LastOrDefault()?.RunProperties;
                Append(paragraph, lines[0], runProperties);
                for (int i = 1; i < lines.Length; i++)
                {
                    var next = new W.Paragraph();
                    if (paragraph.ParagraphProperties != null)
                        next.ParagraphProperties = (W.ParagraphProperties)paragraph.ParagraphProperties.CloneNode(true);
                    Append(next, lines[i], runProperties);
                    paragraph.InsertAfterSelf(next);
                    paragraph = next;
                }
                if (_insertionPoint && _element is W.Paragraph && _selection != null)
                    _selection.LinesAdded(lines.Length - 1);
                _document.Saved = false;
            }
        }

        public Tables Tables
        {
            get { return new WordTables(_document, _insertionPoint ? new List<W.Table>() : _element.Elements<W.Table>().ToList()); }
        }

        private static W.Paragraph Last(OpenXmlElement cell)
        {
            var paragraph = cell.Elements<W.Paragraph>().LastOrDefault();
            if (paragraph == null)
                paragraph = cell.AppendChild(new W.Paragraph());
            return paragraph;
        }

        private static void Append(W.Paragraph paragraph, string text, W.RunProperties properties)
        {
            if (text.Length == 0)
                return;
            var run = new W.Run();
            if (properties != null)
                run.RunProperties = (W.RunProperties)properties.CloneNode(true);
            var chunk = string.Empty;
            foreach (var c in text + "\0")
            {
                if (c != '\t' && c != '\v' && c != '\a' && c != '\0')
                {
                    chunk += c;
                    continue;
                }
                if (chunk.Length > 0)
                    run.AppendChild(new W.Text(chunk) { Space = SpaceProcessingModeValues.Preserve });
                chunk = string.Empty;
                if (c == '\t')
                    run.AppendChild(new W.TabChar());
                else if (c == '\v')
                    run.AppendChild(new W.Break());
            }
            paragraph.AppendChild(run);
        }

        internal static string TextOf(OpenXmlElement element)
        {
            if (element is W.Paragraph)
                return ParagraphText((W.Paragraph)element) + "\r";
            var text = string.Concat(element.ChildElements.Select(child =>
                child is W.Paragraph || child is W.Table || child is W.TableRow || child is W.TableCell ? TextOf(child) : string.Empty));
            if (element is W.TableCell)
                return (text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text) + "\r\a";
            if (element is W.TableRow)
                return text + "\r\a";
            return text;
        }

        private static string ParagraphText(W.Paragraph paragraph)
        {
            var text = string.Empty;
            foreach (var run in paragraph.Descendants<W.Run>())
            {
                foreach (var e in run.ChildElements)
                {
                    if (e is W.Text)
                        text += ((W.Text)e).Text;
                    else if (e is W.TabChar)
                        text += "\t";
                    else if (e is W.Break)
                        text += "\v";
                }
            }
            return text;
        }
    }

    internal class WordTables : Tables
    {
        private readonly WordDocument _document;
        private readonly List<W.Table> _tables;

        internal WordTables(WordDocument document, List<W.Table> tables)
        {
            _document = document;
            _tables = tables;
        }

        public int Count
        {
            get { return _tables.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _tables.Select(t => (Table)new WordTable(_document, t)).GetEnumerator();
        }
    }

    internal class WordTable : Table
    {
        private readonly WordDocument _document;
        private readonly W.Table _table;

        internal WordTable(WordDocument document, W.Table table)
        {
            _document = document;
            _table = table;
        }

        public Rows Rows
        {
            get { return new WordCount(_table.Elements<W.TableRow>().Count()); }
        }

        /// <summary>The columns of the table's grid.</summary>
        public Columns Columns
        {
            get
            {
                var grid = _table.GetFirstChild<W.TableGrid>()?.Elements<W.GridColumn>().Count() ?? 0;
                return new WordCount(grid > 0 ? grid : _table.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().Count()).DefaultIfEmpty(0).Max());
            }
        }

        /// <summary>The Column-th cell of the Row-th row (both from 1), as Word numbers the cells of a row.</summary>
        public Cell Cell(int Row, int Column)
        {
            var row = Row >= 1 ? _table.Elements<W.TableRow>().ElementAtOrDefault(Row - 1) : null;
            var cell = row != null && Column >= 1 ? row.Elements<W.TableCell>().ElementAtOrDefault(Column - 1) : null;
            if (cell == null)
                throw new COMException("The requested member of the collection does not exist.");
            return new WordCell(_document, cell);
        }

        private class WordCell : Cell
        {
            private readonly WordDocument _document;
            private readonly W.TableCell _cell;

            internal WordCell(WordDocument document, W.TableCell cell)
            {
                _document = document;
                _cell = cell;
            }

            public Range Range
            {
                get { return new WordRange(_document, _cell, false, null); }
            }
        }
    }

    internal class WordCount : Rows, Columns
    {
        internal WordCount(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
