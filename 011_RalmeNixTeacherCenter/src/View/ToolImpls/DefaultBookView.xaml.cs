/*
 * Shows a title in TbCoursePackageName using the DefaultBookViewModel handed in by SetViewModel.
 * On Loaded, when the resource carries no AddInfo or Reserve, the title falls back to the current
 * lesson package name. When Reserve is an object array whose second element is a CatalogInfo with
 * a non-empty name, that catalog name is shown instead.
 */
using System.Linq;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using System.Windows.Controls;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;

// ReSharper disable once CheckNamespace

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// DefaultBookView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = (HotType)77, UsageEnvironment = (ResourceEnvironment)2, ShowType = (ResourceShowType)1)]
    public partial class DefaultBookView : UserControl, IResourceView, IWinFormHostable
    {
        #region 构造方法
        /// <summary>
        ///构造方法
        /// </summary>
        public DefaultBookView()
        {
            InitializeComponent();
        }
        #endregion
        #region 界面事件处理
        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultBookView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no view model or resource info, nothing is written, not even the default title.
            if (_vm == null || _vm.ResourceInfo == null)
                return;
            if (_vm.ResourceInfo.AddInfo == null || _vm.ResourceInfo.AddInfo.Reserve == null)
            {
                SetDefaultTitle();
                return;
            }
            // Reserve is expected to be an object array with the CatalogInfo at index 1. When it
            // is not an array, has fewer than two items, holds another type or has an empty name,
            // the text stays unchanged and does not fall back to SetDefaultTitle.
            var reserve = _vm.ResourceInfo.AddInfo.Reserve as object[];

            if (reserve != null && reserve.Count() > 1)
            {
                var catalogInfo = reserve[1] as JsonModel.Book.GetAllBookList.CatalogInfo;
                if (catalogInfo != null && !string.IsNullOrEmpty(catalogInfo.catalogName))
                {
                    TbCoursePackageName.Text = catalogInfo.catalogName;
                    return;
                }
            }
        }
        #endregion
        #region 接口方法
        /// <summary>
        /// 默认显示当前课时包名称
        /// </summary>
        private void SetDefaultTitle()
        {
            // The name comes from the global TeacherContext. The text is left as it is when there
            // is no package or its name is empty.
            if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage != null)
            {
                if (!string.IsNullOrEmpty(TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageName))
                {
                    TbCoursePackageName.Text = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageName;
                }
            }
        }
        /// <summary>
        /// 数据上下文
        /// </summary>
        private DefaultBookViewModel _vm;

        public void Dispose()
        {

        }
        /// <summary>
        /// WinForm宿主接口，此处模板不提供此接口实现
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // This is an as-cast, so a wrong type leaves _vm null and makes OnLoaded return early.
            // DataContext is not set, so only the code-behind reads the view model.
            _vm = viewModel as DefaultBookViewModel;
        }

        /// <summary>
        /// 获取界面
        /// </summary>
        /// <returns>界面UI</returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion
    }
}
