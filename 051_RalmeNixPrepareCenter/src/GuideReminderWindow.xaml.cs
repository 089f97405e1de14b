/*
 * Shows a four-page picture guide, one embedded image per page, with previous, next, skip and
 * close buttons whose visibility follows the page index. Previous and next move _currentPage by
 * one, update the buttons, load the matching image from the GuideImg resources and re-apply the
 * button layout. Closing builds a comma-separated status string from the "don't show again" check
 * box and the logged-in user's account and portal URL, and hands it to the caller-supplied
 * callback.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RalmeNix.BusinessCommon;
using System.Windows.Interop;

namespace RalmeNix.PrepareCenter
{
    /// <summary>
    /// GuideReminderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuideReminderWindow
    {
        //图片列表
        private readonly ArrayList _imgList;

        //当前页数
        private int _currentPage;

        /// <summary>
        /// Set by the caller before the window closes; if it is left null, closing writes nothing.
        /// </summary>
        public WriteIsShowGuideFileDelegate _writeIsShowGuideFile;


        public GuideReminderWindow()
        {
            InitializeComponent();

            _currentPage = 0;
            MoveOperateCanvasPlace();
            // On page 0 there is nothing to go back to and the guide is not finished, so previous
            // and close start hidden; the image loaded below must match the first _imgList entry.
            PreviousPageBtn.Visibility = Visibility.Collapsed;
            CloseBtn.Visibility = Visibility.Collapsed;
            _imgList = new ArrayList { "Step1.png", "Step2.png", "Step3.png", "Step4.png" };
            ReminderImg.Source = new BitmapImage(new Uri("/RalmeNix.PrepareCenter;component/Images/GuideImg/Step1.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            if (_currentPage == 0)
            {
                return;
            }
            _currentPage--;

            //处理按钮显示状态
            if (_currentPage == 0)
            {
                PreviousPageBtn.Visibility = Visibility.Collapsed;
            }
            else if (_currentPage != 0 && _currentPage != (_imgList.Count - 1))
            {
                // Reached when stepping back onto a middle page, e.g. from 3 to 2, which restores
                // next and skip that were hidden on the last page.
                PreviousPageBtn.Visibility = Visibility.Visible;
                NextPageBtn.Visibility = Visibility.Visible;
                JumpBtn.Visibility = Visibility.Visible;
            }
            // After stepping back the last page is no longer shown, so close is hidden; going from
            // 1 to 0 changes only previous, and next and skip keep their earlier state.
            CloseBtn.Visibility = Visibility.Collapsed;
            //处理图片显示状态
            if (_currentPage <= (_imgList.Count - 1))
            {
                string path = "/RalmeNix.PrepareCenter;component/Images/GuideImg/";
                // The page index selects the file name, e.g. page 2 gives .../GuideImg/Step3.png.
                path = path + _imgList[_currentPage];
                ReminderImg.Source = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }

            MoveOperateCanvasPlace();
        }

        /// <summary>
        /// 后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            if (_currentPage == (_imgList.Count - 1))
            {
                return;
            }
            _currentPage++;
            //处理按钮显示状态
            if (_currentPage == (_imgList.Count - 1))
            {
                NextPageBtn.Visibility = Visibility.Collapsed;
                // The last page, index 3 of four images, swaps next and skip for close and the
                // check box.
                CloseBtn.Visibility = Visibility.Visible;
                IsDisplay.Visibility = Visibility.Visible;
                JumpBtn.Visibility = Visibility.Collapsed;
            }
            else if (_currentPage != 0 && _currentPage != (_imgList.Count - 1))
            {
                PreviousPageBtn.Visibility = Visibility.Visible;
                NextPageBtn.Visibility = Visibility.Visible;
                JumpBtn.Visibility = Visibility.Visible;
            }

            //处理图片显示状态
            if (_currentPage <= (_imgList.Count - 1))
            {
                string path = "/RalmeNix.PrepareCenter;component/Images/GuideImg/";
                path = path + _imgList[_currentPage];
                ReminderImg.Source = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }

            MoveOperateCanvasPlace();
        }

        /// <summary>
        /// 跳过 带有显示是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReminderClose_Click(object sender, RoutedEventArgs e)
        {
            //获得用户账号登录名
            string userAccount = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount;

            //获得用户URL
            string URL = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.PortalUrl;

            string strStatus = userAccount + "," +  URL;

            if (IsDisplay.IsChecked == true)
            {
                // A checked box gives e.g. "False,account,url" and an unchecked one
                // "True,account,url", so the first field says whether to show the guide again.
                strStatus = "False" + "," + strStatus;
            }
            else
            {
                strStatus = "True" + "," + strStatus;
            }

            if (null != _writeIsShowGuideFile)
            {
                _writeIsShowGuideFile(strStatus);
            }
            this.Close();
        }

        /// <summary>
        /// 移动Opreate Canvas位置
        /// </summary>
        private void MoveOperateCanvasPlace()
        {
            JumpBtn.VerticalAlignment = VerticalAlignment.Top;
            JumpBtn.HorizontalAlignment = HorizontalAlignment.Right;
            // Thickness is left, top, right, bottom, so skip sits 20 from the top-right corner and
            // the panel 40 from the right and 18 from the bottom, whatever the page.
            JumpBtn.Margin = new Thickness(0, 20, 20, 0);

            OpreateBtnPanel.HorizontalAlignment = HorizontalAlignment.Right;
            OpreateBtnPanel.VerticalAlignment = VerticalAlignment.Bottom;
            OpreateBtnPanel.Margin = new Thickness(0, 0, 40, 18);

        }

        /// <summary>
        /// Receives the comma-separated status string built when the guide is closed.
        /// </summary>
        public delegate bool WriteIsShowGuideFileDelegate(string isShowGuide);
    }
}
