/*
 * Loops a progress bar from a timer while the control is loaded, wrapping back to zero, and stops
 * the timer on unload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using MelroRex.LaunchUtils;

namespace RalmeNix.ExamCenter.Controls.View
{
    /// <summary>
    /// loadingCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class loadingCtrl : UserControl
    {
        public int span { get; set; }
        public Timer time;
        public loadingCtrl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The timer is created and started here, so the bar advances while the control is
        /// loaded.
        /// </summary>
        private void LoadingCtrl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (time == null)
            {
                // Ticks every 100 ms, so span runs from 1 to 99 and then wraps to 0, about one
                // loop every ten seconds.
                time = new Timer(100);
                time.Elapsed += (s, a) =>
                {
                    // Ticks from a timer that is no longer the current one, such as one stopped
                    // and dropped on unload, are ignored.
                    if (s != time) return;
                    ++span;
                    if (span >= 100)
                    {
                        span = 0;
                    }
                    // Elapsed runs off the UI thread, so the bar value is set through the
                    // dispatcher.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        bar.Value = span;
                    });
                    
                };
                time.Start();
            }
        }

        private void LoadingCtrl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (time != null)
            {
                time.Stop();
                time = null;
            }
        }
    }
}
