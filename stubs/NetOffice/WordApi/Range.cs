// Stand-in for NetOffice.WordApi's Range and Selection over the in-memory Word document: a span
// [Start, End) of the main text story with the members the parts call.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    /// <summary>What Range and Selection share: a span of one document.</summary>
    public abstract class Span : COMObject
    {
        private Find _find;

        internal Span(Document document)
        {
            Document = document;
        }

        public Document Document { get; private set; }
        public Application Application { get { return Document.Application; } }

        public abstract int Start { get; set; }
        public abstract int End { get; set; }

        internal abstract void SetSpan(int start, int end);

        public string Text
        {
            get { return Document.GetText(Start, End); }
            set
            {
                int start = Start;
                Document.Replace(start, End, value);
                SetSpan(start, start + (value ?? "").Length);
            }
        }

        /// <summary>The paragraph style of the span: the Style when every paragraph it touches has
        /// the same one, else null. Setting a name, Style or WdBuiltinStyle the document lacks fails
        /// as in Word.</summary>
        public object Style
        {
            get
            {
                var styles = Document.ParagraphSpans(Start, End).Select(p => Document.ParagraphStyle(p.Key)).Distinct().ToList();
                return styles.Count == 1 ? styles[0] : null;
            }
            set
            {
                var style = Document.Styles.Find(value);
                if (style == null)
                    throw new COMException("The requested member of the collection does not exist: " + value);
                if (style.Type == WdStyleType.wdStyleTypeCharacter)
                    return;
                foreach (var p in Document.ParagraphSpans(Start, End))
                    Document.SetParagraphStyle(p.Value, style);
            }
        }

        public Paragraphs Paragraphs { get { return new Paragraphs(Document, Start, End); } }
        public Tables Tables { get { return new Tables(); } }
        public Fields Fields { get { return new Fields(); } }
        public Hyperlinks Hyperlinks { get { return new Hyperlinks(); } }
        public InlineShapes InlineShapes { get { return new InlineShapes(); } }
        public ShapeRange ShapeRange { get { return new ShapeRange(); } }
        public OMaths OMaths { get { return Document.OMaths; } }
        public Find Find { get { return _find ?? (_find = new Find(this)); } }
        public ListFormat ListFormat { get { return new ListFormat(); } }
        public Font Font { get; } = new Font();
        public Shading Shading { get; } = new Shading();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public void SetRange(int start, int end)
        {
            SetSpan(start, end);
        }

        public void InsertBefore(string text)
        {
            int start = Start, end = End;
            Document.Replace(start, start, text);
            SetSpan(start, end + (text ?? "").Length);
        }

        public void InsertAfter(string text)
        {
            int start = Start, end = End;
            Document.Replace(end, end, text);
            SetSpan(start, end + (text ?? "").Length);
        }

        public void InsertParagraphAfter()
        {
            InsertAfter("\r");
        }

        public int Delete(object unit = null, object count = null)
        {
            int start = Start, end = End;
            if (start == end)
                end = Math.Min(start + 1, Document.Length - 1);
            Document.Replace(start, end, "");
            SetSpan(start, start);
            return end - start;
        }

        public void Collapse(object direction = null)
        {
            if (direction is WdCollapseDirection && (WdCollapseDirection)direction == WdCollapseDirection.wdCollapseEnd)
                SetSpan(End, End);
            else
                SetSpan(Start, Start);
        }

        /// <summary>Collapses the span and moves it by count characters or paragraphs (a line is
        /// a paragraph: the stand-in wraps no lines); returns the units moved.</summary>
        public int Move(object unit = null, object count = null)
        {
            int n = count is int ? (int)count : 1;
            int pos = n < 0 ? Start : End;
            int moved = 0;
            var u = unit is WdUnits ? (WdUnits)unit : WdUnits.wdCharacter;
            while (moved < Math.Abs(n))
            {
                int next = Step(pos, u, n < 0 ? -1 : 1);
                if (next == pos)
                    break;
                pos = next;
                moved++;
            }
            SetSpan(pos, pos);
            return n < 0 ? -moved : moved;
        }

        internal int Step(int pos, WdUnits unit, int direction)
        {
            int last = Document.Length - 1;
            if (unit == WdUnits.wdLine || unit == WdUnits.wdParagraph)
            {
                int start = Document.ParagraphStart(pos);
                int column = pos - start;
                int target = direction > 0 ? Document.ParagraphEnd(pos) : start - 1;
                if (target < 0 || target > last)
                    return pos;
                int targetStart = Document.ParagraphStart(target);
                return Math.Min(targetStart + column, Document.ParagraphEnd(targetStart) - 1);
            }
            return Math.Max(0, Math.Min(last, pos + direction));
        }

        public int MoveLeft(object unit = null, object count = null, object extend = null)
        {
            return -Move(unit ?? WdUnits.wdCharacter, -(count is int ? (int)count : 1));
        }

        public int MoveRight(object unit = null, object count = null, object extend = null)
        {
            return Move(unit ?? WdUnits.wdCharacter, count is int ? (int)count : 1);
        }

        public int MoveUp(object unit = null, object count = null, object extend = null)
        {
            return -Move(WdUnits.wdLine, -(count is int ? (int)count : 1));
        }

        public int MoveDown(object unit = null, object count = null, object extend = null)
        {
            return Move(WdUnits.wdLine, count is int ? (int)count : 1);
        }

        /// <summary>Positions of the span's start on a page as the stand-in lays it out: one line per
        /// paragraph, 15.6 pt apart from a 72 pt top margin, 10.5 pt per character from a 90 pt
        /// left margin, on one page.</summary>
        public object get_Information(WdInformation type)
        {
            int start = Document.ParagraphStart(Start);
            int line = Document.GetText(0, start).Count(c => c == '\r');
            switch (type)
            {
                case WdInformation.wdVerticalPositionRelativeToPage:
                    return 72f + 15.6f * line;
                case WdInformation.wdHorizontalPositionRelativeToPage:
                    return 90f + 10.5f * (Start - start);
                case WdInformation.wdFirstCharacterLineNumber:
                    return line + 1;
                case WdInformation.wdFirstCharacterColumnNumber:
                    return Start - start + 1;
                case WdInformation.wdActiveEndPageNumber:
                case WdInformation.wdActiveEndAdjustedPageNumber:
                case WdInformation.wdNumberOfPagesInDocument:
                    return 1;
                case WdInformation.wdWithInTable:
                    return false;
                default:
                    throw new COMException("The stand-in Word does not report " + type + ".");
            }
        }

        public object Information(WdInformation type)
        {
            return get_Information(type);
        }

        /// <summary>Cuts the span's text to the stand-in's clipboard.</summary>
        public void Cut()
        {
            Copy();
            Delete();
        }

        /// <summary>Word copies the span as a picture; the stand-in draws no pictures.</summary>
        public void CopyAsPicture()
        {
            throw new NotSupportedException("The Word stand-in draws no pictures.");
        }

        /// <summary>Word's picture of the span as an enhanced metafile; the stand-in draws no pictures.</summary>
        public object EnhMetaFileBits
        {
            get { throw new NotSupportedException("The Word stand-in draws no pictures."); }
        }

        public void Copy()
        {
            Application.Clipboard = Text;
        }

        public void Paste()
        {
            Text = Application.Clipboard ?? "";
            SetSpan(End, End);
        }

        public void PasteSpecial(object iconIndex = null, object link = null, object placement = null, object displayAsIcon = null,
            object dataType = null, object iconFileName = null, object iconLabel = null)
        {
            Paste();
        }
    }

    public class Range : Span
    {
        private int _start, _end;

        internal Range(Document document, int start, int end) : base(document)
        {
            SetSpan(start, end);
        }

        public override int Start { get { return _start; } set { SetSpan(value, Math.Max(value, _end)); } }
        public override int End { get { return _end; } set { SetSpan(Math.Min(_start, value), value); } }

        internal override void SetSpan(int start, int end)
        {
            Document.Clamp(ref start, ref end);
            _start = start;
            _end = end;
        }

        /// <summary>Makes the span the window's selection.</summary>
        public void Select()
        {
            Document.Activate();
            Document.Selection.SetSpan(_start, _end);
        }

        public Range Duplicate { get { return new Range(Document, _start, _end); } }
    }

    /// <summary>The selection in a document's window.</summary>
    public class Selection : Span
    {
        private int _start, _end;

        internal Selection(Document document) : base(document)
        {
        }

        public override int Start { get { return _start; } set { SetSpan(value, Math.Max(value, _end)); } }
        public override int End { get { return _end; } set { SetSpan(Math.Min(_start, value), value); } }

        public Range Range { get { return new Range(Document, _start, _end); } }

        internal override void SetSpan(int start, int end)
        {
            Document.Clamp(ref start, ref end);
            bool changed = start != _start || end != _end;
            _start = start;
            _end = end;
            if (changed)
                Application.RaiseWindowSelectionChange(this);
        }

        public void WholeStory()
        {
            SetSpan(0, Document.Length);
        }

        /// <summary>Gives the selected paragraphs back their Normal style, as Word's clear formatting does.</summary>
        public void ClearFormatting()
        {
            foreach (var p in Document.ParagraphSpans(_start, _end))
                Document.SetParagraphStyle(p.Value, Document.Styles.Normal);
        }

        public void TypeText(string text)
        {
            Text = text;
            SetSpan(End, End);
        }

        public void TypeParagraph()
        {
            TypeText("\r");
        }
    }
}
