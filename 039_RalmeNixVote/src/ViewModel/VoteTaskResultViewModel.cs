/*
 * Backs a teacher-side view of one vote child task in one class. It loads the task's vote records
 * from a JSON service, turns them into per-option counts, percentages, voter groups and bar-chart
 * axis data, and can poll again every three seconds through a timer. Commands end the vote, toggle
 * result sharing, open resources, and export every vote child task of the parent task to an Excel
 * sheet by chaining asynchronous requests through the shared _reqs queue and _resps list. Answers
 * from answer devices are forwarded as votes for students on the applicable-object list.
 * SetTeachTaskInfo and SetClassId must run before SetChildTaskInfo, because that method reads both
 * the parent task and _classId when it loads data, publish status and applicable objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.Core;
using RalmeNix.CustomControls.BarChart;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Task.GetSubTaskGroupInfo;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Vote;
using RalmeNix.JsonModel.Vote.SendMyVoteInfo;
using RalmeNix.JsonModel.Vote.VoteRecord;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Vote.Service;
using MelroRex.LaunchUtils;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using VoteItem = RalmeNix.JsonModel.Vote.VoteItem;

namespace RalmeNix.Vote.ViewModel
{
    /// <summary>  
    /// 投票统计结果
    /// </summary>
    public class VoteTaskResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Device IDs whose answers SendVoteResult has already forwarded. A device in this list is
        /// ignored until Loaded clears it.
        /// </summary>
        public List<string> deviceList = new List<string>();//记录答题器提交成功的设备号

        /// <summary>
        /// Student IDs taken from the applicable objects. SendVoteResult forwards a device answer
        /// only when the device's student is in this list. The list is rebuilt by
        /// GetTaskApplicableObjectInfos after a successful request, or by InitApplicableObject from
        /// the child task's own data.
        /// </summary>
        public List<string> allowStudentIdList = new List<string>();//记录后台选择提交内容的成员的学号

        /// <summary>
        /// Backing field for IsBegin. Changing it through the property also moves
        /// TeachTaskTaskForAnsStatus.
        /// </summary>
        private bool _isBegin;
        /// <summary>
        /// Set while AutoRefresh is fetching, so that a tick arriving during a fetch returns at
        /// once instead of starting a second request.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Created by InitTimer with a 3000 ms interval. AutoRefresh stops it for the length of a
        /// fetch and starts it again unless the vote status is "2".
        /// </summary>
        public System.Timers.Timer RefreshTimer;
        /// <summary>
        /// Class whose publish record every request addresses. It picks the publishId out of each
        /// child task's publish classes and is set through SetClassId.
        /// </summary>
        public string _classId;
        /// <summary>
        /// Chooses which branch InitSettingInfo uses: the current class only, or every suitable
        /// class and applicable object.
        /// </summary>
        private bool _isAnswerView;

        /// <summary>
        /// Parent task. Export walks its TeachChildTaskInfos, and the settings summary reads its
        /// type, time limits and suitable classes.
        /// </summary>
        public TeachTaskInfo _teachTaskInfo;
        private TeachChildTaskInfo _teachChildTask;
        /// <summary>
        /// Backing field of DesignModel. The first successful GetVoteRecordData stores the response
        /// object here. Later calls keep this instance and copy the new values into it.
        /// </summary>
        private RalmeNix.JsonModel.Vote.VoteModel _designModel;

        /// <summary>
        /// Chart X data: one entry per option, filled by GetVoteRecordData and reordered by
        /// SetSort.
        /// </summary>
        private AxisXModel _axisX = new AxisXModel();
        /// <summary>
        /// Chart Y ticks: six evenly spaced values rebuilt on each GetVoteRecordData.
        /// </summary>
        private AxisYModel _axisY = new AxisYModel();
        /// <summary>
        /// SetTeachTaskInfo writes the backing field directly, so that path raises no change
        /// notification. Assigning through this setter does raise one.
        /// </summary>
        public AddinService.Model.TeachTask.TeachTaskInfo TeachTaskInfo
        {
            get { return _teachTaskInfo; }
            set
            {
                _teachTaskInfo = value;
                this.RaisePropertyChanged("TeachTaskInfo");
            }
        }

        /// <summary>  
        /// 当前选中子任务
        /// </summary>
        public AddinService.Model.TeachTask.TeachChildTaskInfo TeachChildTask
        {
            get { return _teachChildTask; }
            set
            {
                _teachChildTask = value;
                this.RaisePropertyChanged("TeachChildTask");
            }
        }

        /// <summary>
        /// Queue of pending export requests, consumed from the front by GetVoteTask. It is also the
        /// lock object for both export methods. A C# lock is reentrant on the same thread, so the
        /// nested lock in GetVoteTask does not block its first call.
        /// </summary>
        private readonly List<GetStudentVoteReq> _reqs = new List<GetStudentVoteReq>();
        /// <summary>
        /// Vote models from the export replies that succeeded, in the order the requests were sent.
        /// WriteData turns each one into a block of rows.
        /// </summary>
        private readonly List<VoteModel> _resps = new List<VoteModel>();

        /// <summary>  
        /// 是否是教师端模式
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>  
        /// 任务发布状态
        /// </summary>
        private TeachTaskPublishStatus _teachTaskPublishStatus;
        /// <summary>  
        /// 任务发布状态
        /// </summary>
        private TeachTaskPublishStatus _teachTaskTaskForAnsStatus;
        /// <summary>  
        /// 任务设置信息
        /// </summary>
        private string _taskSettingInfo;
        //适用对象
        private ObservableCollection<TeachTaskApplicableObjectInfo> _teachTaskApplicableObjectInfos;

        /// <summary>
        /// 已经开始答题
        /// </summary>
        public bool IsBegin
        {
            get
            {
                return _isBegin;
            }
            set
            {
                // Only a real change does anything. True maps TeachTaskTaskForAnsStatus to DoTask
                // and false maps it to Stop, and that notification is raised before the one for
                // IsBegin.
                if (_isBegin != value)
                {
                    _isBegin = value;
                    if (_isBegin)
                    {
                        TeachTaskTaskForAnsStatus = TeachTaskPublishStatus.DoTask;
                    }
                    else
                    {
                        TeachTaskTaskForAnsStatus = TeachTaskPublishStatus.Stop;
                    }
                    this.RaisePropertyChanged("IsBegin");
                }
            }
        }

        /// <summary>
        /// Set by GetVoteRecordData: false when the first child vote reports commitVoteSum above
        /// zero, and true otherwise, including when there are no child votes.
        /// </summary>
        public bool FirstBegin { get; set; }

        public bool IsAnweModel { get; set; }

        private bool _isPersonalTask;
        public bool _isOperatorVisiable;
        /// <summary>
        /// When false, AutoRefresh returns before stopping the timer, so ticks keep arriving but
        /// fetch nothing.
        /// </summary>
        public bool AutoRefreshEnable { get; set; }

        /// <summary>
        /// 投票模型
        /// </summary>
        public VoteModel DesignModel
        {
            get
            {
                return _designModel;
            }
            set
            {
                // Raises the change only when a different instance is assigned. Values that
                // refreshes copy into the same instance notify through the model's own properties,
                // if it has any.
                if (_designModel != value)
                {
                    _designModel = value;
                    this.RaisePropertyChanged("DesignModel");
                }
            }
        }

        /// <summary>  
        /// 直方图条形最大宽度
        /// </summary>
        private double _barChartMaxWidth;
        /// <summary>  
        /// 直方图条形最大宽度
        /// </summary>
        public double BarChartMaxWidth
        {
            get { return _barChartMaxWidth; }

            // GetVoteRecordData sets this to 2000 every time it builds chart data.
            set
            {
                _barChartMaxWidth = value;
                this.RaisePropertyChanged("BarChartMaxWidth");
            }
        }

        /// <summary>
        /// Replacing the whole model raises AxisX. Refreshes and sorting change only its Datas
        /// list, and then send the reset-chart message instead.
        /// </summary>
        public AxisXModel AxisX
        {
            get
            {
                return _axisX;
            }
            set
            {
                this._axisX = value;
                this.RaisePropertyChanged("AxisX");
            }
        }

        public AxisYModel AxisY
        {
            get
            {
                return _axisY;
            }
            set
            {
                this._axisY = value;
                this.RaisePropertyChanged("AxisY");
            }
        }

        /// <summary>
        /// Written by InitPublishStatus, which maps the numeric status string to this enum.
        /// </summary>
        public TeachTaskPublishStatus TeachTaskPublishStatus
        {
            get
            {
                return _teachTaskPublishStatus;
            }
            set
            {
                _teachTaskPublishStatus = value;
                this.RaisePropertyChanged("TeachTaskPublishStatus");
            }
        }

        /// <summary>
        /// Driven by the IsBegin setter. Direct assignment skips the IsBegin state.
        /// </summary>
        public TeachTaskPublishStatus TeachTaskTaskForAnsStatus
        {
            get
            {
                return _teachTaskTaskForAnsStatus;
            }
            set
            {
                _teachTaskTaskForAnsStatus = value;
                this.RaisePropertyChanged("TeachTaskTaskForAnsStatus");
            }
        }

        /// <summary>
        /// A one-line summary that InitSettingInfo joins from several localized parts, separated by
        /// "  /  ".
        /// </summary>
        public string TaskSettingInfo
        {
            get
            {
                return _taskSettingInfo;
            }
            set
            {
                _taskSettingInfo = value;
                this.RaisePropertyChanged("TaskSettingInfo");
            }
        }

        /// <summary>
        /// 适用对象
        /// </summary>
        public ObservableCollection<TeachTaskApplicableObjectInfo> TeachTaskApplicableObjectInfos
        {
            get
            {
                // The getter creates an empty collection on first read, so InitSettingInfo and
                // bindings can enumerate it before any applicable objects are loaded.
                return _teachTaskApplicableObjectInfos ?? (_teachTaskApplicableObjectInfos = new ObservableCollection<TeachTaskApplicableObjectInfo>());
            }
            set
            {
                _teachTaskApplicableObjectInfos = value;
                this.RaisePropertyChanged("TeachTaskApplicableObjectInfos");
            }
        }

        /// <summary>
        /// 是否是个人任务
        /// </summary>
        public bool IsPersonalTask
        {
            get { return _isPersonalTask; }
            set
            {
                _isPersonalTask = value;
                this.RaisePropertyChanged("IsPersonalTask");
            }
        }

        /// <summary>  
        /// 操作菜单是否显示
        /// </summary>
        public bool IsOperatorVisiable
        {
            // SetChildTaskInfo hides the menu for the VoteFeedback show type and shows it for
            // every other type.
            get
            {
                return _isOperatorVisiable;
            }
            set
            {
                _isOperatorVisiable = value;
                this.RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        private ICommand _exportCommand;
        public ICommand ExportCommand
        {
            // Each command is built on first access and cached, so every binding gets the same
            // instance.
            get { return _exportCommand ?? (_exportCommand = new RelayCommand(ExportCommand_Execute)); }
        }

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute)); }
        }

        private ICommand _openResourceCommand;
        public ICommand OpenResourceCommand
        {
            get { return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommand_Execute)); }
        }

        private ICommand _VoteTaskEndCommand;
        /// <summary>
        /// 结束投票
        /// </summary>
        public ICommand VoteTaskEndCommand
        {
            // Ends the vote. It shares a can-execute check with the two share toggles, so all
            // three are disabled in the result teach model.
            get { return _VoteTaskEndCommand ?? (_VoteTaskEndCommand = new RelayCommand(CloseVoteFunc, ResultViewCommandCanExec)); }
        }

        #region 列表模式
        private ICommand _ListViewCommand;
        public ICommand ListViewCommand
        {
            // Despite its name, this toggles whether the vote result is shared with students.
            get { return _ListViewCommand ?? (_ListViewCommand = new RelayCommand(ListViewCommandFunc, ResultViewCommandCanExec)); }
        }

        private ICommand _ResultViewCommand;
        public ICommand ResultViewCommand
        {
            // Toggles whether per-option statistics are shared.
            get { return _ResultViewCommand ?? (_ResultViewCommand = new RelayCommand(ResultViewCommandFunc, ResultViewCommandCanExec)); }
        }

        /// <summary>
        /// All three commands use this, and it depends only on the context's teach model, not on
        /// the vote's state.
        /// </summary>
        private bool ResultViewCommandCanExec()
        {
            return TeachModelAllowCommandCanExec();
        }

        /// <summary>
        /// 关闭投票
        /// </summary>
        public void CloseVoteFunc()
        {
            // Sends property type "3" with isAllow "0" for this subtask and class. If that fails,
            // ModifyTaskAuthority has already shown the failure popup and nothing else happens. On
            // success the task-ended message is broadcast with the child task first. Only then, if
            // a DesignModel exists, is its status set to "1" and the publish status forced to Stop
            // through "4", followed by the success popup.
            if (ModifyTaskAuthority(_teachChildTask.TaskId, _classId, "3", false))
            {
                //添加关闭任务通知
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                if (DesignModel == null)
                {
                    return;
                }
                DesignModel.status = "1";
                InitPublishStatus("4");
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Vote_FinishVoteSuccess"), true);
            }
        }
        /// <summary>
        /// Synchronous request keyed by subtask ID and class. isAllow is sent as "1" or "0". On
        /// failure it shows the generic failure popup and returns false, so callers only need to
        /// check the result. The two-argument overload further down sends a different request keyed
        /// by publishId.
        /// </summary>
        private bool ModifyTaskAuthority(string subTaskId, string cId, string operateType, bool isAllow)
        {
            SetSubTaskPropertyReq req = new SetSubTaskPropertyReq();
            req.subCourseTaskId = subTaskId; //指定的子任务ID
            req.classId = cId;//班级ID
            req.type = operateType; //1操作做题权限  3操作可以显示权限
            req.isAllow = isAllow ? "1" : "0";

            string errMsg;
            SetSubTaskPropertyResp rsp;
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>().GetJsonData(req, out rsp, out errMsg, true);
            if (!result)
            {
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFail"), true);
            }
            return result;
        }
        private void ListViewCommandFunc()
        {

            if (DesignModel == null)
            {
                return;
            }
            // Flips the local flag before the request and leaves it flipped whatever the outcome.
            // Any value other than "0", including null, becomes "0".
            DesignModel.shareResult = DesignModel.shareResult == "0" ? "1" : "0";
            // Only isShare is set on this request. The statistics flag is sent by the other
            // toggle.
            JsonModel.Vote.VoteRecord.shareVoteResultReq req = new JsonModel.Vote.VoteRecord.shareVoteResultReq()
            {
                classId = _classId,
                publishId = TeachChildTaskInfo.GetPublisthId(this._teachChildTask, _classId),
                isShare = DesignModel.shareResult
            };

            string errMsg;
            JsonModel.Vote.VoteRecord.shareVoteResultResp rsp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Vote.VoteRecord.shareVoteResultReq, JsonModel.Vote.VoteRecord.shareVoteResultResp>().GetJsonData(req, out rsp, out errMsg, true))
            {
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailTryAgain"), true);
            }
            MsgBoxService.MsgBoxService.ShowPopupMsg(errMsg, true);
        }
        /// <summary>
        /// 统计结果模式
        /// </summary>
        private void ResultViewCommandFunc()
        {
            if (DesignModel == null)
            {
                return;
            }
            // Same flip as shareResult: "0" becomes "1", and anything else becomes "0".
            DesignModel.shareItemStatistic = DesignModel.shareItemStatistic == "0" ? "1" : "0";
            JsonModel.Vote.VoteRecord.shareVoteResultReq req = new JsonModel.Vote.VoteRecord.shareVoteResultReq()
            {
                classId = _classId,
                publishId = TeachChildTaskInfo.GetPublisthId(this._teachChildTask, _classId),
                shareItemStatistic = DesignModel.shareItemStatistic
            };

            string errMsg;
            JsonModel.Vote.VoteRecord.shareVoteResultResp rsp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Vote.VoteRecord.shareVoteResultReq, JsonModel.Vote.VoteRecord.shareVoteResultResp>().GetJsonData(req, out rsp, out errMsg, true))
            {
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailTryAgain"), true);
            }
            MsgBoxService.MsgBoxService.ShowPopupMsg(errMsg, true);
        }

        #endregion

        /// <summary>
        /// Closing is delegated to the parent task. Nothing happens when no task has been set.
        /// </summary>
        private void CloseCommand_Execute()
        {
            if (TeachTaskInfo != null)
            {
                TeachTaskInfo.Close();
            }
        }

        /// <summary>
        /// 导出投票统计
        /// </summary>
        private void ExportCommand_Execute()
        {
            // Builds a default file name from a prefix, the task title, the class name when the
            // current child task has this class, and a timestamp to the minute. Only '?' and '*'
            // are then stripped from it.
            TeachTaskPublishClass teachTaskPublishClass = TeachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
            string destFileName = string.Empty;
            destFileName = destFileName + "投票统计-" + _teachTaskInfo.TaskTitle + "-";
            if (teachTaskPublishClass != null)
            {
                destFileName = destFileName + teachTaskPublishClass.ClassName + "-";
            }
            destFileName = destFileName + DateTime.Now.ToString("yyyyMMddHHmm");
            destFileName = destFileName.Replace("?", "");
            destFileName = destFileName.Replace("*", "");
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = @"(*.xls, *.xlsx)|*.xls;*.xlsx;",
                FileName = destFileName + ".xlsx",
                ValidateNames = true,
                Title = @"投票统计",
            };
            // Cancelling the dialog returns before any request is queued.
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // The queue and results are reset under the lock, so a new export starts from empty
            // lists.
            lock (_reqs)
            {
                _reqs.Clear();
                _resps.Clear();
                // Queues one request per child task of Vote type. The publishId is chosen like
                // this: when the current class was found, the last publish entry of that class in
                // each child; otherwise the child's first publish entry. It stays empty when the
                // child has no publish classes, or when none match.
                foreach (var childInfo in _teachTaskInfo.TeachChildTaskInfos)
                {
                    if (childInfo.TeachTaskType == TeachTaskType.Vote)
                    {
                        var req = new GetStudentVoteReq { classId = _classId, voteId = childInfo.ContentId };
                        string publishId = "";
                        if (childInfo.TeachTaskPublishClasses != null)
                        {
                            if (teachTaskPublishClass != null)
                                foreach (var data in childInfo.TeachTaskPublishClasses.Where(classinfo => classinfo.ClassId == teachTaskPublishClass.ClassId))
                                {
                                    publishId = data.PublishId;
                                }
                            else
                            {
                                if (string.IsNullOrEmpty(publishId) && childInfo.TeachTaskPublishClasses.Count > 0)
                                    publishId = childInfo.TeachTaskPublishClasses[0].PublishId;
                            }
                        }

                        req.publishId = publishId;
                        _reqs.Add(req);
                    }
                }
                // A task with no vote children returns silently, with no popup.
                if (_reqs.Count <= 0)
                {
                    return;
                }
                // Starts the request chain. The file is written only after the last reply arrives.
                GetVoteTask(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Takes the head of _reqs and sends it through the callback overload. Each reply appends
        /// its voteInfo on success, then either sends the next request or, when the queue is empty,
        /// calls WriteData. A failed reply is skipped, so the sheet has one block fewer. The queue
        /// must be non-empty on entry, which ExportCommand_Execute checks.
        /// </summary>
        private void GetVoteTask(string destPath)
        {
            lock (_reqs)
            {
                var req = _reqs[0];
                _reqs.RemoveAt(0);
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentVoteReq, GetStudentVoteRsp>().GetJsonData(req, (b, rsp, arg3) =>
                {
                    if (b)
                    {
                        _resps.Add(rsp.voteInfo);
                    }
                    if (_reqs.Count > 0)
                    {
                        GetVoteTask(destPath);
                        return;
                    }
                    WriteData(destPath);
                }, true);
            }
        }

        /// <summary>
        /// Each response becomes a block of itemList.Count + 4 rows: theme, column headers, one row
        /// per option, total, and a blank spacer. For example, 3 options give 7 rows: indexes 0 and
        /// 1 are headers, 2 to 4 are options, 5 is the total and 6 is the spacer. A title row is
        /// put in front of all blocks at the end.
        /// </summary>
        private void WriteData(string destPath)
        {
            List<WritesInfo[]> datas = new List<WritesInfo[]>();
            foreach (var rsp1 in _resps)
            {
                // voteType "1" gives four columns (option, content, votes, share). Any other value
                // adds score and total-score columns, for six.
                var hasScoreColumns = "1" == rsp1.voteType ? false : true;
                // When the response has child votes, only the first child is exported. Otherwise
                // the response itself is used.
                VoteModel rsp = rsp1.childVoteList != null && rsp1.childVoteList.Count > 0 ? rsp1.childVoteList[0] : rsp1;
                int count = rsp.itemList.Count + 4;
                WritesInfo[][] info = new WritesInfo[count][];
                info[0] = new WritesInfo[2];
                info[0][0] = new WritesInfo { text = "投票主题", isBlod = true };
                //获取投票标题
                string description = rsp.description.Replace("<br>", "\n");
                description = SpecialSignConvert.CharsToSign(description);
                var subtitleTitle1 = new Regex("<img(.*?)>", RegexOptions.IgnoreCase);
                description = subtitleTitle1.Replace(description, "{图片}");
                // The theme cell spans the rest of the row: 1 + 5 = 6 columns with scores, 1 + 3 =
                // 4 without.
                info[0][1] = new WritesInfo { text = description, isBlod = true, crossColumns = hasScoreColumns ? 5 : 3 };
                info[1] = new WritesInfo[hasScoreColumns ? 6 : 4];
                info[1][0] = new WritesInfo { text = "投票选项", isBlod = true };
                info[1][1] = new WritesInfo { text = "选项内容", isBlod = true };
                if (hasScoreColumns)
                {
                    info[1][2] = new WritesInfo { text = "选项分值", isBlod = true };
                    info[1][3] = new WritesInfo { text = "投票人次", isBlod = true };
                    info[1][4] = new WritesInfo { text = "投票占比", isBlod = true };
                    info[1][5] = new WritesInfo { text = "总得分", isBlod = true };
                }
                else
                {
                    info[1][2] = new WritesInfo { text = "投票人次", isBlod = true };
                    info[1][3] = new WritesInfo { text = "投票占比", isBlod = true };
                }
                int totalScore = 0;
                int voteCount = 0;
                double percent = 0;
                for (int i = 0; i < rsp.itemList.Count; i++)
                {
                    var responseItem = rsp.itemList[i];
                    info[2 + i] = new WritesInfo[hasScoreColumns ? 6 : 4];
                    info[2 + i][0] = new WritesInfo { text = "选项" + (i + 1), isBlod = true };
                    //获取选项内容
                    string content = responseItem.content.Replace("<br>", "\n");
                    content = SpecialSignConvert.CharsToSign(content);
                    var subtitleTitles = new Regex("<img(.*?)>", RegexOptions.IgnoreCase);
                    content = subtitleTitles.Replace(content, "{图片}");
                    info[2 + i][1] = new WritesInfo { text = content };
                    if (hasScoreColumns)
                    {
                        // totalScore sums per-option total scores for the total row. The running percent
                        // sum is not written; that cell shows "-".
                        totalScore += responseItem.sum;
                        percent += responseItem.percent;
                        voteCount += responseItem.voteCount;
                        info[2 + i][2] = new WritesInfo { text = responseItem.score + "" };
                        info[2 + i][3] = new WritesInfo { text = responseItem.voteCount + "" };
                        // The share is written unrounded, multiplied by 100. For example, percent
                        // 0.25 becomes "25%".
                        info[2 + i][4] = new WritesInfo { text = (responseItem.percent * 100) + "%" };
                        info[2 + i][5] = new WritesInfo { text = responseItem.sum + "" };
                    }
                    else
                    {
                        percent += responseItem.percent;
                        voteCount += responseItem.voteCount;
                        info[2 + i][2] = new WritesInfo { text = responseItem.voteCount + "" };
                        info[2 + i][3] = new WritesInfo { text = (responseItem.percent * 100) + "%" };
                    }
                }
                // The total row sums vote counts in both layouts, adds the summed total score in
                // score mode, and shows "-" for the share.
                info[count - 2] = new WritesInfo[hasScoreColumns ? 6 : 4];
                info[count - 2][0] = new WritesInfo { text = "合计", isBlod = true };
                info[count - 2][1] = new WritesInfo { text = "-" };
                if (hasScoreColumns)
                {
                    info[count - 2][2] = new WritesInfo { text = "-" };
                    info[count - 2][3] = new WritesInfo { text = voteCount + "" };
                    info[count - 2][4] = new WritesInfo { text = "-" };
                    info[count - 2][5] = new WritesInfo{text=totalScore+""};
                }
                else
                {
                    info[count - 2][2] = new WritesInfo { text = voteCount + "" };
                    info[count - 2][3] = new WritesInfo { text = "-"};
                }
                // The spacer row is a single empty cell that spans the whole block width and
                // separates consecutive votes.
                info[count - 1] = new WritesInfo[1];
                info[count - 1][0] = new WritesInfo { crossColumns = hasScoreColumns ? 6 : 4 };
                datas.AddRange(info);
            }
            {
                // The task title row is built after all blocks and inserted at index 0, so it
                // heads the sheet.
                WritesInfo[] title = new WritesInfo[2];

                title[0] = new WritesInfo { text = "任务标题", isBlod = true };
                string description = _teachTaskInfo.TaskTitle.Replace("<br>", "\n");
                description = SpecialSignConvert.CharsToSign(description);
                var s = new Regex("<img(.*?)>", RegexOptions.IgnoreCase);
                description = s.Replace(description, "{图片}");
                // The title row's width is taken from the first response only. With an empty
                // _resps nothing is written and the failure message is shown.
                if (_resps.Count == 0)
                {
                    MsgBoxService.MsgBoxService.ShowPopupMsg("导出失败", true);
                    return;
                }
                var hasScoreColumns = "1" == _resps[0].voteType ? false : true;
                title[1] = new WritesInfo { text = description, isBlod = true, crossColumns = hasScoreColumns ? 5 : 3 };
                datas.Insert(0, title);
                // WriteExcel's boolean result picks the success or failure popup.
                MsgBoxService.MsgBoxService.ShowPopupMsg(BusinessFactory.GetInstance().GetOfficeDocService().WriteExcel(destPath, datas) ? "导出成功" : "导出失败", true);
            }
        }

        #region   资源预览
        /// <summary>  
        /// 打开资源
        /// </summary>
        private void OpenResourceCommand_Execute(object obj)
        {
            // Only TopicResource arguments are handled. Anything else returns silently.
            JsonModel.Topic.TopicResource item = obj as JsonModel.Topic.TopicResource;
            if (item == null)
            {
                return;
            }
            ResourceShowType type = ResourceShowType.AddinMode;
            // In preview the resource opens as a modal dialog owned by the window from
            // OwnWindowService, or with no owner when that service is absent. In any other
            // environment it goes through the teach center's LoadMedia.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Preview)
            {
                Window window = null;
                if (OwnWindowService != null)
                {
                    window = OwnWindowService.GetOwnWindow();
                }
                AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(item,
                    ResourceEnvironment.Preview, type, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.PreViewResource)
                    .ShowAsDialog(window, ResourceJoint.ContentBrowser, ResourceLevel.Normal, true);
                return;
            }
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(item, ResourceShowType.AddinMode, null, ResourceJoint.ContentBrowser, ResourceLevel.Normal);
        }
        #endregion

        #region 定时刷新任务
        /// <summary>  
        /// 初始化定时器
        /// </summary>
        public void InitTimer()
        {
            // Idempotent: the timer and its Elapsed handler are created only once, so repeated
            // calls do not attach the handler twice. It is not started here.
            if (RefreshTimer == null)
            {
                RefreshTimer = new System.Timers.Timer(3 * 1000);
                RefreshTimer.Elapsed += AutoRefresh;
            }
        }

        /// <summary>  
        /// 刷新数据
        /// </summary>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {
            // Ticks that arrive during a fetch, or while auto refresh is disabled, do nothing.
            if (_isRefreshing || !AutoRefreshEnable)
            {
                return;
            }

            try
            {
                _isRefreshing = true;
                // Stopping before the fetch keeps ticks from piling up while the synchronous
                // request runs. An exception is logged with its stack trace and not rethrown.
                RefreshTimer.Stop();
                GetVoteRecordData();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.StackTrace, "刷新投票异常", "M.AutoRefresh");
            }
            finally
            {
                _isRefreshing = false;
                if (RefreshTimer != null)
                {
                    // The condition reduces to no model, or status not "2". Once the server
                    // reports status "2", polling stays stopped.
                    if (DesignModel == null || (DesignModel != null && DesignModel.status != "2"))
                    {
                        RefreshTimer.Start();
                    }
                }
            }
        }
        /// <summary>  
        /// 刷新模型数据
        /// </summary>
        private void RefreshModelDatas()
        {
            // Refreshes an existing DesignModel in place without touching the chart. Child votes
            // are matched by index i against DesignModel.childVoteList, and options by index j, so
            // both must be at least as long as the response's lists.
            if (DesignModel == null)
            {
                return;
            }
            var voteRecordSvr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentVoteReq, GetStudentVoteRsp>();
            string errMsg;
            GetStudentVoteRsp rsp;
            GetStudentVoteReq req = new GetStudentVoteReq()
            {
                voteId = _teachChildTask.ContentId,
                classId = _classId
            };

            TeachTaskPublishClass teachTaskPublishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
            if (teachTaskPublishClass != null)
                req.publishId = teachTaskPublishClass.PublishId;

            if (!voteRecordSvr.GetJsonData(req, out rsp, out errMsg, true) || rsp == null || rsp.voteInfo == null)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, errMsg, "投票任务记录刷新失败了！");
                return;
            }

            //记录总数
            rsp.voteInfo.receiveNum = 0;
            // receiveNum counts received plus failed entries, and failedNum counts failed entries.
            // For example, 30 received and 2 failed give receiveNum 32 and failedNum 2. When the
            // failed list is null, failedNum keeps whatever the response carried.
            if (rsp.receiveList != null)
            {
                rsp.voteInfo.receiveNum += rsp.receiveList.Count();
            }
            if (rsp.receiveFailedList != null)
            {
                rsp.voteInfo.receiveNum += rsp.receiveFailedList.Count();
                rsp.voteInfo.failedNum = rsp.receiveFailedList.Count();
            }
            if (DesignModel == null)
            {
                return;
            }
            DesignModel.failedNum = rsp.voteInfo.failedNum;
            if (DesignModel == null)
            {
                return;
            }
            DesignModel.status = rsp.publishVoteInfo.status;
            // A vote without child votes is wrapped as its own only child, so single and
            // multi-part votes go through the same loops.
            if (rsp.voteInfo.childVoteList == null)
            {
                rsp.voteInfo.childVoteList = new ObservableCollection<VoteModel>();
                rsp.voteInfo.childVoteList.Add(rsp.voteInfo);
            }
            SetStudentsByGroup(rsp.voteInfo);

            for (int i = 0; i < rsp.voteInfo.childVoteList.Count; i++)
            {
                if (DesignModel == null)
                {
                    return;
                }
                VoteModel item = DesignModel.childVoteList[i];
                item.published = rsp.voteInfo.published;

                if (item.itemList != null)
                {
                    for (int j = 0; j < rsp.voteInfo.childVoteList[i].itemList.Count; j++)
                    {
                        VoteItem voteItem = item.itemList[j];
                        int curIndex;
                        // VoteMateSerial finds the response option with the same sequenceNo and
                        // returns its voter count. curIndex is -1 when no option matches.
                        voteItem.voteCount = VoteMateSerial(voteItem, rsp, i, out curIndex);
                        voteItem.receiveNum = rsp.voteInfo.receiveNum;
                        // Rounds up to one decimal. For example, 7 votes of 30 gives 23.333...,
                        // then ceil(233.33) = 234, then 23.4, shown as "23.4%".
                        double cent = ((double)voteItem.voteCount / (double)rsp.voteInfo.receiveNum) * 100;
                        cent = Math.Ceiling(cent * 10) * 0.1;
                        voteItem.joinPercent = cent.ToString("0.0") + "%";
                        // With no matching response option, the item gets an empty group list and
                        // a share of 0.
                        voteItem.groupList = curIndex < 0 ? (new ObservableCollection<GroupInfo>()) : rsp.voteInfo.childVoteList[i].itemList[curIndex].groupList;
                        voteItem.percent = curIndex < 0 ? 0 : rsp.voteInfo.childVoteList[i].itemList[curIndex].percent;
                    }
                    item.voteList = rsp.voteInfo.childVoteList[i].voteList;
                    item.groupList = rsp.voteInfo.childVoteList[i].groupList;

                    item.receiveNum = rsp.voteInfo.receiveNum;
                    item.answerNum = rsp.voteInfo.childVoteList[i].voteList.Count();

                    item.joinPercent = rsp.voteInfo.childVoteList[i].joinPercent;
                    item.percent = rsp.voteInfo.childVoteList[i].percent;
                    item.voteCount = rsp.voteInfo.childVoteList[i].voteCount;
                }
            }
        }
        #endregion 定时刷新任务


        /// <summary>
        /// 统计模式可调用命令检查
        /// </summary>
        /// <returns></returns>
        private bool TeachModelAllowCommandCanExec()
        {
            // Commands that change the vote are allowed in every teach model except the result
            // teach model.
            return ContextService.AddInDataCtx.TeachModel != TeachModel.ResultTeachModel;
        }

        /// <summary>
        /// 修改当前任务的权限（是否可操作和显示）
        /// </summary>
        /// <param name="operateType">1操作做题权限 2操作返回列表权限 3操作可以显示权限</param>
        /// <param name="isAllow">是否允许</param>
        /// <returns></returns>
        private bool ModifyTaskAuthority(string operateType, bool isAllow)
        {
            // Returns false without a request when no child task is set. Unlike the four-argument
            // overload, this one addresses the publish record by publishId and class.
            if (_teachChildTask == null)
            {
                return false;
            }
            var req = new JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityReq
            {
                publishId = TeachChildTaskInfo.GetPublisthId(this._teachChildTask, _classId),
                classId = _classId, //班级ID
                type = operateType, //1操作做题权限  3操作可以显示权限
                isAllow = isAllow ? "1" : "0"
            };

            string errMsg;
            JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityResp rsp;
            bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityReq, JsonModel.Topic.ModifyTaskAuthority.ModifyTaskAuthorityResp>()
                .GetJsonData(req, out rsp, out errMsg, true);
            if (!result)
            {
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailTryAgain"), true);
            }
            return result;
        }


        /// <summary>
        /// 将TaskFileInfo转换成Resource类型
        /// </summary>
        /// <param name="taskFileInfo"></param>
        /// <returns></returns>
        public JsonModel.ResourceOperate.getResourceList.resource TaskFileConverterToResource(TaskFileInfo taskFileInfo)
        {
            // Copies task file fields one to one, with IsStream sent as "1" or "0". resourcesName
            // is assigned twice and ends up with FileName.
            if (taskFileInfo == null)
            {
                return null;
            }
            var item = new JsonModel.ResourceOperate.getResourceList.resource();
            item.resourcesId = taskFileInfo.ContentId;
            item.resourceCode = taskFileInfo.ContentNo;
            item.resourcesName = taskFileInfo.ContentName;
            item.contentKey = taskFileInfo.ContentKey;
            item.isEncrypt = taskFileInfo.EncryptStates;
            item.fileId = taskFileInfo.FileId;
            item.format = taskFileInfo.Format;
            item.resourcesName = taskFileInfo.FileName;
            item.fileUrl = taskFileInfo.FileUrl;
            item.isStreamFile = taskFileInfo.IsStream ? "1" : "0";
            item.subContentType = taskFileInfo.SubContentType;
            item.resourcesType = taskFileInfo.ContentType;
            item.fileMd5 = taskFileInfo.Md5Code;
            return item;
        }

        /// <summary>
        /// 图片预览
        /// </summary>
        private List<ResourceInfo> GetPictures()
        {
            // Checks each resource of the current child task by format extension, and adds one
            // entry for each that maps to Picture.
            var infos = new List<ResourceInfo>();
            foreach (TaskFileInfo info in TeachChildTask.Resources)
            {
                var type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(FileUtils.GetFileExtNonePoint(info.Format));
                if (type == FormatType.Picture)
                {
                    var rInfo = new ResourceInfo();

                    infos.Add(rInfo);
                }
            }
            return infos;
        }

        public int GetTheme(string voteId)
        {
            // Returns the index of the child vote whose voteId string equals the argument, or 0
            // when none matches.
            for (int i = 0; i < DesignModel.childVoteList.Count; i++)
            {
                if (DesignModel.childVoteList[i].voteId.ToString() == voteId)
                    return i;
            }
            return 0;
        }

        /// <summary>  
        /// 直方图排序
        /// </summary>
        public void SetSort(int judge, string voteId)
        {
            //选项排序
            if (string.IsNullOrEmpty(voteId))
            {
                return;
            }

            var designModel = DesignModel;
            if (designModel == null || designModel.itemList == null)
            {
                return;
            }
            // judge 1 sorts ascending by votes, 2 descending by votes, and 3 back to option order.
            // Both the list and the chart bars are reordered the same way, so they stay in step.
            // OrderBy is stable, so equal counts keep their current order. Any other judge changes
            // nothing but still resets the chart.
            switch (judge)
            {
                case 1:
                    designModel.itemList = CollectionUtils.ToObservableCollection(designModel.itemList.OrderBy(p => p.voteCount));
                    AxisX.Datas = AxisX.Datas.OrderBy(p => p.Value).ToList();
                    break;
                case 2:
                    designModel.itemList = CollectionUtils.ToObservableCollection(designModel.itemList.OrderByDescending(p => p.voteCount));
                    AxisX.Datas = AxisX.Datas.OrderByDescending(p => p.Value).ToList();
                    break;
                case 3:
                    designModel.itemList = CollectionUtils.ToObservableCollection(designModel.itemList.OrderBy(p => p.sequenceNo));
                    // CurIndex holds the option's index in the last response, so this restores
                    // response order. Unmatched options with -1 come first.
                    AxisX.Datas = AxisX.Datas.OrderBy(p => p.CurIndex).ToList();
                    break;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESETBARCAHART);
        }

        #region 获取班级未投票的学生
        /// <summary>
        /// 获取班级未答题的学生
        /// </summary>
        internal List<GroupInfo> GetNonVotingInfo()
        {
            var req = new JsonModel.Vote.VoteRecord.getNonVotingStudentReq()
            {
                voteId = _teachChildTask.ContentId,
                classId = _classId
            };
            TeachTaskPublishClass teachTaskPublishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
            if (teachTaskPublishClass != null)
                req.publishId = teachTaskPublishClass.PublishId;

            JsonModel.Vote.VoteRecord.getNonVotingStudentResp rsp;
            string errMsg;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.Vote.VoteRecord.getNonVotingStudentReq, JsonModel.Vote.VoteRecord.getNonVotingStudentResp>().
                GetJsonData(req, out rsp, out errMsg, true))
            {
                if (rsp.voteInfo == null)
                {
                    return null;
                }
                ObservableCollection<JsonModel.Topic.messageReport> list = null;
                if (rsp.voteInfo.childVoteList == null || rsp.voteInfo.childVoteList.Count < 1)
                {
                    list = rsp.voteInfo.notVotetList;
                }
                else
                {
                    list = rsp.voteInfo.childVoteList[0].notVotetList;
                }
                //根据排序号进行排序
                if (list != null)
                {
                    // Sorting by orderNo first keeps each group's student list in class order,
                    // because Where keeps that order.
                    list = CollectionUtils.ToObservableCollection(list.OrderBy(p => p.orderNo));
                }
                else
                {
                    list = new ObservableCollection<JsonModel.Topic.messageReport>();
                }

                //根据分组进行识别
                var groupIds = list.GroupBy(g => g.groupId).OrderBy(q => q.Key).Select(q => q.Key).ToList();
                var groupInfos = new List<GroupInfo>();
                // If any student has no groupId, or the list is empty, everyone goes into a single
                // group with an empty ID and a blank name. Otherwise there is one group per ID,
                // named after its first student's groupName.
                if (groupIds.Count > 0 && groupIds[0] != null)
                {
                    foreach (string groupItemId in groupIds)
                    {
                        if (groupItemId != null)
                        {
                            GroupInfo groupInfo = new GroupInfo()
                            {
                                groupId = groupItemId,
                                groupName = list.First(o => o.groupId.Equals(groupItemId)).groupName,
                                studentList = list.Where(student => student.groupId.Equals(groupItemId))
                            .Select(student => new StudentInfo { studentId = student.studentId, studentName = student.studentName }).ToList()
                            };
                            groupInfos.Add(groupInfo);
                        }
                    }
                }
                else
                {
                    GroupInfo groupInfo = new GroupInfo()
                    {
                        groupId = "",
                        groupName = " ",
                        studentList = list.Select(student => new StudentInfo { studentId = student.studentId, studentName = student.studentName }).ToList()
                    };
                    groupInfos.Add(groupInfo);
                }

                return groupInfos;
            }
            return null;
        }
        #endregion

        /// <summary>  
        /// 根据分组进行分组
        /// </summary>
        private void SetStudentsByGroup(VoteModel vote)
        {
            foreach (var item in vote.childVoteList)
            {
                item.published = vote.published;
                item.IsLoaded = true;
                item.EditFlag = false;

                #region 投票子项
                if (item.itemList != null)
                {
                    foreach (var voteItem in item.itemList)
                    {
                        voteItem.IsLoaded = true;
                        voteItem.EditFlag = false;
                        // Options with no voter list get a 0.0% share and an empty list, and are
                        // skipped by the grouping below.
                        if (voteItem.voteList == null)
                        {
                            voteItem.joinPercent = "0.0%";
                            voteItem.receiveNum = 10;
                            voteItem.voteList = new ObservableCollection<messageReport>();
                            continue;
                        }
                        //组内成员
                        var groupIds = voteItem.voteList.GroupBy(g => g.groupId).Select(q => q.Key).ToList();
                        // New groups are appended, so entries already in a server-supplied
                        // groupList are kept alongside them.
                        if (voteItem.groupList == null)
                        {
                            voteItem.groupList = new ObservableCollection<GroupInfo>();
                        }
                        foreach (string groupItemId in groupIds)
                        {
                            // Voters with a null groupId go into one unnamed group.
                            if (groupItemId != null)
                            { 
                                voteItem.groupList.Add(new GroupInfo()
                                {
                                    groupId = groupItemId,
                                    groupName = voteItem.voteList.First(o => groupItemId.Equals(o.groupId)).groupName,
                                    studentList = voteItem.voteList.Where(o => groupItemId.Equals(o.groupId))
                                    .Select(student => new StudentInfo { studentId = student.studentId, studentName = student.studentName }).ToList()
                                });
                            }
                            else
                            {
                                voteItem.groupList.Add(new GroupInfo()
                                {
                                    studentList = voteItem.voteList.Where(student => student.groupId == null)
                                .Select(student => new StudentInfo { studentId = student.studentId, studentName = student.studentName }).ToList()
                                }
                                    );
                            }
                        }
                        voteItem.receiveNum = vote.receiveNum;
                        voteItem.voteCount = voteItem.voteList.Count;
                        double cent = ((double)voteItem.voteList.Count / (double)vote.receiveNum) * 100;
                        cent = Math.Ceiling(cent * 10) * 0.1;
                        voteItem.joinPercent = cent.ToString("0.0") + "%";
                    }
                #endregion

                #region 投票母项
                    // This part runs only inside the non-null itemList branch. A child without
                    // options gets no voter list, groups or answer count here.
                    if (item.voteList == null)
                    {
                        item.voteList = new ObservableCollection<messageReport>();
                    }
                    foreach (var vitem in item.itemList)
                    {
                        if (vitem.voteList != null)
                        {
                            foreach (var messageReport in vitem.voteList)
                            {
                                // Deduplicates by studentId, so a student who picked several
                                // options counts once. For example, option A has s1 and s2, and
                                // option B has s2 and s3: the child's voters are s1, s2, s3, and
                                // answerNum is 3.
                                if (!item.voteList.Any(o => o.studentId == messageReport.studentId))
                                {
                                    item.voteList.Add(messageReport);
                                }
                            }
                        }
                    }
                    var groupIds2 = item.voteList.GroupBy(g => g.groupId).Select(q => q.Key).ToList();
                    //组内成员
                    if (item.groupList == null)
                    {
                        item.groupList = new List<GroupInfo>();
                    }
                    foreach (string gId in groupIds2)
                    {
                        if (gId != null)
                        {
                            item.groupList.Add(new GroupInfo()
                            {
                                groupId = gId,
                                groupName = item.voteList.First(o => gId.Equals(o.groupId)).groupName,
                                studentList = item.voteList.Where(report => gId.Equals(report.groupId))
                                         .Select(report => new StudentInfo { studentId = report.studentId, studentName = report.studentName }).ToList()
                            });
                        }
                        else
                        {
                            item.groupList.Add(new GroupInfo()
                            {
                                studentList = item.voteList.Where(report => report.groupId == null)
                                .Select(report => new StudentInfo { studentId = report.studentId, studentName = report.studentName }).ToList()
                            });
                        }
                    }
                    item.receiveNum = vote.receiveNum;
                    item.answerNum = item.voteList.Count();
                    // Same one-decimal round-up as for options, measured with distinct voters
                    // against receivers.
                    double joinPercent = ((double)item.answerNum / (double)item.receiveNum) * 100;
                    joinPercent = Math.Ceiling(joinPercent * 10) * 0.1;
                    item.joinPercent = joinPercent.ToString("0.0") + "%";
                }
                #endregion
            }
        }

        /// <summary>
        /// 统计方式
        /// </summary>
        private int VoteMateSerial(VoteItem item, GetStudentVoteRsp recordResp, int childIndex, out int curIndex)
        {

            var choice = recordResp.voteInfo.childVoteList[childIndex];
            if (choice != null && choice.itemList != null)
            {
                for (int i = 0; i < choice.itemList.Count; i++)
                {
                    if (item.sequenceNo == choice.itemList[i].sequenceNo)
                    {
                        curIndex = i;
                        return choice.itemList[i].voteList.Count;
                    }
                }
            }
            curIndex = -1;
            return 0;
        }

        /// <summary>
        /// 获取投票任务记录信息
        /// </summary>
        public void GetVoteRecordData()
        {
            var voteRecordSvr = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentVoteReq, GetStudentVoteRsp>();
            string errMsg;
            GetStudentVoteRsp rsp;
            GetStudentVoteReq req = new GetStudentVoteReq()
            {
                voteId = _teachChildTask.ContentId,
                classId = _classId
            };
            //过滤指定班级或组发送的投票任务
            TeachTaskPublishClass teachTaskPublishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
            if (teachTaskPublishClass != null)
                req.publishId = teachTaskPublishClass.PublishId;


            if (!voteRecordSvr.GetJsonData(req, out rsp, out errMsg, true) || rsp == null || rsp.voteInfo == null)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, errMsg, "投票任务记录刷新失败了！");
                return;
            }



            // FirstBegin follows the first child's commitVoteSum: it is false as soon as any vote
            // is committed.
            if (rsp.voteInfo.childVoteList != null && rsp.voteInfo.childVoteList.Count > 0 && rsp.voteInfo.childVoteList[0].commitVoteSum > 0)
            {
                FirstBegin = false;
            }
            else
            {
                FirstBegin = true;//不允许学生再提交答案了
            }
            // From here on rsp.voteInfo is the first child. If that child has no children of its
            // own, the wrapping step below makes it its own only child.
            if (rsp.voteInfo.childVoteList != null && rsp.voteInfo.childVoteList.Count > 0)
            {
                rsp.voteInfo = rsp.voteInfo.childVoteList[0];
            }

            // Only the first load adopts the response object. After that the same instance is
            // updated, so existing bindings to DesignModel keep working.
            if (this.DesignModel == null)
            {
                this.DesignModel = rsp.voteInfo;
            }
            // Share flags are taken from the server each time, so the share toggle commands start
            // from the server's state.
            DesignModel.shareResult = rsp.publishVoteInfo.shareResult;
            DesignModel.shareItemStatistic = rsp.publishVoteInfo.shareItemStatistic;
            //记录总数
            rsp.voteInfo.receiveNum = 0;
            if (rsp.receiveList != null)
            {
                rsp.voteInfo.receiveNum += rsp.receiveList.Count();
            }
            if (rsp.receiveFailedList != null)
            {
                rsp.voteInfo.receiveNum += rsp.receiveFailedList.Count();
                rsp.voteInfo.failedNum = rsp.receiveFailedList.Count();
            }
            if (DesignModel == null)
            {
                return;
            }
            // Copied on every load. AutoRefresh reads this status to decide whether polling
            // continues.
            DesignModel.status = rsp.publishVoteInfo.status;
            if (rsp.voteInfo.childVoteList == null)
            {
                rsp.voteInfo.childVoteList = new ObservableCollection<VoteModel>();
                rsp.voteInfo.childVoteList.Add(rsp.voteInfo);
            }
            SetStudentsByGroup(rsp.voteInfo);
            //X轴代表进度数据源
            AxisX.Datas.Clear();
            //Y轴进度数据源
            AxisY.Titles.Clear();
            for (int i = 0; i < rsp.voteInfo.childVoteList.Count; i++)
            {
                int maxValue = 0;
                if (DesignModel == null)
                {
                    return;
                }
                // The model written to is always DesignModel itself, whatever the child index, and
                // its itemList is read by position j.
                VoteModel item = DesignModel;
                item.published = rsp.voteInfo.published;

                if (item.itemList != null)
                {
                    // Bar width depends on the option count: above 12 options each bar is 35 wide,
                    // otherwise 145 - 9 × count. For example, 4 options give 109 and 12 give 37.
                    int count = rsp.voteInfo.childVoteList[i].itemList.Count;
                    for (int j = 0; j < rsp.voteInfo.childVoteList[i].itemList.Count; j++)
                    {
                        AxisXDataModel data = new AxisXDataModel();
                        VoteItem voteItem = item.itemList[j];
                        int curIndex = 0;
                        // curIndex gets the position of the option with the same sequenceNo in the
                        // response child. It feeds the groups, share and voter list below, and the
                        // chart's CurIndex used by SetSort.
                        voteItem.voteCount = VoteMateSerial(voteItem, rsp, i, out curIndex);
                        voteItem.receiveNum = rsp.voteInfo.receiveNum;
                        //选项占比计算
                        double cent = ((double)voteItem.voteCount / (double)rsp.voteInfo.receiveNum) * 100;

                        cent = Math.Ceiling(cent * 10) * 0.1;
                        voteItem.joinPercent = cent.ToString("0.0") + "%";
                        //获取选中的组信息（交卷的学生）
                        voteItem.groupList = curIndex < 0 ? new ObservableCollection<GroupInfo>() : rsp.voteInfo.childVoteList[i].itemList[curIndex].groupList;
                        voteItem.percent = curIndex < 0 ? 0 : rsp.voteInfo.childVoteList[i].itemList[curIndex].percent;
                        //初始化直方图数据
                        voteItem.voteList = curIndex < 0 ? new ObservableCollection<messageReport>() : rsp.voteInfo.childVoteList[i].itemList[curIndex].voteList;

                        voteItem.voteType = item.voteType;
                        //计划用sequenceNo做X轴分类的数据
                        if (voteItem.voteType.Equals("1"))
                        {
                            data.Name = "选项" + voteItem.sequenceNo;
                        }
                        else
                        {
                            data.Name = voteItem.score + LanguageFactory.GetStringByKey("GlobalLanguage_Score");
                        }
                        data.Value = voteItem.voteCount;
                        if (count > 12)
                        {
                            data.BarWidth = 35;
                        }
                        else
                        {
                            data.BarWidth = 145 - count * 9;
                        }
                        data.Tag = voteItem;
                        data.CurIndex = curIndex;
                     
                        if (maxValue < voteItem.voteCount)
                        {
                            maxValue = voteItem.voteCount;
                        }
                        AxisX.Datas.Add(data);
                    }
                    BarChartMaxWidth = 2000;

                    #region 初始化直方图Y轴
                    // Rounds the axis top up to a multiple of 5, and an all-zero chart gets 5. For
                    // example, a maximum of 7 becomes 10, giving step 2 and ticks 0, 2, 4, 6, 8,
                    // 10. A maximum of 0 becomes 5, giving ticks 0 to 5.
                    while (maxValue % 5 != 0 || maxValue == 0)
                    {
                        maxValue++;
                    }
                    int Yrange = 5;
                    Yrange = maxValue / 5;
                    for (int i1 = 0; i1 < 6; i1++)
                    {
                        AxisYDataModel y = new AxisYDataModel();
                        y.Value = i1 * Yrange;
                        y.Name = y.Value.ToString();
                        AxisY.Titles.Add(y);
                    }
                    // The chart is told to reset only after both axes are rebuilt, so it redraws
                    // from complete data.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESETBARCAHART);
                    #endregion

                    item.voteList = rsp.voteInfo.childVoteList[i].voteList;
                    item.groupList = rsp.voteInfo.childVoteList[i].groupList;
                    item.receiveNum = rsp.voteInfo.receiveNum;
                    item.answerNum = rsp.voteInfo.childVoteList[i].voteList.Count();
                    // Non-voters are the receivers counted above minus the distinct voters from
                    // SetStudentsByGroup.
                    item.notAnswerNum = item.receiveNum - item.answerNum;
                    item.joinPercent = rsp.voteInfo.childVoteList[i].joinPercent;
                    item.percent = rsp.voteInfo.childVoteList[i].percent;
                    item.voteCount = rsp.voteInfo.childVoteList[i].voteCount;
                }
            }
        }

        public string GetPublishId()
        {
            // The publish record of the current child task for the current class, the same one the
            // share and authority requests use.
            return TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId);
        }

        public void SetClassId(string classId)
        {
            // Must be called before SetChildTaskInfo, whose data load picks the publish record by
            // this class.
            _classId = classId;
        }

        public void SetIsAnswerView(bool isAnswerView)
        {
            // Rebuilds TaskSettingInfo at once. Calling it after SetChildTaskInfo lets the summary
            // include the applicable objects loaded there.
            _isAnswerView = isAnswerView;
            InitSettingInfo();
        }

        /// <summary>  
        /// 获取任务发布状态
        /// </summary>
        private void InitPublishStatus(string s = "")
        {
            // Does nothing when no parent task is set. An empty argument means reading the status
            // from the child task for the current class.
            if (TeachTaskInfo == null)
            {
                return;
            }
            string status = s;
            if (status == "")
            {
                status = TeachChildTaskInfo.GetStatus(_teachChildTask, _classId);
            }

            // Mapping: "1" is NoPublish, "2" FaSong, "3" DoTask, "4" Stop, and any other value
            // NoPublish.
            switch (status)
            {
                case "1":
                    TeachTaskPublishStatus = TeachTaskPublishStatus.NoPublish;
                    break;
                case "2"://分发
                    TeachTaskPublishStatus = TeachTaskPublishStatus.FaSong;
                    break;
                case "3":
                    TeachTaskPublishStatus = TeachTaskPublishStatus.DoTask;
                    break;
                case "4":
                    TeachTaskPublishStatus = TeachTaskPublishStatus.Stop;
                    break;
                default://未分发
                    TeachTaskPublishStatus = TeachTaskPublishStatus.NoPublish;
                    break;

            }
        }

        /// <summary>  
        /// 获取任务适用对象
        /// </summary>
        private ObservableCollection<TeachTaskApplicableObjectInfo> GetTaskApplicableObjectInfos()
        {
            // The request addresses the subtask by course task ID, subtask ID and second activity
            // type, not by class, so every class comes back.
            GetSubTaskGroupInfoReq req = new GetSubTaskGroupInfoReq();
            req.courseTaskId = TeachChildTask.CourseTaskId; //课程活动id
            req.subCourseTaskId = TeachChildTask.TaskId;  //子任务ID
            req.secondActivityType = TeachChildTask.SecondTeachTaskType;

            GetSubTaskGroupInfoResp rsp;
            string errMsg;

            ObservableCollection<TeachTaskApplicableObjectInfo> list = new AsyncObservableCollection<TeachTaskApplicableObjectInfo>();
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubTaskGroupInfoReq, GetSubTaskGroupInfoResp>().GetJsonData(req, out rsp, out errMsg, true))
            {
                // The allow list is reset only when the request succeeds. It then collects every
                // student of every group in every class. On failure the method logs, returns an
                // empty list and leaves the allow list as it was.
                allowStudentIdList = new List<string>();
                if (rsp == null || rsp.classList == null)
                {
                    return list;
                }
                foreach (RalmeNix.JsonModel.Task.CommonModel.TaskSaveClass taskClass in rsp.classList)
                {
                    TeachTaskApplicableObjectInfo applicableObjectInfo = new TeachTaskApplicableObjectInfo();

                    applicableObjectInfo.ClassId = taskClass.classId;
                    applicableObjectInfo.PublishId = taskClass.publishId;
                    // "1" means true. Null, empty or any other value means false. The same rule
                    // applies to publishType.
                    applicableObjectInfo.IsGroup = string.IsNullOrEmpty(taskClass.isGroup) ? false : (taskClass.isGroup == "1");
                    applicableObjectInfo.IsResourceGroup = string.IsNullOrEmpty(taskClass.publishType) ? false : (taskClass.publishType == "1");

                    if (taskClass.groupList != null)
                    {
                        foreach (RalmeNix.JsonModel.Task.CommonModel.TaskGroup taskGroup in taskClass.groupList)
                        {
                            TeachTaskApplicableGroupInfo applicableGroupInfo = new TeachTaskApplicableGroupInfo();
                            applicableGroupInfo.GroupId = taskGroup.groupId;
                            if (taskGroup.student4GroupList != null)
                            {
                                List<TeachTaskApplicableStudentInfo> studentInfos = new List<TeachTaskApplicableStudentInfo>();
                                foreach (RalmeNix.JsonModel.Task.CommonModel.TaskGroupStudent taskStudent in taskGroup.student4GroupList)
                                {
                                    TeachTaskApplicableStudentInfo studentInfo = new TeachTaskApplicableStudentInfo();
                                    studentInfo.StudentId = taskStudent.studentId;
                                    studentInfos.Add(studentInfo);
                                    allowStudentIdList.Add(studentInfo.StudentId);
                                }
                                applicableGroupInfo.StudentInfos = studentInfos;
                            }
                            if (taskGroup.resourceList != null)
                            {
                                List<TeachTaskApplicableResourceInfo> resourceInfos = new List<TeachTaskApplicableResourceInfo>();
                                foreach (RalmeNix.JsonModel.Task.CommonModel.TaskGroupResource taskResource in taskGroup.resourceList)
                                {
                                    TeachTaskApplicableResourceInfo resourceInfo = new TeachTaskApplicableResourceInfo();
                                    resourceInfo.ContentId = taskResource.contentId;
                                    resourceInfo.ContentType = taskResource.contentType;
                                    resourceInfos.Add(resourceInfo);
                                }
                                applicableGroupInfo.ResourceInfos = resourceInfos;
                            }
                            applicableObjectInfo.GroupInfos.Add(applicableGroupInfo);
                        }
                    }
                    list.Add(applicableObjectInfo);
                }
            }
            else
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取子任务适用对象详情出错", errMsg, "");
            }
            return list;
        }
        /// <summary>  
        /// 初始化适用对象
        /// </summary>
        private void InitApplicableObject()
        {
            // The server is queried only when the child task carries no applicable objects.
            // Otherwise its own list is reused and allowStudentIdList is rebuilt from it.
            if (!TeachChildTask.TeachTaskApplicableObjectInfos.Any())
            {
                TeachTaskApplicableObjectInfos = GetTaskApplicableObjectInfos();
            }
            else
            {
                TeachTaskApplicableObjectInfos = TeachChildTask.TeachTaskApplicableObjectInfos;
                // Flattens every group's students in every applicable object into the allow list,
                // replacing the previous list.
                allowStudentIdList = TeachChildTask.TeachTaskApplicableObjectInfos.SelectMany(a => a.GroupInfos)
                    .SelectMany(g => g.StudentInfos).Select(s => s.StudentId).ToList();
            }
        }

        /// <summary>  
        /// 初始化任务设置信息
        /// </summary>
        private void InitSettingInfo()
        {
            // The summary is cleared first, so without a parent task it stays empty.
            TaskSettingInfo = string.Empty;

            if (TeachTaskInfo == null)
            {
                return;
            }

            string fg = "  /  ";//分割

            // The language check picks Chinese or English enum text for the task type, and a
            // full-width or ASCII colon for the status label.
            bool bChinese = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN;
            string taskType = LanguageFactory.GetStringByKey("GlobalLanguage_TaskType");
            string typeValue = bChinese ? TeachTaskInfo.TeachTaskType.EnumToString() : TeachTaskInfo.TeachTaskType.EnumToEnglishString();
            taskType += typeValue;

            // Each segment ends with the separator, so the parts read as type / active time /
            // answer time / classes or objects.
            TaskSettingInfo += (taskType + fg);

            string taskLimit = LanguageFactory.GetStringByKey("GlobalLanguage_TaskLimitation");
            // An active-time window is shown as start and end to the minute. The answer-time part
            // below shows minutes or no limit.
            if (TeachTaskInfo.IsActiveTimeNoLimit)
            {
                taskLimit += LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit");
            }
            else
            {
                taskLimit += TeachTaskInfo.ActiveStartTime.ToString("yyyy-MM-dd HH:mm") + LanguageFactory.GetStringByKey("Vote_To2") + TeachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
            }
            TaskSettingInfo += (taskLimit + fg);

            string answerLimit = LanguageFactory.GetStringByKey("GlobalLanguage_ReplyTimef");
            if (TeachChildTask.IsAnswerTimeNoLimit)
            {
                answerLimit += LanguageFactory.GetStringByKey("GlobalLanguage_NoLimit");
            }
            else
            {
                answerLimit += TeachChildTask.AnswerTime + LanguageFactory.GetStringByKey("GlobalLanguage_Mins");
            }
            TaskSettingInfo += (answerLimit + fg);

            if (_isAnswerView)
            {
                // In answer view only the current class is described. Without a matching
                // applicable object, the summary stops after the answer-time part.
                TeachTaskApplicableObjectInfo applicable = TeachTaskApplicableObjectInfos.FirstOrDefault(a => !string.IsNullOrEmpty(_classId) && a.ClassId == _classId);
                if (applicable != null)
                {
                    TeachTaskSuitClass suitClass = TeachTaskInfo.SuitClasses.FirstOrDefault(c => c.ClassId == applicable.ClassId);
                    string className = "";
                    string cVisual = "";
                    if (suitClass != null)
                    {
                        className = suitClass.ClassName;
                        cVisual = suitClass.IsVisiable ? LanguageFactory.GetStringByKey("TeachTaskPlayer_Show") : LanguageFactory.GetStringByKey("TeachTaskPlayer_Hide");
                    }
                    string suitableObj = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableObject");
                    if (applicable.GroupInfos.Any())
                    {
                        string groupCount;
                        int ncount = 0;
                        // For a personal task that is not a resource group, students are counted
                        // across all groups. Otherwise the count is the number of groups.
                        if (IsPersonalTask && !applicable.IsResourceGroup)
                        {
                            foreach (TeachTaskApplicableGroupInfo groupInfo in applicable.GroupInfos)
                            {
                                ncount += groupInfo.StudentInfos.Count;
                            }
                            groupCount = className + (string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalPeopleFormat"), ncount));
                        }
                        else
                        {
                            ncount = applicable.GroupInfos.Count;
                            groupCount = className + (string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalGroupFormat"), ncount));
                        }
                        suitableObj += groupCount;
                    }
                    TaskSettingInfo += suitableObj;
                    // The status suffix appears only when the class was found among the suitable
                    // classes, since cVisual stays empty otherwise.
                    if (!string.IsNullOrEmpty(cVisual))
                    {
                        string mh = bChinese ? "：" : ":";
                        TaskSettingInfo += (fg + LanguageFactory.GetStringByKey("GlobalLanguage_Status") + mh + cVisual);
                    }
                }
            }
            else
            {
                TeachTaskSuitClass suitClass = TeachTaskInfo.SuitClasses.FirstOrDefault(c => c.ClassId == _classId);

                string suitClasses = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableClass");
                // Lists every suitable class with a visibility marker, separated by commas, with
                // no comma after the last one.
                for (int cls = 0; cls < TeachTaskInfo.SuitClasses.Count; cls++)
                {
                    string visual = TeachTaskInfo.SuitClasses[cls].IsVisiable ? "(显示)" : "(不显示)";
                    if (cls == TeachTaskInfo.SuitClasses.Count - 1)
                    {
                        suitClasses += (TeachTaskInfo.SuitClasses[cls].ClassName + visual);
                    }
                    else
                    {
                        suitClasses += (TeachTaskInfo.SuitClasses[cls].ClassName + visual) + ",";
                    }
                }
                TaskSettingInfo += (suitClasses + fg);

                string suitableObj = LanguageFactory.GetStringByKey("GlobalLanguage_SuitableObject");
                for (int i = 0; i < TeachTaskApplicableObjectInfos.Count; i++)
                {
                    // Objects without groups add nothing to the text.
                    if (!TeachTaskApplicableObjectInfos[i].GroupInfos.Any())
                    {
                        continue;
                    }
                    TeachTaskSuitClass suitClass2 = TeachTaskInfo.SuitClasses.FirstOrDefault(c => c.ClassId == TeachTaskApplicableObjectInfos[i].ClassId);
                    string className = "";
                    if (suitClass2 != null)
                    {
                        className = suitClass2.ClassName;
                    }
                    string groupCount;
                    int ncount = 0;
                    // In this branch the people count uses only the first group's students.
                    if (IsPersonalTask && !TeachTaskApplicableObjectInfos[i].IsResourceGroup)
                    {
                        ncount = TeachTaskApplicableObjectInfos[i].GroupInfos[0].StudentInfos.Count;
                        groupCount = className + (string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalPeopleFormat"), ncount));
                    }
                    else
                    {
                        ncount = TeachTaskApplicableObjectInfos[i].GroupInfos.Count;
                        groupCount = className + (string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_TotalGroupFormat"), ncount));
                    }
                    if (i == TeachTaskApplicableObjectInfos.Count - 1)
                    {
                        suitableObj += groupCount;
                    }
                    else
                    {
                        suitableObj = suitableObj + groupCount + ",";
                    }
                }
                TaskSettingInfo += suitableObj;
            }
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Sets the field without a change notification. Must come before SetChildTaskInfo,
            // which reads the task's category and show type.
            _teachTaskInfo = teachTaskInfo;
        }
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // Order matters: the flags need the parent task, the synchronous data load needs the
            // child task and class, and the applicable objects fill the allow list that
            // SendVoteResult checks.
            _teachChildTask = teachChildTaskInfo;
            IsPersonalTask = TeachTaskInfo.TeachTaskCategory == TeachTaskCategory.Personal;
            IsOperatorVisiable = !(_teachTaskInfo.TeachTaskShowType == TeachTaskShowType.VoteFeedback);//自由投票反馈不要菜单 
            GetVoteRecordData();
            InitPublishStatus("");
            InitApplicableObject();
        }

        /// <summary>
        /// 发送投票结果
        /// </summary>
        /// <param name="parm"></param>
        public void SendVoteResult(AnswerDeviceMessager parm)
        {
            // Takes one answer-device message and forwards it as a vote for the device's student.
            string answerInfo = parm.AnswerInfo;
            string deviceId = parm.DeviceId;


            string studentId = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService().GetStudentIdByDeviceId(deviceId);

            // Skipped when the device was already forwarded, when there is no allow list, or when
            // the device's student is not on it.
            if (deviceList.Contains(deviceId) || allowStudentIdList == null || !allowStudentIdList.Contains(studentId))
            {

            }
            else
            {
                // Each ASCII byte minus 64 is appended with a trailing comma. For example, "AC"
                // becomes "1,3,", which is sent as the vote's sequenceNo.
                byte[] bytes = Encoding.ASCII.GetBytes(answerInfo);
                answerInfo = "";
                foreach (byte obj in bytes)
                {
                    answerInfo += (obj - 64).ToString() + ",";
                }

                // The device is recorded before the request is sent, and the request's result is
                // not checked. Whatever the outcome, later answers from that device are skipped
                // until Loaded clears the list.
                deviceList.Add(deviceId);

                SendMyVoteInfoReq req = new SendMyVoteInfoReq();
                req.publishId = TeachChildTaskInfo.GetPublisthId(this._teachChildTask, _classId);
                req.voteId = TeachChildTask.ContentId;
                ChildVote childVote = new ChildVote();
                childVote.sequenceNo = answerInfo;
                childVote.userId = studentId;
                // The vote ID comes from DesignModel, so data must have been loaded before device
                // answers arrive.
                childVote.voteId = DesignModel.voteId;
                req.childVoteList = new List<ChildVote>();
                req.childVoteList.Add(childVote);

                var voteSVR = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendMyVoteInfoReq, JsonModel.Vote.SendMyVoteInfo.SendMyVoteInfoResp>();

                JsonModel.Vote.SendMyVoteInfo.SendMyVoteInfoResp rsp = new JsonModel.Vote.SendMyVoteInfo.SendMyVoteInfoResp();
                string errMsg = "";

                voteSVR.GetJsonData(req, out rsp, out errMsg, true);
            }

        }

        public void Loaded()
        {
            // Clearing the list lets every device submit once again.
            deviceList.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
