/*
 * Publishes a resource to a class as a course task. The public PushResource refuses offline and
 * preview modes with a message, converts the storage object to a ResourceInfo, accepts five
 * HotType values and hands the resource to PushResourceInternal on a fresh PushService. Without
 * grouping, the private PushResource builds a timed request for the context's class and sends it
 * at once. With grouping, a PublicService is given a submit handler: group_SubmitEvent reads the
 * stored _resourceInfo and passes the chosen ReleaseClass to PushNewResource. Both sending paths
 * build the request through CreateReq, GetActivityTypes and GetTaskReouce.
 */
using System;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Windows;

using AddinService.Model.Resource;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.CommonUIControl.ReleaseControl;
using AddinService.Interface.Context;
using System.Linq;
using System.Collections.Generic;
using AddinService.Interface.BusinessCommon;
using ResourcePlayer = AddinService.Enum.ResourcePlayer;


namespace RalmeNix.CommonUIControl.PushManger
{
   public class PushService
    {
        /// <summary>
        /// Set by PushResourceInternal and read later by group_SubmitEvent when PublicService fires
        /// its submit callback, so it must be set before the callback runs.
        /// </summary>
        ResourceInfo _resourceInfo;
        public const int DefaultLimitTime=15;

        /// <summary>
        /// 发布资源
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="context"></param>
        /// <param name="owner"></param>
        public void PushResource(object storage, IContext context, Window owner, bool needGroup, 
            bool needReceipt = false)
        {
            if (context.TeachModel == TeachModel.OfflineTeach)//离线模式时，推送按钮置灰不能点击，发布主题资源时给予弹窗提示离线模式下不能推送资源
            {
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // Preview mode is refused the same way; both mode checks run before any conversion, so
            // nothing is converted or sent.
            if (context.TeachModel == TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_CantPushPreview, LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // A null result from Convert ends the call with no message.
            var resource = FlowFactory.ResourceInfoService().Convert(storage);
            if (resource != null)
            {
                // Only these five types can be pushed; any other type throws an exception whose
                // localized message carries the resource title and type, so callers must be ready
                // to catch it.
                switch (resource.TypeInfo.TypeHot)
                {
                    case HotType.OnlineResource:
                    case HotType.AddAttach:
                    case HotType.在线网站:
                    case HotType.特色资源:
                    case HotType.微课推送:
                        {
                            // A new instance per push gives each push its own _resourceInfo and
                            // its own group_SubmitEvent binding.
                            var p = new PushService();
                            p.PushResourceInternal(resource, context, needGroup, true);
                        }
                        break;
                    default:
                        throw new Exception(string.Format(Language.LanguageFactory.LanguageKeys.CommonUIControl_UnableRecognize, resource.Title,
                            resource.TypeInfo.TypeHot));
                }
            }
        }

        /// <summary>
        /// 检查活动类型是否需要截止时间
        /// 所有活动都需要截至时间
        /// </summary>
        public bool HasFinishTime(HotType hotType)
        {
            // The hotType argument is not examined; the answer is true for every value.
            return true;
        }

        /// <summary>
        /// 检查活动类型是否需要限定答题时间
        /// 所有活动都需要限定答题时间
        /// </summary>
        public bool HasLimitAnswerTime(HotType hotType)
        {
            // Like HasFinishTime, this ignores hotType and always returns true.
            return true;
        }

        /// <summary>
        /// 获得默认截至时间
        /// </summary>
        public string DefaultFinishTime
        {
            get
            {
                // Built from the system time service rather than the local clock, then moved one
                // day ahead, so a current time of 09:30 yields 09:30 on the next day.
                var now = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                now=now.AddDays(1);
                return now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// 获取班级内学生列表
        /// </summary>
        /// <param name="classId"></param>
        /// <param name="resp"></param>
        public bool GetStudents(string classId, out GetClassStudentsResp resp)
        {
            // The request carries only the class id.
            var req = new GetClassStudentsReq()
            {
                classId = classId
            };
            string err;
            IService<GetClassStudentsReq, GetClassStudentsResp> service =
                   BusinessLaunchCommonFactory.GetInstance().GetJsonDataService < GetClassStudentsReq, GetClassStudentsResp>();

            // The returned flag reports success; resp is filled by the JSON service, and the error
            // text is discarded.
            return service.GetJsonData(req, out resp, out err, true);
            
        }
        private void PushResourceInternal(ResourceInfo resource, IContext context, bool needGroup,
            bool needReceipt = false)
        {
            _resourceInfo = resource;
            // Without grouping, PublicService is skipped and the resource goes straight to the
            // context's class, with allowRepeatSubmit passed as true so canReSubmit becomes "1".
            if (!needGroup)
            {
                PushResource(resource, "", null, true, true);

                return;
            }

            HotType hotType;
            // 在线网站 and 特色资源 are shown to PublicService as OnlineResource; GetActivityTypes later
            // still reads the resource's own TypeHot.
            if (resource.TypeInfo.TypeHot == HotType.在线网站 || resource.TypeInfo.TypeHot == HotType.特色资源)
            {
                hotType = HotType.OnlineResource;
            }
            else
            {
                hotType = resource.TypeInfo.TypeHot;
            }

            // Computed once and captured by the SetCfgHandle lambda below; a video URI, for
            // example, makes it true and so disables repeat submission.
            var isNoAllRepeatSumbit = NormalResourceHelper.CanNotRepeatSubmit(resource);

            // 分组数据绑定
            var service = new PublicService(context,
                hotType,
                resource.Title);
            // SubmitHandle is assigned, replacing any earlier handler, while SetCfgHandle is added
            // to with +=.
            service.SubmitHandle = group_SubmitEvent;
            service.SetCfgHandle += (sender, args) =>
            {
                // A null SystemCfg is left untouched; otherwise the flag is only ever switched off
                // here, never on.
                if (isNoAllRepeatSumbit&&args.SystemCfg!=null)
                {
                    args.SystemCfg.AllowRepeatSumbitEnable = false;
                }
            };
            // Normal teaching prepares the push from the resource owner; other environments need
            // the VncInfo class and return silently without it.
            if (context.Environment == ResourcePlayer.ResourceEnvironment.NormalTeaching)
            {
                service.PrepareCenterNormalPush(_resourceInfo.Owner, null);
            }
            else
            {
                if (context.VncInfo == null) return;

                var classInfo = new ClassInfoBase
                {
                    classId = context.VncInfo.classId,
                    className = context.VncInfo.className
                };
                service.TeachCenterNomalPush(classInfo);
            }
        }

        private void group_SubmitEvent(object sender, SubmitArgs args)
        {
            var groupIds = string.Empty;
            var student4groupIds = new List<string>();
            // When CurrentClass or its Groups is null, the group scan is skipped and
            // PushNewResource is still called, which returns on a null class.
            if (args.CurrentClass != null&&args.CurrentClass.Groups!=null)
            {
                var groups =
                    args.CurrentClass.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0).ToList();

                // If the class has groups but none is checked with students, nothing is pushed at
                // all.
                if (groups.Count <= 0) return;

                foreach (var group in groups)
                {
                    var students = group.Students.Where(s => s.IsChecked).ToList();
                    if (students.Count != 0)
                    {
                        foreach (var student in students)
                        {
                            if(student.IsChecked)
                            student4groupIds.Add(student.studentId);
                        }
                    }
                    // Each selected group adds its id and a trailing comma, so groups g1 and g2
                    // give "g1,g2,", trimmed below to "g1,g2".
                    groupIds = groupIds + @group.groupId + ",";
                }
                
            }
            // A class that does not allow grouping clears the group id list.
            if (args.CurrentClass != null && !args.CurrentClass.AllowGroup)
                groupIds = "";
            else
            {
                if (groupIds != string.Empty)
                    groupIds = groupIds.Substring(0, groupIds.LastIndexOf(",", StringComparison.Ordinal));
            }
            PushNewResource(_resourceInfo, args.CurrentClass);

        }


        /// <summary>
        /// Builds the request from the ReleaseClass chosen through PublicService; a null class or
        /// resource returns silently with no message.
        /// </summary>
        private void PushNewResource(ResourceInfo resourceInfo=null, ReleaseClass releaseClass=null)
        {
            if (releaseClass == null)
                return;
            if (resourceInfo == null)
                return;
            string msgTip;
            string activityType, subActivityType, secondActivityType;
            GetActivityTypes(resourceInfo, out activityType, out subActivityType, out secondActivityType);
            var req = CreateReq(activityType);
            req.courseTask.taskTitle = resourceInfo.Title;
            //If withTimeFlag is set true, the beginTime and endTime should not be null
            req.courseTask.timeActivity = releaseClass.TimeActivity;
            // Begin and end times are copied only when TimeActivity is exactly "1"; any other
            // value is still sent as timeActivity, with both times left unset.
            if (!string.IsNullOrEmpty(releaseClass.TimeActivity)&&releaseClass.TimeActivity=="1")
            {
                req.courseTask.beginTime = releaseClass.ReleaseTime;
                req.courseTask.endTime = releaseClass.FinishedTime;
            }
            var subtask = new subTask
            {
                contentId = resourceInfo.Id,
                subActivityType = subActivityType,
                secondActivityType = secondActivityType,
            };
            // The class's AllowRepeatSumbit becomes canReSubmit "1" or "0".
            var classdo = releaseClass.AllowRepeatSumbit;
            subtask.description = "";
            subtask.sequenceNo = 1;
            subtask.subTaskTitle = resourceInfo.Title;
            // The answer time limit comes from the class's LimitMin.
            subtask.limitTime = releaseClass.LimitMin;
            subtask.resourceList = new List<TaskResouce>();
            if (resourceInfo != null)
            {
                subtask.resourceList.Add(GetTaskReouce(resourceInfo));
            }
            subtask.classList = new List<TaskSaveClass>();
            var @class = new TaskSaveClass
            {
                classId = releaseClass.classId,
                isGroup = releaseClass.isGroup?"1":"0", 
                publishType="0", 
                canReSubmit = classdo?"1":"0", 
                isAllowEval = "0", 
                groupList = new List<TaskGroup>(),
            };
            // Groups without a checked student are skipped; each included group lists only its
            // checked students, so a group of three with two checked yields a TaskGroup with two
            // entries.
            if (releaseClass.Groups != null)
            foreach (var group in releaseClass.Groups)
            {
                if (group.Students == null || group.Students.Count(s => s.IsChecked) == 0)
                {
                    continue;
                }
                var group1 = new TaskGroup
                {
                    groupId = group.groupId,
                    student4GroupList = new List<TaskGroupStudent>(),
                };
                foreach (var s in group.Students.Where(s => s.IsChecked))
                {
                    group1.student4GroupList.Add(new TaskGroupStudent
                    {
                        studentId = s.studentId
                    });
                }
                @class.groupList.Add(group1);
            }
            subtask.classList.Add(@class);

            req.courseTask.subTaskList = new List<subTask> { subtask };

            req.courseTask.classList = new List<TaskSuitClass>();
            // The class appears twice in the request: inside the subtask with group data, and in
            // the task's class list with taskView "1".
            var classReq = new TaskSuitClass { classId = releaseClass.classId, taskView = "1" };
            req.courseTask.classList.Add(classReq);

            var service = BusinessFactory.GetInstance().GeTeachControlMessageService();

            AddOrUpdateTaskResp resp;
            // The service returns a success flag and a tip message, and fills resp with the server
            // reply.
            var result = service.PushNewResource(resourceInfo, out msgTip, req,out resp);
            if (!result)
            {
                MsgBoxService.ShowMsg(msgTip, LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                // When the reply status is "3", no popup or reload follows; any other status shows
                // the tip and, in the teach center, reloads the task.
                if ("3" != resp.status)
                {
                    MsgBoxService.ShowPopupMsg(msgTip, true);
                    if (ContextService.AddInDataCtx.Environment == ResourcePlayer.ResourceEnvironment.TeachCenter)
                    {
                        var ser = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (ser == null) return;
                        // LoadTask is queued through DispatcherUtils.BeginInvoke with the new
                        // courseTaskId; a missing ITeachCenterService ends the method quietly.
                        DispatcherUtils.BeginInvoke(() => { ser.LoadTask(resp.courseTaskId); });
                    }
                }
            }
        }
        /// <summary>
        /// Sends an ungrouped task straight to the class in ContextService.AddInDataCtx.VncInfo;
        /// resourceInfo must be non-null, since its Title and Id are read before anything else.
        /// </summary>
        private void PushResource(ResourceInfo resourceInfo = null, string groupIds = "", List<string> students = null,
            bool needReceipt = false, bool allowRepeatSubmit = true,string classid=null)
        {
            var service = BusinessFactory.GetInstance().GeTeachControlMessageService();
            string msgTip;
            string activityType, subActivityType, secondActivityType;
            GetActivityTypes(resourceInfo, out activityType, out subActivityType, out secondActivityType);
            var req = CreateReq(activityType);
            req.courseTask.taskTitle = resourceInfo.Title;
            // The time window is always on, spanning ReleaseControlHelp.GetNowTime() to
            // GetNowTime(true).
            req.courseTask.timeActivity = "1";
            req.courseTask.beginTime = ReleaseControlHelp.GetNowTime();
            req.courseTask.endTime = ReleaseControlHelp.GetNowTime(true);
            var subtask = new subTask
            {
                contentId = resourceInfo.Id,
                subActivityType = subActivityType,
                secondActivityType = secondActivityType,
            };
            subtask.description = "";
            subtask.sequenceNo = 1;
            subtask.subTaskTitle = resourceInfo.Title;
            subtask.resourceList = new List<TaskResouce>();
            if (resourceInfo != null)
            {
                subtask.resourceList.Add(GetTaskReouce(resourceInfo));
            }
            subtask.classList = new List<TaskSaveClass>();
            // Unlike PushNewResource, this class entry has isGroup "0", no group list, and
            // isAllowEval "1".
            var @class = new TaskSaveClass
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                isGroup = "0",
                publishType = "0",
                canReSubmit = allowRepeatSubmit ? "1" : "0",
                isAllowEval = "1"
            };

            req.courseTask.subTaskList = new List<subTask> { subtask };

            req.courseTask.classList = new List<TaskSuitClass>();
            // Adding the class after subTaskList is set still reaches the request, because the
            // list holds this same subtask object.
            subtask.classList.Add(@class);
            var classReq = new TaskSuitClass { classId = ContextService.AddInDataCtx.VncInfo.classId, taskView = "1" };
            req.courseTask.classList.Add(classReq);


            AddOrUpdateTaskResp resp;
            var result = service.PushNewResource(resourceInfo, out msgTip, req,out resp);
            // Success handling depends on the environment: normal teaching shows a popup, while
            // others close AiPopupWin, and the teach center also reloads the new task.
            if (result)
            {
                if (ContextService.AddInDataCtx.Environment == ResourcePlayer.ResourceEnvironment.NormalTeaching)
                {
                    MsgBoxService.ShowPopupMsg(msgTip, LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    AiPopupWin.Close();
                    if (ContextService.AddInDataCtx.Environment == ResourcePlayer.ResourceEnvironment.TeachCenter)
                    {
                        var ser = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (ser == null) return;
                        DispatcherUtils.BeginInvoke(() => { ser.LoadTask(resp.courseTaskId); });
                    }
                }
            }
            else
            {
                MsgBoxService.ShowMsg(msgTip, LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        /// <summary>
        /// 创建添加任务请求
        /// </summary>
        /// <returns></returns>
        private AddOrUpdateTaskReq CreateReq( string activityType = "3")
        {
            // Reads CurrentLessonPackage from the shared context, so a lesson package must be
            // loaded first; sectionType "4" and taskType "1" are fixed for every push.
            var req = new AddOrUpdateTaskReq
            {
                courseTask = new CourseTaskInfoSave
                {
                    subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                    courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                    sectionType = "4",
                    createTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss"),
                    taskType = "1",
                    activityType = activityType,
                }
            };
            return req;
        }
        private void GetActivityTypes(ResourceInfo resourceInfo, out string activityType, out string subActivityType, out string secondActivityType)
        {

            // A missing resource or type falls back to the same codes as the default branch, so
            // CreateReq's default "3" matches this fallback.
            if (resourceInfo == null|| resourceInfo.TypeInfo==null)
            {
                activityType = "3";
                subActivityType = "3";
                secondActivityType = "3";
                return;
            }
            // All three codes are always set to the same value; 特色资源 gives "90" for each, and 在线浏览
            // gives "24".
            switch (resourceInfo.TypeInfo.TypeHot)
            {
                case HotType.特色资源:
                    activityType = "90";
                    subActivityType = "90";
                    secondActivityType = "90";
                    break;
                case HotType.在线浏览:
                    activityType = "24";
                    subActivityType = "24";
                    secondActivityType = "24";
                    break;
                default:
                    activityType = "3";
                    subActivityType = "3";
                    secondActivityType = "3";
                    break;
            }
        }

        /// <summary>
        /// 获得任务资源
        /// </summary>
        /// <returns></returns>
        private TaskResouce GetTaskReouce(ResourceInfo resourceInfo)
        {
            // RemoteUri wins when non-empty, else the local Uri; UriInfo must be non-null, and the
            // chosen path feeds both localPath and the file format.
            var path = String.IsNullOrEmpty(resourceInfo.UriInfo.RemoteUri) ? resourceInfo.UriInfo.Uri : resourceInfo.UriInfo.RemoteUri;
            var item = new TaskResouce
            {
                contentId = resourceInfo.Id,
                contentNo = resourceInfo.No,
                contentName = resourceInfo.Title,
                contentKey = resourceInfo.EncryptInfo!=null&& resourceInfo.EncryptInfo.ContentKey != null ? resourceInfo.EncryptInfo.ContentKey : null,
                contentType = "3",
            };
            // The sub content type is derived from the fixed contentType "3" and an empty second
            // argument, so it is the same for every resource.
            item.subContentType = BusinessFactory.GetInstance().GetResourceTypeService().ResourcesTypeToSubContentType(item.contentType, "");
            item.encryptStatus = resourceInfo.EncryptInfo != null && resourceInfo.EncryptInfo.EncryptState != null ? resourceInfo.EncryptInfo.EncryptState.ToString() : null;
            // 微课推送 resources take their format from TypeInfo.FileExtension; all others derive it
            // from the chosen path through FileHelper.GetFileExtNonePoint.
            if (resourceInfo.TypeInfo != null && resourceInfo.TypeInfo.TypeHot == HotType.微课推送)
            {
                item.fileFormat = resourceInfo.TypeInfo.FileExtension;
            }
            else
            {
                item.fileFormat = FileHelper.GetFileExtNonePoint(path);
            }
            item.fileList = new List<TaskAttachmentFileInfo>
            {
                new TaskAttachmentFileInfo
                {
                    localPath = path,
                    fileId = resourceInfo.Id,
                    fileName = resourceInfo.Title,
                    type = "1",
                    isStreamFile = (resourceInfo.UriInfo.IsStream ? "1" : "0")
                }
            };
            return item;
        }
    }
}
