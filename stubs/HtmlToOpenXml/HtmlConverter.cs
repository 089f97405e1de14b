// Stand-in for HtmlToOpenXml (NotesFor.HtmlToOpenXml.HtmlConverter): HTML into WordprocessingML in
// its plainest form. Block elements (p, div, h1-h6, li, blockquote, pre) become paragraphs with
// their alignment; tables become tables (border, width, colspan, cell width in pixels); b/strong,
// i/em, u and their span styles become run properties; br a line break; list items are numbered
// ("1. ") or bulleted ("• ") in their text. Images, fonts and colours are left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace NotesFor.HtmlToOpenXml
{
    public class HtmlConverter
    {
        private readonly MainDocumentPart _mainPart;

        public HtmlConverter(MainDocumentPart mainPart)
        {
            _mainPart = mainPart ?? throw new ArgumentNullException(nameof(mainPart));
        }

        /// <summary>Converts the HTML and appends it to the document's body (before its section
        /// properties, which stay last).</summary>
        public void ParseHtml(string html)
        {
            var body = _mainPart.Document.Body;
            var section = body.Elements<SectionProperties>().LastOrDefault();
            section?.Remove();
            foreach (var element in new Writer().Blocks(HtmlTree.Parse(html ?? string.Empty).Children))
                body.Append(element);
            if (section != null)
                body.Append(section);
        }

        /// <summary>Walks the HTML tree, collecting inline content into the current paragraph.</summary>
        private class Writer
        {
            private static readonly HashSet<string> BlockNames = new HashSet<string>
                { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "blockquote", "pre", "center", "ol", "ul", "table", "hr" };

            private List<OpenXmlElement> _output;
            private Paragraph _paragraph;
            private JustificationValues? _align;

            public List<OpenXmlElement> Blocks(IEnumerable<HtmlNode> nodes, JustificationValues? align = null)
            {
                var outer = new { Output = _output, Paragraph = _paragraph, Align = _align };
                _output = new List<OpenXmlElement>();
                _paragraph = null;
                _align = align;
                foreach (var node in nodes)
                    Node(node, new Format());
                Flush();
                var result = _output;
                _output = outer.Output;
                _paragraph = outer.Paragraph;
                _align = outer.Align;
                return result;
            }

            private void Node(HtmlNode node, Format format)
            {
                if (node.Name == null)
                {
                    Text(node.Text, format);
                    return;
                }
                switch (node.Name)
                {
                    case "head": case "script": case "style": case "title": case "img":
                        return;
                    case "br":
                        CurrentParagraph().Append(new Run(format.Properties(), new Break()));
                        return;
                    case "table":
                        Flush();
                        _output.Add(Table(node));
                        return;
                    case "ol": case "ul":
                        Flush();
                        int number = 0;
                        foreach (var li in node.Children.Where(c => c.Name == "li"))
                        {
                            var prefix = node.Name == "ol" ? ++number + ". " : "\u2022 ";
                            Block(li, format, prefix);
                        }
                        return;
                }
                var inner = format.With(node);
                if (BlockNames.Contains(node.Name))
                {
                    Block(node, inner, null);
                    return;
                }
                foreach (var child in node.Children)
                    Node(child, inner);
            }

            private void Block(HtmlNode node, Format format, string prefix)
            {
                Flush();
                var outerAlign = _align;
                _align = Alignment(node) ?? _align;
                if (prefix != null)
                    CurrentParagraph().Append(new Run(format.Properties(), new Text(prefix) { Space = SpaceProcessingModeValues.Preserve }));
                foreach (var child in node.Children)
                    Node(child, node.Name == "pre" ? format.Preformatted() : format);
                Flush();
                _align = outerAlign;
            }

            private void Text(string text, Format format)
            {
                if (!format.Pre)
                {
                    text = Regex.Replace(text, "[ \t\r\n]+", " ");
                    if (_paragraph == null || !_paragraph.Elements<Run>().Any())
                        text = text.TrimStart(' ');
                    if (text.Length == 0)
                        return;
                }
                var lines = text.Split('\n');
                var run = new Run(format.Properties());
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0)
                        run.Append(new Break());
                    if (lines[i].Length > 0)
                        run.Append(new Text(lines[i].TrimEnd('\r')) { Space = SpaceProcessingModeValues.Preserve });
                }
                CurrentParagraph().Append(run);
            }

            private Paragraph CurrentParagraph()
            {
                if (_paragraph == null)
                {
                    _paragraph = new Paragraph();
                    if (_align != null)
                        _paragraph.Append(new ParagraphProperties(new Justification { Val = _align.Value }));
                }
                return _paragraph;
            }

            private void Flush()
            {
                if (_paragraph != null)
                    _output.Add(_paragraph);
                _paragraph = null;
            }

            private Table Table(HtmlNode node)
            {
                var rows = Descend(node, "tr").ToList();
                var table = new Table();
                var properties = new TableProperties();
                var width = node.Attr("width");
                if (width != null && width.EndsWith("%"))
                    properties.Append(new TableWidth { Type = TableWidthUnitValues.Pct, Width = ((int)(Number(width) * 50)).ToString() });
                else if (width != null)
                    properties.Append(new TableWidth { Type = TableWidthUnitValues.Dxa, Width = ((int)(Number(width) * 15)).ToString() });
                if (Number(node.Attr("border")) > 0)
                {
                    properties.Append(new TableBorders(
                        new TopBorder { Val = BorderValues.Single, Size = 4 }, new LeftBorder { Val = BorderValues.Single, Size = 4 },
                        new BottomBorder { Val = BorderValues.Single, Size = 4 }, new RightBorder { Val = BorderValues.Single, Size = 4 },
                        new InsideHorizontalBorder { Val = BorderValues.Single, Size = 4 }, new InsideVerticalBorder { Val = BorderValues.Single, Size = 4 }));
                }
                table.Append(properties);

                int columns = Math.Max(1, rows.Select(r => Cells(r).Sum(Span)).DefaultIfEmpty(1).Max());
                var grid = new TableGrid();
                for (int i = 0; i < columns; i++)
                    grid.Append(new GridColumn());
                table.Append(grid);

                foreach (var tr in rows)
                {
                    var row = new TableRow();
                    foreach (var td in Cells(tr))
                    {
                        var cell = new TableCell();
                        var cellProperties = new TableCellProperties();
                        var cellWidth = td.Attr("width");
                        if (cellWidth != null && !cellWidth.EndsWith("%"))
                            cellProperties.Append(new TableCellWidth { Type = TableWidthUnitValues.Dxa, Width = ((int)(Number(cellWidth) * 15)).ToString() });
                        if (Span(td) > 1)
                            cellProperties.Append(new GridSpan { Val = Span(td) });
                        if (cellProperties.HasChildren)
                            cell.Append(cellProperties);
                        var content = Blocks(td.Children, Alignment(td) ?? Alignment(tr));
                        // A cell ends with a paragraph, as Word requires.
                        if (!(content.LastOrDefault() is Paragraph))
                            content.Add(new Paragraph());
                        cell.Append(content);
                        row.Append(cell);
                    }
                    if (row.HasChildren)
                        table.Append(row);
                }
                return table;
            }

            /// <summary>The rows of this table, not of tables inside its cells.</summary>
            private static IEnumerable<HtmlNode> Descend(HtmlNode node, string name)
            {
                foreach (var child in node.Children)
                {
                    if (child.Name == name)
                        yield return child;
                    else if (child.Name == "thead" || child.Name == "tbody" || child.Name == "tfoot")
                        foreach (var inner in Descend(child, name))
                            yield return inner;
                }
            }

            private static IEnumerable<HtmlNode> Cells(HtmlNode tr)
            {
                return tr.Children.Where(c => c.Name == "td" || c.Name == "th");
            }

            private static int Span(HtmlNode td)
            {
                return Math.Max(1, (int)Number(td.Attr("colspan")));
            }

            private static JustificationValues? Alignment(HtmlNode node)
            {
                var align = node.Attr("align") ?? node.Style("text-align");
                switch (align?.ToLowerInvariant())
                {
                    case "center": return JustificationValues.Center;
                    case "right": return JustificationValues.Right;
                    case "left": return JustificationValues.Left;
                    case "justify": return JustificationValues.Both;
                    default: return node.Name == "center" ? JustificationValues.Center : (JustificationValues?)null;
                }
            }

            private static double Number(string value)
            {
                var match = Regex.Match(value ?? "", @"\d+(\.\d+)?");
                return match.Success ? double.Parse(match.Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
        }

        /// <summary>The character formatting in force: bold, italic, underline, preformatted.</summary>
        private class Format
        {
            public bool Bold, Italic, Underline, Pre;

            public Format With(HtmlNode node)
            {
                var f = (Format)MemberwiseClone();
                switch (node.Name)
                {
                    case "b": case "strong": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "th":
                        f.Bold = true; break;
                    case "i": case "em":
                        f.Italic = true; break;
                    case "u": case "ins":
                        f.Underline = true; break;
                }
                var weight = node.Style("font-weight");
                if (weight == "bold" || weight == "bolder" || Regex.IsMatch(weight ?? "", "^[6-9]00$"))
                    f.Bold = true;
                if (node.Style("font-style") == "italic")
                    f.Italic = true;
                if ((node.Style("text-decoration") ?? "").Contains("underline"))
                    f.Underline = true;
                return f;
            }

            public Format Preformatted()
            {
                var f = (Format)MemberwiseClone();
                f.Pre = true;
                return f;
            }

            public RunProperties Properties()
            {
                var p = new RunProperties();
                if (Bold)
                    p.Append(new Bold());
                if (Italic)
                    p.Append(new Italic());
                if (Underline)
                    p.Append(new Underline { Val = UnderlineValues.Single });
                return p;
            }
        }
    }
}
