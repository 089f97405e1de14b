using System.Timers;

namespace MelroRex.LaunchUtils
{
    /// <summary>One-off delayed calls on a pool thread.</summary>
    public static class TimerUtils
    {
        /// <summary>Calls the handler once after the delay in milliseconds.</summary>
        public static Timer SetTimeout(ElapsedEventHandler handler, int milliseconds)
        {
            var timer = new Timer(milliseconds) { AutoReset = false };
            timer.Elapsed += handler;
            timer.Elapsed += (sender, args) => timer.Dispose();
            timer.Start();
            return timer;
        }

        /// <summary>Cancels a call set with <see cref="SetTimeout"/> that has not run yet.</summary>
        public static void ClearTimeout(Timer timer)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
