/*
 * Toggles between a display element (viewTxt) and an editor (editTxt). Edit remembers the current
 * Text. Ok trims the editor text, commits it if non-empty and raises TextChanged. Cancel restores
 * the remembered text. Each button path ends with the display element visible and the editor
 * collapsed.
 */
namespace RalmeNix.CommonUIControl.EditTxt
{
    using System.Windows;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.UIResources.Enums;

    /// <summary>TxtEdit.xaml 的交互逻辑</summary>
    public partial class TxtEdit
    {
        public event TextChangedHandler TextChanged;

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TxtEdit));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Snapshot of Text taken in edit_Click. cancel_Click writes it back to both the editor and
        /// Text.
        /// </summary>
        private string _oldText = "";

        public TxtEdit()
        {
            InitializeComponent();
            edit.Click += edit_Click;
            ok.Click += ok_Click;
            cancel.Click += cancel_Click;
        }

        void cancel_Click(object sender, RoutedEventArgs e)
        {
            viewTxt.Visibility = Visibility.Visible;
            editTxt.Visibility = Visibility.Collapsed;
            editTxt.Text = _oldText;
            Text = _oldText;
        }

        void ok_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty: an error message is shown, Text and
            // TextChanged are left untouched, and the editor still closes.
            if (!string.IsNullOrEmpty(editTxt.Text.Trim()))
            {
                Text = editTxt.Text.Trim();
                if (TextChanged != null)
                {
                    // Handlers receive the trimmed text. The event fires on every non-empty OK,
                    // even if the text is unchanged.
                    TextChanged.Invoke(this, Text);
                }
            }
            else
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceIsNull"),LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Error_OK);
            }
            viewTxt.Visibility = Visibility.Visible;
            editTxt.Visibility = Visibility.Collapsed;

        }

        void edit_Click(object sender, RoutedEventArgs e)
        {
            viewTxt.Visibility = Visibility.Collapsed;
            editTxt.Visibility = Visibility.Visible;
            _oldText = Text;
        }
    }
}
