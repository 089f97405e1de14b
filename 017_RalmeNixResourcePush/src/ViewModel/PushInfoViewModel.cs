/*
 * Drives the teacher's view of one pushed task. It takes the task record from the resource info,
 * polls the server for student answers, and turns each response into chart counts and per-group
 * student lists. SetResourceInfo has to run first, because the requests key on
 * SelectTaskRecord.courseRecordId. A one-shot five-second timer is re-armed after each answer
 * callback, so polling goes on until the task is ended or StopTimerCommand runs, and it only
 * queries while this window is the top layer. For picture pushes, students flagged in the list can
 * be sent to a side-by-side comparison view, and that selection is reapplied after each refresh.
 */
using System;
using System.Collections.Generic;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using AddinService.Model.Xmpp;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using RalmeNix.JsonModel.ResourceOperate.endContentPut;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.Topic.ModifyTaskAuthority;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.ResourceConverter;
using RalmeNix.ResourcePush.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Models;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;


namespace RalmeNix.ResourcePush.ViewModel
{
    /// <summary>
    ///  ppt批阅
    /// </summary>
    [ResourceContract(UsageEnvironment = ResourceEnvironment.Class, TypeHot = HotType.PushInfo, ShowType = ResourceShowType.Window)]
    [ResourceContract(UsageEnvironment = ResourceEnvironment.Home, TypeHot = HotType.PushInfo, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.PROJECT_XMPPRESOURCE, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Task)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Task)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    public class PushInfoViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable
    {
        #region 定时刷新

        /// <summary>
        /// One-shot polling timer. The first SearchStudentAnswer that has a task record creates it,
        /// the answer callback re-arms it, and StopTime sets it back to null.
        /// </summary>
        private Timer _refushTime;
        /// <summary>
        ///     结束状态
        /// </summary>
        private bool IsEnd { get; set; }

        /// <summary>
        /// Lock object for IsThisTopMost, which OnTopLayerChange writes and the timer's Elapsed
        /// handler reads. It is the view model instance itself, so any other lock taken on this
        /// instance contends with it.
        /// </summary>
        private object SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// True while this window is the top layer. The timer handler only polls the server while
        /// this holds; otherwise it just re-arms the timer.
        /// </summary>
        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }
            private set
            {
                lock (SyncRoot)
                {
                    _isThisTopMost = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// The task record whose courseRecordId keys the answer, resend, permission and end
        /// requests; SetResourceInfo sets it.
        /// </summary>
        private OutdatedCourseRecord _selectTaskRecord;
        /// <summary>
        ///     旧任务记录信息
        /// </summary>
        public OutdatedCourseRecord SelectTaskRecord
        {
            get { return _selectTaskRecord; }
            set
            {
                _selectTaskRecord = value;
                // Shows the comparison entry only for a picture push in the Home environment, and
                // never hides it again. Example: isPictruePush true in Home gives Visible, while
                // in TeachCenter the current value stays as it is.
                if (_selectTaskRecord.isPictruePush && ContextService.AddInDataCtx.Environment == ResourceEnvironment.Home)
                {
                    IsCanRatioVisibility = Visibility.Visible;
                }
                RaisePropertyChanged("SelectTaskRecord");
            }
        }
        /// <summary>
        /// Starts true, so timer ticks poll before any top-layer change has been reported.
        /// </summary>
        private bool _isThisTopMost = true;

        /// <summary>
        /// Loading overlay. Only manual refreshes show it, and it is hidden after every response.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        private GetContentPutAnswerResp _contentPutAnswerResp;
        /// <summary>
        ///     统计结果
        /// </summary>
        private ObservableCollection<ContentPutGroupInfo> _contentPutGroupList;
        private ObservableCollection<AiChartItemData> _studentState;
        /// <summary>
        /// Kept as the server's raw string; "0" keeps the resend button hidden.
        /// </summary>
        private string _failReciveCount = "0";
        private bool _isGroupPush;
        private Visibility repeatSubmitVisibility;
        private Visibility _republishVisibility = Visibility.Collapsed;
        /// <summary>
        ///     2016-1-19 18:52:44
        ///     信息刷新
        /// </summary>
        private ICommand _refushCommand;

        /// <summary>
        /// Holds "0" or the server's canResubmit value, and falls back to "0" whenever a fetch
        /// fails.
        /// </summary>
        private string _isRepeatSubmitCheck = "0";
        /// <summary>
        /// Busy flag. While a request is outstanding, SearchStudentAnswer returns without sending
        /// another, so a manual refresh and a timer tick cannot overlap.
        /// </summary>
        private bool _isRefushing;
        /// <summary>
        ///     再次发送
        /// </summary>
        private ICommand _pushAgainCommand;
        /// <summary>
        ///     是否允许修改作业权限
        /// </summary>
        private ICommand _setTaskCanResubmitCommand;


        /// <summary>
        ///     图片PPT批阅显示相关命令
        /// </summary>

        private ObservableCollection<MessageReport> _selectedStudentList;
        private ICommand _answerRatioCommand;
        private ICommand _selStuStatusCommand;
        private ICommand _cancelChoiceCommand;
        private ICommand _startRatioCommand;
        private ICommand _closeCommand;
        private int _visibleCount = 2;
        private int _collapsedCount = 1;
        /// <summary>
        ///     资源回收处理
        /// </summary>
        private bool _isDispose;
        private ICommand _stopTimerCommand;

        #region 静态参数

        /// <summary>
        /// Id of the chart slice the user picked: "3" answered, "2" not answered, "1" not received,
        /// "0" not participating. These match the FilterStatus values; null or empty means no
        /// filter.
        /// </summary>
        private string _chartSelectedItemId;
        /// <summary>
        ///     结束操作栏是否可见
        /// </summary>
        private Visibility _enabledVisible;
        /// <summary>
        ///     结束操作
        /// </summary>
        private ICommand _endActionCommand;
        private Visibility _isCanRatioVisibility = Visibility.Collapsed;
        private Visibility _answerRatioVisibility = Visibility.Collapsed;

        #endregion

        /// <summary>
        /// Registers for the message sent after the resource is deleted, so the window closes
        /// through the same path as the close button.
        /// </summary>
        public PushInfoViewModel()
        {
            //初始化资源包时为VM提供一个关闭命令
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                .Register(AddinService.Message.SystemMsg.MSG_CLOSERESOURCEWINAFTERDELETED, CloseCommandExecute, this);
        }


        /// <summary>
        ///     结束操作栏是否可见
        /// </summary>
        public Visibility EnabledVisible
        {
            get { return _enabledVisible; }
            set
            {
                _enabledVisible = value;
                RaisePropertyChanged("EnabledVisible");
            }
        }


        /// <summary>
        ///     加载中是否可见
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }
        /// <summary>
        ///     作答结果
        /// </summary>
        public GetContentPutAnswerResp ContentPutAnswerResp
        {
            get { return _contentPutAnswerResp; }
            set
            {
                _contentPutAnswerResp = value;
                RaisePropertyChanged("ContentPutAnswerResp");
            }
        }

        /// <summary>
        ///     统计结果
        /// </summary>
        public ObservableCollection<ContentPutGroupInfo> ContentPutGroupList
        {
            // Created lazily, so callers can enumerate the list or read Count without a null
            // check; the answer callback uses Count == 0 to tell the first load from later merges.
            get { return _contentPutGroupList ?? (_contentPutGroupList = new ObservableCollection<ContentPutGroupInfo>()); }
            set
            {
                _contentPutGroupList = value;
                RaisePropertyChanged("ContentPutGroupList");
            }
        }

        /// <summary>
        ///     失败接收数
        /// </summary>
        public string FailReciveCount
        {
            get { return _failReciveCount; }
            set
            {
                _failReciveCount = value;
                // Any value other than exactly "0" shows the resend button; for example "3" gives
                // Visible.
                RepublishVisibility = value.Equals("0") ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("FailReciveCount");
            }
        }

        /// <summary>
        ///     再次发送按钮是否可见
        /// </summary>
        public Visibility RepublishVisibility
        {
            get { return _republishVisibility; }
            set
            {
                _republishVisibility = value;
                RaisePropertyChanged("RepublishVisibility");
            }
        }
        /// <summary>
        ///     百分比数据
        /// </summary>
        public ObservableCollection<AiChartItemData> StudentState
        {
            get { return _studentState ?? (_studentState = new ObservableCollection<AiChartItemData>()); }
            set
            {
                _studentState = value;
                RaisePropertyChanged("StudentState");
            }
        }

        /// <summary>
        ///     是否是组任务推送
        /// </summary>
        public bool IsGroupPush
        {
            get { return _isGroupPush; }
            set
            {
                _isGroupPush = value;
                RaisePropertyChanged("IsGroupPush");
            }
        }
        /// <summary>
        ///     重复上传是否可见
        /// </summary>
        public Visibility RepeatSubmitVisibility
        {
            // Once the task is ended, the control stays hidden. Otherwise it is shown only when
            // the content module's ReSubmit function is loaded and the record's format allows
            // repeat submission.
            get
            {
                if (IsEnd)
                {
                    return Visibility.Collapsed;
                }
                var reSubmitVisibility =
                ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.P_Content]
                   .FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.ReSubmit].IsLoad ? Visibility.Visible : Visibility.Collapsed;
                // Format rules can only hide the control here; a missing record or an empty format
                // keeps the configuration's result.
                if (reSubmitVisibility == Visibility.Visible)
                {
                    if (SelectTaskRecord != null)
                    {
                        if (!string.IsNullOrEmpty(SelectTaskRecord.format))
                        {
                            if (NormalResourceHelper.CanNotRepeatSubmit(SelectTaskRecord.format))
                            {
                                reSubmitVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
                return reSubmitVisibility;
            }
            set
            {
                repeatSubmitVisibility = value;
                RaisePropertyChanged("RepeatSubmitVisibility");
            }
        }

        /// <summary>
        ///     是否可重复上传
        /// </summary>
        public string IsRepeatSubmitCheck
        {
            get { return _isRepeatSubmitCheck; }
            set
            {
                _isRepeatSubmitCheck = value;
                RaisePropertyChanged("IsRepeatSubmitCheck");
            }
        }

        /// <summary>
        ///     刷新
        /// </summary>
        public ICommand RefushCommand
        {
            get
            {
                // Manual refresh: isAutoRefush stays false, so the loading indicator is shown.
                return _refushCommand ??
                       (_refushCommand =
                           new RelayCommand(() => { SearchStudentAnswer(); }));
            }
        }
        public bool IsRefushing
        {
            get { return _isRefushing; }
            set
            {
                _isRefushing = value;
                RaisePropertyChanged("IsRefushing");
            }
        }

        /// <summary>
        ///     查询学生作答结果
        /// </summary>
        private void SearchStudentAnswer(bool isAutoRefush = false)
        {
            // A refresh already in flight makes this call a no-op.
            if (_isRefushing)
                return;
            _isRefushing = true;
            if (SelectTaskRecord != null)
            {
                // Created once with AutoReset false, so it fires a single time per Start.
                // SearchStudentAnswerCallBack restarts it after each response, which puts five
                // seconds between the end of one request and the start of the next.
                if (_refushTime == null)
                {
                    _refushTime = new Timer(5000);
                    _refushTime.Elapsed += RefushTimeOnElapsed;
                    _refushTime.AutoReset = false;
                }
                // Timer-driven polls leave IsRefushing and the loading overlay alone, so the view
                // does not flash every five seconds.
                if (!isAutoRefush)
                {
                    IsRefushing = true;
                    LoadingVisiable = Visibility.Visible;
                }
                // lastRequestTime carries the currentTime of the previous response, empty on the
                // first call. Later responses are then merged into the existing lists instead of
                // replacing them.
                GetContentPutAnswerReq req = new GetContentPutAnswerReq
                {
                    putId = SelectTaskRecord.courseRecordId,
                    lastRequestTime = ContentPutAnswerResp != null ? ContentPutAnswerResp.currentTime : ""
                };
                var service = BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetContentPutAnswerReq, GetContentPutAnswerResp>();
                // Asynchronous call; the result arrives in SearchStudentAnswerCallBack.
                service.GetJsonData(req, SearchStudentAnswerCallBack, true);
            }
        }

        /// <summary>
        /// Runs on the timer's thread. When another layer is on top, no request is sent but the
        /// timer is re-armed unless disposed, so polling resumes once the window is in front again.
        /// </summary>
        private void RefushTimeOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (IsThisTopMost)
            {
                SearchStudentAnswer(true);
            }
            else
            {
                if (_refushTime != null && !_isDispose)
                {
                    _refushTime.Start();
                }
            }
        }

        /// <summary>
        /// Called on each top-layer change. A null or empty key, or a missing ResourceInfo
        /// (StopTimerCommand clears it), marks the window as not topmost.
        /// </summary>
        public void OnTopLayerChange(string strTopLayerKey)
        {
            if (string.IsNullOrEmpty(strTopLayerKey) || ResourceInfo == null)
            {
                IsThisTopMost = false;
                return;
            }
            string key = "";
            //检查回填的PushId是否正确
            if (ResourceInfo.AddInfo != null && ResourceInfo.AddInfo.Reserve != null)
            {
                // The key is built from the push id carried in the reserve object, and either
                // GetKey variant counts as a match.
                key = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(ResourceInfo.AddInfo.Reserve);
            }
            IsThisTopMost = strTopLayerKey == ResourceInfo.GetKey(false, key) || strTopLayerKey == ResourceInfo.GetKey(true, key);
        }

        /// <summary>
        ///     查询学生作答结果回调
        /// </summary>
        /// <param name="result">调用结果</param>
        /// <param name="objResp">结果元数据</param>
        /// <param name="arg3">异常</param>
        private void SearchStudentAnswerCallBack(bool result, GetContentPutAnswerResp objResp, Exception arg3)
        {
            try
            {
                // Only a successful call with a body is processed; anything else is logged and
                // resets the resubmit flag.
                if (result && objResp != null)
                {
                    // canResubmit is applied only when the server sends it; a missing value keeps
                    // the previous setting.
                    if (objResp.canResubmit != null)
                        DispatcherInvoke(() => IsRepeatSubmitCheck = objResp.canResubmit);
                    ContentPutAnswerResp = objResp;

                    // Counts are parsed with double.Parse inside SetStudentState, so a null or
                    // non-numeric count throws and lands in the catch below.
                    SetStudentState(objResp.submitNum, objResp.noParticipate, objResp.nosubmitNum, objResp.failedNum);

                    // groupList ends as one of four things: the server's groups on the first group
                    // load, the existing groups updated in place, a single wrapper group for a
                    // class push, or the current list unchanged when the response has neither
                    // list.
                    var groupList = new ObservableCollection<ContentPutGroupInfo>();
                    //组任务
                    if (objResp.contentPutGroupList != null && objResp.contentPutGroupList.Count > 0)
                    {
                        IsGroupPush = true;
                        // On the first load the server's groups are taken whole. Later loads only
                        // update the existing objects, so IsChoice flags and views bound to them
                        // survive a refresh.
                        if (ContentPutGroupList.Count == 0)
                        {
                            groupList = objResp.contentPutGroupList;
                        }
                        else
                        {
                            groupList = ContentPutGroupList;
                            foreach (ContentPutGroupInfo contentPutGroupInfo in objResp.contentPutGroupList)
                            {
                                foreach (MessageReport item in contentPutGroupInfo.studentAnswerList)
                                {
                                    // Only students whose isParticipate is "1" are merged, matched
                                    // first by groupId and then by studentId; a student with no
                                    // match in the current list is skipped.
                                    if (item.isParticipate == "1")
                                    {
                                        ContentPutGroupInfo itemgroup = groupList.FirstOrDefault(o => o.groupId == contentPutGroupInfo.groupId);
                                        if (itemgroup != null)
                                        {
                                            MessageReport student =
                                                itemgroup.studentAnswerList.FirstOrDefault(
                                                    o => o.studentId == item.studentId);
                                            if (student != null)
                                            {
                                                student.Status = item.Status;
                                                student.SubmitStatus = item.submitStatus;
                                                student.UserAnswer = item.UserAnswer;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (objResp.contentPutClassList != null && objResp.contentPutClassList.Count > 0)
                    {
                        //班级任务
                        if (ContentPutGroupList.Count == 0)
                        {
                            // A class push has no groups, so the whole class list is wrapped in
                            // one group keyed by the task's courseRecordId. Later merges always
                            // look in groupList[0].
                            groupList.Add(new ContentPutGroupInfo
                            {
                                putId = SelectTaskRecord.courseRecordId,
                                studentAnswerList = objResp.contentPutClassList
                            });
                        }
                        else
                        {
                            groupList = ContentPutGroupList;

                            foreach (MessageReport item in objResp.contentPutClassList)
                            {
                                if (item.isParticipate == "1")
                                {
                                    // Class merges look only in the single wrapper group created
                                    // on the first load.
                                    MessageReport @do =
                                        groupList[0].studentAnswerList.FirstOrDefault(o => o.studentId == item.studentId);
                                    if (@do != null)
                                    {
                                        @do.status = item.Status;
                                        @do.submitStatus = item.submitStatus;
                                        @do.UserAnswer = item.UserAnswer;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Neither list is present, so the existing groups are kept as they are.
                        groupList = ContentPutGroupList;
                    }

                    
                   // The merged list is assigned first, then chosen students are re-flagged, then
                   // the chart filter is reapplied. This order lets filtering see the new
                   // statuses.
                   DispatcherInvoke(() =>
                    {
                        ContentPutGroupList = groupList;
                        SetStudentChoicesStatus();
                        InnerResultStuInfoFilter();
                    });
                }
                else
                {
                    Log.Write(Log.LogType.Error, arg3.Message, "GetContentPutAnswer接口异常");
                    DispatcherInvoke(() => { IsRepeatSubmitCheck = "0"; });
                }
            }
            catch (Exception ex)
            {
                // Any exception while merging, including a count that fails to parse, is logged
                // and resets the resubmit flag; the finally block still re-arms polling.
                Log.Write(Log.LogType.Error, ex.StackTrace, ex.Message);
                DispatcherInvoke(() => { IsRepeatSubmitCheck = "0"; });
            }
            finally
            {
                // Runs on every outcome, so a failed or throwing fetch still clears the busy flag
                // and re-arms the timer unless StopTimerCommand has run.
                IsRefushing = false;
                LoadingVisiable = Visibility.Collapsed;
                if (_refushTime != null && !_isDispose)
                {
                    _refushTime.Start();
                }
            }
        }

        /// <summary>
        /// Builds the four chart slices in a fixed order: answered "3", not answered "2", not
        /// received "1", not participating "0". A slice is enabled only when its count is above
        /// zero; for example failedNum "0" gives a disabled "1" slice. A slice stays checked when
        /// its id equals ChartSelectedItemId.
        /// </summary>
        private void SetStudentState(string submitNum, string noParticipate, string nosubmitNum, string failedNum)
        {
            var studentState = new ObservableCollection<AiChartItemData>();
            var submitItemData = new AiChartItemData
            {
                ItemID = "3",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_Answered,
                ItemValue = double.Parse(submitNum),
                ItemBrush = AiCharBrushes.SameColor,
                ChartItemIsChecked = ChartSelectedItemId == "3" ? true : false,
                
                ChartItemIsEnabled = double.Parse(submitNum) > 0
            };
            studentState.Add(submitItemData);

            var noItemData = new AiChartItemData
            {
                ItemID = "2",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                ItemValue = double.Parse(nosubmitNum),
                ItemBrush = AiCharBrushes.GripLover,
                ChartItemIsChecked = ChartSelectedItemId == "2" ? true : false,
                
                ChartItemIsEnabled = double.Parse(nosubmitNum) > 0
            };
            studentState.Add(noItemData);

            var noReceived = new AiChartItemData
            {
                ItemID = "1",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived,
                ItemValue = double.Parse(failedNum),
                ItemBrush = AiCharBrushes.LostLove,
                ChartItemIsChecked = ChartSelectedItemId == "1" ? true : false,
                
                ChartItemIsEnabled = double.Parse(failedNum) > 0
            };
            studentState.Add(noReceived);

            var noParticipateData = new AiChartItemData
            {
                ItemID = "0",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating,
                ItemValue = double.Parse(noParticipate),
                ItemBrush = AiCharBrushes.Gary,
                ChartItemIsChecked = ChartSelectedItemId == "0" ? true : false,
                ChartItemIsEnabled = double.Parse(noParticipate) > 0
            };
            studentState.Add(noParticipateData);

            // The chart collection is replaced as a whole, and FailReciveCount gets the raw failed
            // count, which in turn drives RepublishVisibility.
            DispatcherInvoke(() =>
            {
                StudentState.Clear();
                StudentState = studentState;
                FailReciveCount = failedNum;
            });
        }

        /// <summary>
        /// Synchronous content lookup with the PPT subtype. It returns the service's success flag
        /// and hands back the response and error text through the out parameters.
        /// </summary>
        public bool GetResInfoById(string id, out GetContentInfoResp resp, out string errMsg)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();
            GetContentInfoReq req = new GetContentInfoReq
            {
                contentId = id,
                subContentType = EnumUtils.EnumToString(SubContentTypeEnum.PPT)
            };
            return service.GetJsonData(req, out resp, out errMsg, true);
        }
        /// <summary>
        ///     再次发送作业命令
        /// </summary>
        public ICommand PushAgainCommand
        {
            get { return _pushAgainCommand ?? (_pushAgainCommand = new RelayCommand(PushAgainExec)); }
        }
        /// <summary>
        ///     再次发送作业
        /// </summary>
        private void PushAgainExec()
        {
            // Synchronous resend of the task to students, using the task id and message type "1".
            RalmeNix.JsonModel.PushResource.SendMessageAgain.SendMessageAgainReq req = new RalmeNix.JsonModel.PushResource.SendMessageAgain.SendMessageAgainReq
            {
                //老接口中MessageId表示任务id，即SelectTaskRecord.courseRecordId
                //新接口，messageId 表示消息id
                //老接口：messageType 4表示重新发送作业
                //新接口：messageType 1：表示重新发送作业
                //2016年04月21日 修改为新接口，消息重新发送，其他不变
                //3.0 新接口修改为：messageId表示任务Id，SelectTaskRecord.courseRecordId ,messageType 表示消息类型，1为任务
                messageId = SelectTaskRecord.courseRecordId,
                messageType = "1"
            };
            RalmeNix.JsonModel.PushResource.SendMessageAgain.SendMessageAgainResp resp;
            string errMsg;
            if (
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<RalmeNix.JsonModel.PushResource.SendMessageAgain.SendMessageAgainReq, RalmeNix.JsonModel.PushResource.SendMessageAgain.SendMessageAgainResp>()
                    .GetJsonData(req, out resp, out errMsg, true))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AgainSendSuccess"));
            }
            else
            {
                //发送图片任务或班级投票/问卷已提交时，接口会返回资源重发不合法。需要增加错误提示
                if (resp != null && resp.serverResult != null
                    && resp.serverResult.resultCode == 101667)//资源重发不合法
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ActivityCanNotResend"));
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PushingFailed,
                        MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Window);
                }
                // Both failure branches log the error text.
                Log.Write(Log.LogType.Error, errMsg);
            }
        }

        /// <summary>
        ///     修改作业权限命令
        /// </summary>
        public ICommand SetTaskCanResubmitCommand
        {
            get
            {
                return _setTaskCanResubmitCommand ??
                       (_setTaskCanResubmitCommand = new RelayCommand<string>(ModifyTaskAuthority));
            }
        }
        /// <summary>
        ///     修改作业权限
        /// </summary>
        /// <param name="isAllow">0 表示 不允许 mm   1表示允许</param>
        private void ModifyTaskAuthority(string isAllow)
        {
            // Nothing is sent when no task record is loaded yet.
            if (SelectTaskRecord == null)
            {
                return;
            }
            // isAllow comes straight from the command parameter, "0" or "1" per the doc comment;
            // type "9" is sent on every call.
            ModifyTaskAuthorityReq req = new ModifyTaskAuthorityReq
            {
                publishId = SelectTaskRecord.courseRecordId,
                classId = SelectTaskRecord.classId,
                type = "9",
                //添加于2015-07-15,修改作业权限操作要发消息提示学生
                isAllow = isAllow//权限值
            };
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<ModifyTaskAuthorityReq, ModifyTaskAuthorityResp>();
            service.GetJsonData(req, ModifyTaskAuthority_Callback, true);
        }

        /// <summary>
        /// The result is handled inside AsyncInvokeUtils.Invoke. On success a popup shows and a
        /// refresh runs, so IsRepeatSubmitCheck picks up the server's new canResubmit value. On
        /// failure the error is logged and a window box shows in Home, a popup elsewhere.
        /// </summary>
        private void ModifyTaskAuthority_Callback(bool isSuccess, ModifyTaskAuthorityResp resp, Exception exception)
        {
            AsyncInvokeUtils.Invoke(() =>
            {
                if (isSuccess)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess);
                    RefushCommand.Execute(null);
                }
                else
                {
                    Log.Write(Log.LogType.Error, "操作失败：" + exception, "操作失败");
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Home)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFail"),
                        MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Window);
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFail"),
                        MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Popup);
                    }
                }
            });
        }

        /// <summary>
        ///     操作栏显示数量
        /// </summary>
        public int VisibleCount
        {
            get { return _visibleCount; }
            set
            {
                _visibleCount = value;
                RaisePropertyChanged("VisibleCount");
            }
        }

        /// <summary>
        ///     折叠数量
        /// </summary>
        public int CollapsedCount
        {
            get { return _collapsedCount; }
            set
            {
                _collapsedCount = value;
                RaisePropertyChanged("CollapsedCount");
            }
        }


        /// <summary>
        ///     选择学生
        /// </summary>
        public ObservableCollection<MessageReport> SelectedStudentList
        {
            get { return _selectedStudentList ?? (_selectedStudentList = new ObservableCollection<MessageReport>()); }
            set
            {
                _selectedStudentList = value;
                RaisePropertyChanged("SelectedStudentList");
            }
        }

        /// <summary>
        ///     图片PPT批阅是否可见
        /// </summary>
        public Visibility IsCanRatioVisibility
        {
            get { return _isCanRatioVisibility; }
            set
            {
                _isCanRatioVisibility = value;
                RaisePropertyChanged("IsCanRatioVisibility");
            }
        }

        /// <summary>
        ///     已批阅图标显示
        /// </summary>
        public Visibility AnswerRatioVisibility
        {
            get { return _answerRatioVisibility; }
            set
            {
                _answerRatioVisibility = value;
                RaisePropertyChanged("AnswerRatioVisibility");
            }
        }
        /// <summary>
        ///     批阅显示命令
        /// </summary>
        public ICommand AnswerRatioCommand
        {
            get
            {
                return _answerRatioCommand ??
                       (_answerRatioCommand = new RelayCommand<string>(AnswerRatio));
            }
        }

        /// <summary>
        /// Toggles comparison mode. Choices are cleared first in both directions and a
        /// PushComparison usage record is submitted. start "1" shows the comparison UI; any other
        /// value, null included, hides it and empties the selection.
        /// </summary>
        private void AnswerRatio(string start)
        {
            ResetStudentStatus();
            IRecordCommonService commonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
           SubmitUseRecordCommonReq req = commonService.GetReq(RecordCommonType.PushComparison);
            req.useRecordList[0].resourceId = _selectTaskRecord.courseRecordId;
            // Maps the task's courseRecordType to the usage record's resourceType. For example "4"
            // becomes "15", and an unlisted type such as "6" falls to "5". SetResourceInfo repeats
            // the same table.
            switch (_selectTaskRecord.courseRecordType)
            {
                case "0": //协作任务
                    req.useRecordList[0].resourceType = "8";
                    break;
                case "1": //课堂表现
                    req.useRecordList[0].resourceType = "1";
                    break;
                case "2": //课时作业
                    req.useRecordList[0].resourceType = "3";
                    break;
                case "3"://实验
                    req.useRecordList[0].resourceType = "14";
                    break;
                case "4"://PPT批阅
                    req.useRecordList[0].resourceType = "15";
                    break;
                case "5"://测验
                    req.useRecordList[0].resourceType = "2";
                    break;
                default:
                    req.useRecordList[0].resourceType = "5";
                    break;
            }
            commonService.SubmitRecordCommon(RecordCommonType.PushComparison, req);
            if (!string.IsNullOrEmpty(start) && start.Equals("1"))
            {
                AnswerRatioVisibility = Visibility.Visible;
            }
            else
            {
                SelectedStudentList.Clear();
                AnswerRatioVisibility = Visibility.Collapsed;
            }
        }

        public ICommand SelStuStatusCommand
        {
            get
            {
                return _selStuStatusCommand ??
                       (_selStuStatusCommand = new RelayCommand<MessageReport>((selStudent) =>
                       {
                           #region 选择学生
                           if (selStudent == null)
                               return;
                           // Counts IsChoice flags across all groups. At two or fewer the student
                           // goes into SelectedStudentList; at three or more the tap is undone by
                           // clearing the student's flag. Example: two flagged means added, three
                           // flagged means reverted.
                           if (GetChoiceStudentCount() <= 2)//数量小于等于两个时继续添加
                           {
                               SetSelectedstudent(selStudent);
                           }
                           else
                           {
                               selStudent.IsChoice = false;
                           }
                           #endregion
                       }));
            }
        }

        /// <summary>
        ///     设置选择学生信息
        /// </summary>
        /// <param name="student">选择学生项</param>
        private void SetSelectedstudent(MessageReport student)
        {
            // A student already in the list by id is not added twice.
            if (SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId) != null)
                return;
            //SelectedId集合里的ID排序为：选中状态前，再判断状态的未选中状态
            //遍历所有学生，获取知道需要显示的学生列表
            bool isTop = true;
            // Walks the flagged students in group order. isTop stays true only while every flagged
            // student met so far is the target, so the target goes to the front if it is the first
            // flagged student and to the end otherwise. Example: with A then B flagged, picking A
            // inserts at 0 and picking B appends.
            foreach (ContentPutGroupInfo infoGroup in ContentPutGroupList)
            {
                foreach (MessageReport taskResultModel in infoGroup.studentAnswerList.Where(taskResultModel => taskResultModel.IsChoice))
                {
                    if (isTop)
                    {
                        if (taskResultModel.studentId == student.studentId)
                        {
                            SelectedStudentList.Insert(0, taskResultModel);
                        }
                        else
                        {
                            isTop = false;
                        }
                    }
                    else
                    {
                        if (taskResultModel.studentId == student.studentId)
                            SelectedStudentList.Add(taskResultModel);
                    }
                }
            }
        }

        /// <summary>
        ///     取消显示学生
        /// </summary>
        public ICommand CancelChoiceCommand
        {
            get
            {
                return _cancelChoiceCommand ??
                       (_cancelChoiceCommand = new RelayCommand<MessageReport>((student) =>
                       {
                           // Removes the student by id from the selection and clears IsChoice on
                           // the removed object and on the first matching entry of each group.
                           if (student != null)
                           {
                               var findStudent = SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId);
                               if (findStudent != null)
                               {
                                   SelectedStudentList.Remove(findStudent);
                                   findStudent.IsChoice = false;
                               }
                               foreach (ContentPutGroupInfo contentPutGroupInfo in ContentPutGroupList)
                               {
                                   foreach (MessageReport messageReport in contentPutGroupInfo.studentAnswerList.Where(taskResultModel => taskResultModel.studentId == student.studentId))
                                   {
                                       messageReport.IsChoice = false;
                                       break;
                                   }
                               }
                           }
                       }));
            }
        }

        /// <summary>
        ///     获取选中人数
        /// </summary>
        /// <returns></returns>
        private int GetChoiceStudentCount()
        {
            // Sum over groups of students with IsChoice set. It caps the selection and requires
            // two students before a comparison starts.
            return
                ContentPutGroupList.Sum(
                    o => o.studentAnswerList.Count(s => s.IsChoice));
        }

        /// <summary>
        ///     显示批阅效果界面命令
        /// </summary>
        public ICommand StartRatioCommand
        {
            get
            {
                return _startRatioCommand ??
                       (_startRatioCommand = new RelayCommand(() =>
                       {
                           // With fewer than two flagged students a prompt shows and nothing
                           // opens.
                           if (GetChoiceStudentCount() < 2)
                           {
                               MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PelaseChooseTwoStudents, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Window);
                           }
                           else
                           {
                               var messageangerservice = CoreFactory.GetInstance().GetMessangerService();
                               // Unregistering before registering leaves a single handler for the
                               // comparison view's selection callback, however often the
                               // comparison is started.
                               messageangerservice.GetMessanger().UnRegister
                                   (AddinService.Message.PushMsg.MSG_PicChoiceStuCallBack, this);
                               messageangerservice.GetMessanger().Register<AddinService.Model.Ratio.ChoiceStudentModel>
                                   (AddinService.Message.PushMsg.MSG_PicChoiceStuCallBack, RefushChoiceStu, this);
                               // The comparison view gets converted copies of the groups with task
                               // type "6" and a title built from the task name. It is loaded as a
                               // StudentRatio component on the left at the first level.
                               var GroupList = ObjectConverter();
                               var dataparm = new AddinService.Model.Ratio.ResultRatioParametersModel
                               {
                                   PutID = SelectTaskRecord.courseRecordId,
                                   TaskType = "6",
                                   TaskInfo = SelectTaskRecord,
                                   GroupList = GroupList,
                                   ControlTitle = LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + SelectTaskRecord.courseRecordName
                               };
                               AddinService.Model.ResourcePlayer.ResourceMetaType mtype =
                                   new AddinService.Model.ResourcePlayer.ResourceMetaType
                                   {
                                       TypeHot = HotType.StudentRatio,
                                       ShowType = ResourceShowType.COMPONENT,
                                       UageEnvironment = ResourceEnvironment.Home
                                   };
                               var service = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
                               // Nothing opens when the teach-center service is not available.
                               if (service != null)
                               {
                                   service.LoadMedia(mtype, dataparm, AddinService.Enum.ResourcePlayer.ResourceJoint.LoadInLeft, AddinService.Enum.ResourcePlayer.ResourceLevel.First);
                               }
                           }
                       }));
            }
        }

