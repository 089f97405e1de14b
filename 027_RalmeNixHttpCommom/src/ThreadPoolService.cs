/*
 * Wraps a single static SmartThreadPool shared by every instance. The QueueWorkItem overloads
 * default the state to null and the priority to Normal, and they create a new pool if the field
 * has become null.
 */
using Amib.Threading;

namespace RalmeNix.HttpCommom
{
    class ThreadPoolService
    {
        private static SmartThreadPool _smartThreadPool = new SmartThreadPool();

        /// <summary>
        /// An instance property that reads and writes the static pool, so a change made through any
        /// instance applies to all queued work.
        /// </summary>
        public int MaxThread
        {
            get { return _smartThreadPool.MaxThreads; }
            set
            {
                if (value == _smartThreadPool.MaxThreads)
                {
                    return;
                }
                _smartThreadPool.MaxThreads = value;
            }
        }

        public static void QueueWorkItem(WorkItemCallback workItem)
        {
            QueueWorkItem(workItem, null);
        }

        public static void QueueWorkItem(WorkItemCallback workItem, object obj)
        {
            QueueWorkItem(workItem, obj, WorkItemPriority.Normal);
        }

        public static void QueueWorkItem(WorkItemCallback workItem, object obj, WorkItemPriority priority)
        {
            if (_smartThreadPool == null)
            {
                _smartThreadPool = new SmartThreadPool();
            }
            _smartThreadPool.QueueWorkItem(workItem, obj, priority);
        }
    }
}
