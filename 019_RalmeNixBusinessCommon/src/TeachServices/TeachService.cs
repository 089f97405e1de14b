 /*
  * Reports teaching activity to the server and keeps one local per-user setting. Progress
  * submission, progress lookup, teaching-log submission and mark-note lookup each build a request
  * object and send it through the JSON data service from BusinessLaunchCommonFactory.
  * SysTeachLogRecord turns an operation into a log record, fills it with ids from the context and
  * the logged-in user, submits it, and then passes the same operation to TeachData for usage
  * statistics. Mark notes travel as files: GetMarkList reads the note metadata and downloads its
  * content to a temporary file, and SubmitMarks uploads a file and registers its URL from the
  * upload callback. The mark-window warning flag is stored per account in an XML file, and
  * GetLegalXmlNodeName turns the account into the element name on both the read path and the write
  * path.
  */
 using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalmeNix.BusinessCommon.RecordCommonServices;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Teach.GetMarkList;
using RalmeNix.JsonModel.Teach.GetTeachingLastProcess;
using RalmeNix.JsonModel.Teach.SubmitMarks;
using RalmeNix.JsonModel.Teach.SubmitTeachingProcess;
using RalmeNix.JsonModel.Teach.SubmitTeachingRecord;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessLaunchCommon;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Enum.Resource;
using AddinService.Interface.Context;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Model.Ratio;
using AddinService.Model.Xmpp;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using System.IO;
using System.Xml;

namespace RalmeNix.BusinessCommon.TeachServices
{
    /// <summary>
    /// Holds no per-call state; the only field is the fixed settings path, and every method builds
    /// its own requests and services.
    /// </summary>
    class TeachService :ITeachService
    {

