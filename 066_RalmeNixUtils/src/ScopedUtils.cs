using System;

namespace RalmeNix.Utils
{
    /// <summary>Runs one action when made and the other when disposed, for a using block.</summary>
    public class ScopedUtils : IDisposable
    {
        private Action _exit;

        public ScopedUtils(Action enter, Action exit)
        {
            _exit = exit;
            if (enter != null)
            {
                enter();
            }
        }

        public void Dispose()
        {
            var exit = _exit;
            _exit = null;
            if (exit != null)
            {
                exit();
            }
        }
    }
}
