/*
 * Lets the user view a text value and edit it inline by swapping the visibility of a display
 * element and an edit box. Clicking edit remembers the current Text; OK stores the trimmed input,
 * or shows a prompt if it is blank; cancel puts the remembered Text back. Every handler ends with
 * exactly one of the two elements visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Utils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourceOnline.Control
{
    /// <summary>
    /// TextEdit.xaml 的交互逻辑
    /// </summary>
    public partial class TextEdit : System.Windows.Controls.UserControl
    {

        public static readonly DependencyProperty TipNameVisibleProperty = DependencyProperty.Register("TipNameVisible", typeof(Visibility), typeof(TextEdit), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// The default is looked up once, when the type's static fields are initialised, so a later
        /// language change does not alter it.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextEdit), new PropertyMetadata(LanguageFactory.GetStringByKey("GlobalLanguage_NetResource")));

        /// <summary>
        /// Set by edit_Click and read by cancel_Click, so cancel reverts to the value Text had when
        /// editing began.
        /// </summary>
        private string _oldText = "";
        public TextEdit()
        {
            this.InitializeComponent();
        }

        public Visibility TipNameVisible 
        {
            get { return (Visibility)GetValue(TipNameVisibleProperty); }
            set { SetValue(TipNameVisibleProperty, value); }
        }
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty; input "  abc " is stored as "abc".
            if (!string.IsNullOrEmpty(this.editTxt.Text.Trim()))
            {
                Text = this.editTxt.Text.Trim();
            }
            else 
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_ResourceNameNullMsg"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Info);
            }
            // Runs on both branches, so blank input still leaves edit mode without changing Text
            // here.
            viewTxt.Visibility = Visibility.Visible;
            editTxt.Visibility = Visibility.Collapsed;
        }
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            viewTxt.Visibility = Visibility.Visible;
            editTxt.Visibility = Visibility.Collapsed;
            Text = _oldText;
        }
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            viewTxt.Visibility = Visibility.Collapsed;
            editTxt.Visibility = Visibility.Visible;
            _oldText = Text;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
