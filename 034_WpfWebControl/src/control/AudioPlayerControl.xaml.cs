/*
 * Builds an AudioPlayer for AudioPath when the control is loaded and wires it to the control's UI:
 * a play toggle, a progress bar with a time label, a volume bar, a mute toggle and mouse-wheel
 * volume. Player callbacks are marshalled to the dispatcher before they touch UI elements.
 * AudioPath has to be set before Loaded. All handlers other than Loaded use audioPlayer directly,
 * so they depend on Loaded having created it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelroRex.LaunchUtils;

namespace WpfWebControl.control
{
    /// <summary>
    /// AudioPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class AudioPlayerControl :UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Read only in the Loaded handler, so a change takes effect the next time the control is
        /// loaded.
        /// </summary>
        public string AudioPath;
        private AudioPlayer audioPlayer;
        /// <summary>
        /// Holds the volume bar value saved when muting, restored when unmuting.
        /// </summary>
        private double oldVolumn;
        
        public AudioPlayerControl()
        {
            this.InitializeComponent();
            this.Loaded += AudioPlayerControl_Loaded;
        }

        private void AudioPlayerControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(AudioPath))
            {

                // Loaded can fire more than once, for example when the control is re-added to the
                // visual tree, so any earlier player is shut down before it is replaced.
                audioPlayer?.ShutDown();
                audioPlayer = new AudioPlayer(AudioPath);
                cbPlay.IsChecked = true;
                audioPlayer.OnProcessChanged = (current, total) =>
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        progress.Maximum = total;
                        progress.Value = current;

                        // Seconds are truncated before formatting; for example 3725.9 becomes
                        // 01:02:05.
                        var ts = new TimeSpan(0, 0, 0, (int)(current));
                        tbTime.Text = $@"{ts.Hours:D2}:" + $@"{ts.Minutes:D2}:" + $@"{ts.Seconds:D2}";
                    });
                };

                audioPlayer.StopEvent = () =>
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        // Fills the bar and unchecks the play toggle. Because the player has
                        // already been paused at the end, the unchecked handler's Running check
                        // skips a second Pause.
                        progress.Value = progress.Maximum;
                        cbPlay.IsChecked = false;
                    });
                };
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CbPlay_OnChecked(object sender, RoutedEventArgs e)
        {
            // A paused player resumes from its position; any other status reopens the URL and
            // plays from the start.
            if (audioPlayer.CurrentStatus == AudioPlayer.MediaStatus.Paused)
            {
                audioPlayer.Resume();
                return;
            }
            audioPlayer.Play();
        }

        private void CbPlay_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (audioPlayer.CurrentStatus == AudioPlayer.MediaStatus.Running)
            {
                audioPlayer.Pause();
            }
        }
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var state = sender as ProgressBar;
            var point = e.GetPosition(state);
            // The click's X position divided by the bar width gives a fraction. For example, 150
            // px on a 300 px bar with Maximum 240 sets the value to 120 and seeks to 0.5.
            var value = point.X/(state).ActualWidth*state.Maximum;
            state.Value = value;
            audioPlayer.SeekTo(point.X/(state).ActualWidth);
        }

        private void barVolumn_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cbVolumn.IsChecked = false;
            var state = sender as ProgressBar;
            var point = e.GetPosition(state);
            // The volume sent to the player is the bar value, scaled by the bar's Maximum.
            // Clicking the bar also clears the mute toggle.
            var value = point.X / (state).ActualWidth * state.Maximum;
            state.Value = value;
            audioPlayer.SetVolume(value);
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // The current volume is saved before it is zeroed, so the unchecked handler can
            // restore it.
            oldVolumn = barVolumn.Value;
            barVolumn.Value = 0;
            audioPlayer.SetVolume(0);
        }

        private void ToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            barVolumn.Value = oldVolumn;
            audioPlayer.SetVolume(oldVolumn);
        }

        private void GridAudio_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A standard wheel notch has Delta 120, which adds 12, and scrolling the other way
            // subtracts. WPF's RangeBase coerces Value into Minimum..Maximum, so the volume stays
            // in the bar's range.
            barVolumn.Value += e.Delta/10.0;
            cbVolumn.IsChecked = false;
            audioPlayer.SetVolume(barVolumn.Value);
        }

        public void ShutDown()
        {
            audioPlayer.ShutDown();
        }
    }
}
