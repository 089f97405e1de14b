using System;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.Resource.Panel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using AddinService.Interface.Resource.Other;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// 查看教材目录
    /// </summary>
    // The book a courseware or a textbook is built on: the editors' book button (epub2, epub3), the
    // textbook preview of the switch-textbook dialog and the catalogue browser of the prepare centre.
    [ResourceContract(TypeHot = HotType.Courseware, ShowType = ResourceShowType.Dialog, UsageEnvironment = ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.StudyBook, ShowType = ResourceShowType.ExShow, UsageEnvironment = ResourceEnvironment.Review)]
    [ResourceContract(TypeHot = HotType.Prepare, ShowType = ResourceShowType.Zip, UsageEnvironment = ResourceEnvironment.LoadView)]
    [ResourceContract(TypeHot = HotType.Normal, ShowType = ResourceShowType.CatalogBrowse, UsageEnvironment = ResourceEnvironment.PrepareNow)]
    public partial class BrowseCatalogView : IResourceView
    {

        public BrowseCatalogView()
        {
            InitializeComponent();
        }
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AiPopWin popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
            if (popWin != null)
            {
                popWin.DragMove();
            }
        }
        #region IResourceView 实现

        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 获取是否宿主于WinForm
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 设置视图模型
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// 获取UI对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion

        private void BrowseCatalogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // When the rounded-down width is odd, the content is shrunk by one pixel and a
            // one-pixel right margin is added. This keeps the content area on an even width.
            if (Math.Floor(ActualWidth)%2!=0)
            {
                // Uses ActualWidth as it is at Loaded; later resizes do not repeat this
                // adjustment.
                BookContent.Width = BookContent.ActualWidth - 1;
                BookContent.Margin = new Thickness(0, 0, 1, 0);
            }
            
        }
    }
}
