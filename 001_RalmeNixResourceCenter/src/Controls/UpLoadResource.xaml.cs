/*
 * Upload button that opens one shared batch-upload popup and mirrors upload progress on its own
 * buttons. The popup window and the uploading and error flags are static, so every instance of the
 * control sees the same window and state. On Loaded, each instance subscribes to messenger
 * messages that start the button animation, stop it or show the warning button, and it replays the
 * current flags. A click reopens the existing popup or builds a new one. Minimizing or a
 * top-window change hides the popup, and only closing it clears the shared reference.
 */
using RalmeNix.Core;
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.View;
using AddinService.Message;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalmeNix.UIResources.Controls;
using Microsoft.Win32;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 资源上传 UpLoadResource.xaml 的交互逻辑
    /// </summary>
    public partial class UpLoadResource : UserControl
    {
        #region 依赖属性
        /// <summary>
        /// Passed to InsertBatchResourceView only when a new popup is built; changing it later does
        /// not affect a popup that already exists.
        /// </summary>
        public static readonly DependencyProperty ChapterIdProperty =
            DependencyProperty.Register("ChapterId", typeof(string), typeof(UpLoadResource), new PropertyMetadata(""));

        public string ChapterId
        {
            get { return (string)GetValue(ChapterIdProperty); }
            set { SetValue(ChapterIdProperty, value); }
        }

        #endregion

        #region 属性
        /// <summary>
        /// 资源上传界面实例
        /// </summary>
        private static AiPopWin _insertWin;
        /// <summary>
        /// 是否正在上传
        /// </summary>
        private static bool isUpLoadIng = false;
        /// <summary>
        /// 上传是否出错
        /// </summary>
        private static bool isError = false;
        /// <summary>
        /// 显示设置是否发生改变
        /// </summary>
        private bool _isDisplayChanded = false;
        #endregion

        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpLoadResource()
        {
            InitializeComponent();


        }
        #endregion

        #region 事件处理

        private void UpLoadResource_OnLoaded(object sender, RoutedEventArgs e)
        {
            var messageSvc = CoreFactory.GetInstance().GetMessangerService();
            // Each Register is preceded by an UnRegister for this instance, so a control that is
            // loaded again does not get the same message twice.
            messageSvc.GetMessanger().UnRegister(SystemMsg.MSG_REFLUSHUPLOADBTN, this);
            messageSvc.GetMessanger().Register(SystemMsg.MSG_REFLUSHUPLOADBTN, ReflushUploadResourseBtn, this);
            messageSvc.GetMessanger().UnRegister(SystemMsg.MSG_RESTOREUPLOADBTN, this);
            messageSvc.GetMessanger().Register<bool>(SystemMsg.MSG_RESTOREUPLOADBTN, RestoreUploadResourseBtn, this);
            messageSvc.GetMessanger().UnRegister(SystemMsg.MSG_UPLOADERROR, this);
            messageSvc.GetMessanger().Register(SystemMsg.MSG_UPLOADERROR, UploadError, this);
            // Replays the static flags, so a control loaded during an upload or after an error
            // shows the matching button state.
            if (isError)
            {
                UploadError();
            }
            if (isUpLoadIng)
            {
                ReflushUploadResourseBtn();
            }
        }

        /// <summary>
        /// 恢复资源上传按钮样式（isClose:是否关闭窗口）
        /// </summary> 
        void RestoreUploadResourseBtn(bool isClose = false)
        {
            WarningBtn.Visibility = Visibility.Collapsed;
            btnUopload.ShowAnimation = false;
            // Only the uploading flag is cleared here. isError stays set until a new popup is
            // created or the popup is reshown after a display change.
            isUpLoadIng = false;

        }

        /// <summary>
        /// 刷新资源上传按钮样式
        /// </summary>
        void ReflushUploadResourseBtn()
        {
            btnUopload.ShowAnimation = true;
            isUpLoadIng = true;
        }

        /// <summary>
        /// 上传出错
        /// </summary>
        void UploadError()
        {
            WarningBtn.Visibility = Visibility.Visible;
            isError = true;
        }

        #region 资源分享
        private void UploadBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // A popup that still exists was only hidden, so it is shown and brought forward again
            // instead of a second one being created.
            if (_insertWin != null)
            {
                _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _insertWin.Show();
                if (_isDisplayChanded) //右下角弹窗或分辨率发生改变后 需要刷新
                {
                    _isDisplayChanded = false;
                    isError = false;
                    // Maximizing and then restoring forces the window to be resized and laid out
                    // again.
                    _insertWin.WindowState = WindowState.Maximized;
                    _insertWin.WindowState = WindowState.Normal;
                }
                _insertWin.Activate();
                _insertWin.UpdateLayout();
                return;
            }

            var messageSvc = CoreFactory.GetInstance().GetMessangerService();
            messageSvc.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);
            // MSG_TOPWINCHANGING is handled only while a popup exists; the subscription is dropped
            // again in the Closed handler.
            messageSvc.GetMessanger().Register(ResourcePlayerMsg.MSG_TOPWINCHANGING, ResourceSceneChange, this);

            _isDisplayChanded = false;
            // Subscribed once for each created popup and removed in the Closed handler. A change
            // only sets a flag, which is acted on at the next click.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            var thickness = new Thickness(0, 0, 0, 0);
            isUpLoadIng = false;
            isError = false;
            // The batch view's own Width and Height set the popup size.
            var resourceControl = new InsertBatchResourceView(false,ChapterId);
            Size size = new Size(resourceControl.Width, resourceControl.Height);
            _insertWin = new AiPopWin(Application.Current.MainWindow, resourceControl, size, thickness,
                LanguageFactory.LanguageKeys.ResourceCenter_UploadRes, true, false, false, false, true, true, "UpLoadResource");
            _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _insertWin.OnMinimized += _insertWin_OnMinimized;
            _insertWin.Closed += _insertWin_Closed;
            _insertWin.Show();
        }

        private void _insertWin_Closed(object sender, EventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);
            // Clearing the static reference makes the next click build a fresh popup with a new
            // view.
            _insertWin = null;
        }

        private void ResourceSceneChange()
        {
            // Only a visible popup is hidden, so listeners are told only when it actually
            // disappears.
            if (_insertWin != null && _insertWin.Visibility == Visibility.Visible)
            {
                _insertWin.Activate();
                _insertWin.Focus();
                _insertWin.Hide();
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
            }
        }
        private void _insertWin_OnMinimized(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
            // Minimizing hides the popup rather than closing it, so its content and the static
            // reference survive for the next click.
            _insertWin.Hide();


        }
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            _isDisplayChanded = true;
        }
        #endregion
        #endregion


    }
}
