/*
 * Checks the accuracy percentage typed into a text box. When it is a whole number from 0 to 100,
 * it writes a message into the bound GameExerciseLayerSettingViewModel giving the total question
 * count and how many objective questions must be completed. Any other text is replaced by the last
 * accepted value.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;

namespace RalmeNix.Paper.View.GameExerciseView
{
    /// <summary>
    /// GameExerciseLayerSetting.xaml 的交互逻辑
    /// </summary>
    public partial class GameExerciseLayerSetting : UserControl
    {
        /// <summary>
        /// Last text that passed validation; it starts empty and is what invalid input is rolled
        /// back to.
        /// </summary>
        private string _accuracy = string.Empty;
        public GameExerciseLayerSetting()
        {
            InitializeComponent();
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx == null)
            {
                return;
            }

            GameExerciseLayerSettingViewModel gameExerciseLayerVm = this.DataContext as GameExerciseLayerSettingViewModel;
            if (gameExerciseLayerVm == null)
            {
                return;
            }


            // Accepts only 0 to 100 with no sign or leading zeros: "0", "7" and "100" match, while
            // "05", "101", "-1" and "" do not.
            Regex rx = new Regex(@"^(?:0|[1-9][0-9]?|100)$", RegexOptions.Compiled);
            bool isValid = rx.IsMatch(tbx.Text);
            if (isValid)
            {
                int questionCount = gameExerciseLayerVm.QuestionNum;
                if (questionCount > 0)
                {
                    //“共计xx道题，要完成xx道客观题”
                    double result = (Convert.ToDouble(tbx.Text)) / 100 * (double)questionCount;
                    // Rounds up, so 60 percent of 7 questions gives 4.2, which becomes 5.
                    result = System.Math.Ceiling(result);
                    gameExerciseLayerVm.Explain = String.Format(LanguageFactory.LanguageKeys.msg_NoticeObjectiveQuestions, questionCount, (int)result);
                }
                else
                {
                    // With no questions, the message about finishing subjective questions is shown
                    // instead of a count.
                    gameExerciseLayerVm.Explain = LanguageFactory.LanguageKeys.msg_NoticeFinishedSubjective;
                }


                _accuracy = tbx.Text;
            }
            else
            {
                // An emptied box becomes "0"; any other rejected text reverts to the previous
                // accepted value.
                tbx.Text = String.IsNullOrEmpty(tbx.Text) ? "0" : _accuracy;
            }
        }
    }
}
