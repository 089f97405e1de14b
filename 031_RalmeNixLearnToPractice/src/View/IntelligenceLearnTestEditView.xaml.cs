/*
 * Code-behind for a WPF edit view that creates its own view model, makes it the DataContext and
 * forwards load, theme, tree selection, add, delete and close actions to it. On load it gives both
 * the view model and its knowledge-edit child a window service built from this view, then calls
 * Loaded. Closing asks the view model whether the close may go ahead and cancels it if not, while
 * Dispose releases the view model and the nested view's menu button. The preview mouse handler
 * decides whether a press on a tree row reaches a child button, toggles a directory, is swallowed,
 * or selects a knowledge item.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LearnToPractice.Models;
using RalmeNix.LearnToPractice.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.LearnToPractice.View
{
    /// <summary>
    ///     智能推学编辑界面 IntelligenceLearnTestEditView.xaml 的交互逻辑
    /// </summary>
    public partial class IntelligenceLearnTestEditView : IResourceClose
    {
        /// <summary>
        /// Created once in the constructor and used by every handler, so the DataContext and the
        /// handlers always act on the same object.
        /// </summary>
        private readonly IntelligenceLearnTestEditViewModel _intelligenceLearnTestEditViewModel;

        /// <summary>
        ///     智能推学编辑界面
        /// </summary>
        public IntelligenceLearnTestEditView()
        {
            InitializeComponent();
            _intelligenceLearnTestEditViewModel = new IntelligenceLearnTestEditViewModel();
            DataContext = _intelligenceLearnTestEditViewModel;
        }

        #region 事件处理

        private void IntelligenceLearnTestEditView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Both window services are assigned before Loaded() runs, so they are already in place
            // during that call.
            _intelligenceLearnTestEditViewModel.OwnWindowService = new GetOwnWindowService(this);
            _intelligenceLearnTestEditViewModel.KnowledgeEditViewModel.OwnWindowService = new GetOwnWindowService(this);
            _intelligenceLearnTestEditViewModel.Loaded();
        }

        /// <summary>
        ///     设置主题信息
        /// </summary>
        /// <param name="theme">主题信息</param>
        public void SetThemeInfo(ThemeInformation theme)
        {
            _intelligenceLearnTestEditViewModel.SetThemeInfo(theme);
        }

        #endregion

        #region 资源代码区

        /// <summary>
        ///     释放资源;
        /// </summary>
        public void Dispose()
        {
            // The view model is released first, then the menu button of the nested knowledge view.
            _intelligenceLearnTestEditViewModel.Dispose();
            KnowledgeEditView.DisposeAiMenuButton();
        }

        /// <summary>
        ///     关闭事件;
        /// </summary>
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;

        #endregion

        #region 2.关闭请求

        /// <summary>
        ///     界面加载关闭请求;
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            // 可以取消关闭请求;
            e.Cancel = !_intelligenceLearnTestEditViewModel.Closeing();
        }

        #endregion

        private void BookCatalogTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tree = sender as AiTreeView;
            if (tree == null) return;
            // A cleared selection or an item that is not a LearnTestCatalog passes null on to
            // KnowledgeSelectedChanged.
            var catalog = tree.SelectedItem as LearnTestCatalog;
            _intelligenceLearnTestEditViewModel.KnowledgeSelectedChanged(catalog);
        }


        private void BtnAddKnowledge_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            if (btn == null) return;
            // The button's Tag carries the row's catalog; a missing or differently typed Tag makes
            // the click do nothing.
            var catalog = btn.Tag as LearnTestCatalog;
            if (catalog == null) return;
            _intelligenceLearnTestEditViewModel.SelectKnowledge(catalog);
        }

        private void BtnRemoveDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            if (btn == null) return;
            var catalog = btn.Tag as LearnTestCatalog;
            if (catalog == null) return;
            _intelligenceLearnTestEditViewModel.DeleteCatalog(catalog);
        }


        private void Bd_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if (border == null) return;

            // 如果是添加按钮或删除按钮操作的，直接不处理此事件;
            var btnAddKnowledge = border.GetChildObject<AiButton>("BtnAddKnowledge");
            // The pointer counts as over a button when its position relative to that button lies
            // within 0..ActualWidth and 0..ActualHeight; for a 20x20 button, a point at (5, 30)
            // fails the Y check and is outside.
            var isChildBtnOperate = false;
            if (btnAddKnowledge != null)
            {
                var addKnowledgeMousePoint = Mouse.GetPosition(btnAddKnowledge);
                if (addKnowledgeMousePoint.X >= 0 && addKnowledgeMousePoint.X <= btnAddKnowledge.ActualWidth &&
                    addKnowledgeMousePoint.Y >= 0 &&
                    addKnowledgeMousePoint.Y <= btnAddKnowledge.ActualHeight)
                {
                    isChildBtnOperate = true;
                }
            }
            var btnRemoveDelete = border.GetChildObject<AiButton>("BtnRemoveDelete");
            if (btnRemoveDelete != null)
            {
                var removeDeleteMousePoint = Mouse.GetPosition(btnRemoveDelete);
                if (removeDeleteMousePoint.X >= 0 && removeDeleteMousePoint.X <= btnRemoveDelete.ActualWidth &&
                    removeDeleteMousePoint.Y >= 0 &&
                    removeDeleteMousePoint.Y <= btnRemoveDelete.ActualHeight)
                {
                    isChildBtnOperate = true;
                }
            }
            var expander = border.GetChildObject<ToggleButton>("Expander");
            if (isChildBtnOperate)
            {
                // Leaving the press unhandled lets it continue to the button, so that button's own
                // click handling still runs.
                e.Handled = false;
                // 直接不继承了。；
                return;
            }


            var catalog = border.DataContext as LearnTestCatalog;
            if (catalog == null) return;

            // 如果不是知识点;
            if (!catalog.IsKnowledge)
            {
                // 如果没有下级目录，则视为最后一级，选中;
                if (CollectionUtils.IsEmpty(catalog.ChildrenLearnTestCatalogs))
                {
                    // Marking the press handled stops it from travelling further, so a directory
                    // with no children neither toggles nor goes through the normal row handling.
                    e.Handled = true;
                }
                else
                {
                    // 目录;

                    // 1.切换目录的折叠状态;
                    expander.IsChecked = !expander.IsChecked;
                    // 2.如果是否是展开;
                    if (!expander.IsChecked.Value)
                    {
                        // 设置目录折叠;
                        _intelligenceLearnTestEditViewModel.CollapsedCatalog(catalog);
                    }
                    // The view model is told only when the toggle has just collapsed the
                    // directory; expanding needs no call. The press is handled either way.
                    e.Handled = true;
                }
                return;
            }

            // 如果是知识点;
            if (!_intelligenceLearnTestEditViewModel.OnSelectedKnowledgChanging(catalog))
            {
                // When the view model refuses the change, the press is swallowed and IsSelected is
                // left as it was.
                e.Handled = true;
                return;
            }
            // Selection is set directly on the data item, and the press is left unhandled.
            catalog.IsSelected = true;
        }


        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Raises CloseEvent with this view as the argument; with no subscribers nothing
            // happens.
            if (CloseEvent != null) CloseEvent.Invoke(this);
        }
    }
}
