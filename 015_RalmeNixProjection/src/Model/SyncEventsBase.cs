/*
 * Builds an array of eventNum wait handles whose first slot holds an unsignaled manual-reset exit
 * event.
 */
using System.Threading;

namespace RalmeNix.Projection.Model
{
    /// <summary>
    /// 公共同步类，线程使用信号量控制逻辑
    /// </summary>
    public class SyncEventsBase
    {
        #region 属性

        private readonly EventWaitHandle _exitThreadEvent; //用于通知线程退出的事件

        public EventWaitHandle ExitThreadEvent
        {
            get
            {
                return _exitThreadEvent;
            }
        }

        private readonly WaitHandle[] _eventCollection; //线程事件集合

        public WaitHandle[] EventCollection
        {
            get
            {
                return _eventCollection;
            }
        }

        /// <summary>
        /// 线程下标退出变量
        /// </summary>
        public readonly int Exit;

        #endregion

        #region 方法

        public SyncEventsBase(int eventNum)
        {
            // Manual-reset, so once set it stays signaled for every waiter until reset.
            _exitThreadEvent = new ManualResetEvent(false);
            _eventCollection = new WaitHandle[eventNum];
            // Exit is never assigned, so it is 0 and the exit event sits in slot 0; other slots
            // stay null, and an eventNum of 0 throws IndexOutOfRangeException.
            _eventCollection[Exit] = _exitThreadEvent;
        }

        #endregion
    }
}
