using System;
using System.ComponentModel;

namespace MelroRex.LaunchUtils
{
    public static class AsyncInvokeUtils
    {
        /// <summary>
        /// Runs the action on a worker thread; then completed gets the exception it threw (null when
        /// it ran through), on the caller's synchronization context where there is one.
        /// </summary>
        public static void Invoke(Action action, Action<Exception> completed = null)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, e) => action();
            worker.RunWorkerCompleted += (sender, e) =>
            {
                if (completed != null) completed(e.Error);
                worker.Dispose();
            };
            worker.RunWorkerAsync();
        }
    }
}
