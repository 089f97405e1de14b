/*
 * Backs a view of one child task of a teach task. It holds the parent task, the child task, the
 * class id and an answer-view flag. ChildChanged derives everything else from these: the publish
 * status, the applicable classes and groups (taken from the child or requested through a JSON data
 * service), whether resources show as a plain list or as topic groups, a one-line settings
 * summary, tip flags and game cover images. SetTeachTaskInfo, SetClassId and SetIsAnswerView must
 * run before ChildChanged because it reads what they set. OpenResourceCommand opens a clicked file
 * either in a dialog player or through the teach center service. In answer view, a task-ended
 * message makes RefreshState query the class status again, and Dispose drops that registration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.GetSubCourseTaskInfo;
using RalmeNix.JsonModel.Task.GetSubTaskGroupInfo;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.TeachTaskPlayer.ResourceConverter;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.Utils;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskBrowse
{
    /// <summary>
    /// The view reads its state from the bindable properties below, which raise PropertyChanged on
    /// each assignment; callers drive it only through the public Set methods, ChildChanged and
    /// Dispose.
    /// </summary>
    public class ChildTaskBrowseViewModel : ViewModelBase
    {

        public bool IsTeacherMode { get; set; }
        /// <summary>
        /// Set only by SetClassId and never checked against the tasks; when it is null or empty,
        /// every class lookup in answer view finds nothing, so resources show as a plain list and
        /// no per-class summary is added.
        /// </summary>
        private string _classId;
        /// <summary>
        /// Switches InitSettingInfo between a single-class summary and a summary of all classes,
        /// and decides whether SetIsAnswerView registers for the task-ended message.
        /// </summary>
        private bool _isAnswerView;

        private TeachTaskInfo _currentTeachTaskInfo;
        /// <summary>
        /// ChildChanged reads TeachTaskCategory from this before anything else, so SetTeachTaskInfo
        /// must have been called first.
        /// </summary>
        public TeachTaskInfo CurrentTeachTaskInfo
        {
            get { return _currentTeachTaskInfo; }
            set
            {
                _currentTeachTaskInfo = value;
                RaisePropertyChanged(()=>CurrentTeachTaskInfo);
            }
        }
        private TeachChildTaskInfo _currentTeachChildTaskInfo;

        /// <summary>
        /// Replaced on each ChildChanged; every Init step and the resource command read the
        /// resource, video and paper lists of this object.
        /// </summary>
        public TeachChildTaskInfo CurrentTeachChildTaskInfo
        {
            get { return _currentTeachChildTaskInfo; }
            set
            {
                _currentTeachChildTaskInfo = value;
                RaisePropertyChanged(()=> CurrentTeachChildTaskInfo);
            }
        }

        private string _taskSettingInfo;

        /// <summary>
        /// Rebuilt from empty by InitSettingInfo as segments joined by a spaced slash, so the view
        /// shows one line.
        /// </summary>
        public string TaskSettingInfo
        {
            get { return _taskSettingInfo; }
            set
            {
                _taskSettingInfo = value;
                RaisePropertyChanged(()=>TaskSettingInfo);
            }
        }
        private TeachTaskPublishStatus _teachTaskPublishStatus;

        /// <summary>
        /// Written by InitPublishStatus and RefreshState, which both map status codes "1" to "4"
        /// onto Preview, Publishing, Finished and PublishRevoke, and any other code onto None.
        /// </summary>
        public TeachTaskPublishStatus TeachTaskPublishStatus
        {
            get { return _teachTaskPublishStatus; }
            set
            {
                _teachTaskPublishStatus = value;
                RaisePropertyChanged(()=> TeachTaskPublishStatus);
            }
        }

        private bool _isPersonalTask;

        /// <summary>
        /// Set by ChildChanged from the parent's category; when true, and a class is not
        /// resource-grouped, the summary counts students instead of groups.
        /// </summary>
        public bool IsPersonalTask
        {
            get { return _isPersonalTask; }
            set
            {
                _isPersonalTask = value;
                RaisePropertyChanged(()=> IsPersonalTask);
            }
        }
        private bool _isMicroCurriculum;

        /// <summary>
        /// Becomes true only in CheckTaskType, for FOLLOW_READ and QA children while plain
        /// resources are shown.
        /// </summary>
        public bool IsMicroCurriculum
        {
            get { return _isMicroCurriculum; }
            set
            {
                _isMicroCurriculum = value;
                RaisePropertyChanged(()=>IsMicroCurriculum);
            }
        }
        private ObservableCollection<TeachTaskApplicableObjectInfo> _teachTaskApplicableObjectInfos;

        /// <summary>
        /// InitApplicableObject replaces this collection outright; when the child already carries
        /// applicable objects, this property refers to the child's own collection instance rather
        /// than a copy.
        /// </summary>
        public ObservableCollection<TeachTaskApplicableObjectInfo> TeachTaskApplicableObjectInfos
        {
            get { return _teachTaskApplicableObjectInfos ?? (_teachTaskApplicableObjectInfos = new ObservableCollection<TeachTaskApplicableObjectInfo>()); }
            set
            {
                _teachTaskApplicableObjectInfos = value;
                RaisePropertyChanged(()=> TeachTaskApplicableObjectInfos);
            }
        }
        private ObservableCollection<Model.TopicResouceGroupInfo> _topicResouceGroupInfos; 

        public ObservableCollection<Model.TopicResouceGroupInfo> TopicResouceGroupInfos
        {
            // Groups are cleared and built again each time ChildChanged runs, so groups from an
            // earlier sub-task do not remain.
            get { return _topicResouceGroupInfos ?? (_topicResouceGroupInfos = new ObservableCollection<Model.TopicResouceGroupInfo>()); }
            set
            {
                _topicResouceGroupInfos = value;
                RaisePropertyChanged(()=> TopicResouceGroupInfos);
            }
        }
        private bool _isShowResourceTip;

        /// <summary>
        /// Set by CheckTaskType to whether the child has any resources, and only for FOLLOW_READ or
        /// QA children shown as a plain list.
        /// </summary>
        public bool IsShowResourceTip
        {
            get { return _isShowResourceTip; }
            set
            {
                _isShowResourceTip = value;
                RaisePropertyChanged(()=> IsShowResourceTip);
            }
        }
        private bool _isShowVideoTip;

        /// <summary>
        /// Set by CheckTaskType to whether the child has any videos, under the same conditions as
        /// the resource tip.
        /// </summary>
        public bool IsShowVideoTip
        {
            get { return _isShowVideoTip; }
            set
            {
                _isShowVideoTip = value;
                RaisePropertyChanged(()=> IsShowVideoTip);
            }
        }
        private bool _isShowPaperTip;

        /// <summary>
        /// Set by CheckTaskType to whether the child has any papers, under the same conditions as
        /// the resource tip.
        /// </summary>
        public bool IsShowPaperTip
        {
            get { return _isShowPaperTip; }
            set
            {
                _isShowPaperTip = value;
                RaisePropertyChanged(()=> IsShowPaperTip);
            }
        }

        private bool _isShowNomalResources;

        /// <summary>
        /// False only in answer view for a discussion child whose class is in SuitClasses and is
        /// resource-grouped into more than one group; in that case the view uses
        /// TopicResouceGroupInfos instead of the plain list.
        /// </summary>
        public bool IsShowNomalResources
        {
            get { return _isShowNomalResources; }
            set
            {
                _isShowNomalResources = value;
                RaisePropertyChanged(()=>IsShowNomalResources);
            }
        }

        private  ICommand _openResourceCommand;
        /// <summary>
        /// Created on first read and kept; the parameter is expected to be a TaskFileInfo, and
        /// anything else is ignored.
        /// </summary>
        public ICommand OpenResourceCommand
        {
            get { return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommand_Execute)); }
        }

        /// <summary>
        /// Converts the clicked file to a ResourceInfo and chooses how to show it from its format
        /// and hot type. In a teach-course environment it opens a dialog player owned by the window
        /// from OwnWindowService when one is available. In a micro-course environment it hands the
        /// file to ITeachCenterService instead, and nothing opens if that service is not available.
        /// </summary>
        private void OpenResourceCommand_Execute(object obj)
        {
            // 打开资源
            TaskFileInfo taskFileInfo = obj as TaskFileInfo;
            if (taskFileInfo == null)
            {
                return;
            }
            var resourceInfo = new TaskFileInfoCoverter().Convert(taskFileInfo);
            // The format type is looked up from the Format field passed as it stands; it only
            // decides whether the sibling pictures are collected.
            var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(taskFileInfo.Format);
            var hotType = HotType.Other;
            // A file with no sub content type is treated as Help, which takes the close-others
            // path below.
            if (!string.IsNullOrEmpty(taskFileInfo.SubContentType))
            {
                hotType =
                    BusinessFactory.GetInstance()
                        .GetResourceTypeService()
                        .GetHotTypeBySubContentType(taskFileInfo.SubContentType.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                hotType = HotType.Help;
            }

            var resourceInfos = new List<ResourceInfo>();
            // For a picture, every picture among the child's resources is gathered so the viewer
            // can show the clicked one together with the others; for any other format the list
            // stays empty.
            if (formatType == FormatType.Picture)
            {
                resourceInfos = GetPictures();
            }
            // 微课环境下资源流向设为微课，否则设为教学库
            ResourceFlowEnum flowEnum = CurrentTeachTaskInfo.TeachTaskUsageEnvironment == TeachTaskUsageEnvironment.MicroCourse
                ? ResourceFlowEnum.MicroClass
                : ResourceFlowEnum.TeachCourse;
            if (flowEnum == ResourceFlowEnum.TeachCourse)
            {
                Window window = null;
                if (OwnWindowService != null)
                {
                    window = OwnWindowService.GetOwnWindow();
                }
                // A non-empty picture list takes priority over the hot type: the clicked resource
                // opens with the list, closing other players.
                if (resourceInfos != null && resourceInfos.Any())
                {
                    AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.TeacherClient, ResourceShowType.CloseAllOtherAndDisPlayOne, resourceInfos)
                        .ShowAsDialog(window);
                    return;
                }
                // Preview and Game resources open without closing other players; every other hot
                // type closes them first.
                if (hotType == HotType.Preview || hotType == HotType.Game)
                {
                    AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resourceInfo,
                        ResourceEnvironment.TeacherClient, ResourceShowType.NotCloseAndDisPlayOne).ShowAsDialog(
                        window);
                }
                else
                {
                    AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resourceInfo,
                        ResourceEnvironment.TeacherClient, ResourceShowType.CloseAllOtherAndDisPlayOne, null)
                        .ShowAsDialog(window);
                }
                return;
            }
            // Micro-course path; here only Preview keeps other players open, so a Game resource
            // closes them, unlike in the dialog path.
            var engine = Core.CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (engine != null)
            {
                if (resourceInfos != null && resourceInfos.Any())
                {
                    engine.LoadMedia(resourceInfo, ResourceShowType.CloseAllOtherAndDisPlayOne, resourceInfos);
                }
                else
                {
                    engine.LoadMedia(resourceInfo,
                        hotType == HotType.Preview
                            ? ResourceShowType.NotCloseAndDisPlayOne
                            : ResourceShowType.CloseAllOtherAndDisPlayOne);
                }
            }
        }

        /// <summary>
        /// Handler for the task-ended message registered in SetIsAnswerView. It ignores messages
        /// for other child tasks, then requests the child's current info for _classId and maps that
        /// class's status code. A failed request, a null response, a missing class entry or an
        /// empty status leaves TeachTaskPublishStatus as it was.
        /// </summary>
        private void RefreshState(TeachChildTaskInfo obj)
        {
            if (obj == null)
            {
                return;
            }
            // 判断是否是在本类触发的事件
            if (string.IsNullOrEmpty(obj.TaskId) || obj.TaskId != _currentTeachChildTaskInfo.TaskId)
            {
                return;
            }
            GetSubCourseTaskInfoReq reqMode = new GetSubCourseTaskInfoReq();
            reqMode.classId = _classId;
            reqMode.subCourseTaskId = obj.TaskId;
            GetSubCourseTaskInfoResp respMode;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubCourseTaskInfoReq, GetSubCourseTaskInfoResp>().
                GetJsonData(reqMode, out respMode))
            {
                if (respMode != null)
                {
                    if (respMode.subCourseTask != null && respMode.subCourseTask.classList != null)
                    {
                        // The response may list several classes; only the entry for this view's
                        // class is used.
                        TaskQueryClass taskQueryClass =
                            respMode.subCourseTask.classList.FirstOrDefault(c => c.classId == _classId);
                        if (taskQueryClass != null && !string.IsNullOrEmpty(taskQueryClass.status))
                        {
                            // Same mapping as InitPublishStatus; a non-empty code outside "1" to
                            // "4" yields None.
                            switch (taskQueryClass.status)
                            {
                                case ("1"):
                                    TeachTaskPublishStatus = TeachTaskPublishStatus.Preview;
                                    break;
                                case ("2"):
                                    TeachTaskPublishStatus = TeachTaskPublishStatus.Publishing;
                                    break;
                                case ("3"):
                                    TeachTaskPublishStatus = TeachTaskPublishStatus.Finished;
                                    break;
                                case ("4"):
                                    TeachTaskPublishStatus = TeachTaskPublishStatus.PublishRevoke;
                                    break;
                                default:
                                    TeachTaskPublishStatus = TeachTaskPublishStatus.None;
                                    break;
                            }
                        }
                   
                    }
                }              
            }
        }


        #region Private Method

        /// <summary>
        /// Goes through the child's Resources only, not Videos or Papers, and keeps the entries
        /// whose extension (taken without its dot) maps to Picture. Each kept entry is converted to
        /// a ResourceInfo in list order. If the child has no pictures the list is empty, so the
        /// caller opens the single file instead.
        /// </summary>
        public List<ResourceInfo> GetPictures()
        {
            var result = new List<ResourceInfo>();
            foreach (var taskFileInfo in CurrentTeachChildTaskInfo.Resources)
            {
                if (BusinessFactory.GetInstance().GetResourceTypeService()
                          .GetFormatTypeByExt(FileUtils.GetFileExtNonePoint(taskFileInfo.Format)) == FormatType.Picture)
                {
                    ResourceInfo resourceInfo = new TaskModelConverterService().TaskFileConverterToResourceInfo(taskFileInfo);
                    result.Add(resourceInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends a group-info request keyed by the child's course task id, sub-task id and second
        /// activity type, and turns each returned class into an applicable object holding its
        /// groups, student ids and resource ids. A failed request is logged with the service
        /// message and gives an empty collection, as does a response with no class list.
        /// </summary>
        private ObservableCollection<TeachTaskApplicableObjectInfo> GetTaskApplicableObjectInfos()
        {
            var reqMode = new GetSubTaskGroupInfoReq();
            reqMode.courseTaskId = CurrentTeachChildTaskInfo.CourseTaskId;
            reqMode.subCourseTaskId = CurrentTeachChildTaskInfo.TaskId;
            reqMode.secondActivityType = CurrentTeachChildTaskInfo.SecondTeachTaskType;
            GetSubTaskGroupInfoResp respMode;
            string msg;
            // An AsyncObservableCollection is used for the result, and it is later assigned to the
            // bound property.
            ObservableCollection<TeachTaskApplicableObjectInfo> result = new AsyncObservableCollection<TeachTaskApplicableObjectInfo>();

            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubTaskGroupInfoReq, GetSubTaskGroupInfoResp>()
                .GetJsonData(reqMode, out respMode, out msg))
            {
                if (respMode == null || respMode.classList == null)
                {
                    return result;
                }
                foreach (var taskSaveClass in respMode.classList)
                {
                    TeachTaskApplicableObjectInfo o = new TeachTaskApplicableObjectInfo();
                    o.ClassId = taskSaveClass.classId;
                    o.PublishId = taskSaveClass.publishId;
                    // Only the exact value "1" sets each flag; null, empty or any other value
                    // leaves it false.
                    o.IsGroup = !string.IsNullOrEmpty(taskSaveClass.isGroup) && taskSaveClass.isGroup == "1";
                    o.IsResourceGroup = !string.IsNullOrEmpty(taskSaveClass.publishType) && taskSaveClass.publishType == "1";
                    if (taskSaveClass.groupList != null)
                    {
                        foreach (var taskGroup in taskSaveClass.groupList)
                        {
                            TeachTaskApplicableGroupInfo groupInfo = new TeachTaskApplicableGroupInfo();
                            groupInfo.GroupId = taskGroup.groupId;
                            groupInfo.GroupName = taskGroup.groupName;
                            // A null student or resource list is skipped, so the group keeps
                            // whatever StudentInfos or ResourceInfos the model starts with.
                            if (taskGroup.student4GroupList != null)
                            {
                                List<TeachTaskApplicableStudentInfo> students = new List<TeachTaskApplicableStudentInfo>();
                                foreach (var taskGrupStudent in taskGroup.student4GroupList)
                                {
                                    TeachTaskApplicableStudentInfo studentInfo = new TeachTaskApplicableStudentInfo();
                                    studentInfo.StudentId = taskGrupStudent.studentId;
                                    students.Add(studentInfo);
                                }
                                groupInfo.StudentInfos = students;
                            }
                            if (taskGroup.resourceList != null)
                            {
                                List<TeachTaskApplicableResourceInfo> resources = new List<TeachTaskApplicableResourceInfo>();
                                foreach (var taskGroupResource in taskGroup.resourceList)
                                {
                                    TeachTaskApplicableResourceInfo resourceInfo = new TeachTaskApplicableResourceInfo();
                                    resourceInfo.ContentId = taskGroupResource.contentId;
                                    resourceInfo.ContentType = taskGroupResource.contentType;
                                    resources.Add(resourceInfo);
                                }
                                groupInfo.ResourceInfos = resources;
                            }
                            o.GroupInfos.Add(groupInfo);
                        }                  
                    }
                    result.Add(o);                
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, "获取子任务适用对象详情出错", msg);
            }
            return result;
        }

        /// <summary>
        /// Must run before InitResourcesShowStatus, InitTopicResourceGroup and InitSettingInfo,
        /// because each of them reads TeachTaskApplicableObjectInfos.
        /// </summary>
        private void InitApplicableObject()
        {
            // 如果CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos没有数据 通过http获取
            if (!CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Any())
            {
                TeachTaskApplicableObjectInfos = GetTaskApplicableObjectInfos();
                return;
            }
            TeachTaskApplicableObjectInfos = CurrentTeachChildTaskInfo.TeachTaskApplicableObjectInfos;
        }

        /// <summary>
        /// Decides IsShowNomalResources through a chain of early exits, each of which chooses the
        /// plain list. Example: answer view, a Discuss child, class "A" present in SuitClasses, and
        /// A's applicable object resource-grouped with 3 groups gives false; the same object with 1
        /// group gives true.
        /// </summary>
        private void InitResourcesShowStatus()
        {
            // 1.教师端 IsShowNomalResources true
            if (!_isAnswerView)
            {
                IsShowNomalResources = true;
                return;
            }
            // ============================以下为答题界面的判断=========================================================
            // 2.当前类别不是话题讨论
            if (CurrentTeachChildTaskInfo.TeachTaskType != TeachTaskType.Discuss)
            {
                IsShowNomalResources = true;
                return;
            }
            // 3.ClassId不存在
            if (string.IsNullOrEmpty(_classId))
            {
                IsShowNomalResources = true;
                return;
            }
            // 4.taskinfo不包含班级信息
            if (CurrentTeachTaskInfo.SuitClasses.FirstOrDefault(c => c.ClassId == _classId) == null)
            {
                IsShowNomalResources = true;
                return;
            }
            // 5. 对于话题讨论
            TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo =
                TeachTaskApplicableObjectInfos.FirstOrDefault(a => a.ClassId == _classId);
            if (teachTaskApplicableObjectInfo == null)
            {
                IsShowNomalResources = true;
                return;
            }
            // 对于资源类的 只有分组组别个数大于1 和 按话题分组进行展现
            if (!teachTaskApplicableObjectInfo.IsResourceGroup || teachTaskApplicableObjectInfo.GroupInfos.Count <= 1)
            {
                IsShowNomalResources = true;
                return;
            }
            IsShowNomalResources = false;
        }

        /// <summary>
        /// Builds the summary in this order: the task type, the active time or no limit, the answer
        /// time in minutes or no limit, then class details. In answer view only _classId's class is
        /// described; otherwise every suitable class and every applicable object with groups is
        /// listed. For example, an AnswerTime of 30 gives the reply label, then "30", then the
        /// minutes label.
        /// </summary>
        private void InitSettingInfo()
        {
            TaskSettingInfo = string.Empty;
            if (CurrentTeachTaskInfo == null)
            {
                return;
            }
            // Separator placed between every pair of segments of the summary.
            string bigSplit = "  /  ";
            string language = LanguageFactory.GetStringByKey("GlobalLanguage_TaskType");
            string taskName = TaskTypeUtils.GetTeachTaskNameByTeachTaskType(CurrentTeachChildTaskInfo.TeachTaskType);
            language += taskName;
            TaskSettingInfo += language + bigSplit;
            // 是否限时
            string taskTime = LanguageFactory.GetStringByKey("GlobalLanguage_TaskLimitation");
            if (CurrentTeachTaskInfo.IsActiveTimeNoLimit)
            {
                taskTime += LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit");
            }
            else
            {
                // Both ends use a 24-hour, minute-precision format joined by the localized "to"
                // text.
                taskTime +=
                    CurrentTeachTaskInfo.ActiveStartTime.ToString("yyyy-MM-dd HH:mm") +
                    LanguageFactory.GetStringByKey("GlobalLanguage_To") +
                    CurrentTeachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
            }
            TaskSettingInfo += taskTime + bigSplit;
            // 答题时限
            string replyTime = LanguageFactory.GetStringByKey("GlobalLanguage_ReplyTimef");
            if (CurrentTeachChildTaskInfo.IsAnswerTimeNoLimit)
            {
                replyTime += LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit");
            }
            else
            {
                replyTime += CurrentTeachChildTaskInfo.AnswerTime + LanguageFactory.GetStringByKey("GlobalLanguage_Mins");
            }
            TaskSettingInfo += replyTime + bigSplit;
            // Answer view: describes only the viewer's own class, and only if
            // TeachTaskApplicableObjectInfos has an entry for it.
            if (_isAnswerView)
            {
                TeachTaskApplicableObjectInfo applicable =
                    TeachTaskApplicableObjectInfos.FirstOrDefault(
                        a =>
                            !string.IsNullOrEmpty(_classId) && a.ClassId == _classId);
                // Without a matching applicable object the summary ends after the reply-time
                // segment and its trailing separator.
                if (applicable != null)
                {
                    TeachTaskPublishClass teachTaskPublishClass =
                        CurrentTeachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(
                            o => o.ClassId == applicable.ClassId);
                    if (teachTaskPublishClass != null && teachTaskPublishClass.GleanWrongQuestion)
                    {
                        TaskSettingInfo += LanguageFactory.GetStringByKey("GlobalLanguage_CollectErrsOnTime") + bigSplit;
                    }
                    TeachTaskSuitClass suitClass =
                        CurrentTeachTaskInfo.SuitClasses.FirstOrDefault(c => c.ClassId == applicable.ClassId);

                    string className = "";
                    string showStatus = "";

                    // The class name and the show or hide text come from the parent's SuitClasses;
                    // if the class is not listed there, the name is empty and the status segment
                    // is omitted.
                    if (suitClass != null)
                    {
                        className = suitClass.ClassName;
                        showStatus = suitClass.IsVisiable ?
                            LanguageFactory.GetStringByKey("TeachTaskPlayer_Show")
                            : LanguageFactory.GetStringByKey("TeachTaskPlayer_Hide");
                    }

                    string suitObject = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableObject");
                    // Worked count: in a personal task that is not resource-grouped, groups
                    // holding 3 and 4 students give a people count of 7; otherwise two groups give
                    // a group count of 2.
                    if (applicable.GroupInfos.Any())
                    {
                        string appliableString;
                        int count = 0;
                        if (IsPersonalTask && !applicable.IsResourceGroup)
                        {
                            foreach (var teachTaskApplicableGroupInfo in applicable.GroupInfos)
                            {
                                count += teachTaskApplicableGroupInfo.StudentInfos.Count;
                            }
                            appliableString = className + string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalPeopleFormat"), count);
                        }
                        else
                        {
                            count = applicable.GroupInfos.Count;
                            appliableString = className + string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalGroupFormat"), count);
                        }
                        suitObject += appliableString;
                    }

                    TaskSettingInfo += suitObject;
                    // The colon follows the language: full-width for zh_CN, ASCII for every other
                    // language.
                    if (!string.IsNullOrEmpty(showStatus))
                    {
                        string isEnglishLanguage = "";
                        if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
                        {
                            isEnglishLanguage = "：";
                        }
                        else
                        {
                            isEnglishLanguage = ":";
                        }
                        TaskSettingInfo += bigSplit + LanguageFactory.GetStringByKey("GlobalLanguage_Status") + isEnglishLanguage + showStatus;
                    }

                }
            }
            else
            {
                // Teacher view: whether wrong questions are collected is taken from the first
                // publish class only.
                TeachTaskPublishClass firstClassPublishInfo =
                    CurrentTeachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault();
                if (firstClassPublishInfo != null && firstClassPublishInfo.GleanWrongQuestion)
                {
                    TaskSettingInfo += LanguageFactory.GetStringByKey("GlobalLanguage_CollectErrsOnTime") + bigSplit;
                }

                string suitClass = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableClass");
                // Lists every suitable class with its display or no-display label, separated by
                // commas, with no comma after the last one.
                for (int i = 0; i < CurrentTeachTaskInfo.SuitClasses.Count; i++)
                {
                    string showStatus = CurrentTeachTaskInfo.SuitClasses[i].IsVisiable ?
                            LanguageFactory.GetStringByKey("TeachTaskPlayer_Display")
                            : LanguageFactory.GetStringByKey("TeachTaskPlayer_UnDisplay");
                    if (i == CurrentTeachTaskInfo.SuitClasses.Count - 1)
                    {
                        suitClass += CurrentTeachTaskInfo.SuitClasses[i].ClassName + showStatus;
                    }
                    else
                    {
                        suitClass += CurrentTeachTaskInfo.SuitClasses[i].ClassName + showStatus + ",";
                    }
                }
                TaskSettingInfo += suitClass + bigSplit;
                // 适合对象
                string suitObject = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableObject");
                // Classes without groups add nothing; the others use the same people-or-group
                // count as the answer view, prefixed with their class name when it can be found.
                for (int i = 0; i < TeachTaskApplicableObjectInfos.Count; i++)
                {
                    if (!TeachTaskApplicableObjectInfos[i].GroupInfos.Any())
                    {
                        continue;
                    }
                    TeachTaskSuitClass currentClass =
                        CurrentTeachTaskInfo.SuitClasses.FirstOrDefault(
                            c => c.ClassId == TeachTaskApplicableObjectInfos[i].ClassId);
                    string className = "";
                    if (currentClass != null)
                    {
                        className = currentClass.ClassName;
                    }
                    int count = 0;

                    string  appliableString;
                    if (IsPersonalTask && !TeachTaskApplicableObjectInfos[i].IsResourceGroup)
                    {
                        foreach (var teachTaskApplicableGroupInfo in TeachTaskApplicableObjectInfos[i].GroupInfos)
                        {
                            count += teachTaskApplicableGroupInfo.StudentInfos.Count;
                        }
                        appliableString = className + string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalPeopleFormat"),
                                count);
                    }
                    else
                    {
                        count = TeachTaskApplicableObjectInfos[i].GroupInfos.Count;
                        appliableString = className +
                            string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalGroupFormat"), count);
                    }
                    if (i == TeachTaskApplicableObjectInfos.Count - 1)
                    {
                        suitObject += appliableString;
                    }
                    else
                    {
                        suitObject += appliableString + ",";
                    }
                }
                TaskSettingInfo += suitObject;
            }
        }

        /// <summary>
        /// Prefers the publish status of the child's publish class matching _classId, and falls
        /// back to the parent task's Status when _classId is empty or has no match. Example:
        /// _classId "c1" whose publish class has status "3" gives Finished, whatever the parent's
        /// status is.
        /// </summary>
        private void InitPublishStatus()
        {
            if (CurrentTeachTaskInfo == null)
            {
                return;
            }
            TeachTaskPublishClass firstClassPublishInfo =
                _currentTeachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(
                    c => !string.IsNullOrEmpty(_classId) && _classId == c.ClassId);
            string status = firstClassPublishInfo == null
                ? CurrentTeachTaskInfo.Status
                : firstClassPublishInfo.PublishStatus;
            switch (status)
            {
                case ("1"):
                    TeachTaskPublishStatus = TeachTaskPublishStatus.Preview;
                    break;
                case ("2"):
                    TeachTaskPublishStatus = TeachTaskPublishStatus.Publishing;
                    break;
                case ("3"):
                    TeachTaskPublishStatus = TeachTaskPublishStatus.Finished;
                    break;
                case ("4"):
                    TeachTaskPublishStatus = TeachTaskPublishStatus.PublishRevoke;
                    break;
                default:
                    TeachTaskPublishStatus = TeachTaskPublishStatus.None;
                    break;
            }
        }

        /// <summary>
        /// Must run after InitResourcesShowStatus. When topic groups are shown, every tip and the
        /// micro-curriculum flag are cleared.
        /// </summary>
        private void CheckTaskType()
        {
            if (!IsShowNomalResources)
            {
                IsMicroCurriculum = false;
                IsShowResourceTip = false;
                IsShowVideoTip = false;
                IsShowPaperTip = false;
                return;
            }
            // Only follow-read and Q&A children show tips, each one set when its list is
            // non-empty.
            if (CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.FOLLOW_READ || CurrentTeachChildTaskInfo.TeachTaskType == TeachTaskType.QA)
            {
                IsMicroCurriculum = true;
                IsShowResourceTip = CurrentTeachChildTaskInfo.Resources.Count != 0;
                IsShowVideoTip = CurrentTeachChildTaskInfo.Videos.Count != 0;
                IsShowPaperTip = CurrentTeachChildTaskInfo.Papers.Count != 0;

            }
            else
            {
                IsShowResourceTip = false;
                IsShowPaperTip = false;
                IsShowVideoTip = false;
                IsMicroCurriculum = false;
            }
        }

        // 按话题分组时候 获取话题列表
        private void InitTopicResourceGroup()
        {
            TopicResouceGroupInfos.Clear();
            if (IsShowNomalResources)
            {
                return;
            }
            TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo = TeachTaskApplicableObjectInfos.FirstOrDefault(a => !string.IsNullOrEmpty(_classId) && a.ClassId == _classId);
            if (teachTaskApplicableObjectInfo == null)
            {
                return;
            }
            foreach (var teachTaskApplicableGroupInfo in teachTaskApplicableObjectInfo.GroupInfos)
            {
                bool isExitGroup = false;
                // Each group is compared with the topics built so far, and the first match takes
                // its name.
                foreach (var topicResouceGroupInfo in TopicResouceGroupInfos)
                {
                    if (CheckResourcesSame(teachTaskApplicableGroupInfo, topicResouceGroupInfo))
                    {
                        isExitGroup = true;
                        topicResouceGroupInfo.GroupName = topicResouceGroupInfo.GroupName + "," + teachTaskApplicableGroupInfo.GroupName;
                        break;
                    }
                    
                }
                if (!isExitGroup)
                {
                    // 添加分组
                    Model.TopicResouceGroupInfo group = new Model.TopicResouceGroupInfo();
                    group.GroupName = teachTaskApplicableGroupInfo.GroupName;
                    foreach (var teachTaskApplicableResourceInfo in teachTaskApplicableGroupInfo.ResourceInfos)
                    {
                        // Resource ids are resolved against the child's Resources by ContentId;
                        // ids with no match are dropped, so a topic can hold fewer files than its
                        // group lists.
                        TaskFileInfo taskFileInfo =
                            CurrentTeachChildTaskInfo.Resources.FirstOrDefault(
                                r => r.ContentId == teachTaskApplicableResourceInfo.ContentId);
                        if (taskFileInfo != null)
                        {
                            group.Resources.Add(taskFileInfo);
                        }
                    }
                    TopicResouceGroupInfos.Add(group);
                }
            }

        }
        // 处理组游戏和组练习题目使用的图片
        private void InitGamePaperImage()
        {
            foreach (var taskFileInfo in CurrentTeachChildTaskInfo.Papers)
            {
                if (!string.IsNullOrEmpty(taskFileInfo.SubContentType) && BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(taskFileInfo.SubContentType) == HotType.GameOfGroup)
                {
                    var getGameTemplateReq = new GetGameTemplateReq();
                    getGameTemplateReq.gameId = taskFileInfo.ContentId;
                    BusinessLaunchCommonFactory.GetInstance().
                        GetJsonDataService<GetGameTemplateReq, GetGameTemplateRsp>().GetJsonData(getGameTemplateReq, 
                        (b,resp,e) =>
                        {
                            if (b && resp!=null && resp.gameTemplateList!=null && resp.gameTemplateList.Any())
                            {
                                // The change is marshalled through the dispatcher because the
                                // callback may run off the UI thread while the bound TaskFileInfo
                                // is shown.
                                DispatcherUtils.Invoke(() =>
                                {
                                    taskFileInfo.FileUrl = resp.gameTemplateList[0].coverPath;
                                });
                                
                            }
                        });
                }
            }
            foreach (var taskFileInfo in CurrentTeachChildTaskInfo.Resources)
            {
                if (!string.IsNullOrEmpty(taskFileInfo.SubContentType) && BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(taskFileInfo.SubContentType) == HotType.GameOfGroup)
                {
                    var getGameTemplateReq = new GetGameTemplateReq();
                    getGameTemplateReq.gameId = taskFileInfo.ContentId;
                    BusinessLaunchCommonFactory.GetInstance().
                        GetJsonDataService<GetGameTemplateReq, GetGameTemplateRsp>().GetJsonData(getGameTemplateReq,
                        (b, resp, e) =>
                        {
                            if (b && resp != null && resp.gameTemplateList != null && resp.gameTemplateList.Any())
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    taskFileInfo.FileUrl = resp.gameTemplateList[0].coverPath;
                                });
                            }
                        });
                }
            }
        }

        /// <summary>
        /// True when both sides have the same number of resources and every resource id of the
        /// group appears among the topic's files; two empty sides also match. Example: r1 and r2
        /// against a topic holding r2 and r1 gives true; r1 and r2 against r1 and r3 gives false.
        /// </summary>
        private bool CheckResourcesSame(TeachTaskApplicableGroupInfo teachTaskApplicableGroupInfo,
            Model.TopicResouceGroupInfo topicResouceGroupInfo)
        {
            if (teachTaskApplicableGroupInfo.ResourceInfos.Count == topicResouceGroupInfo.Resources.Count)
            {
                if (teachTaskApplicableGroupInfo.ResourceInfos.Count == 0)
                {
                    return true;
                }
                foreach (var teachTaskApplicableResourceInfo in teachTaskApplicableGroupInfo.ResourceInfos)
                {
                    if (topicResouceGroupInfo.Resources.All(
                            r => r.ContentId != teachTaskApplicableResourceInfo.ContentId))
                    {
                        return false;
                    }    
                }
                return true;
            }
            return false;
        }

      #endregion

        /// <summary>
        /// Only stores the parent task; nothing is recomputed until the next ChildChanged.
        /// </summary>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            CurrentTeachTaskInfo = teachTaskInfo;
        }

        /// <summary>
        /// Recomputes all derived state for a new child. The steps depend on each other in order:
        /// applicable objects feed the show status, the show status feeds the topic groups and the
        /// tips, and the summary reads both the applicable objects and the publish classes. The
        /// game cover requests start last and finish after this method returns.
        /// </summary>
        public void ChildChanged(TeachChildTaskInfo _childTaskInfo)
        {
            CurrentTeachChildTaskInfo = _childTaskInfo;
            // Must follow the assignment above and precede InitSettingInfo, which uses it to
            // choose between people and group counts.
            IsPersonalTask = CurrentTeachTaskInfo.TeachTaskCategory == TeachTaskCategory.Personal;
            InitPublishStatus();
            // 获取适用对象详情
            InitApplicableObject();
            InitResourcesShowStatus();
            InitTopicResourceGroup();
            InitSettingInfo();
            CheckTaskType();

            InitGamePaperImage();
        }

        /// <summary>
        /// Only stores the id; call before ChildChanged, since the status, resource display and
        /// summary all read it there.
        /// </summary>
        public void SetClassId(string classId)
        {
            _classId = classId;
        }

        /// <summary>
        /// Registers RefreshState for the task-ended message only in answer view, with this
        /// instance as the token so Dispose can remove it. Passing false does not unregister an
        /// earlier registration.
        /// </summary>
        public void SetIsAnswerView(bool isAnswerView)
        {
            _isAnswerView = isAnswerView;
            if (isAnswerView)
            {
                Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<TeachChildTaskInfo>(
                    AddinService.Message.TeachTaskMsg.MSG_TASKENDED, RefreshState, this);
            }
        }

        /// <summary>
        /// Unregisters the task-ended message with the same token used in SetIsAnswerView before
        /// the base cleanup, so RefreshState is not called on a disposed view model.
        /// </summary>
        public override void Dispose()
        {
            Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(
                    AddinService.Message.TeachTaskMsg.MSG_TASKENDED, this);
            base.Dispose();
        }

    }
}
