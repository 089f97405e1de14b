/*
 * Wraps a keyword search box and exposes its text, placeholder, search button width and search
 * command as dependency properties for binding. When the template is applied, it looks up the part
 * named AitbSearchKeyWords. It then relays the Click of that box's clear button to subscribers of
 * OnAiBtnClear.
 */
using RalmeNix.GlobalLanguage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// SearchControl.xaml 的交互逻辑
    /// </summary>
    public partial class SearchControl : UserControl
    {
        private UIResources.Controls.AiInfoTextBox _aiInfoTextBoxShow;

        public SearchControl()
        {
            InitializeComponent();
        }


        public event RoutedEventHandler OnAiBtnClear;


        /// <summary>
        /// Passes the clear button as sender and the original click arguments through unchanged;
        /// with no subscribers, the click is simply ignored.
        /// </summary>
        private void ItemCtrl_OnAiBtnClear(object sender, RoutedEventArgs e)
        {
            if (OnAiBtnClear != null)
            {
                OnAiBtnClear(sender, e);
            }
        }


        /// <summary>
        /// No default value is given, so KeyWords starts as null rather than as an empty string.
        /// </summary>
        public static readonly DependencyProperty KeyWordsProperty = DependencyProperty.Register(
            "KeyWords", typeof(string), typeof(SearchControl), new PropertyMetadata());

        public string KeyWords
        {
            get { return (string)GetValue(KeyWordsProperty); }
            set { SetValue(KeyWordsProperty, value); }
        }

        public static readonly DependencyProperty NullTextForSearchProperty = DependencyProperty.Register(
         "NullTextForSearch", typeof(string), typeof(SearchControl), new PropertyMetadata(LanguageFactory.GetStringByKey( "GlobalLanguage_PleaseTypeKeywords")));

        public string NullTextForSearch
        {
            get { return (string)GetValue(NullTextForSearchProperty); }
            set { SetValue(NullTextForSearchProperty, value); }
        }

        /// <summary>
        /// Typed as int with a default of 30, so bindings must supply a whole number rather than a
        /// double.
        /// </summary>
        public static readonly DependencyProperty RightSearchBtnWidthProperty = DependencyProperty.Register(
         "RightSearchBtnWidth", typeof(int), typeof(SearchControl), new PropertyMetadata(30));

        public int RightSearchBtnWidth
        {
            get { return (int)GetValue(RightSearchBtnWidthProperty); }
            set { SetValue(RightSearchBtnWidthProperty, value); }
        }

        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register(
         "SearchCommand", typeof(ICommand), typeof(SearchControl));

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // The as cast yields null when the part is missing or is of another type, and then no
            // clear handler is wired.
            _aiInfoTextBoxShow = GetTemplateChild("AitbSearchKeyWords") as UIResources.Controls.AiInfoTextBox;
            if (_aiInfoTextBoxShow != null && _aiInfoTextBoxShow._btnClear != null)
            {
                // Unsubscribing first keeps a single handler when the template is applied more
                // than once.
                _aiInfoTextBoxShow._btnClear.Click -= ItemCtrl_OnAiBtnClear;
                _aiInfoTextBoxShow._btnClear.Click += ItemCtrl_OnAiBtnClear;
            }
        }
    }
}
