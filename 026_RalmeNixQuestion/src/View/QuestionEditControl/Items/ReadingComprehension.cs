/*
 * Reading-comprehension editor that inherits the listening-comprehension parent's child loading,
 * saving and score totals, but uses its own title text and adds no media file panel.
 */
using RalmeNix.Question.Language;
using RalmeNix.Question.View.QuestionEditControl.ItemControl;
using MelroRex.LaunchUtils;
using System.Windows.Controls;
using ListeningComprehensionModel = RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{

    public class ReadingComprehension : ListeningComprehensionModel
    {
        //标题文本
        public override string Text
        {
            get { return RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ReadingComprehension; }
            set
            {
                base.Text = value;
            }
        }

        public override void CreateFileList()
        {
            //当创建题型是阅读理解时不用创建添加文件列表
        }
    }
}
