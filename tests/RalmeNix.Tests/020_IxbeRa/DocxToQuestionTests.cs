using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using IxbeRa;
using IxbeRa.DocxToQuestion;
using Xunit;

namespace RalmeNix.Tests.IxbeRa
{
    /// <summary>
    /// 052's first import route (DocumentAnalyseManager.HasFormatedByOfficeAddin): a paper that the Word
    /// add-in 003 styled (F0–F10) and saved as .docx is read by 020's DocxToQuestionService, which
    /// hands 052's Convert2QuestionService each part under "index_style_small". (052's own questions,
    /// GetQuestionDetailResp.Question, hold WPF fields and can't be made under Mono.)
    /// </summary>
    public class DocxToQuestionTests
    {
        private sealed class Status : IStatusInformation
        {
            public string Last;
            public void Write(string data) => Last = data;
            public void WriteMsgWithProcess(string data, double process) => Last = data;
            public void WriteProcess(double process) { }
        }

        /// <summary>A .docx as the add-in leaves a paper: each paragraph with its style id (null: none); a run
        /// "^x" is written as superscript.</summary>
        private static string Paper(TempFolder folder, params string[][] paragraphs)
        {
            var path = Path.Combine(folder.Path, "paper.docx");
            using (var package = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var body = new Body();
                foreach (var p in paragraphs)
                {
                    var paragraph = new Paragraph();
                    if (p[0] != null)
                        paragraph.Append(new ParagraphProperties(new ParagraphStyleId { Val = p[0] }));
                    foreach (var run in p.Skip(1))
                        paragraph.Append(run.StartsWith("^")
                            ? new Run(new RunProperties(new VerticalTextAlignment { Val = VerticalPositionValues.Superscript }), new Text(run.Substring(1)))
                            : new Run(new Text(run) { Space = SpaceProcessingModeValues.Preserve }));
                    body.Append(paragraph);
                }
                package.AddMainDocumentPart().Document = new Document(body);
            }
            ConfXml.OutPutDir = folder.Path + "/";
            return path;
        }

        [Fact]
        public void ReadsEachPartOfAStyledPaperWithItsRole()
        {
            using (var folder = new TempFolder())
            {
                var path = Paper(folder, new[] { "F0", "一、选择题" }, new[] { "F2", "1. 下列数中，哪一个是质数？" },
                    new[] { "F3", "A. 4" }, new[] { "F3", "B. 5" }, new[] { "F4", "答案：B" }, new[] { "F5", "解析：5 只能被 1 和它本身整除。" },
                    new[] { "F6", "分数：5" }, new[] { "F10", "难度：容易" }, new[] { "F0", "二、填空题" },
                    new[] { "F1", "2. 若 x", "^2", " = 4，x 是正数，则 x = (____)。" }, new[] { "F4", "答案：2" }, new[] { "F0", "三、简答题" },
                    new[] { "F8", "3. 简述水的三种状态。" }, new[] { "F4", "答案：固态、液态和气态。" });

                var parts = new DocxToQuestionService().Process(path, new Status());

                Assert.Equal(new[]
                {
                    "0_f0_0 选择题", "1_f2_0 下列数中，哪一个是质数？", "2_f3_0 A. 4", "3_f3_0 B. 5", "4_f4_0 B",
                    "5_f5_0 5 只能被 1 和它本身整除。", "6_f6_0 5", "7_f10_0 容易", "8_f0_0 填空题", "9_f1_0 若 x<sup>2</sup> = 4，x 是正数，则 x = (____)。",
                    "10_f4_0 2", "11_f0_0 简答题", "12_f8_0 简述水的三种状态。", "13_f4_0 固态、液态和气态。"
                }, parts.Select(p => p.Key + " " + p.Value).ToArray());
            }
        }

        [Fact]
        public void AFractionOverADifferenceOfTwoBracketedTermsKeepsTheWholeNumerator()
        {
            using (var folder = new TempFolder())
            {
                var path = Paper(folder, new[] { "F8", "1. 化简：" });
                using (var package = WordprocessingDocument.Open(path, true))
                    package.MainDocumentPart.Document.Body.GetFirstChild<Paragraph>().Append(new SimpleField { Instruction = @"EQ \f((x+1)-(x-1),2)" });

                var parts = new DocxToQuestionService().Process(path, new Status());

                Assert.Equal("化简：((x+1)-(x-1))/2", parts.Values.Single());
            }
        }

        [Fact]
        public void APaperTheAddInDidNotStyleGivesNoPartsAndAFileThatIsNoDocxGivesNull()
        {
            using (var folder = new TempFolder())
            {
                var plain = Paper(folder, new[] { null, "1. 下列数中，哪一个是质数？" }, new[] { null, "A. 4" }, new[] { null, "答案：A" });
                Assert.Empty(new DocxToQuestionService().Process(plain, new Status()));

                var status = new Status();
                Assert.Null(new DocxToQuestionService().Process(folder.Write("old.doc", "not a zip package"), status));
                Assert.NotNull(status.Last);
            }
        }
    }
}
