/*
 * Shows a countdown that ticks once per second from a starting day, hour, minute and second. The
 * starting values are held as strings and bound through property-change notification. When the
 * control is loaded, they are parsed into a total number of seconds and handed to a ProcessCount.
 * A DispatcherTimer then raises the CountDown event every second. Each tick decrements the total
 * and writes the split parts back into the four properties, until the count is exhausted and
 * OnTimeOut runs. Unloading stops the timer and drops the callback.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RalmeNix.CustomControls.CountDown
{
    /// <summary>
    /// CountDownControl.xaml 的交互逻辑
    /// </summary>
    public partial class CountDownControl : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every property setter below calls this method, so bindings refresh on each assignment,
        /// even when the value is unchanged.
        /// </summary>
        public void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

        #region 天数

        /// <summary>
        /// The count values are kept as text for binding and parsed with Convert.ToInt32 when the
        /// control loads. They must therefore hold whole-number text by then. Their "0" defaults
        /// give a zero total.
        /// </summary>
        private string _dayCount = "0";
        public string DayCount
        {
            get { return _dayCount; }
            set { _dayCount = value; FirePropertyChanged("DayCount"); }
        }

        #endregion

        #region 小时

        private string _hourCount = "0";
        public string HourCount
        {
            get { return _hourCount; }
            set { _hourCount = value; FirePropertyChanged("HourCount"); }
        }

        #endregion

        #region 分钟

        private string _minuteCount = "0";
        public string MinuteCount
        {
            get { return _minuteCount; }
            set { _minuteCount = value; FirePropertyChanged("MinuteCount"); }
        }

        #endregion

        #region 秒

        private string _secondCount = "0";
        public string SecondCount
        {
            get { return _secondCount; }
            set { _secondCount = value; FirePropertyChanged("SecondCount"); }
        }
        #endregion

        #region 字体颜色

        private string _foreGround;
        public string ForeGround
        {
            get { return _foreGround; }
            set { _foreGround = value; FirePropertyChanged("ForeGround"); }
        }

        #endregion
        #region 是否公布倒计时
        private bool _isPublishCountDown = false;
        public bool IsPublishCountDown
        {
            get { return _isPublishCountDown; }
            set
            {
                _isPublishCountDown = value; FirePropertyChanged("IsPublishCountDown");
            }
        }
        #endregion
        #region 时限

        private int _limitTime;
        public int LimitTime
        {
            get { return _limitTime; }
            set { _limitTime = value; FirePropertyChanged("LimitTime"); }
        }

        #endregion

        /// <summary>
        /// The timer is created in the Loaded handler and cleared in the Unloaded handler, so it
        /// exists only while the control is loaded.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// This object holds the remaining seconds that each tick reads back into the four display
        /// properties.
        /// </summary>
        private ProcessCount processCount;

        /// <summary>
        /// This callback runs on the tick after the count reaches zero. Unloading sets it back to
        /// null.
        /// </summary>
        public Action OnTimeOut;

        public CountDownControl()
        {
            InitializeComponent();
            // A comma-separated family name forms a fallback list, so each character is drawn from
            // the first listed font that has it.
            FontFamily = new System.Windows.Media.FontFamily("Arial,SimSun,宋体,微软微黑,雅黑,Microsoft Yahei,Yahei,Segoe UI,Segoe UI Light");
            Loaded += MainWin_Loaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Values set here are in place before Loaded fires, so they become the starting point of
        /// the count.
        /// </summary>
        public CountDownControl(string day, string hour, string minute, string second)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(day))
                DayCount = string.Format("{0:D2}", day);
            if (!string.IsNullOrEmpty(hour))
                HourCount = string.Format("{0:D2}", hour);
            if (!string.IsNullOrEmpty(minute))
                MinuteCount = string.Format("{0:D2}", minute);
            if (!string.IsNullOrEmpty(second))
                SecondCount = string.Format("{0:D2}", second);

            Loaded += MainWin_Loaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The Tick handler is detached and the reference dropped, so a stopped timer does not
            // keep calling into this control.
            if (timer != null)
            {
                timer.Stop();

                timer.Tick -= this.timer_Tick;
                timer = null;
            }

            OnTimeOut = null;
        }

        private void MainWin_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer fires on the UI thread, so tick handlers can set the bound properties
            // directly.
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += timer_Tick;
            int day = Convert.ToInt32(DayCount);
            int hour = Convert.ToInt32(HourCount);
            int minute = Convert.ToInt32(MinuteCount);
            int second = Convert.ToInt32(SecondCount);
            // Example: 1 day, 2 hours, 3 minutes and 4 seconds give (24 + 2) * 3600 + 180 + 4 =
            // 93784 seconds.
            int totalSecond = (day * 24 + hour) * 3600 + minute * 60 + second;
            processCount = new ProcessCount(totalSecond);
            // Each load creates a new ProcessCount and subscribes its method to CountDown, which
            // OnCountDown invokes.
            CountDown += processCount.ProcessCountDown;
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The count is decremented before it is shown. Starting from 2 seconds, tick 1 shows
            // 01 and tick 2 shows 00. Tick 3 returns false, which stops the timer and fires
            // OnTimeOut, so 00 stays on screen for one second.
            if (OnCountDown())
            {
                DayCount = processCount.GetDay();
                HourCount = processCount.GetHour();
                MinuteCount = processCount.GetMinute();
                SecondCount = processCount.GetSecond();
            }
            else
            {
                // The timer is stopped before the callback runs, so OnTimeOut fires once even if
                // the callback takes longer than a tick.
                timer.Stop();
                if (OnTimeOut != null)
                    OnTimeOut();
            }
        }

        public event CountDownHandler CountDown;

        public bool OnCountDown()
        {
            // With no subscriber, the result is false, which the tick handler treats as time up.
            // With several subscribers, the delegate returns the last one's result.
            return CountDown != null && CountDown();
        }
    }



    /// <summary>
    /// One tick of the count-down; false when the time is up.
    /// </summary>
    public delegate bool CountDownHandler();

    /// <summary>
    /// Keeps a count of seconds and splits it into day, hour, minute and second parts, each
    /// formatted with at least two digits.
    /// </summary>
    public class ProcessCount
    {
        private int _TotalSecond=0;
        public int TotalSecond
        {
            get { return _TotalSecond; }
            set { _TotalSecond = value; }
        }

        public ProcessCount(int totalSecond)
        {
            _TotalSecond = totalSecond;
        }

        public bool ProcessCountDown()
        {
            // Once the count reaches zero, it stays there and every further call returns false.
            if (_TotalSecond == 0)
                return false;
            _TotalSecond--;
            return true;
        }

        public string GetDay()
        {
            // Example: 93784 / 3600 = 26 and 26 / 24 = 1, giving "01". D2 sets only a minimum
            // width, so 100 or more days prints three digits.
            return string.Format("{0:D2}", _TotalSecond / 3600 / 24);
        }

        public string GetHour()
        {

            // Example: 93784 / 3600 % 24 = 26 % 24 = 2, giving "02".
            return string.Format("{0:D2}", _TotalSecond / 3600 % 24);
        }

        public string GetMinute()
        {
            // Example: 93784 % 3600 = 184 and 184 / 60 = 3, giving "03".
            return string.Format("{0:D2}", (_TotalSecond % 3600) / 60);
        }

        public string GetSecond()
        {
            // Example: 93784 % 60 = 4, giving "04".
            return string.Format("{0:D2}", (_TotalSecond % 60));
        }
    }
}
