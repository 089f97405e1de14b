/*
 * Drives the topic discussion view of a course record. SetResourceInfo reads an
 * OutdatedCourseRecord and a getTopicDetailResp from the resource, builds the topic, task and
 * group state, loads the first suggestion page and the receive-failure list, and starts a
 * 30-second timer that repeats the receive query. Suggestions load in pages through
 * GetTopicSuggestData, and its callback merges them on the dispatcher via AddReplyInfo. Ticked
 * groups and students become GroupIdList and UserIdlist, which filter the next query. Commands
 * send synchronous or callback-based server requests, and messenger registrations link filtering,
 * top-layer changes and closing to other views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.Converts;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PushResource.SendMessageAgain;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Topic.DeleteSuggest;
using RalmeNix.JsonModel.Topic.DeleteTopicSuggestReply;
using RalmeNix.JsonModel.Topic.EndTopic;
using RalmeNix.JsonModel.Topic.GetSuggestReplyList;
using RalmeNix.JsonModel.Topic.GetTopicDetail;
using RalmeNix.JsonModel.Topic.GetTopicGroupRankList;
using RalmeNix.JsonModel.Topic.GetTopicReceiveList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Topic.ModifyTaskAuthority;
using RalmeNix.JsonModel.Topic.PublishSuggest;
using RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply;
using RalmeNix.JsonModel.Topic.TopSuggest;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using RalmeNix.TaskRecord.Controls.View;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.TeachCenter;
using System.Windows.Controls;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.TaskRecord.Language.LanguageFactory;

namespace RalmeNix.TaskRecord.ViewModel
{
    /// <summary>
    /// 话题主题ViewModel
    /// </summary>
    [ResourceContract(TypeHot = HotType.课程记录简报, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.唯一)]
    [ResourceContract(TypeHot = HotType.课程记录简报, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.唯一)]
    public class TopicViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Deep copy of the group list, taken when InitSelGroupIdList builds the groups or when
        /// SuggestDataCommandExecute applies a filter. FilterStuCommandExecute rebuilds
        /// CurTaskGroupList from this copy, so checkbox changes made in the filter view and never
        /// applied are gone when the filter is opened again.
        /// </summary>
        private List<groupInfo> _groupInfo = new List<groupInfo>();
        /// <summary>
        /// Created only in SetResourceInfo, with a 30-second interval and GetTopicReceiveList as
        /// its tick handler. GetTopicReceiveList stops it while a request runs, and
        /// KeyChangedCallback pauses or resumes it. It stays null until a topic detail has been set
        /// and is set back to null by Dispose, and every user checks for null first.
        /// </summary>
        DispatcherTimer _refreshResultsTimer;
        /// <summary>
        /// Number of suggestions asked for per request. PageEndSuggestList also divides the loaded
        /// count by it to tell whether the current page has arrived yet.
        /// </summary>
        public int pageSize = 20;
        /// <summary>
        /// One-based page counter. GetTopicSuggestData turns it into a start offset of (pageNum -
        /// 1) * pageSize, so page 3 with 20 per page asks for items starting at 40. Every fresh
        /// load sets it back to 1.
        /// </summary>
        public int pageNum = 1;   //意见分页编号
        /// <summary>
        /// Total number of suggestions on the server, kept as the string the response returns.
        /// PageEndSuggestList parses it, and a null or non-numeric value parses to 0, which stops
        /// any further paging.
        /// </summary>
        private string suggestNum;
        private bool enabled = true;
        /// <summary>
        /// Set from the response's totalRecord each time a non-empty page arrives, so it always
        /// holds the most recent server total.
        /// </summary>
        public string SuggestNum
        {
            set
            {
                this.suggestNum = value;
                this.RaisePropertyChanged("SuggestNum");
            }
            get { return suggestNum; }
        }
        private TopicInfo topicInfo;
        /// <summary>
        /// Setting a non-null topic copies its status into Status, which in turn recomputes
        /// Enabled. Setting null, as Dispose does, leaves Status and Enabled as they were.
        /// </summary>
        public TopicInfo TopicInfo
        {
            get
            {
                return topicInfo;
            }
            set
            {
                topicInfo = value;

                if (topicInfo != null)
                {
                    Status = topicInfo.status;
                }

                this.RaisePropertyChanged("TopicInfo");
            }
        }


        private ShowModes showMode;
        /// <summary>
        /// Chosen once in the constructor and passed to nearly every message box in this class, so
        /// dialogs open in a form that fits the current environment.
        /// </summary>
        public ShowModes ShowModel
        {
            set
            {
                showMode = value;
                this.RaisePropertyChanged("ShowModel");
            }
            get
            {
                return showMode;
            }
        }
        private string status;
        /// <summary>
        /// Any status string other than the one for StatusEnum.Unfinished sets Enabled to false.
        /// GetTopicReceiveList checks Enabled, so ending or finishing the topic also stops the
        /// receive-failure polling from sending requests.
        /// </summary>
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                if (status != EnumUtils.EnumToString(StatusEnum.Unfinished))
                {
                    Enabled = false;
                    this.RaisePropertyChanged("Enabled");
                }
                else
                {
                    Enabled = true;
                }

                this.RaisePropertyChanged("Status");
            }
        }
        /// <summary>
        /// Cleared by the Status setter for any status other than unfinished. While false,
        /// GetTopicReceiveList returns before querying the server.
        /// </summary>
        public bool Enabled
        {
            set
            {
                enabled = value;
                this.RaisePropertyChanged("Enabled");
            }
            get
            {
                return enabled;
            }
        }
        private int _visibleCount = 3;
        /// <summary>
        /// Starts at 3. Nothing in this class changes it, so any other value comes from bindings.
        /// </summary>
        public int VisibleCount
        {
            set
            {
                _visibleCount = value;
                RaisePropertyChanged("VisibleCount");
            }
            get
            {
                return _visibleCount;
            }
        }
        private int _collapsedCount = 1;
        /// <summary>
        /// Starts at 1. As with VisibleCount, only bindings can change it.
        /// </summary>
        public int CollapsedCount
        {
            set
            {
                _collapsedCount = value;
                RaisePropertyChanged("CollapsedCount");
            }
            get { return _collapsedCount; }
        }
        /// <summary>
        /// Groups of the current class for the current task, built by InitSelGroupIdList. A null
        /// value tells InitSelGroupIdList to rebuild the list, which is why CheckTaskCommandExecute
        /// clears it before switching tasks.
        /// </summary>
        private List<groupInfo> curtaskGroupList;
        /// <summary>
        /// 当前任务对应的小组列表
        /// </summary>
        public List<groupInfo> CurTaskGroupList
        {
            set
            {
                curtaskGroupList = value;
                this.RaisePropertyChanged("CurTaskGroupList");
            }
            get
            {
                return curtaskGroupList;
            }
        }
        /// <summary>
        /// Students listed in the filter view. FilterStuCommandExecute fills it with students whose
        /// status is unpublished, and ShowUserTopicList replaces it with a single student.
        /// SuggestDataCommandExecute reads the IsChecked flags of its items.
        /// </summary>
        private ObservableCollection<studentInfo> filterStudentList = new ObservableCollection<studentInfo>();
        /// <summary>
        /// 当前任务对应的学生列表
        /// </summary>
        public ObservableCollection<studentInfo> FilterStudentList
        {
            set
            {
                filterStudentList = value;
                this.RaisePropertyChanged("FilterStudentList");
            }
            get
            {
                return filterStudentList;
            }
        }
        /// <summary>
        /// Tasks of the topic in ascending sequence order, set by SetResourceInfo. CheckVoteToTopic
        /// may overwrite the content of every task in it.
        /// </summary>
        private ObservableCollection<Task> taskList;
        public ObservableCollection<Task> TaskList
        {
            set
            {
                taskList = value;
                this.RaisePropertyChanged("TaskList");
            }
            get
            {
                return taskList;
            }
        }
        private bool _isCheckedAll;
        /// <summary>
        /// Only ever set to true here, when SuggestDataCommandExecute applies a filter. The view
        /// may set it through its binding.
        /// </summary>
        public bool IsCheckedAll
        {
            get
            {
                return _isCheckedAll;
            }
            set
            {
                _isCheckedAll = value;
                this.RaisePropertyChanged("IsCheckedAll");
            }
        }
        private Task curTask;
        /// <summary>
        /// A non-null task is marked checked and a null content becomes a single space before
        /// TaskHtmlToXamlConverter runs, so the content reaching the view is never null. The task's
        /// resource list then becomes CurTopicResource. Setting null only raises the CurTask change
        /// and leaves the old resources shown.
        /// </summary>
        public Task CurTask
        {
            set
            {
                curTask = value;
                if (curTask != null)
                {
                    curTask.IsChecked = true;
                    CurTask.content = CurTask.content == null ? " " : CurTask.content;
                    TaskHtmlToXamlConverter(curTask);
                    CurTopicResource = curTask.topicResourceList;
                    this.RaisePropertyChanged("CurTopicResource");
                }
                this.RaisePropertyChanged("CurTask");
            }
            get
            {
                return curTask;
            }
        }
        /// <summary>
        /// 创建者id
        /// </summary>
        public string CreateId { get; set; }
        /// <summary>
        /// Resources of the current task. The CurTask setter replaces the whole collection, and
        /// nothing else in this class changes it.
        /// </summary>
        private ObservableCollection<TopicResource> curTopicResource = new ObservableCollection<TopicResource>();
        public ObservableCollection<TopicResource> CurTopicResource
        {
            get { return curTopicResource; }
            set
            {
                curTopicResource = value;
                this.RaisePropertyChanged("CurTopicResource");
            }
        }
        /// <summary>
        /// Each assignment also sets FailReciveCount to the list's size, or to 0 when the list is
        /// null, and raises both changes. Because of this, GetTopicReceiveList assigns the same
        /// list back after clearing it, so the count is brought up to date.
        /// </summary>
        private List<messageReport> reciveFailStuList = new List<messageReport>();
        /// <summary>
        /// 接收失败学生
        /// </summary>
        public List<messageReport> ReciveFailStuList
        {
            set
            {
                this.reciveFailStuList = value;
                FailReciveCount = reciveFailStuList == null ? 0 : reciveFailStuList.Count;
                this.RaisePropertyChanged("FailReciveCount");
                this.RaisePropertyChanged("ReciveFailStuList");
            }
            get
            {
                return reciveFailStuList;
            }
        }
        /// <summary>
        /// The two visibility flags are computed from the collection's contents only at the moment
        /// it is assigned. Adding items to the collection later does not update them, so
        /// AddReplyInfo assigns the property again after it changes the list.
        /// </summary>
        private ObservableCollection<SuggestInfo> topicSuggestList = new ObservableCollection<SuggestInfo>();
        /// <summary>
        /// 当前主题意见列表
        /// </summary>
        public ObservableCollection<SuggestInfo> TopicSuggestList
        {
            set
            {
                topicSuggestList = value;
                SuggestListVisibility = topicSuggestList.Any() ? Visibility.Visible : Visibility.Collapsed;
                NoSuggestListVisibility = topicSuggestList.Any() ? Visibility.Collapsed : Visibility.Visible;
                this.RaisePropertyChanged("TopicSuggestList");
            }
            get
            {
                return topicSuggestList;
            }
        }
        /// <summary>
        /// Raises the change only when the value differs. Its partner NoSuggestListVisibility is
        /// always set to the opposite value.
        /// </summary>
        private Visibility _suggestListVisibility;
        public Visibility SuggestListVisibility
        {
            set
            {
                if (value != _suggestListVisibility)
                {
                    _suggestListVisibility = value;
                    RaisePropertyChanged("SuggestListVisibility");
                }
            }
            get
            {
                return _suggestListVisibility;
            }
        }
        /// <summary>
        /// Shown when the assigned suggestion list is empty. Like SuggestListVisibility, it raises
        /// a change only on an actual change of value.
        /// </summary>
        private Visibility _noSuggestListVisibility;
        public Visibility NoSuggestListVisibility
        {
            set
            {
                if (value != _noSuggestListVisibility)
                {
                    _noSuggestListVisibility = value;
                    RaisePropertyChanged("NoSuggestListVisibility");
                }
            }
            get
            {
                return _noSuggestListVisibility;
            }
        }
        /// <summary>
        /// Attachments for the next suggestion. SendSuggestCommandExecute refuses to send when this
        /// list is empty and there is no text, and replaces it with a new empty list after a
        /// successful send.
        /// </summary>
        private ObservableCollection<FileExt> _fileList = new ObservableCollection<FileExt>();
        /// <summary>
        /// 发表者附件文件列表
        /// </summary>
        public ObservableCollection<FileExt> FileList
        {
            set
            {
                _fileList = value;
                this.RaisePropertyChanged("FileList");
            }
            get
            {
                return _fileList;
            }
        }
        /// <summary>
        /// Ids of the groups ticked in the filter view. GetGroupStudent adds and removes entries in
        /// it directly, InitSelGroupIdList resets it, and SuggestDataCommandExecute rebuilds it.
        /// </summary>
        private List<string> groupIdList;
        /// <summary>
        /// 筛选回复列表小组列表
        /// </summary>
        public List<string> GroupIdList
        {
            set
            {
                groupIdList = value;
                this.RaisePropertyChanged("GroupIdList");
            }
            get
            {
                return groupIdList;
            }
        }
        /// <summary>
        /// 发表者选择的小组列表
        /// </summary>
        public List<string> InitGroupIdList { set; get; }
        /// <summary>
        /// User ids sent as the userIdList filter of the suggestion query, always including the
        /// logged-in account when built by SuggestDataCommandExecute. Until a filter has been
        /// applied it is null. Its setter raises no property change.
        /// </summary>
        private List<string> userIdlist;
        /// <summary>
        /// 筛选回复列表学生列表
        /// </summary>
        public List<string> UserIdlist
        {
            set
            {
                userIdlist = value;
            }
            get
            {
                return userIdlist;
            }
        }
        /// <summary>
        /// Text of the suggestion being written. A successful publish sets it back to an empty
        /// string.
        /// </summary>
        private string suggestContent;
        /// <summary>
        /// 意见内容
        /// </summary>
        public string SuggestContent
        {
            set
            {
                suggestContent = value;
                this.RaisePropertyChanged("SuggestContent");
            }
            get
            {
                return suggestContent;
            }
        }
        /// <summary>
        /// 接收失败人数
        /// </summary>
        public int FailReciveCount
        {
            // Only assigned by the ReciveFailStuList setter, which also raises the change for it.
            set;
            get;
        }
        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string ClassId { set; get; }
        /// <summary>
        /// Set from the topic detail in SetResourceInfo.
        /// </summary>
        private string topicId;
        /// <summary>
        /// 主题ID
        /// </summary>
        public string TopicId
        {
            set
            {
                topicId = value;
                this.RaisePropertyChanged("TopicId");
            }
            get
            {
                return topicId;
            }
        }
        /// <summary>
        /// First taken from the course record's courseRecordId, then replaced by the topic's own
        /// publishId when that is not null. Most requests in this class identify the publication by
        /// this value.
        /// </summary>
        private string publishId;
        /// <summary>
        /// 主题发布ID
        /// </summary>
        public string PublishId
        {
            set
            {
                publishId = value;
                this.RaisePropertyChanged("PublishId");
            }
            get
            {
                return publishId;
            }
        }

        /// <summary>
        /// 重发可见性
        /// </summary>
        public Visibility RepeatSubmitVisibility
        {
            // Read from the system configuration on every access, and no change is raised for it,
            // so a configuration change shows only when the binding reads the value again.
            get
            {
                if (ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.话题重发].IsLoad)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 展示评价可见性
        /// </summary>
        public Visibility EvaluateVisibility
        {
            // Works like RepeatSubmitVisibility, but reads the evaluation setting of the topic
            // module.
            get
            {
                if (ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.话题评价].IsLoad)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 加载中可见性
        /// </summary>
        private Visibility _loadingVisibility;
        /// <summary>
        /// Made visible by SetResourceInfo and GetFirstSuggestlist. Each finishing path of
        /// GetTopicSuggestData hides it again: failure, an empty result, an exception, or
        /// AddReplyInfo.
        /// </summary>
        public Visibility LoadingVisibility
        {
            get
            {
                return _loadingVisibility;
            }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }
        /// <summary>
        /// 评分的mode 如 a,b,c or a+
        /// </summary>
        public string EvaluteModestr
        {
            // Returns the mode the constructor stores in the shared evaluate service. Another user
            // of that service can change it, since the value is not kept here.
            get
            {
                return BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode;
            }
        }
        /// <summary>
        /// Rank results of the group flagged isClassRank "1" in the latest GetGroupRankList
        /// response. A response without such a group leaves the previous value in place.
        /// </summary>
        private List<RankResultItem> rankResultList;
        /// <summary>
        /// 当前选择的班级话题的排名
        /// </summary>
        public List<RankResultItem> RankResultList
        {
            get
            {
                return rankResultList;
            }
            set
            {
                rankResultList = value;
                this.RaisePropertyChanged("RankResultList");
            }
        }
        /// <summary>
        /// Filled by GetGroupRankList from the response's groupInfoList, and set to null when the
        /// response carries no list.
        /// </summary>
        private ObservableCollection<GroupInfo> groupRankList;
        /// <summary>
        /// 当前话题所有的小组排名
        /// </summary>
        public ObservableCollection<GroupInfo> GroupRankList
        {
            set
            {
                groupRankList = value;
                this.RaisePropertyChanged("GroupRankList");
            }
            get
            {
                return groupRankList;
            }
        }
        /// <summary>
        /// 当前资源信息
        /// </summary>
        public ResourceInfo CurResourceInfo { get; set; }
        /// <summary>
        /// 课程记录
        /// </summary>
        public OutdatedCourseRecord Record { get; set; }

        /// <summary>
        /// All three registrations use this instance as recipient. A filter message reruns the
        /// query, a top-layer change pauses or resumes polling, and a deleted-topic message closes
        /// the resource.
        /// </summary>
        public TopicViewModel()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register(SystemMsg.MSG_TOPICFILTERPERSON, SuggestDataCommandExecute, this);
            messangerService.GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, KeyChangedCallback, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_CLOSETOPICWINAFTERDELETED, CloseExec, this);
            IEvaluateService evaluateService = BusinessFactory.GetInstance().GetEvaluateService();
            // A failure to refresh the evaluation items is logged and ignored, so the view still
            // opens without them.
            try
            {
                evaluateService.RefreshEvaluateItemList();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "获取评分错误");
            }
            // The teach center shows dialogs in the view's own window, and every other environment
            // uses a global popup.
            ShowModel = ContextService.AddInDataCtx.Environment.Equals(ResourceEnvironment.TeachCenter) ? ShowModes.OwnWindow : ShowModes.GlobalPopup;
            // Sets the shared evaluation mode from the evaluate service's lookup for "3".
            // EvaluteModestr later reads this value back.
            evaluateService.TopicEvaluateMode = evaluateService.GetEvaluateType("3");
        }

        /// <summary>
        /// 更改班级
        /// </summary>
        public void SuggestDataCommandExecute()
        {
            // Applies the filter view's choices. It also runs on MSG_TOPICFILTERPERSON and at the
            // end of ShowUserTopicList. Without a group list it does nothing, not even a reload.
            if (CurTaskGroupList == null)
            {
                return;
            }
            IsCheckedAll = true;
            List<string> selGroupIdList = new List<string>();
            foreach (groupInfo groupInfo in CurTaskGroupList)
            {
                if (groupInfo.IsChecked && !string.IsNullOrEmpty(groupInfo.groupId))
                {
                    selGroupIdList.Add(groupInfo.groupId);
                }
            }
            GroupIdList = selGroupIdList;

            // The group ids are stored first, so a null student list keeps the new group filter
            // but sends no query.
            List<string> selStudentIdList = new List<string>();
            if (filterStudentList == null)
            {
                return;
            }
            foreach (studentInfo info in filterStudentList)
            {
                if (info.IsChecked)
                {
                    selStudentIdList.Add(info.studentId);
                }
            }
            // The logged-in account is always added to the user filter, after the ticked students.
            selStudentIdList.Add(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
            UserIdlist = selStudentIdList;
            // Snapshot of the applied choices that FilterStuCommandExecute restores the next time
            // the filter opens.
            _groupInfo = ObjectUtils.Copy<List<groupInfo>>(CurTaskGroupList);
            // A new filter always restarts at the first page, so the results replace the list and
            // are not appended.
            pageNum = 1;
            GetTopicSuggestData();
        }

        /// <summary>
        /// 更新响应key
        /// </summary>
        /// <param name="topLayerKey"></param>
        private void KeyChangedCallback(string topLayerKey)
        {
            // The timer runs only while this resource's key is the top-layer key. An empty key or
            // any other key stops it. Messages that arrive before SetResourceInfo has created the
            // timer are ignored.
            if (_refreshResultsTimer == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(topLayerKey))
            {
                _refreshResultsTimer.Stop();
                return;
            }
            if (!topLayerKey.Equals(GetResourceKey()))
            {
                _refreshResultsTimer.Stop();
                return;
            }
            _refreshResultsTimer.Start();
        }
        /// <summary>
        /// Returns an empty string when no resource is set, and that never matches the non-empty
        /// keys that reach the comparison in KeyChangedCallback.
        /// </summary>
        private string GetResourceKey()
        {
            if (CurResourceInfo == null)
            {
                return string.Empty;
            }
            return CurResourceInfo.GetKey(false);
        }
        //分页查看意见
        public void PageEndSuggestList()
        {
            // Requests the next page only when the server total exceeds both the requested and the
            // loaded counts, and when the previous page has arrived. With total 45, 20 per page
            // and 20 loaded on page 1: 45 > 20, 45 > 20, 1 + 1 > 1, so page 2 loads. While page 2
            // is still loading, 20 / 20 + 1 = 2 is not greater than 2, so no repeat request goes
            // out. After 45 are loaded on page 3, 45 > 60 fails and paging stops.
            int suggestNumInt;
            int.TryParse(suggestNum, out suggestNumInt);
            int cur = pageNum * pageSize;
            int wantpage = TopicSuggestList.Count / pageSize;
            if (suggestNumInt > cur && suggestNumInt > TopicSuggestList.Count && wantpage + 1 > pageNum)
            {
                pageNum += 1;
                GetTopicSuggestData();
            }
        }
        /// <summary>
        /// 查询意见列表
        /// </summary>
        public void GetTopicSuggestData()
        {
            // Turns the page number into a start offset. Page 1 begins at 0.
            int start = (pageNum - 1) * pageSize;
            GetTopicSuggestListReq getTopicSuggestListReq = new GetTopicSuggestListReq();
            getTopicSuggestListReq.publishId = PublishId;
            getTopicSuggestListReq.topicTaskId = CurTask.taskId;
            getTopicSuggestListReq.userIdList = UserIdlist;
            getTopicSuggestListReq.start = start;
            getTopicSuggestListReq.count = pageSize;
            // The request is asynchronous. The callback changes bound state through
            // DispatcherUtils, because the view must be updated on its dispatcher thread.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicSuggestListReq, GetTopicSuggestListResp>().GetJsonData(getTopicSuggestListReq, (b, resp, ex) =>
            {
                try
                {
                    // On failure, a dialog appears only when a response exists and its
                    // resultMessage is not "0". Exceptions are only logged. The loading indicator
                    // is hidden in every failure case.
                    if (!b)
                    {
                        if (resp != null && resp.serverResult.resultMessage != "0")
                        {
                            Log.Write(Log.LogType.Error, "获取意见列表失败", resp.serverResult.resultMessage);
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModel);
                        }

                        if (ex != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了！", ex.ToString());
                        }
                        LoadingVisibility = Visibility.Collapsed;
                        return;
                    }
                    // A non-empty page is merged by AddReplyInfo, and the total is updated at the
                    // same time, so PageEndSuggestList compares against fresh numbers.
                    if (resp.suggestList != null && resp.suggestList.Count > 0)
                    {
                        DispatcherUtils.Invoke(
                            new Action(
                                () =>
                                {
                                    AddReplyInfo(resp.suggestList);
                                    SuggestNum = resp.totalRecord;
                                }
                            )
                        );
                    }
                    else
                    {
                        // No suggestions: an empty collection is assigned, which switches the view
                        // to its no-suggestions state through the TopicSuggestList setter.
                        DispatcherUtils.Invoke(
                            new Action(
                                () =>
                                {
                                    TopicSuggestList = new ObservableCollection<SuggestInfo>();
                                    LoadingVisibility = Visibility.Collapsed;
                                }
                            )
                        );
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, "获取意见列表失败", e.ToString());
                    DispatcherUtils.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    LoadingVisibility = Visibility.Collapsed;
                                }
                            )
                        );
                }
                finally
                {
                    // Clears the guard in every outcome, including failures and exceptions, so
                    // ReflushExecute can run again.
                    _isRefreshing = false;
                }
            }, true);
        }

        /// <summary>
        /// Runs synchronously. The order field defaults to "0", and a null passed from the command
        /// parameter is also sent as "0".
        /// </summary>
        public void GetGroupRankList(string orderField = "0")
        {
            GetTopicGroupRankListReq GetTopicGroupRankListReq = new GetTopicGroupRankListReq();
            GetTopicGroupRankListReq.topicTaskId = CurTask.taskId;
            GetTopicGroupRankListReq.publishId = publishId;
            GetTopicGroupRankListReq.orderField = orderField ?? "0";
            GetTopicGroupRankListResp resp;
            if (
                !BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetTopicGroupRankListReq, GetTopicGroupRankListResp>()
                    .GetJsonData(GetTopicGroupRankListReq, out resp, true))
            {
                // On failure the server message is logged and shown on the dispatcher, and the
                // rank lists keep their old values.
                Log.Write(Log.LogType.Error, resp.serverResult.resultMessage, "统计错误信息",
                    "getTopicGroupRankList");
                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModel);
                }));
                return;
            }
            // The class-wide ranking is picked from the groups by isClassRank "1". If no group has
            // that flag, or its results are null, RankResultList stays as it was.
            if (resp != null && resp.groupInfoList != null)
            {
                GroupRankList = new ObservableCollection<GroupInfo>(resp.groupInfoList);
                GroupInfo classGroup = GroupRankList.Where(p => p.isClassRank == "1").FirstOrDefault();
                if (classGroup != null && classGroup.rankResultList != null)
                {
                    RankResultList = classGroup.rankResultList;
                }
            }
            else
            {
                // A response without a group list clears both rank properties.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    GroupRankList = null;
                    RankResultList = null;
                }));
            }


        }
        /// <summary>
        /// 意见html转dox
        /// </summary>
        /// <param name="task"></param>
        public void TaskHtmlToXamlConverter(Task task)
        {
            // Content that already begins with "<FlowDocument" is left untouched. Other non-empty
            // content is replaced by the result of QuestionConvertToEdit.GetImageHttpSrc. Null or
            // empty content is skipped.
            if (!string.IsNullOrEmpty(task.content) && !task.content.StartsWith("<FlowDocument", StringComparison.Ordinal))
            {
                task.content = QuestionConvertToEdit.GetImageHttpSrc(task.content);
            }
        }
        /// <summary>
        /// 勾选小组联动学生
        /// </summary>
        /// <param name="item"></param>
        public void GetGroupStudent(groupInfo item)
        {
            // Copies a group's checkbox state to all of its students and records the group id on
            // each of them. When the student list is null, nothing changes, not even GroupIdList.
            if (item == null)
            {
                return;
            }
            if (filterStudentList != null)
            {
                if (GroupIdList == null)
                {
                    GroupIdList = new List<string>();
                }

                // Removing the id first and adding it back only when checked means the list holds
                // each group at most once, whatever the earlier state.
                GroupIdList.Remove(item.groupId);

                if (item.IsChecked && !GroupIdList.Contains(item.groupId))
                {
                    GroupIdList.Add(item.groupId);
                }

                foreach (studentInfo info in item.student4GroupList)
                {
                    info.IsChecked = item.IsChecked;
                    info.GroupId = item.groupId;
                }


                // Assigning the same collection again raises FilterStudentList, so bindings
                // re-read the students' changed IsChecked flags.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    FilterStudentList = filterStudentList;
                }));
            }

        }
        /// <summary>
        /// 设置未分组id
        /// </summary>
        /// <param name="item"></param>
        public void SetUnGroup(studentInfo item)
        {
            // Updates a group's checkbox after one of its students was toggled. Both branches end
            // with the group ticked exactly when at least one of its students is ticked. For
            // example, unticking the last ticked student unticks the group, and ticking any
            // student ticks it.
            bool isChecking = item.IsChecked;
            var groupInfo = CurTaskGroupList.Where(p => p.groupId == item.GroupId).FirstOrDefault();
            if (groupInfo != null)
            {
                if (isChecking)
                {
                    bool anycheck = groupInfo.student4GroupList.Any(p => p.IsChecked);
                    groupInfo.IsChecked = anycheck;
                }
                else
                {
                    bool allcheck = groupInfo.student4GroupList.All(p => !p.IsChecked);
                    groupInfo.IsChecked = !allcheck;
                }
            }
            else
            {
                // A student whose GroupId matches no group is handled by the same any-ticked rule,
                // applied to the whole filter list, and the result goes to the first group in the
                // list.
                if (FilterStudentList != null)
                {
                    if (CurTaskGroupList != null)
                    {
                        if (isChecking)
                        {
                            bool anycheck = FilterStudentList.Any(p => p.IsChecked);
                            CurTaskGroupList[0].IsChecked = anycheck;
                        }
                        else
                        {
                            bool allcheck = FilterStudentList.All(p => !p.IsChecked);
                            CurTaskGroupList[0].IsChecked = !allcheck;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 查询意见回复
        /// </summary>
        /// <param name="suggestId"></param>
        /// <param name="replys"></param>
        public void GetReplyList(string suggestId, out List<SuggestReply> replys)
        {
            // Synchronous lookup. On success, replies written by the logged-in user get the
            // localized "me" label as their author name. On failure the message is logged and
            // replys is null, so callers must handle null.
            GetSuggestReplyListReq getSuggestReplyListReq = new GetSuggestReplyListReq()
            {
                suggestId = suggestId
            };
            GetSuggestReplyListResp getSuggestReplyListResp;
            string msg;
            bool getJson = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService <GetSuggestReplyListReq,GetSuggestReplyListResp>().GetJsonData(getSuggestReplyListReq, out getSuggestReplyListResp, out msg, true);
            if (getJson)
            {
                replys = getSuggestReplyListResp.replyList;
                foreach (var suggestReply in replys)
                {
                    if (suggestReply.replyCreateUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                    {
                        suggestReply.replyCreateUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                    }
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, msg, "获取意见Id为：" + suggestId + "之回复列表失败");
                replys = null;
            }
        }
        /// <summary>
        /// 根据回复id删除回复
        /// </summary>
        /// <param name="replyIdList"></param>
        /// <param name="suggestId"></param>
        public void DelReplyById(List<string> replyIdList, string suggestId)
        {
            // A null id list sends nothing. The request is asynchronous, and a failure shows a
            // prompt and logs any exception.
            if (replyIdList == null)
            {
                return;
            }
            DelSuggestReplyReq delSuggestReplyReq = new DelSuggestReplyReq()
            {
                replyIdList = replyIdList
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DelSuggestReplyReq, DelSuggestReplyResp>().GetJsonData(delSuggestReplyReq, (b, resp, exception) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowMsg(LanguageKeys.TaskRecord_DeleteReplyFailed, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
                    if (exception != null)
                    {
                        Log.Write(Log.LogType.Error, exception.ToString(), "异常了");
                    }
                    return;
                }

                // The local update needs the suggestion to be in the loaded list. If it is not
                // there, the replies are removed on the server only.
                if (topicSuggestList == null || string.IsNullOrEmpty(suggestId))
                {
                    return;
                }
                var matchingSuggests = TopicSuggestList.Where(o => o.suggestId.Equals(suggestId));
                if (!matchingSuggests.Any())
                {
                    return;
                }
                var suggest = matchingSuggests.FirstOrDefault();
                int count;
                // A ReplyNum that cannot be parsed counts as 0 here.
                int.TryParse(suggest.ReplyNum, out count);
                foreach (string rId in replyIdList)
                {
                    SuggestReply reply = suggest.ReplyList.Where(p => p.replyId == rId).FirstOrDefault();
                    suggest.ReplyList.Remove(reply);
                }
                suggest.ReplyNum = (--count).ToString();
                //刷新数据库
                DispatcherUtils.BeginInvoke(new Action(() =>
                {
                    List<SuggestReply> replays = new List<SuggestReply>();
                    GetReplyList(suggestId, out replays);
                    suggest.ReplyList = replays.ToObservableCollection<SuggestReply>();
                    suggest.ReplyNum = replays == null ? "0" : replays.Count().ToString();
                }));
            }, true);
        }
        /// <summary>
        /// 显示某学生的相应的意见
        /// </summary>
        /// <param name="stuId"></param>
        public void ShowUserTopicList(string stuId)
        {
            // Ticks only the student whose id matches and unticks everyone else in every group.
            // The filter list becomes just that student, and each group is ticked only if it
            // contains the student. An id that matches no one unticks all students and leaves the
            // filter list as it was. The filter is then applied at once.
            foreach (groupInfo groupInfo in CurTaskGroupList)
            {
                foreach (studentInfo info in groupInfo.student4GroupList)
                {
                    info.IsChecked = info.studentId == stuId;
                    if (info.studentId == stuId)
                    {
                        filterStudentList = new ObservableCollection<studentInfo>();
                        filterStudentList.Add(info);
                    }
                }
                var hasCheckedStudent = groupInfo.student4GroupList.Any(p => p.IsChecked);
                groupInfo.IsChecked = hasCheckedStudent;
            }
            SuggestDataCommandExecute();
        }

        /// <summary>
        /// The timer is stopped and released first, so no tick can run against the cleared state.
        /// </summary>
        public override void Dispose()
        {
            if (_refreshResultsTimer != null)
            {
                _refreshResultsTimer.Stop();
                _refreshResultsTimer = null;
            }
            TaskList = null;
            TopicSuggestList.Clear();
            TopicInfo = null;
            GroupRankList = null;
            RankResultList = null;
            FileList = null;
            FilterStudentList = null;
            // Broadcasts MSG_TASKRECORDREFRSH before the base class finishes disposing.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_TASKRECORDREFRSH);
            base.Dispose();
        }
        /// <summary>
        /// The command parameter is passed to GetGroupRankList as the order field.
        /// </summary>
        public ICommand GetRankListCommand
        {
            get
            {
                return _getRankListCommand ?? (_getRankListCommand =
                    new RelayCommand<string>(orderField =>
                    {
                        GetGroupRankList(orderField);

                    }));
            }
        }
        private ICommand _getRankListCommand;
        private ICommand checkTaskCommand;
        /// <summary>
        /// The parameter must be a Task; any other value is ignored. Every command property below
        /// creates its RelayCommand on first access and then returns the same instance.
        /// </summary>
        public ICommand CheckTaskCommand
        {
            get
            {
                if (checkTaskCommand == null)
                {
                    checkTaskCommand = new RelayCommand<object>(CheckTaskCommandExecute);
                }
                return checkTaskCommand;
            }
        }
        private ICommand topSuggestCommand;
        /// <summary>
        /// The parameter must be a SuggestInfo. Its current isTop value is sent as-is, so the view
        /// has to set the wanted state before it executes the command.
        /// </summary>
        public ICommand TopSuggestCommand
        {
            get
            {
                if (topSuggestCommand == null)
                {
                    topSuggestCommand = new RelayCommand<object>(TopSuggestCommandExecute);
                }
                return topSuggestCommand;
            }
        }
        private ICommand delSuggestCommand;
        /// <summary>
        /// The confirmation dialog appears before the parameter is checked, even when the parameter
        /// is not a SuggestInfo.
        /// </summary>
        public ICommand DelSuggestCommand
        {
            get
            {
                if (delSuggestCommand == null)
                {
                    delSuggestCommand = new RelayCommand<object>(DelSuggestCommandExecute);
                }
                return delSuggestCommand;
            }
        }
        private ICommand submitReplayCommand;
        /// <summary>
        /// Expects a fully built SubmitTopicSuggestReplyReq from the view. Only its creatorId is
        /// overwritten before sending.
        /// </summary>
        public ICommand SubmitReplayCommand
        {
            get
            {
                if (submitReplayCommand == null)
                {
                    submitReplayCommand = new RelayCommand<object>(SubmitSuggestEvaluate);
                }
                return submitReplayCommand;
            }
        }
        private ICommand showReplyCommand;
        /// <summary>
        /// The parameter is a suggestion id whose replies are then loaded.
        /// </summary>
        public ICommand ShowReplyCommand
        {
            get
            {
                if (showReplyCommand == null)
                {
                    showReplyCommand = new RelayCommand<string>(ShowReplyList);
                }
                return showReplyCommand;
            }
        }
        private ICommand sendSuggestCommand;
        /// <summary>
        /// 发送意见
        /// </summary>
        public ICommand SendSuggestCommand
        {
            // Takes no parameter. It reads SuggestContent, FileList and InitGroupIdList.
            get
            {
                if (sendSuggestCommand == null)
                {
                    sendSuggestCommand = new RelayCommand(SendSuggestCommandExecute);
                }
                return sendSuggestCommand;
            }
        }
        private ICommand modAuthorityCommand;
        /// <summary>
        /// 修改话题权限
        /// </summary>
        public ICommand ModAuthorityCommand
        {
            // The view supplies the ModifyTaskAuthorityReq, and publishId and classId are filled
            // in before sending.
            get
            {
                if (modAuthorityCommand == null)
                {
                    modAuthorityCommand = new RelayCommand<object>(ModAuthorityExecute);
                }
                return modAuthorityCommand;
            }
        }
        private ICommand endTopicCommand;
        /// <summary>
        /// 话题结束
        /// </summary>
        public ICommand EndTopicCommand
        {
            // The parameter decides whether to confirm and whether to show a success popup: null
            // confirms and shows the popup, true confirms only, false does neither.
            get
            {
                if (endTopicCommand == null)
                {
                    endTopicCommand = new RelayCommand<object>(EndTopicCommandExecute);
                }
                return endTopicCommand;
            }
        }

        private ICommand closeCommand;
        /// <summary>
        /// 关闭话题webview
        /// </summary>
        public ICommand CloseCommand
        {
            // Uses the same CloseExec handler as the MSG_CLOSETOPICWINAFTERDELETED message.
            get
            {
                return closeCommand ?? (closeCommand = new RelayCommand(CloseExec));
            }
        }
        private ICommand pushAgainCommand;
        /// <summary>
        /// Resends the topic unless its status blocks a resend.
        /// </summary>
        public ICommand PushAgainCommand
        {
            get
            {
                return pushAgainCommand ?? (pushAgainCommand = new RelayCommand(PushAgainCommandExecute));
            }
        }
        private ICommand reflushCommand;
        /// <summary>
        /// Reloads the first suggestion page and the receive-failure list, ignoring repeated calls
        /// while a suggestion reload is still pending.
        /// </summary>
        public ICommand ReflushCommand
        {
            get
            {
                return reflushCommand ?? (reflushCommand = new RelayCommand(ReflushExecute));
            }
        }
        private ICommand filterStuCommand;
        /// <summary>
        /// Opens the student filter, rebuilt from the last applied snapshot.
        /// </summary>
        public ICommand FilterStuCommand
        {
            get
            {
                return filterStuCommand ?? (filterStuCommand = new RelayCommand(FilterStuCommandExecute));
            }
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Loading is shown at once and is hidden only by the first suggestion load. If the
            // resource holds no topic detail, nothing loads and the indicator stays visible.
            LoadingVisibility = Visibility.Visible;
            OutdatedCourseRecord cr = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            CurResourceInfo = resourceInfo;
            Record = cr;
            // A resource without a course record keeps the previous class and publication values.
            if (cr != null)
            {
                ClassName = cr.className;
                ClassId = cr.classId;
                PublishId = cr.courseRecordId;
            }
            getTopicDetailResp topicDetail = resourceInfo.ResourceDetails as getTopicDetailResp;
            if (topicDetail != null)
            {
                TopicInfo = topicDetail.topicInfo;
                resourceInfo.Title = TopicInfo.title;
                TopicId = TopicInfo.topicId;
                CreateId = topicInfo.creatorId;
                // The topic's own publishId takes precedence over the course record's id whenever
                // it is not null.
                PublishId = TopicInfo.publishId == null ? PublishId : TopicInfo.publishId;
                ReciveFailStuList = TopicInfo.receiveFailedList;
                TaskList = TopicInfo.taskList.OrderBy(p => p.sequence).ToObservableCollection();
                // Has to follow the TaskList assignment because it rewrites each task's content,
                // and has to come before CurTask, so the chosen task's content already holds any
                // screenshot when it is converted.
                CheckVoteToTopic(TopicInfo);
                CurTask = TaskList.FirstOrDefault();
                // Requires CurTask and ClassId, which are both set above. The group list it builds
                // is then available when the filter view opens.
                InitSelGroupIdList();
                pageNum = 1;
                GetTopicSuggestData();
                GetTopicReceiveList(null, null);
                // Background priority on the current dispatcher, so the receive query runs on the
                // UI thread every 30 seconds. The direct call before this line fills the list at
                // once, without waiting for the first tick.
                _refreshResultsTimer = new DispatcherTimer(new TimeSpan(0, 0, 30), DispatcherPriority.Background,
                                                   GetTopicReceiveList, System.Windows.Threading.Dispatcher.CurrentDispatcher);
                _refreshResultsTimer.Start();
            }
        }
        /// <summary>
        /// 判断是否是转投票方法
        /// </summary>
        /// <param name="TopicInfo"></param>
        private void CheckVoteToTopic(TopicInfo TopicInfo)
        {

            // Applies only when source is not "0" and a screenshot path exists. The path is
            // resolved to an absolute server address, and the content of every task is replaced by
            // a single image tag that points to it.
            if (TopicInfo.source != "0" && !string.IsNullOrEmpty(TopicInfo.screenshot))
            {
                //将相对路径截图转为绝对路径
                TopicInfo.screenshot = ServerUriService.GetServerUriByRelativePathOrFileId(TopicInfo.screenshot);
                //该主题是由投票转过来的
                var imgUrl = TopicInfo.screenshot;
                var content = "<img src=" + "\"" + imgUrl + "\"" + " code=\"\" type=\"\" width=\"\" height=\"\"/>";
                //给主题的每个任务添加该字段
                foreach (var task in TaskList)
                {
                    task.content = content;
                }
            }
        }

        /// <summary>
        /// 是否需要下载资源
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always false, so the topic never asks for a resource download first.
            return false;
        }
        /// <summary>
        /// Set by ReflushExecute and cleared only in the finally block of the GetTopicSuggestData
        /// callback.
        /// </summary>
        public bool _isRefreshing;


        /// <summary>
        /// Clearing the group list forces InitSelGroupIdList to rebuild the groups for the newly
        /// chosen task, and the suggestion list then reloads from page 1.
        /// </summary>
        private void CheckTaskCommandExecute(object obj)
        {
            if (obj is Task)
            {
                CurTask = obj as Task;
                CurTaskGroupList = null;
                InitSelGroupIdList();
                GetFirstSuggestlist();

            }
        }

        /// <summary>
        /// Sends a single entry. Only a successful response reloads the first page, and a failure
        /// leaves the list unchanged.
        /// </summary>
        private void TopSuggestCommandExecute(object obj)
        {
            if (obj is SuggestInfo)
            {

                SuggestInfo selSuggest = obj as SuggestInfo;
                TopSuggestReq req = new TopSuggestReq();
                TopSuggest topSuggest = new TopSuggest
                {
                    isTop = selSuggest.isTop,
                    suggestId = selSuggest.suggestId
                };
                req.topSuggestList = new List<TopSuggest>
                {
                    topSuggest
                };
                if (TopSuggest(req))
                {
                    GetFirstSuggestlist();
                }
            }
        }
        /// <summary>
        /// Synchronous call that shows the server's message on failure and reports whether the call
        /// succeeded.
        /// </summary>
        private bool TopSuggest(TopSuggestReq req)
        {
            TopSuggestResp TopSuggestResp;
            var json = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TopSuggestReq, TopSuggestResp>();
            bool success = json.GetJsonData(req, out TopSuggestResp, true);
            if (!success)
            {
                MsgBoxService.ShowMsg(TopSuggestResp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
            }
            return success;
        }
        /// <summary>
        /// Uses the showMode field directly, which holds the same value as ShowModel.
        /// </summary>
        private void DelSuggestCommandExecute(object obj)
        {
            if (MsgBoxService.ShowMsg(LanguageKeys.TaskRecord_DeterminedDelete, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode) == MsgResult.Cancel)
            {
                //取消
                return;
            }
            if (obj is SuggestInfo)
            {
                SuggestInfo selSuggest = obj as SuggestInfo;
                DeleteSuggestReq req = new DeleteSuggestReq();
                req.suggestIdList = new List<string> { selSuggest.suggestId };
                if (DelSuggest(req))
                {
                    // After a successful delete the suggestion is only removed from the local
                    // list, with no reload, so SuggestNum keeps the old total.
                    if (TopicSuggestList.Count >= 1)
                        TopicSuggestList.Remove(selSuggest);
                }
            }
        }

        /// <summary>
        /// Synchronous. A success popup or the server's failure message is shown before returning.
        /// </summary>
        private bool DelSuggest(DeleteSuggestReq req)
        {
            DeleteSuggestResp DeleteSuggestResp;
            var json = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteSuggestReq, DeleteSuggestResp>();
            bool success = json.GetJsonData(req, out DeleteSuggestResp, true);
            if (success)
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.TaskRecord_OpinionDeletionSuccess);
            }
            else
            {
                MsgBoxService.ShowMsg(DeleteSuggestResp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
            }

            return success;
        }
        private void SubmitSuggestEvaluate(object obj)
        {
            if (obj is SubmitTopicSuggestReplyReq)
            {
                SubmitTopicSuggestReplyReq selStudent = obj as SubmitTopicSuggestReplyReq;
                SubmitReplayEvaluate(selStudent);

            }
        }

        /// <summary>
        /// The creator is always the logged-in account, whatever the view put in the request.
        /// </summary>
        private void SubmitReplayEvaluate(SubmitTopicSuggestReplyReq req)
        {

            req.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            SubmitTopicSuggestReplyResp resp;
            string errMsg;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTopicSuggestReplyReq, SubmitTopicSuggestReplyResp>().GetJsonData(req, out resp, out errMsg, true))
            {
                // Only requests of type "2" update local state. Other types succeed without any
                // visible change here.
                if (req.type == "2")
                {
                    //回复
                    var matchingSuggests = TopicSuggestList.Where(o => o.suggestId.Equals(req.suggestId));
                    if (!matchingSuggests.Any())
                    {
                        return;
                    }
                    var suggest = matchingSuggests.FirstOrDefault();
                    int count;
                    int.TryParse(suggest.ReplyNum, out count);
                    // Raises the count right away, for example "4" to "5". The dispatcher step
                    // below then replaces it with the number of replies the server actually
                    // returns.
                    suggest.ReplyNum = (++count).ToString();
                    //刷新数据库
                    DispatcherUtils.BeginInvoke(new Action(() =>
                    {
                        List<SuggestReply> replays = new List<SuggestReply>();
                        GetReplyList(req.suggestId, out replays);
                        suggest.ReplyList = replays.ToObservableCollection<SuggestReply>();
                        suggest.ReplyNum = replays == null ? "0" : replays.Count().ToString();
                    }));
                }
            }
            else
            {
                // A failure with an empty message is silent.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    MsgBoxService.ShowMsg(errMsg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
                }
            }
        }
        private void SendSuggestCommandExecute()
        {
            // Requires text or at least one attachment. The warning text depends on the
            // environment, and nothing is sent when both are missing.
            if (FileList.Count < 1 && string.IsNullOrEmpty(SuggestContent))
            {
                string message = string.Empty;
                if (ContextService.AddInDataCtx.Environment.Equals(ResourceEnvironment.TeachCenter))
                {
                    message = LanguageKeys.TaskRecord_AttachmentContentNotEmpty;
                }
                else
                {
                    message = LanguageKeys.TaskRecord_ContentNotEmpty;
                }
                MsgBoxService.ShowMsg(message, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
                return;
            }
            // The content goes through SignReplace, and AddReplyInfo applies SignReplaceBack when
            // suggestions come back. The target groups come from InitGroupIdList, the groups
            // selected when the task loaded, and not from the filter's GroupIdList.
            Suggest suggestReq = new Suggest
            {
                content = SuggestContent.SignReplace(),
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                publishId = publishId,
                topicTaskId = curTask.taskId,
                fileList = FileList.ToList(),
                groupIdList = InitGroupIdList,
            };
            PublishSuggestReq PublishSuggestReq = new PublishSuggestReq
            {
                Suggest = suggestReq
            };


            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishSuggestReq, PublishSuggesRsp>().GetJsonData(PublishSuggestReq, (b, resp, ex) =>
            {
                if (!b)
                {
                    if (resp != null && resp.serverResult.resultMessage != "0")
                    {
                        Log.Write(Log.LogType.Error, "发表意见失败", resp.serverResult.resultMessage);
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModel);
                    }

                    if (ex != null)
                    {
                        Log.Write(Log.LogType.Error, "异常了！", ex.ToString());
                    }
                    return;
                }

                // The input is cleared and the list reloaded only when the response carries a new
                // suggestion id. A successful response without one leaves the text in place.
                if (!string.IsNullOrEmpty(resp.suggestId))
                {
                    SuggestContent = string.Empty;
                    FileList = new ObservableCollection<FileExt>();
                    GetFirstSuggestlist();
                }
            }, true);
        }
        /// <summary>
        /// Any parameter that is not a ModifyTaskAuthorityReq is ignored.
        /// </summary>
        private void ModAuthorityExecute(object obj)
        {
            if (obj is RalmeNix.JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityReq)
            {
                RalmeNix.JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityReq modifyTaskAuthorityReq = obj as ModifyTaskAuthorityReq;
                modifyTaskAuthorityReq.publishId = PublishId;
                modifyTaskAuthorityReq.classId = ClassId;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyTaskAuthorityReq, ModifyTaskAuthorityResp>().GetJsonData(modifyTaskAuthorityReq, (b, resp, ex) =>
                {
                    if (!b)
                    {
                        if (resp != null && resp.serverResult.resultMessage != "0")
                        {
                            Log.Write(Log.LogType.Error, "权限操作失败", resp.serverResult.resultMessage);
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModel);
                        }

                        if (ex != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了！", ex.ToString());
                        }
                        return;
                    }
                    // The success popup is shown on the dispatcher, because the callback can run
                    // on another thread.
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess);
                    }));

                }, true);

            }
        }
        /// <summary>
        /// A non-null isShow that is not a bool fails the cast. For null or true a confirmation
        /// appears first, and Cancel stops the action.
        /// </summary>
        private void EndTopicCommandExecute(object isShow = null)
        {
            if (isShow == null || (bool)isShow)
            {
                if (MsgBoxService.ShowMsg(LanguageKeys.TaskRecord_DetermineEnd, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel) == MsgResult.Cancel)
                {
                    return;
                }
            }

            EndTopicReq endTopicReq = new EndTopicReq();
            endTopicReq.publishId = PublishId;
            EndTopicResp EndTopicResp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<EndTopicReq, EndTopicResp>().GetJsonData(endTopicReq, out EndTopicResp, true))
            {
                // Marks both the view and the course record as finished. Through the Status setter
                // this disables the view and stops polling work.
                Status = EnumUtils.EnumToString(StatusEnum.Finished);
                Record.status = EnumUtils.EnumToString(StatusEnum.Finished);

                // Any non-null parameter ends the topic without the success popup.
                if (isShow != null)
                {
                    return;
                }

                DispatcherUtils.Invoke(new Action(() =>
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.TaskRecord_GroupDiscussionIsOver);
                }));

            }
            else
            {
                MsgBoxService.ShowMsg(EndTopicResp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
            }
        }
        /// <summary>
        /// Closes the resource once and clears the reference, so a second close or a later message
        /// does nothing.
        /// </summary>
        private void CloseExec()
        {
            if (CurResourceInfo != null)
            {
                CurResourceInfo.Close();
                CurResourceInfo = null;
            }
        }
        /// <summary>
        /// A TopicInfo.status of "2" blocks resending with a popup. PublishAgain sets Status to
        /// that same "2" when the server reports ActivityEnd.
        /// </summary>
        private void PushAgainCommandExecute()
        {
            if (TopicInfo.status == "2")
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ActivityCanNotResend"));
                return;
            }

            PublishAgain();
        }
        /// <summary>
        /// Resends the publication as an activity message identified by PublishId. After a success
        /// the receive-failure list is queried again at once, so students who now received it drop
        /// off the list.
        /// </summary>
        private void PublishAgain()
        {
            SendMessageAgainReq req = new SendMessageAgainReq
            {
                messageType = EnumUtils.EnumToString(MessageTypeEnum.活动),
                messageId = PublishId
            };
           
            SendMessageAgainResp resp;
            string errMsg;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendMessageAgainReq, SendMessageAgainResp>().GetJsonData(req, out resp, out errMsg, true))
            {
                GetTopicReceiveList(null, null);
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AgainSendSuccess);
            }
            else if (resp != null && resp.serverResult != null && resp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.ActivityEnd)
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg((GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ActivityCanNotResend")));
                Status = "2";//设置状态为结束
            }
            else
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(errMsg, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModel);
            }
        }
        /// <summary>
        /// Rebuilds the groups from the last snapshot, sorts each group's students by orderno and
        /// tags them with their group id. It then lists only students whose status is the
        /// unpublished value, and opens the filter view bound to this view model.
        /// </summary>
        private void FilterStuCommandExecute()
        {
            //继续打开问题弹窗时 存在_groupInfo为空的情况 继续使用原始数据
            CurTaskGroupList = ObjectUtils.Copy<List<groupInfo>>(_groupInfo);
            // The field gets a new collection, and the AddRange calls below fill it through the
            // property getter.
            filterStudentList = new ObservableCollection<studentInfo>();
            if (CurTaskGroupList == null || CurTaskGroupList.Count < 1)
            {
                return;
            }
            foreach (groupInfo groupInfo in CurTaskGroupList)
            {
                var sortedStudents = groupInfo.student4GroupList.OrderBy(stu => stu.orderno);
                foreach (studentInfo stu in sortedStudents)
                {
                    stu.GroupId = groupInfo.groupId;
                }
                groupInfo.student4GroupList = sortedStudents.ToList();
                FilterStudentList.AddRange(from o in groupInfo.student4GroupList where o.status == EnumUtils.EnumToString(studentInfo.StuPubEnum.UnPublish) select o);

            }
            // Assigns the filled collection again to raise the change.
            FilterStudentList = filterStudentList;
            // The teach center shows the filter in a popup owned by the current window, which
            // closes through CloseAction. Other environments load it into the teach center's left
            // panel.
            if (RalmeNix.TaskRecord.Service.ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                FliterPersonControl filterPersonControl = new Controls.View.FliterPersonControl();
                filterPersonControl.DataContext = this;
                filterPersonControl.CloseAction = new Action(() =>
                {
                    AiPopupWin.Close();
                });
                AiPopupWin.Show(base.OwnWindowService.GetOwnWindow(), filterPersonControl, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_Filter"), ModelStatus.Normal, true, false, false, false);
            }
            else
            {
                //加载详情
                TeachFliterPersonControl control = new Controls.View.TeachFliterPersonControl();
                control.DataContext = this;
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                       .LoadMedia(control, null, ResourceJoint.CME,
                                    LanguageFactory.GetStringByKey("GlobalLanguage_Filter"), ResourceLevel.Left);
            }
        }
        /// <summary>
        /// Ignores calls while a suggestion reload is still pending, because the flag is cleared
        /// only when that reload's callback finishes. The receive list, by contrast, reloads
        /// synchronously.
        /// </summary>
        private void ReflushExecute()
        {
            if (_isRefreshing)
            {
                return;
            }
            _isRefreshing = true;
            GetFirstSuggestlist();
            GetTopicReceiveList(null, null);
        }
        /// <summary>
        /// The loading indicator is shown asynchronously. The reload always restarts from page 1,
        /// so the result replaces the list.
        /// </summary>
        private void GetFirstSuggestlist()
        {
            AsyncInvokeUtils.Invoke(new AsyncInvokeUtils.InvokeMethodHandler(() =>
            {
                LoadingVisibility = Visibility.Visible;
            }));
            pageNum = 1;
            GetTopicSuggestData();
        }
        /// <summary>
        /// Serves both as the timer tick and as a direct call with null arguments. The timer is
        /// stopped for the duration of the synchronous request, so ticks never overlap.
        /// </summary>
        private void GetTopicReceiveList(object sender, EventArgs e)
        {
            if (_refreshResultsTimer != null)
            {
                _refreshResultsTimer.Stop();
            }
            // Returns without restarting the timer, so polling stays stopped once the topic is
            // finished or missing, until KeyChangedCallback starts it again.
            if (TopicInfo == null || !Enabled)
            {
                return;
            }
            GetTopicReceiveListReq topicReceiveListReq = new GetTopicReceiveListReq()
            {
                publishId = PublishId,
                topicTaskId = CurTask.taskId,
            };
            GetTopicReceiveListRsp topicReceiveListResp;

            // Only a successful response with at least one failure replaces the list. A failed
            // request or an empty result clears the existing list.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicReceiveListReq, GetTopicReceiveListRsp>().GetJsonData(topicReceiveListReq, out topicReceiveListResp, true)
                && topicReceiveListResp.receiveFailedList != null && topicReceiveListResp.receiveFailedList.Count > 0)
            {
                ReciveFailStuList = topicReceiveListResp.receiveFailedList;
            }
            else
            {
                if (ReciveFailStuList != null)
                {
                    ReciveFailStuList.Clear();
                    // Assigning the cleared list again makes the setter set FailReciveCount to 0
                    // and raise the changes.
                    ReciveFailStuList = ReciveFailStuList;
                }
            }
            // Restarts the timer even after a direct call, which resets the 30-second wait.
            if (_refreshResultsTimer != null)
            {
                _refreshResultsTimer.Start();
            }
        }

        /// <summary>
        /// 初始化全部班级的选中状态
        /// </summary>
        private void InitSelGroupIdList(bool isNeedReInit = false)
        {
            // GroupIdList is reset on every call. The early return then keeps an existing group
            // list unless isNeedReInit is true.
            GroupIdList = new List<string>();
            if (CurTaskGroupList != null && !isNeedReInit)
            {
                return;
            }
            if (curTask == null || curTask.topicClassList == null)
            {
                return;
            }

            // Only the entry for the current ClassId is used. Without it, or when it has no
            // groups, CurTaskGroupList and the snapshot are not rebuilt.
            var taskClass = curTask.topicClassList.Where(p => p != null && p.classId == ClassId).FirstOrDefault();

            List<groupInfo> curTaskZList = new List<groupInfo>();

            if (taskClass == null || taskClass.taskGroupList == null || taskClass.taskGroupList.Count < 1)
            {
                return;
            }
            curTaskZList.AddRange(taskClass.taskGroupList);
            if (curTaskZList == null)
            {
                return;
            }
            List<string> selGroupList = new List<string>();
            CurTaskGroupList = new List<groupInfo>();
            foreach (groupInfo groupInfo in curTaskZList)
            {
                // Only groups whose isPublish equals the unpublished status value are kept and
                // ticked, together with all their students.
                if (groupInfo.isPublish == EnumUtils.EnumToString(studentInfo.StuPubEnum.UnPublish)) //新添加需求：userList 为小组中所有已发布的学生，allList为所有学生，比较这两个 如果userList &gt; 0 小组左边checkbox 无勾选操作 studentlist 代表已发布的学生
                {
                    groupInfo.IsChecked = true;
                    foreach (studentInfo info in groupInfo.student4GroupList)
                    {
                        info.IsChecked = true;
                        // Each non-empty group id is recorded once in selGroupList.
                        if (!string.IsNullOrEmpty(groupInfo.groupId) && !selGroupList.Contains(groupInfo.groupId))
                        {
                            info.GroupId = groupInfo.groupId;
                            selGroupList.Add(groupInfo.groupId);
                        }
                    }
                    CurTaskGroupList.Add(groupInfo);
                }
                else
                {
                    CurTaskGroupList.Remove(groupInfo); //发布反馈全部用户，移除对班级中未参与的用户
                }
                // A group without a name gets the localized whole-class label, and the loop stops
                // there, so groups after it are not processed.
                if (string.IsNullOrEmpty(groupInfo.groupName))
                {
                    groupInfo.groupName = LanguageFactory.GetStringByKey("GlobalLanguage_WholeClass");
                    break;
                }
            }
            // The snapshot and InitGroupIdList are separate copies, so later filter edits affect
            // neither the restore data nor the groups a new suggestion is sent to.
            _groupInfo = ObjectUtils.Copy<List<groupInfo>>(CurTaskGroupList);
            InitGroupIdList = ObjectUtils.Copy<List<string>>(selGroupList);
            GroupIdList = selGroupList;
        }
        /// <summary>
        /// Returns a new empty SuggestInfo, never null, when the list is null or no suggestion has
        /// the id.
        /// </summary>
        private SuggestInfo GetSuggestInfoById(string suggestId)
        {
            if (TopicSuggestList == null)
            {
                return new SuggestInfo();
            }
            foreach (var info in TopicSuggestList)
            {
                if (info.suggestId == suggestId)
                {
                    return info;
                }
            }
            return new SuggestInfo();
        }
        /// <summary>
        /// 添加回复信息
        /// </summary>
        /// <param name="suggestList">问题</param>
        private void AddReplyInfo(List<SuggestInfo> suggestList)
        {
            // An empty or null page only hides the loading indicator.
            if (suggestList == null || suggestList.Count <= 0)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    LoadingVisibility = Visibility.Collapsed;
                }));
                return;
            }
            foreach (SuggestInfo suggestInfo in suggestList)
            {
                // Suggestions written by the logged-in user get the localized "me" label as their
                // author name.
                if (suggestInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    suggestInfo.creatorName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                }
                // Numbered groups are renamed with the localized group label, and the target
                // groups become a full list and a short form through ConvertGroupToString.
                suggestInfo.groupName = GetGroupEnName(suggestInfo.groupNo, suggestInfo.groupName);
                if (suggestInfo.toGroupList != null && suggestInfo.toGroupList.Count > 0)
                {
                    string toGroupStr = string.Empty;
                    suggestInfo.TipGroupString = ConvertGroupToString(suggestInfo.toGroupList, out toGroupStr);
                    suggestInfo.ToGroupString = toGroupStr;
                }

                //存入数据库已经替换过&nbsp;为&amp;nbsp;。需要反向将其替换回 &nbsp;，识别为空格
                suggestInfo.content = suggestInfo.content.SignReplaceBack();
            }

            // Sorted by top time, then creation time, both descending, but only within this page,
            // because later pages are appended behind earlier ones.
            ObservableCollection<SuggestInfo> newSuggestList = new ObservableCollection<SuggestInfo>(suggestList.OrderByDescending(p => p.topTime).ThenByDescending(p => p.createTime).ToList());
            DispatcherUtils.Invoke(new Action(() =>
            {
                if (newSuggestList.Count > 0)
                {
                    // Page 1 replaces the collection, and later pages append to it.
                    if (pageNum == 1)
                    {
                        if (topicSuggestList.Count > 20)
                        {
                            topicSuggestList.Clear();
                        }
                        topicSuggestList = newSuggestList;
                    }
                    else
                    {
                        topicSuggestList.AddRange(newSuggestList);
                    }
                }
                // Assigning the collection again recomputes the two visibility flags and raises
                // the change, even when the page was appended to the same collection.
                TopicSuggestList = topicSuggestList;
                LoadingVisibility = Visibility.Collapsed;
            }));
        }
        /// <summary>
        /// 显示意见回复列表
        /// </summary>
        /// <param name="suggestId"></param>
        private void ShowReplyList(string suggestId)
        {
            // Loads replies synchronously, and only for a suggestion already in the list. An empty
            // or null id does nothing.
            if (string.IsNullOrEmpty(suggestId))
            {
                return;
            }
            if (TopicSuggestList.Any(p => p.suggestId == suggestId))
            {
                List<SuggestReply> replays;
                GetReplyList(suggestId, out replays);
                //搜索是否含有列表中是否含有此回复
                TopicSuggestList.Where(p => p.suggestId == suggestId).FirstOrDefault().ReplyList = replays.ToObservableCollection<SuggestReply>();
            }
        }
        /// <summary>
        /// 将小组列表转为string
        /// </summary>
        /// <param name="toGroupList"></param>
        /// <param name="toGroupStr"></param>
        /// <returns></returns>
        private string ConvertGroupToString(List<groupInfo> toGroupList, out string toGroupStr)
        {
            // Returns all group names joined by commas, and through toGroupStr a short form of at
            // most three names. For groups A, B, C, D it returns "A,B,C,D" and sets "A,B,C..."
            // (four dots, then the last character is cut). For A, B both are "A,B". A null list
            // gives "" for both.
            StringBuilder sbstr = new StringBuilder();
            StringBuilder _toGroupStr = new StringBuilder();
            toGroupStr = _toGroupStr.ToString();
            if (toGroupList == null)
            {
                return "";
            }
            int count = 0;
            foreach (groupInfo groupInfo in toGroupList)
            {
                string groupName = GetGroupEnName(groupInfo.groupNo, groupInfo.groupName);
                sbstr.Append(string.Format("{0},", groupName));
                count++;
                if (count <= 3)
                {
                    if (count == 3)
                    {
                        _toGroupStr.Append(string.Format("{0}....", groupName));
                    }
                    else
                    {
                        _toGroupStr.Append(string.Format("{0},", groupName));
                    }
                }
            }
            toGroupStr = _toGroupStr.ToString();
            // The trailing comma of the full list and the last character of the short form are cut
            // only when the full list is longer than one character.
            if (sbstr.Length > 1)
            {
                sbstr = sbstr.Remove(sbstr.Length - 1, 1);
                toGroupStr = toGroupStr.Substring(0, toGroupStr.Length - 1);
            }
            return sbstr.ToString();
        }
        /// <summary>
        /// A positive group number n selects entry n - 1 of the localized group names, so "3" gives
        /// Groups[2]. A zero, negative or non-numeric number keeps the given name.
        /// </summary>
        private string GetGroupEnName(string groupNo, string groupName)
        {
            string groupEn = groupName;

            int groupNoi;

            int.TryParse(groupNo, out groupNoi);

            if (groupNoi > 0)
            {
                groupEn = LanguageFactory.LanguageKeys.Groups[--groupNoi];
            }

            return groupEn;
        }

       
    }
}
