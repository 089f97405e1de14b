/*
 * Runs the projection data server on top of SocketServer, keeping a table that maps each client
 * Socket to its DataSession. The first bytes from a socket create its session, and every received
 * chunk is passed to that session to read. A client's identity message goes through
 * VerifyUserInfo, which checks the user against the list kept in the shared context's Status. It
 * then either takes over the user's older socket and screen slot or asks for a new slot, and posts
 * a data-init message so a view can show that session. The shutdown paths send a fixed close
 * message, close the socket, dispose the session and drop its table entry.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using AddinService.Interface.Context;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;
using RalmeNix.Projection.View;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;
using UserInfo = RalmeNix.Projection.Model.UserInfo;

namespace RalmeNix.Projection.Service
{
    internal class DataService : SocketServer
    {

        /// <summary>
        /// Keyed by Socket, valued by DataSession; adds and removes are done under SyncRoot, and
        /// entries appear on the first data from a socket.
        /// </summary>
        private readonly Hashtable _sessions;
        private readonly ProjectionService _projectionService;

        public Hashtable Sessions
        {
            get { return this._sessions; }
        }
        /// <summary>
        /// Read through ContextService, so each access re-syncs the shared context; the table
        /// itself lives in Status and is not replaced by that sync.
        /// </summary>
        public Hashtable UserInfoList
        {
            get { return ContextService.AddInDataCtx.Status.UserInfoList; }
        }

        public UserInfo SingleUserInfo
        {
            get { return ContextService.AddInDataCtx.Status.SingleUserInfo; }
        }

        #region 重载方法
        public DataService(ProjectionService service)
            : base("DataService")
        {
            _projectionService = service;
            _sessions = new Hashtable();
        }

        /// <summary>
        /// Stops the listener first, then drops every session entry without disposing the sessions
        /// or sending them a close message.
        /// </summary>
        public override void ShutDownServer()
        {
            base.ShutDownServer();

            lock (_sessions.SyncRoot)
            {
                _sessions.Clear();
            }
        }

        /// <summary>
        /// Returns the screen index of the session that was on this socket, or -1 when the socket
        /// is null or has no entry; VerifyUserInfo uses -1 to choose between adding and updating.
        /// </summary>
        private int RemoveSession(Socket socket)
        {
            if (socket != null)
            {
                Log.Write(Log.LogType.Info, "DataService.RemoveSession", "Start ", string.Empty);

                //判断视图缓存里面是否存在这个key
                if (_sessions.ContainsKey(socket))
                {
                    Log.Write(Log.LogType.Info, "DataService.RemoveSession", "End ", string.Empty);
                    // 不会点击关闭，但是学生完全退出了，需要关闭其之前登录过的投影服务端的数据socket 只关闭socket
                    return OnlyShutDownDataSocket(socket);
                }
            }
            Log.Write(Log.LogType.Info, "DataService.RemoveSession", "待移除的投影为空 ", string.Empty);
            return -1;
        }

        /// <summary>
        /// 只关闭数据socket
        /// </summary>
        /// <param name="socket"></param>
        /// <returns></returns>
        private int OnlyShutDownDataSocket(Socket socket)
        {
            Log.Write(Log.LogType.Info, "DataService.OnlyShutDownDataSocket", "start ", string.Empty);
            // The type is a fixed code sent with zero size and no content just before closing;
            // ShutDownDataSocket sends the same one.
            SocketMsg msg = new SocketMsg();
            msg.Type = 117440773;
            msg.Size = 0;
            SendMsg(socket, msg);
            try
            {
                // The base CloseSocket shuts down and closes the socket and drops it from the
                // client list; the session entry is handled below.
                CloseSocket(socket);
            }
            catch (Exception ex)
            {
                IntPtr socketId = (socket == null) ? IntPtr.Zero : socket.Handle;
                Log.Write(Log.LogType.todo, "DataService.OnlyShutDownDataSocket Err socketId = " + socketId.ToString(), ex.ToString(), string.Empty);
            }

            //防止socket 为null

            if (_sessions == null || socket == null)
            {
                return -1;
            }

            //防止socket 未存在任何会话
            if (_sessions.ContainsKey(socket))
            {
                DataSession session = _sessions[socket] as DataSession;
                if (session != null)
                {
                    // Read before Dispose so the caller can give this screen slot to the replacing
                    // socket.
                    int screenPosition = session.Index;
                    session.Dispose();
                    Log.Write(Log.LogType.Info, "Remove _sessions.count = " + _sessions.Count, "", string.Empty);
                    lock (_sessions.SyncRoot)
                    {
                        _sessions.Remove(socket);
                    }
                    //投影不关闭只删除该socket
                    Log.Write(Log.LogType.Info, "DataService.OnlyShutDownDataSocket", "end ", string.Empty);
                    return screenPosition;
                }
                else
                {
                    return -1;
                }

            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Unlike OnlyShutDownDataSocket, this informs the views: CLEAR_ONE with the user id when
        /// the socket is null, SHUTDOWN_ONE with the session when one is found. Returns 0 when an
        /// entry was removed and -1 otherwise; an entry whose value is not a DataSession is still
        /// removed.
        /// </summary>
        public int ShutDownDataSocket(Socket socket, string userId = null)
        {
            
            Log.Write(Log.LogType.Info, "DataService.ShutDownDataSocket", "start ", string.Empty);

            SocketMsg msg = new SocketMsg();
            msg.Type = 117440773;
            msg.Size = 0;
            SendMsg(socket, msg);
            try
            {
                CloseSocket(socket);
            }
            catch (Exception ex)
            {
                IntPtr socketId = (socket == null) ? IntPtr.Zero : socket.Handle;
                Log.Write(Log.LogType.todo, "DataService.ShutDownDataSocket Err socketId = " + socketId.ToString(), ex.ToString(), string.Empty);
            }


            //防止socket 为null

            if (_sessions == null || socket == null)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_CLEAR_ONE, userId);

                Log.Write(Log.LogType.todo, "DataService.ShutDownDataSocket Err  socket为空null 或者_sessions 为null", "", string.Empty);
                return -1;
            }




            //防止socket 未存在任何会话
            if (_sessions.ContainsKey(socket))
            {
                DataSession session = _sessions[socket] as DataSession;
                if (session != null)
                {
                    // The notice goes out before Dispose, so a listener that handles it
                    // synchronously still gets the live session.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_SHUTDOWN_ONE, session);
                    session.Dispose();
                }

                lock (_sessions.SyncRoot)
                {
                    _sessions.Remove(socket);
                }
                Log.Write(Log.LogType.Info, "Remove _sessions.count = " + _sessions.Count, "", string.Empty);
                Log.Write(Log.LogType.Info, "DataService.ShutDownDataSocket", "end ", string.Empty);
                return 0;
            }
            else
            {
                Log.Write(Log.LogType.todo, "DataService.ShutDownDataSocket _sessions not Contains this socket", "end ", string.Empty);
                return -1;
            }
            
        }

        /// <summary>
        /// A socket's first chunk creates its session and starts its reader, and every chunk, the
        /// first included, then goes to ReceiveImageData. Chunks are raw TCP pieces of up to 1024
        /// bytes, so finding message boundaries is left to the session.
        /// </summary>
        public override void OnReciveData(Socket socket, byte[] imageData)
        {
            if (!_sessions.ContainsKey(socket))
            {
                DataSession session = new DataSession();
                lock (_sessions.SyncRoot)
                {
                    _sessions.Add(socket, session);
                }
                Log.Write(Log.LogType.Info, "add _sessions.count = " + _sessions.Count, "", string.Empty);

                session.StartReadMsg();
            }

            DataSession curSession = _sessions[socket] as DataSession;
            if (curSession != null)
                curSession.ReceiveImageData(socket, imageData);

        }

        /// <summary>
        /// Linear scan under the lock; returns the first socket whose value equals the given
        /// session, or null.
        /// </summary>
        public Socket FindSocketBySession(DataSession session)
        {
            DictionaryEntry entry;

            lock (_sessions.SyncRoot)
            {
                foreach (var sessionItem in _sessions)
                {
                    entry = (DictionaryEntry)sessionItem;
                    if (entry.Value is DataSession)
                    {
                        if (Equals(session, entry.Value as DataSession))
                        {
                            return entry.Key as Socket;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same result as the table indexer but done under the lock; returns null when the socket
        /// has no entry.
        /// </summary>
        public DataSession FindSessionBySocket(Socket socket)
        {
            DictionaryEntry entry;
            lock (_sessions.SyncRoot)
            {
                foreach (var sessionItem in _sessions)
                {
                    entry = (DictionaryEntry)sessionItem;
                    if (entry.Key is Socket)
                    {
                        if (Equals((Socket)entry.Key, socket))
                        {
                            return entry.Value as DataSession;
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Posts DATA_INIT with the given position only when the socket already has a session and
        /// the result carries the Projection bit; no user name is set.
        /// </summary>
        public void ConnectProjectionView(Socket socket, uint position, VerifyResultEnum verifyResultEnum)
        {
            DataSession session = VerifySession(socket);
            if (session == null)
                return;

            if (BitUtils.IsContainMask((int)verifyResultEnum, (int)VerifyResultEnum.Projection))
            {
                DataInitModel param = new DataInitModel
                {
                    Position = position,
                    Session = session
                };
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_DATA_INIT, param);
            }


        }



        public void DisconnectProjectionView(Socket socket)
        {
            DataSession session = VerifySession(socket);

            if (session == null)
                return;

            // Cleared before the disconnect notice so the session no longer holds a render
            // callback once the view is told.
            session.Rendercallback = null;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_DISCONNECT, session);

        }

        //聊天室重新登录后回调 关闭所有投影
        public void RemoveAllSession(Socket socket)
        {
            // Disposes every session except the one on the given socket, then rebuilds the table
            // with only that entry; a null socket disposes all sessions and empties the table. The
            // other sockets are not closed here, only their entries dropped.
            lock (_sessions.SyncRoot)
            {
                foreach (var sessionItem in _sessions)
                {
                    DictionaryEntry entry = (DictionaryEntry)sessionItem;
                    if (entry.Value != null)
                    {
                        DataSession session = entry.Value as DataSession;
                        Socket s = entry.Key as Socket;

                        if (session != null && s != socket)
                        {
                            session.Dispose();
                        }

                    }
                }
                if (socket == null)
                {
                    _sessions.Clear();
                }
                else
                {
                    // If the given socket has no entry, the indexer yields null and nothing is
                    // kept.
                    DataSession kept = _sessions[socket] as DataSession;
                    _sessions.Clear();
                    if (kept != null)
                    {
                        _sessions.Add(socket, kept);
                    }
                }

            }

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_REMOVE_ALL_SESSION);
        }

        //验证UserName, 获取screenPosition. 如果oldSocket为null则返回负值，需要做移动新的socket操作
        public int VerifyUserInfo(Socket newSocket, out Socket oldSocket, SocketMsg msg)
        {
            string userName;
            int screenPosition;
            // Trace: a listed user on slot 3 reconnects while old socket A is open; the check
            // returns A, RemoveSession closes A and returns 3, and UpdateSession re-inits the new
            // socket at slot 3. A first connection yields oldSocket null, so RemoveSession returns
            // -1 and AddSession uses the parsed position. A rejected message also reaches
            // AddSession, with -1, which its range check drops.
            VerifyResultEnum verifyResultEnum = VerifyUserInfo(newSocket, out oldSocket, msg, out userName, out screenPosition);

            int removeSessionRe = RemoveSession(oldSocket);
            //不存在则新创建连接
            if (removeSessionRe == -1)
            {
                AddSession(newSocket, screenPosition, userName, verifyResultEnum);
            }
            //更新原有连接
            else
            {
                UpdateSession(newSocket, removeSessionRe, verifyResultEnum);
            }
            // Returns the position from the check, not the index of a replaced session; -1 means
            // the message was rejected.
            return screenPosition;
        }

        /// <summary>
        /// Writes the type, then the size, each as BitConverter bytes in the machine's byte order,
        /// then the content if any. A null or disconnected socket gets nothing, and a failed write
        /// is reported while the later writes are still tried.
        /// </summary>
        private void SendMsg(Socket socket, SocketMsg msg)
        {
            if (socket == null || !socket.Connected)
            {
                return;
            }
            byte[] msgType = BitConverter.GetBytes(msg.Type);

            SyncSend(socket, msgType);

            byte[] msgSize = BitConverter.GetBytes(msg.Size);

            SyncSend(socket, msgSize);
            if (msg.Content != null)
                SyncSend(socket, msg.Content);
        }

        /// <summary>
        /// Null for a null socket or one with no entry, so callers can return early on an unknown
        /// socket.
        /// </summary>
        private DataSession VerifySession(Socket socket)
        {
            if (socket == null)
                return null;

            if (!_sessions.ContainsKey(socket))
                return null;

            return _sessions[socket] as DataSession;
        }



        private void AddSession(Socket socket, int screenPosition, string userName, VerifyResultEnum verifyResultEnum)
        {
            // The body runs later on the UI dispatcher, so the session is looked up there and may
            // already be gone.
            DispatcherUtils.BeginInvoke(new Action(() =>
            {
                //位置做一下限制
                if (screenPosition < 0 || screenPosition > ProjectionPanel.DefaultMaxProjection)
                {
                    // Valid slots run from 0 to DefaultMaxProjection inclusive; a rejected check
                    // arrives with -1 and ends here with a log line.
                    Log.Write(Log.LogType.todo, "DataService.AddSession", "投影索引值非法 " + screenPosition.ToString(CultureInfo.InvariantCulture), string.Empty);
                    return;
                }
                DataSession session = VerifySession(socket);
                if (session == null)
                    return;

                // NosubmitProjection marks the single user, who is placed at DefaultMaxProjection
                // whatever position was passed in.
                bool singleVerifyResult = BitUtils.IsContainMask((int)verifyResultEnum, (int)VerifyResultEnum.NosubmitProjection);


                DataInitModel param = new DataInitModel
                {
                    Position = (uint)(singleVerifyResult ? (int)ProjectionPanel.DefaultMaxProjection : screenPosition),
                    Session = session,
                    UserName = userName
                };

                // Only results carrying the Projection or NosubmitProjection bit reach the views;
                // any other result is dropped without a log line.
                if (BitUtils.IsContainMask((int)verifyResultEnum, (int)VerifyResultEnum.Projection) || singleVerifyResult)
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_DATA_INIT, param);
            }));


        }

        /// <summary>
        /// ShutDownDataSocket(oldSocket);中精简了一个remove的方法
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="position"></param>
        /// <param name="verifyResultEnum"></param>
        private void UpdateSession(Socket socket, int position, VerifyResultEnum verifyResultEnum)
        {
            // No range check here, because the position is the index of the session just replaced
            // rather than a value from the message. The session is looked up now, while only the
            // notification is queued to the dispatcher.
            DataSession session = VerifySession(socket);
            if (session == null)
                return;

            bool singleVerifyResult = BitUtils.IsContainMask((int)verifyResultEnum, (int)VerifyResultEnum.NosubmitProjection);

            DataInitModel param = new DataInitModel
            {
                Position = (uint)(singleVerifyResult ? (int)ProjectionPanel.DefaultMaxProjection : position),
                Session = session
            };
            if (BitUtils.IsContainMask((int)verifyResultEnum, (int)VerifyResultEnum.Projection) || singleVerifyResult)
                DispatcherUtils.BeginInvoke(new Action(() =>
                {

                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ProjectionMsg.MSG_PROJECTION_DATA_INIT, param);
                }));

        }


        private VerifyResultEnum VerifyUserInfo(Socket newSocket, out Socket oldSocket, SocketMsg msg, out string userName, out int screenPosition)
        {
            Log.Write(Log.LogType.Info, "DataService.VerifyUserInfo Start", "验证用户信息" + SocketMsg.ToString(msg), string.Empty);
            UserInfo curUserInfo = new UserInfo();
            // A message whose content fails to parse is rejected before any lookup, and the socket
            // is not closed.
            if (curUserInfo.InitByPrepareProjection(msg.Content) < 0)
            {
                oldSocket = null;
                Log.Write(Log.LogType.todo, "DataService.VerifyUserInfo ", "用户信息格式错误" + SocketMsg.ToString(msg), string.Empty);
                userName = "";
                screenPosition = -1;
                return VerifyResultEnum.Illegal;
            }

            UserInfo saveUserInfo = null;

            // A hit means the user is in the shared user list and is expected on a regular screen
            // slot.
            lock (UserInfoList.SyncRoot)
            {
                if (UserInfoList.ContainsKey(curUserInfo.UserId))
                {
                    saveUserInfo = UserInfoList[curUserInfo.UserId] as UserInfo;
                }
            }

            if (saveUserInfo == null)
            {
                // A user missing from the list is still accepted when it matches the single-user
                // entry: it takes over that entry's socket and gets slot DefaultMaxProjection.
                if (SingleUserInfo != null && SingleUserInfo.UserId == curUserInfo.UserId)
                {
                    oldSocket = SingleUserInfo.SocketObj;
                    SingleUserInfo.SocketObj = newSocket;
                    userName = SingleUserInfo.UserName;
                    screenPosition = (int)ProjectionPanel.DefaultMaxProjection;
                    return VerifyResultEnum.NosubmitProjection;
                }
                else
                {
                    //如果没有，说明老师没有添加，不允许连接，关闭socket
                    ShutDownDataSocket(newSocket);
                    oldSocket = null;
                    Log.Write(Log.LogType.todo, "DataService.VerifyUserInfo ", "验证用户信息失败" + SocketMsg.ToString(msg), string.Empty);
                    userName = "";
                    screenPosition = -1;
                    return VerifyResultEnum.Illegal;
                }

            }



            oldSocket = null;


            userName = saveUserInfo.UserName;

            Log.Write(Log.LogType.Info, "DataService.VerifyUserInfo End", "验证用户信息" + SocketMsg.ToString(msg), string.Empty);


            // A listed user must send a position; an empty one is rejected without closing the
            // socket.
            if (string.IsNullOrEmpty(curUserInfo.ScreenPosition))
            {
                Log.Write(Log.LogType.todo, "DataService.VerifyUserInfo ", "用户信息格式错误,未携带位置信息" + SocketMsg.ToString(msg), string.Empty);
                userName = "";
                screenPosition = -1;
                return VerifyResultEnum.Illegal;
            }

            // A non-numeric position leaves screenPosition at 0, since TryParse sets its out value
            // to 0 on failure.
            int.TryParse(curUserInfo.ScreenPosition, out screenPosition);


            // A listed user who is also the single user gets the new socket in both entries and
            // the All result; oldSocket is read from the single-user entry after the listed entry
            // has been updated.
            if (SingleUserInfo != null && SingleUserInfo.UserId == curUserInfo.UserId)
            {
                saveUserInfo.SocketObj = newSocket;
                oldSocket = SingleUserInfo.SocketObj;
                SingleUserInfo.SocketObj = newSocket;
                userName = SingleUserInfo.UserName;
                return VerifyResultEnum.All;
            }
            else
            {
                // Positions are compared as strings, so "01" and "1" count as different and the
                // connection is closed.
                if (saveUserInfo != null && curUserInfo.ScreenPosition != saveUserInfo.ScreenPosition)
                {
                    //如果位置信息不一样，说明恶意截获攻击，则不是合法信息，关闭套接字
                    ShutDownDataSocket(newSocket);
                    Log.Write(Log.LogType.todo, "DataService.VerifyUserInfo ", "用户携带的位置信息和控制消息发送的不一致," + SocketMsg.ToString(msg), string.Empty);
                    userName = "";
                    screenPosition = -1;
                    return VerifyResultEnum.Illegal;
                }
            }

            // Normal case: return the user's previous socket so the caller can close it and reuse
            // its slot, then record the new socket.
            oldSocket = saveUserInfo.SocketObj;
            saveUserInfo.SocketObj = newSocket;
            return VerifyResultEnum.Projection;
        }
    }
}
