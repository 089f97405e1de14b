/*
 * Hosts a catalog picker for moving selected works. The constructor hands the selected works,
 * current catalog and class id to SelectMoveCatalogModel. Clicking a tree node expands and selects
 * it and makes it the model's target catalog. Save closes the enclosing AiPopWin only when SaveOk
 * returns true, so a failed save keeps the picker open; Cancel closes it at once.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// SelectMoveCatalog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectMoveCatalog : UserControl
    {
        private readonly SelectMoveCatalogModel _viewModel;
        public SelectMoveCatalog(ObservableCollection<ClassWorkItem> selectList, ClassGalleryLevelInfo selectItem, string classId)
        {
            InitializeComponent();
            _viewModel = new SelectMoveCatalogModel(selectList,selectItem,classId);
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
            DataContext = _viewModel;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //保存
            if (!_viewModel.SaveOk())
                return;
            // Both buttons find the popup by walking up the visual tree, so this control has to be
            // hosted inside an AiPopWin.
            var parent = VisualTreeUtils.GetParentObject<AiPopWin>(this,"");
            parent.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            var parent = VisualTreeUtils.GetParentObject<AiPopWin>(this,"");
            parent.Close();
        }

        private void CatalogeNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element clicked inside the node template, and its DataContext
            // gives the node; clicks on anything else are ignored.
            var dObject = e.OriginalSource as FrameworkElement;
            if (dObject == null) return;
            //1:获取当前节点
            var node = dObject.DataContext as ClassGalleryLevelInfo;
            if (node == null) return;
            CheckChildNode(ref node);
            _viewModel.SelectCatalog = node;
        }

        /// <summary>
        /// Every clicked node, whether or not it has child levels, ends up expanded and selected.
        /// </summary>
        private void CheckChildNode(ref ClassGalleryLevelInfo node)
        {
            if (node.ChildLevelList == null || !(node.ChildLevelList.Count > 0))
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }
            else
            {
                node.IsExpanded = true;
                node.IsSelected = true;
            }
        }
    }
}
