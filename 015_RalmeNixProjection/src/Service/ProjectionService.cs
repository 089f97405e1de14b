/*
 * Coordinates projection for a class. It owns a ControlService and a DataService and starts and
 * stops both servers with the class. It tracks student projections in a shared UserInfoList, plus
 * one optional single projection held in SingleUserInfo, and both live in the add-in's status
 * context. Every access to UserInfoList happens under its SyncRoot. The bulk shutdown and cancel
 * paths copy entries into a local list under the lock before they close sockets or call business
 * services. Ending a single projection and shutting down all projections both check whether the
 * single user also appears in UserInfoList, and in that case only disconnect its view instead of
 * closing its socket.
 */
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Projection.Service;
using AddinService.Interface.TeachCenter;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;
using RalmeNix.Projection.Utils;
using RalmeNix.Projection.View;
using MelroRex.LaunchUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using static MelroRex.LaunchUtils.Log;

namespace RalmeNix.Projection.Service
{
    class ProjectionService : IProjectionService
    {


        private ControlService _controlService;

        /// <summary>
        /// Created on first access with this service as its owner and reused afterwards;
        /// FinishClass shuts its server down but keeps the instance.
        /// </summary>
        public ControlService ControlService
        {
            get
            {
                if (_controlService == null)
                {
                    _controlService = new ControlService(this);
                }
                return _controlService;
            }
        }

        private DataService _dataService;

        /// <summary>
        /// Same lazy creation as ControlService; GetUserInfo in DataSession reaches it through this
        /// property.
        /// </summary>
        public DataService DataService
        {
            get
            {
                if (_dataService == null)
                {
                    _dataService = new DataService(this);
                }
                return _dataService;
            }
        }

        /// <summary>
        /// 学生投影列表
        /// </summary>
        public Hashtable UserInfoList => ContextService.AddInDataCtx.Status.UserInfoList;

        /// <summary>
        /// 无提交投影
        /// </summary>
        public UserInfo SingleUserInfo
        {
            // Backed by the shared status context rather than a field. Null means no single
            // projection is active, which CancelStudentProjection, CancelAllStudentProjection and
            // ShutdownAllProjection all branch on.
            get => ContextService.AddInDataCtx.Status.SingleUserInfo;
            private set => ContextService.AddInDataCtx.Status.SingleUserInfo = value;
        }

        /// <summary>
        /// These defaults are read only in StartClass, so SetPort affects only servers started
        /// after it is called.
        /// </summary>
        private int _projectionPort = 9101;

        private int _videoPort = 9100;


        /// <summary>
        /// Re-entry guards for the two ShutdownAllProjection overloads. A call that finds its flag
        /// already set returns at once, and each flag is cleared in its own method's finally block.
        /// </summary>
        private volatile bool _isShutdowning;
        private volatile bool _isShutdowning2;

        public void SetPort(int port, int videoPort)
        {
            this._projectionPort = port;
            _videoPort = videoPort;
        }

        /// <summary>
        /// 上课启动服务
        /// </summary>
        public void StartClass()
        {
            // In the Learning environment or in StudentControl mode, no server starts and the
            // state is not cleared.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Learning || ContextService.AddInDataCtx.TeachModel == TeachModel.StudentControl)
            {
                return;
            }

            // Cleared before either server starts, so the lists are empty before any connection
            // can add to them.
            ContextService.AddInDataCtx.Status.ClearState();

            ControlService.StartServer(_projectionPort);

            DataService.StartServer(_videoPort);
        }

        /// <summary>
        /// 下课关掉服务
        /// </summary>
        public void FinishClass()
        {
            // Both servers are shut down before the shared state is cleared.
            ControlService.ShutDownServer();

            DataService.ShutDownServer();

            ContextService.AddInDataCtx.Status.ClearState();
        }

