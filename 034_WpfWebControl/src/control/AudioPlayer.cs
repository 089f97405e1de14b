/*
 * Wraps an AvImpl audio engine with a small status machine and a 500 ms polling timer. The
 * constructor and Play both open the URL, picking the open mode from its first seven characters,
 * and Play then starts the engine and the timer. Each tick, while Running, hops onto the
 * dispatcher, reads play time, duration and play state, and either reports progress or raises
 * StopEvent or CompletedEvent. Pause, Resume and Stop keep CurrentStatus and the timer in step, so
 * ticks only do work while playing. ShutDown stops the timer and closes the engine without
 * changing CurrentStatus.
 */
using System;
using NorteTra.AiPlayer.AvCore;
using MelroRex.LaunchUtils;
using System.Timers;

namespace WpfWebControl.control
{
    public class AudioPlayer
    {
        public enum MediaStatus
        {
            None,
            Stopped,
            Paused,
            Running
        }

        /// <summary>
        /// Called with (current play time, duration) on each running tick where the play time is
        /// still below the duration.
        /// </summary>
        public Action<double, double> OnProcessChanged { get; set; }

        /// <summary>
        /// Raised when the play time reaches the duration or the engine reports play state 4;
        /// CompletedEvent is raised for play state 3, just before Stop.
        /// </summary>
        public Action StopEvent;
        public Action CompletedEvent;
        /// <summary>
        /// 当前状态
        /// </summary>
        private MediaStatus _currentStatus;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why TimerElapsed
        /// marshals its work to the dispatcher.
        /// </summary>
        private readonly Timer _timer = new Timer(500);
        private readonly AvImpl _myAvImpl;
        private string _audioUrl;

        public AudioPlayer.MediaStatus CurrentStatus
        {
            get
            {
                return this._currentStatus;
            }
            set
            {
                this._currentStatus = value;
            }
        }

        public string AudioUrl
        {
            get
            {
                return this._audioUrl;
            }
        }

        public AudioPlayer(string audioUrl)
        {
            _audioUrl = audioUrl;
            _myAvImpl = new AvImpl();
            _myAvImpl.SetAudioMode();

            string strTemp = audioUrl.Substring(0, 7);
            if (strTemp == @"rtmp://" || strTemp == @"http://")
            {
                _myAvImpl.Open(audioUrl, 2, 0);
            }
            else if (strTemp == @"rtsp://")
            {
                _myAvImpl.Open(audioUrl, 3, 0);
            }
            else
            {
                _myAvImpl.SetAudioMode();
                _myAvImpl.Open(_audioUrl, 0, 0);
            }
            // Removing before adding keeps exactly one TimerElapsed subscription.
            _timer.Elapsed -= TimerElapsed;
            _timer.Elapsed += TimerElapsed;
        }

        public void Play()
        {
            // Play reopens the URL every time, so after Stop it starts from a fresh open rather
            // than continuing from the old position.
            string strTemp = _audioUrl.Substring(0, 7);
            if (strTemp == @"rtmp://" || strTemp == @"http://")
            {
                _myAvImpl.Open(_audioUrl, 2, 0);
            }
            else if (strTemp == @"rtsp://")
            {
                _myAvImpl.Open(_audioUrl, 3, 0);
            }
            else
            {
                _myAvImpl.SetAudioMode();
                _myAvImpl.Open(_audioUrl, 0, 0);
            }
            _myAvImpl.Play(0, 0, 0);
            CurrentStatus = MediaStatus.Running;

            _timer.Start();
        }

        public void Resume()
        {
            // Resume does not check the current status; it sets Running and restarts the timer
            // whatever state the player was in.
            _myAvImpl.Resume(true);
            CurrentStatus = MediaStatus.Running;
            _timer.Start();
        }

        public void Pause()
        {
            // Only a running player is paused, so repeated Pause calls leave the engine alone.
            if (CurrentStatus == MediaStatus.Running)
            {
                _myAvImpl.Pause();
                CurrentStatus = MediaStatus.Paused;
                _timer.Stop();
            }
            
        }

        public void Stop()
        {
            // The status becomes Stopped before the engine stops, so a tick already queued on the
            // dispatcher fails its Running check and does nothing.
            _timer.Stop();
            CurrentStatus = MediaStatus.Stopped;
            _myAvImpl.Stop(0);
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // This check avoids queuing dispatcher work while not running; the same check is
            // repeated inside because the status can change before the queued work runs.
            if (CurrentStatus == MediaStatus.Running)
            {
                DispatcherUtils.BeginInvoke(()=>
                {
                    if (_myAvImpl != null && CurrentStatus == MediaStatus.Running)
                    {
                        var currentPlayTime = _myAvImpl.GetCurrentPlayTime();
                        var duration = _myAvImpl.GetDuration();
                        // Example: play time 120 and duration 120 trigger Pause and then
                        // StopEvent, and no progress callback is made on that tick.
                        if (currentPlayTime >= duration)
                        {
                            Pause();

                            if (StopEvent != null) StopEvent();
                        }
                        else if (OnProcessChanged != null)
                            OnProcessChanged(currentPlayTime, duration);

                        // The play state is checked after the time check, so a single tick can
                        // raise both StopEvent and CompletedEvent.
                        var state = _myAvImpl.GetPlayState();
                        if (state == 3)
                        {
                            if (CompletedEvent != null)
                                CompletedEvent();
                            // Stop leaves the status Stopped, which lets a later Play reopen the
                            // same URL.
                            Stop();

                        }
                        else if (state == 4)
                        {
                            if (StopEvent != null) StopEvent();
                        }
                    }
                   
                });
            }
        }

        public void SeekTo(double point)
        {
            // The value is passed through unchanged; AudioPlayerControl passes a 0 to 1 fraction
            // of the progress bar width.
            _myAvImpl.SeekTo(point, true);
        }

        public void SetVolume(double vol)
        {
            _myAvImpl.SetVolume(vol);
        }

        public void ShutDown()
        {
            _timer.Stop();
            _myAvImpl.Close(0);
        }
    }
}
