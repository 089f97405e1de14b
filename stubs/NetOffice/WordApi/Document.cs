// Stand-in for NetOffice.WordApi's Document and Style, and for the Word document behind them: the
// main text story is held in memory as Word numbers it (one character per position, '\r' ending each
// paragraph, '\v' a manual line break, '\x05' a comment's reference mark), and each paragraph mark
// carries its paragraph's style. Opening and saving go through DocxFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    public class Document : COMObject
    {
        private readonly StringBuilder _text = new StringBuilder();
        // Style of each character; the one at a paragraph mark is that paragraph's style.
        private readonly List<Style> _charStyles = new List<Style>();
        private Selection _selection;
        private string _fullName;

        internal Document(Application application, string name)
        {
            Application = application;
            _fullName = name;
            Styles = new Styles(this);
            Comments = new Comments(this);
            Bookmarks = new Bookmarks(this);
            Shapes = new Shapes();
            InlineShapes = new InlineShapes();
            OMaths = new OMaths();
            Replace(0, 0, "");
        }

        public Application Application { get; private set; }
        public Styles Styles { get; private set; }
        public Comments Comments { get; private set; }
        public Bookmarks Bookmarks { get; private set; }
        public Shapes Shapes { get; private set; }
        public InlineShapes InlineShapes { get; private set; }
        public OMaths OMaths { get; private set; }

        /// <summary>Path and name of the file; only the name while the document was never saved.</summary>
        public string FullName { get { return _fullName; } }
        public string Name { get { return System.IO.Path.GetFileName(_fullName.Replace('\\', '/')); } }
        public string Path
        {
            get
            {
                var slash = Math.Max(_fullName.LastIndexOf('\\'), _fullName.LastIndexOf('/'));
                return slash < 0 ? "" : _fullName.Substring(0, slash);
            }
        }

        public bool Saved { get; set; }

        public Range Content { get { return new Range(this, 0, Length); } }
        public Paragraphs Paragraphs { get { return new Paragraphs(this, 0, Length); } }
        public Tables Tables { get { return new Tables(); } }
        public Fields Fields { get { return new Fields(); } }

        public Range Range(object start = null, object end = null)
        {
            int s = start is int ? (int)start : 0;
            int e = end is int ? (int)end : Length;
            return new Range(this, s, e);
        }

        /// <summary>The selection in the document's window.</summary>
        internal Selection Selection
        {
            get { return _selection ?? (_selection = new Selection(this)); }
        }

        public void Activate()
        {
            Application.Documents.Activate(this);
        }

        /// <summary>Copies the styles of a template (.dotx/.docx) into the document, replacing
        /// styles of the same name.</summary>
        public void CopyStylesFromTemplate(string template)
        {
            foreach (var style in DocxFile.ReadStyles(template))
                Styles.AddOrReplace(style.NameLocal, style.Type, style.StyleId);
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(Path))
                throw new COMException("The document has no file yet: use SaveAs.");
            DocxFile.Write(this, _fullName);
            Saved = true;
        }

        /// <summary>Writes the document as an Open XML package; the file becomes the document's file.</summary>
        public void SaveAs(object fileName = null, object fileFormat = null, object lockComments = null, object password = null,
            object addToRecentFiles = null, object writePassword = null, object readOnlyRecommended = null,
            object embedTrueTypeFonts = null, object saveNativePictureFormat = null, object saveFormsData = null,
            object saveAsAOCELetter = null)
        {
            var file = fileName as string;
            if (string.IsNullOrEmpty(file))
                file = _fullName;
            DocxFile.Write(this, file);
            _fullName = file;
            Saved = true;
        }

        public void SaveAs2(object fileName = null, object fileFormat = null)
        {
            SaveAs(fileName, fileFormat);
        }

        /// <summary>Word writes PDF and XPS through its layout engine, which the stand-in has not.</summary>
        public void ExportAsFixedFormat(string outputFileName, WdExportFormat exportFormat, bool openAfterExport = false,
            object optimizeFor = null, object range = null, int from = 1, int to = 1, object item = null,
            bool includeDocProps = false, bool keepIRM = true, object createBookmarks = null,
            bool docStructureTags = true, bool bitmapMissingFonts = true, bool useISO19005_1 = false, object fixedFormatExtClassPtr = null)
        {
            throw new NotSupportedException("The Word stand-in lays out no pages, so it exports no " + exportFormat + ".");
        }

        /// <summary>Word takes back the last actions; the stand-in keeps no undo history, so there is
        /// nothing to take back.</summary>
        public bool Undo(object times = null)
        {
            return false;
        }

        public void Close(object saveChanges = null, object originalFormat = null, object routeDocument = null)
        {
            if (saveChanges is bool && (bool)saveChanges && !string.IsNullOrEmpty(Path))
                Save();
            Application.Documents.Remove(this);
        }

        #region text story

        internal int Length { get { return _text.Length; } }

        internal string GetText(int start, int end)
        {
            Clamp(ref start, ref end);
            return _text.ToString(start, end - start);
        }

        internal char CharAt(int pos)
        {
            return _text[pos];
        }

        internal void Clamp(ref int start, ref int end)
        {
            start = Math.Max(0, Math.Min(start, Length));
            end = Math.Max(start, Math.Min(end, Length));
        }

        /// <summary>Start of the paragraph holding pos.</summary>
        internal int ParagraphStart(int pos)
        {
            pos = Math.Min(pos, Length);
            int i = pos - 1;
            while (i >= 0 && _text[i] != '\r')
                i--;
            return i + 1;
        }

        /// <summary>End (after the mark) of the paragraph holding pos.</summary>
        internal int ParagraphEnd(int pos)
        {
            for (int i = Math.Max(0, pos); i < Length; i++)
                if (_text[i] == '\r')
                    return i + 1;
            return Length;
        }

        internal Style ParagraphStyle(int pos)
        {
            return _charStyles[ParagraphEnd(pos) - 1];
        }

        /// <summary>The paragraphs [start, end) of those that overlap a span; a collapsed span gives
        /// the paragraph holding it.</summary>
        internal List<KeyValuePair<int, int>> ParagraphSpans(int start, int end)
        {
            Clamp(ref start, ref end);
            var spans = new List<KeyValuePair<int, int>>();
            int p = ParagraphStart(Math.Min(start, Length - 1));
            do
            {
                int pe = ParagraphEnd(p);
                spans.Add(new KeyValuePair<int, int>(p, pe));
                p = pe;
            } while (p < end && p < Length);
            return spans;
        }

        internal void SetParagraphStyle(int paragraphEnd, Style style)
        {
            _charStyles[paragraphEnd - 1] = style;
        }

        /// <summary>Replaces [start, end) by text. New characters take the style of the paragraph
        /// they land in; objects anchored after the change move with the text; the story always
        /// ends with a paragraph mark.</summary>
        internal void Replace(int start, int end, string text)
        {
            Clamp(ref start, ref end);
            text = text ?? "";
            _text.Remove(start, end - start);
            _charStyles.RemoveRange(start, end - start);
            if (_text.Length == 0 || _text[_text.Length - 1] != '\r')
            {
                _text.Append('\r');
                _charStyles.Add(_charStyles.Count > 0 ? _charStyles[_charStyles.Count - 1] : Styles.Normal);
            }
            var style = ParagraphStyle(start);
            _text.Insert(start, text);
            _charStyles.InsertRange(start, Enumerable.Repeat(style, text.Length));
            int delta = text.Length - (end - start);
            Comments.Shift(start, end, delta);
            Bookmarks.Shift(start, end, delta);
            Saved = false;
        }

        /// <summary>Replaces the whole story by paragraphs with their styles (a file just read).</summary>
        internal void Load(IEnumerable<KeyValuePair<string, Style>> paragraphs)
        {
            _text.Clear();
            _charStyles.Clear();
            foreach (var p in paragraphs)
            {
                _text.Append(p.Key).Append('\r');
                _charStyles.AddRange(Enumerable.Repeat(p.Value, p.Key.Length + 1));
            }
            if (_text.Length == 0)
            {
                _text.Append('\r');
                _charStyles.Add(Styles.Normal);
            }
        }

        /// <summary>A position after an edit of [start, end) shifted by delta.</summary>
        internal static int Shift(int pos, int start, int end, int delta)
        {
            if (pos >= end)
                return pos + delta;
            return pos > start ? start : pos;
        }

        #endregion
    }

    public class Style : COMObject
    {
        internal Style(string nameLocal, WdStyleType type, string styleId)
        {
            NameLocal = nameLocal;
            Type = type;
            StyleId = styleId;
        }

        public string NameLocal { get; internal set; }
        public WdStyleType Type { get; internal set; }
        internal string StyleId { get; set; }

        public override string ToString()
        {
            return NameLocal;
        }
    }

    public class Styles : COMObject, IEnumerable<Style>
    {
        private readonly List<Style> _styles = new List<Style>();

        internal Styles(Document document)
        {
            Normal = AddOrReplace("Normal", WdStyleType.wdStyleTypeParagraph, "Normal");
        }

        internal Style Normal { get; private set; }

        public int Count { get { return _styles.Count; } }

        /// <summary>A style by name, by WdBuiltinStyle or by 1-based index; Word fails on a name the
        /// document lacks.</summary>
        public Style this[object index]
        {
            get
            {
                var style = Find(index);
                if (style == null)
                    throw new COMException("The requested member of the collection does not exist: " + index);
                return style;
            }
        }

        internal Style Find(object index)
        {
            if (index is Style)
                return Find(((Style)index).NameLocal);
            if (index is WdBuiltinStyle)
                return (WdBuiltinStyle)index == WdBuiltinStyle.wdStyleNormal ? Normal : null;
            if (index is int)
                return (int)index >= 1 && (int)index <= _styles.Count ? _styles[(int)index - 1] : null;
            var name = index as string;
            return name == null ? null : _styles.FirstOrDefault(s => string.Equals(s.NameLocal, name, StringComparison.OrdinalIgnoreCase));
        }

        internal Style AddOrReplace(string name, WdStyleType type, string styleId)
        {
            var style = Find(name);
            if (style != null)
            {
                style.Type = type;
                return style;
            }
            style = new Style(name, type, styleId);
            _styles.Add(style);
            return style;
        }

        public IEnumerator<Style> GetEnumerator()
        {
            return _styles.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
