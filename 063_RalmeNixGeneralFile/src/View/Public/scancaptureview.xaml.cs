/*
 * Shows a live camera preview from the scan-capture service inside a hosted WinForms control and
 * lets the user take captures that replace the preview with a still image. The preview opens on
 * Loaded, is closed and reopened whenever the view becomes visible again, and closes on Unloaded
 * and Dispose. ShowImage and showVideo switch between the captured image and the WinForms host,
 * changing both the WPF and the WinForms visibility. When WPF content must cover the host,
 * ShadowedWinForm can swap it for a screenshot of the preview, and UnShadowedWinForm brings the
 * live preview back. Each captured image is read from a stream that stays open for its
 * BitmapImage, and the previous image's stream is closed when it is replaced.
 */
namespace RalmeNix.GeneralFile.View.Public
{
    using RalmeNix.Aiplayer.View;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.ConstValue;
    using RalmeNix.Core;
    using RalmeNix.GeneralFile.ViewModel.Public;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.Utils;
    using MelroRex.LaunchUtils;
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.GeneralFile;
    using AddinService.Interface.GeneralFile.Service;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using System.Drawing;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// ScanCaptureView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.ScanCapture,
                     UsageEnvironment = ResourceEnvironment.LocalManagement,
                     ShowType = ResourceShowType.EmbeddedWindow)]
    [ResourceContract(TypeHot = HotType.ScanCapture, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public partial class ScanCaptureView : UserControl, IResourceView, IWinFormHostable, IShadowedWinForm
    {
        #region 变量
        /// <summary>
        /// True only while ShadowedWinForm has put a screenshot in place of the preview, so
        /// UnShadowedWinForm restores only what it hid.
        /// </summary>
        private bool _isShadowedWinForm;
        /// <summary>
        /// Set after the first Loaded, and IsVisibleChanged reopens the preview only once this is
        /// true.
        /// </summary>
        private bool _isLoad;
        #endregion

        #region 构造函数
        public ScanCaptureView()
        {
            InitializeComponent();
        }
        #endregion

        #region IResourceView 接口实现
        public void SetViewModel(object viewModel)
        {
            var viewmodel = viewModel as ScanCaptureViewModel;
            // A null model or one of another type leaves the DataContext unchanged.
            if (viewmodel == null)
            {
                return;
            }
            DataContext = viewmodel;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #region IResourceView成员

        public bool IsWinFormHostable()
        {
            // This view reports true, unlike the audio, video and PDF views, because its preview
            // is a WinForms control.
            return true;
        }

        public void Dispose()
        {
            // Closes the camera first, then releases the current image's stream, and finally
            // empties the host and disposes the WinForms control.
            CloseVideo();
            var imgSource = imgCapture.Source as BitmapImage;
            if (imgSource != null)
            {
                imgSource.StreamSource.Close();
            }
            wfHost.Children.Clear();
            wform.Dispose();
        }
        #endregion


        #endregion //IResourceView 接口实现

        #region IShadowedWinForm
        /// <summary>
        /// 挡住WinForm
        /// </summary>
        /// <param name="needCapture">是否需要截屏</param>
        /// <remarks>Wpf窗体需要遮住当前处于可见状态的WinForm，默认不需要截屏</remarks>
        public void ShadowedWinForm(bool needCapture)
        {
            // Acts only when the host is showing and a capture is requested. Otherwise nothing
            // changes and the flag stays false, so a later UnShadowedWinForm does nothing.
            if (this.wfHost.Visibility != Visibility.Collapsed && needCapture)
            {
                _isShadowedWinForm = true;
                // Captures the preview control's window into a bitmap and shows it in imgCapture
                // in place of the live host.
                System.Drawing.Image imageScreen = CaptureImageUtils.CaptureWindow(this.imgShow.Handle);
                this.imgCapture.Source = CaptureImageUtils.ChangeBitmapToImageSource((Bitmap)imageScreen);
                ShowImage();
            }
        }

        /// <summary>
        /// 取消挡住WinForm
        /// </summary>
        public void UnShadowedWinForm()
        {
            // Only a shadow created by ShadowedWinForm is undone, so an image the user captured
            // stays on screen.
            if (_isShadowedWinForm)
            {
                _isShadowedWinForm = false;
                showVideo();
            }
        }
        #endregion

        #region 控件事件
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle comes from PresentationSource, which returns null when the view is
            // not yet in a window, and in that case no preview opens.
            OpenVideo();
            // Set even when OpenVideo found no window, so later visibility changes still retry
            // opening.
            _isLoad = true;
        }

        #region 辅助函数

        private void OpenVideo()
        {
            var scanCaptureSvr = CoreFactory.GetInstance().GetServiceFactory<IGeneralFileServiceFactory>(null).ScanCaptureService;
            var sourceCtrl = PresentationSource.FromVisual(this) as HwndSource;
            if (sourceCtrl != null)
            {
                // The service gets both the preview control's handle and the containing window's
                // handle.
                scanCaptureSvr.OpenVideo(imgShow.Handle, sourceCtrl.Handle);
            }
        }

        private void CloseVideo()
        {
            var scanCaptureSvr = CoreFactory.GetInstance().GetServiceFactory<IGeneralFileServiceFactory>(null).ScanCaptureService;
            // Without a scan-capture service there is nothing to close.
            if (scanCaptureSvr != null)
            {
                scanCaptureSvr.CloseVideo();
            }
        }

        #endregion//辅助函数

        private void butScanAction_Click(object sender, RoutedEventArgs e)
        {
            var scanCaptureViewModel = DataContext as ScanCaptureViewModel;
            if (scanCaptureViewModel == null)
            {
                return;
            }
            // A null or empty path means no image was captured.
            string capturedPath = scanCaptureViewModel.DoCapture();
            var imgSource = imgCapture.Source as BitmapImage;
            // With a new path, the new bitmap is shown first and then the old stream is closed.
            // With no path, the old stream is closed and the view goes back to the live preview.
            if (!string.IsNullOrEmpty(capturedPath))
            {
                //imgSource.StreamSource的流开启时间太长会将Bitmap吃掉
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // The image stream is left open because the BitmapImage reads from it. The
                // previous image's stream is closed once the new image is shown.
                StreamResourceInfo streamResourceInfo = new StreamResourceInfo(new System.IO.StreamReader(capturedPath).BaseStream, "");
                bitmapImage.StreamSource = streamResourceInfo.Stream;
                bitmapImage.EndInit();
                imgCapture.Source = bitmapImage;
                if (imgSource != null)
                {
                    // The old stream is closed only after imgCapture has switched to the new
                    // bitmap.
                    imgSource.StreamSource.Close();
                }
                ShowImage();
            }
            else
            {
                if (imgSource != null)
                {
                    imgSource.StreamSource.Close();
                }
                showVideo();
            }
        }

        private void ShowImage()
        {
            this.imgCapture.Visibility = System.Windows.Visibility.Visible;
            this.wfHost.Visibility = System.Windows.Visibility.Collapsed;
            wform.Visibility=Visibility.Collapsed;
            // imgShow is a WinForms control, so it is hidden through Visible and not through
            // Visibility.
            imgShow.Visible = false;
        }

        private void showVideo()
        {
            this.imgCapture.Visibility = System.Windows.Visibility.Collapsed;
            this.wfHost.Visibility = System.Windows.Visibility.Visible;
            wform.Visibility = Visibility.Visible;
            imgShow.Visible = true;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The camera is released whenever the view leaves the visual tree, and a later
            // visibility change reopens it.
            CloseVideo();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //当资源显示在资源编辑窗的时候(DockBarOnVisibilityChanged中当前tab变化也会关闭采集)，将视频摄像头关闭。
            if ((bool)e.NewValue)
            {
                // Becoming visible always closes and then reopens the preview, restarting a
                // capture that was stopped elsewhere. Before the first Loaded it only closes, and
                // becoming hidden does nothing here.
                CloseVideo();
                if (_isLoad)
                {
                    OpenVideo();
                }
            }
        }
        #endregion
    }
}