        /// <summary>
        ///     刷新选中的学生
        /// </summary>
        /// <param name="studentModel"></param>
        private void RefushChoiceStu(AddinService.Model.Ratio.ChoiceStudentModel studentModel)
        {
            // Callback from the comparison view. Only messages whose PutID equals the task's
            // contentId are applied. If either reported student is not in the current selection,
            // the selection is rebuilt from exactly those two ids and the matching entries in
            // every group are flagged. A refresh follows in every case.
            if (studentModel != null && SelectTaskRecord.contentId == studentModel.PutID)
            {
                if (SelectedStudentList.All(o => o.studentId != studentModel.SelStudentID)
                    ||
                    SelectedStudentList.All(o => o.studentId != studentModel.RatioStudentID))
                {
                    ResetStudentStatus();
                    SelectedStudentList.Clear();
                    foreach (ContentPutGroupInfo infoGroup in ContentPutGroupList)
                    {
                        foreach (MessageReport taskResultModel in infoGroup.studentAnswerList.Where(o => o.studentId == studentModel.SelStudentID || o.studentId == studentModel.RatioStudentID))
                        {
                            taskResultModel.IsChoice = true;
                            SelectedStudentList.Add(taskResultModel);
                        }
                    }
                }
                SetStudentChoicesStatus();
            }
            RefushCommand.Execute(null);
        }

