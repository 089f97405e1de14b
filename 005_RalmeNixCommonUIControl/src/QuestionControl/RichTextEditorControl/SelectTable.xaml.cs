/*
 * Asks for a table size and prefills its boxes from the public rows and columns fields when
 * loaded, 3 by 3 unless the caller sets them first. Insert accepts only whole numbers from 1 to 10
 * for both; otherwise it shows a prompt and keeps the dialog open. On success it writes the parsed
 * values back to rows and columns and closes with DialogResult true, while Cancel closes with
 * false. The focus-loss handlers run the same range checks early but only show messages, and
 * UpdateTitle picks the create or modify caption.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static RalmeNix.CommonUIControl.Language.LanguageFactory;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// SelectTable.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTable
    {
        /// <summary>
        /// Copied into the text boxes on load, so a caller sets these before showing the dialog to
        /// prefill other values and reads them back after a true result.
        /// </summary>
        public int rows = 3;
        public int columns = 3;

        public SelectTable()
        {
            InitializeComponent();
        }

        private void CornerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtTableRows.Text = rows.ToString();
            txtTableClomns.Text = columns.ToString();
        }

        private void btnCancelTable_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 好的，打开表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInsertTable_Click(object sender, RoutedEventArgs e)
        {
            // A failed parse sets colInt to 0, not -1, so text such as "abc" or an empty box falls
            // into the <= 0 branch.
            int colInt = -1; int.TryParse(txtTableClomns.Text, out colInt);

            if (colInt <= 0)
            {
               BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageKeys.CommonUIControl_EnteredIncorrectly, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            // Columns are checked before rows, so when both are wrong only the column message
            // appears.
            if (colInt > 10)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageKeys.CommonUIControl_ColumnsNumber20, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            int rowInt = -1;
            int.TryParse(txtTableRows.Text, out rowInt);
            if (rowInt <= 0)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InputErrRowNumber1To10"), 
                    UIResources.Enums.MsgButton.OK, 
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            if (rowInt > 10)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_RowMax10"), 
                    UIResources.Enums.MsgButton.OK,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            /// - 插入表格
            rows = int.Parse(txtTableRows.Text);
            columns = int.Parse(txtTableClomns.Text);
            // Both texts parsed to values from 1 to 10 above, so the Parse calls just before
            // cannot throw; for example, "4" and "6" leave rows 4, columns 6 and a true result.
            this.DialogResult = true;
            this.Close();
        }

        private void txtTableClomns_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void txtTableRows_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void txtTableClomns_LostFocus(object sender, RoutedEventArgs e)
        {
            // Skips the check when focus has gone to a Button whose Content fails the != test
            // against the OK text, so leaving for such a button raises no prompt; in every other
            // case the box is checked on its own.
            if (
                (FocusManager.GetFocusedElement(this) as Button) != null
                && (FocusManager.GetFocusedElement(this) as Button).Content != GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OK)
            {
                return;
            }

            // The direct cast throws if this handler is attached to anything but a TextBox.
            TextBox tb = (TextBox)sender;

            int colInt = -1; int.TryParse(tb.Text, out colInt);

            if (colInt <= 0)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageKeys.CommonUIControl_EnteredIncorrectly, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            if (colInt > 10)
            {
                // Unlike Insert, this only warns: the text stays as typed and the dialog stays
                // open.
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageKeys.CommonUIControl_ColumnsNumber20, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        private void txtTableRows_LostFocus(object sender, RoutedEventArgs e)
        {
            if (
             (FocusManager.GetFocusedElement(this) as Button) != null 
             && (FocusManager.GetFocusedElement(this) as Button).Content != GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OK)
            {
                return;
            }
            TextBox tb = (TextBox)sender;

            // Runs the same row checks as Insert, with a failed parse giving 0.
            int rowInt = -1; int.TryParse(tb.Text, out rowInt);
            if (rowInt <= 0)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InputErrRowNumber1To10"), UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            if (rowInt > 10)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_RowMax10"), UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        /// <summary>
        /// Changes only the window caption; pass true when editing an existing table and false when
        /// creating one.
        /// </summary>
        public void UpdateTitle(bool isModify)
        {
            if (isModify)
            {
                Title = LanguageKeys.CommonUIControl_ModifyTable;
            }
            else
            {
                Title = LanguageKeys.CommonUIControl_CreateTable;
            }
        }
    }
}
