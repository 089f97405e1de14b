/*
 * Backs a paged discussion list for one teaching child task within a class: it fetches talks and
 * their replies through the JSON data service and lets the user post, edit, delete and pin talks,
 * and add, edit and delete replies. Every load goes through QueryDissusDetails, which stores the
 * latest response in _taskTaskResp. That response's taskTalkId is then sent by the reply and
 * comment commands, so a successful load must come before any of them run. PageSize, PageIndex and
 * StuSelectedIdList shape each request. A timer calls QueryDissusCount to compare the server total
 * with TotalNum and show a refresh button with the number of new items. The _isRefreshing flag is
 * shared between that timer callback and AsyncQueryDissusDetails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonTalk;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MicroCurriculum.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using System.Timers;
using System.Globalization;

namespace RalmeNix.MicroCurriculum.ViewModel
{
    /// <summary>
    /// Exposes bindable paging, filter and list state plus lazily created commands; each write
    /// command reloads DiscussList after the server accepts it.
    /// </summary>
    public class MicroCourseDiscussViewModel : ViewModelBase
    {
        #region  字段
        /// <summary>
        /// Text for the "new content" button, built by QueryDissusCount from newCommentNum.
        /// </summary>
        private string _reflushBtnText;
        /// <summary>
        /// Starts collapsed; QueryDissusCount makes it visible and ReflushCommentCommand collapses
        /// it again.
        /// </summary>
        private Visibility _commentReflushBtnVisibility = Visibility.Collapsed;
        /// <summary>
        /// Running count of items added since the last manual refresh; it adds up across timer
        /// ticks until ReflushCommentCommand resets it to 0.
        /// </summary>
        private int newCommentNum = 0;
        /// <summary>
        /// Starts at 1, not 0, so the first count poll that returns a nonzero total still differs
        /// from it and triggers the refresh prompt.
        /// </summary>
        private int _totalNum = 1;
        private int _pageSize = 10;
        /// <summary>
        /// Public backing field for PageIndex; writing it directly skips the PropertyChanged
        /// notification.
        /// </summary>
        public int _pageIndex = 1;
        private int _pageCount = 1;

        /// <summary>
        /// Volatile because AutoRefresh runs on a timer thread while AsyncQueryDissusDetails sets
        /// and clears the same flag from its own worker.
        /// </summary>
        public volatile bool _isRefreshing = false;
        /// <summary>
        /// Created by InitTimer with AutoRefresh attached; AutoRefresh stops it for each poll and
        /// starts it again afterwards.
        /// </summary>
        public Timer RefreshTimer;

        /// <summary>
        /// Latest list response kept by QueryDissusDetails; its task.taskTalkId is the parent id
        /// sent by every add, edit and delete request for comments and replies.
        /// </summary>
        public PrepareLessonTalkListResp _taskTaskResp;
        public TeachChildTaskInfo _teachChildTask;
        /// <summary>
        /// Class id passed to both list queries, to GetPublisthId and to new comments.
        /// </summary>
        public string _classId;

        private string _currentPublishContent;

        private ICommand _reflushCommentCommand;
        private ICommand _deleteTalkCommand;
        private ICommand _setTalkTopCommand;
        private ICommand _editReply;
        private ICommand _deleteReplyCommand;
        private ICommand _addTaskReply;
        private ICommand _editComment;
        private ICommand _addTaskCommand;

        /// <summary>
        /// Student filter; a null or empty list sends no studentIdList, so the server returns talks
        /// from every student.
        /// </summary>
        private List<string> _stuSelectedIdList;

        #endregion

        #region  ui属性显示
        /// <summary>
        ///刷新按钮文字内容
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
        /// 刷新显示按钮
        /// </summary>
        public Visibility CommentReflushBtnVisibility
        {
            get { return _commentReflushBtnVisibility; }
            set
            {
                _commentReflushBtnVisibility = value;
                RaisePropertyChanged("CommentReflushBtnVisibility");
            }
        }
        /// <summary>
        /// 判断是否为教师模式
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 当前所发表的评论内容
        /// </summary>
        public string CurrentPublishCotent
        {
            get { return _currentPublishContent; }
            set
            {
                _currentPublishContent = value;
                RaisePropertyChanged("CurrentPublishCotent");
            }
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalNum
        {
            get { return _totalNum; }
            set
            {
                _totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged("PageIndex");
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                RaisePropertyChanged("PageCount");
            }
        }

        /// <summary>
        /// 刷新讨论命令
        /// </summary>
        public ICommand ReflushCommentCommand
        {
            get
            {
                // The command is created on the first get and reused, so bindings always share one
                // instance.
                if (_reflushCommentCommand == null)
                {
                    _reflushCommentCommand = new RelayCommand(() =>
                    {
                        // Resets the pending count and hides the button before reloading, so the
                        // next poll counts from zero again.
                        newCommentNum = 0;
                        CommentReflushBtnVisibility = Visibility.Collapsed;
                        // Refresh mode reloads every page loaded so far in one request and keeps
                        // PageIndex where it is.
                        QueryDissusDetails(true);
                    });
                }
                return _reflushCommentCommand;
            }
        }

        /// <summary>
        /// 删除讨论
        /// </summary>
        public ICommand DeleteTalkCommand
        {
            get
            {
                if (_deleteTalkCommand == null)
                {
                    _deleteTalkCommand = new RelayCommand<TaskTalk>((TaskTalk talk) =>
                    {
                        // A null parameter from the binding is ignored rather than sent as a
                        // delete request.
                        if (talk == null)
                        {
                            return;
                        }

                        // The teaching centre environment uses the default message style; every
                        // other environment uses the Win10 style. The same choice recurs in each
                        // prompt below.
                        ShowModes mode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter ? ShowModes.Default : ShowModes.Win10;
                        // Cancelling the confirmation leaves the list and the server untouched.
                        if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteDiscuss"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), mode) == MsgResult.Cancel)
                        {
                            return;
                        }

                        string err;
                        // The delete request takes a list of ids, but this command always sends
                        // exactly one.
                        DelTaskTalkReq req = new DelTaskTalkReq { talkList = new List<string>() };
                        req.talkList.Add(talk.talkId);

                        DelTaskTalkResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DelTaskTalkReq, DelTaskTalkResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // After a talk is deleted the list restarts at page 1, so earlier
                            // pages are not reloaded with shifted rows.
                            PageIndex = 1;
                            DiscussList.Clear();
                            QueryDissusDetails();
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccessful"), true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFailRetry"), true);
                        }
                    });
                }

                return _deleteTalkCommand;
            }
        }

        /// <summary>
        /// 讨论置顶
        /// </summary>
        public ICommand SetTalkTopCommand
        {
            get
            {
                if (_setTalkTopCommand == null)
                {
                    _setTalkTopCommand = new RelayCommand<TaskTalk>((TaskTalk talk) =>
                    {
                        // Null talks are skipped, as in the delete command.
                        if (talk == null)
                        {
                            return;
                        }

                        string err;
                        // Toggles the pin flag: "0" becomes "1" and any other value becomes "0".
                        // Talk-level requests here send talkType "4"; the reply requests below
                        // send "5".
                        TopPrepareLessonTalkReq req = new TopPrepareLessonTalkReq
                        {
                            talkId = talk.talkId,
                            prepareLessonId = _teachChildTask.ContentId,
                            taskId = _teachChildTask.TaskId,
                            isTop = talk.isTop == "0" ? "1" : "0",
                            talkType = "4"
                        };

                        TopPrepareLessonTalkResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TopPrepareLessonTalkReq, TopPrepareLessonTalkResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // Pinning can change the order of talks, so the list is cleared and
                            // page 1 is loaded again.
                            PageIndex = 1;
                            DiscussList.Clear();
                            QueryDissusDetails();
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true);
                        }
                    });
                }
                return _setTalkTopCommand;
            }
        }

        /// <summary>
        /// 修改回复
        /// </summary>
        public ICommand EditReply
        {
            get
            {
                if (_editReply == null)
                {
                    _editReply = new RelayCommand<FrameworkElement>((FrameworkElement obj) =>
                    {
                        // The bound element is expected to be an AiTextBox; its text is trimmed
                        // before the empty check, so whitespace-only input counts as empty.
                        string replyText = (obj as AiTextBox).Text.Trim();

                        if (string.IsNullOrEmpty(replyText))
                        {
                            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Default);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Win10);
                            }
                            return;

                        }

                        // The reply being edited comes from the text box's DataContext. Its talkId
                        // was copied from the parent talk during loading.
                        Reply tmpReply = obj.DataContext as Reply;

                        // Unchanged text ends the command without any request and without a
                        // message.
                        if (replyText.Equals(tmpReply.replyContent))
                        {
                            return;
                        }

                        string err;
                        // Reply text is sent as typed, with no SignReplace or SignToCharsEx
                        // conversion, unlike the comment edit and publish paths.
                        ModifyReplyPrepareLessonTaskTalkReq req = new ModifyReplyPrepareLessonTaskTalkReq
                        {
                            taskTalkId = _taskTaskResp.task.taskTalkId,
                            talkId = tmpReply.talkId,
                            replyId = tmpReply.replyId,
                            replyContent = replyText,
                            talkType = "5"
                        };

                        ModifyReplyPrepareLessonTaskTalkResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyReplyPrepareLessonTaskTalkReq, ModifyReplyPrepareLessonTaskTalkResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // Reply changes keep the current PageIndex and reload all loaded pages
                            // through refresh mode, so the user stays at the same scroll depth.
                            DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentSuccess"), true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"), true);
                        }
                    });
                }

                return _editReply;
            }
        }

        /// <summary>
        /// 删除回复
        /// </summary>
        public ICommand DeleteReplyCommand
        {
            get
            {
                if (_deleteReplyCommand == null)
                {
                    _deleteReplyCommand = new RelayCommand<Reply>((Reply reply) =>
                    {
                        // No null check on the reply here; the environment picks the prompt style
                        // as in DeleteTalkCommand.
                        ShowModes mode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter ? ShowModes.Default : ShowModes.Win10;
                        if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteReply"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), mode) == MsgResult.Cancel)
                        {
                            return;
                        }

                        string err;
                        // The reply is identified by three ids: its own replyId, the talkId copied
                        // from its parent during loading, and the task-level taskTalkId from the
                        // last response.
                        DelTalkReplyReq req = new DelTalkReplyReq
                        {
                            talkId = reply.talkId,
                            taskTalkId = _taskTaskResp.task.taskTalkId,
                            replyId = reply.replyId
                        };

                        DelTalkReplyResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DelTalkReplyReq, DelTalkReplyResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // Clearing here and again inside QueryDissusDetails(true) leaves the
                            // list empty until the reload appends its results.
                            DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccessful"), true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFailRetry"), true);
                        }

                    });
                }

                return _deleteReplyCommand;
            }
        }

        /// <summary>
        /// 发表回复
        /// </summary>
        public ICommand AddTaskReply
        {
            get
            {
                if (_addTaskReply == null)
                {
                    _addTaskReply = new RelayCommand<FrameworkElement>((FrameworkElement obj) =>
                    {
                        // A plain TextBox is used here, while the edit commands use AiTextBox; the
                        // cast must match the bound control.
                        string replyText = (obj as TextBox).Text.Trim();
                        if (string.IsNullOrEmpty(replyText))
                        {
                            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Default);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Win10);
                            }
                            return;

                        }

                        // The parent talk is read from the element's Tag, not its DataContext, so
                        // the view must put the TaskTalk there.
                        TaskTalk tmpTalk = obj.Tag as TaskTalk;

                        string err;
                        // A new reply carries the parent talkId and the task-level taskTalkId; the
                        // server assigns the reply id.
                        AddTalkReplyReq req = new AddTalkReplyReq
                        {
                            talkId = tmpTalk.talkId,
                            taskTalkId = _taskTaskResp.task.taskTalkId,
                            replyContent = replyText,
                            talkType = "5"
                        };

                        AddTalkReplyResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddTalkReplyReq, AddTalkReplyResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // Same reload as the other reply commands: the current depth is kept
                            // through refresh mode.
                            DiscussList.Clear();
                            QueryDissusDetails(true);
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddCommentSuccess"), true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AddCommentFail"), true);
                        }
                    });
                }

                return _addTaskReply;
            }
        }

        /// <summary>
        /// 修改评论
        /// </summary>
        public ICommand EditComment
        {
            get
            {
                if (_editComment == null)
                {
                    _editComment = new RelayCommand<FrameworkElement>((FrameworkElement obj) =>
                    {
                        // Trimmed text from the AiTextBox; empty or whitespace-only input shows
                        // the same error prompt as the reply commands.
                        string commentText = (obj as AiTextBox).Text.Trim();
                        if (string.IsNullOrEmpty(commentText))
                        {
                            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Default);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Win10);
                            }
                            return;
                        }

                        // The talk comes from the element's DataContext. It is compared with
                        // talkContent as loaded, which was already passed through CharsToSignEx
                        // for talks that have a reply list.
                        TaskTalk tmptalk = obj.DataContext as TaskTalk;
                        if (commentText.Equals(tmptalk.talkContent))
                        {
                            return;
                        }

                        // The edited comment passes through SignReplace before sending, while a
                        // new comment uses SignToCharsEx.
                        ModifyPrepareLessonTaskTalkReq req = new ModifyPrepareLessonTaskTalkReq
                        {
                            taskTalkId = _taskTaskResp.task.taskTalkId,
                            talkId = tmptalk.talkId,
                            content = commentText.SignReplace()
                        };

                        string err;
                        ModifyPrepareLessonTaskTalkResp resp;
                        if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyPrepareLessonTaskTalkReq, ModifyPrepareLessonTaskTalkResp>().GetJsonData(req, out resp, out err, true))
                        {
                            // A changed comment resets to page 1, matching the delete and pin
                            // commands rather than the reply commands.
                            PageIndex = 1;
                            DiscussList.Clear();
                            QueryDissusDetails();
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifySuccess"), true);
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyFailRetry"), true);
                        }
                    });
                }

                return _editComment;
            }
        }

        /// <summary>
        /// 发表评论
        /// </summary>
        public ICommand AddTaskCommand
        {
            get
            {
                if (_addTaskCommand == null)
                {
                    _addTaskCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // A null and a blank publish text get the same error prompt; null is
                            // checked first so Trim is never called on it.
                            if (CurrentPublishCotent == null)
                            {
                                if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Default);
                                }
                                else
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Win10);
                                }
                                return;

                            }

                            if (string.IsNullOrEmpty(CurrentPublishCotent.Trim()))
                            {
                                if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Default);
                                }
                                else
                                {
                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Win10);
                                }
                                return;
                            }

                            string err;
                            // New comments use the task-level taskTalkId from the last loaded
                            // response plus _classId, and their content is converted with
                            // SignToCharsEx.
                            AddTaskTalkReq req = new AddTaskTalkReq
                            {
                                taskTalkId = _taskTaskResp.task.taskTalkId,
                                content = CurrentPublishCotent.SignToCharsEx(),
                                classId = _classId,
                                talkType = "4"
                            };
                            AddTaskTalkResp resp;
                            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddTaskTalkReq, AddTaskTalkResp>().GetJsonData(req, out resp, out err, true))
                            {
                                // The input box is cleared only after the server accepts the
                                // comment, so the text survives a failed send.
                                CurrentPublishCotent = "";
                                PageIndex = 1;
                                DiscussList.Clear();
                                QueryDissusDetails();
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendSuccess"), true);
                            }
                            else
                            {
                                // Failures reported by the service and exceptions thrown inside
                                // the try both write an error log and show the same send-failed
                                // popup.
                                Log.Write(Log.LogType.Error, err, "成果讨论发表评价出错", "AddTaskCommand()");
                                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendFail"), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Log.LogType.Error, ex.ToString(), "成果讨论发表评价出错", "AddTaskCommand()");
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendFail"), true);
                        }
                    });
                }
                return _addTaskCommand;
            }
        }

        /// <summary>
        /// 当前被选中的学生ID列表
        /// </summary>
        public List<string> StuSelectedIdList
        {
            get
            {
                // The getter never returns null: a null set through the setter is replaced by a
                // new empty list on the next read.
                if (_stuSelectedIdList == null)
                {
                    _stuSelectedIdList = new List<string>();
                }
                return _stuSelectedIdList;
            }
            set
            {
                // The list is stored by reference, so later changes the caller makes to it also
                // change the filter.
                _stuSelectedIdList = value;
            }
        }

        /// <summary>
        /// 讨论列表集合
        /// </summary>
        private ObservableCollection<TaskTalk> _discussList;
        public ObservableCollection<TaskTalk> DiscussList
        {
            // Created lazily; the setter raises DiscussList so the view rebinds, while Clear and
            // AddRange act on the existing instance.
            get { return _discussList ?? (_discussList = new ObservableCollection<TaskTalk>()); }

            set
            {
                _discussList = value;
                RaisePropertyChanged("DiscussList");
            }
        }
        #endregion

        #region  公共方法

        #region 构造方法

        /// <summary>
        /// IsTeacherMode is true only in the teaching centre. The first page loads at once in
        /// the constructor on the calling thread, before any student filter is set.
        /// </summary>
        public MicroCourseDiscussViewModel(TeachChildTaskInfo TaskInfo, string classId)
        {
            // Mode is fixed once from the environment at construction.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
            _teachChildTask = TaskInfo;
            _classId = classId;

            // The constructor clears the list and then loads page 1 synchronously; the first count
            // poll compares against the TotalNum set by this load.
            DiscussList.Clear();
            QueryDissusDetails();
        }

        public void InitTimer()
        {
            // A second call does nothing once the timer exists, so AutoRefresh is never attached
            // twice.
            if (RefreshTimer == null)
            {
                // Interval of 3000 ms. The timer is created stopped and InitTimer does not start
                // it, so the first Start has to come from the caller.
                RefreshTimer = new System.Timers.Timer(3000);
                RefreshTimer.Elapsed += new ElapsedEventHandler(AutoRefresh);
            }
        }

        private void AutoRefresh(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A tick that arrives while a load is running is skipped without stopping the timer,
            // so the next tick 3 seconds later tries again.
            if (_isRefreshing)
                return;
            try
            {
                // The flag is set before the timer stops, so a list load starting at the same
                // moment sees it.
                _isRefreshing = true;
                //暂停计时器
                RefreshTimer.Stop();

                // The count query runs through DispatcherUtils.Invoke, so it changes TotalNum and
                // the button properties from inside that call rather than from the timer thread
                // directly.
                DispatcherUtils.Invoke(() =>
                {
                    QueryDissusCount();
                });

            }
            catch (Exception ex)
            {
                string serr = string.Format("刷新微课程讨论异常，失败信息: :{0}", ex.Message);
                Log.Write(Log.LogType.Error, serr, "刷新微课程讨论异常", string.Format("M.AutoRefresh"));
            }
            finally
            {
                // The flag is cleared on every path. AsyncQueryDissusDetails also sets this flag
                // and clears it when its query finishes or fails.
                _isRefreshing = false;
                //启动计时器
                if (RefreshTimer != null)
                {
                    RefreshTimer.Start();
                }
            }
        }
        #endregion

        /// <summary>
        /// 加载数据
        /// </summary>
        internal void LoadData(List<string> selectedStudentsId)
        {
            // Replaces the filter and then fetches the current PageIndex without clearing
            // DiscussList, so the results are appended to what is already shown.
            StuSelectedIdList = selectedStudentsId;

            QueryDissusDetails();
        }

        /// <summary>
        /// 获取被选中的学生ID
        /// </summary>
        /// <returns></returns>
        internal List<string> GetSelectedStudents()
        {
            // Returns a new list holding the same ids, so callers can change it without changing
            // the active filter.
            List<string> tmpList = new List<string>();
            if (StuSelectedIdList != null)
            {
                foreach (string studentId in StuSelectedIdList)
                {
                    tmpList.Add(studentId);
                }
            }
            return tmpList;
        }

        ///<summary>
        ///获取(教师)讨论总数
        ///</summary>
        public void QueryDissusCount()
        {
            // The count poll sends the same query as a normal page load (same page size and index)
            // and uses only totalnum from the answer.
            PrepareLessonTalkListReq req = new PrepareLessonTalkListReq
            {
                classId = _classId,
                prepareLessonId = _teachChildTask.ContentId,
                taskId = "",
                publishId = TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId),
                type = "3",
                talkType = "4",
                pagination = new Pagination
                {
                    numPerPage = PageSize.ToString(CultureInfo.InvariantCulture),
                    pageNo = PageIndex.ToString(CultureInfo.InvariantCulture)
                }
            };

            // Same filter rule as the list query: an empty selection sends null to ask for all
            // students.
            if (StuSelectedIdList != null && StuSelectedIdList.Count > 0)
            {
                req.studentIdList = StuSelectedIdList;
            }
            else
            {
                req.studentIdList = null;
            }

            string err = "";
            PrepareLessonTalkListResp resp;
            // A failed poll changes nothing; the next tick tries again.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PrepareLessonTalkListReq, PrepareLessonTalkListResp>().GetJsonData(req, out resp, out err, true))
            {
                int tot = 0;
                // A totalnum that does not parse becomes 0, which falls into the "no change"
                // branch below.
                int.TryParse(resp.task.totalnum, out tot);

                // An equal total means nothing new, and the button state is left as it is.
                if (TotalNum == tot)//总数没有刷新
                {
                    return;
                }
                else
                {
                    //首次总数为0，这次才刷新评论
                    if (tot != 0)
                    {
                        // Adds the change since the last poll to the pending count. Example:
                        // TotalNum 12, pending 0, server 15 gives 3 and the text "3条新内容，点击刷新". The
                        // next poll with 17 gives |3 + 17 - 15| = 5. If the total instead drops
                        // from 15 to 14 with nothing pending, the result is |0 + 14 - 15| = 1.
                        newCommentNum = Math.Abs(newCommentNum + tot - TotalNum);
                        ReflushBtnText = newCommentNum + "条新内容，点击刷新";
                        CommentReflushBtnVisibility = Visibility.Visible;
                        // TotalNum moves to the new total so the next poll only counts later
                        // changes. A total of 0 leaves TotalNum, the count and the button
                        // unchanged.
                        TotalNum = tot;
                    }

                }
            }
        }
        /// <summary>
        /// 讨论查询
        /// </summary>
        /// <param name="isScreen">是否为刷新，默认为false</param>
        public void QueryDissusDetails(bool isScreen = false)
        {
            // The list request shares classId, content id, publish id, type and talkType with the
            // count poll; only the pagination differs, depending on isScreen.
            PrepareLessonTalkListReq req = new PrepareLessonTalkListReq
            {
                classId = _classId,
                prepareLessonId = _teachChildTask.ContentId,
                taskId = "",
                publishId = TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId),
                talkType = "4",
                type = "3"
            };

            // Refresh mode asks for every loaded row as one page. Example: PageSize 10 and
            // PageIndex 3 give numPerPage "30" with pageNo "1", which replaces three pages with
            // one request.
            if (isScreen)
            {
                req.pagination = new Pagination
                {
                    numPerPage = (PageSize * PageIndex).ToString(CultureInfo.InvariantCulture),
                    pageNo = "1"
                };

                // In refresh mode the list is cleared before the request is sent, so it stays
                // empty if the request fails.
                DispatcherUtils.Invoke(() => { DiscussList.Clear(); });
            }
            else
            {
                // Normal mode fetches just page PageIndex, and the rows are appended to the
                // existing list. Paging forward means raising PageIndex and calling this again.
                req.pagination = new Pagination
                {
                    numPerPage = PageSize.ToString(CultureInfo.InvariantCulture),
                    pageNo = PageIndex.ToString(CultureInfo.InvariantCulture)
                };
            }

            // The student filter is applied the same way as in QueryDissusCount.
            if (StuSelectedIdList != null && StuSelectedIdList.Count > 0)
            {
                req.studentIdList = StuSelectedIdList;
            }
            else
            {
                req.studentIdList = null;
            }

            string err = "";
            PrepareLessonTalkListResp resp;
            

            // When the service reports failure, the method returns without touching _taskTaskResp,
            // TotalNum or the list.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PrepareLessonTalkListReq,PrepareLessonTalkListResp>().GetJsonData(req,out resp,out err,true))
            {
                return;
            }

            // All result processing and list changes run inside DispatcherUtils.Invoke, the same
            // helper AutoRefresh uses.
            DispatcherUtils.Invoke(() =>
            {
                // Rows are adjusted only when the response carries at least one talk.
                if (resp != null && resp.task != null && resp.task.taskTalkList != null && resp.task.taskTalkList.Count > 0)
                {
                    foreach (TaskTalk tmpTalk in resp.task.taskTalkList)
                    {
                        // Talks written by the logged-in account show the localized "me" name in
                        // place of the author name.
                        if (tmpTalk.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                        {
                            tmpTalk.createUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                        }
                        // talkContent is decoded with CharsToSignEx only for talks whose replyList
                        // is non-null; talks with a null replyList keep the content as received.
                        if (tmpTalk.replyList != null)
                        {
                            tmpTalk.talkContent = tmpTalk.talkContent.CharsToSignEx();
                            //是否本人
                            foreach (Reply tmpReply in tmpTalk.replyList)
                            {
                                if (tmpReply.replyCreateUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                                {
                                    tmpReply.replyCreateUserName = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                                }
                                // Each reply receives its parent's talkId here, because EditReply
                                // and DeleteReplyCommand read talkId from the reply itself.
                                tmpReply.talkId = tmpTalk.talkId;
                                tmpReply.replyContent = tmpReply.replyContent.CharsToSignEx();
                            }
                        }
                    }
                }
                // Saved even when it holds no talks; the later commands read task.taskTalkId from
                // this response.
                _taskTaskResp = resp;

                //先计算总数
                int tot = 0;
                // A totalnum that does not parse sets TotalNum to 0, which lets the next count
                // poll with a nonzero total raise the refresh prompt.
                int.TryParse(resp.task.totalnum, out tot);
                TotalNum = tot;

                //如果切换到第一页,应该刷新，而不是计算总数
                if (PageIndex == 1 && TotalNum > PageSize)
                {
                    // On page 1 with more rows than one page (for example total 25 with PageSize
                    // 10), TotalNum is set one higher and then back. That raises two more TotalNum
                    // notifications, and the value ends at the server total. The returned talks
                    // are appended after this step.
                    TotalNum = TotalNum + 1; //这是为了强制修改UI
                    TotalNum = TotalNum - 1;
                }

                //添加上本次查询的讨论
                DiscussList.AddRange(resp.task.taskTalkList);
            });
        }
        /// <summary>
        /// 异步讨论查询
        /// </summary>
        /// <param name="isScreen">是否为刷新，默认为false</param>
        /// <param name="studentList">只看某个学生列表，为null时查看全部</param>
        public void AsyncQueryDissusDetails(bool isScreen = false, List<string> studentList = null)
        {
            
            // A null studentList keeps the current filter instead of clearing it. Passing an empty
            // list clears it, because an empty filter sends no studentIdList.
            if (studentList != null)
            {
                StuSelectedIdList = studentList;
            }
            // The query runs through AsyncInvokeUtils.Invoke. The second delegate handles a
            // failure and only clears the flag.
            AsyncInvokeUtils.Invoke(() =>
            {
                // While this flag is set, AutoRefresh skips its count poll, so a tick cannot
                // change TotalNum in the middle of a list load.
                _isRefreshing = true;
                QueryDissusDetails(isScreen);
                _isRefreshing = false;
            }, ex =>
            {
                // Clearing the flag on failure keeps a failed query from blocking timer polls.
                _isRefreshing = false;
            });
        }
        #endregion
    }
}
