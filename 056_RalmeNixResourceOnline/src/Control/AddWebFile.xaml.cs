/*
 * Code-behind for a web-file import list. It creates its own WebFileViewModel and forwards user
 * actions to it: double-clicking a row opens that row's BatchResourceData, clicking the
 * import-failed label shows the error, pressing Enter runs the search, and a paging event fetches
 * the next page. The DataContext is cleared on Unloaded and set again on Loaded, so the same view
 * model instance survives the control being removed and re-added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourceOnline.ViewModel;

namespace RalmeNix.ResourceOnline.Control
{
    /// <summary>
    /// AddWebFile.xaml 的交互逻辑
    /// </summary>
    public partial class AddWebFile : UserControl
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every handler works against the
        /// same view model for the control's whole lifetime.
        /// </summary>
        private readonly WebFileViewModel _vm;

        public AddWebFile()
        {
            InitializeComponent();
            _vm = new WebFileViewModel();
            DataContext = _vm;
            Unloaded += AddWebFile_Unloaded;
            // Restores the binding that the Unloaded handler removed, so re-adding the control
            // reconnects the existing view model instead of leaving it unbound.
            Loaded += (s, e) => DataContext = _vm;
        }

        private void AddWebFile_Unloaded(object sender, RoutedEventArgs e)
        {
            DataContext = null;
        }

        /// <summary>
        /// 鼠标被放下
        /// </summary>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler acts only when the clicked text, trimmed, equals the localized
            // import-failed string, so other labels sharing this handler do nothing.
            var textBlock = sender as TextBlock;
            if (textBlock != null)
                if (textBlock.Text.Trim() == LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed") && _vm != null)
                    _vm.OpenError();
        }

        private void ResxTitleOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var fw = sender as FrameworkElement;
            if (fw != null)
            {
                // Each row's DataContext is the BatchResourceData it displays, so the clicked
                // element identifies which resource to open.
                var resource = fw.DataContext as BatchResourceData;
                if (resource != null)
                {
                    _vm.OpenResource(resource);
                }
            }
        }

        private void TxtTitle_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && _vm != null)
                _vm.ResourceSearchCommand.Execute(null);
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            // Paging requests are ignored unless the view model reports IsUnLoadingPress.
            if (_vm != null && _vm.IsUnLoadingPress)
            {
                _vm.OnNextPageCommand.Execute(null);
            }
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click (ClickCount of 2) opens the resource; a single click falls
            // through.
            if (e.ClickCount == 2)
            {
                var fw = sender as FrameworkElement;
                if (fw != null)
                {
                    var resource = fw.DataContext as BatchResourceData;
                    if (resource != null && _vm != null)
                    {
                        _vm.OpenResource(resource);
                    }
                }
            }
        }
    }
}
