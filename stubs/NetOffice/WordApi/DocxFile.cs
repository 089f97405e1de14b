// Stand-in for the part of Word that opens and saves files: the in-memory document is read from and
// written to a real .docx/.dotx package with DocumentFormat.OpenXml (paragraph text and paragraph
// style names, the style list). Binary .doc files cannot be read here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using NetOffice.WordApi.Enums;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace NetOffice.WordApi
{
    internal static class DocxFile
    {
        /// <summary>Loads a package's styles and paragraphs into the document.</summary>
        internal static void Read(Document doc, string path)
        {
            using (var package = WordprocessingDocument.Open(path, false))
            {
                var main = package.MainDocumentPart;
                var byId = new Dictionary<string, Style>();
                foreach (var style in ReadStyles(main))
                    byId[style.StyleId] = doc.Styles.AddOrReplace(style.NameLocal, style.Type, style.StyleId);
                var defaultId = DefaultParagraphStyleId(main);

                var paragraphs = new List<KeyValuePair<string, Style>>();
                var body = main.Document.Body;
                foreach (var p in body.Descendants<W.Paragraph>().Where(p => !p.Ancestors<W.Paragraph>().Any()))
                {
                    var id = p.ParagraphProperties?.ParagraphStyleId?.Val?.Value ?? defaultId;
                    Style style;
                    if (id == null || !byId.TryGetValue(id, out style))
                        style = doc.Styles.Normal;
                    paragraphs.Add(new KeyValuePair<string, Style>(ParagraphText(p), style));
                }
                doc.Load(paragraphs);
            }
        }

        internal static IEnumerable<Style> ReadStyles(string path)
        {
            using (var package = WordprocessingDocument.Open(path, false))
                return ReadStyles(package.MainDocumentPart).ToList();
        }

        private static IEnumerable<Style> ReadStyles(MainDocumentPart main)
        {
            var styles = main.StyleDefinitionsPart?.Styles;
            if (styles == null)
                yield break;
            foreach (var s in styles.Elements<W.Style>())
            {
                var id = s.StyleId?.Value;
                if (id == null)
                    continue;
                yield return new Style(s.StyleName?.Val?.Value ?? id, StyleType(s.Type), id);
            }
        }

        private static string DefaultParagraphStyleId(MainDocumentPart main)
        {
            var styles = main.StyleDefinitionsPart?.Styles;
            var style = styles?.Elements<W.Style>().FirstOrDefault(s => s.Type != null && s.Type.Value == W.StyleValues.Paragraph
                && s.Default != null && s.Default.Value);
            return style?.StyleId?.Value;
        }

        private static WdStyleType StyleType(EnumValue<W.StyleValues> type)
        {
            if (type == null || type.Value == W.StyleValues.Paragraph)
                return WdStyleType.wdStyleTypeParagraph;
            if (type.Value == W.StyleValues.Character)
                return WdStyleType.wdStyleTypeCharacter;
            if (type.Value == W.StyleValues.Table)
                return WdStyleType.wdStyleTypeTable;
            return WdStyleType.wdStyleTypeList;
        }

        /// <summary>A paragraph's text as Word numbers it: tabs, manual line breaks ('\v') and page
        /// breaks ('\f') each one character; deleted text and field codes left out.</summary>
        private static string ParagraphText(W.Paragraph p)
        {
            var sb = new StringBuilder();
            foreach (var run in p.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == p))
            {
                foreach (var e in run.ChildElements)
                {
                    if (e is W.Text)
                        sb.Append(((W.Text)e).Text);
                    else if (e is W.TabChar)
                        sb.Append('\t');
                    else if (e is W.Break)
                        sb.Append(((W.Break)e).Type != null && ((W.Break)e).Type.Value == W.BreakValues.Page ? '\f' : '\v');
                    else if (e is W.CarriageReturn)
                        sb.Append('\v');
                    else if (e is W.NoBreakHyphen)
                        sb.Append('-');
                }
            }
            return sb.ToString();
        }

        /// <summary>Writes the document as a .docx package: its styles and its paragraphs with their
        /// style. Comment reference marks are not written.</summary>
        internal static void Write(Document doc, string path)
        {
            var ids = new Dictionary<Style, string>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var styles = new W.Styles();
            foreach (var style in doc.Styles)
            {
                var id = style.StyleId;
                if (string.IsNullOrEmpty(id) || used.Contains(id))
                    id = NewStyleId(style.NameLocal, used);
                used.Add(id);
                ids[style] = id;
                var s = new W.Style { Type = WordType(style.Type), StyleId = id, StyleName = new W.StyleName { Val = style.NameLocal } };
                if (style == doc.Styles.Normal)
                    s.Default = true;
                styles.Append(s);
            }

            var body = new W.Body();
            var text = doc.GetText(0, doc.Length);
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\r')
                    continue;
                var p = new W.Paragraph();
                var style = doc.ParagraphStyle(start);
                if (style != doc.Styles.Normal)
                    p.Append(new W.ParagraphProperties(new W.ParagraphStyleId { Val = ids[style] }));
                var run = new W.Run();
                var chunk = new StringBuilder();
                foreach (var c in text.Substring(start, i - start) + "\r")
                {
                    if (c != '\v' && c != '\t' && c != '\f' && c != '\x05' && c != '\r')
                    {
                        chunk.Append(c);
                        continue;
                    }
                    if (chunk.Length > 0)
                        run.Append(new W.Text(chunk.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                    chunk.Clear();
                    if (c == '\v')
                        run.Append(new W.Break());
                    else if (c == '\f')
                        run.Append(new W.Break { Type = W.BreakValues.Page });
                    else if (c == '\t')
                        run.Append(new W.TabChar());
                }
                if (run.HasChildren)
                    p.Append(run);
                body.Append(p);
                start = i + 1;
            }

            using (var package = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var main = package.AddMainDocumentPart();
                main.AddNewPart<StyleDefinitionsPart>().Styles = styles;
                main.Document = new W.Document(body);
                main.Document.Save();
            }
        }

        private static W.StyleValues WordType(WdStyleType type)
        {
            switch (type)
            {
                case WdStyleType.wdStyleTypeCharacter: return W.StyleValues.Character;
                case WdStyleType.wdStyleTypeTable: return W.StyleValues.Table;
                case WdStyleType.wdStyleTypeList: return W.StyleValues.Numbering;
                default: return W.StyleValues.Paragraph;
            }
        }

        /// <summary>A style id made from the name's ASCII letters and digits, as Word makes them.</summary>
        private static string NewStyleId(string name, HashSet<string> used)
        {
            var id = new string((name ?? "").Where(c => c < 128 && char.IsLetterOrDigit(c)).ToArray());
            if (id.Length == 0)
                id = "a";
            var unique = id;
            for (int n = 0; used.Contains(unique); n++)
                unique = id + n;
            return unique;
        }
    }
}
