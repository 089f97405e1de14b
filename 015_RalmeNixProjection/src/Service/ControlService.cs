/*
 * Runs the control channel of the projection server. It accepts socket connections from
 * teacher-side applications and student tablets and feeds their bytes to one ControlSession per
 * socket. OnControlMessage then dispatches each decoded message to handlers that prepare, zoom,
 * rename and shut down projections. Projection state is kept in shared hashtables of user info,
 * students and applications, reached through ContextService, while _sessions maps each connected
 * socket to its session. Replies go out synchronously as type, size and content, mostly only to
 * sockets registered as teacher applications. StartServer arms the heartbeat timer and the
 * view-loaded subscription, and ShutDownServer tears both down.
 */
using System;
using System.Windows;
using System.Linq;
using System.Text;
using System.Timers;
using System.Net.Sockets;
using System.Collections.Generic;
using RalmeNix.Core;
using RalmeNix.Projection.Utils;
using System.Collections;
using AddinService.Interface.Projection;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Projection.Model;
using Amib.Threading;
using MelroRex.LaunchUtils;
using AddinService.Message;
using RalmeNix.Projection.View;
using static MelroRex.LaunchUtils.Log;
using RalmeNix.Projection.Enum;

namespace RalmeNix.Projection.Service
{
    /// <summary>
    /// Control socket server. The base SocketServer provides the listening, CloseSocket and raw
    /// SyncSend/AsyncSend overloads, and it hands incoming bytes to OnReciveData.
    /// </summary>
    class ControlService : SocketServer
    {
        /// <summary>
        /// Maps each connected Socket to its ControlSession, and writes to it take
        /// _sessions.SyncRoot. The send methods also take AppList.SyncRoot inside this lock through
        /// IsTeacherSocket, and CheckAppId takes the two locks in that same order.
        /// </summary>
        private readonly Hashtable _sessions;
        /// <summary>
        /// 用户缓存列表
        /// </summary>
        public Hashtable UserInfoList
        {
            // Keyed by user id, with a UserInfo value for each projection in progress. It lives in
            // the shared add-in status, so every access in this class locks its SyncRoot.
            get { return ContextService.AddInDataCtx.Status.UserInfoList; }
        }

        /// <summary>
        /// 获取所有学生列表
        /// </summary>
        public Hashtable StudentList
        {
            // Keyed by student user id, with that student's control Socket as the value.
            // CheckUserId fills it and SendVirtualXmpp reads it to forward requests to tablets.
            get { return ContextService.AddInDataCtx.Status.StudentList; }
        }

        /// <summary>
        /// The user whose projection is connected straight to a projection view through
        /// ConnectProjectionView. The prepare, single-shutdown, shutdown-all and naming paths check
        /// this user separately from the entries in UserInfoList.
        /// </summary>
        public UserInfo SingleUserInfo
        {
            get { return ContextService.AddInDataCtx.Status.SingleUserInfo; }
        }
        /// <summary>
        /// 应用列表
        /// </summary>
        public Hashtable AppList
        {
            // Keyed by application id, with the application's control Socket as the value. A
            // socket counts as a teacher application only while it is one of these values.
            get { return ContextService.AddInDataCtx.Status.AppList; }
        }

        /// <summary>
        /// 投影主服务
        /// </summary>
        private readonly ProjectionService _projectionService;

        /// <summary>
        /// 心跳定时器
        /// </summary>
        private readonly System.Timers.Timer _heartBeatTimer;

        /// <summary>
        /// 线程池
        /// </summary>
        private static readonly SmartThreadPool ThreadPool = new SmartThreadPool();

        /// <summary>
        /// Serialises the shutdown-all and shutdown-single cases of OnControlMessage, so one of
        /// them cannot run while the other is changing UserInfoList.
        /// </summary>
        private readonly object _shutdownLocker = new object();

        /// <summary>
        /// 投影界面加载状态
        /// </summary>
        private ViewLoadedStateEnum _viewLoadedState = ViewLoadedStateEnum.Loaded;

        /// <summary>
        /// 界面未加载时缓存的设置用户名通知
        /// </summary>
        private Hashtable UserNameNotifyCache = new Hashtable();

        public ControlService(ProjectionService service)
            : base("ControlService")
        {
            _projectionService = service;
            _sessions = new Hashtable();
             // AutoReset is false, so the timer fires once, 5000 ms after Start. HeartBeat
             // restarts it, which means the next beat is counted from the end of the previous
             // send. The timer is not started here but in StartServer.
             _heartBeatTimer = new Timer(5000.0d) { AutoReset = false }; 
            _heartBeatTimer.Elapsed += HeartBeat;
        }

        /// <summary>
        /// 启动控制服务器
        /// </summary>
        /// <param name="port">服务器端口</param>
        public override void StartServer(int port)
        {
            // Marks the view as unloaded. OnSetUserName caches name changes that arrive before the
            // projection view reports Loaded, instead of notifying them and losing them.
            _viewLoadedState = ViewLoadedStateEnum.Unloaded;

            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first keeps a restarted server from registering ViewLoadedChanged
            // twice for this same instance.
            messager.UnRegister(ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, this);
            messager.Register<ViewLoadedStateEnum>(
                ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, ViewLoadedChanged, this);

            // The base server starts listening before the heartbeat is armed, so the first beat
            // has a listener behind it.
            base.StartServer(port);

            //启动发送心跳的定时器
            if (_heartBeatTimer != null)
            {
                _heartBeatTimer.Stop();
                // Removing the handler and then adding it leaves exactly one subscription. This
                // holds whether the constructor's subscription is still attached or a previous
                // ShutDownServer removed it.
                _heartBeatTimer.Elapsed -= HeartBeat;
                _heartBeatTimer.Elapsed += HeartBeat;
                _heartBeatTimer.Start();
            }
        }

        /// <summary>
        /// 关闭控制服务器
        /// </summary>
        public override void ShutDownServer()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // View-loaded callbacks are dropped before teardown. The state is reset to Unloaded so
            // that a later StartServer starts out caching names again.
            messager.UnRegister(ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, this);
            _viewLoadedState = ViewLoadedStateEnum.Unloaded;

