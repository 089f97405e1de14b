/*
 * Shows one pushed resource and the students' responses to it, bound to a PushInfoViewModel
 * supplied through SetViewModel. The view keeps a polled list of student online states. Loading
 * runs the first query, and a one-shot 5-second timer then re-queries only while the view model
 * reports this layer as topmost, re-arming itself each time. Clicks open the pushed resource or a
 * student's answer in the teach-center player, project an online student who has not submitted, or
 * pass selections on to view model commands. Top-layer change messages go to the view model until
 * Dispose unsubscribes and tears down the timer.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using RalmeNix.UIResources.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using System.Collections.Generic;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using System.Timers;
using RalmeNix.ResourcePush.ViewModel;
using AddinService.Attributes.Resource;
using RalmeNix.UIResources.Models;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourcePush.View.PushFileInfo
{
    /// <summary>
    /// PushFileInfoView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.PushStatus, ShowType = ResourceShowType.TeachCenterPlayerPreview,
             UsageEnvironment = ResourceEnvironment.TeachCenter)]
    [ResourceContract(TypeHot = HotType.PROJECT_XMPPRESOURCE, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Task)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Task)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.CourseRecordPage, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.FileAddthingsNolinkUrl, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    public partial class PushFileInfoView : UserControl, IResourceView, IWinFormHostable
    {
        /// <summary>
        /// Set only by SetViewModel, which also makes it the DataContext; most click handlers
        /// return early while it is null.
        /// </summary>
        private PushInfoViewModel _viewModel;

        /// <summary>
        /// 定时检测学生在线状态时间间隔（单位：ms）
        /// </summary>
        private Timer _timer = new Timer(5000);

        /// <summary>
        /// 学生状态信息列表
        /// </summary>
        private List<StudentStatus> _studentStatusList = new List<StudentStatus>();

        public PushFileInfoView()
        {
            InitializeComponent();
            _timer.Elapsed += _timer_Elapsed;
            // AutoReset false makes the timer one-shot, so each tick must be re-armed by Start.
            // This happens after a status query finishes or when the view is not on top, which
            // gives a cycle of one query and then a 5-second wait.
            _timer.AutoReset = false;
        }

        /// <summary>
        /// Passes the new top-layer key to the view model; its IsThisTopMost is what the timer
        /// checks before polling.
        /// </summary>
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            _viewModel.OnTopLayerChange(topLayerKey);
        }

        /// <summary>
        /// The first status query also arms the polling timer when it completes; the view model's
        /// refresh command then reloads its data.
        /// </summary>
        private void AnswerInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshStudentsStatus();
            _viewModel.RefushCommand.Execute(null);
        }

        /// <summary>
        /// Runs on a thread-pool thread because no SynchronizingObject is set. While this view is
        /// on top, a new query re-arms the timer once it finishes; otherwise the timer is only
        /// re-armed, so polling is checked again 5 s later without a query.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_viewModel.IsThisTopMost)
            {
                 RefreshStudentsStatus();
            }
            else
            {
                // The null check skips re-arming once Dispose has cleared the field.
                if (_timer != null)
                    _timer.Start();
            }
        }

        private void PushResource_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks act; the second press of a double click arrives with ClickCount 2
            // and is ignored.
            if (e.ClickCount == 1)
            {
                try
                {
                    if (_viewModel == null)
                        return;

                    // A record with a null format is not opened.
                    if (_viewModel.SelectTaskRecord.format != null)
                    {
                        // The format is compared in lower case, so "Online" and "ONLINE" both
                        // match; content info is fetched by contentId, and on failure the returned
                        // info text is shown in a prompt.
                        if (_viewModel.SelectTaskRecord.format.ToLower().Equals("online"))
                        {
                            //打开网络资源
                            RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp content;
                            string info;
                            bool isSuccess = _viewModel.GetResInfoById(_viewModel.SelectTaskRecord.contentId, out content, out info);
                            if (isSuccess == true)
                            {
                                ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                                teachCenterService.LoadMedia(content, ResourceShowType.JustPlayer, null, ResourceJoint.P2P, ResourceLevel.PreparingCenterLocalPlayer);
                            }
                            else
                            {
                                ////获取资源失败
                                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(info, RalmeNix.UIResources.Enums.MsgButton.OkCancel,
                                                                  LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                            }
                        }
                        else
                        {
                            // Picture pushes open in the picture player, with the record passed
                            // both as the media and as the context argument.
                            if (_viewModel.SelectTaskRecord.isPictruePush)
                            {
                                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                                     .LoadMedia(_viewModel.SelectTaskRecord, ResourceShowType.JustPicturePlayer, _viewModel.SelectTaskRecord,
                                    ResourceJoint.P2P, ResourceLevel.PreparingCenterLocalPlayer);
                            }
                            else
                            {
                                // 推送的文件由它自己的播放器打开：同037 FileExtConverter，不带子类型的文件是附件
                                var fileInfo = FlowFactory.ResourceInfoService().Convert(_viewModel.SelectTaskRecord);
                                fileInfo.TypeInfo.TypeHot = HotType.FileAddthingsAttach;
                                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                                 .LoadMedia(fileInfo, ResourceShowType.JustPlayer, _viewModel.SelectTaskRecord,
                                ResourceJoint.P2P, ResourceLevel.PreparingCenterLocalPlayer);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while opening is logged with its message and kept inside the
                    // click handler.
                    Log.Write(Log.LogType.Exception, "点击查看推送的资源异常，异常信息：" + ex.Message, "点击查看推送的资源", "PushResource_OnMouseLeftButtonDown");
                }
            }
        }

        private void AllowResubmmitCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            {
                AiCheckBox checkBox = sender as AiCheckBox;
                if (checkBox != null)
                {
                    if (_viewModel == null)
                        return;

                    // Checked sends "1" to SetTaskCanResubmitCommand; unchecked and the
                    // indeterminate (null) state both send "0".
                    if (checkBox.IsChecked.HasValue)
                    {
                        if (checkBox.IsChecked.Value)
                        {
                            _viewModel.SetTaskCanResubmitCommand.Execute("1");
                        }
                        else
                        {
                            _viewModel.SetTaskCanResubmitCommand.Execute("0");
                        }
                    }
                    else
                    {
                        _viewModel.SetTaskCanResubmitCommand.Execute("0");
                    }
                }
            }
        }

        /// <summary>
        /// What a student checkbox click does depends on the answer-ratio panel. When the panel is
        /// hidden, the click opens the student's submitted answer or projects an online student who
        /// has not submitted. When it is visible, the click selects or deselects the student
        /// through view model commands.
        /// </summary>
        private void Student_OnClick(object sender,RoutedEventArgs e)
        {
            if (_viewModel == null)
                return;

            CheckBox chkIsChecked = sender as CheckBox;

            if (chkIsChecked == null)
                return;

            MessageReport messageReport = chkIsChecked.DataContext as MessageReport;

            if (messageReport == null)
                return;

            if (_viewModel.AnswerRatioVisibility != Visibility.Visible)
            {
                // A submit status of "1" marks a submitted answer.
                if (messageReport.submitStatus != null && messageReport.SubmitStatus.Equals("1"))
                {
                    int x;
                    // An answer that parses as an integer, such as "3", has nothing to open and is
                    // left alone; anything else is treated as a file name.
                    if (Int32.TryParse(messageReport.userAnswer, out x))
                    {
                    }
                    else
                    {
                        string tempFileExt = FileUtils.GetFileExtNonePoint(messageReport.userAnswer);

                        // An answer name without an extension has no format to look up, so nothing
                        // opens.
                        if (string.IsNullOrEmpty(tempFileExt))
                        {
                            return;
                        }

                        // Pictures go to the view model's picture viewer; every other format opens
                        // in the teach-center player at the student-answer preview level.
                        if (BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(tempFileExt) == FormatType.Picture)
                        {
                            _viewModel.OpenPictureAnswer(messageReport);
                        }
                        else
                        {
                            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                                    .LoadMedia(messageReport, ResourceShowType.JustPlayer, messageReport,
                                   ResourceJoint.P2P, ResourceLevel.PreparingCenterStudentAnswerPreview);
                        }
                    }   
                }
                else
                {
                    // For a student without a submission, Status "1" together with online "1" in
                    // the last polled list starts a no-submit projection.
                    if (messageReport.Status != null && messageReport.Status.Equals("1"))
                    {
                        //检验该学生是否在线
                        //是则启动投影,否则不启动投影
                        if (_studentStatusList == null)
                        {
                        }
                        else
                        {
                            // The list is the snapshot from the latest QueryStudentsStatus. The
                            // loop stops at the first entry with the student's userId whether or
                            // not that student is online, so an offline match starts nothing.
                            foreach (StudentStatus stu in _studentStatusList)
                            {
                                if (stu.userId == messageReport.studentId)
                                {
                                    if (stu.online == "1")
                                    {
                                        ProjectionFactory.GetProjectionService().StartNoSubmitProjection(messageReport.studentId, messageReport.studentName);
                                        break;
                                    }
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // A null check state runs neither command.
                if (chkIsChecked.IsChecked.HasValue)
                {
                    if (chkIsChecked.IsChecked.Value)
                    {
                        _viewModel.SelStuStatusCommand.Execute(messageReport);
                    }
                    else
                    {
                        _viewModel.CancelChoiceCommand.Execute(messageReport);
                    }
                }
            }
        }

        /// <summary>
        /// 按分析结果筛选学生个人信息
        /// </summary>
        /// <param name="chartSelectedItemId">选择饼状图块项的ID</param>
        private void ChartItemClick(string chartSelectedItemId, AiChartItemData chartItem)
        {
            // Reads the view model from DataContext, which SetViewModel sets to the same instance
            // as _viewModel.
            PushInfoViewModel viewModel = DataContext as PushInfoViewModel;
            if (viewModel == null) return;

            // Filters the student list by the id of the clicked pie-chart slice; the chart item
            // argument is not used.
            viewModel.ResultStuInfoFilter(chartSelectedItemId);
        }

        /// <summary>
        /// Does nothing when no view model was set. Otherwise it stops the view model's timer,
        /// drops the top-layer subscription and tears down the local polling timer.
        /// </summary>
        public void Dispose()
        {
            if (_viewModel == null) return;
            
            _viewModel.StopTimerCommand.Execute(null);

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);

            if (_timer != null)
            {
                _timer.Stop();
                _timer.Enabled = false;
                _timer.Elapsed -= _timer_Elapsed;
                // The null checks in _timer_Elapsed and QueryStudentsStatus test this field, so a
                // query still running at disposal does not re-arm polling.
                _timer = null;
            }
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            PushInfoViewModel pushInfoViewMode = viewModel as PushInfoViewModel;

            // Objects of any other type are ignored, and any earlier view model stays in place.
            if (pushInfoViewMode == null) return; 
            _viewModel = pushInfoViewMode;

            DataContext = _viewModel;
 
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first keeps a single top-layer subscription for this view when
            // SetViewModel is called more than once.
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        private void RefreshStudentsStatus()
        {
            // The query is handed to AsyncInvokeUtils.Invoke rather than run inline in the calling
            // handler.
            AsyncInvokeUtils.Invoke(QueryStudentsStatus);
        }

        private void QueryStudentsStatus()
        {
            // The out argument replaces _studentStatusList with the polled list that
            // Student_OnClick searches. The timer is re-armed only after this call returns, so the
            // next poll starts 5 s after the previous one ends.
            TeacherCenterFactory.PollingService.GetStudentStatus(out _studentStatusList, false);
            if (_timer != null)
                _timer.Start();
        }
    }
}
