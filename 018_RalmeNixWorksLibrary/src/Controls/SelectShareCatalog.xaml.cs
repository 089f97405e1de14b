/*
 * Code-behind for a popup where the user picks a class and then one catalog node in that class to
 * share the given works into. The constructor wraps the incoming work list in a
 * SelectShareCatalogModel, gives it a window service built from this control, and makes it the
 * DataContext. Class radio buttons switch the model's CurrentClass. Clicking or checking a catalog
 * node records it on both the model and the current class, and unchecking clears both. Save closes
 * the enclosing AiPopWin only when the model's SaveOk returns true, while Cancel closes it
 * unconditionally.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// SelectShareCatalog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectShareCatalog
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        private readonly SelectShareCatalogModel _viewModel;

        /// <summary>
        /// selectList is handed to the view model constructor as is; this control neither inspects
        /// nor keeps it.
        /// </summary>
        public SelectShareCatalog(ObservableCollection<ClassWorkItem> selectList)
        {
            InitializeComponent();
            // The view model is built after InitializeComponent and assigned as DataContext last,
            // so bindings resolve against a model that already has its window service.
            this._viewModel = new SelectShareCatalogModel(selectList)
            {
                OwnWindowService = new GetOwnWindowService(this)
            };

            this.DataContext = this._viewModel;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A false result from SaveOk leaves the popup open.
            if (_viewModel.SaveOk())
            {
                // The popup is located among this control's visual-tree ancestors by type.
                var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
                popWin.Close();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
            popWin.Close();
        }

        /// <summary>
        /// 选择班级触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as AiRadioButton;
            if (toggleButton != null)
            {
                var selcClazz = toggleButton.DataContext as TeachClassInfo;
                if (selcClazz != null)
                {
                    // Reassigning only when classId differs keeps CurrentClass as the same object
                    // when the same class is clicked again.
                    if (selcClazz.classId != _viewModel.CurrentClass.classId)
                    {
                        _viewModel.CurrentClass = selcClazz;
                    }
                }

                // After a class switch, if that class has no chosen catalog yet, its first catalog
                // node is marked unselected.
                if (_viewModel.CurrentClass.SelectCatalog == null && _viewModel.CurrentClass.CatalogList.Count > 0)
                {
                    _viewModel.CurrentClass.CatalogList[0].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 栏目鼠标左键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CatalogeNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually clicked inside the node template; its
            // DataContext must be a ClassGalleryLevelInfo or the click is ignored.
            var frameworkElement = e.OriginalSource as FrameworkElement;
            if (frameworkElement == null) return;
            var currCatalog = frameworkElement.DataContext as ClassGalleryLevelInfo;
            if (currCatalog == null) return;
            // The node is marked expanded and selected before it is stored as the current class's
            // catalog, so the tree shows it open and highlighted.
            CheckChildNode(ref currCatalog);
            _viewModel.CurrentClass.SelectCatalog = currCatalog;
        }

        /// <summary>
        /// Both branches set IsExpanded and IsSelected to true, so leaf nodes and nodes with
        /// children end in the same state.
        /// </summary>
        private void CheckChildNode(ref ClassGalleryLevelInfo node)
        {
            if (node.ChildLevelList == null || node.ChildLevelList.Count <= 0)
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

        private void isSelect_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as AiCheckBox;
            if (checkBox != null)
            {
                var selectInfo = checkBox.DataContext as ClassGalleryLevelInfo;
                if (selectInfo != null)
                {
                    // The checked node is stored on both the model and the current class so the
                    // two stay in step.
                    _viewModel.SelectCatalog = selectInfo;
                    _viewModel.CurrentClass.SelectCatalog = selectInfo;
                }
            }
        }

        //取消栏目选择
        private void isSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as AiCheckBox;
            if (checkBox != null)
            {
                // Unchecking clears the selection on both the model and the current class,
                // whichever box was unchecked.
                _viewModel.SelectCatalog = null;
                _viewModel.CurrentClass.SelectCatalog = null;
            }
        }
    }
}