            Log.Write(LogType.Info, "ShutdownServer 关闭控制服务器 Start", "");
            //停止发送心跳的定时器
            if (_heartBeatTimer != null)
            {
                // The handler is detached before Stop, so an Elapsed that is already running
                // cannot re-arm a timer that belongs to a stopped server.
                _heartBeatTimer.Elapsed -= HeartBeat;
                _heartBeatTimer.Stop();
            }

            //下课发送关闭下课消息给平板
            SendFinishClassMsg();
            //课程结束，关闭所有投影
            SendShutdownAllProjectionMsg();

            //强制终止线程池中所有任务
            ThreadPool.Cancel();
            // The finish-class and shutdown-all messages above go to every connected session,
            // students included, while the sockets are still open. Only after that are the sockets
            // closed here. ThreadPool is static, so its Cancel also drops work that any other
            // ControlService instance has queued.
            lock (_sessions.SyncRoot)
            {
                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    var session = entry.Value as ControlSession;
                    // Each entry is handled inside its own try, so one socket that throws while
                    // closing does not stop the rest from being closed. ExitReadMsgThread ends
                    // that session's message reading.
                    try
                    {
                        if (socket != null)
                        {
                            CloseSocket(socket);
                        }

                        if (session != null)
                        {
                            session.ExitReadMsgThread();
                        }
                    }
                    catch (Exception e)
                    {
                        // Logs the socket handle, or IntPtr.Zero when the entry's key was not a
                        // Socket.
                        Log.Write(LogType.Error, "ControlService.ShutdownServer Err socketId = " + (socket == null ? IntPtr.Zero : socket.Handle), e.ToString());
                    }
                }
            }
            // The base shutdown runs last, after every session socket has been closed above.
            base.ShutDownServer();
            Log.Write(LogType.Info, "ShutdownServer 关闭控制服务器 End", "");
        }

        /// <summary>
        /// The first data from a socket creates its ControlSession. Each chunk of bytes is passed
        /// to that session and then one ReadMsg work item is queued on the shared pool, so the
        /// session's read callback runs off the receive path. Two chunks therefore queue two work
        /// items.
        /// </summary>
        public override void OnReciveData(Socket socket, byte[] data)
        {
            if (!_sessions.ContainsKey(socket))
            {
                var session = new ControlSession(this);
                lock (_sessions.SyncRoot)
                {
                    _sessions.Add(socket, session);
                }
            }
            var curSession = _sessions[socket] as ControlSession;
            if (curSession != null)
            {
                curSession.ReceiveControlData(socket, data);
                ThreadPool.QueueWorkItem(ReadMsg, curSession, WorkItemPriority.Normal);
            }
        }

        /// <summary>
        /// Scans UserInfoList linearly and compares each SocketObj with the given socket through
        /// object.Equals. It returns the match's ToStringWithOutStatus text, or null when the
        /// socket is null or nothing matches.
        /// </summary>
        public string FindUserInfoBySocket(Socket socket)
        {
            if (socket == null)
            {
                return null;
            }

            lock (UserInfoList.SyncRoot)
            {
                foreach (DictionaryEntry entry in UserInfoList)
                {
                    var user = entry.Value as UserInfo;
                    if (user != null)
                    {
                        if (Equals(socket, user.SocketObj))
                        {
                            return user.ToStringWithOutStatus();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 发送消息给除指定socket以外的所有教师端应用
        /// </summary>
        public void SendMsgButTheSocket(SocketMsg msg, Socket theSocket)
        {
            Log.Write(LogType.Info, "SendMsg 同步发送消息 Start msg = " + SocketMsg.ToString(msg), "");

            // Under the sessions lock this works in two passes. First it drops every entry whose
            // key is not a connected Socket. Then it sends to each remaining teacher application
            // whose Handle differs from theSocket's. A null theSocket sends to all teacher
            // applications, and sockets are matched by Handle rather than by reference.
            lock (_sessions.SyncRoot)
            {
                //移除已断开的连接
                var invalidKeys = new List<object>();
                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    if (socket == null || !socket.Connected)
                    {
                        invalidKeys.Add(entry.Key);
                    }
                }

                // The stale keys are removed in a second loop because a Hashtable cannot be
                // modified while it is being enumerated.
                foreach (var key in invalidKeys)
                {
                    _sessions.Remove(key);
                }

                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    if (socket == null || !socket.Connected)
                    {
                        Log.Write(LogType.Info, "SendMsg 同步发送消息失败 _currentSocketObj = null msg: " + SocketMsg.ToString(msg), "");
                    }
                    else if (IsTeacherSocket(socket))
                    {
                        if (theSocket != null && socket.Handle.Equals(theSocket.Handle))
                        {
                            continue;
                        }

                        SyncSend(socket, msg);
                    }
                }
            }

            Log.Write(LogType.Info, "SendMsg 同步发送消息 End  msg = " + SocketMsg.ToString(msg), "");
        }

        /// <summary>
        /// 异步发送消息给所有连接
        /// </summary>
        public bool AsyncSendMsg(SocketMsg msg)
        {
            // Used for the heartbeat. It writes to every connected session, teacher or student,
            // through the base AsyncSend overload. The frame is the type bytes from BitConverter,
            // then the size from DataUtils.Int32ToBytesLitterEnd, then the content when it is
            // present. The method returns true once the loop completes.
            lock (_sessions.SyncRoot)
            {
                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    if (socket != null && socket.Connected)
                    {
                        AsyncSend(socket, BitConverter.GetBytes(msg.Type));
                        AsyncSend(socket, DataUtils.Int32ToBytesLitterEnd(msg.Size));
                        if (msg.Content != null)
                        {
                            AsyncSend(socket, msg.Content);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 登记应用，同一应用重复连接时替换旧连接
        /// </summary>
        public void CheckAppId(SocketMsg msg, Socket socket)
        {
            // Fixed fallback key used when the message carries no content. All such senders share
            // this one AppList slot, so each new content-less registration replaces the previous
            // one.
            var appId = "n_ull__";
            if (msg.Content != null)
            {
                // Decoded with Encoding.Default, the same encoding every payload built in this
                // class uses.
                appId = Encoding.Default.GetString(msg.Content);
            }

            // Takes _sessions and then AppList, the same order the send methods follow when they
            // call IsTeacherSocket while holding _sessions. Taking them in the reverse order
            // anywhere else could deadlock against those methods.
            lock (_sessions.SyncRoot)
            lock (AppList.SyncRoot)
            {
                // A first registration of this id just stores the socket and returns, with no log
                // entry.
                if (!AppList.ContainsKey(appId))
                {
                    AppList.Add(appId, socket);
                    return;
                }

                // Re-registering an id closes the previous socket, drops its session, and points
                // the id at the new socket. The inner lock on _sessions is re-entrant because this
                // thread already holds it. Example: app "A" registers on S1 and later on S2, so S1
                // is closed, _sessions loses S1, and AppList["A"] becomes S2.
                var oldSocket = AppList[appId] as Socket;
                CloseSocket(oldSocket);
                if (oldSocket != null && _sessions.ContainsKey(oldSocket))
                {
                    lock (_sessions.SyncRoot)
                    {
                        _sessions.Remove(oldSocket);
                    }
                }

                AppList[appId] = socket;
                Log.Write(LogType.Error, "controlProtocol.CheckAppId " + appId, "_appList containsKey, replace happened!");
            }
        }

        /// <summary>
        /// 登记学生，同一学生重复连接时替换旧连接
        /// </summary>
        public void CheckUserId(SocketMsg msg, Socket socket)
        {
            var userId = string.Empty;
            if (msg.Content != null)
            {
                userId = Encoding.Default.GetString(msg.Content);
            }

            // A missing or empty user id closes the connection immediately and registers nothing.
            if (string.IsNullOrEmpty(userId))
            {
                CloseSocket(socket);
                Log.Write(LogType.Error, "CheckUserId : userid is null disconnect", "");
                return;
            }

            // A new student id stores the socket and returns.
            if (!StudentList.ContainsKey(userId))
            {
                StudentList.Add(userId, socket);
                return;
            }

            // Re-registration works as in CheckAppId: close the old socket, drop its session, and
            // point the id at the new socket.
            var oldSocket = StudentList[userId] as Socket;
            CloseSocket(oldSocket);
            if (oldSocket != null && _sessions.ContainsKey(oldSocket))
            {
                lock (_sessions.SyncRoot)
                {
                    _sessions.Remove(oldSocket);
                }
            }

            StudentList[userId] = socket;
        }

        public void ResetUserList()
        {
            // Clears every projection entry. It is called after a shutdown-all so the next prepare
            // starts from an empty list.
            lock (UserInfoList.SyncRoot)
            {
                UserInfoList.Clear();
            }
        }

        /// <summary>
        /// 发送消息给指定的教师端应用
        /// </summary>
        public void SendMsg(SocketMsg msg, Socket theSocket)
        {
            // Sends only to the session socket whose Handle matches theSocket and that is
            // registered as a teacher application. Nothing is written when theSocket is null, is
            // not in _sessions, or belongs to a student. Each disconnected entry met on the way is
            // logged as a failed send.
            lock (_sessions.SyncRoot)
            {
                Log.Write(LogType.Info, "SendMsg 同步发送消息 Start msg = " + SocketMsg.ToString(msg), "");
                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    if (socket == null || !socket.Connected)
                    {
                        Log.Write(LogType.Info, "SendMsg 同步发送消息失败 _currentSocketObj = null msg: " + SocketMsg.ToString(msg), "");
                    }
                    else if (IsTeacherSocket(socket) && theSocket != null)
                    {
                        if (socket.Handle.Equals(theSocket.Handle))
                        {
                            SyncSend(socket, msg);
                        }
                    }
                }
                Log.Write(LogType.Info, "SendMsg 同步发送消息 End  msg = " + SocketMsg.ToString(msg), "");
            }
        }

        /// <summary>
        /// 发送消息给所有教师端应用，可选同时发给学生
        /// </summary>
        public void SendMsgToAllSocket(SocketMsg msg, bool isSendToStudent = false)
        {
            // Without isSendToStudent, only teacher applications receive msg; with it, every
            // connected session does. Disconnected entries are logged and skipped but stay in
            // _sessions.
            lock (_sessions.SyncRoot)
            {
                Log.Write(LogType.Info, "SendMsg 同步发送消息 Start msg = " + SocketMsg.ToString(msg), "");
                foreach (DictionaryEntry entry in _sessions)
                {
                    var socket = entry.Key as Socket;
                    if (socket == null || !socket.Connected)
                    {
                        Log.Write(LogType.Info, "SendMsg 同步发送消息失败 _currentSocketObj = null msg: " + SocketMsg.ToString(msg), "");
                    }
                    else if (IsTeacherSocket(socket) || isSendToStudent)
                    {
                        SyncSend(socket, msg);
                    }
                }
                Log.Write(LogType.Info, "SendMsg 同步发送消息 End  msg = " + SocketMsg.ToString(msg), "");
            }
        }

        public void SendZoomIn(DataSession session)
        {
            // Runs on the caller's thread. It tells the teacher applications that this locally
            // shown session was zoomed in.
            SendMsgByVisiual(session, ControlMsgType.ProjectionZoomInInt32);
        }

        public void SendZoomOut(DataSession session)
        {
            // Unlike SendZoomIn, the zoom-out relay is queued through AsyncInvokeUtils and does
            // not run on the caller's thread.
            AsyncInvokeUtils.Invoke(() =>
            {
                SendMsgByVisiual(session, ControlMsgType.ProjectionZoomOutInt32);
            });
        }

        private void ViewLoadedChanged(ViewLoadedStateEnum viewLoadedState)
        {
            // Only the Unloaded-to-Loaded transition flushes the cache. Each cached user is
            // notified once and the cache is then emptied. Any other transition just records the
            // new state.
            if (_viewLoadedState == ViewLoadedStateEnum.Unloaded && viewLoadedState == ViewLoadedStateEnum.Loaded)
            {
                lock (UserNameNotifyCache.SyncRoot)
                {
                    foreach (UserInfo user in UserNameNotifyCache.Values)
                    {
                        CoreFactory.GetInstance()
                        .GetMessangerService()
                        .GetMessanger()
                        .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_SET_NAME, user);
                    }
                    UserNameNotifyCache.Clear();
                }
            }

            _viewLoadedState = viewLoadedState;
        }

        private void ReadMsg(object obj)
        {
            // Work item queued by OnReciveData. The pool delivers the session as object, so a
            // value of any other type is ignored.
            var session = obj as ControlSession;
            if (session != null)
            {
                session.ReadMsgCallback();
            }
        }

        /// <summary>
        /// 消息转发
        /// </summary>
        /// <param name="msg">socket 数据</param>
        /// <param name="socket"></param>
        /// <param name="virtualXmppMeta">虚拟xmpp元数据</param>
        public void OnControlMessage(SocketMsg msg, Socket socket, VirtualXmppMeta virtualXmppMeta = null)
        {
            // A message without meta is treated as coming from a teacher pad.
            // GetVirtualXmppDestination then takes the target user id from the message content
            // rather than from the meta.
            if (virtualXmppMeta == null)
            {
                virtualXmppMeta = new VirtualXmppMeta(ControlSourceEnum.TeacherPad);
            }

            if (msg == null)
            {
                return;
            }
            
            Log.Write(LogType.Info, "ControlService.MessageDispatch 接受到控制消息", SocketMsg.ToString(msg));

            // Any message that passes the null check ends with a status-changed notification after
            // this switch. That includes types that match no case.
            switch (msg.Type)
            {
                //控制信息 放大
                case ControlMsgType.ProjectionZoomInInt32:
                    // The zoom, prepare and shutdown cases each end by sending the refreshed
                    // projection list to the other teacher applications.
                    OnSocketZoomIn(msg.Content, socket);
                    SyncOtherApplication(socket);
                    break;

                    //控制信息 缩小
                case ControlMsgType.ProjectionZoomOutInt32:
                    OnSocketZoomOut(msg.Content, socket);
                    SyncOtherApplication(socket);
                    break;

                    //准备投影
                case ControlMsgType.PrepareProjectionInt32:

                    // After the local preparation, the request is forwarded to the target
                    // student's socket if that student registered one through CheckUserId.
                    PrepareProjection(msg.Content, socket);
                    var destination = GetVirtualXmppDestination(msg, virtualXmppMeta);
                    if (!string.IsNullOrEmpty(destination))
                    {
                        SendVirtualXmpp(destination, msg);
                    }

                    SyncOtherApplication(socket);

                    break;

                    //关闭全部投影
                case ControlMsgType.ShutdownAllProjectionInt32:
                    lock (_shutdownLocker)
                    {
                        //发消息到平板
                        lock (UserInfoList.SyncRoot)
                        {
                            // Forwards the shutdown to every user in the projection list that has
                            // a registered student socket.
                            foreach (DictionaryEntry entry in UserInfoList)
                            {
                                var userId = entry.Key as string;
                                
                                // SingleUserInfo is skipped because its projection runs locally
                                // through the view, not on a tablet.
                                if (SingleUserInfo != null && SingleUserInfo.UserId == userId)
                                { 
                                    //大小窗投影的客户端无需响应
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(userId))
                                {
                                    SendVirtualXmpp(userId, msg);
                                }
                            }
                        }

                        string message;
                        // The result flag and message from the projection service feed the reply.
                        // The user list is cleared afterwards whatever the result was.
                        var result = _projectionService.ShutdownAllProjection(out message, true);

                        ResetUserList();

                        //如果来源是授课中心则不用响应
                        if (virtualXmppMeta.Source != ControlSourceEnum.TeacherCenter)
                        {
                            // Requests from the teaching centre get no socket reply. Every other
                            // source gets one through SendMsg.
                            ResponseShutdownAllProjection(message, result, socket);
                        }

                        SyncOtherApplication(socket);
                    }

                    break;

                    //关闭单个投影
                case ControlMsgType.ShutdownProjectionInt32:
                    lock (_shutdownLocker)
                    {
                        // The local shutdown runs first. The request is then forwarded to the
                        // student unless the destination is SingleUserInfo or is empty.
                        ShutdownProjection(msg.Content, socket);
                        var destinationId = GetVirtualXmppDestination(msg, virtualXmppMeta);

                        if (SingleUserInfo == null || SingleUserInfo.UserId != destinationId)
                        { 
                            if (!string.IsNullOrEmpty(destinationId))
                            {
                                SendVirtualXmpp(destinationId, msg);
                            }
                        }

                        SyncOtherApplication(socket);
                    }

                    break;

                    //应用列表
                case ControlMsgType.SyncUserListInt32:
                    // A list-sync request also registers the sender's application id. That
                    // registration is what makes the sender a teacher socket, so SyncUserList's
                    // reply, sent through SendMsg, can reach it.
                    CheckAppId(msg,socket);
                    SyncUserList(socket);
                    break;

                    //隐藏
                case ControlMsgType.HideProjectionInt:
                    HideProjection();
                    break;

                    //能够显示
                case ControlMsgType.ShowProjectionInt:
                    ShowProjection();
                    break;

                    //设置用户名
                case ControlMsgType.UserNameInt32:
                    // Sets a display name for a projection user, with no reply to the sender.
                    OnSetUserName(msg.Content);
                    break;

                    //初始化学生列表
                case ControlMsgType.UserIdInt:
                    // Registers a student tablet so that later requests can be forwarded to it.
                    CheckUserId(msg, socket);
                    break;
            }

            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_STATUS_CHANGED);
        }

        private void UpdateAllUserStatus(string zoomInOut)
        {
            // Overwrites ProjectionStatus on every entry; both zoom paths pass "0".
            lock (UserInfoList.SyncRoot)
            {
                foreach (DictionaryEntry entry in UserInfoList)
                {
                    var info = entry.Value as UserInfo;
                    if (info != null)
                    {
                        info.ProjectionStatus = zoomInOut;
                    }
                }
            }
        }

        /// <summary>
        /// 控制消息 > 放大某个投影
        /// </summary>
        /// <param name="content">放大某个投影消息</param>
        /// <param name="socket"></param>
        private void OnSocketZoomIn(byte[] content, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.OnSocketZoomIn 放大投影 Start", SocketMsg.BytesToString(content));

            // Parses the user info from the content; null means the content was malformed.
            var info = UserInfo.GetUserInfoByByte(content);
            if (info == null)
            {
                Log.Write(LogType.Error, "ControlService.OnSocketZoomIn ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            UserInfo curInfo = null;
            // Control requests come from a teacher. Response messages are a tablet's answer, and
            // they are only logged, and only when IsSuccess is "0".
            switch (info.InfoTypeEnum)
            {
                case UserInfoTypeEnum.Control:
                    lock (UserInfoList.SyncRoot)
                    {
                        // With a single projection there is nothing to zoom between. The request
                        // returns inside the lock with no reply and without the End log.
                        if (UserInfoList.Count == 1)
                        {
                            Log.Write(LogType.Info, "ControlService.OnSocketZoomIn ", "单个放大直接返回" + SocketMsg.BytesToString(content));
                            return;
                        }
                        if (UserInfoList.ContainsKey(info.UserId))
                        {
                            curInfo = UserInfoList[info.UserId] as UserInfo;
                        }
                    }

                    if (curInfo != null)
                    {
                        // The zoom-in notification carries the DataSession found through the
                        // user's data socket, so the view knows which projection to enlarge.
                        var session = _projectionService.DataService.FindSessionBySocket(curInfo.SocketObj);
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                            .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_ZOOM_IN, session);
                        UpdateAllUserStatus("0");

                        // Success is reported whenever the data service has a Sessions collection.
                        // It is not taken from the outcome of the zoom itself.
                        var isSuccess = _projectionService.DataService.Sessions != null;
                        ResponseProjectionZoomIn(content, isSuccess, socket);
                    }
                    else
                    {
                        // An unknown user id gets a NoSuchUserInfo reply carrying the parsed user
                        // text.
                        SendNoSuchUserInfo(info.ToStringWithOutStatus(), socket);
                    }

                    break;

                case UserInfoTypeEnum.Response:
                    if (info.IsSuccess == "0")
                    {
                        Log.Write(LogType.Info, "ControlService.OnSocketZoomIn 放大投影同步到pad失败 ", SocketMsg.BytesToString(content));
                    }
                    break;
            }
            
            Log.Write(LogType.Info, "ControlService.OnSocketZoomIn 放大投影 End", SocketMsg.BytesToString(content));
        }

        /// <summary>
        /// 控制消息 > 缩小某个投影
        /// </summary>
        /// <param name="content">缩小某个投影的消息</param>
        /// <param name="socket"></param>
        private void OnSocketZoomOut(byte[] content, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.OnSocketZoomOut 缩小投影 Start", SocketMsg.BytesToString(content));

            var info = UserInfo.GetUserInfoByByte(content);
            if (info == null)
            {
                 Log.Write(LogType.Error, "ControlService.OnSocketZoomOut ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            UserInfo curInfo = null;
            switch (info.InfoTypeEnum)
            {
                // Follows the same flow as OnSocketZoomIn, except that the zoom-out notification
                // carries no session.
                case UserInfoTypeEnum.Control:
                    lock (UserInfoList.SyncRoot)
                    {
                        // With a single projection the zoom-out is not handled: the method returns
                        // with no reply and no End log.
                        if (UserInfoList.Count == 1)
                        {
                            Log.Write(LogType.Info, "ControlService.OnSocketZoomOut ", "单个还原直接返回" + SocketMsg.BytesToString(content));
                            return;
                        }
                        if (UserInfoList.ContainsKey(info.UserId))
                        {
                            curInfo = UserInfoList[info.UserId] as UserInfo;
                        }
                    }

                    if (curInfo != null)
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                            .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_ZOOM_OUT);
                        UpdateAllUserStatus("0");

                        var isSuccess = _projectionService.DataService.Sessions != null;
                        ResponseProjectionZoomOut(content, isSuccess, socket);
                    }
                    else
                    {
                        SendNoSuchUserInfo(info.ToStringWithOutStatus(), socket);
                    }

                    break;

                case UserInfoTypeEnum.Response:
                    if (info.IsSuccess == "0")
                    {
                        Log.Write(LogType.Info, "ControlService.OnSocketZoomOut 缩小投影同步到pad失败 ", SocketMsg.BytesToString(content));
                    }

                    break;
            }

            Log.Write(LogType.Info, "ControlService.OnSocketZoomOut 缩小投影 End", SocketMsg.BytesToString(content));
        }

        /// <summary>
        /// 控制消息 > 准备投影
        /// </summary>
        /// <param name="content">准备投影消息</param>
        /// <param name="socket"></param>
        private void PrepareProjection(byte[] content, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.PreparePorjection Start", "准备投影" + SocketMsg.BytesToString(content));

            var userInfo = new UserInfo();
            // InitByPrepareProjection returns a negative value for malformed content. The request
            // is then dropped without any reply.
            if (userInfo.InitByPrepareProjection(content) < 0)
            {
                Log.Write(LogType.Error, "ControlService.PreparePorjection ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            bool bIsStudent = false ;
            // The requester counts as a student when its user id differs from the logged-in
            // account. If the login lookup throws at any step, the flag stays false and the usage
            // record reports the teacher identity.
            try
            {
                if (!ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.Equals(userInfo.UserId))
                {
                    bIsStudent = true; 
                }
            }
            catch
            {
                bIsStudent = false; 
            }

            lock (UserInfoList.SyncRoot)
            {
                // Capacity is checked before the duplicate test, so a full list refuses even a
                // user who is already in it. Example: with DefaultMaxProjection at 4 and four
                // entries, any further prepare gets a reply starting with "0_".
                if (UserInfoList.Count >= ProjectionPanel.DefaultMaxProjection)
                {
                    Log.Write(LogType.Error, "ControlService.PreparePorjection ", "投影人数超过 " + ProjectionPanel.DefaultMaxProjection);
                    ResponsePrepareProjection(false, userInfo.ToStringWithOutStatus(), socket);
                    return;
                }

                if (!UserInfoList.ContainsKey(userInfo.UserId))
                {
                    lock (UserInfoList.SyncRoot)
                    {
                        UserInfoList.Add(userInfo.UserId, userInfo);
                    }
                }
                else
                {
                    Log.Write(LogType.Info, "ControlService.PreparePorjection ", "更新用户信息" + SocketMsg.BytesToString(content));
                    var user = UserInfoList[userInfo.UserId] as UserInfo;
                    if (user != null)
                    {
                        // Preparing an existing user again closes that user's old data socket and
                        // replaces the entry with the new info. If the stored value is not a
                        // UserInfo, the entry is left alone and the mismatch is logged.
                        _projectionService.DataService.ShutDownDataSocket(user.SocketObj);
                        lock (UserInfoList.SyncRoot)
                        {
                            UserInfoList.Remove(userInfo.UserId);
                            UserInfoList.Add(userInfo.UserId, userInfo);
                        }
                    }
                    else
                    {
                        Log.Write(LogType.Error, "ControlService.PreparePorjection ", "更新用户信息 用户缓存列表中用户信息为空" + SocketMsg.BytesToString(content));
                    }
                }
            }

            // Acts only when this user is SingleUserInfo.
            StartProjectionView(userInfo.UserId, userInfo.ScreenPosition);

            bool isOnlyUser = false;
            lock (UserInfoList.SyncRoot)
            {
                // The count is read under the lock. The current web page is pushed only when this
                // request left exactly one projection and arrived on a real socket.
                isOnlyUser = UserInfoList.Count == 1 && socket != null;
            }
            if (isOnlyUser)
            {
                //发送当前网页给学生
                AddinService.Model.ResourcePlayer.ResourceMetaType meta = new AddinService.Model.ResourcePlayer.ResourceMetaType();
                meta.TypeHot = AddinService.Enum.Resource.HotType.SendCourseWareToSingleStudent;
                meta.ShowType = AddinService.Enum.Resource.ResourceShowType.webpage;
                string sUserId = userInfo.UserId;
                // LoadMedia runs through DispatcherUtils.Invoke. Nothing happens if the
                // teach-center service cannot be resolved.
                DispatcherUtils.Invoke(() =>
                {
                    AddinService.Interface.TeachCenter.ITeachCenterService teachCenterService =
                    CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>(null);
                    if (null != teachCenterService)
                    {
                        teachCenterService.LoadMedia(meta, sUserId, AddinService.Enum.ResourcePlayer.ResourceJoint.Upper, AddinService.Enum.ResourcePlayer.ResourceLevel.Low);
                    }
                });
            }
            //返回投影请求的回应
            ResponsePrepareProjection(true, userInfo.ToStringWithOutStatus(), socket);

            // Submits the usage record through AsyncInvokeUtils. Its type is "1" for a student and
            // "2" otherwise. Example: logged-in account "t01" and user id "s05" give "1".
            AsyncInvokeUtils.Invoke(() =>
            {
                var recordCommonSvc = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var recordCommonReq
                    = recordCommonSvc.GetReq(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.Type_240210);

                //设置投影身份
                recordCommonReq.useRecordList[0].type
                    = bIsStudent ? "1" : "2";

                recordCommonSvc.SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.Type_240210, recordCommonReq);

                Log.Write(LogType.Info, "ControlService.PreparePorjection Start", "准备投影" + SocketMsg.BytesToString(content));
            });
        }

        /// <summary>
        /// 开启投影窗口
        /// </summary>
        private void StartProjectionView(String userId, String screenPosition)
        {
            // Connects the view only for SingleUserInfo's own user, and only when that user has a
            // socket. It returns without action if screenPosition does not parse as an unsigned
            // integer. Example: "2" becomes 2, while "-1" or "" stop here.
            if (SingleUserInfo == null)
            {
                return; 
            }

            uint uiScreenPosition;
            if (!uint.TryParse(screenPosition, out uiScreenPosition))
            {
                return;
            }


            if (SingleUserInfo.UserId == userId && SingleUserInfo.SocketObj != null)
            {
                _projectionService.DataService.ConnectProjectionView(SingleUserInfo.SocketObj, uiScreenPosition, VerifyResultEnum.All);
            }

        }

        private void OnSetUserName(byte[] content)
        {
            string userId, userName;
            // GetUserName splits the content into user id and name; a failed split is logged and
            // ignored.
            if (!UserInfo.GetUserName(content, out userId, out userName))
            {
                Log.Write(LogType.Error, "ControlService.OnSetUserName ", "分离用户名错误");
                return;
            }

            UserInfo user = null;
            lock (UserInfoList.SyncRoot)
            {
                if (UserInfoList.ContainsKey(userId))
                {
                    user = UserInfoList[userId] as UserInfo;
                }
            }
            // Falls back to SingleUserInfo when the id is not in the projection list.
            if (user == null && SingleUserInfo != null && SingleUserInfo.UserId == userId)
            {
                user = SingleUserInfo;
            }
            if (user != null)
            {
                user.UserName = userName;

                // While the view is not loaded, only the latest user object per id is kept.
                // ViewLoadedChanged replays these once the view reports Loaded.
                if (_viewLoadedState == ViewLoadedStateEnum.Loaded)
                {
                    CoreFactory.GetInstance()
                    .GetMessangerService()
                    .GetMessanger()
                    .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_SET_NAME, user);
                }
                else
                {
                    lock (UserNameNotifyCache.SyncRoot)
                    {
                        if (UserNameNotifyCache.ContainsKey(user.UserId))
                        {
                            UserNameNotifyCache[user.UserId] = user;
                        }
                        else
                        {
                            UserNameNotifyCache.Add(user.UserId, user);
                        }
                    }
                }
            }
        }
            

        /// <summary>
        /// 通知控制服务器关闭单个投影
        /// </summary>
        /// <param name="content"></param>
        /// <param name="socket"></param>
        public void ShutdownProjection(byte[] content, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.ShutdownProjection Start", "关闭单个投影" + SocketMsg.BytesToString(content));

            var userInfo = new UserInfo();
            // The content has the same layout as a prepare request, so it is parsed the same way.
            if (userInfo.InitByPrepareProjection(content) < 0)
            {
                Log.Write(LogType.Error, "ControlService.ShutdownProjection ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            UserInfo tempUserInfo = null;
            lock (UserInfoList.SyncRoot)
            {
                if (UserInfoList.ContainsKey(userInfo.UserId))
                {
                    tempUserInfo = UserInfoList[userInfo.UserId] as UserInfo;
                }
            }

            if (tempUserInfo == null)
            {
                //用户id不存在
                SendNoSuchUserInfo(userInfo.ToStringWithOutStatus(), socket);
                Log.Write(LogType.Error, "ControlService.ShutdownProjection ", "无此用户: " + userInfo.UserId);
                return;
            }

            int result;
            // A null SocketObj means the close arrived before the data connection did. The view is
            // told to clear that slot and the result counts as success.
            if (tempUserInfo.SocketObj == null)
            {
                result = 0;

                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                      .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_CLEAR_ONE, tempUserInfo.UserId);
                
                Log.Write(LogType.Info, "ControlService.ShutdownProjection ", "数据请求尚未到达时,关闭指令已经到达" + SocketMsg.BytesToString(content));
            }
            else
            {
                // For SingleUserInfo, only the view is disconnected and the result is 0.
                if (SingleUserInfo != null && SingleUserInfo.UserId == userInfo.UserId)
                {
                    _projectionService.DataService.DisconnectProjectionView(tempUserInfo.SocketObj);
                    result = 0;
                }
                else
                {
                    // Otherwise the data service's return value decides the reply: 0 sends
                    // ToStringWithOutStatus(true), and anything else sends
                    // ToStringWithOutStatus(false).
                    result = _projectionService.DataService.ShutDownDataSocket(tempUserInfo.SocketObj,
                                                                               tempUserInfo.UserId);
                }
            }

            //发消息到pad
            var msg = new SocketMsg
                {
                    Type = ControlMsgType.ShutdownProjectionInt32,
                    Content = Encoding.Default.GetBytes(result == 0
                                                            ? tempUserInfo.ToStringWithOutStatus(true)
                                                            : tempUserInfo.ToStringWithOutStatus(false))
                };
            // Size is 0 when there is no content, so only type and size are written.
            msg.Size = msg.Content == null ? 0 : msg.Content.Length;

            // The reply goes only to the requesting teacher socket.
            SendMsg(msg, socket);

            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_RESET_ZOOM_STATE);

            bool allClosed;
            lock (UserInfoList.SyncRoot)
            {
                // The user is removed after the reply has been sent. When the list becomes empty,
                // an all-closed notification follows.
                UserInfoList.Remove(userInfo.UserId);
                allClosed = UserInfoList.Count < 1;
            }

            if (allClosed)
            {
                CoreFactory.GetInstance().GetMessangerService()
                .GetMessanger()
                .NotifyColleagues(ProjectionMsg.MSG_PROJECTION_ALL_CLOSED);
            }

            Log.Write(LogType.Info, "ControlService.ShutdownProjection End", "关闭单个投影" + SocketMsg.BytesToString(content));
        }

        private void HideProjection()
        {

        }

        private void ShowProjection()
        {

        }

        private string GetVirtualXmppDestination(SocketMsg msg, VirtualXmppMeta virtualXmppMeta)
        {
            // Requests from the teaching centre carry their target in the meta. Every other
            // request has its user id parsed from the content.
            if (virtualXmppMeta.Source == ControlSourceEnum.TeacherCenter)
            {
                return virtualXmppMeta.Destination;
            }

            return UserInfo.GetUserInfoByByte(msg.Content).UserId;
        }

        private void SyncOtherApplication(Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.SyncOtherApplication Start", "同步给其他应用程序名单");
            var userIdList = string.Empty;
            var i = 0;
            // Joins the values with commas, each one converted through string concatenation.
            // Example: two users give "U1,U2", where U1 and U2 are their string forms. An empty
            // list gives empty content and Size 0. The order follows Hashtable enumeration, not
            // the order of insertion.
            lock (UserInfoList.SyncRoot)
            {
                foreach (DictionaryEntry entry in UserInfoList)
                {
                    if (i != 0)
                    {
                        userIdList += ",";
                    }

                    userIdList += entry.Value;
                    i++;
                }
            }


            var msg = new SocketMsg
                {
                    Type = ControlMsgType.SyncUserListInt32,
                    Content = Encoding.Default.GetBytes(userIdList)
                };
            msg.Size = msg.Content.Length;
            // Sent to every teacher application except the one that caused the change.
            SendMsgButTheSocket(msg, socket);

            Log.Write(LogType.Info, "ControlService.SyncOtherApplication End", "同步投影名单:" + SocketMsg.ToString(msg));
        }

        private void HeartBeat(object sender, ElapsedEventArgs e)
        {
            // A heartbeat frame has a Size of 0 and no content, so only the type and size bytes go
            // out.
            var socketMsg = new SocketMsg {Type = ControlMsgType.HeartBeatInt32, Size = 0 };
            if (AsyncSendMsg(socketMsg) == false)
            {
                Log.Write(LogType.Error, "发送心跳消息 失败", "");
            }

            // Re-arms the one-shot timer after each send, whatever the send returned.
            if (_heartBeatTimer != null)
            {
                _heartBeatTimer.Start();
            }
        }

        private void SendVirtualXmpp(string userId, SocketMsg msg)
        {
            // Does nothing for a null or empty id, or for a student with no registered socket.
            if (String.IsNullOrEmpty(userId))
            { 
                return;
            }

            lock (StudentList.SyncRoot)
            {
                if (StudentList.ContainsKey(userId))
                {
                    var socket = StudentList[userId] as Socket;
                    if (socket != null)
                    {
                        SyncSend(socket, msg);
                    }
                }
            }
        }

        private bool IsTeacherSocket(Socket socket)
        {
            lock (AppList.SyncRoot)
            {
                // Compares by reference against the sockets registered through CheckAppId.
                if (AppList.Cast<DictionaryEntry>()
                    .Select(app => app.Value as Socket)
                    .Any(appSocket => appSocket != null && appSocket == socket))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 发送无此用户回应
        /// </summary>
        public void SendNoSuchUserInfo(string content, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.SendNoSuchUserInfo Start", "发送无此用户回应");

            // Carries the user text the sender asked about, so the teacher application can tell
            // which request failed.
            var msg = new SocketMsg
                {
                    Type = ControlMsgType.NoSuchUserInfoInt32,
                    Content = Encoding.Default.GetBytes(content)
                };
            msg.Size = msg.Content == null ? 0 : msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.SendNoSuchUserInfo End", "发送无此用户回应:" + SocketMsg.ToString(msg));
        }

        /// <summary>
        /// 响应放大投影
        /// </summary>
        private void ResponseProjectionZoomIn(byte[] content, bool isSuccess, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.ResponsePorjectionZoomIn 响应放大投影 Start", SocketMsg.BytesToString(content));

            // Re-parses the request content so the reply echoes the same user, with the success
            // flag encoded by ToStringWithOutStatus.
            var info = UserInfo.GetUserInfoByByte(content);
            if (info == null)
            {
                Log.Write(LogType.Error, "ControlService.ResponsePorjectionZoomIn ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            var msg = new SocketMsg
                {
                    Type = ControlMsgType.ProjectionZoomInInt32,
                    Content = Encoding.Default.GetBytes(info.ToStringWithOutStatus(isSuccess))
                };
            msg.Size = msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.ResponsePorjectionZoomIn 响应放大投影 End", SocketMsg.BytesToString(content));
        }

        /// <summary>
        /// 响应缩小投影
        /// </summary>
        private void ResponseProjectionZoomOut(byte[] content, bool isSuccess, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.ResponsePorjectionZoomOut 响应缩小投影 Start", SocketMsg.BytesToString(content));

            // Same as the zoom-in reply, except the reply has the zoom-out message type.
            var info = UserInfo.GetUserInfoByByte(content);
            if (info == null)
            {
                Log.Write(LogType.Error, "ControlService.ResponsePorjectionZoomOut ", "用户信息格式错误" + SocketMsg.BytesToString(content));
                return;
            }

            var msg = new SocketMsg
                {
                    Type = ControlMsgType.ProjectionZoomOutInt32,
                    Content = Encoding.Default.GetBytes(info.ToStringWithOutStatus(isSuccess))
                };
            msg.Size = msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.ResponsePorjectionZoomOut 响应缩小投影 End", SocketMsg.BytesToString(content));
        }

        /// <summary>
        /// 响应关闭全部投影
        /// </summary>
        private void ResponseShutdownAllProjection(string content, bool isSuccess, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.ResponseShutdownAllPorjection Start", "响应关闭全部投影");

            // On success the content becomes "1". On failure the service's message is sent as it
            // is.
            if (isSuccess)
            {
                content = "1";
            }

            var msg = new SocketMsg
                {
                    Type = ControlMsgType.ShutdownAllProjectionInt32,
                    Content = Encoding.Default.GetBytes(content)
                };
            msg.Size = msg.Content == null ? 0 : msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.ResponseShutdownAllPorjection End", "响应关闭全部投影:" + SocketMsg.ToString(msg));
        }

        /// <summary>
        /// 回应准备投影
        /// </summary>
        private void ResponsePrepareProjection(bool isSuccess, string userInfo, Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.ResponsePreparePorjection Start", "回应准备投影");

            // Example: success for user text "X" gives content "1_X", and a refusal gives "0_X".
            var result = isSuccess ? "1" : "0";
            result = result + "_" + userInfo;

            var msg = new SocketMsg
                {
                    Type = ControlMsgType.PrepareProjectionInt32,
                    Content = Encoding.Default.GetBytes(result)
                };
            msg.Size = msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.ResponsePreparePorjection End", "回应准备投影" + SocketMsg.ToString(msg));
        }

        /// <summary>
        /// 同步发送消息：类型、长度、内容
        /// </summary>
        private void SyncSend(Socket socket, SocketMsg msg)
        {
            // Writes the frame in three separate writes through the base SyncSend overload. Every
            // write is attempted even if an earlier one fails, and the combined result is only
            // logged.
            var typeSent = SyncSend(socket, BitConverter.GetBytes(msg.Type));
            var sizeSent = SyncSend(socket, DataUtils.Int32ToBytesLitterEnd(msg.Size));
            var contentSent = true;
            if (msg.Content != null)
            {
                contentSent = SyncSend(socket, msg.Content);
            }

            if (typeSent && sizeSent && contentSent)
            {
                Log.Write(LogType.Info, "SendMsg 同步发送消息成功   msg: " + SocketMsg.ToString(msg), "");
            }
            else
            {
                Log.Write(LogType.Error, "SendMsg 同步发送消息失败   msg: " + SocketMsg.ToString(msg), "");
            }
        }

        private void SyncUserList(Socket socket)
        {
            Log.Write(LogType.Info, "ControlService.SyncUserList Start", "同步投影名单");
            // Uses the same comma-joined list format as SyncOtherApplication, but sends it only to
            // the requesting socket.
            var userIdList = string.Empty;
            var i = 0;
            lock (UserInfoList.SyncRoot)
            {
                foreach (DictionaryEntry entry in UserInfoList)
                {
                    if (i != 0)
                    {
                        userIdList += ",";
                    }

                    userIdList += entry.Value;
                    i++;
                }
            }

            var msg = new SocketMsg
                {
                    Type = ControlMsgType.SyncUserListInt32,
                    Content = Encoding.Default.GetBytes(userIdList)
                };
            msg.Size = msg.Content.Length;
            SendMsg(msg, socket);

            Log.Write(LogType.Info, "ControlService.SyncUserList End", "同步投影名单:" + SocketMsg.ToString(msg));
        }

        private void SendFinishClassMsg()
        {
            Log.Write(LogType.Info, "ControlService.SendFinishClassMsg Start", "发送下课消息");

            // A zero-size frame sent to every connected session, students included.
            var msg = new SocketMsg { Type = ControlMsgType.FinishClassdInt, Size = 0 };
            SendMsgToAllSocket(msg, true);

            Log.Write(LogType.Info, "ControlService.SendFinishClassMsg End", "发送下课消息");
        }

        public void SendShutdownAllProjectionMsg()
        {
            Log.Write(LogType.Info, "ControlService.SendShutdownAllProjectionMsg Start", "向发送关闭全部投影");

            // A zero-size shutdown-all frame, also sent to students. ShutDownServer sends it after
            // the finish-class frame.
            var msg = new SocketMsg { Type = ControlMsgType.ShutdownAllProjectionInt32, Size = 0 };
            SendMsgToAllSocket(msg, true);

            Log.Write(LogType.Info, "ControlService.SendShutdownAllProjectionMsg End", "向发送关闭全部投影");
        }

        private void SendMsgByVisiual(DataSession session, int controlMsgType)
        {
            // FindUserInfoBySession gives the user's text form; when it finds none, nothing is
            // sent.
            var userInfo = _projectionService.FindUserInfoBySession(session);
            if (userInfo == null)
            {
                return;
            }

            var msg = new SocketMsg
                {
                    Type = controlMsgType,
                    Content = Encoding.Default.GetBytes(userInfo)
                };
            msg.Size = msg.Content.Length;
            // Relayed only to teacher applications, not to students.
            SendMsgToAllSocket(msg, false);
        }
    }
}