        /// <summary>
        /// Maps eight of the operations to usage-record types and submits each with a null payload;
        /// any other operation submits nothing.
        /// </summary>
        private void TeachData(OperateEnum data)
        {
            // A new RecordCommonService is created for each call, so nothing is carried over
            // between submissions.
            RecordCommonService record = new RecordCommonService();

            switch (data)
            {
                case OperateEnum.PreviewInPrepareTask:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordPreVideo, null);
                    break;
                case OperateEnum.TabInEditor:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordBlackboard, null);
                    break;
                case OperateEnum.TabInAddPage:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordAddPPTPage, null);
                    break;
                case OperateEnum.ClickAddPictures:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordAddPicture, null);
                    break;
                case OperateEnum.ClickAddVedio:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordAddVedio, null);
                    break;
                case OperateEnum.EnterCameraInteraction:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordInteractionPhoto, null);
                    break;
                case OperateEnum.EnterSandtableInteraction:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordInteractionVedio, null);
                    break;
                case OperateEnum.TabInSandtableCourse:
                    record.SubmitRecordCommon(RecordCommonType.TeachRecordSandPlatform, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns null when the hot point has no prepare log id, and otherwise returns a record
        /// with contentNo, format and contentName filled in.
        /// </summary>
        public ResourceRecord GainResourceRecord(HotPointInfo info)
        {
            if (string.IsNullOrEmpty(info.PrepareLogID))
            {
                return null;
            }

            ResourceRecord record = new ResourceRecord();

            if (info.CoursewareInfo != null)
            {
                record.contentNo = info.CoursewareInfo.ContentNo;
            }

            // Covers both a missing CoursewareInfo and an empty ContentNo, so contentNo is never
            // sent empty.
            if (string.IsNullOrEmpty(record.contentNo))
            {
                record.contentNo = "-1";
            }

            if (info.Type == HotType.OpenFile)
            {
                // For an OpenFile hot point, only the first file sets the format. With an empty or
                // null file list, format is left unset.
                if (info.FileList != null && info.FileList.Count > 0)
                {
                    record.format = info.FileList[0].FileFormat.DeclaredName().ToLower();
                }
            }
            else
            {
                // Other hot point types use the lower-cased declared name of the type itself as
                // the format.
                record.format = info.Type.DeclaredName().ToLower();
            }
            record.contentName = info.Title;
            return record;
        }
        /// <summary>
        /// Returns the id of the three recognised message types. Any other object, including null,
        /// falls through to an empty string, because `is` is false for null.
        /// </summary>
        public string GetPushIdByReverse(object reverse)
        {
            if (reverse is ResultRatioParametersModel)
                return (reverse as ResultRatioParametersModel).PutID;

            if (reverse is PushResourceMessage)
                return (reverse as PushResourceMessage).putId;

            if (reverse is OutdatedCourseRecord)
                return (reverse as OutdatedCourseRecord).courseRecordId;

            return string.Empty;
        }

        /// <summary>
        /// 提交进度接口
        /// </summary>
        public void SubmitTeachingProcess(int pageNum, string bookId, string bookName, TeachModel teachModel, PrepareLogInfo prepareLog)
        {
            // Progress is only submitted while previewing in the teaching centre; every other
            // case returns without a request.
            if (teachModel != TeachModel.Preview)
            {
                return;
            }

            // A preview outside the teaching centre environment is also skipped.
            if (CurrentContext.Value.Environment != ResourceEnvironment.TeachCenter)
            {
                return;
            }

            SubmitTeachingProcessReq req = new SubmitTeachingProcessReq();
            req.bookId = bookId;
            req.bookName = bookName;

            // The null check is on UserInfo, but classId is read from VncInfo.
            // SubmitPptTeachingProcess reads classId from UserInfo instead.
            if (CurrentContext.Value.CurrentLoginUser.UserInfo != null)
            {
                req.classId = CurrentContext.Value.VncInfo.classId;
                req.scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
            }

            req.markPage = pageNum;
            string strPreparelogId = "";

            if (prepareLog != null && !string.IsNullOrEmpty(prepareLog.preparelogId))
            {
                strPreparelogId = prepareLog.preparelogId;
            }

            // Sends "-1" when there is no prepare log or its id is empty.
            req.prepareLogId = string.IsNullOrEmpty(strPreparelogId) ? "-1" : strPreparelogId;
            // Local time in a 24-hour year-month-day hour:minute:second format.
            req.teachTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            SubmitTeachingProcessResp resp;
            // The response and the success flag are not used, so a failed submission goes
            // unnoticed by the caller.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTeachingProcessReq, SubmitTeachingProcessResp>().GetJsonData(req, out resp);
        }

        /// <summary>
        /// 教学记录和使用统计
        /// </summary>
        /// <param name="operate">操作位置</param>
        public void SysTeachLogRecord(OperateEnum operate, IContext context)
        {
            if (context.RunType == RunType.Media)
            {
                //高清直播流程，syslog会提交多次，导致记录不正确
                return;
            }
            // Only preview mode produces teaching logs and usage statistics.
            if (context.TeachModel != TeachModel.Preview)
            {
                return;
            }
            // The record starts with only its item id, which comes from the operation's number.
            SysTeachLogRecord record = GetSysTeachLogRecord(operate);
            string courseHoureId = context.CurrentCourseware.courseHourId;
            string preparelogId = context.CurrentCourseware.preparelogId;
            // The teaching log is submitted first, and the usage statistic is collected afterwards
            // for the same operation.
            SysTeachLogRecord(record, courseHoureId, preparelogId);
            TeachData(operate);//收集使用统计
        }

        /// <summary>
        /// 教学记录提交
        /// </summary>
        /// <param name="record"></param>
        /// <param name="courseHoureId"></param>
        /// <param name="preparelogId"></param>
        private void SysTeachLogRecord(SysTeachLogRecord record, string courseHoureId, string preparelogId)
        {
            // Empty ids leave the matching record fields unset rather than clearing them.
            if (!string.IsNullOrEmpty(courseHoureId))
            {
                record.coursehourid = courseHoureId;
            }
            if (!string.IsNullOrEmpty(preparelogId))
            {
                record.coursewareid = preparelogId;
            }
            // Schedule, school, account and subject come from the current login user for every
            // record.
            record.scheduleid = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
            record.orgid = CurrentContext.Value.CurrentLoginUser.UserInfo.schoolId;
            record.userid = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
            record.subjectId = CurrentContext.Value.CurrentLoginUser.UserInfo.subjecteId;

            // Each request carries exactly one log record and an empty resource list.
            SubmitTeachingRecordReq req = new SubmitTeachingRecordReq()
            {
                sysTeachLogRecordList = new List<SysTeachLogRecord>() { record },
                resourceRecordList = new List<ResourceRecord>()
            };
            SubmitTeachingRecordResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTeachingRecordReq, SubmitTeachingRecordResp>().GetJsonData(req, out resp);
        }

        /// <summary>
        /// 上传银板课件时用于提交银板课件进度
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resourceName"></param>
        /// <param name="pageNum"></param>
        public void SubmitPptTeachingProcess(string resourceId, string resourceName, int pageNum, PrepareLogInfo prepareLog)
        {
            // Any exception from building or sending the request is logged here and not rethrown
            // to the caller.
            try
            {
                SubmitTeachingProcessReq req = new SubmitTeachingProcessReq();
                // An empty resource id is sent as "-1". An empty prepare log id is not replaced:
                // prepareLogId is simply left unset.
                req.bookId = string.IsNullOrEmpty(resourceId) ? "-1" : resourceId;
                req.bookName = resourceName;
                if (CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    req.classId = CurrentContext.Value.CurrentLoginUser.UserInfo.classId;
                    req.scheduleId = CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
                }

                req.markPage = pageNum;
                if (prepareLog != null && !string.IsNullOrEmpty(prepareLog.preparelogId))
                {
                    req.prepareLogId = prepareLog.preparelogId;
                }

                req.teachTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                SubmitTeachingProcessResp resp;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTeachingProcessReq, SubmitTeachingProcessResp>().GetJsonData(req, out resp);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "提交ppt进度异常：", ex.ToString());
            }
        }

        /// <summary>
        /// 获取当前课时课件的授课进度
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="bookId">课件ID</param>
        /// <returns></returns>
        public int GetLastTeachProcess(string classId, string bookId, PrepareLogInfo prepareLog)
        {
            // An empty book id is replaced by "-1" before the lookup.
            bookId = string.IsNullOrEmpty(bookId) ? "-1" : bookId;
            GetTeachingLastProcessReq req = new GetTeachingLastProcessReq()
            {
                bookId = string.IsNullOrEmpty(bookId) ? "-1" : bookId,
                classId = classId
            };
            GetTeachingLastProcessResp resp;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingLastProcessReq, GetTeachingLastProcessResp>().GetJsonData(req, out resp);

            // Returns the markPage of the first server entry whose prepareLogId equals the given
            // prepare log's id. It returns 0 when the response is empty or nothing matches, so
            // progress from other prepare logs of the same book is ignored.
            if (resp != null && resp.markPageInfoList != null && resp.markPageInfoList.Count > 0)
            {
                //是当前备课获取的上次进度
                var theLastPrepareLogInfo = resp.markPageInfoList.FindAll(m => m.prepareLogId == prepareLog.preparelogId);
                if (theLastPrepareLogInfo.Any())
                {
                    return theLastPrepareLogInfo[0].markPage;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取授课笔记
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <param name="fileUrl"></param>
        /// <param name="iPageNum"></param>
        /// <param name="dHeight"></param>
        /// <param name="dWidth"></param>
        /// <returns></returns>
        public bool GetMarkList(string coursewareId, ref string fileUrl, ref int iPageNum, ref double dHeight, ref double dWidth)
        {
            // Returns false when the request fails or the response has no content URL; in that
            // case fileUrl and the other ref values are left as they were.
            GetMarkListReq req = new GetMarkListReq()
            {
                coursewareid = coursewareId
            };
            GetMarkListResp resp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetMarkListReq, GetMarkListResp>().GetJsonData(req, out resp))
            {
                return false;
            }
            if (resp == null || string.IsNullOrEmpty(resp.contenturl))
            {
                Log.Write(Log.LogType.Error, "获取授课笔记出错了：" + (resp != null ? resp.serverResult.resultMessage : ""));
                return false;
            }
            // TryParse writes 0 into the ref value when the text is not a number, so an unparsable
            // page or resolution becomes 0 rather than keeping the caller's value.
            int.TryParse(resp.pagenum, out iPageNum);
            double.TryParse(resp.screenresolutionheight, out dHeight);
            double.TryParse(resp.screenresolutionwidth, out dWidth);

            IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
            // The content URL may be relative or a file id; it is resolved to a full server
            // address before downloading.
            string fileServerUrl = ServerUriService.GetServerUriByRelativePathOrFileId(resp.contenturl, null);

            // Each call downloads to a new GUID-named .dat file under the application's Temp
            // folder. The download runs synchronously, and true is returned without checking its
            // result.
            fileUrl = AppUtils.GetAppPath() + "Temp\\" + Guid.NewGuid() + ".dat";
            downloadService.DownFileSync(fileServerUrl, fileUrl, "", null, null, "0", false);
            return true;
        }

        /// <summary>
        /// 提交上课笔记
        /// </summary>
        /// <param name="coursewareId"></param>
        /// <param name="strFilePath"></param>
        /// <param name="iPageNum"></param>
        /// <param name="dHeight"></param>
        /// <param name="dWidth"></param>
        public void SubmitMarks(string coursewareId, string strFilePath, int iPageNum, double dHeight, double dWidth)
        {
            //上传文件
            IUpLoadService svc = BusinessFactory.GetInstance().GetUpLoadService();
            // The handler is attached before UpFile is called, so the completion is handled
            // whenever the upload finishes. A null response logs only the exception's message.
            svc.OnDataComplete += delegate(bool isSuccess, FileUpRsp resp, Exception exception)
            {
                if (resp == null)
                {
                    Log.Write(Log.LogType.Error, "文件上传失败:", exception.Message);
                    return;
                }
                if (!isSuccess)
                {
                    Log.Write(Log.LogType.Error, "文件上传失败:" + resp.serverResult.resultMessage);
                    return;
                }
                // Result codes 0 and 1 both count as accepted. Failed files are logged, but the
                // successful ones are still processed.
                if (resp.serverResult.resultCode == 0 || resp.serverResult.resultCode == 1)
                {
                    if (resp.failFiles != null && resp.failFiles.Count > 0)
                    {
                        Log.Write(Log.LogType.Error, "文件上传失败:" + resp.failReason);
                    }
                    // Only the first uploaded URL is ever submitted: a successful submit breaks
                    // out of the loop, and a failed one logs the error and returns.
                    foreach (string url in resp.succFiles.Values)
                    {
                        SubmitMarksReq req = new SubmitMarksReq()
                        {
                            coursewareid = coursewareId,
                            contenturl = url,
                            pagenum = iPageNum.ToString(CultureInfo.InvariantCulture),
                            type = EnumUtils.EnumToString(MarkTypeEnum.Moasic),
                            screenresolutionheight = dHeight.ToString(CultureInfo.InvariantCulture),
                            screenresolutionwidth = dWidth.ToString(CultureInfo.InvariantCulture)
                        };
                        SubmitMarksResp submitResp;

                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitMarksReq, SubmitMarksResp>().GetJsonData(req, out submitResp))
                        {
                            break;
                        }
                        Log.Write(Log.LogType.Error, submitResp != null ? submitResp.serverResult.resultMessage : "", "课堂笔记提交失败：");
                        return;
                    }
                }
                else
                {
                    Log.Write(Log.LogType.Error, "文件上传失败:" + resp.serverResult.resultMessage);
                }
            };
            // Starts the upload of the local note file to the HTTP upload path. The note itself is
            // registered only later, inside the handler above.
            svc.UpFile(ServerUriService.HttpUploadPath, strFilePath, true, false);
        }

        /// <summary>
        /// Per-user warning flags live in this XML file, under one root element and one child
        /// element per account.
        /// </summary>
        private readonly string _strMarSetFilePath = AppUtils.GetAppPath() + "Config\\UserMarkSetting.xml";
        private const string StrRootKey = "WarningSetting";

        /// <summary>
        /// 获取节点合法的名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetLegalXmlNodeName(string name)
        {
            // An empty account maps to the fixed name "userAccount_".
            if (string.IsNullOrEmpty(name))
            {
                //默认节点，不会有人使用的
                return "userAccount_";
            }
            string strResult = name;
            // Spaces are removed from the result. The first-character test below, however, looks
            // at the original name. Example: " ab" starts with a space, so the result is
            // "userAccount_ab".
            if (name.Contains(' '))
            {
                strResult = name.Replace(" ", "");
            }
            string strTmp = name.ToLower();
            // A name whose first character is not a letter from a to z, or that starts with "xml"
            // in any case, gets the "userAccount_" prefix. Example: "7 ab" becomes
            // "userAccount_7ab", and "ab cd" becomes "abcd".
            if (strTmp[0] < 'a' || strTmp[0] > 'z' || strTmp.StartsWith("xml"))
            {
                return "userAccount_" + strResult;
            }
            return strResult;
        }

        /// <summary>
        /// 查询课堂笔记窗口打开告警状态
        /// </summary>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        public bool GetUserMarkWarning(string userAccount)
        {
            // The default is true. It is returned when the file is missing, when the root element
            // is missing, when no child matches, or when the matching child's text is not a
            // boolean.
            bool bResult = true;
            if (!File.Exists(_strMarSetFilePath))
            {
                return bResult;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external resources referenced by the file are not fetched
            // during Load.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(_strMarSetFilePath);
            XmlNode rootNode = xmlDoc.SelectSingleNode(StrRootKey);
            if (rootNode == null)
            {
                return bResult;
            }

            XmlNodeList userNodeLst = rootNode.ChildNodes;

            for (int i = 0; i < userNodeLst.Count; i++)
            {
                // Element names are compared case-insensitively, and the first matching child
                // decides the result.
                if (string.Compare(userNodeLst[i].Name, GetLegalXmlNodeName(userAccount), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    bool bTemp;
                    if (bool.TryParse(userNodeLst[i].InnerText, out bTemp))
                    {
                        return bTemp;
                    }
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// 设置课堂笔记窗口打开告警状态
        /// </summary>
        /// <param name="userAccount"></param>
        /// <param name="bWarning"></param>
        public void SetUserMarkWarning(string userAccount, bool bWarning)
        {
            // Creates the file with a single entry if it does not exist; otherwise it updates the
            // matching entry or appends a new one. Values are written with bool.ToString, which
            // bool.TryParse in GetUserMarkWarning reads back.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            if (!File.Exists(_strMarSetFilePath))
            {
                XmlElement rootNode = xmlDoc.CreateElement(StrRootKey);
                xmlDoc.AppendChild(rootNode);

                XmlElement userNode = xmlDoc.CreateElement(GetLegalXmlNodeName(userAccount));
                userNode.InnerText = bWarning.ToString();
                rootNode.AppendChild(userNode);
            }
            else
            {
                xmlDoc.Load(_strMarSetFilePath);
                XmlNode rootNode = xmlDoc.SelectSingleNode(StrRootKey);

                if (rootNode == null)
                {
                    rootNode = xmlDoc.CreateElement(StrRootKey);
                    xmlDoc.AppendChild(rootNode);
                }

                bool bHaveAccount = false;

                XmlNodeList userNodeLst = rootNode.ChildNodes;

                for (int i = 0; i < userNodeLst.Count; i++)
                {
                    // This uses the same case-insensitive match as the reader, so "AB" and "ab"
                    // share one entry.
                    if (string.Compare(userNodeLst[i].Name, GetLegalXmlNodeName(userAccount), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bHaveAccount = true;
                        userNodeLst[i].InnerText = bWarning.ToString();
                        break;
                    }
                }

                if (!bHaveAccount)
                {
                    XmlElement userNode = xmlDoc.CreateElement(GetLegalXmlNodeName(userAccount));
                    userNode.InnerText = bWarning.ToString();
                    rootNode.AppendChild(userNode);
                }
            }

            // The whole document is written back, replacing the previous file contents.
            xmlDoc.Save(_strMarSetFilePath);
        }

        private SysTeachLogRecord GetSysTeachLogRecord(OperateEnum operate)
        {
            // The operation's enum number, formatted with the invariant culture, becomes the
            // record item id.
            return new SysTeachLogRecord() { recorditemid = EnumUtils.GetNumberByEnum(operate).ToString(CultureInfo.InvariantCulture) };
        }


    }
}
