/*
 * Exports a teaching plan to a .docx file by building one HTML table from its links and converting
 * that HTML into Word markup. Convert2Docx writes a centred title paragraph and passes the HTML
 * from Convert2Html to the HTML-to-OpenXml converter. It then fixes the layout of the resulting
 * table and writes the package bytes to the path given to the constructor. Each link becomes one
 * table row. GetLinkType decides from the link's linkType code whether the row is a single merged
 * cell or a label/value pair, and whether the value is plain text, rich text or a resource list;
 * CreateTableRow renders the row to match.
 */
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using MelroRex.LaunchUtils;
using NotesFor.HtmlToOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using JC = DocumentFormat.OpenXml.Wordprocessing.JustificationValues;
using Table = DocumentFormat.OpenXml.Wordprocessing.Table;
using TableLayout = DocumentFormat.OpenXml.Wordprocessing.TableLayout;

namespace RalmeNix.TeachPlanIn.Export
{
    public class Wpf2Docx
    {
        private readonly string _filePath;
        private readonly string _title;
        public Wpf2Docx(string filePath, string title)
        {
            _filePath = filePath;
            _title = title;
        }

        /// <summary>
        /// 仅创建表头和教案内容
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        private string Convert2Html(List<TeachingPlanLink> dataList)
        {
            // Opens a single bordered, full-width table. Every link adds one row, and the table is
            // closed after the loop, so the whole plan forms one table.
            var htmlStr = @"<html><head><title></title></head><body><table width=""100%"" cellpadding=""3"" border=""1"" >";
            foreach (var data in dataList)
            {
                // Null names and values are replaced with empty strings on the caller's own
                // objects, so every row works with empty text rather than null.
                if (string.IsNullOrEmpty(data.linkValue))
                    data.linkValue = string.Empty;

                if (string.IsNullOrEmpty(data.linkName))
                    data.linkName = string.Empty;

                htmlStr += CreateTableRow(data);
            }

            htmlStr += "</table></body></html>";
            return htmlStr;
        }

        private string CreateTableRow(TeachingPlanLink link)
        {
            // template1 is one cell spanning both columns. template2 is a 90-wide label cell
            // followed by a left-aligned value cell.
            string template1 = "<tr><td colspan=\"2\" width=\"536\">@value</td></tr>";
            string template2 = "<tr><td width=\"90\">@value1</td><td align=\"left\">@value2</td></tr>";

            string htmlStr;
            var type = GetLinkType(link);
            if (type.OnlyOneCell)                                   // 单列
            {
                //01-文本字段,02-富文本字段,05-资源列表属性
                switch (type.TextType)
                {
                    case TextType.TEXT:                                   //01文本字段
                        // Plain text in a single cell is HTML-encoded and centred.
                        htmlStr = "<tr><td colspan=\"2\"><p width=\"100%\" align=\"center\" >@value</p></td></tr>".Replace("@value", HttpUtility.HtmlEncode(link.linkValue));
                        break;
                    case TextType.RICHTEXT:                               //02富文本字段
                        htmlStr = template1.Replace("@value", ConvertRichText2Html(link.linkValue));
                        break;
                    case TextType.RESOURCELIST:                           //05资源列表属性
                        // The value holds JSON with a StorageResourcesList. When the parsed object
                        // is null, or its list is missing or empty, the row shows the localized
                        // common-resources-list text instead of a list.
                        var jsonList = JsonConvertUtils.JsonToObject<JsonList>(link.linkValue);
                        if (jsonList == null || jsonList.StorageResourcesList == null || jsonList.StorageResourcesList.Count == 0)
                        {
                            htmlStr = template1.Replace("@value", LanguageFactory.GetStringByKey("GlobalLanguage_CommonResourcesList"));
                        }
                        else
                        {
                            string listHtml = "<ol>";
                            foreach (var item in jsonList.StorageResourcesList)
                            {
                                // Each resource name is HTML-encoded and becomes one item of a
                                // numbered list.
                                listHtml += $"<li>{HttpUtility.HtmlEncode(item.storageResourceName)}</li>";
                            }
                            listHtml += "</ol>";
                            htmlStr = template1.Replace("@value", listHtml);
                        }
                        break;
                    // For single-cell rows GetLinkType produces only TEXT, RICHTEXT or
                    // RESOURCELIST, so this branch guards against any other TextType value.
                    default:
                        throw new Exception("CreateTableRow cell1 data err.");
                }
            }
            else                                                    // 双列
            {
                // The label cell always holds the encoded linkName. Rich-text values go into the
                // value cell as converted HTML without encoding.
                htmlStr = template2.Replace("@value1", HttpUtility.HtmlEncode(link.linkName));
                switch (type.TextType)
                {
                    case TextType.TEXT:                                   //03文本属性
                        htmlStr = htmlStr.Replace("@value2", HttpUtility.HtmlEncode(link.linkValue));
                        break;
                    case TextType.RICHTEXT:                               //04富文本属性
                        htmlStr = htmlStr.Replace("@value2", ConvertRichText2Html(link.linkValue));
                        break;
                    default:
                        throw new Exception("CreateTableRow cell2 data err.");
                }
            }

            return htmlStr;
        }

