using System.Collections.Generic;
using RalmeNix.QuestionImport.ViewModel.TextAnalyse;
using Xunit;

namespace RalmeNix.Tests.QuestionImport
{
    /// <summary>
    /// 052's second import route (a paper the Word add-in did not style): the document's text, as
    /// DocumentAnalyseManager flattens it (lines joined by &lt;br/&gt;, blanks as $[_]n$), is cut by the
    /// Lucene.Chinese analyzer and built into a node tree by the question state machine with the
    /// WordData symbol patterns; TextAnalyseManager then makes a question of each numbered node
    /// (that last step builds GetQuestionDetailResp.Question, whose WPF fields Mono can't load).
    /// </summary>
    public class TextAnalyseTests
    {
        private static void Flatten(Node node, string indent, List<string> lines)
        {
            foreach (var child in node.Children)
            {
                lines.Add(indent + child.IndexType + " " + child.IndexWord);
                Flatten(child, indent + "  ", lines);
            }
        }

        [Fact]
        public void NumberedLinesBecomeSectionsQuestionsOptionsAndTheirAnswers()
        {
            var text = string.Join("<br/>", "一、选择题", "1. 下列数中，哪一个是质数？", "A. 4", "B. 5", "答案：B",
                "解析：5 只能被 1 和它本身整除。", "分数：5", "二、填空题", "2. 一年有$[_]0$个月。", "答案：12", "三、简答题",
                "3. 简述水的三种状态。");
            var root = Node.NewARootNode();
            var machine = new QuestionFiniteStateMachine();
            machine.InitPatternAndIndexFromDict();

            machine.Run(text, root);

            var lines = new List<string>();
            Flatten(root, "", lines);
            Assert.Equal(new[]
            {
                "10 一、", "  7 1.", "    0 A.", "    0 B.", "      3 答案:", "      4 解析:", "      5 分数:",
                "10 二、", "  7 2.", "    3 答案:", "10 三、", "  7 3."
            }, lines);
            Assert.Equal(" 一年有$[_]0$个月。<br/>", root.Children[1].Children[0].Content);
        }
    }
}
