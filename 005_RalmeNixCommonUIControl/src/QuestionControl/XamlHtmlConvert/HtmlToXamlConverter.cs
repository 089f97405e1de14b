using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert
{
    /// <summary>
    /// Turns the HTML of question content (p/div, br, span/font/b/i/u/sub/sup, img, table/tr/td,
    /// with style font-size/color/font-family/font-weight/font-style/text-decoration/text-align)
    /// into FlowDocument XAML. The root is
    /// &lt;FlowDocument xml:space="preserve" xmlns="…"&gt; or, when asFlowDocument is false,
    /// &lt;Section …&gt;, followed directly by the first &lt;Paragraph&gt; (callers cut these
    /// exact openings off to embed the content inline). An img becomes an Image in an
    /// InlineUIContainer: src → Source, Code → Tag, Type → Uid, Width/Height kept
    /// (XamlToHtmlConverter and QuestionConvertToEdit.ImageToImg read them back).
    /// Works on strings only, without WPF.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static readonly HashSet<string> VoidTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "br", "img", "hr", "input", "meta", "link", "col", "base", "area", "wbr" };

        private static readonly HashSet<string> BlockTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "blockquote", "center", "pre", "table", "hr" };

        private static readonly HashSet<string> SkippedTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "head", "script", "style", "title", "xml" };

        private static readonly double[] HtmlFontSizes = { 10, 13, 16, 18, 24, 32, 48 };

        /// <summary>
        /// Converts the HTML to XAML text. isQuestionSelect, isChangeQuestion and isQuestionDetail
        /// tell which screen shows the content; the markup produced is the same for all of them.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument, bool isQuestionSelect = false,
            bool isChangeQuestion = false, bool isQuestionDetail = false)
        {
            var root = HtmlParser.Parse(htmlString ?? string.Empty);
            var rootName = asFlowDocument ? "FlowDocument" : "Section";
            var writer = new BlockWriter();
            writer.Output.Append('<').Append(rootName).Append(" xml:space=\"preserve\" xmlns=\"").Append(XamlNamespace).Append("\">");
            writer.WriteBlocks(root.Children);
            writer.CloseParagraph();
            if (!writer.WroteBlock)
            {
                writer.Output.Append("<Paragraph></Paragraph>");
            }
            writer.Output.Append("</").Append(rootName).Append('>');
            var xaml = writer.Output.ToString();
            return asFlowDocument ? FormulaDisplayHelp.FormulaConvert(xaml) : xaml;
        }

        /// <summary>
        /// Writes blocks; inline content found between blocks is gathered into one Paragraph.
        /// </summary>
        private class BlockWriter
        {
            public readonly StringBuilder Output = new StringBuilder();
            private bool _paragraphOpen;

            public bool WroteBlock { get; private set; }

            public void WriteBlocks(IEnumerable<HtmlNode> nodes)
            {
                foreach (var node in nodes)
                {
                    if (node.IsText)
                    {
                        if (!_paragraphOpen && string.IsNullOrWhiteSpace(node.Text)) continue;
                        OpenParagraph(null);
                        Output.Append(Escape(node.Text));
                        continue;
                    }
                    var name = node.Name;
                    if (SkippedTags.Contains(name)) continue;
                    if (name == "table")
                    {
                        CloseParagraph();
                        WriteTable(node);
                    }
                    else if (name == "hr")
                    {
                        CloseParagraph();
                    }
                    else if (name == "ul" || name == "ol")
                    {
                        CloseParagraph();
                        WriteBlocks(node.Children);
                    }
                    else if (BlockTags.Contains(name))
                    {
                        CloseParagraph();
                        if (node.Children.Any(c => !c.IsText && BlockTags.Contains(c.Name)))
                        {
                            // A block holding blocks (div in div) is flattened.
                            WriteBlocks(node.Children);
                            CloseParagraph();
                            continue;
                        }
                        OpenParagraph(ParagraphAttributes(node));
                        WriteInlines(node.Children);
                        CloseParagraph();
                    }
                    else if (name == "html" || name == "body" || name == "tbody" || name == "thead")
                    {
                        WriteBlocks(node.Children);
                    }
                    else
                    {
                        OpenParagraph(null);
                        WriteInline(node);
                    }
                }
            }

            private void OpenParagraph(string attributes)
            {
                if (_paragraphOpen) return;
                Output.Append("<Paragraph").Append(attributes ?? string.Empty).Append('>');
                _paragraphOpen = true;
                WroteBlock = true;
            }

            public void CloseParagraph()
            {
                if (!_paragraphOpen) return;
                Output.Append("</Paragraph>");
                _paragraphOpen = false;
            }

            private void WriteTable(HtmlNode table)
            {
                var bordered = table.Attribute("border") != null && table.Attribute("border") != "0";
                Output.Append("<Table CellSpacing=\"0\"><TableRowGroup>");
                foreach (var row in Descendants(table, "tr"))
                {
                    Output.Append("<TableRow>");
                    foreach (var cell in row.Children.Where(c => !c.IsText && (c.Name == "td" || c.Name == "th")))
                    {
                        Output.Append("<TableCell BorderBrush=\"Black\" BorderThickness=\"").Append(bordered ? "1" : "0.5").Append("\" Padding=\"2\"");
                        int span;
                        if (int.TryParse(cell.Attribute("colspan"), out span) && span > 1) Output.Append(" ColumnSpan=\"").Append(span).Append('"');
                        if (int.TryParse(cell.Attribute("rowspan"), out span) && span > 1) Output.Append(" RowSpan=\"").Append(span).Append('"');
                        Output.Append('>');
                        var cellWriter = new BlockWriter();
                        cellWriter.WriteBlocks(cell.Children);
                        cellWriter.CloseParagraph();
                        if (!cellWriter.WroteBlock) cellWriter.Output.Append("<Paragraph></Paragraph>");
                        Output.Append(cellWriter.Output).Append("</TableCell>");
                    }
                    Output.Append("</TableRow>");
                }
                Output.Append("</TableRowGroup></Table>");
                WroteBlock = true;
            }

            private void WriteInlines(IEnumerable<HtmlNode> nodes)
            {
                foreach (var node in nodes)
                {
                    WriteInline(node);
                }
            }

            private void WriteInline(HtmlNode node)
            {
                if (node.IsText)
                {
                    Output.Append(Escape(node.Text));
                    return;
                }
                var name = node.Name;
                if (SkippedTags.Contains(name)) return;
                switch (name)
                {
                    case "br":
                        Output.Append("<LineBreak />");
                        return;
                    case "img":
                        WriteImage(node);
                        return;
                    case "table":
                    case "p":
                    case "div":
                        // A block inside inline content continues the same paragraph on a new line.
                        Output.Append("<LineBreak />");
                        WriteInlines(node.Children);
                        return;
                }
                string element;
                switch (name)
                {
                    case "b":
                    case "strong":
                        element = "Bold";
                        break;
                    case "i":
                    case "em":
                        element = "Italic";
                        break;
                    case "u":
                        element = "Underline";
                        break;
                    default:
                        element = "Span";
                        break;
                }
                var attributes = new StringBuilder();
                if (name == "sub") attributes.Append(" BaselineAlignment=\"Subscript\"");
                else if (name == "sup") attributes.Append(" BaselineAlignment=\"Superscript\"");
                AppendFontAttributes(node, attributes);
                Output.Append('<').Append(element).Append(attributes).Append('>');
                WriteInlines(node.Children);
                Output.Append("</").Append(element).Append('>');
            }

            private void WriteImage(HtmlNode node)
            {
                var src = node.Attribute("src");
                if (string.IsNullOrEmpty(src)) return;
                var code = node.Attribute("code");
                var type = node.Attribute("type");
                var width = ParseLength(node.Attribute("width") ?? StyleValue(node, "width"));
                var height = ParseLength(node.Attribute("height") ?? StyleValue(node, "height"));
                Output.Append("<InlineUIContainer><Image Source=\"").Append(Escape(src)).Append('"');
                if (!string.IsNullOrEmpty(code)) Output.Append(" Tag=\"").Append(Escape(EscapeMarkupExtension(code))).Append('"');
                if (!string.IsNullOrEmpty(type)) Output.Append(" Uid=\"").Append(Escape(type)).Append('"');
                if (width != null) Output.Append(" Width=\"").Append(width).Append('"');
                if (height != null) Output.Append(" Height=\"").Append(height).Append('"');
                Output.Append(" Stretch=\"").Append(width != null || height != null ? "Fill" : "None").Append("\" IsEnabled=\"True\" /></InlineUIContainer>");
            }
        }

        private static IEnumerable<HtmlNode> Descendants(HtmlNode node, string name)
        {
            foreach (var child in node.Children.Where(c => !c.IsText))
            {
                if (child.Name == name)
                {
                    yield return child;
                    continue;
                }
                if (child.Name == "table") continue;
                foreach (var found in Descendants(child, name)) yield return found;
            }
        }

        private static string ParagraphAttributes(HtmlNode node)
        {
            var attributes = new StringBuilder();
            var align = (StyleValue(node, "text-align") ?? node.Attribute("align") ?? (node.Name == "center" ? "center" : null))?.ToLowerInvariant();
            if (align == "center") attributes.Append(" TextAlignment=\"Center\"");
            else if (align == "right") attributes.Append(" TextAlignment=\"Right\"");
            else if (align == "justify") attributes.Append(" TextAlignment=\"Justify\"");
            AppendFontAttributes(node, attributes);
            if (node.Name.Length == 2 && node.Name[0] == 'h' && char.IsDigit(node.Name[1]) && attributes.ToString().IndexOf("FontWeight", StringComparison.Ordinal) < 0)
                attributes.Append(" FontWeight=\"Bold\"");
            return attributes.ToString();
        }

        private static void AppendFontAttributes(HtmlNode node, StringBuilder attributes)
        {
            var size = ParseFontSize(StyleValue(node, "font-size"));
            if (size == null && node.Name == "font")
            {
                int htmlSize;
                if (int.TryParse(node.Attribute("size"), out htmlSize))
                    size = HtmlFontSizes[Math.Max(1, Math.Min(7, htmlSize)) - 1].ToString(CultureInfo.InvariantCulture);
            }
            if (size != null) attributes.Append(" FontSize=\"").Append(size).Append('"');
            var color = ParseColor(StyleValue(node, "color") ?? (node.Name == "font" ? node.Attribute("color") : null));
            if (color != null) attributes.Append(" Foreground=\"").Append(color).Append('"');
            var family = StyleValue(node, "font-family") ?? (node.Name == "font" ? node.Attribute("face") ?? node.Attribute("family") : null);
            if (!string.IsNullOrWhiteSpace(family))
                attributes.Append(" FontFamily=\"").Append(Escape(family.Replace("\"", "").Replace("'", "").Replace('\u00A0', ' ').Trim())).Append('"');
            var weight = StyleValue(node, "font-weight")?.ToLowerInvariant();
            if (weight == "bold" || weight == "bolder" || weight == "700" || weight == "800" || weight == "900")
                attributes.Append(" FontWeight=\"Bold\"");
            if (StyleValue(node, "font-style")?.ToLowerInvariant() == "italic")
                attributes.Append(" FontStyle=\"Italic\"");
            var decoration = StyleValue(node, "text-decoration")?.ToLowerInvariant();
            if (decoration != null && decoration.Contains("underline"))
                attributes.Append(" TextDecorations=\"Underline\"");
            var verticalAlign = StyleValue(node, "vertical-align")?.ToLowerInvariant();
            if (verticalAlign == "sub") attributes.Append(" BaselineAlignment=\"Subscript\"");
            else if (verticalAlign == "super") attributes.Append(" BaselineAlignment=\"Superscript\"");
        }

        internal static string StyleValue(HtmlNode node, string property)
        {
            var style = node.Attribute("style");
            if (string.IsNullOrEmpty(style)) return null;
            foreach (var declaration in style.Split(';'))
            {
                var colon = declaration.IndexOf(':');
                if (colon <= 0) continue;
                if (string.Equals(declaration.Substring(0, colon).Trim(), property, StringComparison.OrdinalIgnoreCase))
                    return declaration.Substring(colon + 1).Trim();
            }
            return null;
        }

        /// <summary>
        /// "14px", "14", "10.5pt" → device-independent units ("14", "14", "14").
        /// </summary>
        internal static string ParseFontSize(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var match = Regex.Match(value.Trim(), @"^([0-9]*\.?[0-9]+)\s*(px|pt)?$", RegexOptions.IgnoreCase);
            if (!match.Success) return null;
            var size = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            if (string.Equals(match.Groups[2].Value, "pt", StringComparison.OrdinalIgnoreCase)) size = size * 96 / 72;
            return size <= 0 ? null : Math.Round(size, 2).ToString(CultureInfo.InvariantCulture);
        }

        private static string ParseLength(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var match = Regex.Match(value.Trim(), @"^([0-9]*\.?[0-9]+)\s*(px)?$", RegexOptions.IgnoreCase);
            if (!match.Success) return null;
            var length = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            return length <= 0 ? null : length.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "#f00", "#ff0000", "rgb(255,0,0)" → "#FF0000"; a colour name is kept as it is.
        /// </summary>
        internal static string ParseColor(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            value = value.Trim();
            var rgb = Regex.Match(value, @"^rgb\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*\)$", RegexOptions.IgnoreCase);
            if (rgb.Success)
                return "#" + string.Concat(Enumerable.Range(1, 3).Select(i => Math.Min(255, int.Parse(rgb.Groups[i].Value)).ToString("X2")));
            if (Regex.IsMatch(value, "^#[0-9a-fA-F]{3}$"))
                return ("#" + value[1] + value[1] + value[2] + value[2] + value[3] + value[3]).ToUpperInvariant();
            if (Regex.IsMatch(value, "^#([0-9a-fA-F]{6}|[0-9a-fA-F]{8})$"))
                return value.ToUpperInvariant();
            return Regex.IsMatch(value, "^[A-Za-z]+$") ? value : null;
        }

        internal static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// A value starting with '{' would be read as a markup extension; "{}" before it keeps it text.
        /// </summary>
        private static string EscapeMarkupExtension(string value)
        {
            return value.StartsWith("{", StringComparison.Ordinal) ? "{}" + value : value;
        }

        /// <summary>
        /// A node of the parsed HTML: an element with its attributes (names in lower case) and
        /// children, or a piece of text (entities decoded).
        /// </summary>
        internal class HtmlNode
        {
            public string Name;
            public string Text;
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly List<HtmlNode> Children = new List<HtmlNode>();
            public HtmlNode Parent;

            public bool IsText
            {
                get { return Name == null; }
            }

            public string Attribute(string name)
            {
                string value;
                return Attributes.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// A forgiving HTML reader: unclosed tags are closed by their parent's end tag, an end tag
        /// without its start is dropped, a new p/li/tr/td closes the open one.
        /// </summary>
        internal static class HtmlParser
        {
            private static readonly Regex TagRegex = new Regex(@"<!--.*?-->|<!\[CDATA\[.*?\]\]>|<![^>]*>|<\?[^>]*>|</\s*([A-Za-z][A-Za-z0-9:]*)\s*>|<([A-Za-z][A-Za-z0-9:]*)((?:\s+[^\s=/>]+(?:\s*=\s*(?:""[^""]*""|'[^']*'|[^\s>]+))?)*)\s*(/?)>",
                RegexOptions.Singleline | RegexOptions.Compiled);

            private static readonly Regex AttributeRegex = new Regex(@"([^\s=/>]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?", RegexOptions.Compiled);

            public static HtmlNode Parse(string html)
            {
                var root = new HtmlNode { Name = "#root" };
                var current = root;
                var position = 0;
                foreach (Match match in TagRegex.Matches(html))
                {
                    if (match.Index > position) AddText(current, html.Substring(position, match.Index - position));
                    position = match.Index + match.Length;
                    if (match.Groups[1].Success)
                    {
                        var closing = match.Groups[1].Value.ToLowerInvariant();
                        for (var node = current; node != root; node = node.Parent)
                        {
                            if (node.Name == closing)
                            {
                                current = node.Parent;
                                break;
                            }
                        }
                        continue;
                    }
                    if (!match.Groups[2].Success) continue;
                    var name = match.Groups[2].Value.ToLowerInvariant();
                    current = CloseImplied(current, root, name);
                    var element = new HtmlNode { Name = name, Parent = current };
                    foreach (Match attribute in AttributeRegex.Matches(match.Groups[3].Value))
                    {
                        var value = attribute.Groups[2].Success ? attribute.Groups[2].Value
                            : attribute.Groups[3].Success ? attribute.Groups[3].Value
                            : attribute.Groups[4].Success ? attribute.Groups[4].Value : string.Empty;
                        element.Attributes[attribute.Groups[1].Value] = WebUtility.HtmlDecode(value);
                    }
                    current.Children.Add(element);
                    if (!VoidTags.Contains(name) && match.Groups[4].Value != "/") current = element;
                }
                if (position < html.Length) AddText(current, html.Substring(position));
                return root;
            }

            private static HtmlNode CloseImplied(HtmlNode current, HtmlNode root, string name)
            {
                string[] closes;
                switch (name)
                {
                    case "p":
                        closes = new[] { "p" };
                        break;
                    case "li":
                        closes = new[] { "li" };
                        break;
                    case "tr":
                        closes = new[] { "tr", "td", "th" };
                        break;
                    case "td":
                    case "th":
                        closes = new[] { "td", "th" };
                        break;
                    default:
                        return current;
                }
                for (var node = current; node != root && node.Name != "table"; node = node.Parent)
                {
                    if (closes.Contains(node.Name)) return node.Parent;
                }
                return current;
            }

            private static void AddText(HtmlNode parent, string text)
            {
                if (text.Length == 0) return;
                parent.Children.Add(new HtmlNode { Text = WebUtility.HtmlDecode(text), Parent = parent });
            }
        }
    }
}
