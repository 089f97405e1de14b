/*
 * Topic-directory picker: the tree remembers the last selected SpecialTreeModel, and a double
 * click on a node can load its children. Submitting writes that node into the
 * SpecialLibraryViewModel from DataContext, refreshes its file list and closes the hosting window.
 * Cancelling only closes the window.
 */
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.ResourceCenter.ViewModel.MaterialLibrary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 专题目录目录
    /// </summary>
    public partial class ThematicCatalogueControl : UserControl
    {
        /// <summary>
        /// 当前选择节点
        /// </summary>
        private SpecialTreeModel _curSelected;
        public ThematicCatalogueControl()
        {
            InitializeComponent();
        }
        #region 事件处理
        private void FavorDirTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selectedItem = this.FavorDirTree.SelectedItem as SpecialTreeModel;
            if (selectedItem != null)
            {
                // A selection change to null or to an item that is not a SpecialTreeModel keeps
                // the previous node, so submit still sends the last real selection.
                _curSelected = selectedItem;
            }
        }
        /// <summary>
        /// 提交选择
        /// </summary>
        private void OnSubmitSelect(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as SpecialLibraryViewModel;
            if (viewModel != null)
            {
                // SelectedSpecial is set before FlashFileList so the list is rebuilt for the new
                // node; if no node was ever chosen, null is assigned.
                viewModel.SelectedSpecial = _curSelected;
                viewModel.FlashFileList();
            }
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }
        /// <summary>
        /// 取消选择
        /// </summary>
        private void OnCancelSelect(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }

        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var bd = (FrameworkElement)sender;
            // Single clicks are ignored; a ClickCount of 2 or more counts as a double click.
            if (e.ClickCount > 1)
            {
                if (_curSelected.IsLeaf.Equals("1"))
                {
                    if (_curSelected.Child.Count <= 0)
                    {
                        var border = sender as Border;
                        // Children are requested only when the node's IsLeaf equals "1", its Child
                        // list is empty and the sender's Tag is the boolean false. A Tag that is
                        // true or is not a bool skips loading.
                        if (border.Tag is bool && !(bool)border.Tag)
                        {
                            _curSelected.GetChild();
                        }
                    }
                }
            }
        }


        #endregion

    }
}
