/*
 * Uploads a zipped mind map and registers the uploaded file with the server as a new or modified
 * mind map. It also pushes mind maps to students, either as a control message or as a course task,
 * and queries mind map detail, push activity detail, push monitoring data and push result lists.
 * Finally, it finds or extracts a local mind map file and starts a download-and-unzip resource
 * flow. SaveMindmap stores the save info, zip path, MD5 hash and completion callback in fields,
 * which OnUpFileComplete and the add and modify helpers read later. Those fields must therefore be
 * set before the upload completes, and a second save started before the first finishes overwrites
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.JsonModel.MindMap.addMindMap;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.getMindMapPushActivityDetail;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.MindMap.modifyMindMap;
using RalmeNix.JsonModel.MindMap.monitorPushMindMap;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.MindMap.Enums;
using RalmeNix.MindMap.Model;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using MindMapLanguage = RalmeNix.MindMap.Language.LanguageFactory;

namespace RalmeNix.MindMap.Service
{
    /// <summary>
    /// Apart from the save fields, every method builds a request, calls a JSON data service, and
    /// reports success as a bool, with data and messages coming back through out parameters.
    /// </summary>
    public class MindMapLocalService
    {
        /// <summary>
        /// Local archive that is uploaded. OnUpFileComplete deletes it once the server answers with
        /// file paths or reports none, but not when the upload itself fails.
        /// </summary>
        private string _zipPath;
        /// <summary>
        /// Sent as mindMapMD5 in both the add and the modify request.
        /// </summary>
        private string _md5Hash;
        /// <summary>
        /// Supplies the title, grade, subject, term, school section and share range for the server
        /// request, and its SaveType decides whether OnUpFileComplete adds or modifies.
        /// </summary>
        private SaveMindMapInfo _saveMindMapInfo;
        /// <summary>
        /// Invoked as (success, error message key, save type, mind map id) when a save finishes, on
        /// the failure paths as well.
        /// </summary>
        private Action<bool, string, MindMapSaveType, string> _saveCompleted;

        /// <summary>
        /// 新增服务端思维导图后台数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="errorMessage"></param>
        /// <param name="saveId"></param>
        /// <returns></returns>
        private bool AddNewMindMap(string url, out string errorMessage, out string saveId)
        {
            // The schedule id stays empty outside the classroom environment, so only classroom
            // saves tie the mind map to the current schedule.
            string scheduleId = string.Empty;
            saveId = string.Empty;
            errorMessage = string.Empty;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom)
            {
                scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId;
            }
            // Every field here comes from the state stored by SaveMindmap, so this is only valid
            // after SaveMindmap has run for the current save.
            AddMindMapReq req = new AddMindMapReq
            {
                filePath = url,
                name = _saveMindMapInfo.MindMapTitle,
                mindMapMD5 = _md5Hash,
                scheduleId = scheduleId,
                schoolSection = _saveMindMapInfo.SchoolSection,
                gradeId = _saveMindMapInfo.GradeId,
                subjectId = _saveMindMapInfo.SubjectId,
                termId = _saveMindMapInfo.TermId,
                shareRange = _saveMindMapInfo.ShareRange
            };
            //新增时 无当前备课上下文，如果思维导图属于课程，保存参数
            if (ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }
            AddMindMapResp resp;
            // A successful call with a null response is still treated as a failure below, because
            // there is no id to return.
            var result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddMindMapReq, AddMindMapResp>()
                                                    .GetJsonData(req, out resp);
            if (result)
            {
                if (resp != null)
                {
                    // The server-assigned mindMapId becomes the id handed to the save callback.
                    saveId = resp.mindMapId;
                    return true;
                }
                Log.Write(Log.LogType.Error, "接口调用成功，但无数据返回！",
                               LanguageKeys.GlobalLanguage_SaveFailed, "AddMindMap");
                errorMessage = LanguageKeys.GlobalLanguage_SaveFailed;
                return false;
            }
            // A failed call is not logged here; the caller only receives the generic save-failed
            // key.
            errorMessage = LanguageKeys.GlobalLanguage_SaveFailed;
            return false;
        }

        /// <summary>
        /// 修改服务端思维导图数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="errorMessage"></param>
        /// <param name="saveId"></param>
        /// <returns></returns>
        private bool ModifyMindMapRequest(string url, out string errorMessage, out string saveId)
        {
            // Both out values start empty, so any failure path leaves saveId empty.
            saveId = errorMessage = string.Empty;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMindMapReq, ModifyMindMapResp>();
            // Unlike the add request, this one identifies the existing map by code, version number
            // and id, and sends the new file path as sourceFilePath.
            ModifyMindMapReq req = new ModifyMindMapReq
            {
                mindMapCode = _saveMindMapInfo.MindMapCode,
                versionNum = _saveMindMapInfo.VersionNum,
                mindMapId = _saveMindMapInfo.MindMapID,
                name = _saveMindMapInfo.MindMapTitle,
                mindMapMD5 = _md5Hash,
                sourceFilePath = url,
                schoolSection = _saveMindMapInfo.SchoolSection,
                gradeId = _saveMindMapInfo.GradeId,
                subjectId = _saveMindMapInfo.SubjectId,
                termId = _saveMindMapInfo.TermId,
                shareRange = _saveMindMapInfo.ShareRange
            };
            ModifyMindMapResp resp;
            var result = service.GetJsonData(req, out resp);
            // When no response object comes back, the raw call result is returned unchanged and
            // saveId stays empty.
            if (resp != null)
            {
                if (result)
                {
                    saveId = resp.mindMapId;
                    return true;
                }
                // The server's own message is only written to the log; the caller gets the generic
                // save-failed key.
                var resultMessage = resp.serverResult.resultMessage;
                errorMessage = LanguageKeys.GlobalLanguage_SaveFailed;
                Log.Write(Log.LogType.Error, resultMessage, LanguageKeys.GlobalLanguage_SaveFailed, "ModifyMindMap");
            }
            return result;
        }

        /// <summary>
        /// 保存思维导图
        /// </summary>
        /// <param name="saveMindMapInfo"></param>
        /// <param name="zipPath"></param>
        /// <param name="md5Code"></param>
        /// <param name="saveCompleted"></param>
        public void SaveMindmap(SaveMindMapInfo saveMindMapInfo, string zipPath, string md5Code, Action<bool, string, MindMapSaveType,string> saveCompleted)
        {
            // The state must be stored before the upload starts, because the completion handler
            // reads these fields rather than its arguments.
            _saveCompleted = saveCompleted;
            _saveMindMapInfo = saveMindMapInfo;
            _md5Hash = md5Code;
            _zipPath = zipPath;
            var service = BusinessFactory.GetInstance().GetUpLoadService();
            var url = ServerUriService.HttpUploadPath;
            // The loop waits for the archive to become readable: at most 5 checks with a 100 ms
            // sleep after each. Setting the counter to 10 ends the loop, so a file that is
            // readable at once still costs one 100 ms sleep. A file that never becomes readable
            // costs about 500 ms, and the upload is attempted anyway. The calling thread is
            // blocked throughout.
            var recursiveCount = 0;
            while (recursiveCount < 5)
            {
                recursiveCount++;
                if (FileUtils.IsCanRead(zipPath))
                {
                    recursiveCount = 10;
                }
                System.Threading.Thread.Sleep(100);
            }
            // The handler is attached before UpFile is called, so a completion raised during the
            // call is not missed.
            service.OnDataComplete += OnUpFileComplete;
            service.UpFile(url, _zipPath, true, true);
        }

        /// <summary>
        /// 上传完成回调事件
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="err"></param>
        private void OnUpFileComplete(bool result, FileUpRsp resp, Exception err)
        {
            // On a failed upload the callback is told ImportFailed first. The log entry then uses
            // the response as JSON if there is one, otherwise the exception, otherwise a generic
            // error key.
            if (result == false)
            {
                if (_saveCompleted != null)
                {
                    _saveCompleted(false, LanguageKeys.GlobalLanguage_ImportFailed,
                        _saveMindMapInfo.SaveType, _saveMindMapInfo.MindMapID);
                }
                if (resp != null)
                {
                    var respStr = resp.ObjToJson(false);
                    Log.Write(Log.LogType.Error, "UpFile error", respStr, "");
                }
                else if (err != null)
                {
                    Log.Write(Log.LogType.Error, LanguageKeys.GlobalLanguage_Abnormal, "UpFile error",
                                   err.ToString());
                }
                else
                {
                    Log.Write(Log.LogType.Error, LanguageKeys.GlobalLanguage_Error, "UpFile error", "");
                }
                return;
            }
            // A successful upload without succFiles gives no remote path to register, so the save
            // ends as an import failure and the local archive is removed.
            if (resp.succFiles == null)
            {
                Log.Write(Log.LogType.Error, LanguageKeys.GlobalLanguage_ImportFailed, "UpFile error",
                               "ServerNotReturnResourceServerPath");
                FileUtils.DeleteFile(_zipPath);
                if (_saveCompleted != null)
                {
                    _saveCompleted(false, LanguageKeys.GlobalLanguage_ImportFailed,
                        _saveMindMapInfo.SaveType, _saveMindMapInfo.MindMapID);
                }
                return;
            }
            // Only the first entry of succFiles is used; its value is the remote file path passed
            // to the add or modify request.
            IDictionaryEnumerator iter = (IDictionaryEnumerator)resp.succFiles.GetEnumerator();
            iter.MoveNext();
            var id = string.Empty;
            var updateResult = false;
            var errorMsg = string.Empty;
            // A SaveType other than these two cases leaves updateResult false and errorMsg empty,
            // yet the archive is still deleted and the callback still fires.
            switch (_saveMindMapInfo.SaveType)
            {
                case MindMapSaveType.AddNewMindMap:
                    updateResult = AddNewMindMap(iter.Entry.Value.ToString(), out errorMsg, out id);
                    break;
                case MindMapSaveType.ModifyMindMap:
                    updateResult = ModifyMindMapRequest(iter.Entry.Value.ToString(), out errorMsg, out id);
                    break;
            }
            // The archive is deleted whether the server registration succeeded or failed.
            FileUtils.DeleteFile(_zipPath);
            if (_saveCompleted != null)
            {
                // The id is the server mindMapId on success and empty otherwise.
                _saveCompleted(updateResult, errorMsg, _saveMindMapInfo.SaveType, id);
            }
        }

        #region 思维导图上课端

        /// <summary>
        /// 推送思维导图
        /// </summary>
        /// <param name="contentObj"></param>
        /// <param name="pushId"></param>
        /// <param name="pushActivityId"></param>
        /// <param name="classId"></param>
        /// <param name="students"></param>
        /// <param name="groupIds"></param>
        /// <param name="canResubmit"></param>
        /// <param name="isTimeLimit"></param>
        /// <param name="finishTime"></param>
        /// <param name="resultMsg"></param>
        /// <returns></returns>
        public bool PushMindMap(object contentObj, string pushId, string pushActivityId, string classId, List<string> students, List<string> groupIds, bool canResubmit, bool isTimeLimit, string finishTime, out string resultMsg)
        {
            // resultMsg is also filled by the JSON service call below, so on failure it carries
            // the server message.
            resultMsg = string.Empty; //设置错误消息

            SendControlMessageReq req = new SendControlMessageReq();
            // With no content object, nothing is sent and false is returned.
            if (contentObj != null)
            {
                req.messageType = "42";//发布回顾内容
                req.needReceipt = "0";
                req.recipientType = "1";
                req.content = "";
                req.classId = classId;
                req.studentIdList = students;//学生
                // Groups are sent as one comma-joined string, for example ["g1","g2"] becomes
                // "g1,g2". A null or empty list leaves groupIds unset.
                if (groupIds != null && groupIds.Count > 0)
                {
                    req.groupIds = string.Join(",", groupIds.ToArray()); //小组
                }
                req.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                req.scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId;
                req.sendResourceMessageReq = new sendResourceMessageReq()
                {
                    contentType = "",
                    scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,
                    pushActivityId = pushActivityId
                };
                //如果不是推送后修改的，再设置以下参数
                if (string.IsNullOrEmpty(pushId)) //不为空则说明重新推送
                {
                    // Booleans are sent as "1" or "0" strings.
                    req.sendResourceMessageReq.canResubmit = canResubmit ? "1" : "0";
                    req.sendResourceMessageReq.isTimeLimit = isTimeLimit ? "1" : "0";
                    req.sendResourceMessageReq.finishTime = finishTime;
                }

                // The content number and name come from whichever of the three known types
                // contentObj is. Any other type leaves them unset, but the message is still sent.
                if (contentObj is StorageResource)
                {
                    var storageResource = contentObj as StorageResource;
                    req.sendResourceMessageReq.contentNo = storageResource.storageResourceId;
                    req.sendResourceMessageReq.contentName = storageResource.storageResourceName;
                }
                else if (contentObj is resource)
                {
                    var ObjResource = contentObj as resource;
                    req.sendResourceMessageReq.contentNo = ObjResource.contentNo;
                    req.sendResourceMessageReq.contentName = ObjResource.resourcesName;
                }
                else if (contentObj is BookHot)
                {
                    var courseWareResource = contentObj as BookHot;
                    req.sendResourceMessageReq.contentNo = courseWareResource.courseWareId;
                    req.sendResourceMessageReq.contentName = courseWareResource.title;
                }
                req.publish = new Publish() { publishId = pushId };//如果是重新推送,赋值为之前推送的pushId
                SendControlMessageResp prepareActivityOperateResp;
                var result = BusinessLaunchCommonFactory.GetInstance()
                                                    .GetJsonDataService<SendControlMessageReq, SendControlMessageResp
                                                        >().GetJsonData(req, out prepareActivityOperateResp, out resultMsg);
                // On success the push is also reported as a usage record, with resourceId set to
                // the pushed content number.
                if (result)//推送成功
                {
                    var useRecordLogService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();

                    //封装上报给服务端数据
                    var apiparam = useRecordLogService.GetReq(RecordCommonType.PersonalPushApi);
                    // This relies on GetReq returning a request whose useRecordList already holds
                    // at least one entry.
                    apiparam.useRecordList[0].isSuccess = "1";
                    apiparam.useRecordList[0].actionType = "6";//推送动作
                    apiparam.useRecordList[0].resourceType = "15";
                    apiparam.useRecordList[0].resourceId = req.sendResourceMessageReq.contentNo;

                    //上报用户课件使用记录
                    useRecordLogService.SubmitRecordCommon(RecordCommonType.PersonalPushApi,
                        apiparam);

                    return result;
                }
                else//推送失败
                {
                    //如果内容不为空
                    if (prepareActivityOperateResp != null)
                    {
                        //如果返回的报文，是因为班级没有学生
                        if (prepareActivityOperateResp.serverResult.resultCode == ResultCodeEnum.ClassHasNoStudent)
                        {
                            ShowModes showMode;
                            if (BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.FOCUS_PREPARE) //专备环境
                            {
                                showMode = ShowModes.CenterWindow;
                            }
                            else
                            {
                                showMode = ShowModes.PopupWindow;
                            }
                            //弹出温馨提示框
                            DispatcherUtils.Invoke(() =>
                                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_ClassHasNoStudent,
                                    LanguageKeys.GlobalLanguage_Prompt,
                                    showMode));
                            return result;
                        }
                        // The out parameter is copied to a local because C# does not allow a
                        // lambda to capture an out parameter.
                        var msg = resultMsg;
                        DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(msg, "", ShowModes.CenterWindow)); //弹出错误信息
                    }
                }
                // When the push fails and the response is null, no message is shown and false is
                // returned.
                return result;
            }
            return false;
        }

        /// <summary>
        /// Reads the mind map module's ReSubmit switch from the preparation config. It throws if that module or
        /// function key is absent from the settings dictionaries.
        /// </summary>
        public bool CanResubmit()
        {
            return
                ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_MindMap].
                    FunctionSettings[FunctionKey.ReSubmit].IsLoad;
        }


        /// <summary>
        /// 任务选项卡发布整个任务
        /// </summary>
        /// <param name="detailResp"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PushMindMapToAll(string classId,GetMindMapDetailResp detailResp, out string errorMessage)
        {

            #region 验证参数

            // There are three checks: a non-empty class id, class info that can be loaded, and at
            // least one student. Each failure returns a localized message without calling the
            // server.
            if (string.IsNullOrEmpty(classId))
            {
                errorMessage = LanguageFactory.GetStringByKey("MindMap_ClassIdEmpty");
                return false;
            }

            TeachTaskClassInfo classInfo = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>()
                                                      .GetClassStudentService().GetTeachClassInfo(classId, true);

            if (classInfo == null)
            {
                errorMessage = LanguageFactory.GetStringByKey("MindMap_ClassInfoFail");
                return false;
            }
            if (classInfo.StudentInfos.Any() == false)
            {
                errorMessage = LanguageFactory.GetStringByKey("MindMap_ClassRegisterStudent");
                return false;
            }

            #endregion

            #region 构造发布任务的请求对象

            // The task is built for the current lesson package, so CurrentLessonPackage must be
            // set in the context.
            AddOrUpdateTaskReq req = new AddOrUpdateTaskReq();

            req.courseTask = new CourseTaskInfoSave();
            req.courseTask.subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId;
            req.courseTask.courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
            req.courseTask.sectionType = "4";
            req.courseTask.createTime =
                BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss");
            req.courseTask.taskTitle = detailResp.mindMapName;
            req.courseTask.taskType = "1";
            req.courseTask.activityType = "20";
            req.courseTask.timeActivity = "1"; //任务选项卡发布默认开启时间控制
            // The task window runs from GetNowTime(false) to GetNowTime(true), matching the time
            // control that is switched on above.
            req.courseTask.beginTime = ReleaseControlHelp.GetNowTime(false);
            req.courseTask.endTime = ReleaseControlHelp.GetNowTime(true);

            subTask subTask = new subTask();
            subTask.subTaskTitle = detailResp.mindMapName;
            subTask.contentId = detailResp.mindMapId;
            subTask.subActivityType = "20";
            subTask.secondActivityType = "20";
            subTask.limitTime = 0;
            // Resubmission comes from the preparation config rather than from a caller flag, as it
            // does in the ReleaseClass overload.
            bool isCanResubmits = CanResubmit();
            subTask.description = "";
            subTask.sequenceNo = 1;
            // The sub-task carries one empty TaskResouce; the mind map itself is referenced
            // through contentId.
            subTask.resourceList = new List<TaskResouce>();
            TaskResouce taskResouce = new TaskResouce();
            subTask.resourceList.Add(taskResouce);
            subTask.classList = new List<TaskSaveClass>();

            TaskSaveClass gradeTaskSaveClas = new TaskSaveClass();
            gradeTaskSaveClas.classId = classId;
            gradeTaskSaveClas.isGroup = classInfo.IsGroup ? "1" : "0";
            gradeTaskSaveClas.publishType = "0";
            gradeTaskSaveClas.canReSubmit = isCanResubmits ? "1" : "0";
            gradeTaskSaveClas.groupList = new List<TaskGroup>();

            // A grouped class sends one TaskGroup per group with that group's students; for
            // example, 2 groups of 3 give 2 TaskGroups of 3 students each. An ungrouped class
            // sends a single TaskGroup with no groupId that holds every student.
            if (classInfo.IsGroup)
            {
                foreach (var teachTaskGroupInfo in classInfo.GroupInfos)
                {
                    TaskGroup taskGroup = new TaskGroup();
                    taskGroup.groupId = teachTaskGroupInfo.GroupId;
                    taskGroup.student4GroupList = new List<TaskGroupStudent>();
                    foreach (var p in teachTaskGroupInfo.StudentInfos)
                    {
                        taskGroup.student4GroupList.Add(new TaskGroupStudent() { studentId = p.StudentId });
                    }
                    gradeTaskSaveClas.groupList.Add(taskGroup);
                }
            }
            else
            {

                TaskGroup taskGroup = new TaskGroup();
                taskGroup.student4GroupList = new List<TaskGroupStudent>();
                foreach (var p in classInfo.StudentInfos)
                {
                    taskGroup.student4GroupList.Add(new TaskGroupStudent() { studentId = p.StudentId });
                }
                gradeTaskSaveClas.groupList.Add(taskGroup);
            }


            subTask.classList.Add(gradeTaskSaveClas);

            req.courseTask.subTaskList = new List<subTask>();
            req.courseTask.subTaskList.Add(subTask);


            //默认发布到“全年级”
            req.courseTask.classList = new List<TaskSuitClass>();
            TaskSuitClass taskSuitClass = new TaskSuitClass();
            taskSuitClass.classId = classId;
            // The task's class list holds only this one class.
            taskSuitClass.taskView = "1";
            req.courseTask.classList.Add(taskSuitClass);

            #endregion

            #region 调用发布的接口
            AddOrUpdateTaskResp resp;
            string message;

            var re =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>().GetJsonData(req, out resp, out message);
            // The server message only goes to the log; the caller receives a localized
            // publish-error text.
            if (re == false)
            {
                Log.Write(Log.LogType.Error, "发布思维导图出错", message, "");
                errorMessage = LanguageFactory.GetStringByKey("MindMap_PublishMindmapError"); //发布任务出错
                return false;
            }
            errorMessage = string.Empty;

            // In the classroom the new task is loaded into the teach center asynchronously. If
            // that service is unavailable, publishing still counts as successful.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom) //上课端
            {
                ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                if (teachCenterService == null)
                {
                    return true;
                }
                DispatcherUtils.BeginInvoke(() => teachCenterService.LoadTask(resp.courseTaskId));
            } 
            #endregion

            // Execution only reaches this point when the call succeeded, so this returns true.
            return re;
        }

        /// <summary>
        /// 发布思维导图
        /// </summary>
        /// <param name="releaseClass"></param>
        /// <param name="detailResp"></param>
        /// <returns></returns>
        public bool PushMindMap(ReleaseClass releaseClass, GetMindMapDetailResp detailResp)
        {
            // Null arguments return false without logging or showing any message.
            if (releaseClass == null)
            {
                return false;
            }
            if (detailResp == null)
            {
                return false;
            }

            AddOrUpdateTaskReq req = new AddOrUpdateTaskReq
            {
                courseTask = new CourseTaskInfoSave
                {
                    subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                    courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                    sectionType = "4",
                    createTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString(
                        "yyyy-MM-dd HH:mm:ss"),//创建时间
                    taskTitle = detailResp.mindMapName,
                    taskType = "1",
                    activityType = "20",
                    timeActivity = releaseClass.TimeActivity,

                }
            };
            //时间管控
            if (!string.IsNullOrEmpty(releaseClass.TimeActivity) && releaseClass.TimeActivity == "1")
            {
                req.courseTask.beginTime = releaseClass.ReleaseTime;
                req.courseTask.endTime = releaseClass.FinishedTime;
            }
            else
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom) //上课端
                {
                    req.courseTask.timeActivity = "1";//独立备课任务默认开启时间控制
                    req.courseTask.beginTime = ReleaseControlHelp.GetNowTime(false);
                    req.courseTask.endTime = ReleaseControlHelp.GetNowTime(true);
                }
            }


            subTask subTask = new subTask
            {
                subTaskTitle = detailResp.mindMapName,
                contentId = detailResp.mindMapId,
                limitTime = releaseClass.LimitMin,
                subActivityType = "20",
                secondActivityType = "20",
                description = "",
                sequenceNo = 1,
                resourceList = new List<TaskResouce>
                {
                    new TaskResouce()
                },
                classList = new List<TaskSaveClass>()
            };
            TaskSaveClass gradeTaskSaveClas = new TaskSaveClass
            {
                classId = releaseClass.classId,
                isGroup = (releaseClass.isGroup) ? "1" : "0",
                publishType = "0",
                canReSubmit = (CanResubmit() ? "1" : "0"),
                groupList = new List<TaskGroup>()
            };

            // Groups whose Students list is null are skipped, and only groups with at least one
            // checked student are sent, each with only its checked students. For example, a group
            // with 3 students of whom 1 is checked is sent with 1 student, and a group with none
            // checked is omitted. If nothing is checked, groupList is empty but the request is
            // still sent.
            foreach (ReleaseGroup releaseGroup in releaseClass.Groups)
            {
                if (releaseGroup.Students == null) continue;
                //判断没有选择学生，则不提交这个小组，如果小组有选中学生则添加
                if (releaseGroup.Students.Any(s => s.IsChecked))
                {
                    TaskGroup taskGroup = new TaskGroup();
                    taskGroup.groupId = releaseGroup.groupId;
                    taskGroup.student4GroupList = new List<TaskGroupStudent>();
                    foreach (StudentInfoBase student in releaseGroup.Students)
                    {
                        if (student.IsChecked)
                        {
                            taskGroup.student4GroupList.Add(new TaskGroupStudent
                            {
                                studentId = student.studentId
                            });
                        }
                    }
                    gradeTaskSaveClas.groupList.Add(taskGroup);
                }
            }

            subTask.classList.Add(gradeTaskSaveClas);

            req.courseTask.subTaskList = new List<subTask>
            {
                subTask
            };


            //默认发布到“全年级”
            req.courseTask.classList = new List<TaskSuitClass>();
            TaskSuitClass taskSuitClass = new TaskSuitClass();
            taskSuitClass.classId = releaseClass.classId;
            taskSuitClass.taskView = "1";
            req.courseTask.classList.Add(taskSuitClass);



            AddOrUpdateTaskResp resp;
            string message;
            var re = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>().GetJsonData(req, out resp, out message);
            // Failure is logged with the server message, and the caller gets only false.
            if (!re)
            {
                Log.Write(Log.LogType.Error, "发布思维导图出错", message, "");
                return false;
            }
            // As in PushMindMapToAll, the classroom loads the created task asynchronously, and a
            // missing teach center service still returns true.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom) //上课端
            {
                ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                if (teachCenterService == null)
                {
                    return true;
                }
                DispatcherUtils.BeginInvoke(() => teachCenterService.LoadTask(resp.courseTaskId));
            }
            return true;
        }

        /// <summary>
        /// 获取思维导图详情
        /// </summary>
        /// <param name="mindMapId">思维导图Id</param>
        /// <param name="returnObj">返回对象</param>
        /// <param name="isPushQuery">是否查询最新推送</param>
        /// <param name="isSynced">是否同步，默认true</param>
        /// <param name="taskRecordPutId">资源位Id</param>
        /// <returns>请求结果</returns>
        public bool GetMindMapDetail(string mindMapId, out GetMindMapDetailResp returnObj, bool isPushQuery, bool isSynced = true, string taskRecordPutId = "")
        {
            // returnObj is null on the empty-id path, so the server is not called for an empty id.
            returnObj = null;
            if (string.IsNullOrEmpty(mindMapId))
            {
                return false;
            }
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetMindMapDetailReq, GetMindMapDetailResp>();
            GetMindMapDetailReq req = new GetMindMapDetailReq()
            {
                mindMapId = mindMapId,
                isPushQuery = isPushQuery ? "1" : "2",
                putId = taskRecordPutId
            };
            try
            {
                GetMindMapDetailResp resp;
                // isSynced is passed through to the JSON service, so callers can ask for a call
                // that is not synchronous.
                var result = service.GetJsonData(req, out resp, isSynced);
                // The response is handed back even when the call fails, so the caller can inspect
                // serverResult.
                returnObj = resp;
                if (!result)
                {
                    // The server's message is logged when there is a response, and a localized
                    // failure text when there is none.
                    string message = resp == null
                                         ? LanguageFactory.GetStringByKey("MindMap_GetMindmapDetailsFailure")
                                         : resp.serverResult.resultMessage;
                    Log.Write(Log.LogType.Error, "异常信息：", message, null);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the call or from reading the response is logged and turned
                // into false; returnObj keeps whatever was assigned before the throw.
                Log.Write(Log.LogType.Error, "异常信息：", ex.ToString(), null);
            }
            return false;
        }

       
        

        /// <summary>
        /// 获取思维导图推送活动详情
        /// </summary>
        /// <param name="mindMapId"></param>
        /// <param name="putId"></param>
        /// <param name="classId"></param>
        /// <param name="returnObj"></param>
        /// <returns></returns>
        public bool GetMindMapPushActivityDetail(string mindMapId, string putId, string classId, out GetMindMapPushActivityDetailVM returnObj)
        {
            returnObj = null;
            GetMindMapPushActivityDetailResp resp;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetMindMapPushActivityDetailReq, GetMindMapPushActivityDetailResp>();
            GetMindMapPushActivityDetailReq req = new GetMindMapPushActivityDetailReq()
            {
                mindMapId = mindMapId,
                classId = classId,
                putId = putId
            };
            // The id is checked after the request is built. An empty id logs an error, shows a
            // popup and returns false without calling the server.
            if (string.IsNullOrEmpty(req.mindMapId))
            {
                Log.Write(Log.LogType.Error, "需要推送的思维导图id为空", "", "");
                DispatcherUtils.Invoke(() =>
                                        MsgBoxService.ShowPopupMsg(
                                            MindMapLanguage.LanguageKeys.MindMap_FailedObtainDetailsPush, true));
                return false;
            }
            var re = service.GetJsonData(req, out resp);
            if (!re)
            {
                // A server result code of -1 shows the server's own message. Every other failure
                // shows the localized failed-to-obtain text.
                if (resp != null && resp.serverResult != null && resp.serverResult.resultCode == -1)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true));
                    return false;
                }
                DispatcherUtils.Invoke(
                    () =>
                    MsgBoxService.ShowPopupMsg(MindMapLanguage.LanguageKeys.MindMap_FailedObtainDetailsPush,
                                               true));
                return false;
            }
            // The response is wrapped in a view model only on success, so returnObj stays null on
            // every failure path.
            returnObj = new GetMindMapPushActivityDetailVM(resp);
            return true;
        }

        /// <summary>
        /// 获取思维导图推送监控数据
        /// </summary>
        /// <param name="pushId"></param>
        /// <param name="returnObj"></param>
        /// <returns></returns>
        public bool MonitorPushMindMap(string pushId, out MonitorPushMindMapResp returnObj)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MonitorPushMindMapReq, MonitorPushMindMapResp>();
            // The query filters on a single condition, pushId, with the operator string produced
            // from OperatorEnum.Add.
            MonitorPushMindMapReq req = new MonitorPushMindMapReq()
            {
                searchConditionList = new List<SearchCondition>()
                {
                    new SearchCondition()
                    {
                        key="pushId",
                        @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Add),
                        value = pushId
                    }
                }
            };
            string message;
            // returnObj is whatever the service produced, so it can be non-null even when result
            // is false.
            var result = service.GetJsonData(req, out returnObj, out message);
            if (!result)
            {
                // The response text, if any, is logged together with the service message under the
                // method name.
                string retObj = returnObj == null ? "" : returnObj.ToString();
                Log.Write(Log.LogType.Error, retObj, message, "MonitorPushMindMap");
            }
            return result;
        }

        /// <summary>
        /// 获取思维导图推送结果列表
        /// </summary>
        /// <param name="pushId"></param>
        /// <param name="students"></param>
        /// <param name="resultRsp"></param>
        /// <returns></returns>
        public bool GetPushMinMapResultList(string pushId, List<string> students, out GetPushMindMapResultListResp resultRsp)
        {
            // Results are filtered by pushId and limited to the given student ids.
            GetPushMindMapResultListReq req = new GetPushMindMapResultListReq()
            {
                searchConditionList = new List<SearchCondition>() { 
                    new SearchCondition(){
                        key="pushId",
                        @operator=EnumUtils.EnumToString(SearchCondition.OperatorEnum.Add),
                        value=pushId
                    } },
                studentIdList = students
            };
            string message;
            var result =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPushMindMapResultListReq,
                    GetPushMindMapResultListResp>().GetJsonData(req, out resultRsp, out message);
            // On failure the response text and the message are logged, and the possibly partial
            // response is still returned through resultRsp.
            if (!result)
            {
                string retObj = resultRsp == null ? "" : resultRsp.ToString();
                Log.Write(Log.LogType.Error, retObj, message, "GetPushMinMapResultList");
            }
            return result;
        }

        #endregion
        #region 本地下载文件
        /// <summary>
        /// 本地下载文件
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public string GetMindMapDataFile(string dirPath)
        {
            // The archive sits beside the folder with ".zip_mm" appended, for example folder
            // "maps\abc" pairs with archive "maps\abc.zip_mm".
            var zipPath = dirPath + ".zip_mm";
            if (Directory.Exists(dirPath))//文件夹存在
            {
                // A mind map file is any file whose extension contains "twmmap".
                var file = new DirectoryInfo(dirPath).GetFiles().Any(o => o.Extension.Contains("twmmap"));
                if (!file)//不存在放打包文件
                {
                    // A folder without a mind map file needs the archive. The folder is deleted
                    // before extraction so old contents do not mix with the extracted ones.
                    if (!File.Exists(zipPath)) return string.Empty;
                    //解压
                    IExtractService extractService = BusinessFactory.GetInstance().GetExExtractService();
                    FileUtils.DeleteDir(dirPath);//清零
                    extractService.ExtractFileSync(zipPath, dirPath);
                }
                // The first matching file in the folder is returned as a full path; when there are
                // several, which one is returned depends on GetFiles order.
                var retFile = new DirectoryInfo(dirPath).GetFiles().FirstOrDefault(o => o.Extension.Contains("twmmap"));
                if (retFile != null && retFile.Extension.Contains("twmmap"))
                {
                    return retFile.FullName;
                }
            }
            else//文件夹不存在
            {
                // With no folder, the archive is extracted into a new folder if it exists;
                // otherwise an empty string is returned.
                if (!File.Exists(zipPath)) return string.Empty;
                //解压
                IExtractService extractService = BusinessFactory.GetInstance().GetExExtractService();
                FileUtils.DeleteDir(dirPath);//清零
                extractService.ExtractFileSync(zipPath, dirPath);
                var retFile = new DirectoryInfo(dirPath).GetFiles().FirstOrDefault(o => o.Extension.Contains("twmmap"));
                if (retFile != null && retFile.Extension.Contains("twmmap"))
                {
                    return retFile.FullName;
                }
            }
            // An empty string means no mind map file could be found or produced.
            return string.Empty;
        }

        /// <summary>
        /// 本地文件下载
        /// </summary>
        /// <param name="url"></param>
        /// <param name="onComplated"></param>
        /// <param name="reserve"></param>
        public void DownloadUnzipFile(string url, ResourceCompletedEventHandler onComplated, object reserve = null)
        {
            // The download is described as one hot point of type FLATDIAGRAM holding a single
            // non-stream TGZ file at the given remote path.
            HotPointInfo info = new HotPointInfo
            {
                Type = HotType.FLATDIAGRAM,
                FileList = new List<HotFileInfo>()
                {
                    new HotFileInfo()
                    {
                        FileFormat = FormatType.TGZ,
                        isStreamFile="0",
                        RemotePath = url
                    }
                }
            };
            //现在没有进度条需求，如有需要，则设置进度条
            IResourceFlowService resourceFlowService = FlowFactory.GetResourceFlowService();
            // The caller's handler is attached before RunAsync starts, so it receives the
            // prepare-complete event of this run.
            resourceFlowService.ResourcePrepareComplete += onComplated;
            // The flow runs the Unzip path with default show type and level, and reserve is passed
            // through unchanged.
            resourceFlowService.RunAsync(info, ResourceFlowEnum.Unzip, default(ResourceShowType), reserve, default(ResourceLevel));
        }
        #endregion
    }
}