        private string ConvertRichText2Html(string richText)
        {
            if (string.IsNullOrEmpty(richText))
                return string.Empty;

            // rp is src=" followed by the server URI resolved for a blank path, with trailing
            // whitespace removed. The final Replace puts that URI in front of every src value.
            // Only the exact tags <br> and <table> are rewritten. In the regex, "<p>  a" becomes
            // "<p>&nbsp;&nbsp;a", while single spaces between words stay unchanged.
            string rp = "src=\"" + ServerUriService.GetServerUriByRelativePathOrFileId(" ").TrimEnd();

            // Whitespace right after a tag, or at the start of a line, turns into &nbsp; so that
            // the HTML converter keeps the indentation. Inline breaks are changed into paragraphs,
            // and nested tables are given borders.
            return System.Text.RegularExpressions.Regex.Replace(richText.Replace("<br>", "<p/>").Replace("<table>", "<table width=\"95%\"  margin=\"2\" cellpadding=\"2\" border=\"1\" >"),
                        "(?<=^[^<\\S]*|>[^<\\S]*)\\s{1}", "&nbsp;", System.Text.RegularExpressions.RegexOptions.Multiline)
                .Replace("src=\"", rp);
        }

        /// <summary>
        /// 将List生成word
        /// </summary>
        /// <param name="dataList">导出的数据</param>
        public void Convert2Docx(List<TeachingPlanLink> dataList)
        {
            // The package is built in memory and disposed at the end of the inner using, which
            // flushes its parts into mem before ToArray. The file at _filePath is then written in
            // one call, replacing any existing file.
            using var mem = new MemoryStream();
            using (WordprocessingDocument package = WordprocessingDocument.Create(mem, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // A freshly created package has no main part, so one with an empty body is added
                // before the converter is bound to it.
                if (package.MainDocumentPart == null)
                {
                    MainDocumentPart mainPart = package.AddMainDocumentPart();
                    new Document(new Body()).Save(mainPart);
                }

                HtmlConverter converter = new HtmlConverter(package.MainDocumentPart);

                Body body = package.MainDocumentPart.Document.Body;

                Paragraph paragraph1 = new Paragraph(new ParagraphProperties(new Justification() { Val = JC.Center }));
                Run run1 = new Run();
                RunProperties runProperties1 = new RunProperties();
                // Font sizes in WordprocessingML are given in half-points, so 36 gives an 18-point
                // title.
                FontSize fontSize1 = new FontSize() { Val = "36" };
                runProperties1.Append(fontSize1);
                run1.Append(runProperties1);
                run1.Append(new Text(_title));
                paragraph1.Append(run1);
                body.Append(paragraph1);

                converter.ParseHtml(Convert2Html(dataList));

                // Index 0 is the title paragraph, so index 1 is taken as the table produced from
                // the HTML. A fixed layout is added to its properties, creating them when absent,
                // so Word uses the set column widths instead of fitting them to content.
                var tableProperties = body.ChildElements[1].GetFirstChild<TableProperties>();
                if (tableProperties == null)
                {
                    tableProperties = new TableProperties();
                    body.ChildElements[1].Append(tableProperties);
                }
                tableProperties.Append(new TableLayout() { Type = DocumentFormat.OpenXml.Wordprocessing.TableLayoutValues.Fixed });
                package.MainDocumentPart.Document.Save();
            }

            File.WriteAllBytes(_filePath, mem.ToArray());
        }

        /// <summary>
        /// link到表格类型的映射
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        private TableRowType GetLinkType(TeachingPlanLink link)
        {
            // Codes without a case, for example 03, keep the default of a two-cell plain-text row.
            TableRowType type = new TableRowType() { OnlyOneCell = false, TextType = TextType.TEXT };
            switch (link.linkType)
            {
                case "01":
                    type.OnlyOneCell = true;
                    break;
                case "02":
                    type.OnlyOneCell = true; type.TextType = TextType.RICHTEXT;
                    break;
                // All of these codes share the two-cell rich-text row.
                case "04":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                    type.TextType = TextType.RICHTEXT;
                    break;
                case "05":
                    type.OnlyOneCell = true; type.TextType = TextType.RESOURCELIST;
                    break;
            }

            return type;
        }
    }

    /// <summary>
    /// Row shape chosen by GetLinkType and read by CreateTableRow.
    /// </summary>
    class TableRowType
    {
        /// <summary>
        /// 是否只占一个字段
        /// </summary>
        public bool OnlyOneCell { get; set; }

        /// <summary>
        /// 文本还是富文本
        /// </summary>
        public TextType TextType { get; set; }
    }

    /// <summary>
    /// Target type for the resource-list JSON in link values. The constructor starts the list
    /// empty, so a default instance holds a list rather than null.
    /// </summary>
    class JsonList
    {
        public JsonList()
        {
            StorageResourcesList = new List<StorageResource>();
        }

        public List<StorageResource> StorageResourcesList { get; set; }
    }
}
