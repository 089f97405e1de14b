/*
 * Lets a caller report an operation's start, progress and end through optional callbacks. Each
 * callback receives an InvokeArg built from up to three payload objects, and only the end also
 * carries a message and an exception. Begin, Progress and End run the callback on the calling
 * thread and return the arg they built, or null when no callback was supplied. The Sync variants
 * route the same call through DispatcherUtils.Invoke and return nothing. InvokeArg can only be
 * built and filled inside this assembly, so callbacks can read it but cannot change it.
 */
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.Core.Model
{
    public class InvokeContext
    {
        public Action<InvokeArg> EndAction { get;private set ; }

        public Action<InvokeArg> BeginAction { get; private set; }

        public Action<InvokeArg> ProgressAction { get; private set; }

        public InvokeContext(Action<InvokeArg> begin=null, Action<InvokeArg> end = null, Action<InvokeArg> progress = null)
        {
            this.BeginAction = begin;
            this.EndAction = end;
            this.ProgressAction = progress;
        }

        /// <summary>
        /// The callback is checked before dispatching, so DispatcherUtils.Invoke is not called at
        /// all when there is no begin callback.
        /// </summary>
        public void SyncBegin(object item1 = null, object item2 = null, object item3 = null)
        {
            if (this.BeginAction == null)
            {
                return;
            }

            DispatcherUtils.Invoke(() =>
            {
                this.Begin(item1, item2, item3);
            });
        }

        /// <summary>
        /// Message is set to empty and Exception to null, so a begin callback never receives an
        /// error.
        /// </summary>
        public InvokeArg Begin(object item1 = null, object item2 = null, object item3 = null)
        {
            if (this.BeginAction == null)
            {
                return null;
            }

            InvokeArg arg = new InvokeArg();
            arg.Message = "";
            arg.Exception = null;
            arg.Item1 = item1;
            arg.Item2 = item2;
            arg.Item3 = item3;
            this.BeginAction(arg);

            return arg;
        }

        public void SyncEnd(string message, Exception ex = null, object item1 = null, object item2 = null, object item3 = null)
        {
            if (EndAction == null)
            {
                return;
            }

            DispatcherUtils.Invoke(() =>
            {
                this.End(message, ex, item1, item2, item3);
            });
        }

        /// <summary>
        /// Unlike Begin and Progress, this carries the caller's message and exception, so only the
        /// end callback can receive a failure.
        /// </summary>
        public InvokeArg End(string message, Exception ex = null, object item1 = null, object item2 = null, object item3 = null)
        {
            if (EndAction == null)
            {
                return null;
            }
            InvokeArg arg = new InvokeArg();
            arg.Message = message;
            arg.Exception = ex;
            arg.Item1 = item1;
            arg.Item2 = item2;
            arg.Item3 = item3;

            EndAction(arg);
            return arg;
        }

        public void SyncProgress(object item1 = null, object item2 = null, object item3 = null)
        {
            if (ProgressAction == null)
            {
                return;
            }

            DispatcherUtils.Invoke(() =>
            {
                this.Progress(item1, item2, item3);
            });
        }

        public InvokeArg Progress(object item1 = null, object item2 = null, object item3 = null)
        {
            if (ProgressAction == null)
            {
                return null;
            }

            InvokeArg arg = new InvokeArg();
            arg.Message = "";
            arg.Exception = null;
            arg.Item1 = item1;
            arg.Item2 = item2;
            arg.Item3 = item3;
            this.ProgressAction(arg);


            return arg;
        }    
    }

    /// <summary>
    /// Argument passed to each callback; its internal constructor and setters mean only code in
    /// this assembly, such as InvokeContext, fills it in.
    /// </summary>
    public class InvokeArg
    {
        public const string Sccuess = "SCCUESS";

        internal InvokeArg()
        { }

        public string Message { get; internal set; }

        public Exception Exception { get; internal set; }

        public object Item1 { get; internal set; }

        public object Item2 { get; internal set; }

        public object Item3 { get; internal set; }

        /// <summary>
        /// Returns default(T) when Item1 is null and otherwise casts directly, so the type must
        /// match exactly. A boxed int 5 gives 5 for GetItem1&lt;int&gt;() but throws
        /// InvalidCastException for GetItem1&lt;long&gt;(). A null Item1 gives 0 for
        /// GetItem1&lt;int&gt;().
        /// </summary>
        public T GetItem1<T>()
        {
            if (Item1 == null)
            {
                return default(T);
            }
            return (T)Item1;
        }

        /// <summary>
        /// Follows the same null and cast rules as GetItem1.
        /// </summary>
        public T GetItem2<T>()
        {
            if (Item2 == null)
            {
                return default(T);
            }
            return (T)Item2;
        }

        public T GetItem3<T>()
        {
            if (Item3 == null)
            {
                return default(T);
            }
            return (T)Item3;
        }
    }
}