        /// <summary>
        /// 开始无提交投影
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        public void StartNoSubmitProjection(string userId, string userName)
        {
            // The single-argument overload first ends any current single projection and reconnects
            // the student's existing data socket if there is one.
            StartNoSubmitProjection(userId);
            // The content is userId, an underscore and userName. For userId "42" and userName
            // "abc", the string "42_abc" is converted and sent.
            var userNameBytes = DataUtils.StringToBytes(userId + "_" + userName);
            // Sent through ChangProjection, which addresses the message to userId as coming from
            // the teacher center.
            ChangProjection(new SocketMsg() { Type = ControlMsgType.UserNameInt32, Content = userNameBytes, Size = userNameBytes.Length },
                userId);

            #region 设置数据库无提交投影标记位

            // The database flag uses DefaultMaxProjection as the screen position, matching the
            // ScreenPosition set on SingleUserInfo.
            BusinessFactory.GetInstance().GeTeachControlMessageService().
                AddSingleStudentProjection(userId, ProjectionPanel.DefaultMaxProjection);
            #endregion

            #region 投影课件

            // Loading the media runs on the UI dispatcher. If the teach center service is not
            // available, the load is skipped without an error.
            DispatcherUtils.Invoke(new Action(() =>
            {
                ResourceMetaType resourceMetaType = new ResourceMetaType
                {
                    TypeHot = HotType.AntiStudentProjection,
                    ShowType = ResourceShowType.DesktopAndPlayer,
                    UageEnvironment = ResourceEnvironment.TeachCenter
                };



                var teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>() ;

                teachCenterService?.LoadMedia(resourceMetaType,
                       null,
                          ResourceJoint.UpDown, ResourceLevel.Single);

            }));
            #endregion
        }

        public void EndNoSubmitProjection()
        {
            // Does nothing when no single projection is active.
            if (SingleUserInfo != null)
            {
                // Captured first because SingleUserInfo is set to null before the DataService
                // calls below.
                var sendSocket = SingleUserInfo.SocketObj;

                var isExist = false;

                lock (UserInfoList.SyncRoot)
                {
                    isExist = UserInfoList.ContainsKey(SingleUserInfo.UserId);
                }

                // If the student is also in UserInfoList, its socket stays open and only its view
                // is disconnected, with no database change. Otherwise the database flag is cleared
                // and the data socket is shut down.
                if (isExist)
                {
                    SingleUserInfo = null;
                    DataService.DisconnectProjectionView(sendSocket);
                }
                else
                {
                    #region 设置数据库无提交投影标记位

                    BusinessFactory.GetInstance().GeTeachControlMessageService()
                                   .CancelSingleStudentProjection(SingleUserInfo.UserId, ProjectionPanel.DefaultMaxProjection);
                    #endregion

                    SingleUserInfo = null;
                    DataService.ShutDownDataSocket(sendSocket, null);
                }
            }

        }

        /// <summary>
        /// 获取所有学生投影数量
        /// </summary>
        /// <returns></returns>
        public int GetProjectionCount()
        {
            lock (UserInfoList.SyncRoot)
            {
                return UserInfoList.Count;
            }
        }

        /// <summary>
        /// 设置单投
        /// </summary>
        /// <param name="userId"></param>
        public void StartNoSubmitProjection(string userId)
        {
            // An existing single projection is ended first, which leaves SingleUserInfo null. A
            // fresh UserInfo is therefore always created below.
            var hasAntiProjection = SingleUserInfo != null;

            if (hasAntiProjection)
            {
                EndNoSubmitProjection();
            }


            if (SingleUserInfo == null)
            {
                SingleUserInfo = new UserInfo();
            }

            SingleUserInfo.UserId = userId;
            // The position is stored as the string form of DefaultMaxProjection.
            SingleUserInfo.ScreenPosition = ProjectionPanel.DefaultMaxProjection.ToString();
            UserInfo userInfo = null;


            //设置底下的投影连接状态为单投
            lock (UserInfoList.SyncRoot)
            {
                if (UserInfoList.ContainsKey(SingleUserInfo.UserId))
                {
                    userInfo = UserInfoList[SingleUserInfo.UserId] as UserInfo;
                }
            }

            // A student who is already connected for projection has ConnectProjectionView called
            // for the max-projection slot with VerifyResultEnum.All. For a student not yet in
            // UserInfoList, only SingleUserInfo is set.
            if (userInfo != null && userInfo.SocketObj != null)
            {
                DataService.ConnectProjectionView(userInfo.SocketObj, ProjectionPanel.DefaultMaxProjection,
                    VerifyResultEnum.All);
            }
   
        }

