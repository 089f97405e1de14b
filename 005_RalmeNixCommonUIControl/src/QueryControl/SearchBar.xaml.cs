/*
 * A search box with a toggle button, a popup and a content area that gets a new MenuSearchView on
 * each Loaded. While loaded, it listens to its host window. A mouse press outside the popup and
 * the toggle, or the window losing activation, unchecks the toggle. Unloaded clears the content
 * and removes those subscriptions. The search handler runs SearchCommand with the current KeyWord.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// SearchBar.xaml 的交互逻辑
    /// </summary>
    public partial class SearchBar : UserControl
    {
        /// <summary>
        /// Set on Loaded to the host window without holding it strongly; Unloaded reads it again to
        /// unsubscribe from the same window.
        /// </summary>
        public System.WeakReference _parentWindow;

        public SearchBar()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 搜索内容
        /// </summary>
        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }
        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register("SearchCommand", typeof(ICommand), typeof(SearchBar), new PropertyMetadata(null));


        /// <summary>
        /// 返回的搜索条件
        /// </summary>
        public string KeyWord
        {
            get { return (string)GetValue(KeyWordProperty); }
            set { SetValue(KeyWordProperty, value); }
        }

        /// <summary>
        /// 依赖项KeyWordProperty
        /// </summary>
        public static readonly DependencyProperty KeyWordProperty =
            DependencyProperty.Register("KeyWord", typeof(string), typeof(SearchBar), new PropertyMetadata(""));


        /// <summary>
        /// 搜索为空的提示信息
        /// </summary>
        public static readonly DependencyProperty NullTextProperty =
            DependencyProperty.Register("NullText", typeof(string), typeof(SearchBar), new PropertyMetadata("搜索"));

        private void ClearBtnOnClick(object sender, RoutedEventArgs e)
        {
            KeyWord = "";
        }

        private void SearchBar_OnLoaded(object sender, RoutedEventArgs e)
        {
            // 初始的控件
            ShowControl.Content = new MenuSearchView();

            
            // Window.GetWindow returns null when the control is not inside a Window, and in that
            // case no window events are hooked.
            _parentWindow = new WeakReference(Window.GetWindow(this));
            Window ow = _parentWindow.Target as Window;
            if (ow != null)
            {
                // Removing before adding keeps exactly one subscription when Loaded fires again
                // after the control is unloaded and attached once more.
                ow.PreviewMouseDown -= OnOwOnPreviewMouseDown;
                ow.PreviewMouseDown += OnOwOnPreviewMouseDown;
                ow.Deactivated -= ow_Deactivated;
                ow.Deactivated += ow_Deactivated;
            }
        }

        void ow_Deactivated(object sender, EventArgs e)
        {
            if (Popup.IsOpen)
            {
                TgButton.IsChecked = false;
            }
        }

        private void OnOwOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("isopen ={0},IsMouseOver ={1},IsMouseOver={2}", Popup.IsOpen, !Popup.IsMouseOver, !TgButton.IsMouseOver);
            // The toggle itself is excluded so that a click on it is left to its own checked-state
            // change instead of being unchecked here first.
            if (Popup.IsOpen && !Popup.IsMouseOver && !TgButton.IsMouseOver)
            {
                TgButton.IsChecked = false;
            }
        }

        private void SearchBarUnloaded(object sender, RoutedEventArgs e)
        {
            ShowControl.Content = null;
            Window ow = _parentWindow.Target as Window;
            if (ow == null)
                return;
            ow.PreviewMouseDown -= OnOwOnPreviewMouseDown;
            ow.Deactivated -= ow_Deactivated;
        }

        private void SearchOnHandler(object sender, RoutedEventArgs e)
        {
            // CanExecute is asked with a null parameter while Execute receives KeyWord, which is
            // an empty string by default and after the clear button is used.
            if (SearchCommand != null && SearchCommand.CanExecute(null))
            {
                SearchCommand.Execute(KeyWord);
            }
        }
    }
}
