/*
 * Backs a detail view of one student's prepare-lesson submission in a class. From it the teacher
 * can page between students, view attachments, recommend, rate and comment on the submission, and
 * pick submissions for comparison. The constructor picks the starting student from the list it is
 * given. LoadData and AutoRefresh fetch that student's result through a JSON request service, and
 * TaskResultDataHelper prepares it and stores it on both CurrStuResult and the matching group
 * student in the task on the dispatcher. The _isRefreshing flag is shared by both loaders and the
 * Prev/Next can-execute checks, so a second load started while one runs returns at once. Setting
 * SelectedAttachment rebuilds AttachmentView, and students marked IsChoice are gathered per group
 * in RatioGroupInfos, handed to the comparison view and pruned when it reports back through the
 * messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonResult;
using RalmeNix.JsonModel.PrepareLesson.ReplyPrepareLessonResult;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface;
using AddinService.Model.Paper;
using static AddinService.Interface.CoreService;
using AddinService.Enum.Resource;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using AddinService.Interface.Resource;
using RalmeNix.JsonModel.TaskRecord;
using AddinService.Model.SystemConfig;
using AddinService.Interface.TeachCenter;

namespace RalmeNix.TaskRecord.ViewModel.PrepareLesson {
    public class PrepareLessonResultDetailViewModel : ViewModelBase {
        /// <summary>
        /// Shared busy flag. AutoRefresh and LoadData set it before a fetch, and the Prev/Next
        /// can-execute checks read it, so paging is disabled while a result is loading.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// When true, AutoRefresh returns at once without stopping or restarting the timer.
        /// </summary>
        private bool _isPause;

        #region base member

        /// <summary>
        /// Source of the task id, content id, title and per-class publish ids used by the requests
        /// below.
        /// </summary>
        private readonly AddinService.Model.TeachTask.TeachChildTaskInfo _teachChildTaskInfo;
        /// <summary>
        /// Grouped task data: fetched results are mirrored into its group students, comparison
        /// groups are looked up in it, and it is handed to the comparison view with PutId set.
        /// </summary>
        private readonly ResultTask _task;
        private List<TaskResultStuInfo> _allStudentList; //不能依赖 _task 的学生列表。因为老师有可能在作业进行过程中增删学生
        /// <summary>
        /// Selects the entry in TeachTaskPublishClasses whenever a publish id is needed, and scopes
        /// the student selector.
        /// </summary>
        public string ClassId;
        /// <summary>
        /// AutoRefresh stops this timer while a fetch runs and restarts it afterwards, so ticks do
        /// not pile up behind a slow request; it is null-checked only on restart.
        /// </summary>
        public Timer RefreshTimer;

        #endregion

        #region Property

        private TaskResultStuInfo _currStuResult;
        public TaskResultStuInfo CurrStuResult {
            get { return _currStuResult; }
            set {
                _currStuResult = value;
                RaisePropertyChanged("CurrStuResult");
            }
        }

        private int _attachmentIndex;
        public int AttachmentIndex {
            get { return _attachmentIndex; }
            set {
                _attachmentIndex = value;
                RaisePropertyChanged("AttachmentIndex");
            }
        }

        private int _attachmentCount;
        public int AttachmentCount {
            get { return _attachmentCount; }
            set {
                _attachmentCount = value;
                RaisePropertyChanged("AttachmentCount");
            }
        }

        private string _sceneType;
        public string SceneType {
            get {
                // Reads the evaluate service's mode first and falls back to the evaluate-mode
                // setting in the system config when that is null; because the getter recomputes on
                // every read, a value stored through the setter is replaced on the next read.
                _sceneType = BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode ??
                             ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.P_PrepareLesson].FunctionSettings[FunctionKey.PrepareLessonEvaluateMode].KeyValue;

                return _sceneType;
            }
            set {
                _sceneType = value;
                RaisePropertyChanged("SceneType");
            }
        }

        private string _rationNum;
        public string RationNum {
            get { return _rationNum; }
            set {
                _rationNum = value;
                RaisePropertyChanged("RationNum");
            }
        }

        public Visibility AnswerRatioVisibility {
            get { return _answerRatioVisibility; }
            set {
                _answerRatioVisibility = value;
                RaisePropertyChanged("AnswerRatioVisibility");
            }
        }

        public bool _isOperatorVisiable;
        public bool IsOperatorVisiable {
            get { return _isOperatorVisiable; }
            set {
                _isOperatorVisiable = value;
                RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        private ResultPicList _selectedAttachment;

        public ResultPicList SelectedAttachment {
            get { return _selectedAttachment; }
            set {
                _selectedAttachment = value;
                // The view is rebuilt before the change is announced, so bindings that react to
                // SelectedAttachment already see the matching AttachmentView; assigning the same
                // attachment again still rebuilds the view.
                OnAttachmentSelectedChanged(value);
                RaisePropertyChanged("SelectedAttachment");
            }
        }

        private object _attachmentView;
        public object AttachmentView {
            get { return _attachmentView; }
            set {
                _attachmentView = value;
                RaisePropertyChanged("AttachmentView");
            }
        }
        #endregion

        #region Command

        private ICommand _nextStudentCommand;
        /// <summary>
        /// Prev and Next share one rule: disabled while _isRefreshing is set and at the ends of
        /// _allStudentList.
        /// </summary>
        public ICommand NextStudentCommand {
            get {
                return _nextStudentCommand ?? (_nextStudentCommand = new RelayCommand(NextStudentCommandExec, NextStudentCommandCanExec));
            }
        }

        private ICommand _prevStudentCommand;
        public ICommand PrevStudentCommand {
            get {
                return _prevStudentCommand ?? (_prevStudentCommand = new RelayCommand(PrevStudentCommandExec, PrevStudentCommandCanExec));
            }
        }

        private ICommand _selectStudentCommand;
        public ICommand SelectStudentCommand {
            get {
                return _selectStudentCommand ?? (_selectStudentCommand = new RelayCommand(SelectStudentCommandExec, SelectStudentCommandCanExec));
            }
        }

        private ICommand _addAnswerRationCommand;
        /// <summary>
        /// No can-execute predicate, so adding to or removing from the comparison stays enabled in
        /// every teach model.
        /// </summary>
        public ICommand AddAnswerRationCommand {
            get {
                return _addAnswerRationCommand ?? (_addAnswerRationCommand = new RelayCommand(
                                                      AddAnswerRationCommandExec
                                                      ));
            }
        }

        /// <summary>
        /// Recommend, reply, delete comment and edit comment disable themselves when the teach
        /// model is DEMO.
        /// </summary>
        private ICommand _recommendCommand;
        public ICommand RecommendCommand {
            get {
                return _recommendCommand ?? (_recommendCommand = new RelayCommand(RecommendCommandExec,
                                                       () => ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO));
            }
        }
        private ICommand _openRatioLibrary;
        public ICommand OpenRatioLibraryCommand {
            get { return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(OpenRatioLibrary_Execute)); }
        }

        private ICommand _resultReplyCommand;
        public ICommand ResultReplyCommand {
            get {
                return _resultReplyCommand ?? (_resultReplyCommand = new RelayCommand(
                    ResultReplyCommandExecute, () => ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO
                ));
            }
        }

        private ICommand _deleteComment;
        public ICommand DeleteComment {
            get {
                return _deleteComment ?? (_deleteComment = new RelayCommand<string>(DeleteCommentExec,
                    (obj) => ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO));
            }
        }

        private ICommand _editComment;
        public ICommand EditComment {
            get {
                return _editComment ?? (_editComment = new RelayCommand<FrameworkElement>(EditCommentExec,
                    (obj) => ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO));
            }
        }

        private ICommand _editCommand;
        public ICommand EditCommand {
            get { return _editCommand ?? (_editCommand = new RelayCommand(() => { }, () => ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO)); }
        }
        #endregion

        /// <summary>
        /// Groups of students chosen for comparison, one entry per groupId; this same collection
        /// instance is handed to the comparison view as GroupList, and UpdateSelectedStudents
        /// prunes it when that view reports back.
        /// </summary>
        public ObservableCollection<RatioGroupInfo> RatioGroupInfos = new ObservableCollection<RatioGroupInfo>();
        private Visibility _answerRatioVisibility = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                                                    && ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.DEMO
                                                        ? Visibility.Visible
                                                        : Visibility.Collapsed;

        /// <summary>
        /// allStudentList is kept by reference, and each student's existing result text is passed
        /// through CharsToSignEx once here, before any fetch.
        /// </summary>
        public PrepareLessonResultDetailViewModel(ResultTask task, TeachChildTaskInfo teachChildTaskInfo,
                                                  List<TaskResultStuInfo> allStudentList, string studentId,
                                                  string classId) {
            _task = task;
            _teachChildTaskInfo = teachChildTaskInfo;
            _allStudentList = allStudentList;
            foreach (TaskResultStuInfo stuInfo in _allStudentList) {
                if (stuInfo.taskResult != null && !string.IsNullOrEmpty(stuInfo.taskResult.resultContent)) {
                    stuInfo.taskResult.resultContent = stuInfo.taskResult.resultContent.CharsToSignEx();
                }
            }
            ClassId = classId;
            // Throws if studentId is not in the list, so callers must pass an id from
            // allStudentList; setting CurrStuResult fetches nothing, so LoadData must be called to
            // get the result.
            CurrStuResult = _allStudentList.First(o => o.studentId.Equals(studentId));
        }

        #region Load Data

        /// <summary>
        /// The signature fits an event handler and both parameters default, so it can run from a
        /// timer tick or be called directly.
        /// </summary>
        void AutoRefresh(object sender = null, EventArgs e = null) {
            // Skips the tick while another load holds _isRefreshing, while paused, or before a
            // student is selected.
            if (_isRefreshing || _isPause ||  CurrStuResult == null) {
                return;
            }
            _isRefreshing = true; //加锁
            RefreshTimer.Stop();
            // Snapshot of the student being refreshed, since the teacher may page to another
            // student while the request is in flight.
            TaskResultStuInfo refreshStu = CurrStuResult;

            try {
                Log.WritePerformance("AutoRefresh.GetTaskResultInfo begin");
                TaskResultInfo taskResultInfo = GetTaskResultInfo(CurrStuResult.studentId); //获取某个学生的预习作答成果(包含了说明和评论)
                Log.WritePerformance("AutoRefresh.GetTaskResultInfo end");

                // The result is applied only if the selection is unchanged, so a late response for
                // student A cannot overwrite the view after the teacher moved to student B.
                if (refreshStu == CurrStuResult) {
                    TaskResultDataHelper(taskResultInfo);
                }
            }
            catch (Exception ex) {
                Log.Write(Log.LogType.Error, string.Format(@"刷新某个学生预习作答成果异常，失败信息: :{0}", ex.Message), "刷新某个学生预习作答成果异常", "M.AutoRefresh");
            }
            finally { //无论有无抛异常 都会执行finally  参考: http://msdn.microsoft.com/zh-cn/library/6y92sb79.aspx
                RaisePropertyChanged("NextStudentCommand"); //刷新命令的CanExec
                _isRefreshing = false; //解锁
                // The flag is cleared before this call because LoadData returns at once while
                // _isRefreshing is set; if the student changed during the fetch, the new student's
                // data is loaded here instead of waiting for the next tick.
                if (CurrStuResult != null && CurrStuResult != refreshStu) {
                    LoadData(CurrStuResult.studentId);
                }
                if (RefreshTimer != null) {
                    RefreshTimer.Start();
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous fetch for studentId. If a load is already running the request is
        /// dropped, and only AutoRefresh checks afterwards whether CurrStuResult changed meanwhile.
        /// </summary>
        public void LoadData(string studentId) {
            if (_isRefreshing) {
                return;
            }
            _isRefreshing = true; //加锁

            // The first delegate does the fetch and TaskResultDataHelper work; _isRefreshing is
            // released only by the second delegate, which also requeries command state so
            // Prev/Next enable again.
            AsyncInvokeUtils.Invoke(
                () => {
                    Log.WritePerformance("ManualRefresh.GetTaskResultInfo begin");
                    TaskResultInfo taskResultInfo = GetTaskResultInfo(studentId); //获取某个学生的预习作答成果(包含了说明和评论)
                    Log.WritePerformance("ManualRefresh.GetTaskResultInfo end");

                    TaskResultDataHelper(taskResultInfo);
                }, ex => {
                    _isRefreshing = false; //解锁
                    CommandManager.InvalidateRequerySuggested(); //刷新命令按钮状态
                });
        }

        /// <summary>
        /// Requests the result list for a single student id and returns its first entry. It returns
        /// null when the id is empty, the call fails or no results come back; the publish id comes
        /// from the class matching ClassId, and First throws if there is none.
        /// </summary>
        private TaskResultInfo GetTaskResultInfo(string studentId) {
            TaskResultInfo taskResultInfo = null;
            string publishId = _teachChildTaskInfo.TeachTaskPublishClasses.First(o => o.ClassId == ClassId).PublishId;

            if (!string.IsNullOrEmpty(studentId)) {
                List<string> stuIds = new List<string>() { studentId };
                QueryPrepareLessonResultListReq req = new QueryPrepareLessonResultListReq {
                    publishId = publishId,
                    studentIdList = stuIds
                };
                string respToJsonString;
                QueryPrepareLessonResultListResp resp;
                var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryPrepareLessonResultListReq, QueryPrepareLessonResultListResp>().GetJsonData(req, out resp, out respToJsonString);

                if (success && resp != null) {
                    if (resp.taskResultList != null && resp.taskResultList.Count > 0) {
                        taskResultInfo = resp.taskResultList[0];
                    }
                }
            }

            return taskResultInfo;
        }

        /// <summary>
        /// Prepares a fetched result for display and swaps it into the view state; with null input
        /// only AttachmentCount is reset and the previous result stays in place.
        /// </summary>
        void TaskResultDataHelper(TaskResultInfo taskResultInfo) {
            AttachmentCount = 0;
            if (taskResultInfo != null) {
                taskResultInfo.resultContent = taskResultInfo.resultContent.CharsToSign();
                // The recommendation badge is shown only when isTop is exactly "1".
                taskResultInfo.TopPictureVisibility = "1".Equals(taskResultInfo.isTop) ? Visibility.Visible : Visibility.Collapsed;
                if (taskResultInfo.replyList != null) {
                    string meString = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                    // Replies written by the logged-in account get the localized "me" label and an
                    // edit button; all others show the creator name with editing hidden.
                    string currUserCode = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                    foreach (ReplyInfo replyInfo in taskResultInfo.replyList) {
                        if (currUserCode.Equals(replyInfo.creatorId)) {
                            replyInfo.CreatorDisplayName = meString;
                            replyInfo.EditButtonVisibility = Visibility.Visible;
                        } else {
                            replyInfo.CreatorDisplayName = replyInfo.creatorName;
                            replyInfo.EditButtonVisibility = Visibility.Collapsed;
                        }
                        replyInfo.content = replyInfo.content.CharsToSignEx();
                    }
                }

                // Marshalled to the UI thread because this runs from AutoRefresh and from
                // LoadData's asynchronous delegate, and these assignments raise bound changes.
                DispatcherUtils.Invoke(new Action(() => {
                    CurrStuResult.taskResult = taskResultInfo;
                    // _allStudentList and the task's groups hold separate student objects, so the
                    // same result is stored on the group copy too; the comparison code looks
                    // students up through _task's groups.
                    TaskResultStuInfo groupStu = _task.taskGroupList.SelectMany(o => o.studentList).FirstOrDefault(s => s.studentId.Equals(CurrStuResult.studentId));
                    if (groupStu != null) { groupStu.taskResult = taskResultInfo; }
                    // After the assignment above CurrStuResult.taskResult is taskResultInfo, so
                    // these checks test the new result's attachment list for being present and
                    // non-empty.
                    if (CurrStuResult != null && CurrStuResult.taskResult != null && CurrStuResult.taskResult.resultPicList != null && taskResultInfo.resultPicList.Count > 0) {
                        // Replacing the list on taskResultInfo also replaces it on
                        // CurrStuResult.taskResult, since both refer to the same object. Example:
                        // 6 files with 1 zip leave 5, AttachmentCount becomes 5, and since 5 is
                        // above MaxAttachmentsShow of 4 the select button is shown.
                        taskResultInfo.resultPicList =
                            new ObservableCollection<ResultPicList>(
                                taskResultInfo.resultPicList.Where(o => !o.fileType.ToLower().Equals("zip"))); //暂时过滤掉zip压缩文件
                        // Set before AttachmentCount so OnAttachmentSelectedChanged already finds
                        // the filtered list; when every file was a zip this yields null and the
                        // view is cleared.
                        SelectedAttachment = taskResultInfo.resultPicList.FirstOrDefault();
                        AttachmentCount = CurrStuResult.taskResult.resultPicList.Count();
                        AttchmentSelectBtnVisible = taskResultInfo.resultPicList.Count > MaxAttachmentsShow ? Visibility.Visible : Visibility.Collapsed;
                    } else {
                        // With no attachments the selection is cleared, which also shuts down any
                        // running player panel.
                        SelectedAttachment = null;
                        AttachmentCount = 0;
                        AttchmentSelectBtnVisible = Visibility.Collapsed;
                    }
                }));
            }
        }

        #endregion Load Data

        #region Attachment Method

        /// <summary>
        /// Size of the attachment strip; more attachments than this show the selector button.
        /// </summary>
        private const int MaxAttachmentsShow = 4;
        private Visibility _attchmentSelectBtnVisible;
        public Visibility AttchmentSelectBtnVisible {
            get { return _attchmentSelectBtnVisible; }
            set {
                _attchmentSelectBtnVisible = value;
                RaisePropertyChanged("AttchmentSelectBtnVisible");
            }
        }

        /// <summary>
        /// Tears down the previous view, then builds one for the new attachment: an icon for
        /// document-like types, an inline player for mm types, and a big-window player panel
        /// otherwise.
        /// </summary>
        private void OnAttachmentSelectedChanged(ResultPicList attachment) {
            if (AttachmentView is AiIcon) {
                (AttachmentView as AiIcon).MouseDoubleClick -= IconOnMouseDoubleClick;
            }

            // Shuts down the previous player panel before it is replaced, so it does not keep
            // playing off screen.
            if (AttachmentView is IResourcePanelView) {
                ((IPrepareResourcePanelView)(AttachmentView as IResourcePanelView)).Shutdown();
            }

            if (attachment == null) {
                AttachmentView = null;
                AttachmentIndex = 0;

                return;
            }

            // One-based position in the zip-filtered list, e.g. the second file gives IndexOf 1
            // and index 2; an attachment not in that list gives 0.
            AttachmentIndex =
                CurrStuResult.taskResult.resultPicList.Where(o => !o.fileType.ToLower().Equals("zip")).ToList().IndexOf(
                    attachment) + 1;

            DispatcherUtils.Invoke(new Action(() => {
                IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                FormatType formatType = resourceTypeService.GetFormatTypeByExt(attachment.fileType);
                // The branches are tested in order, so a type matched here never reaches the mm
                // test below. These types are shown as a fixed 146 by 106 icon that opens the full
                // viewer when clicked.
                if (FileUtils.IsPaper(attachment.fileType) || FileUtils.IsOfficeFile(attachment.fileType) || FileUtils.IsText(attachment.fileType) || FileUtils.IsZhtml(attachment.fileType) || FileUtils.IsOnline(attachment.fileType)) {
                    HotType hotType = resourceTypeService.GetHotTypeBySubContentType(attachment.subContentType);
                    IconTypes iconType = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);
                    AiIcon icon = new AiIcon {
                        ThumbHeight = 106,
                        IconHeight = 106,
                        ThumbWidth = 146,
                        IconWidth = 146,
                        IconType = iconType,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        DataContext = attachment
                    };

                    AttachmentView = icon;
                    // The open handler is bound to a left-button press, so a single click opens
                    // the viewer.
                    icon.MouseLeftButtonDown += IconOnMouseDoubleClick;
                } else if (attachment.fileType.Equals("zip_mm") || attachment.fileType.Contains("mm")) {
                    AttachmentView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.Normal, CurrStuResult.studentId).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Second);
                } else {
                    IResourcePanelView attachmentView;
                    // Chart loaders receive the whole CurrStuResult as their extra argument, while
                    // other loaders get only the student id; the chart view is then stretched
                    // across the width and docked to the bottom.
                    if (formatType == FormatType.Chart) {
                        attachmentView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.BigWindow, CurrStuResult).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Second);
                        (attachmentView as FrameworkElement).VerticalAlignment = VerticalAlignment.Bottom;
                        (attachmentView as FrameworkElement).Width = double.NaN;
                        (attachmentView as FrameworkElement).HorizontalAlignment = HorizontalAlignment.Stretch;
                    } else {
                        attachmentView = PlayerFactory.GetResourceLoader(attachment, ResourceEnvironment.TeachCenter, ResourceShowType.BigWindow, CurrStuResult.studentId).ShowAsUserControl(OwnWindowService.GetOwnWindow(), ResourceJoint.None, ResourceLevel.Second);
                    }
                    // Document views are pulled up by 48 units through a negative top margin.
                    if (formatType == FormatType.Document) {
                        (attachmentView as FrameworkElement).Margin = new Thickness(0, -48, 0, 0);
                    }
                    AttachmentView = attachmentView;
                }
            }));
        }

        /// <summary>
        /// Opens the clicked attachment in a full viewer. By default the extra argument is just the
        /// student id with the Mask joint; papers switch to the Work joint and pass a
        /// StudentResultParam with the whole class list, so the viewer gets every student in the
        /// class.
        /// </summary>
        private void IconOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            ResultPicList att = (sender as FrameworkElement).DataContext as ResultPicList;
            ResourceJoint resourceJoint = ResourceJoint.Mask;
            Object reserve = CurrStuResult.studentId;

            if (FileUtils.IsPaper(att.fileType)) {
                resourceJoint = ResourceJoint.Work;
                HotType hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(att.subContentType);
                // Two publish ids travel here: PaperPublishId is the paper's own id from the
                // attachment, and PublishId is the task's publish id for this class.
                StudentResultParam studentResultParam = new StudentResultParam {
                    CurrentStudent = new GroupStudent {
                        studentId = CurrStuResult.studentId,
                        studentName = CurrStuResult.studentName,
                        status = CurrStuResult.status
                    },
                    ClassId = this.ClassId,
                    AllStudentList = GetAllStudent(),
                    PaperPublishId = att.publishId,//“服务器下发资源查看按钮”会 下发这个publishId
                    PublishId = _teachChildTaskInfo.TeachTaskPublishClasses.First(o => o.ClassId == this.ClassId).PublishId,
                    SourceType = RecordTypeEnum.WorkPaperType.EnumToString()
                };

                // Only these three hot types set ContentType, PL getting one code and the two PPT
                // types another; other papers leave it unset.
                if (hotType == HotType.PL || hotType == HotType.ProjectPpt || hotType == HotType.ConnectPpt) {
                    studentResultParam.ContentType = (hotType == HotType.PL) ? "19" : "2";
                }

                reserve = studentResultParam;
            }

            DispatcherUtils.Invoke(new Action(() => {
                // Inside TeachCenter the viewer goes through the TeachCenter service; elsewhere it
                // opens as a dialog in the WorkBlackBoard environment.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(att, ResourceShowType.BigWindow, reserve, resourceJoint, ResourceLevel.Second);
                } else {
                    PlayerFactory.GetResourceLoader(att, ResourceEnvironment.WorkBlackBoard, ResourceShowType.BigWindow, reserve).ShowAsDialog(OwnWindowService.GetOwnWindow(), resourceJoint, ResourceLevel.Second, true);
                }
            }));
        }

        /// <summary>
        /// 获取所有学生
        /// </summary>
        /// <returns></returns>
        private List<GroupStudent> GetAllStudent() {
            // Returns an empty list rather than null when no student list was supplied, and
            // otherwise projects each student to its id, name and status.
            List<GroupStudent> lstStudent = new List<GroupStudent>();
            if (_allStudentList == null) {
                return lstStudent;
            }
            lstStudent.AddRange(_allStudentList.Select(studentInfo => new GroupStudent {
                studentId = studentInfo.studentId,
                studentName = studentInfo.studentName,
                status = studentInfo.status
            }));
            return lstStudent;
        }

        #endregion

        #region NextStudent Command

        /// <summary>
        /// Example with three students: at index 0 Prev is off and Next on, and at index 2 Next is
        /// off. A CurrStuResult missing from the list gives IndexOf -1, which disables Prev and
        /// lets Next jump to index 0.
        /// </summary>
        private bool PrevStudentCommandCanExec() {
            return !_isRefreshing && (_allStudentList.IndexOf(CurrStuResult) > 0);
        }

        private bool NextStudentCommandCanExec() {
            return !_isRefreshing && (_allStudentList.IndexOf(CurrStuResult) < _allStudentList.Count - 1);
        }

        /// <summary>
        /// Moves the selection first, then loads, so TaskResultDataHelper writes into the newly
        /// selected student.
        /// </summary>
        private void NextStudentCommandExec() {
            int currIndex = _allStudentList.IndexOf(CurrStuResult);
            CurrStuResult = _allStudentList[currIndex + 1];
            LoadData(CurrStuResult.studentId);
        }

        private void PrevStudentCommandExec() {
            int currIndex = _allStudentList.IndexOf(CurrStuResult);
            CurrStuResult = _allStudentList[currIndex - 1];
            LoadData(CurrStuResult.studentId);
        }
        #endregion NextStudent Command
        #region AddAnswerRationCommand

        /// <summary>
        /// Runs after the student's IsChoice flag has been toggled. A chosen student is appended as
        /// a TaskResultModel to its group's bucket, and the bucket is created on first use; an
        /// unchosen one is removed. The student must belong to one of the task's groups, and the
        /// removal branch expects an earlier add.
        /// </summary>
        private void AddAnswerRationCommandExec() {
            TaskResultGroupInfo groupInfo = _task.taskGroupList.First(g => g.studentList.Any(s => s.studentId == CurrStuResult.studentId));
            RatioGroupInfo ratioGroupInfo = RatioGroupInfos.FirstOrDefault(o => o.groupId == groupInfo.groupId);
            if (CurrStuResult.IsChoice) {
                if (ratioGroupInfo == null) {
                    ratioGroupInfo = new RatioGroupInfo {
                        groupId = groupInfo.groupId,
                        groupName = groupInfo.groupName,
                        studentList = new ObservableCollection<TaskResultModel>()
                    };
                    RatioGroupInfos.Add(ratioGroupInfo);
                }
                // Snapshot of the student and the current result, not refreshed by later reloads;
                // resultPicList is the same collection object the result holds.
                var model = new TaskResultModel {
                    groupName = groupInfo.groupName,
                    status = CurrStuResult.status,
                    everCompared = CurrStuResult.everCompared,
                    studentId = CurrStuResult.studentId,
                    studentName = CurrStuResult.studentName,
                    resultPicList = CurrStuResult.taskResult.resultPicList,
                    isTop = CurrStuResult.taskResult.isTop,
                    SnapShotUrl = CurrStuResult.taskResult.snapShotUrl,
                    ResultContent = CurrStuResult.taskResult.resultContent,
                    TaskType = "0"
                };
                ratioGroupInfo.studentList.Add(model);
            } else {
                TaskResultModel stu = ratioGroupInfo.studentList.First(s => s.studentId == CurrStuResult.studentId);
                // An emptied bucket stays in RatioGroupInfos until UpdateSelectedStudents prunes
                // it.
                ratioGroupInfo.studentList.Remove(stu);
            }
            RefreshRationNum();
        }
        /// <summary>
        /// Totals the chosen students across all groups: buckets of 1 and 2 give "3", and none
        /// gives an empty string, so the count shows nothing.
        /// </summary>
        public void RefreshRationNum() {
            int ratio_num = RatioGroupInfos.SelectMany(o => o.studentList).Count();
            RationNum = ratio_num > 0 ? ratio_num.ToString() : "";
        }
        #endregion AddAnswerRationCommand

        #region Teacher Evaluate

        /// <summary>
        /// Sends the chosen evaluate item for the current result. It returns silently when itemId
        /// is empty, no result is loaded or the result has no taskResultId; the local item id
        /// changes only after the server accepts it.
        /// </summary>
        public void TeacherEvaluate(string itemId) {
            if (string.IsNullOrEmpty(itemId)) {
                return;
            }

            if (CurrStuResult.taskResult != null) {
                if (string.IsNullOrEmpty(CurrStuResult.taskResult.taskResultId)) {
                    return;
                }

                AddPrepareLessonResultRankReq req = new AddPrepareLessonResultRankReq {
                    resultId = CurrStuResult.taskResult.taskResultId,
                    evaluateItemId = itemId
                };

                string respToJsonString;
                AddPrepareLessonResultRankResp resp;
                var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddPrepareLessonResultRankReq, AddPrepareLessonResultRankResp>().GetJsonData(req, out resp, out respToJsonString);

                if (success) {
                    CurrStuResult.taskResult.teacherEvaluateItemId = itemId;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_EvaluateSuccess"));
                } else {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_EvaluateFail"));
                }
            }
        }

        #endregion Teacher Evaluate

        #region Recommend Functions Region

        /// <summary>
        /// Flips the recommendation: "1" asks for "0", and any other value asks for "1".
        /// </summary>
        private void RecommendCommandExec() {
            if (CurrStuResult != null && CurrStuResult.taskResult != null) {
                TopPrepareLessonResultReq req = new TopPrepareLessonResultReq {
                    classId = ClassId,
                    prepareLessonId = _teachChildTaskInfo.ContentId,
                    taskId = _teachChildTaskInfo.TaskId,
                    taskResultId = CurrStuResult.taskResult.taskResultId,
                    isTop = "1".Equals(CurrStuResult.taskResult.isTop) ? "0" : "1" //是否被推荐，1被推荐，0不推荐
                };

                string respToJsonString;
                TopPrepareLessonResultResp resp;
                var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TopPrepareLessonResultReq, TopPrepareLessonResultResp>().GetJsonData(req, out resp, out respToJsonString);

                if (success) {
                    // On success the local value takes the requested state.
                    CurrStuResult.taskResult.isTop = req.isTop;
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccessful"));
                } else {
                    CurrStuResult.taskResult.isTop = string.Empty; //通过互相赋空再赋值 强制属性修改的消息 通知(因为传入的是值，导致CurrStuResult.taskResult.isTop只修改CurrStuResult里面的，不修改_task下的数据)
                    // Restores the state from before the toggle: a failed request for "0" writes
                    // back "1", and a failed request for "1" writes "0".
                    CurrStuResult.taskResult.isTop = req.isTop.Equals("1") ? "0" : "1";
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetry"));
                }
            }
        }
        #endregion Recommend Functions Region
        #region Select Student

        /// <summary>
        /// Choosing a student is offered only when the list holds more than one.
        /// </summary>
        private bool SelectStudentCommandCanExec() {
            return _allStudentList.Count > 1;
        }

        /// <summary>
        /// The selector is limited to the ids in _allStudentList, which may differ from the task's
        /// own student list.
        /// </summary>
        private void SelectStudentCommandExec() {
            List<string> studentIdList = _allStudentList.Select(o => o.studentId).ToList();

            SingleStudentSelector singleStudentSelector = new SingleStudentSelector(ClassId) { StudentRange = studentIdList };

            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.WorkBlackBoard) {
                // In WorkBlackBoard the popup is shown with ModelStatus.Model, and the close
                // handler is called directly once Show returns instead of being subscribed.
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), singleStudentSelector, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), ModelStatus.Model, true);
                SingleStudentSelectorCloseEvent(singleStudentSelector);
            } else {
                // Elsewhere the selector is hosted by the TeachCenter service and reports back
                // through CloseEvent.
                singleStudentSelector.CloseEvent += SingleStudentSelectorCloseEvent;
                RalmeNix.Core.CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(singleStudentSelector, null, ResourceJoint.None, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"));
            }
        }

        /// <summary>
        /// Switches to the chosen student and loads that student's result; an empty choice keeps
        /// the current student. Returns true in every case.
        /// </summary>
        private bool SingleStudentSelectorCloseEvent(object sender) {
            SingleStudentSelector stuSelector = sender as SingleStudentSelector;
            if (stuSelector != null && !string.IsNullOrEmpty(stuSelector.SelectedStudentId)) {
                CurrStuResult = _allStudentList.First(o => o.studentId.Equals(stuSelector.SelectedStudentId));
                LoadData(stuSelector.SelectedStudentId);
            }
            return true;
        }
        #endregion Select Student

        #region OpenRatioLibrary_Execute

        /// <summary>
        /// Opens the comparison view for the chosen students and needs at least two. RationNum is
        /// either empty or a positive count from RefreshRationNum, so int.Parse sees only digits;
        /// e.g. "1" shows the tip and returns.
        /// </summary>
        private void OpenRatioLibrary_Execute() {
            if (_teachChildTaskInfo.TeachTaskPublishClasses == null) {
                return;
            }
            if (string.IsNullOrEmpty(RationNum) || int.Parse(RationNum) < 2) {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Least2Students"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Tip);
                return;
            }
            //注册事件
            var MessageService = CoreFactory.GetInstance().GetMessangerService();
            // Unregister before Register, so opening the library repeatedly leaves one callback
            // for the choice message rather than one per open.
            MessageService.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            MessageService.GetMessanger().Register<object>(PushMsg.MSG_PLChoiceStuCallBack, UpdateSelectedStudents, this);

            TeachTaskPublishClass tpc = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == this.ClassId);
            // The task carries this class's publish id into the comparison view through TaskInfo
            // as well as PutID.
            _task.PutId = tpc.PublishId;
            foreach (TaskResultModel taskResultModel in RatioGroupInfos.SelectMany(ratioGroupInfo => ratioGroupInfo.studentList)) {
                // Every chosen model is made editable before being handed over.
                taskResultModel.OperateEnabled = true;
            }
            ResultRatioParametersModel resultRatioParametersModel = new ResultRatioParametersModel {
                PutID = tpc.PublishId,
                TaskType = "16",
                TaskInfo = _task,
                GroupList = RatioGroupInfos,
                ResourceId = _teachChildTaskInfo.ContentId,
                ControlTitle = LanguageFactory.GetStringByKey("GlobalLanguage_StudentsAnswerContrast") + _teachChildTaskInfo.Title,
            };
            ResourceMetaType metaType = new ResourceMetaType() {
                TypeHot = HotType.ResAnswerRatio,
                ShowType = ResourceShowType.BigWindow,
                UageEnvironment = ResourceEnvironment.TeachCenter
            };
            var coreService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (coreService != null) {
                coreService.LoadMedia(metaType, resultRatioParametersModel);
            }
        }
        #endregion
        #region ResultReplyCommand

        /// <summary>
        /// Posts the teacher's comment. Blank or whitespace-only text and text longer than 800
        /// characters are rejected with a prompt, modal in TeachCenter and a tip elsewhere; the
        /// length is checked on the untrimmed text.
        /// </summary>
        private void ResultReplyCommandExecute() {
            if (CurrStuResult.taskResult != null) {
                if (CurrStuResult.taskResult.ReplyContent == null || string.IsNullOrEmpty(CurrStuResult.taskResult.ReplyContent.Trim())) {
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_EmptyComment"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                    } else {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_EmptyComment"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Tip);
                    }
                } else if (CurrStuResult.taskResult.ReplyContent.Length > 800) {
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_ReplyLenCannotOver200"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                    } else {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_ReplyLenCannotOver200"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Tip);
                    }
                } else {
                    // Outgoing text goes through SignToCharsEx, while loaded replies go through
                    // CharsToSignEx in TaskResultDataHelper.
                    ReplyPrepareLessonResultReq req = new ReplyPrepareLessonResultReq {
                        resultId = CurrStuResult.taskResult.taskResultId,
                        content = CurrStuResult.taskResult.ReplyContent.SignToCharsEx()
                    };
                    string respToJsonString;
                    ReplyPrepareLessonResultResp resp;
                    var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ReplyPrepareLessonResultReq, ReplyPrepareLessonResultResp>().GetJsonData(req, out resp, out respToJsonString);
                    if (success) {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CommentSuccess"));
                        // Reloads so the reply list is rebuilt from the server, with creator
                        // labels and edit buttons set again.
                        LoadData(CurrStuResult.studentId);
                    } else {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CommentFailRetry"));
                    }
                }
            }
        }
        #endregion
        #region DeleteComment

        /// <summary>
        /// Asks for confirmation first, modal in TeachCenter and a tip elsewhere; Cancel stops
        /// before any request.
        /// </summary>
        private void DeleteCommentExec(string id) {
            ShowModes showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                                      ? ShowModes.Modal
                                      : ShowModes.Tip;
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteReply"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), showModes) == MsgResult.Cancel) {
                return;
            }
            DeletePrepareLessonResultReplyReq req = new DeletePrepareLessonResultReplyReq {
                replyIdList = new List<string>() { id }
            };

            string respToJsonString;
            DeletePrepareLessonResultReplyResp resp;
            var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeletePrepareLessonResultReplyReq, DeletePrepareLessonResultReplyResp>().GetJsonData(req, out resp, out respToJsonString);

            if (success) {
                // Unlike posting and editing, a successful delete updates the local list instead
                // of reloading.
                ReplyInfo reply = CurrStuResult.taskResult.replyList.First(o => o.replyId == id);
                CurrStuResult.taskResult.replyList.Remove(reply); //从本地的数据源里面拿掉
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteCommentSuccess"));
            } else {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteCommentFail"));
            }
        }

        #endregion DeleteComment

        #region EditComment

        /// <summary>
        /// obj must be a TextBox whose DataContext is the ReplyInfo being edited. Empty text is
        /// rejected, and text equal to the stored content sends nothing; the stored content was
        /// passed through CharsToSignEx on load, so the comparison is made in that form.
        /// </summary>
        private void EditCommentExec(FrameworkElement obj) {
            string text = (obj as TextBox).Text.Trim();
            ReplyInfo reply = obj.DataContext as ReplyInfo;
            if (string.IsNullOrEmpty(text)) {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Modal);
                } else {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.Tip);
                }
                return;
            }

            if (text.Equals(reply.content)) {
                return;
            }

            ModifyPrepareLessonResultReplyReq req = new ModifyPrepareLessonResultReplyReq {
                replyId = reply.replyId,
                content = text.SignToCharsEx()
            };

            string respToJsonString;
            ModifyPrepareLessonResultReplyResp resp;
            var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyPrepareLessonResultReplyReq, ModifyPrepareLessonResultReplyResp>().GetJsonData(req, out resp, out respToJsonString);

            if (success) {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentSuccess"));
                LoadData(CurrStuResult.studentId);
            } else {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter) {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                } else {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Tip);
                }
                // On failure the server's result message is also logged.
                Log.Write(Log.LogType.Error, resp.serverResult.resultMessage);
            }
        }

        #endregion EditComment
        //接收配比库中编辑好的作业过来，再点添加的时候，把对应的学生字段设置为选中
        private void UpdateSelectedStudents(object obj) {
            // Payloads of any other type are ignored.
            if (obj is ObservableCollection<TaskResultModel>) {
                ObservableCollection<TaskResultModel> taskResultModels = obj as ObservableCollection<TaskResultModel>;
                //把选中的学生设置为选中，这样下次再点添加的时候就会出来是选中状态
                foreach (TaskResultStuInfo stu in _allStudentList) {
                    // Every student's IsChoice is reset to whether the returned collection names
                    // that student, so additions and removals made in the library show on the next
                    // toggle.
                    var isSelected = taskResultModels.Any(o => o.studentId == stu.studentId);
                    stu.IsChoice = isSelected;
                }

                // The indexes advance only when nothing is removed, so no element is skipped.
                // Example: a group holding A and B with only B returned removes A at j 0, then
                // finds B at j 0 and keeps it; a group left empty is removed the same way.
                // Returned students missing from the buckets are not added.
                for (int i = 0; i < RatioGroupInfos.Count;) {
                    RatioGroupInfo group = RatioGroupInfos[i];
                    for (int j = 0; j < group.studentList.Count;) {
                        TaskResultModel resultModel = group.studentList[j];
                        //如果数值为0则不存在，则删除此条数据
                        if (taskResultModels.Count(k => k.studentId == resultModel.studentId) == 0) {
                            group.studentList.Remove(resultModel);
                        } else {
                            j++;
                        }
                    }
                    if (group.studentList.Count == 0) {
                        RatioGroupInfos.Remove(group);
                    } else {
                        i++;
                    }
                }
                RefreshRationNum();
            }
        }

        /// <summary>
        /// Shuts down an open player panel before the base cleanup.
        /// </summary>
        public override void Dispose() {
            if (AttachmentView is IResourcePanelView) {
                ((IPrepareResourcePanelView)(AttachmentView as IResourcePanelView)).Shutdown();
            }
            base.Dispose();
        }
        /// <summary>
        /// When the window is covered, a chart view is rebuilt, which shuts the old player down.
        /// Any player panel is then paused, whether the window is covered or shown.
        /// </summary>
        public void PausePlayer(bool isTop) {
            //注意：isTop==true表示窗口被覆盖了，isTop==false表示窗口在显示
            if (isTop) {
                if (SelectedAttachment == null) { return; }
                var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(SelectedAttachment.fileType);
                if (formatType == FormatType.Chart) {
                    OnAttachmentSelectedChanged(SelectedAttachment); //重新初始化播放器,以免有声音
                }
            }

            //AttachmentView 可能为其他控件，这里为了种类统一对于ResourcePlayer下通用的Control接口
            if (AttachmentView is IResourcePanelView) {
                ((IMedia)(AttachmentView as IResourcePanelView)).Pause();
            }
        }
    }
}
