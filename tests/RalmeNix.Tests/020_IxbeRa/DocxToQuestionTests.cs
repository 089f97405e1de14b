using System.IO;
using System.Linq;
using CliperService.CliperService;
using IxbeRa;
using IxbeRa.DocxToQuestion;
using NetOffice.WordApi;
using Xunit;

namespace RalmeNix.Tests.IxbeRa
{
    /// <summary>
    /// 052's first import route (DocumentAnalyseManager.HasFormatedByOfficeAddin): a paper that the Word
    /// add-in 003 styled through 044 and saved as .docx is read by 020's DocxToQuestionService, which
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

        private static string Paper(TempFolder folder, bool styled, params string[] paragraphs)
        {
            var doc = new Application().Documents.Add();
            doc.Content.Text = string.Join("\r", paragraphs);
            if (styled)
                new WordHelp().Start(doc, false);
            var path = Path.Combine(folder.Path, "paper.docx");
            doc.SaveAs(path);
            ConfXml.OutPutDir = folder.Path + "/";
            return path;
        }

        [Fact]
        public void ReadsEachPartOfAStyledPaperWithItsRole()
        {
            using (var folder = new TempFolder())
            {
                var path = Paper(folder, true, "一、选择题", "1. 下列数中，哪一个是质数？", "A. 4\vB. 5", "答案：B",
                    "解析：5 只能被 1 和它本身整除。", "分数：5", "难度：容易", "二、填空题", "2. 一年有(____)个月。", "答案：12",
                    "三、简答题", "3. 简述水的三种状态。", "答案：固态、液态和气态。");

                var parts = new DocxToQuestionService().Process(path, new Status());

                Assert.Equal(new[]
                {
                    "0_f0_0 选择题", "1_f2_0 下列数中，哪一个是质数？", "2_f3_0 A. 4", "3_f3_0 B. 5", "4_f4_0 B",
                    "5_f5_0 5 只能被 1 和它本身整除。", "6_f6_0 5", "7_f10_0 容易", "8_f0_0 填空题", "9_f1_0 一年有(____)个月。",
                    "10_f4_0 12", "11_f0_0 简答题", "12_f8_0 简述水的三种状态。", "13_f4_0 固态、液态和气态。"
                }, parts.Select(p => p.Key + " " + p.Value).ToArray());
            }
        }

        [Fact]
        public void APaperTheAddInDidNotStyleGivesNoPartsAndAFileThatIsNoDocxGivesNull()
        {
            using (var folder = new TempFolder())
            {
                var plain = Paper(folder, false, "1. 下列数中，哪一个是质数？", "A. 4", "答案：A");
                Assert.Empty(new DocxToQuestionService().Process(plain, new Status()));

                var status = new Status();
                Assert.Null(new DocxToQuestionService().Process(folder.Write("old.doc", "not a zip package"), status));
                Assert.NotNull(status.Last);
            }
        }
    }
}
