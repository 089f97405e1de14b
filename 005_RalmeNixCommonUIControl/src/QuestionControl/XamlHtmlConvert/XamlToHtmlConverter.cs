using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert
{
    /// <summary>
    /// Turns FlowDocument XAML (as XamlWriter.Save or HtmlToXamlConverter write it) back into the
    /// HTML the portal stores: paragraphs joined by &lt;br&gt; (a centred or right-aligned one as
    /// &lt;p style="text-align:…"&gt;), Bold/Italic/Underline as b/i/u, subscript and superscript
    /// spans as sub/sup, font settings as a span style, LineBreak as &lt;br&gt;, tables as
    /// table/tr/td and images as &lt;img src Code Type Width Height/&gt; (the form
    /// QuestionConvertToEdit.ImageToImg writes). Text that is not XAML is returned unchanged.
    /// Works on strings only, without WPF.
    /// </summary>
    public static class XamlToHtmlConverter
    {
        public static string ConvertXamlToHtml(string xamlString)
        {
            if (string.IsNullOrEmpty(xamlString)) return string.Empty;
            XElement root;
            try
            {
                root = XElement.Parse(xamlString, LoadOptions.PreserveWhitespace);
            }
            catch (XmlException)
            {
                return xamlString;
            }
            var html = new StringBuilder();
            WriteBlocks(root, html);
            return html.ToString();
        }

        private static void WriteBlocks(XElement container, StringBuilder html)
        {
            var first = html.Length == 0;
            foreach (var element in container.Elements())
            {
                var name = element.Name.LocalName;
                if (name.Contains('.')) continue;
                switch (name)
                {
                    case "Paragraph":
                        var align = (string)element.Attribute("TextAlignment");
                        var styled = align == "Center" || align == "Right" || align == "Justify";
                        if (!first && !styled && !EndsWithBlock(html)) html.Append("<br>");
                        if (styled) html.Append("<p style=\"text-align:").Append(align.ToLowerInvariant()).Append("\">");
                        var style = FontStyle(element);
                        if (style.Length > 0) html.Append("<span style=\"").Append(style).Append("\">");
                        WriteInlines(element, html);
                        if (style.Length > 0) html.Append("</span>");
                        if (styled) html.Append("</p>");
                        break;
                    case "Table":
                        WriteTable(element, html);
                        break;
                    case "BlockUIContainer":
                        if (!first && !EndsWithBlock(html)) html.Append("<br>");
                        WriteInlines(element, html);
                        break;
                    default:
                        // Section, List, ListItem and other containers hold blocks.
                        WriteBlocks(element, html);
                        break;
                }
                first = false;
            }
        }

        private static bool EndsWithBlock(StringBuilder html)
        {
            var text = html.ToString();
            return text.EndsWith("</table>", StringComparison.Ordinal) || text.EndsWith("</p>", StringComparison.Ordinal);
        }

        private static void WriteTable(XElement table, StringBuilder html)
        {
            html.Append("<table border=\"1\">");
            foreach (var row in table.Descendants().Where(e => e.Name.LocalName == "TableRow"))
            {
                html.Append("<tr>");
                foreach (var cell in row.Elements().Where(e => e.Name.LocalName == "TableCell"))
                {
                    html.Append("<td");
                    var columnSpan = (string)cell.Attribute("ColumnSpan");
                    if (!string.IsNullOrEmpty(columnSpan) && columnSpan != "1") html.Append(" colspan=\"").Append(columnSpan).Append('"');
                    var rowSpan = (string)cell.Attribute("RowSpan");
                    if (!string.IsNullOrEmpty(rowSpan) && rowSpan != "1") html.Append(" rowspan=\"").Append(rowSpan).Append('"');
                    html.Append('>');
                    var content = new StringBuilder();
                    WriteBlocks(cell, content);
                    html.Append(content).Append("</td>");
                }
                html.Append("</tr>");
            }
            html.Append("</table>");
        }

        private static void WriteInlines(XElement container, StringBuilder html)
        {
            foreach (var node in container.Nodes())
            {
                var text = node as XText;
                if (text != null)
                {
                    html.Append(EscapeText(text.Value));
                    continue;
                }
                var element = node as XElement;
                if (element == null) continue;
                var name = element.Name.LocalName;
                if (name.Contains('.')) continue;
                switch (name)
                {
                    case "LineBreak":
                        html.Append("<br>");
                        continue;
                    case "Image":
                        WriteImage(element, html);
                        continue;
                    case "Run":
                        var runText = (string)element.Attribute("Text") ?? element.Value;
                        WrapStyled(element, html, () => html.Append(EscapeText(runText)));
                        continue;
                    case "Bold":
                        Wrap(element, html, "b");
                        continue;
                    case "Italic":
                        Wrap(element, html, "i");
                        continue;
                    case "Underline":
                        Wrap(element, html, "u");
                        continue;
                    case "Hyperlink":
                    case "Span":
                    case "InlineUIContainer":
                    case "BlockUIContainer":
                        WrapStyled(element, html, () => WriteInlines(element, html));
                        continue;
                    case "Table":
                        WriteTable(element, html);
                        continue;
                    case "Paragraph":
                    case "Section":
                        WriteBlocks(new XElement("x", element), html);
                        continue;
                    default:
                        // Other UI elements (panels, viewboxes) may hold images.
                        WriteInlines(element, html);
                        continue;
                }
            }
        }

        private static void Wrap(XElement element, StringBuilder html, string tag)
        {
            html.Append('<').Append(tag).Append('>');
            WrapStyled(element, html, () => WriteInlines(element, html));
            html.Append("</").Append(tag).Append('>');
        }

        /// <summary>
        /// Writes the content inside sub/sup and a styled span when the element sets them.
        /// </summary>
        private static void WrapStyled(XElement element, StringBuilder html, Action content)
        {
            var baseline = (string)element.Attribute("BaselineAlignment") ?? (string)element.Attribute("Typography.Variants");
            var scriptTag = baseline == "Subscript" ? "sub" : baseline == "Superscript" ? "sup" : null;
            var style = FontStyle(element);
            if (scriptTag != null) html.Append('<').Append(scriptTag).Append('>');
            if (style.Length > 0) html.Append("<span style=\"").Append(style).Append("\">");
            content();
            if (style.Length > 0) html.Append("</span>");
            if (scriptTag != null) html.Append("</").Append(scriptTag).Append('>');
        }

        private static string FontStyle(XElement element)
        {
            var style = new StringBuilder();
            double size;
            var fontSize = (string)element.Attribute("FontSize");
            if (fontSize != null && double.TryParse(fontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                style.Append("font-size:").Append(size.ToString(CultureInfo.InvariantCulture)).Append("px;");
            var color = HtmlColor((string)element.Attribute("Foreground"));
            if (color != null) style.Append("color:").Append(color).Append(';');
            var family = (string)element.Attribute("FontFamily");
            if (!string.IsNullOrEmpty(family)) style.Append("font-family:").Append(family).Append(';');
            if ((string)element.Attribute("FontWeight") == "Bold") style.Append("font-weight:bold;");
            if ((string)element.Attribute("FontStyle") == "Italic") style.Append("font-style:italic;");
            if (((string)element.Attribute("TextDecorations") ?? string.Empty).Contains("Underline")) style.Append("text-decoration:underline;");
            return HtmlToXamlConverter.Escape(style.ToString());
        }

        /// <summary>
        /// "#FFFF0000" → "#FF0000"; a colour with transparency or a name is kept.
        /// </summary>
        private static string HtmlColor(string brush)
        {
            if (string.IsNullOrEmpty(brush) || brush.StartsWith("{", StringComparison.Ordinal)) return null;
            if (brush.Length == 9 && brush[0] == '#' && brush.Substring(1, 2).Equals("FF", StringComparison.OrdinalIgnoreCase))
                return "#" + brush.Substring(3);
            return brush;
        }

        private static void WriteImage(XElement image, StringBuilder html)
        {
            var source = (string)image.Attribute("Source")
                ?? image.Descendants().Select(e => (string)e.Attribute("UriSource")).FirstOrDefault(s => s != null);
            if (string.IsNullOrEmpty(source) || source == "{x:Null}") return;
            if (source.StartsWith("file:///", StringComparison.OrdinalIgnoreCase)) source = source.Substring("file:///".Length);
            var tag = (string)image.Attribute("Tag") ?? string.Empty;
            if (tag.StartsWith("{}", StringComparison.Ordinal)) tag = tag.Substring(2);
            html.Append("<img src=\"").Append(HtmlToXamlConverter.Escape(source))
                .Append("\" Code=\"").Append(HtmlToXamlConverter.Escape(tag))
                .Append("\" Type=\"").Append(HtmlToXamlConverter.Escape((string)image.Attribute("Uid") ?? string.Empty))
                .Append("\" Width=\"").Append((string)image.Attribute("Width") ?? string.Empty)
                .Append("\" Height=\"").Append((string)image.Attribute("Height") ?? string.Empty)
                .Append("\"/>");
        }

        private static string EscapeText(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\u00A0", "&nbsp;");
        }
    }
}
