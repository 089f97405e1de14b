/*
 * Shows a modal save-as prompt that collects a name and, optionally, a share range, and returns
 * the choice as a SaveAsResult. A caller may first call SetMaxLength, SetShareControlVisibility
 * and SetShareData, then calls ShowDialog with a title and default name; that method shows the
 * window and then returns _saveAsResult. The confirm, custom-button, cancel and close paths each
 * write Name and Status into that shared object before closing. The result starts as Cancel, so a
 * close by any other route still reports Cancel. The loaded and text-changed handlers enable
 * confirm only for a non-blank name within MaxLength and show a matching tip.
 */
using RalmeNix.CustomControls.Language;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CustomControls.SaveAs
{
    /// <summary>
    /// SaveAsDialog.xaml 逻辑交互
    /// </summary>
    public partial class SaveAsDialog
    {
        /// <summary>
        /// Created lazily in the ConfirmCommand getter and cached, so every binding gets the same
        /// command instance.
        /// </summary>
        private ICommand _confirmCommand;

        /// <summary>
        /// One result object shared by all closing paths; the reference is readonly, but its
        /// properties are overwritten by whichever path closes the dialog.
        /// </summary>
        private readonly SaveAsResult _saveAsResult;

        /// <summary>
        /// Defaults to Collapsed, so the extra button stays hidden unless the caller opts in.
        /// </summary>
        public static readonly DependencyProperty UserBtnVisibleProperty = DependencyProperty.Register("UserBtnVisible", typeof(Visibility), typeof(SaveAsDialog), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty UserBtnTextProperty = DependencyProperty.Register("UserBtnText", typeof(string), typeof(SaveAsDialog), new PropertyMetadata(null));

        /// <summary>
        /// 自定义按钮的可见性
        /// </summary>
        public Visibility UserBtnVisible
        {
            get => (Visibility)GetValue(UserBtnVisibleProperty);
            set => SetValue(UserBtnVisibleProperty, value);
        }
        /// <summary>
        /// 自定义按钮的文本
        /// </summary>
        public string UserBtnText
        {
            get => (string)GetValue(UserBtnTextProperty);
            set => SetValue(UserBtnTextProperty, value);
        }

        /// <summary>
        /// Holds either the default command built in the UserBtnCommand getter or one a caller
        /// assigned, in which case the default close-with-Other action no longer runs.
        /// </summary>
        private ICommand _userBtnCommand;

        public SaveAsDialog()
        {
            InitializeComponent();
            _saveAsResult = new SaveAsResult
            {
                Status = SaveAsStatus.Cancel
            };
        }
        /// <summary>
        /// 设置名称的最大长度
        /// </summary>
        /// <param name="length"></param>
        public void SetMaxLength(int length)
        {
            // The loaded and text-changed checks compare the name length with this value, so with
            // 20 a 25-character name disables confirm and shows the exceed tip.
            TextBoxName.MaxLength = length;
        }
        /// <summary>
        /// 设置分享控件是否可见
        /// </summary>
        /// <param name="visibility"></param>
        public void SetShareControlVisibility(Visibility visibility = Visibility.Visible)
        {
            StkShareCtrl.Visibility = visibility;
        }

        /// <summary>
        /// 设置布置作业的分享数据
        /// </summary>
        /// <param name="shareInfos"></param>
        public void SetShareData(ObservableCollection<ShareInfo> shareInfos)
        {
            // Clearing first makes the list rebind even when the same collection instance is
            // passed again, since assigning an equal value would not count as a change.
            LbShareRange.ItemsSource = null;
            LbShareRange.ItemsSource = shareInfos;
            // Pick rule: the first checked item becomes the selected item; otherwise the item with
            // DictId "2" is checked, else the first item; an empty list leaves nothing checked,
            // and a null list throws from FirstOrDefault.
            var shareInfo = shareInfos.FirstOrDefault(s => s.IsChecked);
            if (shareInfo != null)
            {
                LbShareRange.SelectedItem = shareInfo;
            }
            else
            {
                var shareInfo1 = shareInfos.FirstOrDefault(o => o.DictId == "2");
                if (shareInfo1 != null)
                {
                    shareInfo1.IsChecked = true;
                }
                else if (shareInfos.Count > 0)
                {
                    shareInfos[0].IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 自定义的按钮事件，提供了自定义的按钮的文本和可见性
        /// </summary>
        public ICommand UserBtnCommand
        {
            // The default command is given only an execute action, userBtn_CanExecute, which
            // records the name and closes.
            get
            {
                return _userBtnCommand ?? (_userBtnCommand =
                    new RelayCommand(userBtn_CanExecute));
            }
            set
            {
                _userBtnCommand = value;
            }
        }

        private void userBtn_CanExecute()
        {
            // Only spaces are trimmed, not tabs or newlines; Status Other lets the caller tell the
            // custom button apart from confirm.
            _saveAsResult.Name = TextBoxName.Text.Trim(' ');
            _saveAsResult.Status = SaveAsStatus.Other;
            Close();
        }

        public ICommand ConfirmCommand
        {
            get
            {
                // Confirm_CanExecute rejects only an empty string, so a name made only of spaces
                // passes it; the blank check lives in the loaded and text-changed handlers.
                return _confirmCommand ?? (_confirmCommand =
                    new RelayCommand(Confirm_Execute, Confirm_CanExecute));
            }
        }

        private void Confirm_Execute()
        {
            _saveAsResult.Name = TextBoxName.Text.Trim(' ');
            _saveAsResult.Status = SaveAsStatus.Confirm;
            // Share stays null when the list source is not an ObservableCollection<ShareInfo> or
            // when no item is checked.
            if (LbShareRange.ItemsSource is ObservableCollection<ShareInfo> shareInfos)
            {
                var shareInfo = shareInfos.FirstOrDefault(s => s.IsChecked);
                if (shareInfo != null)
                {
                    _saveAsResult.Share = shareInfo.DictValue;
                }
            }

            Close();
        }

        private bool Confirm_CanExecute()
        {
            return !string.IsNullOrEmpty(TextBoxName.Text);
        }

        /// <summary>
        /// An empty title falls back to the localized GlobalLanguage_SaveAs string; nullText and
        /// confirmText replace the defaults only when non-empty.
        /// </summary>
        public SaveAsResult ShowDialog(string publicDialogTitle, string defaultName, string nullText = null,string confirmText=null)
        {
            if (!string.IsNullOrEmpty(nullText))
            {
                TextBoxName.NullText = nullText;
            }

            if (string.IsNullOrEmpty(publicDialogTitle))
            {
                TextBlockTitle.Text = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SaveAs");
            }
            else
            {
                TextBlockTitle.Text = publicDialogTitle;
            }
            if (!string.IsNullOrEmpty(confirmText))
            {
                BtnConfirm.Content = confirmText;
            }
            // The default name is set before showing, so the loaded handler can judge it and set
            // the button and tip for the first view.
            TextBoxName.Text = defaultName;
            ShowDialog();
            return _saveAsResult;
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancel and close keep the untrimmed text, unlike confirm and the custom button,
            // which trim spaces.
            _saveAsResult.Name = TextBoxName.Text;
            _saveAsResult.Status = SaveAsStatus.Cancel;
            Close();
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            _saveAsResult.Name = TextBoxName.Text;
            _saveAsResult.Status = SaveAsStatus.Cancel;
            Close();
        }

        private void TextBoxName_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Example: "   " trims to "" and disables confirm with the empty-title tip; 60
            // characters with MaxLength 50 disables it with the "exceed 50 characters" tip; any
            // other text clears the tip and enables confirm.
            var trim = TextBoxName.Text.Trim(' ');
            if (trim == "" || string.IsNullOrEmpty(TextBoxName.Text) ||
                TextBoxName.Text.Length > TextBoxName.MaxLength)
            {
                BtnConfirm.IsEnabled = false;
                if (string.IsNullOrEmpty(TextBoxName.Text) || trim == "")
                {
                    TextBlockTips.Text = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TitleCanNotBeempty;
                }
                else
                {
                    TextBlockTips.Text = $"{CustomControls.Language.LanguageFactory.LanguageKeys.CustomControls_TitleExceed} {TextBoxName.MaxLength} {CustomControls.Language.LanguageFactory.LanguageKeys.CustomControls_Characters}";
                }

                return;
            }

            TextBlockTips.Text = string.Empty;
            BtnConfirm.IsEnabled = true;
        }

        private void SaveAsDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Repeats the text-changed check once on load, so the button and tip match the initial
            // name even if the user never edits it.
            var trim = TextBoxName.Text.Trim(' ');
            if (trim == "" || string.IsNullOrEmpty(TextBoxName.Text) ||
                TextBoxName.Text.Length > TextBoxName.MaxLength)
            {
                BtnConfirm.IsEnabled = false;
                if (string.IsNullOrEmpty(TextBoxName.Text) || trim == "")
                {
                    TextBlockTips.Text = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TitleCanNotBeempty;
                }
                else
                {
                    TextBlockTips.Text = $"{CustomControls.Language.LanguageFactory.LanguageKeys.CustomControls_TitleExceed} {TextBoxName.MaxLength} {CustomControls.Language.LanguageFactory.LanguageKeys.CustomControls_Characters}";
                }

                return;
            }

            TextBlockTips.Text = string.Empty;
            BtnConfirm.IsEnabled = true;
        }


    }
}
