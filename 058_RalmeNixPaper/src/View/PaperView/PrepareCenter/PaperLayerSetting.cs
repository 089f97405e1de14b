/*
 * Validates an accuracy percentage typed into a text box and updates the view model's Explain text
 * with how many objective questions that percentage requires. Valid input is remembered; invalid
 * input is reverted.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using static RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    /// <summary>
    /// PaperLayerSetting.xaml 的交互逻辑
    /// </summary>
    public partial class PaperLayerSetting
    {
        /// <summary>
        /// Last accepted text, restored when the user types something invalid; starts empty.
        /// </summary>
        private string _accuracy = string.Empty;
        public PaperLayerSetting()
        {
            InitializeComponent();
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            PaperLayerSettingViewModel paperLayerSettingVm = DataContext as PaperLayerSettingViewModel;
            if (paperLayerSettingVm == null)
            {
                return;
            }
            // Accepts only whole numbers 0 to 100 without leading zeros: "0", "7", "100" pass;
            // "05", "101", "" fail.
            Regex regex = new Regex(@"^(?:0|[1-9][0-9]?|100)$", RegexOptions.Compiled);
            if (regex.IsMatch(tb.Text))
            {
                int num = paperLayerSettingVm.QuestionNum;
                if (num > 0)
                {
                    // Rounded up, e.g. 75% of 6 questions is 4.5, so 5 are required.
                    double requiredCount = Convert.ToDouble(tb.Text) / 100.0 * num;
                    requiredCount = Math.Ceiling(requiredCount);
                    paperLayerSettingVm.Explain = string.Format(LanguageKeys.msg_NoticeObjectiveQuestions, num, (int) requiredCount);
                } 
                else
                {
                    // With no objective questions, a fixed message is shown instead of a count.
                    paperLayerSettingVm.Explain = LanguageKeys.msg_NoticeFinishedSubjective;
                }
                _accuracy = tb.Text; 
            }
            else
            {
                // Setting Text raises this handler again; an empty box becomes "0", which then
                // passes, and an invalid first entry reverts to the initial empty value, which in
                // turn becomes "0".
                tb.Text = string.IsNullOrEmpty(tb.Text) ? "0" : _accuracy;
            }
        }
    }
}
