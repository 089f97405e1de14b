/*
 * Lets a marker grade blank answers right or wrong with radio buttons bound to MarkBalnkResult
 * items. Right writes the item's default score into CorrectScores and Wrong writes zero. On
 * unload, the radio buttons inside each generated item container lose their Style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalmeNix.CommonUIControl.Language;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using Image = System.Windows.Controls.Image;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// CorrectBlankQuestionControl.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectBlankQuestionControl : UserControl
    {
        public CorrectBlankQuestionControl()
        {
            InitializeComponent();
            Unloaded += CorrectBlankQuestionControl_Unloaded;
        }

        /// <summary>
        /// Walks the items by index; containers that were never generated come back null and are
        /// skipped.
        /// </summary>
        void CorrectBlankQuestionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < ItemCorrectCtrl.Items.Count; i++)
            {
                var container = ItemCorrectCtrl.ItemContainerGenerator.ContainerFromIndex(i);

                if (container != null)
                {
                    ContentPresenter itemContainer = container as ContentPresenter;
                    if (itemContainer != null)
                    {
                        //找到第一级Template本身
                        var itemTemplate = itemContainer.ContentTemplate;
                        //找到content本身
                        var par = itemTemplate.FindName("", itemContainer) as Grid;
                        // A missing Grid ends the whole walk, not just this item, so the items
                        // after it keep their styles.
                        if (par == null) return;
                        //拿到content里面的单选按钮
                        var radios = VisualTreeUtils.GetChildObjects<AiRadioButton>(par);
                        if (radios != null)
                        {
                            foreach (var aiRadioButton in radios)
                            {
                                aiRadioButton.Style = null;
                            }
                        }
                    }
                }
            }
        }
        private void AiRadRight_OnClick(object sender, RoutedEventArgs e)
        {
            AiRadioButton radio = sender as AiRadioButton;
            if (radio == null) return;
            // Each radio button's DataContext is the blank it marks, and clicks whose sender or
            // data is anything else are ignored.
            MarkBalnkResult blankResult = radio.DataContext as MarkBalnkResult;
            if (blankResult == null) return;
            // The value is converted with the invariant culture, so a fractional score such as 2.5
            // is stored as "2.5" whatever the UI culture.
            blankResult.CorrectScores = System.Convert.ToString(blankResult.DefaultScores, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void AiRadWrong_OnClick(object sender, RoutedEventArgs e)
        {
            AiRadioButton radio = sender as AiRadioButton;
            if (radio == null) return;
            MarkBalnkResult blankResult = radio.DataContext as MarkBalnkResult;
            if (blankResult == null) return;
            // A wrong mark always stores the literal score "0", whatever the default score is.
            blankResult.CorrectScores = "0";
        }
    }
}
