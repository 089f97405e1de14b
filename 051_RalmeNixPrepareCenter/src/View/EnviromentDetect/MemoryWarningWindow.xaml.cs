/*
 * Shows a low-memory toast in the bottom-right corner of the work area that fades in, waits and
 * fades out, driven by a 20 ms DispatcherTimer. The tick handler is a three-state machine: 0 fades
 * in, 1 waits while the window is inactive, and 2 fades out and closes. Mouse and activation
 * events set _isDeactivated, which decides whether the wait counts down or restarts. The
 * memory-clear button forces the fade-out, and GetInstance shares one instance that is cleared on
 * close.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.PrepareCenter.View.EnviromentDetect
{
    /// <summary>
    /// MemoryWarningWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemoryWarningWindow
    {
        private DispatcherTimer _timer;
        private static MemoryWarningWindow _instance;
        private int _usedPecent;
        /// <summary>
        /// _state is 0 while fading in, 1 while visible and waiting, and 2 while fading out;
        /// _counter counts waiting ticks in state 1.
        /// </summary>
        private int _state = 0;
        private int _counter = 0;
        private bool _isDeactivated = false;
        /// <summary>
        /// Set after memory is cleared, so state 2 keeps fading even if the mouse is back over the
        /// window.
        /// </summary>
        private bool _cleared = false;
        public int UsedPecent
        {
            get { return _usedPecent; }
            set
            {
                _usedPecent = value;
                // Before Loaded, the Loaded handler writes the text instead, so a value set before
                // Show still appears.
                if (this.IsLoaded)
                {
                    UsedMemPecent.Text = _usedPecent + "%";
                }
            }
        }

        private MemoryWarningWindow()
        {
            InitializeComponent();
        }

        public static MemoryWarningWindow GetInstance()
        {
            return _instance ?? (_instance = new MemoryWarningWindow());
        }

        private void MemoryWarningWindow_OnClosed(object sender, System.EventArgs e)
        {
            _instance = null;
        }

        private void MemoryWarnningWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            CurrentMemoryUsage.Text = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CurrentMemoryUsage;
            UsedMemPecent.Text = UsedPecent + "%";
            LowMemoryMsg.Text = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_LowMemoryMsg;
            // Uses the laid-out ActualWidth and ActualHeight to keep a 5-pixel margin from the
            // work area's right and bottom edges.
            Left = SystemParameters.WorkArea.Width - this.ActualWidth - 5;
            Top = SystemParameters.WorkArea.Height - this.ActualHeight - 5;

            //开启计时器
            _timer = new DispatcherTimer
            {
                Interval = new System.TimeSpan(0, 0, 0, 0, 20),
                IsEnabled = true,
            };
            _timer.Tick += _timer_Elapsed;
        }


        private void _timer_Elapsed(object sender, System.EventArgs e)
        { 
            switch (_state)
            {
                case 0:
                    // Each 20 ms tick adds 0.05, so fading in from zero takes about 19 ticks,
                    // roughly 0.4 s.
                    if (this.Opacity >= 0.95)
                    {
                        _state = 1;
                    }
                    else
                    {
                        this.Opacity += 0.05;
                    }
                    break;
                case 1:
                    //窗体处在失去焦点状态
                    if (_isDeactivated)
                    {
                        _counter++;
                        // 250 ticks of 20 ms give about 5 seconds of inactivity before fading
                        // starts. _isDeactivated starts false and only mouse leave or deactivation
                        // set it, so the toast stays until one of those happens.
                        if (_counter >= 250)
                        {
                            _state = 2;
                        }
                    }
                    else//窗体处于激活状态
                    {
                        _state = 1;
                        this.Opacity = 1;
                        _counter = 0;
                    }
                    break;
                case 2:
                    //鼠标移入窗体，则不关闭
                    if (!_isDeactivated && !_cleared)
                    {
                        _state = 1;
                        this.Opacity = 1;
                        _counter = 0;
                    }
                    else if (this.Opacity <= 0.05)
                    {
                        _timer.Stop();
                        _timer = null;
                        Close();
                    }
                    else
                    {
                        this.Opacity -= 0.05;
                    }
                    break;
            }
        }

       
        private void MemoryWarningWindow_OnMouseEnter(object sender, MouseEventArgs e)
        {
            //激活窗体
            if (_isDeactivated)
            {
                Activate();
                _isDeactivated = false;
            }
        }

        private void MemoryWarningWindow_OnMouseLeave(object sender, MouseEventArgs e)
        {
            _isDeactivated = true;
        }

        private void MemoryWarningWindow_OnDeactivated(object sender, System.EventArgs e)
        {
            _isDeactivated = true;
        }

        private void MemClearOnClick(object sender, RoutedEventArgs e)
        {
            BusinessFactory.GetInstance().GetMemoryDetectService().ClearMemory();
            _state = 2;
            _cleared = true;
        }

        /// <summary>
        /// Hides Window.Show: an already loaded instance is brought to the front instead of shown
        /// again. Only calls made through a MemoryWarningWindow reference reach this method.
        /// </summary>
        public new void Show()
        {
            if (!IsLoaded)
            {
                base.Show();
            }
            else
            {
                Activate();
            }
        }

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            //停止倒计时
            _timer.Stop();
            _timer = null;
            Close();
        }
    }
}
