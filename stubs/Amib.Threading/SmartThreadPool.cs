// Stand-in for the SmartThreadPool library (Amib.Threading): a queue with five priorities and a
// limit on how many items run at once; each item runs on the framework's ThreadPool.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    /// <summary>A work item: takes the state it was queued with; its result is not kept.</summary>
    public delegate object WorkItemCallback(object state);

    /// <summary>Order in which waiting items are started: highest first, first in first out within one.</summary>
    public enum WorkItemPriority
    {
        Lowest,
        BelowNormal,
        Normal,
        AboveNormal,
        Highest,
    }

    /// <summary>
    /// Runs queued items, at most <see cref="MaxThreads"/> at a time, the waiting ones by priority.
    /// An exception thrown by an item ends that item only.
    /// </summary>
    public class SmartThreadPool
    {
        private readonly Queue<Action>[] _waiting = new Queue<Action>[5];
        private readonly object _sync = new object();
        private int _maxThreads = 25;
        private int _running;

        public SmartThreadPool()
        {
            for (var i = 0; i < _waiting.Length; i++)
                _waiting[i] = new Queue<Action>();
        }

        public int MaxThreads
        {
            get { lock (_sync) return _maxThreads; }
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(value));
                lock (_sync) _maxThreads = value;
                StartWaiting();
            }
        }

        public void QueueWorkItem(WorkItemCallback callback, object state, WorkItemPriority priority)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            Enqueue(() => callback(state), priority);
        }

        public void QueueWorkItem<T>(Action<T> action, T arg, WorkItemPriority priority)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            Enqueue(() => action(arg), priority);
        }

        /// <summary>Drops every item still waiting; the items already running finish.</summary>
        public void Cancel()
        {
            lock (_sync)
                foreach (var queue in _waiting)
                    queue.Clear();
        }

        private void Enqueue(Action work, WorkItemPriority priority)
        {
            lock (_sync) _waiting[(int)priority].Enqueue(work);
            StartWaiting();
        }

        private void StartWaiting()
        {
            while (true)
            {
                Action next = null;
                lock (_sync)
                {
                    if (_running >= _maxThreads)
                        return;
                    for (var p = _waiting.Length - 1; p >= 0 && next == null; p--)
                        if (_waiting[p].Count > 0)
                            next = _waiting[p].Dequeue();
                    if (next == null)
                        return;
                    _running++;
                }
                ThreadPool.QueueUserWorkItem(_ => Run(next));
            }
        }

        private void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception)
            {
                // As in the library: the item's exception stays with the item.
            }
            finally
            {
                lock (_sync) _running--;
                StartWaiting();
            }
        }
    }
}
