/*
 * Shows the answers ("suggestions") that one class gave to a topic task, both as a paged list and
 * as a set of answer files, and lets the user filter them by student, pin, delete, reply to, open
 * and publish answers. The constructor runs InitData, which requests the class's groups, then
 * GetSuggestCountData, which compares the server's answer count with TotalSuggestRecord. While
 * that total is still "0", the first nonzero count triggers GetAllSuggestData; after that, a
 * changed count only shows a "new content" refresh button. The student filter lives in
 * selStudentInfoList and is added to each list request. Server calls return through callbacks, and
 * collection changes go through DispatcherUtils.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.TeachLayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Task;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.GetSubTaskGroupInfo;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Topic.DeleteSuggest;
using RalmeNix.JsonModel.Topic.DeleteTopicSuggestReply;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using studentInfo = RalmeNix.JsonModel.Topic.GetClassStudents.studentInfo;
using RalmeNix.JsonModel.Topic.GetSuggestFileList;
using RalmeNix.JsonModel.Topic.GetSuggestReplyList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Topic.GetTopicSuggestNum;
using RalmeNix.JsonModel.Topic.PublishSuggest;
using RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply;
using RalmeNix.JsonModel.Topic.TopSuggest;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Topic.Service;
using RalmeNix.Topic.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.EvaluateService;

namespace RalmeNix.Topic.ViewModel
{
    /// <summary>
    /// The paging and total strings are kept through the base class's GetValue and SetValue under
    /// their property names; every other bound property uses a backing field and calls
    /// RaisePropertyChanged itself.
    /// </summary>
    public class TopicTaskResultListViewModel : ViewModelBase
    {
        /// <summary>
        /// The commands and the paging defaults are set before InitData starts the server chain, so
        /// the callbacks that chain fires can already read them. The publishVoteStat object stays
        /// shared with the caller, and this class switches its BtnEnable after each list load. The
        /// messenger registration passes this instance as the recipient, so evaluations published
        /// elsewhere are copied into the loaded list by OnTopicTeachEvaluateCallback.
        /// </summary>
        public TopicTaskResultListViewModel(AddinService.Model.TeachTask.TeachTaskInfo teachTaskInfo,
            AddinService.Model.TeachTask.TeachChildTaskInfo teachChildTask, string classId,
            TopicTaskBrowerViewModel.ButtonState publishVoteStat)
        {
            // True only in the TeachCenter environment; every other environment, including
            // StudyScene, counts as not teacher mode.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
            StudentSelectorBtnClickCommand = new RelayCommand<FrameworkElement>(StudentSelectorBtnClickCommandExecute);
            SuggestItemClickCommand = new RelayCommand<FrameworkElement>(SuggestItemClickCommandExecute);
            SuggestItemTopCommand = new RelayCommand<FrameworkElement>(SuggestItemTopCommandExecute);
            SuggestItemDeleteCommand = new RelayCommand<FrameworkElement>(SuggestItemDeleteCommandExecute);
            ResourceOpenCommand = new RelayCommand<FrameworkElement>(ResourceOpenCommandExecute);
            ReplyBtnCommand = new RelayCommand<FrameworkElement>(ReplyBtnCommandExecute);
            ReplyItemDeleteCommand = new RelayCommand<FrameworkElement>(ReplyItemDeleteCommandExecute);
            AddReplyCommand = new RelayCommand<FrameworkElement>(AddReplyCommandExecute);
            SendSuggestCommand = new RelayCommand<FrameworkElement>(SendSuggestCommandExecute);
            // The refresh command takes no parameter, unlike the other commands, which all receive
            // the element that raised them.
            ReflushSuggestCommand = new RelayCommand(ReflushSuggestCommandCommandExecute);
            _publishVoteStat = publishVoteStat;

            // These three values are later read with int.Parse, so they must stay numeric strings:
            // page size 4, no records known yet, and a one-based page index of 1.
            PageSizeListMode = "4";
            TotalRecordListMode = "0";
            CurPageIndexListMode = "1";
            // InitData expects teachChildTask to be non-null and its TeachTaskPublishClasses to
            // contain classId, because the publish entry found there supplies the status and the
            // PublishId used by every request.
            InitData(teachTaskInfo, teachChildTask, classId);

            //--5 监听《评价发布成功》消息
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<SuggestInfo>(TopicMsg.MSG_TOPIC_TEACHEVALUATE,
                OnTopicTeachEvaluateCallback, this);
        }
        #region 5 监听《评价发布成功》消息
        /// <summary>
        /// Finds the loaded suggestion with the same suggestId and copies the teacher's evaluation
        /// item onto it. The self-evaluation item is copied only when the current user wrote that
        /// answer. The loop stops at the first match, and a suggestion that is not on the loaded
        /// pages is ignored.
        /// </summary>
        private void OnTopicTeachEvaluateCallback(SuggestInfo suggestInfo)
        {
            foreach (var item in TopicSuggestListModeList)
            {
                if (item.suggestId == suggestInfo.suggestId)
                {
                    item.tearcherEvaluateItemId = suggestInfo.tearcherEvaluateItemId;
                    // Authorship is decided by comparing creatorId with the logged-in user's
                    // userAccount; the same test is used wherever an item is relabelled as "me".
                    if (item.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                    {
                        item.selfEvaluateItemId = suggestInfo.selfEvaluateItemId;
                    }
                    break;
                }
            }
        }
        #endregion

        #region 0 变量和字段
        /// <summary>
        /// Keeps two list-mode loads from running at once. It is set before the request and cleared
        /// on failure, on an empty page and after a page has been added.
        /// </summary>
        private bool _isDataLoading = false;

        private AddinService.Model.TeachTask.TeachTaskInfo _teachTaskInfo;
        private AddinService.Model.TeachTask.TeachChildTaskInfo _teachChildTask;
        private string _classId;
        /// <summary>
        /// The vote button state shared with the caller; GetSuggestListModeListData enables it only
        /// when there are at least two answers in the teach centre.
        /// </summary>
        private TopicTaskBrowerViewModel.ButtonState _publishVoteStat;

        /// <summary>
        /// Shown when the list-mode total is "0"; NoFileDataVisible does the same job for the file
        /// view.
        /// </summary>
        private Visibility _noDataVisible;
        public Visibility NoDataVisible
        {
            get { return _noDataVisible; }
            set
            {
                _noDataVisible = value;
                base.RaisePropertyChanged("NoDataVisible");
            }
        }

        private Visibility _noFileDataVisible;
        public Visibility NoFileDataVisible
        {
            get { return _noFileDataVisible; }
            set
            {
                _noFileDataVisible = value;
                base.RaisePropertyChanged("NoFileDataVisible");
            }
        }

        /// <summary>
        /// Hidden when there is no task info or the task has no time limit; otherwise EndTimeTip
        /// holds the formatted end time.
        /// </summary>
        private Visibility _endTimeVisibility;
        public Visibility EndTimeVisibility
        {
            get { return _endTimeVisibility; }
            set
            {
                _endTimeVisibility = value;
                base.RaisePropertyChanged("EndTimeVisibility");
            }
        }

        private string _endTimeTip;
        public string EndTimeTip
        {
            get { return _endTimeTip; }
            set
            {
                _endTimeTip = value;
                base.RaisePropertyChanged("EndTimeTip");
            }
        }

        /// <summary>
        /// False for a favourite task or when the class's publish status is "4" or "9"; the value
        /// is also passed on to the detail view model.
        /// </summary>
        private bool _buttonEnable;
        public bool ButtonEnable
        {
            get { return _buttonEnable; }
            set
            {
                _buttonEnable = value;
                base.RaisePropertyChanged("ButtonEnable");
            }
        }

        public bool IsTeacherMode { get; set; }

        public ICommand StudentSelectorBtnClickCommand { get; set; }
        public ICommand SuggestItemClickCommand { get; set; }
        public ICommand SuggestItemTopCommand { get; set; }
        public ICommand SuggestItemDeleteCommand { get; set; }
        public ICommand ResourceOpenCommand { get; set; }
        public ICommand ReplyBtnCommand { get; set; }
        public ICommand ReplyItemDeleteCommand { get; set; }
        public ICommand AddReplyCommand { get; set; }
        public ICommand SendSuggestCommand { get; set; }
        public ICommand ReflushSuggestCommand { get; set; }

        /// <summary>
        /// Filled from the group info response. teamNo is the zero-based position of the student's
        /// group in that response.
        /// </summary>
        public List<studentInfo> studentInfoList; //班级所有的学生
        /// <summary>
        /// Replaced by GetSuggestCountData from noAnswerUserList; GetAnswerStudentList subtracts it
        /// from studentInfoList.
        /// </summary>
        public List<studentInfo> outStudentInfoList; //本课时未解答（评论）的学生
        /// <summary>
        /// An empty list means no filter. It is locked while its ids are copied into requests and
        /// while MultipleStudentsSelectorCloseEvent replaces its contents.
        /// </summary>
        public List<studentInfo> selStudentInfoList = new List<studentInfo>(); //选择的学生

        /// <summary>
        /// The count of outStudentInfoList as a string; it is set only when the value differs, so
        /// bindings are not refreshed on every poll.
        /// </summary>
        private string _outStudentCount;
        public string OutStudentCount
        {
            get
            {
                return _outStudentCount;
            }
            set
            {
                _outStudentCount = value;
                base.RaisePropertyChanged("OutStudentCount");
            }
        }

        /// <summary>
        /// The last answer total this view knows about. GetSuggestCountData compares each poll
        /// against it, and "0" means the lists have not been loaded yet.
        /// </summary>
        public string TotalSuggestRecord
        {
            get { return base.GetValue<string>("TotalSuggestRecord"); }
            set
            {
                base.SetValue("TotalSuggestRecord", value);
            }
        }

        /// <summary>
        /// The total reported by the last list-mode response; it is copied into TotalSuggestRecord,
        /// and the vote button is enabled from it.
        /// </summary>
        public string TotalRecordListMode
        {
            get { return base.GetValue<string>("TotalRecordListMode"); }
            set
            {
                base.SetValue("TotalRecordListMode", value);
            }
        }
        /// <summary>
        /// A one-based page index; with a page size of "4", page "3" requests records starting at
        /// 9.
        /// </summary>
        public string CurPageIndexListMode
        {
            get { return base.GetValue<string>("CurPageIndexListMode"); }
            set
            {
                base.SetValue("CurPageIndexListMode", value);
            }
        }
        public string PageSizeListMode
        {
            get { return base.GetValue<string>("PageSizeListMode"); }
            set
            {
                base.SetValue("PageSizeListMode", value);
            }
        }

        /// <summary>
        /// Holds every list-mode page loaded so far, in the order they arrived. It is cleared only
        /// for a clear-data load, and DispatcherUtils.Invoke wraps every change made to it here.
        /// </summary>
        private ObservableCollection<SuggestInfo> topicSuggestListModeList = new ObservableCollection<SuggestInfo>();
        public ObservableCollection<SuggestInfo> TopicSuggestListModeList
        {
            get { return topicSuggestListModeList; }
            set
            {
                topicSuggestListModeList = value;
                base.RaisePropertyChanged("TopicSuggestListModeList");
            }
        }

        /// <summary>
        /// Holds the answer files filtered by GetSelectUserSuggestFiles, not the full server list.
        /// </summary>
        private ObservableCollection<SuggestFile> topicSuggestSnapModeList = new ObservableCollection<SuggestFile>();
        public ObservableCollection<SuggestFile> TopicSuggestSnapModeList
        {
            get { return topicSuggestSnapModeList; }
            set
            {
                topicSuggestSnapModeList = value;
                base.RaisePropertyChanged("TopicSuggestSnapModeList");
            }
        }
        /// <summary>
        /// The unfiltered file list from the last successful nonempty file response. It stays null
        /// until one arrives, and GetSelectUserSuggestFiles iterates it.
        /// </summary>
        List<SuggestFile> AllTopicSuggestFile;


        /// <summary>
        /// Stays collapsed until a poll finds a changed total after the first load; the refresh
        /// command hides it again.
        /// </summary>
        Visibility _suggestReflushBtnVisibility = Visibility.Collapsed;
        public Visibility SuggestReflushBtnVisibility
        {
            get { return _suggestReflushBtnVisibility; }
            set
            {
                _suggestReflushBtnVisibility = value;
                base.RaisePropertyChanged("SuggestReflushBtnVisibility");
            }
        }

        /// <summary>
        /// Counts new answers since the last refresh; it feeds ReflushBtnText and is reset by
        /// ReflushSuggestCommandCommandExecute.
        /// </summary>
        int _newSuggestionNum;
        private string _reflushBtnText;
        public string ReflushBtnText
        {
            get
            {
                return _reflushBtnText;
            }
            set
            {
                _reflushBtnText = value;
                base.RaisePropertyChanged("ReflushBtnText");
            }
        }

        /// <summary>
        /// Created in the group-info callback. Its Elapsed handler calls GetSuggestCountData, and
        /// because a System.Timers.Timer without a SynchronizingObject raises Elapsed on a
        /// thread-pool thread, that method locks the selection and reads it through the dispatcher.
        /// </summary>
        public Timer AutoDataTimer { get; set; }

        #endregion

        #region 1 初始化

        /// <summary>
        /// Resets the counters and placeholders, stores the task and class, works out button and
        /// end-time state, and then starts the asynchronous chain through GetClassStudents.
        /// </summary>
        private void InitData(AddinService.Model.TeachTask.TeachTaskInfo teachTaskInfo,
            AddinService.Model.TeachTask.TeachChildTaskInfo teachChildTask, string classId)
        {
            OutStudentCount = "0";
            TotalSuggestRecord = "0";
            NoDataVisible = Visibility.Collapsed;
            NoFileDataVisible = Visibility.Collapsed;
            _teachTaskInfo = teachTaskInfo;
            _teachChildTask = teachChildTask;
            _classId = classId;
            // This is the class's publish entry. It is needed for the status check below, except
            // when the task is a favourite, where only ButtonEnable is set.
            var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == _classId; });
            if (_teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType == AddinService.Enum.TeachTask.TeachTaskShowType.MyFavorite)
            {
                ButtonEnable = false;
            }
            else
            {
                // Publish statuses "4" and "9" disable the buttons; any other status leaves them
                // enabled.
                if (clsInfo.PublishStatus == "4" || clsInfo.PublishStatus == "9")
                {
                    ButtonEnable = false;
                }
                else
                {
                    ButtonEnable = true;
                }
            }

            if (_teachTaskInfo == null)
            {
                EndTimeVisibility = Visibility.Collapsed;
                EndTimeTip = string.Empty;
            }
            else
            {
                if (_teachTaskInfo.IsActiveTimeNoLimit)
                {
                    EndTimeVisibility = Visibility.Collapsed;
                    EndTimeTip = string.Empty;
                }
                else
                {
                    EndTimeVisibility = Visibility.Visible;
                    // The localized end-time label is followed by the end time in year-month-day,
                    // 24-hour minute format.
                    EndTimeTip = LanguageFactory.GetStringByKey("GlobalLanguage_EndTime") + _teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
                }
            }

            GetClassStudents(); 
        }

        /// <summary>
        /// Requests the group layout of the child task and rebuilds studentInfoList for this class,
        /// one entry per student in group order. It then runs the first count check and creates the
        /// polling timer. If the request fails, none of this happens, so neither the count check
        /// nor the timer is set up.
        /// </summary>
        private void GetClassStudents()
        {
            var req = new GetSubTaskGroupInfoReq()
            {
                courseTaskId = _teachChildTask.CourseTaskId,
                subCourseTaskId = _teachChildTask.TaskId,
                secondActivityType = _teachChildTask.SecondTeachTaskType
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubTaskGroupInfoReq, GetSubTaskGroupInfoResp>().GetJsonData(req,
                delegate(bool isSuccess, GetSubTaskGroupInfoResp getSubTaskGroupInfoResp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    if (getSubTaskGroupInfoResp != null && getSubTaskGroupInfoResp.classList != null)
                    {
                        // First expects the response to contain classId; the class is matched by
                        // string equality with each classId in the list.
                        var cls = (from o in getSubTaskGroupInfoResp.classList
                                   where _classId.Equals(o.classId)
                                   select o).First();
                        // The existing list object is cleared rather than replaced.
                        if (studentInfoList == null)
                        {
                            studentInfoList = new List<studentInfo>();
                        }
                        else
                        {
                            studentInfoList.Clear();
                        }
                        // No rises once per group, including empty ones. With groups A, B and C,
                        // A's students get teamNo 0, B's get 1 and C's get 2.
                        int No = 0;
                        foreach (TaskGroup group in cls.groupList)
                        {
                            foreach (TaskGroupStudent student in group.student4GroupList)
                            {
                                studentInfoList.Add(new studentInfo()
                                {
                                    studentId = student.studentId,
                                    userId = student.studentId,
                                    studentName = student.studentName,
                                    teamName = group.groupName,
                                    teamId = group.groupId,
                                    teamNo = No
                                });
                            }
                            No++;
                        }
                    }
                    //获取已答题人数，并检查是否有新的答题内容
                    GetSuggestCountData();

                    // The timer is built only after a successful response, including one whose
                    // data is null, so polling always follows the first count check.
                    AutoDataTimer = new Timer(3000);  //实例化Timer类，设置间隔时间为3000毫秒；   
                    AutoDataTimer.Elapsed += delegate (Object sender, ElapsedEventArgs args)
                    {
                        GetSuggestCountData();
                    };  //到达时间的时候执行事件；   
                    AutoDataTimer.AutoReset = true; //设置是执行一次（false）还是一直执行(true)；
                    // The timer is created stopped. Elapsed fires every 3000 ms only after Enabled
                    // is set to true or Start is called.
                    AutoDataTimer.Enabled = false; //是否执行System.Timers.Timer.Elapsed事件；   
                }, true);
        }
        /// <summary>
        /// 获取已答题人数和答题总数，检查是否有新的答题内容
        /// </summary>
        private void GetSuggestCountData()
        {
            // Sends the publish and topic ids plus the ids of the selected students, or an empty
            // list when none are selected. It then updates the unanswered list and compares the
            // server's answer count with TotalSuggestRecord.
            var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == _classId; });
            var req = new GetTopicSuggestNumReq();
            req.publishId = clsInfo.PublishId;
            req.topicTaskId = _teachChildTask.TopicTaskId;

            // The lock keeps the selection from being replaced while its ids are copied, and the
            // copy itself runs through DispatcherUtils.Invoke because this method may run on a
            // timer thread.
            lock (selStudentInfoList)
            {
                List<string> lstStrUserId = new List<string>();
                if (selStudentInfoList.Count > 0)
                {
                    DispatcherUtils.Invoke(delegate()
                    {
                        lstStrUserId.AddRange(from info in selStudentInfoList select info.studentId);
                    });
                }

                req.userIdList = lstStrUserId;
            }
            
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicSuggestNumReq, GetTopicSuggestNumResp>().GetJsonData(req,
                (isSuccess, resp, arg3) =>
                {
                    //连接服务器失败不作操作
                    if (!isSuccess || resp == null)
                    {
                        return;
                    }
                    // The unanswered list is taken from the response only when none is held yet or
                    // its size has changed; a response with the same count keeps the current list
                    // objects.
                    if (resp.noAnswerUserList != null)
                    {
                        if (outStudentInfoList == null)
                        {
                            outStudentInfoList = resp.noAnswerUserList;
                        }
                        else if (outStudentInfoList.Count != resp.noAnswerUserList.Count)
                        {
                            outStudentInfoList = resp.noAnswerUserList;
                        }
                        // Each unanswered entry gets userId set to its studentId and teamNo taken
                        // from the class roster, so its group numbering matches studentInfoList.
                        if (studentInfoList != null && studentInfoList.Count > 0
                            && outStudentInfoList != null && outStudentInfoList.Count > 0)
                        {
                            foreach (var stu in outStudentInfoList)
                            {
                                stu.userId = stu.studentId;
                                studentInfo s = studentInfoList.FirstOrDefault(s2 => s2.studentId.Equals(stu.studentId));
                                if (s != null && s.teamNo != stu.teamNo)
                                {
                                    stu.teamNo = s.teamNo;
                                }
                            }
                        }
                        if (OutStudentCount != outStudentInfoList.Count.ToString())
                        {
                            OutStudentCount = outStudentInfoList.Count.ToString();
                        }
                    }

                    // A matching total means nothing is new and the method stops here. Example:
                    // the known total is "5", the response has num 7 and the counter is 0, so |0 +
                    // 7 − 5| = 2, the button reads "2条新内容，点击刷新" and the total becomes "7". A later
                    // num of 8 then gives |2 + 8 − 7| = 3.
                    int actTotalSuggestRecord = resp.num;
                    if (TotalSuggestRecord == actTotalSuggestRecord.ToString())
                    {
                        return;
                    }
                    // While the known total is still "0", no prompt is shown; the lists are loaded
                    // straight away.
                    if (TotalSuggestRecord != "0")
                    {
                        _newSuggestionNum = Math.Abs(_newSuggestionNum + actTotalSuggestRecord - int.Parse(TotalSuggestRecord));
                        ReflushBtnText = _newSuggestionNum + "条新内容，点击刷新";
                        SuggestReflushBtnVisibility = Visibility.Visible;
                        TotalSuggestRecord = actTotalSuggestRecord.ToString();
                    }
                    else
                    {
                        GetAllSuggestData();
                    }
                }, true);
        }

        /// <summary>
        /// Clears the new-content counter and the prompt, then reloads both views from page 1 with
        /// a page size of 4.
        /// </summary>
        private void ReflushSuggestCommandCommandExecute()
        {
            _newSuggestionNum = 0;
            SuggestReflushBtnVisibility = Visibility.Collapsed;
            GetAllSuggestData();
        }

        /// <summary>
        /// Returns the class students who are not in the unanswered list, in roster order. Example:
        /// roster {a, b, c} with unanswered {b} gives {a, c}. If either list is still null, the
        /// result is empty.
        /// </summary>
        private List<studentInfo> GetAnswerStudentList()
        {
            List<studentInfo> retAnswerStudentList = new List<studentInfo>();
            if (studentInfoList == null || outStudentInfoList == null)
            {
                return retAnswerStudentList;
            }
            foreach (var stuMain in studentInfoList)
            {
                bool isAnswer = false;
                foreach (var stuOut in outStudentInfoList)
                {
                    if (stuOut.studentId == stuMain.studentId)
                    {
                        isAnswer = true;
                        break;
                    }
                }
                if (!isAnswer)
                {
                    retAnswerStudentList.Add(stuMain);
                }
            }

            return retAnswerStudentList;
        }

        /// <summary>
        /// When defaultPage is true, paging goes back to page 1 with a page size of 4 before both
        /// views are reloaded with their old contents cleared.
        /// </summary>
        private void GetAllSuggestData(bool defaultPage = true)
        {
            if (defaultPage)
            {
                PageSizeListMode = "4";
                TotalRecordListMode = "0";
                CurPageIndexListMode = "1";
            }
            GetSuggestListModeListData(true);
            GetSuggestSnapModeListData(true);
        }

        /// <summary>
        /// Loads one page of answers and appends it to TopicSuggestListModeList, after emptying the
        /// list first when bClearData is set. The callback syncs the totals and the vote button,
        /// relabels and decodes each item, sorts the page, reports the number added through
        /// onDataLoaded, and requests replies for each item.
        /// </summary>
        public void GetSuggestListModeListData(bool bClearData = false, Action<int> onDataLoaded = null)
        {
            // While a load is running, the request is dropped. An append request also moves the
            // page index back by one, for example "3" becomes "2"; a clear request leaves the
            // index unchanged.
            if (_isDataLoading)
            {
                if (!bClearData)
                {
                    CurPageIndexListMode = (int.Parse(CurPageIndexListMode) - 1).ToString();
                }
                return;
            }
            _isDataLoading = true;
            if (bClearData)
            {
                // The list is emptied before the request is sent, so the view shows no answers
                // until the page arrives.
                DispatcherUtils.Invoke(delegate()
                {
                    TopicSuggestListModeList.Clear();
                });
            }
            var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == _classId; });
            var req = new GetTopicSuggestListReq();
            lock (selStudentInfoList)
            {
                List<string> lstStrUserId = new List<string>();
                if (selStudentInfoList.Count > 0)
                {
                    DispatcherUtils.Invoke(delegate()
                    {
                        lstStrUserId.AddRange(from info in selStudentInfoList select info.studentId);
                    });
                }

                req.userIdList = lstStrUserId;
            }

            req.publishId = clsInfo.PublishId;
            req.topicTaskId = _teachChildTask.TopicTaskId;
            // The start position is one-based: page 3 with a page size of 4 gives start 9 and
            // count 4.
            req.start = (int.Parse(CurPageIndexListMode) - 1) * int.Parse(PageSizeListMode) + 1;
            req.count = int.Parse(PageSizeListMode);

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicSuggestListReq, GetTopicSuggestListResp>().GetJsonData(req,
                delegate(bool isSuccess, GetTopicSuggestListResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        _isDataLoading = false;
                        return;
                    }
                    if (TotalRecordListMode != resp.totalRecord)
                    {
                        TotalRecordListMode = resp.totalRecord;
                    }
                    // A total of "0" disables voting and shows the no-data placeholder.
                    if (TotalRecordListMode == "0")
                    {
                        _publishVoteStat.BtnEnable = false;
                        NoDataVisible = Visibility.Visible;
                    }
                    else
                    {
                        int count = 0;
                        // Voting is enabled only when there are at least two answers and the
                        // screen is in the teach centre. An unparsable total also disables it.
                        if (int.TryParse(TotalRecordListMode, out count) && count >= 2 && ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                        {
                            _publishVoteStat.BtnEnable = true;
                        }
                        else
                        {
                            _publishVoteStat.BtnEnable = false;
                        }
                        NoDataVisible = Visibility.Collapsed;
                    }
                    // Copying the list total into TotalSuggestRecord gives the next poll the same
                    // baseline, so it does not report these records as new.
                    if (TotalSuggestRecord != TotalRecordListMode)
                    {
                        TotalSuggestRecord = TotalRecordListMode;
                    }
                    // An empty page still leaves the totals and placeholders updated above; only
                    // the adding of items is skipped.
                    if (resp.suggestList == null || resp.suggestList.Count <= 0)
                    {
                        _isDataLoading = false;
                        return;
                    }
                    foreach (var suggest in resp.suggestList)
                    {
                        // The user's own answers are renamed to the localized "me". A missing peer
                        // evaluation count gets a localized placeholder. Content is converted with
                        // CharsToSignEx, while outgoing text is converted with SignToCharsEx.
                        if (suggest.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                        {
                            suggest.creatorName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                        }
                        if (string.IsNullOrEmpty(suggest.peerEvalCount))
                        {
                            suggest.peerEvalCount = LanguageFactory.GetStringByKey("Topic_Empty7");
                        }
                        if (!string.IsNullOrEmpty(suggest.content))
                        {
                            suggest.content = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert.CharsToSignEx(suggest.content);
                        }
                    }

                    // Pinned items come first by topTime, then newer items by createTime. The sort
                    // covers this page only, so pages keep the order in which they were loaded.
                    var list = resp.suggestList.OrderByDescending(p => p.topTime).ThenByDescending(p => p.createTime);
                    DispatcherUtils.Invoke(delegate()
                    {
                        TopicSuggestListModeList.AddRange(list);

                        // onDataLoaded receives the number of items on this page, not the size of
                        // the whole list.
                        if (onDataLoaded != null)
                        {
                            onDataLoaded(list.ToList().Count);
                        }
                    });

                    // One reply request is sent per answer, and each response is attached to the
                    // matching item by GetReplyList.
                    foreach (SuggestInfo si in list)
                    {
                        GetReplyList(si.suggestId);
                    }

                    // The guard is released as soon as the reply requests have been sent, without
                    // waiting for them to return.
                    _isDataLoading = false;
                }, true);
        }
        public void GetTopicSuggestListForVote(Action<ObservableCollection<SuggestInfo>> afterDataLoaded)
        {
            // When every record already fits in the pages loaded so far, the shown list is passed
            // back as it is. Example: a total of 7, on page 2 with a page size of 4, gives 7 <= 8.
            // The shown list is used only when no students are selected, because it is filtered
            // by the selected students, while the fetch below is not.
            if (selStudentInfoList.Count == 0 && int.Parse(this.TotalRecordListMode) <= int.Parse(this.CurPageIndexListMode) * int.Parse(this.PageSizeListMode))
            {
                afterDataLoaded(this.TopicSuggestListModeList);
                return;
            }
            // Otherwise every answer of the class is fetched in one request, from position 1 with
            // a count of 9999 and with no student filter. If the request fails or the list is
            // empty, afterDataLoaded is never called.
            var clsInfo = this._teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == this._classId; });
            var req = new GetTopicSuggestListReq();
            req.userIdList = new List<string>();

            req.publishId = clsInfo.PublishId;
            req.topicTaskId = this._teachChildTask.TopicTaskId;
            req.start = 1;
            req.count = 9999;

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTopicSuggestListReq, GetTopicSuggestListResp>().GetJsonData(req,
                delegate (bool isSuccess, GetTopicSuggestListResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    if (resp.suggestList == null || resp.suggestList.Count <= 0)
                    {
                        return;
                    }

                    // Uses the same pinned-then-newest order as list mode, and hands the caller a
                    // new collection rather than TopicSuggestListModeList.
                    var list = resp.suggestList.OrderByDescending(p => p.topTime).ThenByDescending(p => p.createTime);
                    DispatcherUtils.Invoke(delegate ()
                    {
                        afterDataLoaded(new ObservableCollection<SuggestInfo>(list));
                    });
                }, true);
        }

        /// <summary>
        /// Requests the answer files of every student in studentInfoList and keeps the whole
        /// response in AllTopicSuggestFile. Only the files that pass GetSelectUserSuggestFiles are
        /// shown. studentInfoList must already be filled.
        /// </summary>
        public void GetSuggestSnapModeListData(bool bClearData = false)
        {
            if (bClearData)
            {
                DispatcherUtils.Invoke(delegate()
                {
                    TopicSuggestSnapModeList.Clear();
                });
            }

            var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == _classId; });
            var req = new GetSuggestFileListReq();
            req.publishId = clsInfo.PublishId;
            List<string> publishUserIds = new List<string>();
            foreach (var stu in studentInfoList)
            {
                publishUserIds.Add(stu.studentId);
            }
            req.userIdList = publishUserIds;
            req.topicTaskId = _teachChildTask.TopicTaskId;
            req.start = 1;
            // The count is one more than the number of students; for 30 students the request asks
            // for 31 files starting at 1.
            req.count = publishUserIds.Count + 1;

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSuggestFileListReq, GetSuggestFileListResp>().GetJsonData(req,
                delegate(bool isSuccess, GetSuggestFileListResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    // The placeholder depends on the server's totalNum, before any student filter
                    // is applied, so a filter that hides every file does not show it.
                    if (resp.totalNum == 0)
                    {
                        NoFileDataVisible = Visibility.Visible;
                    }
                    else
                    {
                        NoFileDataVisible = Visibility.Collapsed;
                    }
                    if (resp.suggestFileList == null || resp.suggestFileList.Count <= 0)
                    {
                        return;
                    }
                    // The full list is kept so that SuggestItemClickCommandExecute can apply the
                    // same filter again later.
                    this.AllTopicSuggestFile = resp.suggestFileList;

                    DispatcherUtils.Invoke(delegate()
                    {
                        // The filter runs inside the dispatcher call because it reads
                        // selStudentInfoList.
                        List<SuggestFile> sfList = GetSelectUserSuggestFiles();
                        TopicSuggestSnapModeList.AddRange(sfList);
                    });
                }, true);
        }

        /// <summary>
        /// Keeps the current user's own files, which are renamed to the localized "me". With no
        /// selection it keeps every other file; otherwise it keeps only files whose creatorId
        /// matches a selected studentId.
        /// </summary>
        private List<SuggestFile> GetSelectUserSuggestFiles()
        {
            var sfList = new List<SuggestFile>();
            foreach (SuggestFile suggestFile in AllTopicSuggestFile)
            {
                if (suggestFile.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                {
                    suggestFile.creatorName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                    sfList.Add(suggestFile);
                }
                else if (selStudentInfoList.Count == 0)
                {
                    sfList.Add(suggestFile);
                }
                else if (selStudentInfoList.FirstOrDefault(info => info.studentId == suggestFile.creatorId) != null)
                {
                    sfList.Add(suggestFile);
                }
            }
            return sfList;
        }

        /// <summary>
        /// Fetches the replies of one answer, relabels and decodes them, and assigns a new
        /// ReplyList to the matching loaded item. When a Border is given, it is made visible
        /// through the dispatcher. If the answer is empty, the current ReplyList is left as it is,
        /// which is why the delete and add handlers set it to null before calling this method.
        /// </summary>
        private void GetReplyList(string suggestId, Border repListContent = null)
        {
            if (string.IsNullOrEmpty(suggestId))
            {
                return;
            }
            var req = new GetSuggestReplyListReq()
            {
                suggestId = suggestId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSuggestReplyListReq, GetSuggestReplyListResp>().GetJsonData(req,
                delegate(bool isSuccess, GetSuggestReplyListResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    if (resp.replyList == null || resp.replyList.Count <= 0)
                    {
                        return;
                    }

                    foreach (var reply in resp.replyList)
                    {
                        if (reply.replyCreateUserId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                        {
                            reply.replyCreateUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                        }
                        if (!string.IsNullOrEmpty(reply.replyContent))
                        {
                            reply.replyContent = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert.CharsToSignEx(reply.replyContent);
                        }
                    }
                    foreach (SuggestInfo suggestInfo in TopicSuggestListModeList)
                    {
                        if (suggestInfo.suggestId.Equals(suggestId))
                        {
                            // Only the first item with this suggestId is updated; if the answer is
                            // no longer loaded, the replies are discarded.
                            suggestInfo.ReplyList = resp.replyList.ToObservableCollection<SuggestReply>();
                            break;
                        }
                    }
                    if (repListContent == null)
                    {
                        return;
                    }
                    DispatcherUtils.Invoke(delegate()
                    {
                        // The Border is made visible only when its child is an ItemsControl;
                        // otherwise nothing changes.
                        ItemsControl contentItemControl = repListContent.Child as ItemsControl;
                        if (contentItemControl == null)
                        {
                            return;
                        }
                        if (repListContent.Visibility == Visibility.Collapsed)
                        {
                            repListContent.Visibility = Visibility.Visible;
                        }
                    });
                }, true);
        }

        #endregion

        #region 2 选择学生按钮
        /// <summary>
        /// Builds a class model of the students who have answered, grouped when they belong to more
        /// than one team, with the current selection pre-ticked, and opens
        /// MultipleStudentsSelector. In StudyScene the popup's result is handled straight after
        /// AiPopupWin.Show returns. In the teach centre the selector is loaded as media, and
        /// MultipleStudentsSelectorCloseEvent is attached to its CloseEvent.
        /// </summary>
        private void StudentSelectorBtnClickCommandExecute(FrameworkElement sender)
        {
            AiButton btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }
            List<studentInfo> lstStudentInfo = GetAnswerStudentList();
            // When no student has answered, only a message is shown and no selector opens.
            if (lstStudentInfo == null || lstStudentInfo.Count <= 0)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoAnsweredStudents"), true);
                return;
            }
            List<string> groupIds = new List<string>();
            // Where is evaluated lazily, so each teamId is checked against the ids added so far.
            // The result is the distinct non-empty team ids.
            foreach (var stu in lstStudentInfo.Where(stu => !string.IsNullOrEmpty(stu.teamId) && !groupIds.Contains(stu.teamId)))
            {
                groupIds.Add(stu.teamId);
            }
            var classInfo = new AddinService.Model.TeachTask.TeachTaskClassInfo()
            {
                ClassId = _classId,
                GroupInfos = new ObservableCollection<AddinService.Model.TeachTask.TeachTaskGroupInfo>()
            };
            // Students from two or more teams are shown grouped. When all answers come from one
            // team, or no team ids are present, the list is flat.
            if (groupIds.Count > 1)
            {
                classInfo.IsGroup = true;
                foreach (var info in lstStudentInfo)
                {
                    var group = classInfo.GroupInfos.FirstOrDefault(gp => !string.IsNullOrEmpty(gp.GroupId) && gp.GroupId.Equals(info.teamId));
                    if (group == null)
                    {
                        group = new AddinService.Model.TeachTask.TeachTaskGroupInfo()
                        {
                            GroupId = info.teamId,
                            GroupName = info.teamName,
                            StudentInfos = new ObservableCollection<AddinService.Model.TeachTask.TeachTaskStudentInfo>()
                        };
                        classInfo.GroupInfos.Add(group);
                    }
                    group.StudentInfos.Add(new AddinService.Model.TeachTask.TeachTaskStudentInfo()
                    {
                        GroupNo = info.teamNo,
                        GroupId = info.teamId,
                        StudentId = info.studentId,
                        StudentName = info.studentName,
                        IsSelected = this.selStudentInfoList.Any(s => s.studentId.Equals(info.studentId))
                    });
                }
                // Groups are ordered by the GroupNo of their first student, which restores the
                // group order from the class roster; an empty group sorts as 0.
                classInfo.GroupInfos = classInfo.GroupInfos.OrderBy(info => { return info.StudentInfos != null && info.StudentInfos.Count > 0 ? info.StudentInfos[0].GroupNo : 0; }).ToObservableCollection();
            }
            else
            {
                classInfo.IsGroup = false;
                foreach (var stu in lstStudentInfo)
                {
                    AddinService.Model.TeachTask.TeachTaskStudentInfo s = new AddinService.Model.TeachTask.TeachTaskStudentInfo()
                    {
                        StudentId = stu.studentId,
                        StudentName = stu.studentName
                    };
                    // IsSelected is set only when a selection exists, so with no filter no student
                    // is pre-ticked.
                    if (selStudentInfoList.Count > 0)
                    {
                        s.IsSelected = selStudentInfoList.Any(ss => ss.studentId.Equals(stu.studentId));
                    }
                    classInfo.StudentInfos.Add(s);
                }
            }
            MultipleStudentsSelector stuSelector = new MultipleStudentsSelector(_classId)
            {
                Tag = btn,
                LoadStudentsList = classInfo
            };
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene)
            {
                AiPopupWin.Show(Window.GetWindow(btn), stuSelector, new Thickness(0),
                    LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                    ModelStatus.Close, true, false, false, false);
                // A popup closed without confirming leaves the filter unchanged.
                if (!stuSelector.DialogResult) return;
                MultipleStudentsSelectorCloseEvent(stuSelector);
            }
            else
            {
                stuSelector.CloseEvent += MultipleStudentsSelectorCloseEvent;
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(stuSelector, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Default, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"));
            }
        }

        /// <summary>
        /// Applies the selector's result: it sets the button text, replaces selStudentInfoList,
        /// clears it again when every answered student was chosen, and reloads both views. It
        /// returns true on every path, and when the selector, its button or the selection is
        /// missing it changes nothing.
        /// </summary>
        private bool MultipleStudentsSelectorCloseEvent(object sender)
        {
            MultipleStudentsSelector stuSelector = sender as MultipleStudentsSelector;
            if (stuSelector == null)
            {
                return true;
            }
            AiButton btn = stuSelector.Tag as AiButton;
            if (btn == null)
            {
                return true;
            }
            if (stuSelector.SelectedStudentsId == null || stuSelector.SelectedStudentsId.Count == 0)
            {
                return true;
            }
            // Example: with 5 students loaded, choosing all 5 shows the localized "all", choosing
            // 2 shows Topic_PeopleFormat with the first chosen name and 2, and choosing 1 shows
            // that student's name.
            int selectedNumber = stuSelector.SelectedStudentsId.Count;
            if (selectedNumber > 1)
            {
                int totalNumber = 0;
                if (stuSelector.LoadStudentsList.IsGroup && stuSelector.LoadStudentsList.GroupInfos != null)
                {
                    foreach (AddinService.Model.TeachTask.TeachTaskGroupInfo info in stuSelector.LoadStudentsList.GroupInfos)
                    {
                        if (info.StudentInfos != null)
                        {
                            totalNumber += info.StudentInfos.Count;
                        }
                    }
                }
                else
                {
                    totalNumber = stuSelector.LoadStudentsList.StudentInfos.Count;
                }
                string content;
                if (totalNumber == selectedNumber)
                {
                    content = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else
                {
                    content = string.Format(LanguageFactory.GetStringByKey("Topic_PeopleFormat"), stuSelector.SelectedStudents[0].StudentName, stuSelector.SelectedStudentsId.Count);
                }
                btn.Text = content;
            }
            else if (selectedNumber == 1)
            {
                btn.Text = stuSelector.SelectedStudents[0].StudentName;
            }

            lock (selStudentInfoList)
            {
                selStudentInfoList.Clear();
                foreach (AddinService.Model.TeachTask.TeachTaskStudentInfo s in stuSelector.SelectedStudents)
                {
                    // Each chosen id is mapped to its studentInfoList entry with First, so every
                    // chosen student must be on the class roster; the FirstOrDefault check below
                    // skips duplicates.
                    studentInfo ss = studentInfoList.First(info => info.studentId == s.StudentId);
                    studentInfo sss = selStudentInfoList.FirstOrDefault(info => info.studentId.Equals(ss.studentId));
                    if (sss == null)
                    {
                        selStudentInfoList.Add(ss);
                    }
                }
                var endStu = GetAnswerStudentList();
                // Choosing every student who answered is treated as no filter. Example: with 4
                // answered and 4 chosen, the list is cleared and requests go out with an empty id
                // list.
                if (selStudentInfoList.Count == endStu.Count)
                {
                    selStudentInfoList.Clear();
                }
            }
            // The new filter takes effect through a full reload from page 1, which also hides any
            // pending new-content prompt.
            ReflushSuggestCommandCommandExecute();
            return true;
        }

        #endregion

        #region 3 答题区按钮
        /// <summary>
        /// Opens the detail view for a clicked answer file. It passes the list of distinct creators
        /// of the currently filtered files, in file order, together with the clicked file.
        /// StudyScene shows the view as a dialog and then runs the close handling directly; the
        /// teach centre loads it as media and runs that handling on CloseEvent.
        /// </summary>
        private void SuggestItemClickCommandExecute(FrameworkElement sender)
        {
            SuggestFile item = sender.DataContext as SuggestFile;
            if (item == null)
            {
                return;
            }

            Window window = Window.GetWindow(sender);
            if (window == null)
            {
                return;
            }

            var view = new TopicTaskResultDetailView();
            var vm = view.DataContext as TopicTaskResultDetailViewModel;
            if (vm == null)
            {
                return;
            }

            // The detail view takes its scene type from the evaluate service and this view's
            // ButtonEnable, so disabled tasks stay read-only there too.
            vm.SceneType = BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode;
            vm.ButtonEnable = ButtonEnable;

            List<SuggestFile> sfList = GetSelectUserSuggestFiles();
            List<studentInfo> stuInfoList = new List<studentInfo>();
            foreach (SuggestFile sf in sfList)
            {
                studentInfo stuInfo = stuInfoList.FirstOrDefault(info => info.studentId.Equals(sf.creatorId));
                if (stuInfo == null)
                {
                    stuInfoList.Add(new studentInfo()
                    {
                        studentId = sf.creatorId,
                        userId = sf.creatorId,
                        studentName = sf.creatorName
                    });
                }
            }

            vm.InitData(stuInfoList, _teachChildTask, item, _classId);

            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene)
            {
                PlayerFactory
                    .GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene,
                        LanguageFactory.GetStringByKey("Topic_PersonSuggesDetal"))
                    .ShowAsDialog(Window.GetWindow(sender), AddinService.Enum.ResourcePlayer.ResourceJoint.Now,
                        AddinService.Enum.ResourcePlayer.ResourceLevel.Default);

                DetailCloserOnCloseEvent(view);
            }
            else
            {
                view.CloseEvent += DetailCloserOnCloseEvent;
                var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => { return o.ClassId == _classId; });
                // The layer key joins PublishId and ContentId with an underscore, for example
                // "P_C" for PublishId "P" and ContentId "C".
                LayerKey key = new LayerKey
                {
                    Key = string.Format("{0}_{1}", clsInfo.PublishId, _teachChildTask.ContentId)
                };
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(view, key, AddinService.Enum.ResourcePlayer.ResourceJoint.Default, LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"));
            }
        }

        /// <summary>
        /// Reloads both views from page 1 only when the detail view model reports ParentUpdateData;
        /// in every case it returns true.
        /// </summary>
        private bool DetailCloserOnCloseEvent(object sender)
        {
            TopicTaskResultDetailView detailView = sender as TopicTaskResultDetailView;
            if (detailView == null)
            {
                return true;
            }
            TopicTaskResultDetailViewModel detailViewModel = detailView.DataContext as TopicTaskResultDetailViewModel;
            if (detailViewModel == null || !detailViewModel.ParentUpdateData)
            {
                return true;
            }
            GetAllSuggestData();
            return true;
        }

        /// <summary>
        /// Toggles pinning of an answer: an isTop of "1" sends "0", and any other value sends "1".
        /// It acts only for a button named BtnTop whose DataContext is a SuggestInfo, and on
        /// success reloads from page 1 so the new order shows.
        /// </summary>
        private void SuggestItemTopCommandExecute(FrameworkElement sender)
        {
            AiButton btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }
            if (!btn.Name.Equals("BtnTop"))
            {
                return;
            }
            SuggestInfo suggestInfo = btn.DataContext as SuggestInfo;
            if (suggestInfo == null)
            {
                return;
            }
            var req = new TopSuggestReq
            {
                topSuggestList = new List<TopSuggest>
                {
                    new TopSuggest()
                    {
                        suggestId = suggestInfo.suggestId,
                        isTop = suggestInfo.isTop == "1" ? "0" : "1"
                    }
                }
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TopSuggestReq, TopSuggestResp>().GetJsonData(req,
                delegate(bool isSuccess, TopSuggestResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"), true);
                    GetAllSuggestData();
                }, true);
        }

        /// <summary>
        /// Deletes one answer after an OK/Cancel confirmation. On success it lowers
        /// TotalSuggestRecord by one before reloading, so a poll that arrives before the reload
        /// sees the server's new total and shows no new-content prompt; TotalSuggestRecord must
        /// hold a numeric string.
        /// </summary>
        private void SuggestItemDeleteCommandExecute(FrameworkElement sender)
        {
            AiButton btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }

            if (!btn.Name.Equals("BtnDelete"))
            {
                return;
            }
            SuggestInfo suggestInfo = btn.DataContext as SuggestInfo;
            if (suggestInfo == null)
            {
                return;
            }

            string title = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Topic_ConfirmDeleteSuggest"),
                MsgButton.OkCancel, title) == MsgResult.Cancel)
            {
                return;
            }
            var req = new DeleteSuggestReq
            {
                suggestIdList = new List<string>
                {
                    suggestInfo.suggestId
                }
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteSuggestReq, DeleteSuggestResp>().GetJsonData(req,
                delegate(bool isSuccess, DeleteSuggestResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccess"), true);
                    TotalSuggestRecord = (int.Parse(TotalSuggestRecord) - 1) + "";
                    GetAllSuggestData();
                }, true);
        }

        /// <summary>
        /// Builds a ResourceInfo from a FileExt; anything else gives null. The URI is resolved only
        /// when a URL or file id exists; otherwise it stays empty. The local path is ResourcePath,
        /// a backslash, the fileId, a dot and the fileType. Pictures are marked OnlyPicture, while
        /// other types keep Packages and take the file name as title. AddInfo.Reserve keeps the raw
        /// fileUrl.
        /// </summary>
        private ResourceInfo Convert(object value)
        {
            FileExt file = value as FileExt;
            if (file == null)
            {
                return null;
            }
            string uri = string.Empty;
            if (!string.IsNullOrEmpty(file.fileUrl) || !string.IsNullOrEmpty(file.fileId))
            {
                uri = ServerUriService.GetServerUriByRelativePathOrFileId(file.fileUrl, file.fileId);
            }
            ResourceInfo ri = new ResourceInfo
            {
                EncryptInfo =
                    new ResourceEncryptInfo()
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = file.fileType,
                    TypeFile =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(file.fileType),
                    TypeHot = HotType.Packages
                },
                UriInfo =
                    new ResourceUriInfo
                    {
                        IsStream = false,
                        Uri = uri,
                        LocalDownloadPath = SystemConstValue.ResourcePath + "\\" + file.fileId + "." + file.fileType
                    },
                Id = file.fileId,
                ShowType = ResourceShowType.INTRO,
                SecondTitle = file.fileName
            };
            if (ri.TypeInfo.TypeHot == HotType.WhiteXSourceFile)
            {
                ri.TypeInfo.TypeFile = FormatType.None;
            }
            if (ri.TypeInfo.TypeFile == FormatType.Picture)
            {
                ri.TypeInfo.TypeHot = HotType.OnlyPicture;
            }
            else
            {
                ri.Title = file.fileName;
            }
            ri.AddInfo = new ResourceAddInfo
            {
                Reserve = file.fileUrl
            };
            return ri;
        }

        /// <summary>
        /// Collects only the picture files of one answer as resources for a gallery. Each one is
        /// titled with the task title and carries the answer's creator as author. The extension is
        /// passed without its dot when the type is looked up.
        /// </summary>
        private List<ResourceInfo> GetAnswerPicture(SuggestInfo si)
        {
            IResourceTypeService resTypeSer = BusinessFactory.GetInstance().GetResourceTypeService();
            List<ResourceInfo> lstRes = new List<ResourceInfo>();
            foreach (FileExt file in si.fileList)
            {
                FormatType fileType = resTypeSer.GetFormatTypeByExt(file.fileType.GetFileExtNonePoint());
                if (fileType == FormatType.Picture)
                {
                    ResourceInfo info = Convert(file);
                    info.Title = string.Format("{0}", _teachChildTask.Title);
                    info.AuthorId = si.creatorId;
                    info.AuthorName = si.creatorName;
                    lstRes.Add(info);
                }
            }
            return lstRes;
        }

        /// <summary>
        /// Opens an answer attachment from a Border named bdRes, whose DataContext is the file and
        /// whose Tag is its answer. Pictures open with the answer's other pictures as a gallery. In
        /// StudyScene, the Other type uses the Integrated display and remaining types use INTRO. In
        /// the teach centre, pictures use INTRO and all other types use Integrated, together with
        /// the creator id.
        /// </summary>
        private void ResourceOpenCommandExecute(FrameworkElement sender)
        {
            Border bd = sender as Border;
            if (bd == null)
            {
                return;
            }
            if (!bd.Name.Equals("bdRes"))
            {
                return;
            }
            FileExt file = bd.DataContext as FileExt;
            SuggestInfo answer = bd.Tag as SuggestInfo;
            if (file == null || answer == null)
            {
                return;
            }
            string fileType = file.fileType.GetFileExtNonePoint();
            var resType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileType);
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene)
            {
                if (resType == FormatType.Picture)
                {
                    List<ResourceInfo> lstRes = GetAnswerPicture(answer);
                    PlayerFactory
                            .GetResourceLoader(file,
                                AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene,
                                ResourceShowType.Normal, lstRes)
                            .ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(bd),
                                AddinService.Enum.ResourcePlayer.ResourceJoint.SpecifyWindow,
                                AddinService.Enum.ResourcePlayer.ResourceLevel.SpecifyWindowChilds, true);
                }
                else
                {
                    ResourceShowType resShowType = ResourceShowType.INTRO;
                    if (resType == FormatType.Other)
                    {
                        resShowType = ResourceShowType.Integrated;
                    }
                    PlayerFactory
                            .GetResourceLoader(file,
                                AddinService.Enum.ResourcePlayer.ResourceEnvironment.StudyScene,
                                resShowType)
                            .ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(bd),
                                AddinService.Enum.ResourcePlayer.ResourceJoint.SpecifyWindow,
                                AddinService.Enum.ResourcePlayer.ResourceLevel.SpecifyWindowChilds);
                }
            }
            else
            {
                ITeachCenterService teachCenterSer = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                if (resType == FormatType.Picture)
                {
                    List<ResourceInfo> lstRes = GetAnswerPicture(answer);
                    teachCenterSer.LoadMedia(file, ResourceShowType.INTRO, lstRes,
                        AddinService.Enum.ResourcePlayer.ResourceJoint.SpecifyWindow,
                        AddinService.Enum.ResourcePlayer.ResourceLevel.SpecifyWindowChilds);
                }
                else
                {
                    teachCenterSer.LoadMedia(file, ResourceShowType.Integrated, answer.creatorId,
                        AddinService.Enum.ResourcePlayer.ResourceJoint.SpecifyWindow,
                        AddinService.Enum.ResourcePlayer.ResourceLevel.SpecifyWindowChilds);
                }
            }
        }

        #endregion

        #region 4 回复

        /// <summary>
        /// Shows or hides an answer's reply panel, the Border named repListContent, but only when
        /// its ItemsControl has items, so an answer without replies never opens an empty panel.
        /// </summary>
        private void ReplyBtnCommandExecute(FrameworkElement sender)
        {
            Border bdDataBind = sender as Border;
            if (bdDataBind == null)
            {
                return;
            }
            if (!bdDataBind.Name.Equals("repListContent"))
            {
                return;
            }
            ItemsControl contentItemControl = bdDataBind.Child as ItemsControl;
            if (contentItemControl == null)
                return;

            if (!contentItemControl.HasItems)
                return;

            if (bdDataBind.Visibility == Visibility.Collapsed)
            {
                bdDataBind.Visibility = Visibility.Visible;
            }
            else
            {
                bdDataBind.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Deletes one reply after confirmation. The answer it belongs to comes from the
        /// DataContext of the nearest Border ancestor named repListContent. On success ReplyNum
        /// drops by one, for example "3" becomes "2", and ReplyList is set to null before the
        /// refetch, so deleting the last reply leaves no stale entries.
        /// </summary>
        private void ReplyItemDeleteCommandExecute(FrameworkElement sender)
        {
            AiButton btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }

            if (!btn.Name.Equals("replyDeleteBtn"))
            {
                return;
            }

            Border bd = VisualHelp.GetParentObject<Border>(btn, "repListContent");
            if (bd == null)
            {
                return;
            }
            SuggestInfo bdData = bd.DataContext as SuggestInfo;

            SuggestReply reply = btn.DataContext as SuggestReply;
            if (reply == null || bdData == null)
            {
                return;
            }

            string title = RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Topic_ConfirmDeleteReply"),
                MsgButton.OkCancel, title) == MsgResult.Cancel)
            {
                return;
            }
            var req = new DelSuggestReplyReq
            {
                replyIdList = new List<string>
                {
                    reply.replyId
                }
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DelSuggestReplyReq, DelSuggestReplyResp>().GetJsonData(req,
                delegate(bool isSuccess, DelSuggestReplyResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccess"), true);
                    bdData.ReplyNum = (int.Parse(bdData.ReplyNum) - 1) + "";
                    bdData.ReplyList = null;

                    GetReplyList(bdData.suggestId);
                }, true);
        }

        /// <summary>
        /// Submits an evaluation item as a reply of type "4" for the given answer. On success it
        /// updates the matching loaded answer in the same way as OnTopicTeachEvaluateCallback,
        /// setting the self-evaluation item too when the user wrote that answer.
        /// </summary>
        public void AddReply(string suggestId, string itemId)
        {
            var req = new SubmitTopicSuggestReplyReq()
            {
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                suggestId = suggestId,
                evaluateItemId = itemId,
                type = "4"
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTopicSuggestReplyReq, SubmitTopicSuggestReplyResp>().GetJsonData(req,
                delegate(bool isSuccess, SubmitTopicSuggestReplyResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EvaluationSuccess"), true);

                    foreach (SuggestInfo suggestInfo in TopicSuggestListModeList)
                    {
                        if (suggestInfo.suggestId != suggestId)
                        {
                            continue;
                        }
                        suggestInfo.tearcherEvaluateItemId = itemId;
                        if (suggestInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                        {
                            suggestInfo.selfEvaluateItemId = itemId;
                        }
                        break;
                    }
                }, true);
        }

        /// <summary>
        /// Posts a reply of type "2" from a text box named replyContent, whose DataContext is the
        /// answer and whose Tag is its repListContent Border. Empty text only shows a prompt. On
        /// success the box is cleared, ReplyNum rises by one, and the replies are fetched again
        /// with the Border passed, so the panel opens to show the new reply.
        /// </summary>
        private void AddReplyCommandExecute(FrameworkElement sender)
        {
            AiInfoTextBox ctrl = sender as AiInfoTextBox;
            if (ctrl == null)
            {
                return;
            }

            SuggestInfo data = ctrl.DataContext as SuggestInfo;
            if (data == null)
            {
                return;
            }
            if (!ctrl.Name.Equals("replyContent"))
            {
                return;
            }

            Border bd = ctrl.Tag as Border;
            if (bd == null)
            {
                return;
            }
            if (!bd.Name.Equals("repListContent"))
            {
                return;
            }
            if (string.IsNullOrEmpty(ctrl.Text))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Topic_InputReplyContent"), true);
                return;
            }

            var req = new SubmitTopicSuggestReplyReq()
            {
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                suggestId = data.suggestId,
                content = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert.SignToCharsEx(ctrl.Text),
                type = "2"
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitTopicSuggestReplyReq, SubmitTopicSuggestReplyResp>().GetJsonData(req,
                delegate(bool isSuccess, SubmitTopicSuggestReplyResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    DispatcherUtils.Invoke(delegate()
                    {
                        ctrl.Text = "";
                    });
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Topic_AddSuggestSuccess"), true);

                    data.ReplyNum = (int.Parse(data.ReplyNum) + 1) + "";
                    data.ReplyList = null;
                    GetReplyList(data.suggestId, bd);
                }, true);
        }
        #endregion

        #region 底部富文本区 发送提问按钮
        /// <summary>
        /// Publishes a new answer from the text box named TxtContent, with the attachments held in
        /// its Tag, for this class's publish entry. Text goes out through SignToCharsEx, and files
        /// are attached only when the list is non-empty.
        /// </summary>
        private void SendSuggestCommandExecute(FrameworkElement sender)
        {
            AiInfoTextBox btn = sender as AiInfoTextBox;
            if (btn == null)
            {
                return;
            }

            // The Tag is read as the attachment collection; any other value gives null, and the
            // answer is sent without files.
            ObservableCollection<FileExt> attachFileInfoList = btn.Tag as ObservableCollection<FileExt>;

            if (!btn.Name.Equals("TxtContent"))
            {
                return;
            }
            if (string.IsNullOrEmpty(btn.Text))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Topic_InputSuggestion"), true);
                return;
            }
            var clsInfo = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(cls => { return cls.ClassId == _classId; });
            var req = new PublishSuggestReq()
            {
                Suggest = new Suggest()
                {
                    creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                    content = MelroRex.LaunchUtils.StringUtils.SpecialSignConvert.SignToCharsEx(btn.Text),
                    topicTaskId = _teachChildTask.TopicTaskId,
                    publishId = clsInfo.PublishId
                }
            };
            if (attachFileInfoList != null && attachFileInfoList.Count > 0)
            {
                req.Suggest.fileList = attachFileInfoList.ToList();
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishSuggestReq, PublishSuggesRsp>().GetJsonData(req,
                delegate(bool isSuccess, PublishSuggesRsp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    // On success the attach button, found as btnAttach inside the DockPanel
                    // ancestor named dp, gets back its default label, and the text and attachments
                    // are cleared so the next answer starts empty.
                    DispatcherUtils.Invoke(delegate()
                    {
                        VisualTreeUtils.GetChildObject<AiButton>(VisualHelp.GetParentObject<DockPanel>(btn, "dp"), "btnAttach").Content = LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachment");
                        btn.Text = "";
                        btn.Tag = null;
                    });
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Topic_AddSuggestCommentSuccess"), true);
                    // Raising TotalSuggestRecord by one before the reload keeps a poll that
                    // arrives in between from reporting the user's own answer as new content.
                    TotalSuggestRecord = (int.Parse(TotalSuggestRecord) + 1) + "";
                    GetAllSuggestData();
                }, true);
        }

        #endregion
    }
}
