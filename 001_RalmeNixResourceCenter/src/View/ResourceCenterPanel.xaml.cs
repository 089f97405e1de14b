using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Message;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.View.MaterialLibrary;
using RalmeNix.ResourceCenter.View.SubjectTool;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.ResourceCenter.View
{
    /// <summary>
    /// 资源中心面板：素材库、题库、思维导图、几何画板四个一级选项卡，按当前场景显示。
    /// 全局只有一个实例，由栈顶的浮动宿主（IResourceFloatPanelService）承载。
    /// </summary>
    public partial class ResourceCenterPanel : UserControl
    {
        private static ResourceCenterPanel _instance;

        public static ResourceCenterPanel Instance
        {
            get { return _instance ?? (_instance = new ResourceCenterPanel()); }
        }

        private ResourceCenterPanel()
        {
            InitializeComponent();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(SystemMsg.MSG_RESOURCESCENE_CHANGE,
                () => DispatcherUtils.Invoke(UpdateTabs), this);
        }

        private void ResourceCenterPanel_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateTabs();
        }

        /// <summary>
        /// 按场景标志显示选项卡，并选中宿主上次使用的一级选项卡（不可见时选第一个可见的）。
        /// </summary>
        private void UpdateTabs()
        {
            var ctx = ContextService.AddInDataCtx;
            var header = ctx._showTabHeader ? Visibility.Visible : Visibility.Collapsed;
            MaterialTabItem.Visibility = ctx._showMaterialTab ? header : Visibility.Collapsed;
            QuestionLibraryTabItem.Visibility = ctx._showQuestionLibraryTab ? header : Visibility.Collapsed;
            MindMapTabItem.Visibility = ctx._showMindMapTab ? header : Visibility.Collapsed;
            GeometryDrawPanelTabItem.Visibility = ctx._showGeometryDrawPanelTab ? header : Visibility.Collapsed;

            var shown = new[]
            {
                new { Item = MaterialTabItem, Show = ctx._showMaterialTab },
                new { Item = QuestionLibraryTabItem, Show = ctx._showQuestionLibraryTab },
                new { Item = MindMapTabItem, Show = ctx._showMindMapTab },
                new { Item = GeometryDrawPanelTabItem, Show = ctx._showGeometryDrawPanelTab }
            }.Where(t => t.Show).Select(t => t.Item).ToList();
            var select = shown.FirstOrDefault(t => t.Name == ctx.LastUseFirstTableItem) ?? shown.FirstOrDefault();
            if (select == null)
            {
                ResourceCenterTab.SelectedItem = null;
            }
            else if (ReferenceEquals(ResourceCenterTab.SelectedItem, select))
            {
                // 场景变了而选项卡没变：重新告知内容页当前选中项
                SelectContent(select);
            }
            else
            {
                ResourceCenterTab.SelectedItem = select;
            }
        }

        private void ResourceCenterTab_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!ReferenceEquals(e.OriginalSource, ResourceCenterTab))
            {
                return;
            }
            var item = ResourceCenterTab.SelectedItem as AiTabItem;
            if (item != null)
            {
                SelectContent(item);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 内容页在第一次选中时创建，之后复用；被选中的内容页的二级选项卡或列表成为当前选项。
        /// </summary>
        private void SelectContent(AiTabItem item)
        {
            ContextService.AddInDataCtx.LastUseFirstTableItem = item.Name;
            if (ReferenceEquals(item, MaterialTabItem))
            {
                var view = (MaterialLibraryView)(item.Content ?? (item.Content = new MaterialLibraryView()));
                view.Selector_OnSelectionChanged(null, null);
            }
            else if (ReferenceEquals(item, QuestionLibraryTabItem))
            {
                var view = (QuestionLibrary.QuestionLibrary)(item.Content ?? (item.Content = new QuestionLibrary.QuestionLibrary()));
                view.Selector_OnSelectionChanged(null, null);
            }
            else if (ReferenceEquals(item, MindMapTabItem))
            {
                var view = (MindMapItemView)(item.Content ?? (item.Content = new MindMapItemView()));
                SelectItem(view, view.GetTabItemNo);
            }
            else if (ReferenceEquals(item, GeometryDrawPanelTabItem))
            {
                var view = (GeometryDrawPanelItemView)(item.Content ?? (item.Content = new GeometryDrawPanelItemView()));
                SelectItem(view, view.GetTabItemNo);
            }
        }

        private static void SelectItem(FrameworkElement view, string itemNo)
        {
            ContextService.AddInDataCtx._selectTabItem = itemNo;
            var viewModel = view.DataContext as ITableItemViewModel;
            if (viewModel != null)
            {
                viewModel.ItemSelected(itemNo);
            }
        }

        /// <summary>
        /// 最后一个宿主关闭后清空内容页，下次显示时重新创建。
        /// </summary>
        public void Clear()
        {
            foreach (var item in ResourceCenterTab.Items.OfType<ContentControl>())
            {
                item.Content = null;
            }
            ResourceCenterTab.SelectedItem = null;
        }
    }
}