        /// <summary>
        ///     设置批阅显示学生状态
        /// </summary>
        private void SetStudentChoicesStatus()
        {
            // Only acts in comparison mode; otherwise flags are left untouched.
            if (AnswerRatioVisibility != Visibility.Visible)
            {
                return;

            }
            // After a refresh, each group entry whose id is in SelectedStudentList is flagged
            // again and passed to RefushSelStuList.
            foreach (ContentPutGroupInfo item in ContentPutGroupList)
            {
                foreach (MessageReport student in from student in item.studentAnswerList where SelectedStudentList.Any(o => o.studentId.Equals(student.studentId)) select student)
                {
                    student.IsChoice = true;
                    RefushSelStuList(student);
                }
            }
        }

        private void RefushSelStuList(MessageReport student)
        {
            // An empty selection simply receives the student. Otherwise a student already present
            // by id is skipped, and a new one is placed with the same front-or-end rule as
            // SetSelectedstudent.
            if (SelectedStudentList.Count > 0)
            {
                if (SelectedStudentList.FirstOrDefault(o => o.studentId == student.studentId) == null)
                {
                    //SelectedId集合里的ID排序为：选中状态前，再判断状态的未选中状态
                    //遍历所有学生，获取知道需要显示的学生列表
                    bool isTop = true;
                    foreach (ContentPutGroupInfo infoGroup in ContentPutGroupList)
                    {
                        foreach (MessageReport taskResultModel in infoGroup.studentAnswerList.Where(taskResultModel => taskResultModel.IsChoice))
                        {
                            if (isTop)
                            {
                                if (taskResultModel.studentId == student.studentId)
                                {
                                    SelectedStudentList.Insert(0, taskResultModel);
                                }
                                else
                                {
                                    isTop = false;
                                }
                            }
                            else
                            {
                                if (taskResultModel.studentId == student.studentId)
                                    SelectedStudentList.Add(taskResultModel);
                            }
                        }
                    }
                }
            }
            else
            {
                SelectedStudentList.Add(student);
            }
        }

