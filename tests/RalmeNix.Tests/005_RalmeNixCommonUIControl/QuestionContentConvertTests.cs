using Newtonsoft.Json;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using Xunit;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;

namespace RalmeNix.Tests.CommonUIControl
{
    /// <summary>
    /// A question's content travels as HTML in the portal's JSON and as FlowDocument XAML in the
    /// editor and the question views; 005's two converters carry it both ways.
    /// </summary>
    public class QuestionContentConvertTests
    {
        private const string Root = "<FlowDocument xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";

        [Fact]
        public void AQuestionOpensAsFlowDocumentsAndIsSavedBackAsTheSameHtml()
        {
            // The question editor (026) loads a question with ConvertToFlowDocumentFormat and saves
            // it with ConvertToStandardFormat before posting it.
            const string title = "Which is bigger? 3<sup>2</sup> or 2<sup>3</sup><br><img src=\"/files/q1.png\" Code=\"\" Type=\"\" Width=\"120\" Height=\"40\"/>";
            var qs = JsonConvert.DeserializeObject<Questionlist>(
                "{\"typelevel\":\"1\",\"title\":" + JsonConvert.ToString(title) + ",\"note\":\"Compare the powers.\"," +
                "\"itemlist\":[{\"sequenceno\":\"0\",\"content\":\"3<sup>2</sup>\"},{\"sequenceno\":\"1\",\"content\":\"<b>2</b><sup>3</sup>\"}]}");

            QuestionConvertUtils.ConvertToFlowDocumentFormat(qs);

            Assert.Equal(Root + "<Paragraph>Which is bigger? 3<Span BaselineAlignment=\"Superscript\">2</Span> or 2<Span BaselineAlignment=\"Superscript\">3</Span>" +
                         "<LineBreak /><InlineUIContainer><Image Source=\"/files/q1.png\" Width=\"120\" Height=\"40\" Stretch=\"Fill\" IsEnabled=\"True\" /></InlineUIContainer>" +
                         "</Paragraph></FlowDocument>", qs.title);
            Assert.Equal(Root + "<Paragraph><Bold>2</Bold><Span BaselineAlignment=\"Superscript\">3</Span></Paragraph></FlowDocument>", qs.itemlist[1].content);

            // ConvertToStandardFormat converts each field with XamlToHtmlConverter (its other steps
            // read QuestionFlag, whose texts come from WPF resources, so the save is taken field by field).
            Assert.Equal(title, XamlToHtmlConverter.ConvertXamlToHtml(qs.title));
            Assert.Equal("Compare the powers.", XamlToHtmlConverter.ConvertXamlToHtml(qs.note));
            Assert.Equal("3<sup>2</sup>", XamlToHtmlConverter.ConvertXamlToHtml(qs.itemlist[0].content));
            Assert.Equal("<b>2</b><sup>3</sup>", XamlToHtmlConverter.ConvertXamlToHtml(qs.itemlist[1].content));
        }

        [Fact]
        public void HtmlBecomesFlowDocumentBlocksWithTheirStyles()
        {
            var xaml = HtmlToXamlConverter.ConvertHtmlToXaml(
                "<p style=\"text-align:center\"><span style=\"font-size:12pt;color:#f00\">Red &amp; big</span></p>" +
                "<div>x &lt; <font face=\"Times New Roman\" size=\"5\"><i>y</i></font><u>z</u>H<sub>2</sub>O&nbsp;<img src=\"a.png\" Code=\"{\\frac12}\" Type=\"mt\">" +
                "<table border=\"1\"><tr><td colspan=\"2\">a<td>b</table>open <b>bold", true);

            Assert.Equal(Root +
                "<Paragraph TextAlignment=\"Center\"><Span FontSize=\"16\" Foreground=\"#FF0000\">Red &amp; big</Span></Paragraph>" +
                "<Paragraph>x &lt; <Span FontSize=\"24\" FontFamily=\"Times New Roman\"><Italic>y</Italic></Span><Underline>z</Underline>H<Span BaselineAlignment=\"Subscript\">2</Span>O\u00A0" +
                "<InlineUIContainer><Image Source=\"a.png\" Tag=\"{}{\\frac12}\" Uid=\"mt\" Stretch=\"None\" IsEnabled=\"True\" /></InlineUIContainer></Paragraph>" +
                "<Table CellSpacing=\"0\"><TableRowGroup><TableRow>" +
                "<TableCell BorderBrush=\"Black\" BorderThickness=\"1\" Padding=\"2\" ColumnSpan=\"2\"><Paragraph>a</Paragraph></TableCell>" +
                "<TableCell BorderBrush=\"Black\" BorderThickness=\"1\" Padding=\"2\"><Paragraph>b</Paragraph></TableCell>" +
                "</TableRow></TableRowGroup></Table>" +
                "<Paragraph>open <Bold>bold</Bold></Paragraph></FlowDocument>", xaml);

            // Blank answers are embedded inline: callers cut off exactly this opening and closing.
            Assert.Equal("<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>(1) x</Paragraph></Section>",
                HtmlToXamlConverter.ConvertHtmlToXaml("(1) x", false));
        }

        [Fact]
        public void SavedXamlBecomesHtmlAndOtherTextStaysAsItIs()
        {
            // As XamlWriter.Save writes an edited FlowDocument.
            const string saved =
                "<FlowDocument PagePadding=\"5,0,5,0\" AllowDrop=\"True\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
                "<FlowDocument.Resources><Style x:Key=\"s\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" /></FlowDocument.Resources>" +
                "<Paragraph><Run FontSize=\"16\" Foreground=\"#FFFF0000\">a&lt;b</Run><Bold><Run>c</Run></Bold><Run BaselineAlignment=\"Subscript\">2</Run><LineBreak />" +
                "<InlineUIContainer><Image Source=\"file:///C:/t/f.png\" Tag=\"x\" Uid=\"mt\" Width=\"30\" Height=\"20\" /></InlineUIContainer>" +
                "<InlineUIContainer><Image Source=\"{x:Null}\" /></InlineUIContainer></Paragraph>" +
                "<Paragraph>d\u00A0e</Paragraph><Paragraph TextAlignment=\"Center\">f</Paragraph>" +
                "<Table><TableRowGroup><TableRow><TableCell ColumnSpan=\"2\"><Paragraph>g</Paragraph></TableCell></TableRow></TableRowGroup></Table></FlowDocument>";

            Assert.Equal("<span style=\"font-size:16px;color:#FF0000;\">a&lt;b</span><b>c</b><sub>2</sub><br>" +
                         "<img src=\"C:/t/f.png\" Code=\"x\" Type=\"mt\" Width=\"30\" Height=\"20\"/>" +
                         "<br>d&nbsp;e<p style=\"text-align:center\">f</p><table border=\"1\"><tr><td colspan=\"2\">g</td></tr></table>",
                XamlToHtmlConverter.ConvertXamlToHtml(saved));
            Assert.Equal("plain <b>html</b> & text", XamlToHtmlConverter.ConvertXamlToHtml("plain <b>html</b> & text"));
            Assert.Equal(string.Empty, XamlToHtmlConverter.ConvertXamlToHtml(null));
        }

        [Fact]
        public void AParagraphWithAFormulaAndATableKeepsItsContent()
        {
            const string xaml = Root + "<Paragraph>x <Image Source=\"f.png\" Uid=\"lt\" /><Table><TableRowGroup /></Table></Paragraph></FlowDocument>";

            Assert.Equal(xaml, FormulaDisplayHelp.FormulaConvert(xaml));
        }
    }
}
