// Stand-in for NetOffice.WordApi's collections and the objects in them: paragraphs, comments and
// bookmarks of the in-memory Word document, and the kinds of content it does not hold (shapes,
// inline pictures, fields, hyperlinks, tables, equations), which are empty collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using NetOffice.WordApi.Enums;

namespace NetOffice.WordApi
{
    /// <summary>A 1-based Word collection.</summary>
    public class WordCollection<T> : COMObject, IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();

        public int Count { get { return Items.Count; } }

        public T this[object index]
        {
            get
            {
                int i = index is int ? (int)index : -1;
                if (i < 1 || i > Items.Count)
                    throw new COMException("The requested member of the collection does not exist: " + index);
                return Items[i - 1];
            }
        }

        public T First { get { return this[1]; } }
        public T Last { get { return this[Items.Count]; } }

        public IEnumerator<T> GetEnumerator()
        {
            // A copy, so that deleting items while walking them works as in Word.
            return Items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Paragraphs : WordCollection<Paragraph>
    {
        internal Paragraphs(Document document, int start, int end)
        {
            foreach (var p in document.ParagraphSpans(start, end))
                Items.Add(new Paragraph(document, p.Key, p.Value));
            Format = new ParagraphFormat();
        }

        public ParagraphFormat Format { get; set; }
    }

    public class Paragraph : COMObject
    {
        private readonly Document _document;

        internal Paragraph(Document document, int start, int end)
        {
            _document = document;
            Range = new Range(document, start, end);
        }

        public Range Range { get; private set; }
        public ParagraphFormat Format { get; } = new ParagraphFormat();

        public object Style
        {
            get { return Range.Style; }
            set { Range.Style = value; }
        }

        public Paragraph Next(object count = null)
        {
            int end = Range.End;
            return end >= _document.Length ? null : new Paragraph(_document, end, _document.ParagraphEnd(end));
        }

        public Paragraph Previous(object count = null)
        {
            int start = Range.Start;
            if (start == 0)
                return null;
            int s = _document.ParagraphStart(start - 1);
            return new Paragraph(_document, s, start);
        }
    }

    /// <summary>The document's comments. A comment's reference mark ('\x05') stands in the text just
    /// after the commented span, so each comment moves later positions by one, as in Word.</summary>
    public class Comments : WordCollection<Comment>
    {
        private readonly Document _document;

        internal Comments(Document document)
        {
            _document = document;
        }

        public Comment Add(Range range, object text = null)
        {
            int mark = range.End;
            _document.Replace(mark, mark, "\x05");
            var comment = new Comment(_document, range.Start, mark, mark, text as string ?? "");
            Items.Add(comment);
            Items.Sort((a, b) => a.MarkPosition.CompareTo(b.MarkPosition));
            return comment;
        }

        internal void Remove(Comment comment)
        {
            Items.Remove(comment);
        }

        internal void Shift(int start, int end, int delta)
        {
            foreach (var c in Items)
                c.Shift(start, end, delta);
        }
    }

    public class Comment : COMObject
    {
        private readonly Document _document;
        // The comment's own story, holding its text.
        private readonly Document _story;
        private int _scopeStart, _scopeEnd;

        internal Comment(Document document, int scopeStart, int scopeEnd, int mark, string text)
        {
            _document = document;
            _scopeStart = scopeStart;
            _scopeEnd = scopeEnd;
            MarkPosition = mark;
            _story = new Document(document.Application, "");
            _story.Replace(0, 0, text);
        }

        internal int MarkPosition { get; private set; }

        /// <summary>The text of the comment.</summary>
        public Range Range { get { return new Range(_story, 0, _story.Length - 1); } }
        public string Author { get; set; }

        /// <summary>The commented span of the document.</summary>
        public Range Scope { get { return new Range(_document, _scopeStart, _scopeEnd); } }

        /// <summary>The span of the reference mark.</summary>
        public Range Reference { get { return new Range(_document, MarkPosition, MarkPosition + 1); } }

        public void Delete()
        {
            _document.Comments.Remove(this);
            _document.Replace(MarkPosition, MarkPosition + 1, "");
        }

        internal void Shift(int start, int end, int delta)
        {
            _scopeStart = Document.Shift(_scopeStart, start, end, delta);
            _scopeEnd = Document.Shift(_scopeEnd, start, end, delta);
            MarkPosition = Document.Shift(MarkPosition, start, end, delta);
        }
    }

    public class Bookmarks : WordCollection<Bookmark>
    {
        private readonly Document _document;

        internal Bookmarks(Document document)
        {
            _document = document;
        }

        /// <summary>Marks a span under a name; a bookmark of the same name moves there.</summary>
        public Bookmark Add(string name, object range = null)
        {
            var span = range as Span;
            int start = span != null ? span.Start : 0, end = span != null ? span.End : 0;
            Items.RemoveAll(b => b.Name == name);
            var bookmark = new Bookmark(_document, name, start, end);
            Items.Add(bookmark);
            return bookmark;
        }

        public bool Exists(string name)
        {
            return Items.Any(b => b.Name == name);
        }

        internal void Remove(Bookmark bookmark)
        {
            Items.Remove(bookmark);
        }

        internal void Shift(int start, int end, int delta)
        {
            foreach (var b in Items)
                b.Shift(start, end, delta);
        }
    }

    public class Bookmark : COMObject
    {
        private readonly Document _document;
        private int _start, _end;

        internal Bookmark(Document document, string name, int start, int end)
        {
            _document = document;
            Name = name;
            _start = start;
            _end = end;
        }

        public string Name { get; private set; }
        public int Start { get { return _start; } }
        public int End { get { return _end; } }
        public Range Range { get { return new Range(_document, _start, _end); } }

        public void Delete()
        {
            _document.Bookmarks.Remove(this);
        }

        internal void Shift(int start, int end, int delta)
        {
            _start = Document.Shift(_start, start, end, delta);
            _end = Document.Shift(_end, start, end, delta);
        }
    }

    /// <summary>Floating shapes; the stand-in's documents hold none.</summary>
    public class Shapes : WordCollection<Shape>
    {
    }

    public class ShapeRange : WordCollection<Shape>
    {
    }

    public class Shape : COMObject
    {
        public NetOffice.OfficeApi.Enums.MsoShapeType Type { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public Range Anchor { get; set; }
        public LinkFormat LinkFormat { get; } = new LinkFormat();

        public void Select(object replace = null)
        {
            Anchor.Select();
        }

        public void Delete()
        {
        }
    }

    /// <summary>Inline pictures and objects; the stand-in's documents hold none.</summary>
    public class InlineShapes : WordCollection<InlineShape>
    {
    }

    public class InlineShape : COMObject
    {
        public WdInlineShapeType Type { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public Range Range { get; set; }
        public LinkFormat LinkFormat { get; } = new LinkFormat();
        public PictureFormat PictureFormat { get; } = new PictureFormat();

        public void Select()
        {
            Range.Select();
        }

        public void Delete()
        {
        }
    }

    public class PictureFormat : COMObject
    {
        public float CropLeft { get; set; }
        public float CropRight { get; set; }
        public float CropTop { get; set; }
        public float CropBottom { get; set; }
    }

    public class LinkFormat : COMObject
    {
        public bool AutoUpdate { get; set; }
        public string SourceFullName { get; set; }
        public bool SavePictureWithDocument { get; set; }
    }

    /// <summary>Fields (EQ and others); the stand-in's documents hold none.</summary>
    public class Fields : WordCollection<Field>
    {
    }

    public class Field : COMObject
    {
        public WdFieldType Type { get; set; }
        public Range Code { get; set; }
        public Range Result { get; set; }

        public void Select()
        {
            Result.Select();
        }

        public void Copy()
        {
            Result.Copy();
        }

        public void Delete()
        {
        }
    }

    /// <summary>Hyperlinks; the stand-in keeps a link's text as plain text.</summary>
    public class Hyperlinks : WordCollection<Hyperlink>
    {
    }

    public class Hyperlink : COMObject
    {
        public string Address { get; set; }

        public void Delete()
        {
        }
    }

    /// <summary>Tables; the stand-in reads a table's paragraphs as plain paragraphs.</summary>
    public class Tables : WordCollection<Table>
    {
    }

    public class Table : COMObject
    {
        public Application Application { get; set; }
        public Range Range { get; set; }
        public Rows Rows { get; } = new Rows();
        public Columns Columns { get; } = new Columns();

        public void Select()
        {
            Range.Select();
        }

        public void Delete()
        {
        }
    }

    public class Rows : WordCollection<Row>
    {
    }

    public class Columns : WordCollection<Column>
    {
    }

    public class Row : COMObject
    {
        public Cells Cells { get; } = new Cells();
    }

    public class Column : COMObject
    {
        public Cells Cells { get; } = new Cells();
    }

    public class Cells : WordCollection<Cell>
    {
    }

    public class Cell : COMObject
    {
        public Range Range { get; set; }
    }

    /// <summary>Equations (OMath). BuildUp turns linear-format text into a professional equation;
    /// the stand-in lays out none, so each added equation keeps its linear text.</summary>
    public class OMaths : WordCollection<OMath>
    {
        public OMath Add(Range range)
        {
            var math = new OMath { Range = range };
            Items.Add(math);
            return math;
        }

        public void BuildUp()
        {
        }
    }

    public class OMath : COMObject
    {
        public Range Range { get; set; }

        /// <summary>Turns the equation back into plain text; the stand-in's equations are text already.</summary>
        public void ConvertToNormalText()
        {
        }
    }
}
