/*
 * Handles one data connection. Bytes written by ReceiveImageData are buffered in a SocketStream,
 * and a dedicated reader thread, woken by the WriteData event, pulls messages out and dispatches
 * them by type. Setup messages are checked against a state field, so device width, device height,
 * image width, image height and bit depth must arrive in that order; only after bit depth do
 * rotation and H264 messages take effect. The first H264 frame lazily creates an ffmpeg decode
 * context, and its output is routed through OnRendercallback to the Rendercallback property.
 * Dispose signals the reader thread to exit, frees the decoder and clears the buffer.
 */
using RalmeNix.Core;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Service;
using RalmeNix.Projection.Utils;
using MelroRex.LaunchUtils;
using System;
using System.Net.Sockets;
using System.Threading;
using static MelroRex.LaunchUtils.Log;

namespace RalmeNix.Projection.Model
{
    public class DataSession : IDisposable
    {
        /// <summary>
        /// Shared buffer: the socket thread writes into it through ReceiveImageData and the reader
        /// thread reads from it, with the WriteData event as the only hand-off signal.
        /// </summary>
        private readonly SocketStream _stream;

        /// <summary>
        /// 读取消息线程
        /// </summary>
        private readonly Thread _msgReadThread;

        /// <summary>
        /// Set by the first ReceiveImageData call and later passed to VerifyUserInfo in
        /// GetUserInfo.
        /// </summary>
        private Socket _currentSocketObj;

        /// <summary>
        /// 读取数据的同步对象
        /// </summary>
        private readonly ControlMsgSyncEvents _syncEvents;

        /// <summary>
        /// H264数据状态
        /// </summary>
        private DataStatusEnum _dataStatusEnum;

        /// <summary>
        /// H264数据头
        /// </summary>
        private readonly H264Header _h264Header;


