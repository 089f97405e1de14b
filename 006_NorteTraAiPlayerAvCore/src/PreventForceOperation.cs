/*
 * Throttles player commands: a request either passes at once or is kept as the single pending
 * operation, and each new refused request overwrites the last. A request passes only when the
 * one-second cool-down is not running and the previous operation has been marked done through
 * ResetoperatStatue, which also starts the cool-down. The caller must call ResetoperatStatue after
 * every accepted request, or all later requests are refused. When the timer elapses, the pending
 * operation, if any, goes to the callback registered for it.
 */
using System.Timers;

namespace NorteTra.AiPlayer.AvCore
{
    public delegate void PreventForceOperationCallBack();

    public class PreventForceOperation
    {
      
        /// <summary>
        /// None before any request, an in-progress value after a request passes, Operated after
        /// ResetoperatStatue; only None and Operated let a new request through.
        /// </summary>
        public enum OperationStatue{None,Playing,Seeking,Resuming,Pausing,Stoping,Operated }
        public enum ComingOperation{None,Play,Seek,Resume,Pause,Stop}
        public enum GlobalCoolingTimerStatue{None,Cooling,Cooled}

        /// <summary>
        /// Cool-down length in milliseconds for the one-shot timer.
        /// </summary>
        private const int OperatGlobalCoolingTime = 1000;
        private  OperationStatue _operatStatue;
        private  ComingOperation _comingOperation;
        private  GlobalCoolingTimerStatue _coolingTimerStatue;
        private  Timer _globalCoolTimer;
        /// <summary>
        /// -1 after init; every Seek call overwrites it, accepted or not.
        /// </summary>
        public double SeekValue { get; set; }

        /// <summary>
        /// Until this runs the timer is null, so StartGlobalCoolTimer leaves the cooling state at
        /// None and requests are gated only on the operation status.
        /// </summary>
        public  void InitPreventForceOperation()
        {
            // AutoReset false makes the timer fire once per start.
            _globalCoolTimer = new Timer(OperatGlobalCoolingTime) { AutoReset = false };
            _globalCoolTimer.Elapsed += _GlobalCoolTimer_Elapsed;

            _operatStatue = OperationStatue.None;
            _comingOperation = ComingOperation.None;
            _coolingTimerStatue = GlobalCoolingTimerStatue.None;
            SeekValue = -1;
        }

        PreventForceOperationCallBack _play;
        PreventForceOperationCallBack _stop;
        PreventForceOperationCallBack _resume;
        PreventForceOperationCallBack _pause;
        PreventForceOperationCallBack _seek;

        public  void InitPlayCallBack(PreventForceOperationCallBack play)
        {
            _play = play;
        }

        public  void InitStopCallBack(PreventForceOperationCallBack stop)
        {
            _stop = stop;
        }

        public  void InitResumeCallBack(PreventForceOperationCallBack resume)
        {
            _resume = resume;
        }

        public void InitPauseCallBack(PreventForceOperationCallBack pause)
        {
            _pause = pause;
        }

        public void InitSeekCallBack(PreventForceOperationCallBack seek)
        {
            _seek = seek;
        }

        /// <summary>
        /// Example: Pause is accepted at 0 ms and ResetoperatStatue follows. Seek at 200 ms and
        /// Pause at 500 ms are refused, the second replacing the first as pending, and at about
        /// 1000 ms the timer replays Pause.
        /// </summary>
        public void ResetoperatStatue()
        {
            _operatStatue = OperationStatue.Operated;
            StartGlobalCoolTimer();
        }

        /// <summary>
        /// All five requests follow this pattern: record the request as pending, then clear it and
        /// pass only if cooled and the last operation is done.
        /// </summary>
        public bool Play()
        {
            _comingOperation = ComingOperation.Play;
            if (IsGlobalCooled() && IsOperated())
            {
                ResetComingOperationStatue();
                _operatStatue = OperationStatue.Playing;
                return true;
            }
            return false;
        }

        public bool Stop()
        {
            _comingOperation = ComingOperation.Stop;
            if (IsGlobalCooled() && IsOperated())
            {
                ResetComingOperationStatue();
                _operatStatue = OperationStatue.Stoping;
                return true;
            }
            return false;
        }

        public bool Resume()
        {
            _comingOperation = ComingOperation.Resume;
            if (IsGlobalCooled() && IsOperated())
            {
                ResetComingOperationStatue();
                _operatStatue = OperationStatue.Playing;
                return true;
            }
            return false;
        }

        public bool Pause()
        {
            _comingOperation = ComingOperation.Pause;
            if (IsGlobalCooled() && IsOperated())
            {
                ResetComingOperationStatue();
                _operatStatue = OperationStatue.Pausing;
                return true;
            }
            return false;
        }

        public bool Seek(double seekValue)
        {
            _comingOperation = ComingOperation.Seek;
            SeekValue = seekValue;
            if (IsGlobalCooled() && IsOperated())
            {
                ResetComingOperationStatue();
                _operatStatue = OperationStatue.Seeking;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the cool-down over, then replays the pending operation if the last one is done.
        /// The pending value is not cleared here, so the replayed method's own gate call clears it
        /// when it passes.
        /// </summary>
        private void _GlobalCoolTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ReSetGlobalCoolStatue();

            if (IsGlobalCooled() && IsOperated())
            {
                switch (_comingOperation)
                {
                    case ComingOperation.Pause:
                        if (_pause != null)
                        {
                            _pause();
                        }
                        break;
                    case ComingOperation.Play:
                        if (_play != null)
                        {
                            _play();
                        }
                        break;
                    case ComingOperation.Resume:
                        if (_resume != null)
                        {
                            _resume();
                        }
                        break;
                    case ComingOperation.Seek:
                        if (_seek != null)
                        {
                            _seek();
                        }
                        break;
                    case ComingOperation.Stop:
                        if (_stop != null)
                        {
                            _stop();
                        }
                        break;
                }
            }
            
        }


        private bool IsGlobalCooled()
        {
            if (_coolingTimerStatue == GlobalCoolingTimerStatue.None
                || _coolingTimerStatue == GlobalCoolingTimerStatue.Cooled)
            {
                return true;
            }
            return false;
        }

        private bool IsOperated()
        {
            if (_operatStatue == OperationStatue.None ||
                _operatStatue == OperationStatue.Operated)
            {
                return true;
            }
            return false;
        }

        private void StartGlobalCoolTimer()
        {
            // Without a timer the state stays None, which IsGlobalCooled treats as cooled.
            if (_globalCoolTimer != null)
            {
                _coolingTimerStatue = GlobalCoolingTimerStatue.Cooling;
                _globalCoolTimer.Start();
            }
        }

        private void ReSetGlobalCoolStatue()
        {
            _coolingTimerStatue = GlobalCoolingTimerStatue.Cooled;
        }

        private void ResetComingOperationStatue()
        {
            _comingOperation = ComingOperation.None;
        }
    }
}
