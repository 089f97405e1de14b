using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.TeachServices;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.System.receipt;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.TeachControlMessageServices
{
    class TeachControlMessageService : ITeachControlMessageService
    {
        private const string MulticastPort = "1936";
        private static string _ppsInfo;

        public string PPSInfo
        {
            get
            {
                return "SCREENCASTPPSINFO";
            }
            set
            {
            }
        }

        public void ReceiptMessage(string msgId)
        {
            if (msgId == null || msgId.Trim().Length < 1)
            {
                return;
            }
            ReceiptReq req = new ReceiptReq();
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ReceiptReq, ReceiptResp>();
            req.messageId = msgId;
            req.messageReceiptDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ReceiptResp resp;
            string resultMsg;
            service.GetJsonData(req, out resp, out resultMsg, true);
        }
        public void  StartScreenBroadcast(bool initExe, bool waitExe, bool sendxmpp)
        {
            if (waitExe)
            {
                while (true)
                {
                    if (!Process.GetProcesses().Any(p => p.ProcessName == "ScreenRoute"))
                        break;
                    System.Threading.Thread.Sleep(100);
                }
            }
            if (initExe)
            {
                if (Process.GetProcesses().All(p => p.ProcessName != "ScreenRoute"))
                {
                    Process.Start(SystemConstValue.CURRENT_PATH + @"Commom\ScreenRoute\ScreenRoute.exe");
                }
            }
            if (sendxmpp)
            {
                this.InternalStartScreenBroadcast();
            }
        }

        public void EndScreenBroadcast(bool exitExe, Action callBack = null)
        {
            if (exitExe)
            {
                ProcessUtils.KillProcessByName("ScreenRoute");
            }
            AsyncInvokeUtils.Invoke(() => 
            {
                this.SendControlMessage(SendControlMessageReq.MessageTypeEnum.EndScreenbroadcast, "", SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
                if (callBack != null)
                {
                    callBack();
                }
            });
        }

        public void StartLockScreen()
        {
            this.SendControlMessage(SendControlMessageReq.MessageTypeEnum.Lockscreen, "", SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
        }

        public void EndLockScreen()
        {
            this.SendControlMessage(SendControlMessageReq.MessageTypeEnum.UnLockscreen, "", SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
        }

        public void StopTimer()
        {
            SendControlMessageReq req = new SendControlMessageReq()
            {
                recipientType = SendControlMessageReq.RecipientTypeEnum.GROUP.EnumToString(),
                messageType = SendControlMessageReq.MessageTypeEnum.StopTimer.EnumToString(),
                needReceipt = BooleanEnum.True.EnumToString(),
                teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        public void SendPageTurning(string content)
        {
            this.SendControlMessage(SendControlMessageReq.MessageTypeEnum.PAGETURNING, content, SendControlMessageReq.RecipientTypeEnum.INDIVIDUAL, BooleanEnum.True);
        }

        public void StopPageTurning(string content)
        {
            AsyncInvokeUtils.Invoke(() =>
            {
                this.SendControlMessage(SendControlMessageReq.MessageTypeEnum.STOPPAGETURNING, content, SendControlMessageReq.RecipientTypeEnum.INDIVIDUAL, BooleanEnum.True);
            });
        }

        public void AddSingleStudentProjection(string studentId, uint studentPos)
        {
            string content = studentId + "_" + studentPos;
            SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.SINGLESTUDENTPROJECTION, content, SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
            req.projectionMessageReq = new ProjectionMessageReq 
            { 
                userId = studentId, 
                position = studentPos.ToString(CultureInfo.InvariantCulture), 
                deviceId = NetWorkUtils.GetFirstNetWorkCardMac(), 
                flag = ProjectionMessageReq.FlagEnum.ADD.EnumToString() 
            };
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        public void CancelSingleStudentProjection(string studentId, uint studentPos)
        {
            AsyncInvokeUtils.Invoke(() => 
                this.CancelSingleStudentProjection(studentId, studentPos.ToString(CultureInfo.InvariantCulture)));
        }
        public void CancelSingleStudentProjection(string studentId, string studentPos)
        {
            string content = studentId + "_" + studentPos;
            SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.CANCELSINGLESTUDENTPROJECTION, content, SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.True);
            req.projectionMessageReq = new ProjectionMessageReq
            {
                userId = studentId,
                position = studentPos,
                deviceId = NetWorkUtils.GetFirstNetWorkCardMac(),
                flag = ProjectionMessageReq.FlagEnum.ADD.EnumToString()
            };
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        public void CancelAllStudentProjection()
        {
            AsyncInvokeUtils.Invoke(() => 
            {
                SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.CANCELSINGLESTUDENTPROJECTION, "", SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.True);
                req.projectionMessageReq = new ProjectionMessageReq
                {
                    deviceId = NetWorkUtils.GetFirstNetWorkCardMac(),
                    flag = ProjectionMessageReq.FlagEnum.DELETEALL.EnumToString()
                };
                SendControlMessageResp resp;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
            });
        }

        public void RandomName(string studentId, string studentName)
        {
            SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.NAMEPICK_CICK_STUDENT, studentName, SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
            req.studentIdList = new List<string>();
            req.studentIdList.Add(studentId);
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, delegate
            {
                return;
            }, true);
        }

        public void RandomName(Dictionary<string, string> studentInfo)
        {
            SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.NAMEPICK_CICK_STUDENT, "", SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
            req.studentIdList = new List<string>();
            foreach (KeyValuePair<string, string> kvp in studentInfo)
            {
                req.studentIdList.Add(kvp.Key + ":" + kvp.Value);
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, delegate
            {
                return;
            }, true);
        }

        public bool PushResource(ResourceInfo resourceInfo, out string resultMsg, string groupIds = "", List<string> students = null, bool needReceipt = false, bool allowRepeatSubmit = false, string classid = null)
        {
            if (resourceInfo == null)
            {
                Log.Write(Log.LogType.Error, "获取推送参数失败！", "", "PushResource");
                resultMsg = LanguageFactory.LanguageKeys.GlobalLanguage_PushingFailed;
                return false;
            }
            if (CurrentContext.Value.TeachModel == AddinService.Enum.TeachModel.OfflineTeach)
            {
                resultMsg = LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse;
                return false;
            }
            if (CurrentContext.Value.TeachModel == AddinService.Enum.TeachModel.Preview)
            {
                resultMsg = LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview;
                return false;
            }
            new TeachService().SysTeachLogRecord(OperateEnum.PUSHRESOURCE, CurrentContext.Value);
            string uriStr = string.Empty;
            if (resourceInfo.UriInfo != null)
            {
                uriStr = string.IsNullOrEmpty(resourceInfo.UriInfo.RemoteUri) ? resourceInfo.UriInfo.Uri : resourceInfo.UriInfo.RemoteUri;
            }
#if !DIST
            // 非外网版，检查资源地址是否是来自测试服的，如果是则把测试服的Url截去，
            if (!string.IsNullOrEmpty(uriStr) && uriStr.StartsWith(ServerUriService.ApacheUrl))
            {
                uriStr = uriStr.Replace(ServerUriService.ApacheUrl, "");
            }
#endif
            if (CurrentContext.Value.VncInfo != null && string.IsNullOrEmpty(classid))
            {
                classid = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageReq req = new SendControlMessageReq() { messageType = "28" };
            req.classId = classid;
            req.needReceipt = needReceipt ? "1" : "0";
            req.teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
            req.recipientType = "1";
            req.content = "";
            req.scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
            req.groupIds = groupIds;
            req.studentIdList = students;
            sendResourceMessageReq sendResourceMsg;
            if (resourceInfo.No != null)
            {
                sendResourceMsg = new sendResourceMessageReq();
                sendResourceMsg.contentNo = resourceInfo.No;
                sendResourceMsg.fileId = resourceInfo.Id;
                sendResourceMsg.contentType = resourceInfo.TypeInfo.FileExtension;
                sendResourceMsg.contentName = resourceInfo.Title;
                sendResourceMsg.encryptStates = resourceInfo.EncryptInfo != null && resourceInfo.EncryptInfo.EncryptState != null ? resourceInfo.EncryptInfo.EncryptState.ToString() : null;
                sendResourceMsg.contentKey = resourceInfo.EncryptInfo != null && resourceInfo.EncryptInfo.ContentKey != null ? resourceInfo.EncryptInfo.ContentKey : null;
                sendResourceMsg.scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
                sendResourceMsg.canResubmit = allowRepeatSubmit ? "1" : "0"; //1:可重交 0:不可重交
                sendResourceMsg.isLive = null;
            }
            else
            {
                sendResourceMsg = new sendResourceMessageReq();
                sendResourceMsg.fileId = resourceInfo.Id;
                sendResourceMsg.contentType = resourceInfo.TypeInfo.FileExtension;
                sendResourceMsg.contentName = resourceInfo.Title;
                sendResourceMsg.scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
                sendResourceMsg.isLive = null;
                sendResourceMsg.filePath = uriStr;
                sendResourceMsg.canResubmit = allowRepeatSubmit ? "1" : "0"; //1:可重交 0:不可重交
            }
            req.sendResourceMessageReq = sendResourceMsg;
            bool successful = this.SendControlMessage(req, out resultMsg);
            if (successful)
            {
                if (resourceInfo.UsageEnvironment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.REMOTEEXAM && resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.统考卷 && resourceInfo.AddInfo==null)
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_SETGEOPANELRELEASEFLAG);
                }
                resultMsg = LanguageFactory.LanguageKeys.GlobalLanguage_PushingSucc;
            }
            return successful;
        }
        public bool PushNewResource(ResourceInfo resourceInfo, out string resultMsg, AddOrUpdateTaskReq req, out AddOrUpdateTaskResp resp)
        {
            string message;
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>().GetJsonData(req, out resp, out message, true);
            if (!result)
            {
                Log.Write(Log.LogType.Error, "授课推送资源失败", message, "");
                resultMsg = message;
                return result;
            }
            if (resourceInfo.UsageEnvironment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.REMOTEEXAM&&resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.统考卷 && resourceInfo.AddInfo == null)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_SETGEOPANELRELEASEFLAG);
            }
            resultMsg = LanguageFactory.LanguageKeys.GlobalLanguage_PushingSucc;
            return result;
        }

        public void EndHandsUp()
        {
            SendControlMessageReq req = new SendControlMessageReq
            {
                recipientType = SendControlMessageReq.RecipientTypeEnum.ALL.EnumToString(),
                messageType = SendControlMessageReq.MessageTypeEnum.StopHandsUp.EnumToString(),
                needReceipt = BooleanEnum.True.EnumToString(),
                teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        public void StartHandsUp()
        {
            SendControlMessageReq req = new SendControlMessageReq
            {
                recipientType = SendControlMessageReq.RecipientTypeEnum.ALL.EnumToString(),
                messageType = SendControlMessageReq.MessageTypeEnum.StartHandsUp.EnumToString(),
                needReceipt = BooleanEnum.True.EnumToString(),
                teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        private void SendControlMessage(SendControlMessageReq.MessageTypeEnum mtype, string content, SendControlMessageReq.RecipientTypeEnum recipientType, BooleanEnum needReceipt)
        {
            SendControlMessageReq req = new SendControlMessageReq()
            {
                recipientType = recipientType.EnumToString(),
                content = content,
                messageType = mtype.EnumToString(),
                needReceipt = needReceipt.EnumToString(),
                teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        private SendControlMessageReq GetCommonReq(SendControlMessageReq.MessageTypeEnum mtype, string content, SendControlMessageReq.RecipientTypeEnum recipientType, BooleanEnum needReceipt)
        {
            SendControlMessageReq req = new SendControlMessageReq()
            {
                recipientType = recipientType.EnumToString(),
                content = content,
                messageType = mtype.EnumToString(),
                needReceipt = needReceipt.EnumToString(),
                teacherId = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount,
                scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
            }
            return req;
        }
        private bool SendControlMessage(SendControlMessageReq sendControlMsgReq, out string resultMsg)
        {
            SendControlMessageResp resp;
            return BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(sendControlMsgReq, out resp, out resultMsg, true);
        }

        private void InternalStartScreenBroadcast()
        {
            BusinessLaunchCommonFactory factory = BusinessLaunchCommonFactory.GetInstance();
            string heightStr, widthStr;
            factory.GetScreenCastService().GetCurrentScreenHeightAndWidth(
                CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out heightStr, out widthStr);
            SendControlMessageReq req = GetCommonReq(SendControlMessageReq.MessageTypeEnum.StartScreenbroadcast, "",
                SendControlMessageReq.RecipientTypeEnum.ALL, BooleanEnum.False);
            req.screenBroadcast = new ScreenBroadcast
            {
                height = heightStr,
                width = widthStr,
                ip = NetWorkUtils.CurrentIPAddressClearText,
                port = Port,
                multicastIp = null,
                screenTransWays = "0",
                ppsInfo = _ppsInfo
            };
            if (CurrentContext.Value.VncInfo != null)
            {
                req.screenBroadcast.classId = CurrentContext.Value.VncInfo.classId;
            }
            SendControlMessageResp resp;
            factory.GetJsonDataService<SendControlMessageReq, SendControlMessageResp>().GetJsonData(req, out resp, true);
        }

        public static string Port
        {
            get
            {
                return XmlUtils.GetDataSet(SystemConstValue.CURRENT_PATH + @"Commom\ScreenRoute\srConfig.xml", XmlUtils.XmlType.File).Tables[0].Rows[0]["port"].ToString();
            }
        }
    }
}