        /// <summary>
        /// 发送信令
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="userId"></param>
        public void ChangProjection(SocketMsg msg, string userId)
        {
            // The meta marks the message as coming from the teacher center and carries userId as
            // the destination; no socket is passed.
            var meta = new VirtualXmppMeta(ControlSourceEnum.TeacherCenter)
            {
                Destination = userId
            };

            ControlService.OnControlMessage(msg, null, meta);
        }

        /// <summary>
        /// 关闭全部学生端投影
        /// </summary>
        /// <param name="content"></param>
        /// <param name="isSocketClose"></param>
        /// <returns></returns>
        public bool ShutdownAllProjection(out string content, bool isSocketClose = true)
        {
            var isSuccess = true;

            // A call made while another is running returns false with empty content, without
            // waiting.
            if (_isShutdowning)
            {
                content = "";
                return false;
            }
            try
            {
                _isShutdowning = true;
                Log.Write(LogType.Debug, "ProjectionService.ShutdownAllProjection Start", "关闭全部投影");

                if (isSocketClose)
                {
                    // Colleagues are notified before any socket is closed, and only when
                    // isSocketClose is true.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.ProjectionMsg.MSG_PROJECTION_ALL_CLOSED);
                }

                List<UserInfo> listProject = new List<UserInfo>();

                #region 组织shutdown json结构

                // Entries are copied under the lock, and the sockets are closed after it is
                // released. An empty list returns false with empty content, and the finally block
                // still clears the flag.
                lock (UserInfoList.SyncRoot)
                {
                    if (UserInfoList == null || UserInfoList.Count <= 0)
                    {
                        content = "";
                        return false;
                    }

                    // Content starts with "0@" and receives each successfully closed user's
                    // ToStringWithOutStatus text, separated by commas. Two successes A and B give
                    // "0@A,B". A failed close adds nothing to the content but makes the result
                    // false.
                    content = "0@";
                    foreach (DictionaryEntry item in UserInfoList)
                    {
                        var userInfo = item.Value as UserInfo;
                        if (userInfo != null)
                            listProject.Add(userInfo);
                    }
                }
                #endregion

                #region 关闭列表里所有学生投影端连接

                var projectionCount = 0;
                if (listProject.Count > 0)
                {
                    foreach (var userInfo in listProject)
                    {
                        int ret;

                        // The single-projection user keeps its socket: only its view is
                        // disconnected, and that counts as a success.
                        if (SingleUserInfo != null && SingleUserInfo.UserId == userInfo.UserId)
                        {
                            DataService.DisconnectProjectionView(userInfo.SocketObj);
                            ret = 0;
                        }
                        else
                        {
                            ret = DataService.ShutDownDataSocket(userInfo.SocketObj, userInfo.UserId);
                        }

                        if (ret >= 0)
                        {
                            if (projectionCount > 0)
                            {
                                content += ",";
                            }

                            content += userInfo.ToStringWithOutStatus();
                            projectionCount++;
                        }
                        else
                        {
                            isSuccess = false;
                        }
                    }
                }
                #endregion

                #region 清除所有会话

                var sendSocket = SingleUserInfo == null ? null : SingleUserInfo.SocketObj;
                DataService.RemoveAllSession(sendSocket);
                #endregion

                Log.Write(LogType.Debug, "ProjectionService.ShutdownAllProjection End", "关闭全部投影");

                return isSuccess;
            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "ProjectionService.ShutdownAllProjection", ex.StackTrace);
            }
            finally
            {
                _isShutdowning = false;
            }
            // Reached only after an exception, since every path through the try returns. Content
            // is then null rather than empty, and isSuccess holds whatever it had reached.
            content = null;
            return isSuccess;
        }

        /// <summary> 
        /// 第一时间告诉学生手机显示学生屏幕
        /// </summary>
        /// <param name="teacherId"></param>
        public void SendToPadShowStudentDesk(string teacherId)
        {
            Log.Write(LogType.Debug, "ProjectionService.SendToPadShowStudentDesk Start", "回馈给pad显示座位屏");

            UserInfo teacherInfo = null;

            lock (UserInfoList.SyncRoot)
            {
                if (UserInfoList.ContainsKey(teacherId))
                {
                    teacherInfo = UserInfoList[teacherId] as UserInfo;
                }
            }

            // Nothing is sent unless teacherId has an entry in UserInfoList.
            if (teacherInfo == null)
            {
                return;
            }

            // A header-only message with Size 0 goes out through SendMsgToAllSocket. The teacher
            // entry found above serves only as a presence check.
            var tellBackMsg = new SocketMsg { Type = ControlMsgType.ShowProjectionInt, Size = 0 };

            ControlService.SendMsgToAllSocket(tellBackMsg, false);

            Log.Write(LogType.Debug, "ProjectionService.SendToPadShowStudentDesk End",
                "回馈给pad显示座位屏" + SocketMsg.ToString(tellBackMsg));

        }