        /// <summary>
        ///     重置选择学生状态
        /// </summary>
        private void ResetStudentStatus()
        {
            // Clears IsChoice on every student in every group; the caller decides what to do with
            // SelectedStudentList.
            foreach (ContentPutGroupInfo infoGroup in ContentPutGroupList)
            {
                foreach (MessageReport taskResultModel in infoGroup.studentAnswerList.Where(o => o.IsChoice))
                {
                    taskResultModel.IsChoice = false;
                }
            }
        }

        /// <summary>
        ///     执行类型转换
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<AddinService.Model.Ratio.RatioGroupInfo> ObjectConverter()
        {
            // Builds new RatioGroupInfo and TaskResultModel objects for the comparison view, one
            // per group and per student. The snapshot URL is the student's answer path and the
            // status comes from GetStatus.
            ObservableCollection<AddinService.Model.Ratio.RatioGroupInfo> GroupList = new ObservableCollection<AddinService.Model.Ratio.RatioGroupInfo>();
            foreach (ContentPutGroupInfo putGroupInfo in ContentPutGroupList)
            {
                AddinService.Model.Ratio.RatioGroupInfo group =
                    new AddinService.Model.Ratio.RatioGroupInfo
                    {
                        groupId = putGroupInfo.groupId,
                        groupName = putGroupInfo.groupName,
                        studentList = new ObservableCollection<AddinService.Model.Ratio.TaskResultModel>()
                    };
                foreach (MessageReport item in putGroupInfo.studentAnswerList)
                {
                    group.studentList.Add(new AddinService.Model.Ratio.TaskResultModel
                    {
                        groupName = putGroupInfo.groupName,
                        status = GetStatus(item.isParticipate, item.status, item.submitStatus),
                        IsChoice = item.IsChoice,
                        everCompared = item.everCompared,
                        studentId = item.studentId,
                        studentName = item.studentName,
                        SnapShotUrl = item.userAnswer,
                        TaskType = "6"
                    });
                }
                GroupList.Add(group);
            }
            return GroupList;
        }

