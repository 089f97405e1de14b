/*
 * Code-behind for a panel that filters cloud resources either by resource type, shown as a
 * selectable list, or by textbook chapter, shown as one tree per book. Radio buttons and tree or
 * list selections write RequestType, ResourceType and ChapterId into the view model and then ask
 * it to query again. The messenger subscription is tied to the view's lifetime: it is registered
 * on Loaded, and on Unloaded it is removed and the view model is disposed. Incoming type-change
 * messages overwrite the view model's fields.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.Core;
using RalmeNix.JsonModel.MyCloudDisk.TreeAndResource;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    /// <summary>
    /// ResourceTypeOrCatalogView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceTypeOrCatalogView : UserControl
    {
        /// <summary>
        /// Tree that holds the current chapter selection. It starts as a detached instance, so its
        /// SelectedItem is empty until a real tree is recorded.
        /// </summary>
        AiTreeView curSelectTree = new AiTreeView();
        private readonly ResourceTypeOrCatalogViewModel _viewModel = new ResourceTypeOrCatalogViewModel();
        /// <summary>
        /// Last type-list index that was queried, used to skip repeated queries for the same
        /// selection.
        /// </summary>
        int selectIndex = 0;
        public ResourceTypeOrCatalogView()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // Event hookup is skipped in the designer, so no messenger or view-model work runs at
            // design time.
            Loaded += ResourceTypeOrCatalogView_Loaded;
            Unloaded += ResourceTypeOrCatalogView_Unloaded;
        }

        private void ResourceTypeOrCatalogView_Loaded(object sender, RoutedEventArgs e)
        {
            DataContext = _viewModel;
            // Checking RBType raises its Checked event when it was unchecked, which starts a
            // by-type query through RBType_Checked.
            RBType.IsChecked = true;
            RBCatalog.IsChecked = false;
            selectIndex = 0;
            ResourceByType.SelectedIndex = 0;

            RegisteMsg();
        }
        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisteMsg()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            // RefreshTypeList runs for every MSG_CHANAGETYPE message while this view stays
            // registered.
            messanger.GetMessanger().Register<TreeAndResource>(AddinService.Message.CloudDiskMsg.MSG_CHANAGETYPE, RefreshTypeList, this);
        }

        private void ResourceTypeOrCatalogView_Unloaded(object sender, RoutedEventArgs e)
        {
            UnRegisteMsg();
            // The view model is disposed here, so a later Loaded reuses a disposed instance.
            _viewModel.Dispose();
        }
        /// <summary>
        /// 取消注册
        /// </summary>
        private void UnRegisteMsg()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            messanger.GetMessanger().UnRegister(AddinService.Message.CloudDiskMsg.MSG_CHANAGETYPE, this);
        }
        /// <summary>
        /// 刷新类型列表
        /// </summary>
        /// <param name="model"></param>
        private void RefreshTypeList(TreeAndResource model)
        {
            _viewModel.OperationType = model.operationType;
            _viewModel.ResourceType = model.resourceType;
            _viewModel.ResourceName = model.resourceName;
            // A null or empty type list in the message keeps the types already shown.
            if (model.resourceTypeList != null && model.resourceTypeList.Count > 0)
                _viewModel.ResourceTypeList =model.resourceTypeList;
            _viewModel.ResourceList=model.resourceList;
            // Re-selects the remembered type after the lists are replaced. Because the index
            // equals selectIndex, the selection handler does not query again.
            ResourceByType.SelectedIndex = selectIndex;
        }

        private void ResourceByCatalog_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tree = sender as AiTreeView;
            if (tree == null) return;

            var selectItem = tree.SelectedItem as BookNode;
            if (selectItem == null) return;

            RBother.IsChecked = false;
            _viewModel.ChapterId = selectItem.CatalogNode.catalogId;

            if (curSelectTree != null)
            {
                var curSelectItem = curSelectTree.SelectedItem as BookNode;

                // Each book has its own tree, so the node selected in a different tree is cleared
                // by hand. This leaves only one chapter highlighted.
                if (curSelectItem != null && curSelectTree != tree)
                    curSelectItem.IsSelected = false;
            }
            curSelectTree = tree;
            // The query uses RequestType, which RBCatalog_Checked set to "1", so the catalogId
            // becomes the chapter just picked.
            _viewModel.GetResourceList();
        }

        private void RBType_Checked(object sender, RoutedEventArgs e)
        {
            _viewModel.RequestType = "0";
            _viewModel.ChapterId = "";
          
            // Guards against the event firing before the type list element exists.
            if (ResourceByType !=null)
            {
                // Re-selecting index 0 would raise no SelectionChanged, so the query is issued
                // here with the same fixed type code the view model starts with.
                if (ResourceByType.SelectedIndex == 0)
                {
                    _viewModel.ResourceType = "CNBJTW0100000000005";
                    _viewModel.GetResourceList();
                }
                else
                {
                    // SelectionChanged fires during this assignment while selectIndex still holds
                    // the old value, so that handler runs the query. The next line then records
                    // index 0.
                    ResourceByType.SelectedIndex = 0;
                    selectIndex = 0;
                }
            }
        }

        private void RBCatalog_Checked(object sender, RoutedEventArgs e)
        {
            _viewModel.RequestType = "1";
          
           
            //切换视图需要重新进入全部资源
            var model = new TreeAndResource();
            model.requestType = "1";
            model.resourceType = "all";
          
            // Sends the current list, count and types with resourceType "all" so listeners switch
            // to the all-resources view before the new query returns.
            model.resourceList = _viewModel.ResourceList;
            model.chapterId = "";
            model.totalCount = _viewModel.TotalCount;
            model.resourceTypeList = _viewModel.ResourceTypeList;

            _viewModel.ResourceType = "all";

            var messanger = CoreFactory.GetInstance().GetMessangerService();
            messanger.GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CHANAGERESOURCE, model);
            // Loads the book and chapter trees asynchronously.
            _viewModel.GetCatalogList();
            // Setting IsChecked to true when it is already true raises no Checked event, so the
            // handler is called directly to query all resources.
            if (RBother.IsChecked == true)
                RBother_Checked(RBother, e);
            else
                RBother.IsChecked = true;
        }

        private void OnMouseLeftButtonUpBook(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null) return;

            // FindName searches the grid's name scope. The toggle only happens when both named
            // elements exist and have the expected types.
            var curTreeControl = grid.FindName("CatalogList");
            var curExpander = grid.FindName("Expander");
            if (curTreeControl == null || curExpander == null) return;

            var curToggleBtn = curExpander as System.Windows.Controls.Primitives.ToggleButton;
            var curTree = curTreeControl as AiTreeView;
            if (curTree == null || curToggleBtn == null) return;

            // A null IsChecked stays null after negation.
            curToggleBtn.IsChecked = !curToggleBtn.IsChecked;
        }

        private void ResourceByType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ResourceByType.SelectedItem == null) return;
            var item = ResourceByType.SelectedItem as RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource.ResourceType;
          

            // Skips the query when the index has not changed, including RefreshTypeList
            // re-applying the same index.
            if (selectIndex == ResourceByType.SelectedIndex) { return; }

            else { 
            selectIndex=this.ResourceByType.SelectedIndex;

            _viewModel.ResourceType = item.resourceType;
            _viewModel.GetResourceList();
            ResourceByType.SelectedIndex = selectIndex;
            }
        }

        private void RBother_Checked(object sender, RoutedEventArgs e)
        {
            // Clears the chapter filter and the tree selection, then forgets the tree, so the next
            // chapter pick has nothing to deselect.
            if (RBother.IsChecked == true)
            { _viewModel.ChapterId = "";
            if (curSelectTree != null)
            {
                var curSelectItem = curSelectTree.SelectedItem as BookNode;
                if (curSelectItem != null)
                    curSelectItem.IsSelected = false;
                curSelectTree = null;
            }
            _viewModel.GetResourceList();
        }
        }
    }
}