        /// <summary>
        /// 取消指定学生投影
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="position"></param>
        public void CancelStudentProjection(string userId, int position)
        {
            //教师单投不可关闭
            if (SingleUserInfo == null || (SingleUserInfo != null && SingleUserInfo.UserId != userId))
            {
                // The condition reduces to this: SingleUserInfo is null or belongs to another
                // user. The single projection itself is never cancelled here.
                BusinessFactory.GetInstance().GeTeachControlMessageService().CancelSingleStudentProjection(userId, (uint)position);
            }
        }


        /// <summary>
        /// 关闭所有学生投影
        /// </summary>
        public void CancelAllStudentProjection()
        {
            // Without a single projection, one business call cancels everything. With one, every
            // other student is cancelled individually, so the single projection stays.
            if (SingleUserInfo == null)
            {
                BusinessFactory.GetInstance().GeTeachControlMessageService().CancelAllStudentProjection();
            }
            else
            {
                //学生投教师个人机的情况
                List<UserInfo> listUser = new List<UserInfo>();

                lock (UserInfoList.SyncRoot)
                {
                    foreach (DictionaryEntry item in UserInfoList)
                    {
                        var userInfo = item.Value as UserInfo;

                        if (userInfo != null && userInfo.UserId != SingleUserInfo.UserId)
                        {
                            listUser.Add(userInfo);
                        }
                    }
                }

                #region   异步调用，防止阻塞tcp socket 接收
                if (listUser.Count > 0)
                {
                    // The list is a snapshot taken under the lock, so the background loop never
                    // touches UserInfoList.
                    AsyncInvokeUtils.Invoke(() =>
                    {
                        foreach (var item in listUser)
                        {
                            BusinessFactory.GetInstance().GeTeachControlMessageService().
                                CancelSingleStudentProjection(item.UserId, item.ScreenPosition);
                        }
                    });
                }
                #endregion
            }
        }

        /// <summary>
        /// 关闭所有学生投影
        /// </summary>
        /// <param name="isSocketClose"></param>
        public void ShutdownAllProjection(bool isSocketClose = true)
        {
            // Guards only this overload; the inner ShutdownAllProjection has its own flag and may
            // return early on its own.
            if (_isShutdowning2)
            {
                return;
            }

            try
            {
                _isShutdowning2 = true;

                string content;
                ShutdownAllProjection(out content, isSocketClose);

                // Counted after the inner shutdown, so the shutdown-all control message goes out
                // only if entries still remain and no single projection is active.
                if (GetProjectionCount() > 0 && SingleUserInfo == null)
                {
                    ControlService.SendShutdownAllProjectionMsg();
                }

                // _isShutdowning is cleared in the inner call's finally block, so this check is
                // false only while another thread is inside that call.
                if (!_isShutdowning)
                {
                    ControlService.ResetUserList();
                }

                // The status-changed message is sent on every pass that reaches this point, even
                // when the inner shutdown returned early.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    AddinService.Message.ProjectionMsg.MSG_PROJECTION_STATUS_CHANGED);

            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "ProjectionService.ShutdownAllProjection", ex.Message);
            }
            finally
            {
                _isShutdowning2 = false;
            }
        }

        /// <summary>
        /// 通过会话获取id
        /// </summary>
        /// <param name="session"></param>
        public string FindUserInfoBySession(DataSession session)
        {
            // Maps the session to a socket through DataService, then the socket to a user id
            // through ControlService. The result for an unknown session depends on those two
            // lookups.
            var socket = DataService.FindSocketBySession(session);

            var userId = ControlService.FindUserInfoBySocket(socket);

            return userId;
        }


    }
}
