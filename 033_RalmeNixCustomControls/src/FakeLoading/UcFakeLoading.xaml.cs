/*
 * Shows a loading overlay that either tracks reported progress or closes itself after a fixed
 * delay. The constructor picks the mode. An auto-close interval of 30 or 2 seconds hides the
 * progress bar and starts a one-shot timer when the control loads. An interval of 0 hides the
 * animated image and leaves the progress bar to callers of LoadProcess. Completion, from the timer
 * or from LoadComplete, raises CloseEvent, runs the optional callback with its stored object, then
 * releases the timer. The close button raises the event and releases the timer without running the
 * callback.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using MelroRex.LaunchUtils;
using RalmeNix.CustomControls.Gif;
using RalmeNix.CustomControls.Language;
using AddinService.Interface.TeachCenter;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CustomControls.FakeLoading
{
    /// <summary>
    /// Interaction logic for UcFakeLoading.xaml
    /// </summary>
    public partial class UcFakeLoading : UserControl, IResourceClose, ILoadProcess
    {
        /// <summary>
        /// Auto-close delay in seconds, fixed by the constructor used: 30, 0 or 2. Zero or less
        /// disables the timer, and the value 30 also selects the delegate path in TimerOnElapsed.
        /// </summary>
        private readonly double _closeInterval = 0;

        /// <summary>
        /// Created on the first Loaded and reused on later loads; Dispose stops it and sets it back
        /// to null.
        /// </summary>
        private System.Timers.Timer _timer;

        /// <summary>
        /// Set only by the third constructor, together with _actionObject; when null, completion
        /// skips the callback.
        /// </summary>
        private readonly Action<object> _loadCompleteAction;

        private readonly object _actionObject;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcFakeLoading()
        {
            this._closeInterval = 30;
            this.InitializeComponent();
            this.TooltipText = LanguageFactory.LanguageKeys.CustomControls_Processing;
            BottomBar.Visibility = Visibility.Collapsed;

            //这两个方法只是为了代码结构的统一，也就是为了开放在插件层面进行调用
            LoadProcess = LoadProcessImpl;
            LoadComplete = LoadCompleteImpl; 
        }

        /// <summary>
        /// Raises CloseEvent before running the callback, then stops the timer; isSuccess is not
        /// read.
        /// </summary>
        private void LoadCompleteImpl(bool isSuccess)
        {
            DispatcherUtils.Invoke(() =>
            {
                this.OnCloseEvent();
                if (_loadCompleteAction != null)
                {
                    _loadCompleteAction(_actionObject);
                }
                this.Dispose();
            });
        }

        private void LoadProcessImpl(double f)
        {
            DispatcherUtils.Invoke(() =>
            {
                LoadingProgressBar.Value = f;
            });
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strToolTip"></param>
        /// <param name="bCanClose"></param>
        public UcFakeLoading(string strToolTip, bool bCanClose = false)
        {
            // Zero interval means no timer, so the control stays open until LoadComplete is called
            // or the close button is pressed.
            this._closeInterval = 0;
            this.TooltipText = string.IsNullOrEmpty(strToolTip) ? LanguageFactory.LanguageKeys.CustomControls_Processing : strToolTip;
            
            this.InitializeComponent();
            if (bCanClose == false)
            {
                BottomBar.Visibility = Visibility.Collapsed;
            }
            
            //这两个方法只是为了代码结构的统一，也就是为了开放在插件层面进行调用
            LoadProcess = LoadProcessImpl;
            LoadComplete = LoadCompleteImpl;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strToolTip"></param>
        /// <param name="bCanClose"></param>
        public UcFakeLoading(Action<object> loadCompleteAction = null, object actionObject = null, string strToolTip = "", bool bCanClose = true)
        {
            // Two-second auto-close. LoadProcess and LoadComplete are not assigned here, so
            // completion comes from the timer or the close button.
            this._closeInterval = 2;
            this._loadCompleteAction = loadCompleteAction;
            this._actionObject = actionObject;
            this.TooltipText = string.IsNullOrEmpty(strToolTip) ? LanguageFactory.LanguageKeys.CustomControls_Processing : strToolTip;
            this.InitializeComponent();
            if (bCanClose == false)
            {
                BottomBar.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 文字提示
        /// </summary>
        public string TooltipText { get; set; }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.OnCloseEvent();
            this.Dispose();
        }

        private void UcFakeLoading_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_closeInterval <= 0)  //表示不开启自动关闭
            {
                this.PushGif.Visibility = Visibility.Collapsed;
                return;
            }

            this.LoadingProgressBar.Visibility = Visibility.Collapsed;
            if (_timer == null)
            {
                // The interval is in milliseconds, so 2 seconds gives 2000 and 30 gives 30000.
                _timer = new System.Timers.Timer(1000 * _closeInterval);
            }
            // Detaching first keeps exactly one handler attached when Loaded fires again on the
            // same instance.
            _timer.Elapsed -= this.TimerOnElapsed;
            _timer.Elapsed += this.TimerOnElapsed;
            // One-shot: the timer fires once per Start.
            _timer.AutoReset = false;
            _timer.Start();
        }

        private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            // A tolerance comparison of a double that is true only for the 30-second interval.
            // That path goes through the LoadComplete property, so a delegate assigned from
            // outside replaces the built-in completion.
            if (Math.Abs(_closeInterval - 30) < 0.000001)
            {
                LoadComplete(true);
                return;
            }

            // In this path listeners and the callback run on the UI thread.
            LoadCompleteImpl(true);
        }

        /// <summary>
        /// 消息事件，告诉外界控件关闭
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 响应事件
        /// </summary>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// 触发关闭事件
        /// </summary>
        protected virtual void OnCloseEvent()
        {
            this.CloseEvent?.Invoke(this);
        }

        /// <summary>
        /// 资源回收
        /// </summary>
        public void Dispose()
        {
            // The null check makes every call after the first do nothing.
            if (_timer != null)
            {
                _timer.Enabled = false;
                _timer.Elapsed -= this.TimerOnElapsed;
                _timer.Close();
                _timer = null;
            }
        }

        /// <summary>
        /// Assigned to the Impl methods by the first two constructors; the third leaves both null.
        /// </summary>
        public Action<double> LoadProcess { get; set; }

        public Action<bool> LoadComplete { get; set; }
    }
}
