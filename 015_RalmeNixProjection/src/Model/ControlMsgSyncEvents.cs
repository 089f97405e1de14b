/*
 * Extends the base event set with an auto-reset WriteData event placed at index 1 of
 * EventCollection, so a WaitAny on the collection wakes once after data is written.
 */
using System.Threading;

namespace RalmeNix.Projection.Model
{
    /// <summary>
    /// 控制头读取线程同步对象
    /// </summary>
    public class ControlMsgSyncEvents : SyncEventsBase
    {
        private readonly EventWaitHandle _writeData;
        /// <summary>
        /// 写数据，在缓冲区中的
        /// </summary>
        public EventWaitHandle WriteData => _writeData;

        public ControlMsgSyncEvents(int eventNum)
            : base(eventNum)
        {
            _writeData = new AutoResetEvent(false);
            EventCollection[1] = _writeData;
        }

    }
}
