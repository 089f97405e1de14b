using System.Linq;
using CliperService.CliperService;
using CliperService.MarkService;
using NetOffice.WordApi;
using Xunit;

namespace RalmeNix.Tests.CliperService
{
    /// <summary>
    /// 044's marking as the Word add-in 003 runs it (WordHelp.Start, then MarkHelper.Start) on a Word
    /// document of the NetOffice stand-in, with Rules.xml and Import.dotx beside the dll.
    /// </summary>
    public class MarkPaperTests
    {
        private static Document Paper(params string[] paragraphs)
        {
            var doc = new Application().Documents.Add();
            doc.Content.Text = string.Join("\r", paragraphs);
            return doc;
        }

        private static string[] Styles(Document doc)
        {
            return doc.Paragraphs.Select(p => ((Style)p.Style).NameLocal).ToArray();
        }

        [Fact]
        public void AutoFormatStylesEachPartOfThePaperAndNotesEachQuestion()
        {
            var doc = Paper("一、选择题", "1. 下列数中，哪一个是质数？", "A. 4\vB. 5", "答案：B", "解析：5 只能被 1 和它本身整除。",
                "分数：5", "难度：容易", "二、判断题", "2. 地球绕着太阳转。", "答案：对", "三、填空题", "3. 一年有(____)个月。",
                "答案：12", "四、简答题", "4. 简述水的三种状态。", "答案：固态、液态和气态。");

            new WordHelp().Start(doc, false);
            new MarkHelper().Start(doc, 2052);

            Assert.Equal(new[]
            {
                "F0题型", "F2选择题题干", "F3选项", "F3选项", "F4答案", "F5解析", "F6分数", "F10难度",
                "F0题型", "F9判断题", "F4答案", "F0题型", "F1填空题", "F4答案", "F0题型", "F8简答题", "F4答案"
            }, Styles(doc));
            Assert.Equal(new[] { "选择题", "判断题", "填空题", "简答题" }, doc.Comments.Select(c => c.Range.Text).ToArray());
        }

        [Fact]
        public void ChecksNoteWhatAQuestionLacksAndManualMarksNeedTheirForm()
        {
            var doc = Paper("一、填空题", "1. 一年有十二个月。", "二、填空题", "2. 一周有(____)天。", "答案：7");

            new WordHelp().Start(doc, false);
            new MarkHelper().Start(doc, 1033);

            Assert.Equal(new[] { "F0题型", "F1填空题", "F0题型", "F1填空题", "F4答案" }, Styles(doc));
            Assert.Equal(new[]
            {
                "Fill Blank\r\nPlease add answer for this question\r\n(   ) There must be more than 3 spaces between brackets.",
                "Fill Blank"
            }, doc.Comments.Select(c => c.Range.Text).ToArray());

            Assert.True(MarkService.CheckMarkType(MarkType.SOC_Score, "分数：2.5"));
            Assert.False(MarkService.CheckMarkType(MarkType.SOC_Score, "分数：2.555"));
            Assert.False(MarkService.CheckMarkType(MarkType.DIF_Dif, "难度：很难"));
        }

        [Fact]
        public void TheOptionsOfAChoiceQuestionAreItsOwnSoNothingIsNotedMissing()
        {
            var doc = Paper("一、选择题", "1. 下列数中，哪一个是质数？", "A. 4\vB. 5", "答案：B");

            new WordHelp().Start(doc, false);
            new MarkHelper().Start(doc, 1033);

            Assert.Equal(new[] { "F0题型", "F2选择题题干", "F3选项", "F3选项", "F4答案" }, Styles(doc));
            Assert.Equal(new[] { "Choice" }, doc.Comments.Select(c => c.Range.Text).ToArray());
        }

        [Fact]
        public void AChoiceQuestionWithoutAnswerOrOptionsIsNotedForBoth()
        {
            var doc = Paper("一、选择题", "1. 下列数中，哪一个是质数？");

            new WordHelp().Start(doc, false);
            new MarkHelper().Start(doc, 1033);

            Assert.Equal(new[] { "F0题型", "F2选择题题干" }, Styles(doc));
            Assert.Equal(new[] { "Choice\r\nPlease add answer for this question\r\nThere is no option for choice question" },
                doc.Comments.Select(c => c.Range.Text).ToArray());
        }

        [Fact]
        public void AQuestionWithoutAHeadingIsTypedByTheTextOfItsOwnAnswer()
        {
            var doc = Paper("1. 地球绕着太阳转。", "答案：对");

            new WordHelp().Start(doc, false);
            new MarkHelper().Start(doc, 2052);

            Assert.Equal(new[] { "F9判断题", "F4答案" }, Styles(doc));
        }

        [Fact]
        public void TheSubQuestionsOfAComprehensiveQuestionShareItsOneNote()
        {
            var doc = Paper("阅读短文，回答问题。", "(1) 短文写了什么季节？", "答案：春天", "(2) 作者喜欢什么？", "答案：花");
            doc.CopyStylesFromTemplate(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Import.dotx"));
            var styles = new[] { "F7综合题", "F8简答题", "F4答案", "F8简答题", "F4答案" };
            for (var i = 0; i < styles.Length; i++)
            {
                doc.Paragraphs[i + 1].Style = styles[i];
            }

            new MarkHelper().Start(doc, 2052);

            Assert.Equal(new[] { "综合题" }, doc.Comments.Select(c => c.Range.Text).ToArray());
        }
    }
}
