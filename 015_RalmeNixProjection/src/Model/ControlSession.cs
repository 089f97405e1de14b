/*
 * Buffers bytes arriving on a control socket and hands each message read from the buffer to the
 * owning ControlService. ReceiveControlData appends to the SocketStream and remembers the first
 * socket seen, but it does not trigger reading. ReadMsgCallback must be called to drain the
 * buffer, and each message goes to ControlService.OnControlMessage together with that socket.
 */
using RalmeNix.Projection.Service;
using RalmeNix.Projection.Utils;
using MelroRex.LaunchUtils;
using System.Net.Sockets;
using System.Threading;
using static MelroRex.LaunchUtils.Log;

namespace RalmeNix.Projection.Model
{
    internal class ControlSession
    {
        private readonly SocketStream _stream;

        private readonly ControlService _service;

        private Socket _currentSocketObj;

        private static readonly int ControlMinSize = 256;

        public ControlSession(ControlService service)
        {
            _stream = new SocketStream(ControlMinSize);
            this._service = service;
        }

        public void ReadMsgCallback()
        {
            // Starting at 8 makes the loop run at least once. It stops as soon as a read leaves
            // fewer than 8 bytes buffered, and otherwise pauses 1 ms between reads.
            int restLength = 8;
            while (restLength >= 8)
            {
                ReadAndDispatchMsg(out restLength);
                if (restLength >= 8)
                {
                    Thread.Sleep(1);
                }
            }
        }
      
        public void ReadAndDispatchMsg(out int restLength)
        {
            if (_stream != null)
            {
                SocketMsg msg;

                if (_stream.Read(out msg, out restLength))
                {
                    MessageDispatch(msg);
                }
                return;
            }
            restLength = 0;
        }


        /// <summary>
        ///     调用教师端中控的处理，对信令的类型来分别处理
        /// </summary>
        /// <param name="msg"></param>
        private void MessageDispatch(SocketMsg msg)
        {
            if (_service == null)
            {
                Log.Write(LogType.Error, "MessageDispatch ControlService = null");
                return;
            }
            _service.OnControlMessage(msg, _currentSocketObj);
        }

        /// <summary>
        /// 接收控制数据
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="imageData"></param>
        public void ReceiveControlData(Socket socket, byte[] imageData)
        {
            // Only the first socket is kept; data from later sockets still lands in the same
            // buffer and is dispatched with the first socket.
            if (_currentSocketObj == null)
            {
                _currentSocketObj = socket;
            }

            _stream.Write(imageData, 0, imageData.Length);
        }

        public void ExitReadMsgThread()
        {
            _stream.Clear();
        }
    }
}
