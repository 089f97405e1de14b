/*
 * Receives control messages from the XMPP server and turns them into teacher-center actions such
 * as finishing a class, forced logout, pushed resources, photo projection, the clock window, lock
 * screen and page turns. StartRun clears the duplicate-id table and, only for authorization or
 * authentication portal logins, attaches three XMPPService events: incoming messages, connection
 * state and stream errors. OnReceiveMessage sends a receipt, drops repeated ids, parses the JSON
 * into ReceiveMessageInfo and switches on its message type. Each case either posts a messenger
 * notification or calls a helper that builds a resource and loads or pushes it, usually on the UI
 * dispatcher.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;

using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.Xmpp;
using AddinService.Model.BusinessModel;
using AddinService.Message;

using RalmeNix.LaunchMVVM.ViewModel;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.Xmpp;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CustomControls;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Utils;

using agsXMPP;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.TeacherCenter.Language;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.GlobalLanguage;
using System;
using System.Threading;

namespace RalmeNix.TeacherCenter.Service
{
    /// <summary>
    /// Xmpp服务
    /// </summary>
    public static class XmppService
    {
        #region MessageTable

        /// <summary>
        /// Holds the ids of messages already handled, keyed and valued by the id, so a message sent
        /// again with the same id is ignored; StartRun clears it.
        /// </summary>
        private static Hashtable _messageTable;
        /// <summary>
        /// Creates the table on first access, so callers never see null; writers lock on its
        /// SyncRoot.
        /// </summary>
        private static Hashtable MessageTable
        {
            get
            {
                if (_messageTable == null)
                {
                    _messageTable = new Hashtable();
                }
                return _messageTable;
            }
        }

        #endregion MessageTable

        #region XMPP连接服务
        /// <summary>
        /// 开始xmpp服务
        /// </summary>
        public static void StartRun()
        {
            //1.清空
            lock (MessageTable.SyncRoot)
            {
                // The table is emptied before the portal-type check, so ids seen in an earlier run
                // are forgotten even when no listeners get attached.
                MessageTable.Clear();
            }

            //2.xmpp服务
            //注:授权登录或认证登录才启用xmpp服务
            string portalType = ServerUriService.protalLoginType;
            // Any portal login type other than authorization or authentication login returns here,
            // and no XMPP events are wired for that session.
            if (!(portalType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthorizationLogin)) ||
                portalType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthenticationLogin)))) return;
            //监听xmpp消息接收
            XMPPService.Instance.OnReceiveMessage -= OnReceiveMessage;
            // Removing each handler before adding it keeps one subscription per event when
            // StartRun runs more than once, so a message is not handled twice.
            XMPPService.Instance.OnReceiveMessage += OnReceiveMessage;
            //监听xmpp连接状态改变
            XMPPService.Instance.OnXmppConnectionStateChanged -= xmppConnect_OnXmppConnectionStateChanged;
            // Connection changes update the login flag, the tray icon and the heartbeat state.
            XMPPService.Instance.OnXmppConnectionStateChanged += xmppConnect_OnXmppConnectionStateChanged;
            //监听xmpp流错误
            XMPPService.Instance.OnStreamError -= Instance_OnStreamError;
            // Stream errors are watched for a conflict element, which ends the class.
            XMPPService.Instance.OnStreamError += Instance_OnStreamError;
        }

        /// <summary>
        /// Xmpp恢复后自动上线
        /// </summary>
        public static void XmppOnline()
        {
            // Outside the Normal teach model the client does not try to come back online at all.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Normal) return;
            // Filled by XmppOnline with a text to show the user; a failed attempt with an empty
            // text shows no prompt.
            string msg;
            // Only a failure that also returns a message leads to the prompt; a successful attempt
            // ends the method.
            if (!XMPPService.Instance.XmppOnline(out msg) && !string.IsNullOrEmpty(msg))
            {
                // The main window must be read on the UI thread, so it is fetched through the
                // dispatcher and used as the owner of the box below.
                Window window = null;
                DispatcherUtils.Invoke(() =>
                {
                    window = Application.Current.MainWindow;
                });
                // The calling thread waits 8000 ms, i.e. eight seconds, before the question box
                // appears.
                Thread.Sleep(8000);
                // The user answers Yes or No; Yes leaves the class running, No finishes it.
                MsgResult result = MsgBoxService.ShowMsg(msg, MsgButton.YesNo, window, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")) ;
                // Answering No finishes the class through the teacher center factory, on the UI
                // thread, and only when that factory exists.
                if (result == MsgResult.No)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        ITeacherCenterServiceFactory serviceFactory = CoreService.TeacherCenterFactory;
                        if (serviceFactory != null)
                        {
                            serviceFactory.StartFinishClassService.FinishClass();
                        }
                    });
                }
            }
        }
        /// <summary>
        /// xmpp连接状态照改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="state"></param>
        private static void xmppConnect_OnXmppConnectionStateChanged(object sender, XmppConnectionState state)
        {
            //连接成功后用于处理推送过来的消息(XMPP连接成功后，处理推送过得消息)
            if (state == XmppConnectionState.Authenticated)  //通过连接事件来判断
            {
                // Authenticated is the state that marks a working login; the flag is set before
                // the tray icon is updated.
                XMPPService.Instance.IsLogin = true;
                // A failure while updating the tray icon is logged at Info level and does not stop
                // the state log below.
                try
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // Stops the tray icon flashing, then switches it to the online look.
                        BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().StopFlash();
                        BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().ShowXmppOnline();
                    });
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Info, ex);
                }
            }
            // On Disconnected the login flag is cleared and the heartbeat is put offline; states
            // other than Authenticated and Disconnected only reach the log line.
            if (state == XmppConnectionState.Disconnected) //通过连接断开来判断
            {
                XMPPService.Instance.IsLogin = false;
                XmppHeartBeat.SetOffline();
            }
            // Every state change is logged, including the two handled above.
            Log.Write(Log.LogType.Info, "xmpp状态:" + state);
        }

        /// <summary>
        /// Reacts only to a stream error whose first child is a conflict element; any other stream
        /// error is ignored.
        /// </summary>
        private static void Instance_OnStreamError(object sender, agsXMPP.Xml.Dom.Element e)
        {
            // HasChildElements is checked first so FirstChild is only read when the error has
            // children.
            if (e.HasChildElements && e.FirstChild.TagName == "conflict")
            {
                DispatcherUtils.Invoke(() =>
                {
                    // Marks the client as kicked before the class is closed and the notice shown.
                    XMPPService.Instance.isKit = true;

                    ITeacherCenterServiceFactory serviceFactory = CoreService.TeacherCenterFactory;
                    if (serviceFactory != null)
                    {
                        // The class is finished both through the teacher center service, when its
                        // factory exists, and through the server config service.
                        serviceFactory.StartFinishClassService.FinishClass();
                    }

                    BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().FinishClass();

                    // The forced-logout notice comes last, after both finish calls have run.
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.TeacherCenter_ForceLoginOutMessage, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                });
            }
        }
        /// <summary>
        /// 判断消息id是否为null
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        private static bool IsMessageIsNull(string msgId)
        {
            // Null, empty and whitespace-only ids all count as missing, e.g. "  " trims to length
            // 0 and returns true.
            return (msgId == null || msgId.Trim().Length < 1) ? true : false;
        }
        /// <summary>
        /// 接受xmppserver消息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        private static void OnReceiveMessage(string id, string msg)
        {
            //上课时长统计在上课状态下接收xmpp
            if (SystemProcessControl.IsInStartTeachingProcess) return;
            //消息回执
            BusinessFactory.GetInstance().GeTeachControlMessageService().ReceiptMessage(id);
            //判断处理结果
            if (msg == null) return;
            // While the start-teaching process runs, messages are dropped before any receipt is
            // sent; after that every message is receipted, even one whose body is null.
            Log.Write(Log.LogType.Info, msg);
            //判断是否为重复消息
            if (!IsMessageIsNull(id))
            {
                // Messages with a missing id skip this check and are always handled; a known id
                // returns before the JSON is parsed.
                if (MessageTable.ContainsKey(id)) return;
                lock (MessageTable.SyncRoot)
                {
                    // The id is stored as both key and value, and only its presence matters.
                    MessageTable.Add(id, id);
                }
            }
            //消息反序列化对象
            ReceiveMessageInfo messageType = JsonConvertUtils.JsonToObject<ReceiveMessageInfo>(msg);
            // A body that does not parse, or that has no messageType, is logged and ignored.
            if (messageType == null || messageType.messageType == null)
            {
                Log.Write(Log.LogType.Info, "XMPP消息为空", "XmppViewModel.OnRecevieMessage");
                return;
            }
            // A messageType string that does not map to the enum makes the conversion throw; the
            // exception is logged and the message ignored.
            SendControlMessageReq.MessageTypeEnum msgType;
            try
            {
                msgType = messageType.messageType.StringToEnum<SendControlMessageReq.MessageTypeEnum>();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Info, ex.ToString(), "", "XmppViewModel.OnRecevieMessage");
                return;
            }
            // Messenger shared by the cases that only broadcast a notification to other view
            // models.
            var iMsgr = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Enum values that have no case here are received and receipted but change nothing.
            switch (msgType)
            {
                case SendControlMessageReq.MessageTypeEnum.finishClass:
                    // messageTime is read as milliseconds counted from 08:00 on 1970-01-01, since
                    // 10000 ticks make one millisecond; e.g. messageTime 1000 gives 08:00:01 that
                    // day.
                    DateTime dt = (new DateTime(1970, 1, 1, 8, 0, 0)).AddTicks(messageType.messageTime * 10000);
                    // The class is finished only when one is running and it started before the
                    // message time, so a finish message dated before the current class began has
                    // no effect.
                    if (BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass &&
                        DateTime.Compare(BusinessFactory.GetInstance().GetTeachLoginService().StartClassTime, dt) < 0)
                    {
                        ITeacherCenterServiceFactory serviceFactory = CoreService.TeacherCenterFactory;
                        if (serviceFactory != null)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                serviceFactory.StartFinishClassService.FinishClass();
                            });
                        }
                    }
                    break;
                //强制下线
                case SendControlMessageReq.MessageTypeEnum.forceLoginOut:
                    // In the UI-thread block, the teaching marks are saved first, then the client
                    // is flagged as kicked, then the server's text is shown, and the class is
                    // finished last.
                    DispatcherUtils.Invoke(() =>
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LayerManagerService.TrySaveTeachMark();
                        XMPPService.Instance.isKit = true;

                        MsgBoxService.ShowMsg(messageType.forceLoginOutMessage, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        ITeacherCenterServiceFactory serviceFactory = CoreService.TeacherCenterFactory;
                        if (serviceFactory != null)
                        {
                            serviceFactory.StartFinishClassService.FinishClass();
                        }
                    });
                    break;
                // The pushed resource is shown behind a fake loading screen whose callback,
                // ResourceLoadCompleteAction, receives the pushResourceMessage.
                case SendControlMessageReq.MessageTypeEnum.PushResource:
                    Log.Write(Log.LogType.Info, msg, "推送课堂资源收到xmmp回执消息");

                    DispatcherUtils.Invoke(() =>
                    {
                        PushResourceMessage message = messageType.pushResourceMessage;

                        ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (iTeachCenter != null)
                        {
                            iTeachCenter.FakeLoading(ResourceLoadCompleteAction, message, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Pushing"));
                        }
                    });

                    break;
                // Loads the pushed extension task by its course task id; nothing happens when the
                // teach center service is missing.
                case SendControlMessageReq.MessageTypeEnum.pushTask:
                    Log.Write(Log.LogType.Info, msg, "推送拓展任务收到xmmp回执消息");
                    DispatcherUtils.Invoke(() =>
                    {
                        PushTaskMessage pushTaskMessage = messageType.messageInfo;

                        ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (iTeachCenter == null)  return;
                        iTeachCenter.LoadTask(pushTaskMessage.courseTaskId);
                    });

                    break;
                // Like PushResource, but the callback is PrepareLessonLoadCompleteAction and the
                // payload is the prepareLessonMessage.
                case SendControlMessageReq.MessageTypeEnum.pushPrepare:
                    Log.Write(Log.LogType.Info, msg, "推送预习收到xmmp回执消息");
                    DispatcherUtils.Invoke(() =>
                    {
                        PrepareLessonMessage message = messageType.prepareLessonMessage;

                        ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (iTeachCenter != null)
                        {
                            iTeachCenter.FakeLoading(PrepareLessonLoadCompleteAction, message, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Pushing"));
                        }
                    });

                    break;
                // A pushed mind map is only logged; no view is opened.
                case SendControlMessageReq.MessageTypeEnum.pushPromo:
                    Log.Write(Log.LogType.Info, msg, "推送思维导图收到xmmp回执消息");

                    break;
                // Opens the hands-up window with the session id taken from the message.
                case SendControlMessageReq.MessageTypeEnum.openRaiseHandsWin:
                    StartHandsUp(messageType);
                    break;
                case SendControlMessageReq.MessageTypeEnum.closeRaiseHandsWin:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_HANDSUP_CLOSE);
                    break;
                // Toggles the synced handout: closes the sync pad when it is open, otherwise asks
                // for a sync.
                case SendControlMessageReq.MessageTypeEnum.syncBook:
                    SyncBook();
                    break;
                case SendControlMessageReq.MessageTypeEnum.lockScreenStart:
                    StartClassLockScreen();
                    break;
                case SendControlMessageReq.MessageTypeEnum.lockScreenClose:
                    EndClassLockScreen();
                    break;
                case SendControlMessageReq.MessageTypeEnum.openCourseware:
                    iMsgr.NotifyColleagues(TeachCenterBookMsg.MSG_TRYSHOWCOURSEWARE);
                    break;
                case SendControlMessageReq.MessageTypeEnum.openResourceInfo:
                    iMsgr.NotifyColleagues(TeachCenterBookMsg.MSG_TRYSHOWBOOK);
                    break;
                case SendControlMessageReq.MessageTypeEnum.openTeachCenter:
                    iMsgr.NotifyColleagues(TeachCenterBookMsg.MSG_TRYRETURNDESK);
                    break;
                // StartPhotoScreen always loads the photo projection; when it returns true the
                // handler ends here, and when it returns false the already open projection also
                // gets the new URL list.
                case SendControlMessageReq.MessageTypeEnum.openPhotoWin:
                    List<string> urls = messageType.imageUrlList;
                    if (StartPhotoScreen(urls)) return;
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_PHOTOPROJECTION_UPDATE, urls);
                    break;
                case SendControlMessageReq.MessageTypeEnum.closePhotoWin:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_PHOTOPROJECTION_CLOSE);
                    break;
                case SendControlMessageReq.MessageTypeEnum.openClockWindow:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_OPEN);
                    break;
                // Starts the remote clock with the message content as its data; the other clock
                // cases carry no data.
                case SendControlMessageReq.MessageTypeEnum.setTime:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_START, messageType.content);
                    break;
                case SendControlMessageReq.MessageTypeEnum.waitTime:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_PAUSE);
                    break;
                case SendControlMessageReq.MessageTypeEnum.startTime:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CONTINUE);
                    break;
                case SendControlMessageReq.MessageTypeEnum.endTime:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_STOP);
                    break;
                case SendControlMessageReq.MessageTypeEnum.closeClockWindow:
                    iMsgr.NotifyColleagues(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CLOSE);
                    break;
                // content is a JSON LinkResource; OpenLinkResource opens it locally, while
                // PushLinkResource logs usage and pushes it.
                case SendControlMessageReq.MessageTypeEnum.OpenLinkResource:
                    OpenLinkResource(messageType.content);
                    break;
                case SendControlMessageReq.MessageTypeEnum.PushLinkResource:
                    PushLinkResource(messageType.content);
                    break;
                // content is passed on as the page-turn flag; an empty one is ignored.
                case SendControlMessageReq.MessageTypeEnum.turnPage:
                    TurnPage(messageType.content);
                    break;
                case SendControlMessageReq.MessageTypeEnum.commentRuslt:
                    iMsgr.NotifyColleagues(TeachCenterBookMsg.MSG_STUDENTCOMMENT, messageType.zanMessage);
                    break;
                case SendControlMessageReq.MessageTypeEnum.syncFileClose:
                    iMsgr.NotifyColleagues(TeachCenterBookMsg.MSG_RANDOMNAMEOPERATOR);
                    break;
            }
        }

        #region 预习
        /// <summary>
        /// Runs as the FakeLoading callback for pushed previews; any object that is not a
        /// PrepareLessonMessage is ignored.
        /// </summary>
        private static void PrepareLessonLoadCompleteAction(object o)
        {
            PrepareLessonMessage prepareLessonMsg = o as PrepareLessonMessage;
            if (prepareLessonMsg == null) return;
            DispatcherUtils.Invoke(() =>
            {
                ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // Maps the preview's ids onto a course record: prepareLessonId becomes the content
                // id and publishId the course record id.
                OutdatedCourseRecord record = new OutdatedCourseRecord
                {
                    courseRecordType = "0",
                    contentId = prepareLessonMsg.prepareLessonId,
                    courseRecordId = prepareLessonMsg.publishId,
                    classId = prepareLessonMsg.classId
                };
                // The same record object is passed as both the media and its extra data.
                iTeachCenter.LoadMedia(record, ResourceShowType.Task, record, ResourceJoint.None);
            });
        }
        #endregion

        #region 课堂资源
        /// <summary>
        /// Runs as the FakeLoading callback for pushed classroom resources; any object that is not
        /// a PushResourceMessage is ignored.
        /// </summary>
        private static void ResourceLoadCompleteAction(object o)
        {
            PushResourceMessage putMsg = o as PushResourceMessage;
            if (putMsg == null) return;

            DispatcherUtils.Invoke(() =>
            {
                ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // Marks the media as an XMPP-pushed classroom resource shown as a task, so
                // LoadMedia can tell it apart from local resources.
                ResourceMetaType resourceMetaType = new ResourceMetaType
                {
                    TypeHot = HotType.PROJECT_XMPPRESOURCE,
                    ShowType = ResourceShowType.Task,
                    UageEnvironment = ResourceEnvironment.Classroom
                };

                iTeachCenter.LoadMedia(resourceMetaType, putMsg);
            });
        }
        #endregion

        /// <summary>
        /// Falls back to the session id "xmpp" when the message, its raise-hand part or its session
        /// id is null or empty.
        /// </summary>
        private static void StartHandsUp(ReceiveMessageInfo info)
        {
            string sessionId = (info != null && info.raiseHandMessage != null && !string.IsNullOrEmpty(info.raiseHandMessage.sessionId))
                                ? info.raiseHandMessage.sessionId
                                : "xmpp";
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourcePlayerMsg.MSG_HANDSUP_OPEN, sessionId);
        }

        /// <summary>
        /// 打开/更新拍照投影
        /// </summary>
        /// <param name="urls"></param>
        /// <returns></returns>
        private static bool StartPhotoScreen(List<string> urls = null)
        {
            // Starts true and turns false only when a photo projection layer already exists, so
            // false means the projection was already open.
            bool canJustUpdateData = true;
            // Key built the same way as the layer key of a photo projection, used to look it up
            // among the open layers.
            string key = HotFormatUnionKey.GetKey(HotType.PROJECT_PHOTOPROJECTION, FormatType.File, "", "", ResourceShowType.PlayControl);

            if (CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LayerManagerService.LayerItemList.ContainsKey(key))
            {
                canJustUpdateData = false;
            }

            // The layer check runs before this load, so the returned value reflects the state
            // before the call; the load itself runs in both cases.
            DispatcherUtils.Invoke(() =>
            {
                ITeachCenterService iTeachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // A missing teach center service skips the load but the flag computed above is
                // still returned.
                if(iTeachCenter==null) return;
                // The URL list travels in AddInfo.Reserve; the URI info is empty and the
                // encryption state is set to not decrypted.
                ResourceInfo resInfo = new ResourceInfo()
                {
                    Title = Language.LanguageFactory.LanguageKeys.TeacherCenter_PhotoProjection,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeFile = FormatType.File,
                        TypeHot = HotType.PROJECT_PHOTOPROJECTION
                    },
                    UsageEnvironment = ResourceEnvironment.Classroom,
                    ShowType = ResourceShowType.PlayControl,
                    AddInfo = new ResourceAddInfo
                    {
                        Reserve = urls
                    },
                    UriInfo = new ResourceUriInfo(),
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    }
                };

                iTeachCenter.LoadMedia(resInfo, ResourceShowType.PlayControl);
            });
            // OnReceiveMessage returns after a true result, and only sends the update message
            // after a false one.
            return canJustUpdateData;
        }

        /// <summary>
        /// 课堂锁屏开启
        /// </summary>
        private static void StartClassLockScreen()
        {
            // Sent from the current thread without dispatching, unlike the close path below.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN);
        }

        /// <summary>
        /// 结束课堂锁屏
        /// </summary>
        private static void EndClassLockScreen()
        {
            // Only closes the lock-screen timer tool when a class lock is open; otherwise the
            // message has no effect.
            if (TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen)
            {
                DispatcherUtils.Invoke(() =>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.LockClassTimerBtn);
                });
            }
        }

        /// <summary>
        /// 同步讲义
        /// </summary>
        private static void SyncBook()
        {
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            // With the sync pad open the message closes the pad tool; otherwise it asks for a
            // handout sync.
            if (TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen)
            {
                
                DispatcherUtils.Invoke(() =>
                {
                    iMsgr.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.PadSync);
                });
            }
            else
            {
                iMsgr.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_XMPPSYNCBOOK);
            }
        }

        /// <summary>
        /// 课件翻页
        /// </summary>
        /// <param name="controlFlag"></param>
        private static void TurnPage(string controlFlag)
        {
            // A null or empty flag does nothing.
            if (string.IsNullOrEmpty(controlFlag)) return;
            Messanger iMsg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // With the sync pad open the flag turns the pad's page on the UI thread; otherwise it
            // turns the layer's page from the current thread.
            if (TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen)
            {
                if (TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        iMsg.NotifyColleagues(TeachCenterBookMsg.MSG_SYNCPADTURNPAGE, controlFlag);
                    });
                }
            }
            else
            {
                iMsg.NotifyColleagues(TeachCenterBookMsg.MSG_LAYERTURNPAGE, controlFlag);
            }
        }

        /// <summary>
        /// Parses the content into a LinkResource and opens it in play-control mode; empty content
        /// or a failed parse does nothing.
        /// </summary>
        private static void OpenLinkResource(string content)
        {
            if (string.IsNullOrEmpty(content)) return;
            LinkResource link = JsonConvertUtils.JsonToObject<LinkResource>(content);
            if (link == null) return;
            // Copies the link fields into a storage resource, which is what LoadMedia receives in
            // both branches.
            StorageResource resource = new StorageResource
            {
                storageResourceId = link.storageResourceId,
                storageResourceName = link.storageResourceName,
                resourceCode = link.resourceCode,
                format = link.format,
                localPath = link.localPath,
                subContentType = link.subContentType
            };
            // Image formats also get a one-item picture list, already selected, naming both a
            // local cache path and a remote URL.
            if (FileUtils.IsImage(link.format))
            {
                List<PictureInfo> picResource = new List<PictureInfo>();
                // The local path is built from the app path, the resource id and the format; e.g.
                // id "abc" with format "png" gives data\resourcePath\abc.png under the app path.
                string localUri = AppUtils.GetAppPath() + "data\\resourcePath\\" + link.storageResourceId;
                localUri += ("." + link.format);
                picResource.Add(new PictureInfo
                {
                    ContentID = link.storageResourceId,
                    ContentNo = link.resourceCode,
                    PictureTitle = link.storageResourceName,
                    IsSelected = true,
                    RemoteUrl = ServerUriService.GetServerUriByRelativePathOrFileId(link.localPath),
                    PictureUri = localUri,
                    HotType = HotType.PROJECT_PICTURE
                });

                DispatcherUtils.Invoke(() =>
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resource, ResourceShowType.PlayControl, picResource);
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resource, ResourceShowType.PlayControl);
                });
            }
        }

        /// <summary>
        /// Submits a click-push usage record for the linked resource, then pushes it; empty content
        /// or a failed parse ends before any record is sent.
        /// </summary>
        private static void PushLinkResource(string content)
        {
            if (string.IsNullOrEmpty(content)) return;
            LinkResource link = JsonConvertUtils.JsonToObject<LinkResource>(content);
            if (link == null) return;
            StorageResource resource = new StorageResource
            {
                storageResourceId = link.storageResourceId,
                storageResourceName = link.storageResourceName,
                resourceCode = link.resourceCode,
                format = link.format,
                localPath = link.localPath,
                subContentType = link.subContentType
            };
            // The request comes from the record service for ClickPushMethod, and only the first
            // entry of its useRecordList is filled in.
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            SubmitUseRecordCommonReq req = service.GetReq(RecordCommonType.ClickPushMethod);
            req.useRecordList[0].resourceId = resource.storageResourceId;

            // The hot type is found from the sub-content type and decides both the record's
            // resourceType code and how the push is done.
            HotType hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType);
            switch (hotType)
            {
                case HotType.PROJECT_ONLINERSC:
                    req.useRecordList[0].resourceType = "1"; break;
                case HotType.PROJECT_INTERACTEXERCISE:
                    req.useRecordList[0].resourceType = "2"; break;
                case HotType.PROJECT_EXERCIESE:
                    req.useRecordList[0].resourceType = "3"; break;
                case HotType.PROJECT_EXERCISEGROUP:
                    req.useRecordList[0].resourceType = "4"; break;
                case HotType.PROJECT_PICTURE:
                    req.useRecordList[0].resourceType = "5"; break;
                case HotType.PROJECT_VIDEO:
                    req.useRecordList[0].resourceType = "6"; break;
                case HotType.PROJECT_PUTLESSON:
                    req.useRecordList[0].resourceType = "8"; break;
                case HotType.PROJECT_HANDSUP:
                    req.useRecordList[0].resourceType = "12"; break;
                case HotType.PROJECT_MICROTEACH:
                    req.useRecordList[0].resourceType = "14"; break;
                case HotType.PROJECT_HOMEWORK:
                    req.useRecordList[0].resourceType = "15"; break;
                case HotType.PROJECT_MINDMAP:
                    req.useRecordList[0].resourceType = "16"; break;
                // These hot types, and any type not listed, leave resourceType as GetReq set it.
                case HotType.PROJECT_ONLINERSCPICTURE:
                case HotType.PROJECT_COLLECT:
                case HotType.PROJECT_TEMPVIDEOLESSON:
                case HotType.PROJECT_LIVE:
                case HotType.PROJECT_LIVERECORD:
                case HotType.PROJECT_OTHER:
                    break;
                default:
                    break;
            }

            // The usage record is submitted before the push, whichever push path follows.
            service.SubmitRecordCommon(RecordCommonType.ClickPushMethod, req);
            // Hands-up resources are pushed through a new PushService with the teacher context, on
            // the current thread; every other type goes through the player's push service on the
            // UI thread.
            if (hotType == HotType.PROJECT_HANDSUP)
            {
                // Builds the resource info from the link, with the extension fixed to png and an
                // empty encryption info.
                ResourceInfo info = new ResourceInfo()
                {
                    Id = link.storageResourceId,
                    No = link.resourceCode,
                    UriInfo = new ResourceUriInfo
                    {
                        Uri = link.localPath
                    },
                    EncryptInfo = new ResourceEncryptInfo(),
                    Title = link.storageResourceName,
                    TypeInfo = new ResourceTypeInfo
                    {
                        FileExtension = "png",
                        TypeHot = hotType
                    }
                };
                PushService ps = new PushService();
                // The usage environment comes from the teacher context, not from the link.
                info.UsageEnvironment = TeacherCenterBootstrapper.TeacherContext.Environment;
                ps.PushResource(info, TeacherCenterBootstrapper.TeacherContext, null, false, false);
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    CoreService.PlayerFactory.GetResourcePushService().PushResource(resource, null, false);
                });
            }
        }
        #endregion
    }
}