        /// <summary>
        /// Set at the start of Dispose(bool). Dispose checks it so its cleanup runs only once, and
        /// ReadMsg checks it to stop reading once disposal has begun.
        /// </summary>
        public bool Disposed { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// 缓冲量
        /// </summary>
        private static readonly int DataMinSize = 0x00200000;
        /// <summary>
        /// ffmpeg解码上下文地址
        /// </summary>
        private IntPtr _ffmpegDecodeContext = IntPtr.Zero;

        /// <summary>
        /// 合并解码数据委托实例
        /// </summary>
        private DecodeOut.RenderCallback _mergerRendercallback;

        /// <summary>
        /// 渲染回调
        /// </summary>
        public DecodeOut.RenderCallback Rendercallback { get; set; }


        /// <summary>
        /// 旋转回调
        /// </summary>
        public Handler.RotateProjectionCallback RotateProjectionCallback { get; set; }

        /// <summary>
        /// 激发渲染回调函数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="pixfmt"></param>
        /// <param name="strade"></param>
        /// <returns></returns>
        protected virtual int OnRendercallback(IntPtr data, int w, int h, int pixfmt, int strade)
        {
            // The property is copied to a local before the null check, so Dispose clearing it on
            // another thread cannot null it between the check and the call. The callback's own
            // result is ignored and 0 is always returned.
            DecodeOut.RenderCallback callback = Rendercallback;
            if (callback != null)
            {
                callback(data, w, h, pixfmt, strade);
            }
            return 0;
        }

        /// <summary>
        /// 激发旋转回调函数
        /// </summary>
        /// <param name="rotateType"></param>
        protected virtual void OnRotateProjectionCallback(int rotateType)
        {
            // Uses the same local-copy pattern as OnRendercallback, so a concurrent reset of the
            // property cannot cause a null call.
            Handler.RotateProjectionCallback callback = RotateProjectionCallback;
            if (callback != null)
            {
                callback(rotateType);
            }
        }

        public DataSession()
        {
            // Stored in a field so the delegate handed to the native decoder in GetH264Data stays
            // referenced as long as the session does. A delegate built inline at the call could be
            // garbage-collected while native code still calls it.
            _mergerRendercallback = OnRendercallback;
            // 0x00200000 is 2,097,152 bytes and is passed as the SocketStream size; the control
            // session passes 256.
            _stream = new SocketStream(DataMinSize);
            // 2 is passed to the base as eventNum. This class fills index 1 with WriteData, and
            // ReadMsg waits on the whole collection.
            _syncEvents = new ControlMsgSyncEvents(2);
            // The thread is only created here; StartReadMsg starts it.
            _msgReadThread = new Thread(ReadMsg);
            _h264Header = new H264Header();
            _ffmpegDecodeContext = IntPtr.Zero;
        }


        /// <summary>
        /// 消息读取线程
        /// </summary>
        private void ReadMsg()
        {
            // WaitAny returns the index of the handle that woke it. The loop runs for every wake
            // other than the exit index, so each WriteData signal leads to one read attempt.
            while (WaitHandle.WaitAny(_syncEvents.EventCollection) != _syncEvents.Exit)
            {
                if (_stream != null && !Disposed)
                {
                    SocketMsg msg;
                    int restLength;
                    // msg can come back null. In that case nothing is dispatched and the loop
                    // waits for the next signal.
                    _stream.Read(out msg, out restLength);
                    if (msg != null)
                    {
                        int msgType = MessageDispatch(msg);
                        //no h264 data
                        if (restLength >= 8 && !IsFllowH264(msgType))
                        {
                            Thread.Sleep(1);
                            _syncEvents.WriteData.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for the two types after which ReadMsg stops re-signalling itself.
        /// </summary>
        private bool IsFllowH264(int msgType)
        {
            if (msgType == DataMsgType.ImageBitDeepInt32 || msgType == DataMsgType.H264DataInt32)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 调用信令解析方法
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private int MessageDispatch(SocketMsg msg)
        {
            // Unlisted types and QuitProjection do nothing here. The type is returned either way,
            // so ReadMsg can decide whether to keep reading.
            switch (msg.Type)
            {
                case DataMsgType.UserInfoInt32:
                    GetUserInfo(msg);
                    break;
                case DataMsgType.DeviceWidthInt32:
                    GetDeviceWidth(msg.Content);
                    break;
                case DataMsgType.DeviceHeightInt32:
                    GetDeviceHeight(msg.Content);
                    break;
                case DataMsgType.ImageWidthInt32:
                    GetImageWidth(msg.Content);
                    break;
                case DataMsgType.ImageHeightInt32:
                    GetImageHeight(msg.Content);
                    break;
                case DataMsgType.ImageBitDeepInt32:
                    GetImageBitDeep(msg.Content);
                    break;
                case DataMsgType.H264DataInt32:
                    GetH264Data(msg.Content);
                    break;
                case DataMsgType.RotateProjectionInt32:
                    GetRotateAngle(msg.Content);
                    break;
                case DataMsgType.QuitProjectionInt32:
                    break;

            }
            return msg.Type;
        }
   
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="msg"></param>
        private void GetUserInfo(SocketMsg msg)
        {
            // If the factory, the service or its DataService is missing, the method returns
            // without changing _dataStatusEnum.
            var factory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Projection.IProjectionServiceFactory>();
            if (factory == null )
            {
                return;
            }
            var service = factory.GetProjectionService() as ProjectionService;
            if (service == null || service.DataService == null)
            {
                return;
            }
            Socket sendSocket;
            // A non-negative result from VerifyUserInfo counts as success. On failure the state is
            // left as it is and nothing is logged here.
            if (service.DataService.VerifyUserInfo(_currentSocketObj, out sendSocket, msg) >= 0)
            {
                _dataStatusEnum = DataStatusEnum.VerifyOk;
                Log.Write(LogType.Debug, "Session.GetUserInfo ", "用户信息验证ok");
            }
        }
        /// <summary>
        /// 验证设备宽ok
        /// </summary>
        private void GetDeviceWidth(byte[] content)
        {
            // Accepts any state other than the enum's default value, not only VerifyOk. A device
            // width that arrives after setup has finished therefore restarts the chain: the
            // existing decoder is freed, rotation is reported as 0, and height, image size and bit
            // depth must be sent again before H264 data is accepted.
            if (_dataStatusEnum != default(DataStatusEnum))
            {
                // Freed here so that the next H264 frame builds a new context from the image size
                // sent afterwards.
                ReleaseDecodeContext();
                OnRotateProjectionCallback(0);
                _h264Header.DeviceWidth = DataUtils.BytesToInt32LitterEnd(content);
                _dataStatusEnum = DataStatusEnum.DeviceWidthOk;
                Log.Write(LogType.Debug, "Session.GetDeviceWidth ", "设备宽ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetDeviceWidth ", "用户信息验证失败");
        }


        /// <summary>
        /// 验证设备高ok
        /// </summary>
        private void GetDeviceHeight(byte[] content)
        {
            // Each of these steps advances only from the state set by the step before it. An
            // out-of-order message is logged and ignored, and the state stays unchanged.
            if (_dataStatusEnum == DataStatusEnum.DeviceWidthOk)
            {
                _h264Header.DeviceHeight = DataUtils.BytesToInt32LitterEnd(content);
                _dataStatusEnum = DataStatusEnum.DeviceHeightOk;
                Log.Write(LogType.Debug, "Session.GetDeviceHeight ", "设备高ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetDeviceHeight ", "设备宽验证失败");
        }

        /// <summary>
        /// 验证图像宽ok
        /// </summary>
        private void GetImageWidth(byte[] content)
        {
            if (_dataStatusEnum == DataStatusEnum.DeviceHeightOk)
            {
                _h264Header.ImageWidth = DataUtils.BytesToInt32LitterEnd(content);
                _dataStatusEnum = DataStatusEnum.ImageWidthOk;
                Log.Write(LogType.Debug, "Session.GetImageWidth ", "图像宽ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetImageWidth ", "设备高验证失败");
        }

        /// <summary>
        /// 验证图像高ok
        /// </summary>
        private void GetImageHeight(byte[] content)
        {
            if (_dataStatusEnum == DataStatusEnum.ImageWidthOk)
            {
                _h264Header.ImageHeight = DataUtils.BytesToInt32LitterEnd(content);
                _dataStatusEnum = DataStatusEnum.ImageHeightOk;
                Log.Write(LogType.Debug, "Session.GetImageHeight ", "图像高ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetImageHeight ", "图像宽验证失败");
        }

        /// <summary>
        /// 验证图像位深度ok
        /// </summary>
        private void GetImageBitDeep(byte[] content)
        {
            if (_dataStatusEnum == DataStatusEnum.ImageHeightOk)
            {
                _h264Header.ImageBitDeep = DataUtils.BytesToInt32LitterEnd(content);
                // Bit depth completes the header, so the state moves straight to InitH264Ok, which
                // rotation and H264 messages require.
                _dataStatusEnum = DataStatusEnum.InitH264Ok;
                Log.Write(LogType.Debug, "Session.GetImageBitDeep ", "位深度ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetImageBitDeep ", "图像高验证失败");
        }
        /// <summary>
        /// 验证图像旋转角度ok
        /// </summary>
        private void GetRotateAngle(byte[] content)
        {
            if (_dataStatusEnum == DataStatusEnum.InitH264Ok)
            {
                // The decoded integer is passed to the rotate callback as it is; no range is
                // checked here.
                var type = DataUtils.BytesToInt32LitterEnd(content);
                OnRotateProjectionCallback(type);
                Log.Write(LogType.Debug, "Session.GetRotateAngle ", "旋转角度ok");
            }
            else
                Log.Write(LogType.Error, "Session.GetRotateAngle ", "旋转角度验证失败");
        }
        /// <summary>
        /// 验证图像h264数据ok
        /// </summary>
        private void GetH264Data(byte[] content)
        {
            if (_dataStatusEnum == DataStatusEnum.InitH264Ok)
            {
                // The context is created on the first frame after setup, sized from ImageWidth and
                // ImageHeight. It stays until ReleaseDecodeContext runs, so a new image size takes
                // effect only after a fresh DeviceWidth message.
                if (_ffmpegDecodeContext == IntPtr.Zero)
                {
                    _ffmpegDecodeContext = DecodeOut.MallocFFmpegDecodeContext();
                    DecodeOut.FfmpegInitDecode(_ffmpegDecodeContext, _h264Header.ImageWidth, _h264Header.ImageHeight, 0);
                    DecodeOut.FfmpegSetRenderCallBack(_ffmpegDecodeContext, _mergerRendercallback);
                    Log.Write(LogType.Debug, "Session.GetH264Data ", "初始化h264 ok");
                }
                try
                {
                    // Each frame is copied into unmanaged memory sized to the managed array,
                    // decoded and then freed. For example, a 5,000-byte frame allocates and passes
                    // exactly 5,000 bytes.
                    var dataPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(content.Length);
                    System.Runtime.InteropServices.Marshal.Copy(content, 0, dataPtr, content.Length);
                    if (_ffmpegDecodeContext != IntPtr.Zero && dataPtr != IntPtr.Zero)
                    {
                        DecodeOut.FfmpegDataDecode(_ffmpegDecodeContext, dataPtr, content.Length);
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(dataPtr);
                }
                catch (Exception ex)
                {
                    Log.Write(LogType.Error, "Session.GetH264Data", ex.ToString());
                }
            }
            else
                Log.Write(LogType.Error, "Session.GetH264Data ", "验证h264数据失败");
        }

        public void StartReadMsg()
        {
            // Only an unstarted thread can be started. Once SuspendReadMsg has ended the loop,
            // calling this again does nothing, so reading cannot resume on this instance.
            if (_msgReadThread.ThreadState == ThreadState.Unstarted)
            {
                _msgReadThread.Start();
            }
        }


        public void SuspendReadMsg()
        {
            // Sets the exit event so that ReadMsg's WaitAny returns the exit index and the thread
            // leaves its loop. It does not wait for that to happen.
            _syncEvents.ExitThreadEvent.Set();
        }


        /// <summary>
        /// 将图像数据写入图像数据流并通知图像读取线程读取数据
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="imageData"></param>
        public void ReceiveImageData(Socket socket, byte[] imageData)
        {
            // Only the first socket is remembered; data from later sockets is still buffered.
            if (_currentSocketObj == null)
            {
                _currentSocketObj = socket;
            }

            _stream.Write(imageData, 0, imageData.Length);

            // WriteData is auto-reset, so several writes before the reader wakes collapse into one
            // wake. This is why ReadMsg re-signals itself while 8 or more bytes remain.
            _syncEvents.WriteData.Set();
        }


        /// <summary>
        /// 对相应的托管资源类进行释放
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 对相应的托管资源类进行释放
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Disposed is set before any cleanup, so a second call, including one from the reader
            // thread, returns at once.
            if (Disposed)
                return;
            Disposed = true;

            if (disposing)
            {
                try
                {
                    Log.Write(LogType.Debug, "Sesssion.Dispose Start", "释放会话");
                    SuspendReadMsg();
                    // The 50 ms pause gives the reader thread time to see the exit signal before
                    // the join.
                    Thread.Sleep(50);
                    // The join is skipped for a thread that never started. It is also skipped when
                    // Dispose runs on the reader thread itself, because a thread waiting on itself
                    // cannot see itself finish.
                    if ((_msgReadThread.ThreadState & ThreadState.Unstarted) == 0 && Thread.CurrentThread != _msgReadThread)
                        _msgReadThread.Join(1000);
                    // Done after the join, so the reader thread, which creates and uses the
                    // context in GetH264Data, has normally stopped first.
                    ReleaseDecodeContext();

                    _stream.Clear();
                    Rendercallback = null;
                    _msgReadThread.Abort();
                    Log.Write(LogType.Debug, "Sesssion.Dispose End", "释放会话");
                }
                catch (Exception ex)
                {
                    Log.Write(LogType.Error, "Sesssion.Dispose Error", "释放会话 e" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// 释放ffmpeg解码上下文资源
        /// </summary>
        private void ReleaseDecodeContext()
        {
            // The render callback is detached before the context is freed. The pointer is then
            // zeroed, so GetH264Data can create a fresh context later and repeated calls do
            // nothing.
            if (_ffmpegDecodeContext != IntPtr.Zero)
            {
                DecodeOut.FfmpegSetRenderCallBack(_ffmpegDecodeContext, null);
                DecodeOut.FreeFFmpegDecodeContext(_ffmpegDecodeContext);
                _ffmpegDecodeContext = IntPtr.Zero;
            }
        }

    }
}
