/*
 * Runs a paged discussion thread for a prepare-lesson task. It loads talks and their replies from
 * a JSON data service into DiscussList, polls the server's total count on a timer to offer a "new
 * content" refresh, and sends add, edit, delete and pin requests for talks and replies.
 * QueryDissusDetails is the central loader, and it stores the last response in _taskTaskResp.
 * Every write request reuses that response's taskTalkId, so a detail load must succeed before any
 * write runs. After each successful write the code sets PageIndex to 1, clears DiscussList and
 * reloads through QueryDissusDetails(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;
using AddinService.Model.TeachTask;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonTalk;
using RalmeNix.BusinessCommon;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.TaskRecord.Service;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public;
using System.Globalization;
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.BusinessCommon.MsgBoxService;
using System.Windows;
using System.Timers;
using RalmeNix.UIResources.Enums;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.TaskRecord.ViewModel.PrepareLesson
{
    /// <summary>
    /// Every bindable property raises its change notification by name through RaisePropertyChanged.
    /// The loaders change DiscussList and the response field inside DispatcherUtils.Invoke calls,
    /// while their network requests run on the calling thread.
    /// </summary>
    public class PrepareLessonTaskDiscussViewModel : ViewModelBase
    {
        #region 定时刷新

        /// <summary>
        /// Re-entry guard for AutoRefresh. It is set while a poll is in progress, so a tick that
        /// arrives meanwhile returns at once. It is volatile because System.Timers.Timer raises
        /// Elapsed on thread-pool threads.
        /// </summary>
        public volatile bool _isRefreshing;
        /// <summary>
        /// Null until InitTimer creates it. AutoRefresh's finally block restarts it only when it is
        /// non-null.
        /// </summary>
        public Timer RefreshTimer;

        //新讨论计数
        private int newCommentNum = 0;

        private string _reflushBtnText;

        /// <summary>
        /// Text of the refresh prompt, built by QueryDissusCount, for example "3条新内容，点击刷新".
        /// </summary>
        public string ReflushBtnText
        {
            get { return _reflushBtnText; }
            set
            {
                _reflushBtnText = value;
                RaisePropertyChanged("ReflushBtnText");
            }
        }

        /// <summary>
        /// Starts collapsed. QueryDissusCount shows it when the server count changes, and
        /// ReflushCommentCommand collapses it again.
        /// </summary>
        private Visibility _commentReflushBtnVisibility = Visibility.Collapsed;

        public Visibility CommentReflushBtnVisibility
        {
            get { return _commentReflushBtnVisibility; }
            set
            {
                _commentReflushBtnVisibility = value;
                this.RaisePropertyChanged("CommentReflushBtnVisibility");
            }
        }

        #endregion

        public volatile bool IsRefreshing;
        /// <summary>
        /// Sent as classId with every list query and every new talk.
        /// </summary>
        public string ClassId;

        /// <summary>
        /// True only when the environment is TeachCenter. It is computed once, in the constructor.
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// Supplies ContentId as prepareLessonId, and through TaskRecordService.GetPublisthId it
        /// also gives the publishId used in list queries.
        /// </summary>
        private readonly TeachChildTaskInfo _teachChildTaskInfo;
        private List<string> _selectedStudentsId;

        /// <summary>
        /// Last response from QueryDissusDetails. AddTaskCommand, EditComment, ModifyReply,
        /// AddTaskReply and DeleteReplyCommand read task.taskTalkId from it, so a detail load must
        /// have completed first.
        /// </summary>
        private PrepareLessonTalkListResp _taskTaskResp;
        private ObservableCollection<TaskTalk> _discussList;

        /// <summary>
        /// Created on first read, so bindings and Clear calls always get an instance. Assigning a
        /// new collection replaces the instance and raises a notification. Normal loads append to
        /// it; screen loads clear it first.
        /// </summary>
        public ObservableCollection<TaskTalk> DiscussList
        {
            get { return _discussList ?? (_discussList = new ObservableCollection<TaskTalk>()); }
            set
            {
                _discussList = value;
                this.RaisePropertyChanged("DiscussList");
            }
        }

        /// <summary>
        /// Shown and collapsed around the background query started by AsyncQueryDissusDetails.
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Collapsed;

        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                this.RaisePropertyChanged("LoadingVisibility");
            }
        }



        #region 分页相关

        /// <summary>
        /// Defaults to 10. It is the per-page count for normal loads and the multiplier for screen
        /// reloads.
        /// </summary>
        private int _pageSize = 10;
        /// <summary>
        /// Page number starting at 1. Every successful write resets it to 1 before reloading.
        /// </summary>
        public int _pageIndex = 1;

        public bool _isOperatorVisiable = false;
        public bool IsOperatorVisiable
        {
            get { return _isOperatorVisiable; }
            set
            {
                _isOperatorVisiable = value;
                this.RaisePropertyChanged("IsOperatorVisiable");
            }
        }
        private int _totalNum;

        /// <summary>
        /// Server total of talks, parsed from resp.task.totalnum. QueryDissusCount compares each
        /// new count against this value.
        /// </summary>
        public int TotalNum
        {
            get { return _totalNum; }
            set
            {
                _totalNum = value;
                this.RaisePropertyChanged("TotalNum");
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.RaisePropertyChanged("PageSize");
            }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                this.RaisePropertyChanged("PageIndex");
            }
        }
        private int _pageCount = 1;

        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                this.RaisePropertyChanged("PageCount");
            }
        }

        #endregion

        /// <summary>
        /// Optional student filter, sent as studentIdList in both list queries. Only
        /// AsyncQueryDissusDetails sets it, and only when it is given a non-null list, so passing
        /// null keeps the previous filter.
        /// </summary>
        private List<string> _studentList;

        /// <summary>
        /// Stores the task and class used by every request. It does not create or start the timer;
        /// InitTimer does that separately.
        /// </summary>
        public PrepareLessonTaskDiscussViewModel(TeachChildTaskInfo taskInfo, string classId)
        {
            _teachChildTaskInfo = taskInfo;
            ClassId = classId;

            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
        }

        /// <summary>
        /// Creates a 3-second timer and hooks AutoRefresh only on the first call; later calls do
        /// nothing. It does not start the timer, so RefreshTimer.Start must be called before
        /// polling begins.
        /// </summary>
        public void InitTimer()
        {
            if (RefreshTimer == null)
            {
                RefreshTimer = new Timer(3000d);
                RefreshTimer.Elapsed += AutoRefresh;
            }
        }

        #region 自动刷新

        /// <summary>
        /// Runs on each tick. It stops the timer before querying so a slow request cannot overlap
        /// the next tick. The finally block clears the guard and restarts the timer even when the
        /// query throws, so polling continues after an error, which is only logged.
        /// </summary>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {

            if (_isRefreshing) return;
            try
            {
                _isRefreshing = true;
                RefreshTimer.Stop();
                // The count query goes through DispatcherUtils.Invoke because it sets bound
                // properties such as ReflushBtnText and TotalNum.
                DispatcherUtils.Invoke(() =>
                {
                    QueryDissusCount();
                });
            }
            catch (Exception ex)
            {
                string msg = string.Format("刷新预习讨论异常，失败信息: :{0}", ex.Message);

                Log.Write(Log.LogType.Error, msg, "刷新预习讨论异常", "M.AutoRefresh");
            }
            finally
            {
                _isRefreshing = false;
                if (RefreshTimer != null)
                    RefreshTimer.Start();
            }
        }

        /// <summary>
        /// Sends the same filters and current page as the details load but reads only the total
        /// count. It decides whether to show the refresh prompt and never touches DiscussList. A
        /// failed request returns silently and changes nothing.
        /// </summary>
        private void QueryDissusCount()
        {
            var publisthId = TaskRecordService.GetPublisthId(_teachChildTaskInfo, ClassId);
            var req = new PrepareLessonTalkListReq
            {
                classId = ClassId,
                prepareLessonId = _teachChildTaskInfo.ContentId,
                studentIdList = _studentList,
                publishId = publisthId
            };

            req.pagination = new Pagination
            {
                numPerPage = PageSize.ToString(CultureInfo.InvariantCulture),
                pageNo = PageIndex.ToString(CultureInfo.InvariantCulture),
            };
            string errMsg = "";
            PrepareLessonTalkListResp resp;
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <PrepareLessonTalkListReq, PrepareLessonTalkListResp>().GetJsonData(req, out resp, out errMsg, true);
            if (!result)
            {
                return;
            }

            int totalnum;
            // A count that cannot be parsed becomes 0 here.
            int.TryParse(resp.task.totalnum, out totalnum);
            // An unchanged count means no new content. A count of 0, including one that could not
            // be parsed, also leaves TotalNum and the prompt as they are.
            if (TotalNum == totalnum) return;
            if (totalnum != 0)
            {
                // Worked example: with newCommentNum 0, TotalNum 12 and a server count of 15, the
                // result is |0+15−12| = 3. If the next poll returns 17 while TotalNum is now 15,
                // the result is |3+17−15| = 5, so the number grows until a refresh resets it. A
                // drop from 12 to 10 starting at 0 gives 2.
                newCommentNum = Math.Abs((newCommentNum + totalnum) - TotalNum);
                ReflushBtnText = newCommentNum + "条新内容，点击刷新";
                CommentReflushBtnVisibility = Visibility.Visible;
                // Storing the new total makes the next poll compare against it, so each change is
                // counted only once.
                TotalNum = totalnum;
            }
        }
        /// <summary>
        /// With isScreen false, loads one page and appends it to DiscussList, which suits paging
        /// forward. With isScreen true, it reloads in one request everything from page 1 up to the
        /// current page and replaces the list. The request runs on the calling thread; the list and
        /// property updates are marshalled through DispatcherUtils.Invoke.
        /// </summary>
        public void QueryDissusDetails(bool isScreen = false)
        {
            PrepareLessonTalkListResp resp;
            var publisthId = TaskRecordService.GetPublisthId(_teachChildTaskInfo, ClassId);
            var req = new PrepareLessonTalkListReq
            {
                classId = ClassId,
                prepareLessonId = _teachChildTaskInfo.ContentId,
                studentIdList = _studentList,
                publishId = publisthId
            };

            if (isScreen)
            {
                // Worked example: PageSize 10 and PageIndex 3 give one request for 30 items on
                // page 1, so the list keeps the same span after a refresh. Write commands set
                // PageIndex to 1 first, which gives 10 items.
                req.pagination = new Pagination
                {
                    numPerPage = (PageSize*PageIndex).ToString(CultureInfo.InvariantCulture),
                    pageNo = "1"
                };
                // The list is cleared before the request, so the reload replaces the entries
                // instead of appending to them.
                DispatcherUtils.Invoke(() =>
                {
                    DiscussList.Clear();

                });
            }
            else
            {
                req.pagination = new Pagination
                {
                    numPerPage = PageSize.ToString(CultureInfo.InvariantCulture),
                    pageNo = PageIndex.ToString(CultureInfo.InvariantCulture),
                };

            }
            string errMsg = "";
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <PrepareLessonTalkListReq, PrepareLessonTalkListResp>().GetJsonData(req, out resp, out errMsg, true);
            // On failure the method returns without updating the list or TotalNum. With isScreen
            // true, the list has already been cleared at this point.
            if (!result)
            {
                return;
            }

            DispatcherUtils.Invoke(() =>
            {
                // The response is stored even when it has no talks, so its taskTalkId is available
                // for posting the first talk.
                _taskTaskResp = resp;
                if (resp != null && resp.task != null && resp.task.taskTalkList != null && resp.task.taskTalkList.Count > 0)
                {
                    foreach (TaskTalk taskTalk in resp.task.taskTalkList)
                    {
                        // Talks and replies written by the logged-in account get the localised
                        // "Me" label instead of the author's name.
                        if (taskTalk.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                        {
                            taskTalk.createUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                        }
                        // Content from the server is converted with CharsToSignEx for display.
                        // Outgoing requests use SignToCharsEx, the reverse direction.
                        taskTalk.talkContent = StringUtils.SpecialSignConvert.CharsToSignEx(taskTalk.talkContent);
                        if (taskTalk.replyList == null) continue;
                        foreach (var reply in taskTalk.replyList)
                        {
                            if (reply.replyCreateUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                            {
                                reply.replyCreateUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                            }
                            // Copies the parent talk id into each reply, because ModifyReply and
                            // DeleteReplyCommand send reply.talkId.
                            reply.talkId = taskTalk.talkId;
                            reply.replyContent = StringUtils.SpecialSignConvert.CharsToSignEx(reply.replyContent);
                        }
                        // The distinct count runs over names after they have been replaced by
                        // "Me". Example: replies by A, B, A, C give three names and "A,B等3人发表了评论".
                        // A single distinct name gives the first reply's author plus the commented
                        // suffix. An empty reply list leaves ReplyNames unset.
                        var replyNames = taskTalk.replyList.Select(obj => obj.replyCreateUserName).Distinct();
                        if (replyNames.Count() > 1)
                        {
                            string otherNames=string.Join(",", replyNames.Take(2).ToArray());
                            taskTalk.ReplyNames = string.Format("{0}等{1}人发表了评论", otherNames, replyNames.Count());
                        }
                        else if (replyNames.Count() == 1)
                        {
                            taskTalk.ReplyNames = taskTalk.replyList[0].replyCreateUserName + RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_Commented;
                        }
                    }
                    int totalnum;
                    int.TryParse(resp.task.totalnum, out totalnum);
                    TotalNum = totalnum;
                    // Items are appended only after conversion, so the view never shows raw server
                    // text.
                    CollectionUtils.AddRange(DiscussList, resp.task.taskTalkList);
                }
                // A response whose list is null still updates TotalNum. An empty but non-null list
                // updates neither TotalNum nor DiscussList.
                if (resp.task.taskTalkList == null)
                {
                    int totalnum;
                    int.TryParse(resp.task.totalnum, out totalnum);
                    TotalNum = totalnum;
                }
                // On the first page, when there are more talks than fit on one page, TotalNum is
                // raised and lowered again. The value ends unchanged, but each assignment raises a
                // TotalNum notification.
                if (PageIndex == 1 && TotalNum > PageSize)
                {
                    TotalNum = TotalNum + 1;
                    TotalNum = TotalNum - 1;
                }
            });
        }

        #region 异步刷新

        /// <summary>
        /// 异步执行QueryDissusDetails
        /// </summary>
        /// <param name="isScreen"></param>
        public void AsyncQueryDissusDetails(bool isScreen = false, List<string> studentList = null)
        {
            // A non-null list replaces the stored filter before the background query starts and is
            // kept for later polls and reloads.
            if (studentList != null)
            {
                _studentList = studentList;
            }
            // Loading is shown from the background worker. The completion callback collapses it
            // after success and failure alike (ex is null on success).
            AsyncInvokeUtils.Invoke(()=>
            {
                LoadingVisibility=Visibility.Visible;
                QueryDissusDetails(isScreen);
            }, ex=>
            {
                LoadingVisibility=Visibility.Collapsed;
            } );
        }

        #endregion

        #endregion

        #region 刷新评论

        private ICommand _reflushCommentCommand;

        public ICommand ReflushCommentCommand
        {
            get
            {
                if (_reflushCommentCommand == null)
                {
                    // Resets the counter and hides the prompt before reloading.
                    // QueryDissusDetails(true) runs on the calling thread. PageIndex is not reset
                    // here, so every page loaded so far is fetched again.
                    _reflushCommentCommand = new RelayCommand(() =>
                    {
                        newCommentNum = 0;
                        CommentReflushBtnVisibility = Visibility.Collapsed;
                        QueryDissusDetails(true);
                    });
                }
                return _reflushCommentCommand;
            }
        }

        #endregion

        #region 点击框编辑

        private ICommand _editCommand;

        public ICommand EditCommand
        {
            get
            {
                return _editCommand ?? (_editCommand = new RelayCommand(() =>
                {

                }, () =>
                {
                    return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                }));
            }
        }

        #endregion

        #region 增加成果讨论



        private ICommand _addTaskCommand;

        /// <summary>
        /// 发表评价
        /// </summary>
        public ICommand AddTaskCommand
        {
            get
            {
                if (_addTaskCommand == null)
                {
                    // The parameter must be the input TextBox. Its text is trimmed, so input made
                    // only of whitespace counts as empty.
                    _addTaskCommand = new RelayCommand<FrameworkElement>((obj) =>
                    {
                        try
                        {
                            string content = (obj as TextBox).Text.Trim();
                            if (string.IsNullOrEmpty(content))
                            {
                                // The empty-content prompt is shown outside the teaching window
                                // when running in the teach centre, and inside the lesson player
                                // otherwise.
                                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                        "TaskRecord_NoDiscussContent") + "!",
                                        LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Outside_Teach);
                                }
                                else
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                        "TaskRecord_NoDiscussContent") + "!",
                                        LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Inside_LessonPlay);
                                }
                                return;
                            }

                            // The taskTalkId from the last loaded response names the discussion
                            // that the new talk joins.
                            var request = new AddTaskTalkReq
                            {
                                taskTalkId = _taskTaskResp.task.taskTalkId,
                                content = StringUtils.SpecialSignConvert.SignToCharsEx(content),
                                classId = this.ClassId
                            };
                            string errMsg = "";

                            AddTaskTalkResp response;
                            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                                 <AddTaskTalkReq, AddTaskTalkResp>().GetJsonData(request, out response, out errMsg, true);

                            // On success the input is cleared and the first page (10 items by
                            // default) is reloaded, so the new talk appears in the list.
                            if (result)
                            {
                                (obj as TextBox).Text = "";
                                PageIndex = 1;
                                this.DiscussList.Clear();
                                QueryDissusDetails(true);
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendSuccess"), true);
                            }
                            else
                            {
                                Log.Write(Log.LogType.Error, errMsg, "成果讨论发表评价出错", "AddTaskCommand()");
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendFail"), true);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the cast, from building the request or from the
                            // service call are logged and reported as a send failure. This is the
                            // only command here that catches exceptions.
                            Log.Write(Log.LogType.Error, ex.ToString(), "成果讨论发表评价出错", "AddTaskCommand()");
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendFail"), true);
                        }
                    }, (obj) =>
                    {
                        // Disabled when the teach model is ViewModel. Every write command in this
                        // class except EditReplyCommand uses the same rule.
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _addTaskCommand;
            }
        }
        #endregion

        #region 修改评价内容

        private ICommand _editComment;

        /// <summary>
        /// 编辑评价内容
        /// </summary>
        public ICommand EditComment
        {
            get
            {
                if (_editComment == null)
                {
                    // The TextBox's DataContext is the TaskTalk being edited, and its talkId is
                    // sent with the edit.
                    _editComment = new RelayCommand<FrameworkElement>((obj) =>
                    {
                        string content = (obj as TextBox).Text.Trim();
                        var item = obj.DataContext as TaskTalk;

                        if (string.IsNullOrEmpty(content))
                        {
                            // The teach centre and the lesson player use different message keys
                            // and different windows for the empty-content error.
                            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                    "GlobalLanguage_CommentsCantEmpty"),
                                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Outside_Teach);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                    "TaskRecord_NoReplyContent"),
                                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Inside_LessonPlay);
                            }
                            return;
                        }
                        // If the content equals the talk's current text, nothing is sent. The
                        // comparison is against the display-converted talkContent.
                        if (content.Equals(item.talkContent))
                        {
                            return;
                        }

                        var request = new ModifyPrepareLessonTaskTalkReq
                        {
                            taskTalkId = _taskTaskResp.task.taskTalkId,
                            talkId = item.talkId,
                            content = StringUtils.SpecialSignConvert.SignToCharsEx(content)
                        };
                        string errMsg = "";
                        ModifyPrepareLessonTaskTalkResp response;
                        bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                            <ModifyPrepareLessonTaskTalkReq, ModifyPrepareLessonTaskTalkResp>().GetJsonData(request, out response, out errMsg, true);
                        if (result)
                        {
                            PageIndex = 1;
                            this.DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifySuccess"),true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyFailRetry"),true);
                        }
                    }, (obj) =>
                    {
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _editComment;
            }
        }

        #endregion

        #region 删除预习讨论

        private ICommand _deleteTalkCommand;

        /// <summary>
        /// 删除评论
        /// </summary>
        public ICommand DeleteTalkCommand
        {
            get
            {
                if (_deleteTalkCommand == null)
                {
                    // A null talk is ignored. The user is asked OK/Cancel first, and only a Cancel
                    // result stops the delete.
                    _deleteTalkCommand = new RelayCommand<TaskTalk>((talk) =>
                    {
                        if (talk == null) return;
                        var showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                            ? ShowModes.Outside_Teach
                            : ShowModes.Inside_LessonPlay;
                        if (MsgBoxService.ShowMsg(
                            LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteDiscuss"),
                            MsgButton.OkCancel,
                            LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                               showModes) 
                            == MsgResult.Cancel)
                        {
                            return;
                        }
                        // The delete request takes a list of talk ids; here the list holds one.
                        var request = new DelTaskTalkReq { talkList = new List<string>() };
                        request.talkList.Add(talk.talkId);
                        string errMsg = "";
                        DelTaskTalkResp response;
                        bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                            <DelTaskTalkReq, DelTaskTalkResp>().GetJsonData(request, out response, out errMsg, true);
                        if (result)
                        {
                            PageIndex = 1;
                            this.DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccessful"),true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFailRetry"),true);
                        }
                    }, (obj) =>
                    {
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _deleteTalkCommand;
            }
        }
        #endregion

        #region 预习讨论置顶

        private ICommand _setTalkTopCommand;

        /// <summary>
        /// 置顶评论
        /// </summary>
        public ICommand SetTalkTopCommand
        {
            get
            {
                if (_setTalkTopCommand == null)
                {
                    _setTalkTopCommand = new RelayCommand<TaskTalk>((talk) =>
                    {
                        if (talk == null) return;
                        // The pin flag toggles: "0" becomes "1", and any other value, including
                        // null, becomes "0". For example, a pinned talk with "1" is unpinned.
                        var req = new TopPrepareLessonTalkReq
                        {
                            talkId = talk.talkId,
                            prepareLessonId = _teachChildTaskInfo.ContentId,
                            isTop = talk.isTop == "0" ? "1" : "0"
                        };
                        string errMsg = "";
                        TopPrepareLessonTalkResp response;
                        bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                            < TopPrepareLessonTalkReq, TopPrepareLessonTalkResp>().GetJsonData(req, out response, out errMsg, true);
                        if (result)
                        {
                            PageIndex = 1;
                            this.DiscussList.Clear();
                            QueryDissusDetails(true);
                        }
                        else
                        {
                            // On failure the popup shows the server's result message taken from
                            // the response.
                            MsgBoxService.ShowPopupMsg(response.serverResult.resultMessage, true);
                        }
                    }, (obj) =>
                    {
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _setTalkTopCommand;
            }
        }

        #endregion

        #region 预习讨论Reply

        private ICommand _editReplyCommand;

        /// <summary>
        /// 编辑评论回复内容
        /// </summary>
        public ICommand EditReplyCommand
        {
            get
            {
                // This command has no CanExecute. The TextBox's DataContext is the Reply being
                // edited, and it is passed to ModifyReply with the trimmed text.
                return _editReplyCommand ?? (_editReplyCommand = new RelayCommand<FrameworkElement>((obj) =>
                {
                    string content = (obj as TextBox).Text.Trim();

                    if (string.IsNullOrEmpty(content))
                    {
                        MsgBoxService.ShowMsg(RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_NoReplyContent, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Inside_LessonPlay);
                        return;
                    }
                    var item = obj.DataContext as Reply;
                    ModifyReply(item, content);
                }));
            }
        }

        /// <summary>
        /// 修改预习讨论回复
        /// </summary>
        /// <param name="reply">预习讨论回复实体</param>
        /// <param name="text">回复内容</param>
        public void ModifyReply(Reply reply, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                MsgBoxService.ShowMsg(RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_NoReplyContent, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Inside_LessonPlay);
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                MsgBoxService.ShowMsg(RalmeNix.TaskRecord.Language.LanguageFactory.LanguageKeys.TaskRecord_NoReplyContent, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Inside_LessonPlay);
                return;
            }
            var request = new ModifyReplyPrepareLessonTaskTalkReq
            {
                taskTalkId = _taskTaskResp.task.taskTalkId,
                talkId = reply.talkId,
                replyId = reply.replyId,
                replyContent = StringUtils.SpecialSignConvert.SignToCharsEx(text)
            };
            string errMsg = "";
            ModifyReplyPrepareLessonTaskTalkResp response;
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <ModifyReplyPrepareLessonTaskTalkReq, ModifyReplyPrepareLessonTaskTalkResp>().GetJsonData(request, out response, out errMsg, true);

            // On success the first page is reloaded so the edited reply shows its new text.
            if (result)
            {
                PageIndex = 1;
                this.DiscussList.Clear();
                QueryDissusDetails(true);
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentSuccess"),true);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"),true);
            }
        }

        private ICommand _addTaskReply;

        /// <summary>
        /// 发表评论回复
        /// </summary>
        public ICommand AddTaskReply
        {
            get
            {
                if (_addTaskReply == null)
                {
                    // The TextBox's DataContext is the TaskTalk being replied to, and the new
                    // reply is attached under its talkId.
                    _addTaskReply = new RelayCommand<FrameworkElement>((obj) =>
                    {
                        string content = (obj as TextBox).Text.Trim();
                        var item = obj.DataContext as TaskTalk;

                        if (string.IsNullOrEmpty(content))
                        {
                            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                    "TaskRecord_NoReplyContent"),
                                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Outside_Teach);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                                    "TaskRecord_NoReplyContent"),
                                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Inside_LessonPlay);
                            }
                            return;
                        }
                        // The reply text is converted with SignToCharsEx, matching the
                        // CharsToSignEx conversion applied when replies are loaded.
                        var request = new AddTalkReplyReq
                        {
                            talkId = item.talkId,
                            taskTalkId = _taskTaskResp.task.taskTalkId,           //成果讨论使用
                            replyContent = StringUtils.SpecialSignConvert.SignToCharsEx(content)
                        };

                        string errMsg = "";

                        AddTalkReplyResp response;
                        bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                            <AddTalkReplyReq, AddTalkReplyResp>().GetJsonData(request, out response, out errMsg, true);

                        if (result)
                        {
                            PageIndex = 1;
                            this.DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddCommentSuccess"),true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddCommentFail"),true);
                        }
                    }, (obj) =>
                    {
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _addTaskReply;
            }
        }


        private ICommand _deleteReplyCommand;

        /// <summary>
        /// 删除回复
        /// </summary>
        public ICommand DeleteReplyCommand
        {
            get
            {
                if (_deleteReplyCommand == null)
                {
                    // Asks the user to confirm, and only Cancel stops the delete. The reply is
                    // identified by its parent talkId copied in during loading, the discussion's
                    // taskTalkId and its replyId.
                    _deleteReplyCommand = new RelayCommand<Reply>((reply) =>
                    {
                        var showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                            ? ShowModes.Outside_Teach
                            : ShowModes.Inside_LessonPlay;
                        if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteReply"),
                            MsgButton.OkCancel,
                            LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                            showModes) == MsgResult.Cancel)
                        {
                            return;
                        }
                        var request = new DelTalkReplyReq
                        {
                            talkId = reply.talkId,
                            taskTalkId = _taskTaskResp.task.taskTalkId,           // 成果讨论使用
                            replyId = reply.replyId
                        };
                        string errMsg = "";
                        DelTalkReplyResp response;
                        bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                            <DelTalkReplyReq, DelTalkReplyResp>().GetJsonData(request, out response, out errMsg, true);
                        // On success the first page is reloaded, so the deleted reply disappears
                        // and the reply summaries are rebuilt.
                        if (result)
                        {
                            PageIndex = 1;
                            this.DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccessful"),true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFailRetry"),true);
                        }
                    }, (obj) =>
                    {
                        return ContextService.AddInDataCtx.TeachModel != TeachModel.ViewModel;
                    });
                }
                return _deleteReplyCommand;
            }
        }
        #endregion
    }
}
