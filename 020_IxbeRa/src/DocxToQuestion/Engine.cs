using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace IxbeRa.DocxToQuestion
{
    /// <summary>
    /// Reads word/document.xml of a paper whose paragraphs carry the add-in's styles F0–F10 and keeps
    /// each styled paragraph as HTML under "index_style" (style id in lower case, e.g. "3_f2"), in
    /// document order. Paragraphs of other styles and empty ones are left out; a table joins the
    /// styled text before it. Runs keep bold, italic, underline, superscript and subscript as tags,
    /// a manual line break becomes &lt;br/&gt;, pictures are saved through Imaging, an EQ field
    /// becomes its linear formula (EquationFieldConverter) and any other field shows its result.
    /// </summary>
    public class Engine
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static readonly XNamespace M = "http://schemas.openxmlformats.org/officeDocument/2006/math";
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace V = "urn:schemas-microsoft-com:vml";
        private static readonly XNamespace WP = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        private const double EmuPerPixel = 9525;

        private readonly Stream _stream;
        private readonly Imaging _imaging;
        private readonly IStatusInformation _statusInfo;
        private readonly Store _store = new Store();
        /// <summary>The open fields, innermost on top; a field before its separator has InstrTextType None.</summary>
        private readonly Stack<RunInfo> _fields = new Stack<RunInfo>();
        private string _lastStyle;

        public Engine(Stream stream, Imaging imaging, IStatusInformation statusInfo)
        {
            _stream = stream;
            _imaging = imaging;
            _statusInfo = statusInfo;
            QueParagraphs = new Dictionary<string, string>();
        }

        public Dictionary<string, string> QueParagraphs { get; private set; }

        public void Start()
        {
            XElement body = XDocument.Load(_stream).Root.Element(W + "body");
            if (body == null)
            {
                return;
            }
            List<XElement> blocks = body.Elements().Where(e => e.Name == W + "p" || e.Name == W + "tbl").ToList();
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i].Name == W + "tbl")
                {
                    AddTable(blocks[i]);
                }
                else
                {
                    AddParagraph(blocks[i]);
                }
                _statusInfo.WriteProcess(100.0 * (i + 1) / blocks.Count);
            }
        }

        private void AddParagraph(XElement paragraph)
        {
            string style = StyleOf(paragraph);
            if (style == null)
            {
                return;
            }
            _lastStyle = style;
            Add(style, ParagraphHtml(paragraph));
        }

        private void AddTable(XElement table)
        {
            string style = table.Descendants(W + "p").Select(StyleOf).FirstOrDefault(s => s != null) ?? _lastStyle;
            if (style == null)
            {
                return;
            }
            _store.Clear();
            _store.AddText(ConfXml.TableTemplateStart);
            foreach (XElement row in table.Elements(W + "tr"))
            {
                _store.AddText(ConfXml.TableRowStart);
                foreach (XElement cell in row.Elements(W + "tc"))
                {
                    _store.AddText(ConfXml.TableColStart
                        + string.Join(ConfXml.BreakDown, cell.Elements(W + "p").Select(ParagraphHtml).ToArray())
                        + ConfXml.TableColEnd);
                }
                _store.AddText(ConfXml.TableRowEnd);
            }
            _store.AddText(ConfXml.TableTemplateEnd);
            Add(style, _store.GetText());
        }

        private void Add(string style, string html)
        {
            if (!string.IsNullOrEmpty(html) && html.Trim().Length > 0)
            {
                QueParagraphs.Add(string.Format("{0}_{1}", QueParagraphs.Count, style), html);
            }
        }

        /// <summary>The paragraph's style id in lower case when it is one of F0–F99, else null.</summary>
        private static string StyleOf(XElement paragraph)
        {
            XElement styleId = paragraph.Element(W + "pPr")?.Element(W + "pStyle");
            string style = (string)styleId?.Attribute(W + "val");
            if (style == null || !Regex.IsMatch(style, @"^[fF]\d{1,2}$"))
            {
                return null;
            }
            return style.ToLowerInvariant();
        }

        private string ParagraphHtml(XElement paragraph)
        {
            var store = new Store();
            _fields.Clear();
            AddChildren(paragraph, store);
            return store.GetText();
        }

        private void AddChildren(XElement parent, Store store)
        {
            foreach (XElement element in parent.Elements())
            {
                if (element.Name == W + "r")
                {
                    AddRun(element, store);
                }
                else if (element.Name == W + "fldSimple")
                {
                    AddSimpleField(element, store);
                }
                else if (element.Name == M + "oMath" || element.Name == M + "oMathPara")
                {
                    AddText(string.Concat(element.Descendants(M + "t").Select(t => t.Value)), store);
                }
                else if (element.Name != W + "pPr" && element.Name != W + "del" && element.Name != W + "rPr")
                {
                    // Hyperlinks, insertions, smart tags and content controls hold runs.
                    AddChildren(element, store);
                }
            }
        }

        private void AddRun(XElement run, Store store)
        {
            XElement properties = run.Element(W + "rPr");
            var html = new Store();
            foreach (XElement element in run.Elements())
            {
                if (element.Name == W + "fldChar")
                {
                    AddFieldChar((string)element.Attribute(W + "fldCharType"), html);
                }
                else if (element.Name == W + "instrText")
                {
                    if (_fields.Count > 0 && _fields.Peek().InstrTextType == InstrTextTypeEnum.None)
                    {
                        _fields.Peek().CFC += element.Value;
                    }
                }
                else if (!ShowsResult())
                {
                    continue;
                }
                else if (element.Name == W + "t")
                {
                    AddText(element.Value, html);
                }
                else if (element.Name == W + "tab")
                {
                    html.AddText(" ");
                }
                else if (element.Name == W + "br" || element.Name == W + "cr")
                {
                    html.AddText(ConfXml.BreakDown);
                }
                else if (element.Name == W + "drawing")
                {
                    XElement blip = element.Descendants(A + "blip").FirstOrDefault();
                    XElement extent = element.Descendants(WP + "extent").FirstOrDefault();
                    AddImage((string)blip?.Attribute(R + "embed"), Pixels(extent, "cx"), Pixels(extent, "cy"), html);
                }
                else if (element.Name == W + "pict" || element.Name == W + "object")
                {
                    XElement imageData = element.Descendants(V + "imagedata").FirstOrDefault();
                    XElement shape = element.Descendants(V + "shape").FirstOrDefault();
                    string shapeStyle = (string)shape?.Attribute("style") ?? "";
                    AddImage((string)imageData?.Attribute(R + "id"), StylePixels(shapeStyle, "width"), StylePixels(shapeStyle, "height"), html);
                }
            }
            store.AddText(Format(html.GetText(), properties));
        }

        private void AddSimpleField(XElement field, Store store)
        {
            _fields.Push(new RunInfo { CFC = (string)field.Attribute(W + "instr") });
            AddFieldChar("separate", store);
            AddChildren(field, store);
            AddFieldChar("end", store);
        }

        /// <summary>
        /// At the separator the field's code is read: an EQ field writes its formula and hides its
        /// result; a field whose EQ code can't be read, and any other field, shows its result.
        /// </summary>
        private void AddFieldChar(string type, Store store)
        {
            if (type == "begin")
            {
                _fields.Push(new RunInfo { CFC = "" });
                return;
            }
            if (_fields.Count == 0)
            {
                return;
            }
            RunInfo field = _fields.Peek();
            if (field.InstrTextType == InstrTextTypeEnum.None)
            {
                string code = (field.CFC ?? "").Trim();
                string keyword = code.Split(' ')[0].ToUpperInvariant();
                field.InstrTextType = keyword == "EQ" ? InstrTextTypeEnum.EqField
                    : keyword == "REF" || keyword == "PAGEREF" || keyword == "NOTEREF" || keyword == "HYPERLINK" ? InstrTextTypeEnum.Reference
                    : InstrTextTypeEnum.OtherField;
                if (field.InstrTextType == InstrTextTypeEnum.EqField)
                {
                    _fields.Pop();
                    bool shown = ShowsResult();
                    _fields.Push(field);
                    string formula = EquationFieldConverter.Dear(Regex.Replace(code, "^EQ", "eq", RegexOptions.IgnoreCase));
                    if (formula == null)
                    {
                        field.InstrTextType = InstrTextTypeEnum.OtherField;
                    }
                    else if (shown)
                    {
                        AddText(formula, store);
                    }
                }
            }
            if (type == "end")
            {
                _fields.Pop();
            }
        }

        /// <summary>Text is shown unless it is a field's code or the result of an EQ field.</summary>
        private bool ShowsResult()
        {
            return _fields.All(f => f.InstrTextType == InstrTextTypeEnum.Reference || f.InstrTextType == InstrTextTypeEnum.OtherField);
        }

        private void AddImage(string relationshipId, string width, string height, Store store)
        {
            string path = _imaging.SaveImage(relationshipId);
            if (path != null)
            {
                store.AddImage(path, width, height);
            }
        }

        private static void AddText(string text, Store store)
        {
            store.AddText(text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
        }

        private static string Format(string html, XElement properties)
        {
            if (properties == null || html.Length == 0)
            {
                return html;
            }
            string align = (string)properties.Element(W + "vertAlign")?.Attribute(W + "val");
            if (align == "superscript")
            {
                html = ConfXml.SupTagStart + html + ConfXml.SupTagEnd;
            }
            else if (align == "subscript")
            {
                html = ConfXml.SubTagStart + html + ConfXml.SubTagEnd;
            }
            XElement underline = properties.Element(W + "u");
            if (underline != null && (string)underline.Attribute(W + "val") != "none")
            {
                html = ConfXml.UnderLineStart + html + ConfXml.UnderLineEnd;
            }
            if (IsOn(properties.Element(W + "i")))
            {
                html = ConfXml.ItalicStart + html + ConfXml.ItalicEnd;
            }
            if (IsOn(properties.Element(W + "b")))
            {
                html = ConfXml.BoldLineStart + html + ConfXml.BoldLineEnd;
            }
            return html;
        }

        private static bool IsOn(XElement toggle)
        {
            string value = (string)toggle?.Attribute(W + "val");
            return toggle != null && value != "0" && value != "false";
        }

        private static string Pixels(XElement extent, string attribute)
        {
            double emu;
            string value = (string)extent?.Attribute(attribute);
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out emu)
                ? ((int)(emu / EmuPerPixel)).ToString(CultureInfo.InvariantCulture) : "";
        }

        /// <summary>A VML size ("width:54pt") in pixels at 96 dpi.</summary>
        private static string StylePixels(string style, string property)
        {
            Match match = Regex.Match(style, property + @"\s*:\s*(?<v>[\d\.]+)\s*(?<u>pt|px|in)?");
            double value;
            if (!match.Success || !double.TryParse(match.Groups["v"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return "";
            }
            double factor = match.Groups["u"].Value == "px" ? 1 : match.Groups["u"].Value == "in" ? 96 : 96.0 / 72;
            return ((int)(value * factor)).ToString(CultureInfo.InvariantCulture);
        }
    }
}
