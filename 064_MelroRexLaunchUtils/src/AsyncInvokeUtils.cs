using System;
using System.Threading;

namespace MelroRex.LaunchUtils
{
    /// <summary>Runs work on a pool thread and hands its end back to the caller's thread.</summary>
    public static class AsyncInvokeUtils
    {
        public delegate void InvokeMethodHandler();

        /// <summary>
        /// Runs the work on a pool thread; then hands the completion callback the exception the work
        /// threw (null when it ran through), on the caller's synchronization context (the UI thread
        /// of a WPF caller), or on the pool thread when the caller has none. Without a callback an
        /// exception is written to the log.
        /// </summary>
        public static void Invoke(InvokeMethodHandler method, Action<Exception> completed = null)
        {
            var callerContext = SynchronizationContext.Current;
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    method();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                if (completed != null && callerContext != null)
                {
                    callerContext.Post(_ => completed(error), null);
                }
                else if (completed != null)
                {
                    completed(error);
                }
                else if (error != null)
                {
                    Log.Write(Log.LogType.Error, error, "AsyncInvokeUtils.Invoke");
                }
            });
        }
    }
}
