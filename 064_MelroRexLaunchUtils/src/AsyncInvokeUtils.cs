using System;
using System.Threading;

namespace MelroRex.LaunchUtils
{
    /// <summary>Runs work on a pool thread.</summary>
    public static class AsyncInvokeUtils
    {
        public delegate void InvokeMethodHandler();

        /// <summary>
        /// Runs the work on a pool thread; then, on that thread, hands the completion callback the
        /// exception the work threw (null when it ran through). Without a callback an exception
        /// is written to the log.
        /// </summary>
        public static void Invoke(InvokeMethodHandler method, Action<Exception> completed = null)
        {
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
                if (completed != null)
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
