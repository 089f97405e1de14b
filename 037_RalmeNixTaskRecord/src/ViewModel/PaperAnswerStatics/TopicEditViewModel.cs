/*
 * Builds a discussion task from question data and publishes it as a class task. SetResourceInfo
 * takes a CreateTopicParam from the resource's AddInfo.Reserve and narrows a parent question to
 * one child question. It then calls LoadTaskInfo, which builds TaskInfo: a timestamped title, XAML
 * content converted from the question's HTML, and the question's attachments as topic resources.
 * ReleaseTopicCommand runs ReleaseTopic, which reads TaskInfo, so SetResourceInfo has to run
 * first. ReleaseTopic turns the content back into HTML, builds an AddOrUpdateTaskReq and sends it
 * asynchronously to ReleaseTopicCallBack. PaperDetials is separate: it fetches a question's detail
 * synchronously by resource id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.PublicBaseClass;
using AddinService.Model.Paper;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    /// <summary>
    /// 教辅发布话题ViewModel
    /// </summary>
    [ResourceContract(TypeHot = HotType.QuestionConvertTopic, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit)]
    [ResourceContract(TypeHot = HotType.QuestionConvertTopic, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Edit)]
    [ResourceContract(TypeHot = HotType.PaperCreateTopic, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.PaperCreateTopic)]
    public class TopicEditViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable
    {
        #region 私有字段

        /// <summary>
        /// 任务实体
        /// </summary>
        private Task _taskInfo = null;

        /// <summary>
        /// 试题详情
        /// </summary>
        private GetQuestionDetailResp.Question _questionDetail = null;

        /// <summary>
        /// 资源类型
        /// </summary>
        public const string ResourceType = "10";

        #endregion

        #region 公开属性

        /// <summary>
        /// 任务实体
        /// </summary>
        public Task TaskInfo
        {
            get
            {
                return _taskInfo;
            }
            set
            {
                _taskInfo = value;
                // Raising the notification tells bindings that the whole task object was replaced,
                // as happens in LoadTaskInfo.
                RaisePropertyChanged("TaskInfo");
            }
        }

        /// <summary>
        /// 试题详情
        /// </summary>
        public GetQuestionDetailResp.Question QuestionDetail
        {
            get
            {
                return _questionDetail;
            }
            set
            {
                // Unlike TaskInfo, this setter raises no change notification, so bindings do not
                // refresh when the question is reassigned.
                _questionDetail = value;
            }
        }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 信息ID
        /// </summary>
        public string PublishId { get; set; }

        /// <summary>
        /// 资源属性
        /// </summary>
        public ResourceInfo ResourceDetail { get; set; }

        /// <summary>
        /// 发布事件
        /// </summary>
        public ICommand ReleaseTopicCommand { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TopicEditViewModel()
        {
            // The command has no checks of its own here; title validation and error handling
            // happen inside ReleaseTopic.
            ReleaseTopicCommand = new RelayCommand(ReleaseTopic);
        }

        #endregion

        #region 资源生命周期方法

        /// <summary>
        /// 设置资源属性
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            ResourceDetail = resourceInfo;
            // The title is overwritten with the localized create-discussion text, whatever the
            // caller passed in.
            resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_CreateDiscuss");
            // The type test also covers a null Reserve. Without a CreateTopicParam,
            // QuestionDetail, ClassId and PublishId keep their current values, and LoadTaskInfo
            // still runs.
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve is CreateTopicParam)
            {
                var param = resourceInfo.AddInfo.Reserve as CreateTopicParam;
                QuestionDetail = MakeUpQuestionDetail(param.ParentQuestion, param.QuestionDetail);
                ClassId = param.ClassId;
                PublishId = param.PublishId;
            }

            // LoadTaskInfo runs on both paths and builds TaskInfo from whatever QuestionDetail now
            // holds.
            LoadTaskInfo();
        }

        #endregion

        #region 下载方法

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Tells the host that nothing has to be fetched before showing this editor, because
            // the content is built from question data already in memory.
            return false;
        }

        #endregion

        #region 数据处理

        /// <summary>
        /// 构建试题数据，将大题库和子题库组合起来
        /// </summary>
        /// <param name="parentQuestion"></param>
        /// <param name="childQuestion"></param>
        /// <returns></returns>
        private GetQuestionDetailResp.Question MakeUpQuestionDetail(GetQuestionDetailResp.Question parentQuestion, GetQuestionDetailResp.Question childQuestion)
        {
            // With no parent the child is returned as is. For example, a standalone question
            // passes a null parent and its own detail as the child.
            if (parentQuestion == null)
                return childQuestion;

            // If the parent has no child list, or no child was given, the parent itself is
            // returned uncopied and with all of its children.
            if (CollectionUtils.IsEmpty(parentQuestion.childquestionlist) ||
                childQuestion == null)
                return parentQuestion;
            // The child list is trimmed on the object returned by CopyObject rather than on
            // parentQuestion itself.
            var question = JsonConvertUtils.CopyObject<GetQuestionDetailResp.Question>(parentQuestion);
            GetQuestionDetailResp.Childquestionlist currchild = null;
            foreach (var item in question.childquestionlist)
            {
                // The match is by childid against the child's questionid; if several entries
                // match, the last one wins.
                if (item.childid == childQuestion.questionid)
                    currchild = item;
            }
            // Example: with children A, B and C, and B's childid equal to
            // childQuestion.questionid, the result holds the parent's stem with only B under it.
            question.childquestionlist.Clear();
            question.childquestionlist.Add(currchild);
            return question;
        }

        /// <summary>
        /// 加载任务信息
        /// </summary>
        public void LoadTaskInfo()
        {
            // The question is rendered to topic HTML, and GetImageHttpSrc then processes its image
            // sources before the HTML is turned into editable XAML below.
            var txtContent = QuestionConvertToEdit.GetImageHttpSrc(QuestionConvertTopicInfoHelp.QuestionConvertTopic(QuestionDetail));

            Task task = new Task();
            task.sequence = "0";
            // The format string gets two values: an eight-digit yyyyMMdd day and a four-digit
            // 24-hour HHmm time taken from the local clock.
            task.taskTitle = string.Format(LanguageFactory.GetStringByKey("TaskRecord_QuestionDiscuss"),
                DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmm"));
            // Starting with an empty collection keeps topicResourceList non-null when the question
            // has no attachments.
            task.topicResourceList = new System.Collections.ObjectModel.ObservableCollection<TopicResource>();
            task.content = HtmlToXamlConverter.ConvertHtmlToXaml(txtContent, true, false, false, false);


            // TaskInfo is assigned before the attachments are gathered, so the editor already has
            // a title and content if the early return below is taken.
            TaskInfo = task;

            // The normal-resource attachment limit from global configuration is passed straight
            // through to GetFilelists.
            int attachLimit = BusinessFactory.GetInstance().GetGlobalConfigService().AttachLimitNormalRes;
            var filelist = QuestionConvertTopicInfoHelp.GetFilelists(_questionDetail, attachLimit);
            // When there are no files, the empty collection from above stays in place.
            if (filelist == null || filelist.Count <= 0) return;

            // A fresh collection replaces the empty one, and attachments are added in the order
            // GetFilelists returns them.
            TaskInfo.topicResourceList = new System.Collections.ObjectModel.ObservableCollection<TopicResource>();
            foreach (var item in filelist)
            {
                TaskInfo.topicResourceList.Add(new TopicResource()
                {
                    contentName = item.filename,
                    contentId = item.fileId,
                    fileList = new List<FileList>()
                     {
                        new FileList()
                        {
                          // The same fileId serves as both the resource's contentId and its single
                          // file's id; format is the local path's extension without the dot.
                          fileId = item.fileId,
                          fileName = item.filename,
                          format = FileUtils.GetFileExtNonePoint(item.localpath),
                          localPath = item.localpath,
                          type = item.type,
                          streamPath = item.streamPath
                        }
                    }
                });
            }
        }

        #endregion

        #region 发布

        /// <summary>
        /// 发布话题
        /// </summary>
        private void ReleaseTopic()
        {
            string content = "";
            // The target class is read from the add-in context's VncInfo, and the same id goes
            // into both class lists of the request.
            string classId = ContextService.AddInDataCtx.VncInfo.classId;
            // With empty editor content, no conversion runs and an empty description is sent.
            if (!string.IsNullOrEmpty(TaskInfo.content))
            {
                try
                {
                    var imageOssService = BusinessFactory.GetInstance().GetImageService();
                    // The edited XAML is converted back to HTML, then SaveImageList processes the
                    // images inside it. Any failure aborts publishing with an error box, and no
                    // request is sent.
                    content = XamlToHtmlConverter.ConvertXamlToHtml(TaskInfo.content);
                    content = imageOssService.SaveImageList(content);
                }
                catch (Exception ex)
                {
                    // The exception's message is appended to the localized failure prefix.
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_PublishGroupDiscussFail") + ex.Message, MsgButton.OK,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Modal);
                    return;
                }
            }
            //讨论组任务参数 
            var req = new AddOrUpdateTaskReq()
            {
                courseTask = new CourseTaskInfoSave()
                {
                    subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                    courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                    createTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss"),
                    activityType = "9",
                    sectionType = "4", //上课段
                    taskType = "1",
                    taskTitle = TaskInfo.taskTitle,
                    timeActivity = "1",
                    beginTime = ReleaseControlHelp.GetNowTime(false),
                    endTime = ReleaseControlHelp.GetNowTime(true),
                    subTaskList = new List<subTask>()
                    {
                        new subTask()
                        {
                            // The description carries the HTML produced above, after SaveImageList
                            // has processed it.
                            description = content,
                            secondActivityType = "9",
                            sequenceNo = 1,
                            subActivityType = "9",
                            subTaskTitle = TaskInfo.taskTitle,
                            limitTime = 0,
                            classList = new List<TaskSaveClass>()
                            {
                                new TaskSaveClass()
                                {
                                    // These string flags are sent exactly as the service's request
                                    // model expects them.
                                    canReSubmit = "0",
                                    classId = classId,
                                    isAllowEval = "1",
                                    isGroup = "0",
                                    publishType = "0",
                                },
                            },
                            resourceList = ConvertResourceInfos(),
                        },
                    },
                    classList = new List<TaskSuitClass>()
                           {
                                new TaskSuitClass()
                                {
                                    classId = classId,
                                    taskView = "1",
                                    isGroup = "0",
                                },
                           },
                }
            };

            // The title check comes after the request is built, so image processing has already
            // run by the time an empty or whitespace-only title is rejected. The title can differ
            // from the generated one if the editor changed it.
            if (IsNullOrWhiteSpace(req.courseTask.taskTitle))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_TopicTitleCantEmpty"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                        ShowModes.Modal);
                return;
            }
            // The call returns at once, and the outcome arrives in ReleaseTopicCallBack.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>()
                   .GetJsonData(req, ReleaseTopicCallBack, true);
        }

        /// <summary>
        /// 转换任务数据为接口使用的格式
        /// </summary>
        /// <returns></returns>
        private List<TaskResouce> ConvertResourceInfos()
        {
            // An empty or missing list yields null rather than an empty list, so the request
            // carries no resources.
            if (CollectionUtils.IsEmpty(TaskInfo.topicResourceList))
                return null;
            // The counter advances only for items without orderNo. For example, orderNo values "",
            // "5" and "" become sequence numbers 1, 5 and 2; ToList runs the lambdas once, in
            // collection order.
            var index = 0; //按显示顺序展示
            return TaskInfo.topicResourceList.Select(item => new TaskResouce()
            {
                contentId = item.contentId,
                contentNo = item.contentNo,
                contentName = item.contentName,
                sequenceNo = !string.IsNullOrEmpty(item.orderNo) ? StringUtils.ToInt(item.orderNo) : ++index,
                subContentType = item.subContentType,
                contentType = ResourceType,
                fileFormat = CollectionUtils.IsNotEmpty(item.fileList) ? item.fileList[0].fileFormat : null,
                fileList = ConvertFileInfos(item.fileList),
            }).ToList();
        }

        /// <summary>
        /// 转换任务文件数据到接口格式
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private List<TaskAttachmentFileInfo> ConvertFileInfos(List<FileList> fileList)
        {
            // An empty or missing list maps to null, matching ConvertResourceInfos.
            if (CollectionUtils.IsEmpty(fileList))
                return null;

            return fileList.Select(list => new TaskAttachmentFileInfo()
            {
                fileId = list.fileId,
                fileName = list.fileName,
                format = list.format,
                localPath = list.localPath,
                type = list.type,
                isStreamFile = string.IsNullOrEmpty(list.streamPath) ? "0" : "1"
            }).ToList();
        }

        /// <summary>
        /// 发布回调方法
        /// </summary>
        /// <param name="result"></param>
        /// <param name="obj"></param>
        /// <param name="ex"></param>
        private void ReleaseTopicCallBack(bool result, AddOrUpdateTaskResp obj, Exception ex)
        {
            if (result)
            {
                // The success popup and closing the editor happen only when a resource was
                // attached through SetResourceInfo.
                if (ResourceDetail != null)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_PublishTopicSuccess"), LanguageFactory.GetStringByKey("TaskRecord_PublishTopicSuccess"));
                    ResourceDetail.Close();
                }
                // This environment check is separate from the close step above, so the Teach
                // Center reload happens even without a ResourceDetail.
                if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                {
                    var teachCenterService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
                    if (teachCenterService == null)
                        return;
                    // The reload is queued through the dispatcher and uses the task id returned by
                    // the server.
                    DispatcherUtils.BeginInvoke(new Action(() =>
                    {
                        teachCenterService.LoadTask(obj.courseTaskId);
                    }));
                }
            }
            else
            {
                // A server-supplied result message is preferred. Otherwise the exception's message
                // is shown.
                if (obj != null && obj.serverResult != null && !string.IsNullOrEmpty(obj.serverResult.resultMessage))
                {
                    MsgBoxService.ShowMsg(obj.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.Modal);
                    return;
                }
                MsgBoxService.ShowMsg(ex.Message, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                        ShowModes.Modal);
            }
        }

        #endregion

        #region 通用方法

        /// <summary>  
        /// 判定值否为空或全是空格  
        /// </summary>  
        /// <param name="value">指定要进行判断的字符串</param>  
        /// <returns>为空或全是空格返回true，否则返回false</returns>  
        public static bool IsNullOrWhiteSpace(string value)
        {
            // Null returns true. An empty string also returns true because the loop never runs. "
            // a" returns false on reaching 'a'.
            if (value != null)
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (!char.IsWhiteSpace(value[i]))
                        return false;
                }
            }
            return true;
        }

        #endregion
    }

    /// <summary>
    /// 资源详情
    /// </summary>
    [ResourceContract(TypeHot = HotType.CreateTopic, ShowType = ResourceShowType.NonePanel)]
    [ResourceContract(TypeHot = HotType.CreateTopic, ShowType = ResourceShowType.ShowPanel)]
    public class PaperDetials : IResourceDetails
    {
        #region 加载试题信息

        /// <summary>
        /// The service is called synchronously, using the resource's Id as the question id. Its
        /// success flag and error message go straight back to the caller, and the typed response is
        /// exposed through resp.
        /// </summary>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out JsonModel.Interface.IRespBase resp, out string errorMessage)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionDetailReq, GetQuestionDetailResp>();
            var req = new GetQuestionDetailReq() { questionid = resourceInfo.Id };
            resp = null;
            GetQuestionDetailResp outresp;
            var result = service.GetJsonData(req, out outresp, out errorMessage, true);
            resp = outresp;
            return result;
        }

        #endregion
    }

}