        /// <summary>
        /// Folds three flags into one code, checking participation, then receipt, then answer; null
        /// counts as "0". Examples: ("1","1","0") gives "2", ("1","0","1") gives "1", and a null
        /// first flag gives "0".
        /// </summary>
        private string GetStatus(string isPartIn, string isReceive, string isAnswer)
        {
            if (isPartIn == null || isPartIn.Equals("0"))
            {
                return "0";
            }
            if (isReceive == null || isReceive.Equals("0"))
            {
                return "1";
            }
            if (isAnswer == null || isAnswer.Equals("0"))
            {
                return "2";
            }
            return "3";
        }

        /// <summary>
        ///     结束操作命令
        /// </summary>
        public ICommand EndActionCommand
        {
            get { return _endActionCommand ?? (_endActionCommand = new RelayCommand(EndActionCommandExcute)); }
        }

        /// <summary>
        ///     结束操作命令执行方法
        /// </summary>
        private void EndActionCommandExcute()
        {
            // The environment decides the message mode for both the confirmation and the error:
            // window in Home, popup elsewhere.
            ShowModes showMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Home ? ShowModes.Window : ShowModes.Popup;
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmEnd"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode) == MsgResult.Cancel)
                return;
            EndContentPutReq req = new EndContentPutReq();
            req.putId = SelectTaskRecord.courseRecordId;
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<EndContentPutReq, EndContentPutResp>();
            EndContentPutResp resp;
            // Synchronous end request. On success the task is marked ended locally (IsEnd, status
            // "1") and the end bar is hidden. RepeatSubmitVisibility is re-raised so its getter
            // now returns Collapsed, and polling stops.
            if (service.GetJsonData(req, out resp, true))
            {
                IsEnd = true;
                EnabledVisible = Visibility.Collapsed;
                SelectTaskRecord.status = "1";
                RaisePropertyChanged("RepeatSubmitVisibility");
                #region 关闭Timer

                StopTime();

                #endregion
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceIsEnd"));
            }
            else
            {
                // On failure a message shows only when the server returned a result body.
                if (resp != null && resp.serverResult != null)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                }
            }
        }

        /// <summary>
        ///     关闭展示窗口
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommandExecute)); }
        }

        private void CloseCommandExecute()
        {
            // Asks other views to refresh their task records before this window closes.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_TASKRECORDREFRSH);
            if (ResourceInfo != null)
                ResourceInfo.Close();
        }


        /// <summary>
        /// Set by SetResourceInfo and cleared by StopTimerCommand; both the top-layer check and
        /// closing go through it.
        /// </summary>
        public ResourceInfo ResourceInfo { get; private set; }

        /// <summary>
        /// Loads the task. The reserve object is either a task record, used directly, or a push
        /// message whose record is fetched by putId. A missing or other reserve leaves
        /// SelectTaskRecord unset.
        /// </summary>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;
            if (resourceInfo.AddInfo == null
                || resourceInfo.AddInfo.Reserve == null)
            {
                return;
            }
            if (resourceInfo.AddInfo.Reserve is OutdatedCourseRecord)
            {
                SelectTaskRecord = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
                // A task counts as already ended only for courseRecordType "6" with status "1"; in
                // that case the end bar is hidden.
                IsEnd = "6".Equals(SelectTaskRecord.courseRecordType) && "1".Equals(SelectTaskRecord.status);
                EnabledVisible = IsEnd ? Visibility.Collapsed : Visibility.Visible;
                #region 图片推送判断
                // Picture check for type "6": a ".dcf" suffix is stripped before the image test,
                // so "answer.jpg.dcf" becomes "answer.jpg". The flag is set after SelectTaskRecord
                // is assigned, so visibility is set here directly rather than by the setter.
                if (SelectTaskRecord.courseRecordType.Equals("6") && SelectTaskRecord.filePath != null)
                {
                    string filePath = SelectTaskRecord.filePath;
                    if (filePath.LastIndexOf(".dcf") > 0)
                    {
                        filePath = filePath.Replace(".dcf", "");
                    }
                    if (FileUtils.IsImage(filePath))
                    {
                        IsCanRatioVisibility = Visibility.Visible;
                        SelectTaskRecord.isPictruePush = true;
                    }
                }
                #endregion

                // Records that this view was opened as a PushIPPTBBlue usage record, using the
                // same type mapping as AnswerRatio.
                IRecordCommonService commonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                SubmitUseRecordCommonReq req = commonService.GetReq(RecordCommonType.PushIPPTBBlue);
                req.useRecordList[0].resourceId = SelectTaskRecord.courseRecordId;
                switch (SelectTaskRecord.courseRecordType)
                {
                    case "0": //协作任务
                        req.useRecordList[0].resourceType = "8";
                        break;
                    case "1": //课堂表现
                        req.useRecordList[0].resourceType = "1";
                        break;
                    case "2": //课时作业
                        req.useRecordList[0].resourceType = "3";
                        break;
                    case "3"://实验
                        req.useRecordList[0].resourceType = "14";
                        break;
                    case "4"://PPT批阅
                        req.useRecordList[0].resourceType = "15";
                        break;
                    case "5"://测验
                        req.useRecordList[0].resourceType = "2";
                        break;
                    default:
                        req.useRecordList[0].resourceType = "5";
                        break;
                }
                commonService.SubmitRecordCommon(RecordCommonType.PushIPPTBBlue, req);
            }
            else if (resourceInfo.AddInfo.Reserve is PushResourceMessage)
            {
                PushResourceMessage pushResourceMessage = resourceInfo.AddInfo.Reserve as PushResourceMessage;
                // Requests the first page (start "1", count "10") of type "6" records for this
                // putId and uses the first one.
                RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.GetRecordOfTeachingActivityReq req =
                    new RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.GetRecordOfTeachingActivityReq
                {
                    courseRecordType = "6",
                    courseRecordId = pushResourceMessage.putId,
                    start = "1",
                    count = "10"
                };
                RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.GetRecordOfTeachingActivityResp resp;
                if (
                    BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService<RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.GetRecordOfTeachingActivityReq, RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.GetRecordOfTeachingActivityResp>()
                        .GetJsonData(req, out resp, true))
                {
                    if (resp.courseRecordOfTeacherList.Count > 0)
                    {

                        // The picture flag is set before assignment, so the SelectTaskRecord
                        // setter can show the comparison entry in Home.
                        if (resp.courseRecordOfTeacherList[0].format != null
                            && FileUtils.IsImage(resp.courseRecordOfTeacherList[0].format))
                        {
                            resp.courseRecordOfTeacherList[0].isPictruePush = true;
                        }
                        SelectTaskRecord = resp.courseRecordOfTeacherList[0];
                        // The relative file path is joined to the server base URL with
                        // Path.Combine.
                        if (SelectTaskRecord.filePath != null)
                            SelectTaskRecord.filePath = Path.Combine(ServerUriService.ApacheUrl, SelectTaskRecord.filePath);
                    }
                    else
                    {
                        // No record was found, so a popup explains and the window closes.
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_PushDetailsNotFound);
                        ResourceInfo.Close();
                        return;
                    }
                }
                else
                {
                    // On request failure the server message shows when present, and the window
                    // closes.
                    if (resp != null && resp.serverResult != null)
                    {
                        MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage);
                    }
                    ResourceInfo.Close();
                }
            }
        }


        /// <summary>
        /// This resource never asks for a download before opening.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        ///     资源回收
        /// </summary>
        public ICommand StopTimerCommand
        {
            get
            {
                // Teardown. Marking disposal stops every callback from re-arming the timer,
                // dropping ResourceInfo makes the window stop counting as top layer, and the timer
                // is then stopped.
                return _stopTimerCommand ?? (_stopTimerCommand = new RelayCommand(() =>
                {
                    _isDispose = true;
                    ResourceInfo = null;
                    StopTime();
                }));
            }
        }

        /// <summary>
        /// Stops the timer, unhooks the handler and drops the reference; a second call does nothing
        /// because the field is already null.
        /// </summary>
        private void StopTime()
        {
            if (_refushTime != null)
            {
                _refushTime.Stop();
                _refushTime.Enabled = false;
                _refushTime.Elapsed -= RefushTimeOnElapsed;
                _refushTime = null;
            }
        }

        #region 图表交互

        public string ChartSelectedItemId
        {
            get { return _chartSelectedItemId; }
            set
            {
                _chartSelectedItemId = value;
                RaisePropertyChanged("ChartSelectedItemID");
            }
        }

        /// <summary>
        /// Called from the chart. It stores the picked slice id and reapplies the filter; passing
        /// null or empty shows every student.
        /// </summary>
        public void ResultStuInfoFilter(string chartSelectedItemId)
        {
            ChartSelectedItemId = chartSelectedItemId;
            InnerResultStuInfoFilter();
        }

        private void InnerResultStuInfoFilter()
        {
            if (ContentPutGroupList != null)
            {
                foreach (ContentPutGroupInfo contentPutGroupInfo in ContentPutGroupList)
                {
                    foreach (MessageReport item in contentPutGroupInfo.studentAnswerList)
                    {
                        // Each student gets the highest status reached: submitted "3", then
                        // received "2", then participated "1", else "0". These match the chart
                        // slice ids, so picking a slice shows exactly that bucket. Example:
                        // submitStatus "0" with status "1" gives "2".
                        if (item.submitStatus == "1")
                        {
                            item.FilterStatus = "3";//已提交
                        }
                        else if (item.status == "1")
                        {
                            item.FilterStatus = "2";//已接受
                        }
                        else if (item.isParticipate == "1")
                        {
                            item.FilterStatus = "1";//已参与
                        }
                        else
                        {
                            item.FilterStatus = "0";//未参与
                        }
                    }

                    // Each group's default view is sorted by name and filtered by the picked
                    // slice. GroupCanVisible is false when no student in the group matches, which
                    // lets the view hide empty groups.
                    contentPutGroupInfo.studentAnswerListView = CollectionViewSource.GetDefaultView(contentPutGroupInfo.studentAnswerList);
                    contentPutGroupInfo.studentAnswerListView.SortDescriptions.Add(new SortDescription("studentName",
                        ListSortDirection.Ascending));
                    contentPutGroupInfo.studentAnswerListView.Filter = target => string.IsNullOrEmpty(ChartSelectedItemId)
                        || ((MessageReport)target).FilterStatus == ChartSelectedItemId;
                    contentPutGroupInfo.GroupCanVisible =
                        contentPutGroupInfo.studentAnswerList.Count(
                            p => string.IsNullOrEmpty(ChartSelectedItemId) || p.FilterStatus == ChartSelectedItemId) > 0;
                }
            }
        }

        /// <summary>
        ///     打开图片作答结果
        /// </summary>
        /// <param name="content"></param>
        public void OpenPictureAnswer(MessageReport content)
        {
            // Opens the clicked answer on the right and passes every picture answer of the task,
            // so the viewer can move between them.
            var pictureList = GetStudentAnswerList();
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                .LoadMedia(content, ResourceShowType.COMPONENT, pictureList, AddinService.Enum.ResourcePlayer.ResourceJoint.LoadInRight, AddinService.Enum.ResourcePlayer.ResourceLevel.First);
        }

        /// <summary>
        ///     获取图片作答结果对应的资源集合
        /// </summary>
        /// <returns></returns>
        public List<AddinService.Model.Resource.ResourceInfo> GetStudentAnswerList()
        {
            List<AddinService.Model.Resource.ResourceInfo> studentAnswerResourceList = new List<AddinService.Model.Resource.ResourceInfo>();
            foreach (ContentPutGroupInfo contentPutGroupInfo in ContentPutGroupList)
            {
                if (contentPutGroupInfo.studentAnswerList.Any())
                {
                    foreach (MessageReport messageReport in contentPutGroupInfo.studentAnswerList)
                    {
                        // Answers with no extension, or whose extension does not map to the
                        // Picture format type, are skipped.
                        var format = FileUtils.GetFileExtNonePoint(messageReport.userAnswer);
                        if (!string.IsNullOrEmpty(format) &&
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(format) == AddinService.Enum.Resource.FormatType.Picture)
                        {
                            MessageReportConverter messageReportConverter = new MessageReportConverter();
                            ResourceInfo resourceInfo = messageReportConverter.Convert(messageReport);
                            // Each picture answer becomes a ResourceInfo titled with the task name
                            // and format, so "Unit 3" with "png" gives "Unit 3.png", and authored
                            // by the student.
                            resourceInfo.Title = SelectTaskRecord.courseRecordName + "." + SelectTaskRecord.format;
                            resourceInfo.AuthorName = messageReport.studentName;
                            studentAnswerResourceList.Add(resourceInfo);
                        }
                    }
                }
            }
            return studentAnswerResourceList;
        }
        #endregion
    }
}
