/*
 * Shows a paper's answer statistics with a countdown and a student list that is filled in step by
 * step. SetViewModel takes the view model from DataContext and puts a countdown into BdCountDown,
 * chosen by the paper status. The countdown timing out, the answer-detail window closing, and a
 * successful send-back each run RefreshCommand. The student list grows through the view model's
 * ScrollViewerMouseMove and QueryStudentInfo, called from scroll, size and chart handlers until
 * the content covers the viewport plus 100 pixels. Those handlers share the _isSelectStatus,
 * _isGroupVisibility, _groupId and _chartItemClick flags. The view model calls back into
 * RefreshStudentVisibility through an action that Loaded wires up and Dispose clears.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using AddinService;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.CustomControls.CountDown;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.TaskRecord;
using GetRecordOfTeachingActivity = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using getPaperAnswerResult = RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Controls.View.PaperAnswerStatics;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Models;
using MelroRex.LaunchUtils;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using ToolTip = System.Windows.Controls.ToolTip;

namespace RalmeNix.TaskRecord.View.Papper.PrepareCenter
{
    /// <summary>
    /// 试卷答卷统计
    /// </summary>
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.ExamCenter)]
    public partial class PapperAnswerResult : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        /// <summary>
        /// View model read from DataContext in SetViewModel and again on load; most handlers below
        /// dereference it directly.
        /// </summary>
        private PapperAnswerResultViewModel _vm;
        /// <summary>
        /// Group id of the most recently checked group checkbox; every checkbox click resets it to
        /// empty, and the scroll-changed handler clears it in its finally block.
        /// </summary>
        private string _groupId = "";
        /// <summary>
        /// Becomes true only when a group checkbox is checked and its grid carries a GroupInfo.
        /// While true, it blocks the mouse-move and size-changed fill paths and enables the group
        /// top-up in AiScrollViewer_OnScrollChanged, which resets it.
        /// </summary>
        private bool _isGroupVisibility = false;
        /// <summary>
        /// True while the chart has a non-empty selected item; it switches student loading from
        /// ScrollViewerMouseMove to QueryStudentInfo filtered by ChartSelectedItemID.
        /// </summary>
        private bool _isSelectStatus = false;
        /// <summary>
        /// Set on the first chart click and never cleared in this class; the unselected fill branch
        /// of SetStudentInfo runs only once it is true.
        /// </summary>
        private bool _chartItemClick = false;

        public PapperAnswerResult()
        {
            InitializeComponent();
            // SetViewModel may run before the control is loaded, so the callback hookup waits for
            // Loaded, when _vm is expected to exist.
            this.Loaded += PapperAnswerResult_Loaded;
        }

        private void PapperAnswerResult_Loaded(object sender, RoutedEventArgs e)
        {
            // If no view model has been set by the time Loaded fires, the view model gets no
            // callback from here.
            if (_vm != null)
            {
                _vm.RefreshStudentVisibilityAction = RefreshStudentVisibility;
            }
        }

        public void Dispose()
        {
            GC.Collect();
            // Clearing the action drops the view model's reference to this control's method, so
            // the view model stops calling RefreshStudentVisibility after disposal.
            if (_vm != null)
            {
                _vm.RefreshStudentVisibilityAction = null;
            }
        }
        /// <summary>
        /// 获取AiListBox控件
        /// </summary>
        /// <param name="listBoxItem"></param>
        /// <param name="aiListBoxName"></param>
        /// <returns></returns>
        public AiListBox GetAiListBoxControl(ListBoxItem listBoxItem, string aiListBoxName)
        {
            // Takes the first ContentPresenter found depth-first inside the item and looks the
            // name up in that presenter's template. The item's visual tree must already be
            // generated; the result is null if the name is missing or is not an AiListBox.
            var contentPresenter = FindVisualChild<ContentPresenter>(listBoxItem);
            return contentPresenter.ContentTemplate.FindName(aiListBoxName, contentPresenter) as AiListBox;
        }
        /// <summary>
        /// Depth-first, pre-order search. Each child is tested and then searched recursively before
        /// its next sibling, so the first match in that order is returned, and null is returned
        /// when no match exists.
        /// </summary>
        private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            // Search immediate children
            if (VisualTreeHelper.GetChildrenCount(obj) > 0)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is TChildItem)
                        return (TChildItem)child;
                    TChildItem childOfChild = FindVisualChild<TChildItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        public bool IsWinFormHostable()
        {
            // Returning false tells the host this view is not to be placed in a WinForms host.
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // DataContext is assigned first so the cast reads the same object. Any other type
            // leaves _vm null, and the rest of the setup is skipped.
            this.DataContext = viewModel;
            _vm = this.DataContext as PapperAnswerResultViewModel;

            if (_vm != null && _vm.PaperResult != null)
            {
                if (_vm.AutoGroupResultHide == System.Windows.Visibility.Collapsed)
                {
                    // When the auto-group result area is collapsed, DpBoxCtrl gets a fixed height
                    // of 214.
                    DpBoxCtrl.Height = 214;
                }

                // Status is compared as a string through EnumToString. PUBLISHED counts down to
                // finishTime, Ended counts down to publishDate, and any other status hides the
                // countdown.
                if (_vm.PaperResult.status == EnumUtils.EnumToString(PapperExerciseStatus.PUBLISHED))
                {
                    //第1步 状态:倒计时显示"finishTime  结束时间"，在finishTime 前使用 （完整练习时长）
                    if (!string.IsNullOrEmpty(_vm.PaperResult.finishTime))
                    {
                        // The current time comes from the system time service, not DateTime.Now,
                        // so both countdown branches use the same clock source.
                        DateTime endTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                        //距离结束时间还有多少
                        var ResidueTime = Convert.ToDateTime(_vm.PaperResult.finishTime) - endTime;
                        // Each TimeSpan component goes in separately. For example, finishTime
                        // 10:30:00 and now 09:15:20 give 0 days, 1 hour, 14 minutes and 40
                        // seconds, passed as "0", "1", "14", "40".
                        CountDownControl c = new CountDownControl(ResidueTime.Days.ToString(CultureInfo.InvariantCulture),
                            ResidueTime.Hours.ToString(CultureInfo.InvariantCulture),
                            ResidueTime.Minutes.ToString(CultureInfo.InvariantCulture),
                            ResidueTime.Seconds.ToString(CultureInfo.InvariantCulture));
                        // isTimeLimit is a string flag; only the value "1" passes limitTime to the
                        // countdown.
                        if (_vm.PaperResult.isTimeLimit == "1")
                        {
                            c.LimitTime = _vm.PaperResult.limitTime;
                        }

                        c.ForeGround = "#FFFFFF";
                        c.FontSize = 13;

                        BdCountDown.Child = c;
                        // The timeout handler is attached after the control is placed in
                        // BdCountDown; timing out runs OnCountDownTimeOut, which refreshes through
                        // the view model.
                        c.OnTimeOut += OnCountDownTimeOut;
                    }
                    else//留空
                    {
                        ShowCountDownControl(false);
                    }
                }
                else if (_vm.PaperResult.status == EnumUtils.EnumToString(PapperExerciseStatus.Ended))
                {
                    //第3步 状态:倒计时显示"publishDate 发布时间"，在publishDate前使用
                    if (!string.IsNullOrEmpty(_vm.PaperResult.publishDate))
                    {
                        DateTime endTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                        //距离开始时间还有多少
                        var ResidueTime = Convert.ToDateTime(_vm.PaperResult.publishDate) - endTime;
                        // Built the same way as the PUBLISHED branch, but measured to publishDate
                        // and without a limit time.
                        CountDownControl d = new CountDownControl(ResidueTime.Days.ToString(), ResidueTime.Hours.ToString(), ResidueTime.Minutes.ToString(), ResidueTime.Seconds.ToString());

                        d.ForeGround = "#FFFFFF";
                        d.FontSize = 13;
                        // Marks this countdown as the one that runs to the publish date, as
                        // opposed to the finish-time countdown.
                        d.IsPublishCountDown = true;

                        BdCountDown.Child = d;
                        d.OnTimeOut += OnCountDownTimeOut;
                    }
                    else//留空
                    {
                        ShowCountDownControl(false);
                    }
                }
                else
                {
                    ShowCountDownControl(false);
                }

                // The border is handed to the view model whichever branch ran, including the ones
                // that collapsed it.
                _vm.BdCountDown = BdCountDown;
            }

        }

        private void ShowCountDownControl(bool bVisible)
        {
            // The visibility change goes through DispatcherUtils.Invoke, the same route
            // RefreshStudentVisibility uses for its UI work.
            DispatcherUtils.Invoke((Action)(() =>
            {
                BdCountDown.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 倒计时结束以后刷新页面
        /// </summary>
        private void OnCountDownTimeOut()
        {
            if (_vm != null)
            {
                // The countdown reaching zero changes what the server reports, so the whole view
                // reloads through RefreshCommand.
                _vm.RefreshCommand.Execute(null);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetVisibleForExam()
        {
            // Used when the view is shown for an exam; hides tbToCheck.
            tbToCheck.Visibility = Visibility.Collapsed;
        }

        private void PapperAnswerResult_OnLoaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no real view model, so nothing is wired.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            _vm = this.DataContext as PapperAnswerResultViewModel;
            if (_vm != null)
            {
                // The window service wraps this control; BtnAnalyses_OnClick uses it to pick the
                // dialog owner and falls back to Application.Current.MainWindow without it.
                _vm.OwnWindowService = new GetOwnWindowService(this);
            }
        }

        private void BtnStatics_OnClick(object sender, RoutedEventArgs e)
        {
            // The statistics view gets its own view model built from the current record.
            AnswerStaticsViewModel viewModel = new AnswerStaticsViewModel(this._vm.Record);
            AnswerStatics answerStatics = new AnswerStatics() { DataContext = viewModel };

            //根据不同环境展示
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Launch)
            {
                // In the Launch environment the statistics open through the teach center service;
                // elsewhere they open in a 950 by 600 popup owned by the ancestor window.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(answerStatics,
                      null, ResourceJoint.TeachCenter, LanguageFactory.LanguageKeys.TaskRecord_AnswerStatistics);
            }
            else//课堂环境
            {
                Size size = new Size(950, 600);
                AiPopupWin.Show(this.GetAncestor<Window>(), answerStatics, size, new Thickness(0, 0, 0, 0), LanguageFactory.LanguageKeys.TaskRecord_AnswerStatistics, ModelStatus.Normal, true, false, false, false);
            }
           
        }
        /// <summary>
        /// 学生点击事件，修改弹框判断条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridStuItem_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_vm != null)
            {
                // The sender is a student grid whose Tag holds the GroupStudent; a missing tag or
                // studentId ignores the click.
                Grid grid = sender as Grid;
                if (grid == null)
                    return;

                getPaperAnswerResult.GroupStudent groupStudent = grid.Tag as getPaperAnswerResult.GroupStudent;
                if (groupStudent == null || groupStudent.studentId == null)
                    return;

                // CurrentStudent is set before the status check, so it changes even when only the
                // "not answered" message appears.
                _vm.CurrentStudent = groupStudent;

                //状态不等于已提交
                if ((groupStudent.status != EnumUtils.EnumToString(ParticipateStatus.Submitted)))
                {
                    // Only students whose status string equals Submitted go on to the detail
                    // window; every other status stops here after the prompt.
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_StudentNotAnswerx, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                 
                //状态等于已提交
                AddinService.Model.Paper.StudentResultParam param = new StudentResultParam { CurrentStudent = groupStudent };
                param.ClassId = _vm.ClassId;
                // The detail view receives the currently selected student list, which lets it move
                // between students. SourceType is Exam for ExamPaper and Exercise for any other
                // paper type.
                param.AllStudentList = _vm.GetSelectedStudentList();
                param.PublishId = _vm.PublishId;
                param.SourceType = _vm.PaperType == PaperType.ExamPaper
                                    ? EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.Exam)
                                    : EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.Exercise);

                // Describes a PaperStudentResult resource shown as a window, titled with the
                // student's name and keyed by the record's courseRecordId; it has no URI or file
                // extension.
                ResourceInfo resInfo = new ResourceInfo
                {
                    Title = string.Format(LanguageFactory.LanguageKeys.TaskRecord_AnswerDetails, groupStudent.studentName),
                    AuthorId = "",
                    EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                    ResourceDetails = null,
                    TypeInfo = new ResourceTypeInfo { FileExtension = "", TypeHot = HotType.PaperStudentResult },
                    UriInfo = new ResourceUriInfo { IsStream = false, Uri = "" },
                    Id = _vm.Record.courseRecordId,
                    ShowType = ResourceShowType.Window
                };
                //用于试卷练习答题详情返回到答卷统计的时候重新刷新数据
                resInfo.CloseEvent += ResourceInfo_CloseEvent;

                // The CloseEvent hookup above makes the list refresh when the detail closes. In
                // learnPerform the detail opens as a second-level dialog owned by the ancestor
                // window; otherwise the teach center service loads it with the Launch joint.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.learnPerform)
                {
                    PlayerFactory.GetResourceLoader(resInfo, ResourceEnvironment.learnPerform, ResourceShowType.Window, param)
                    .ShowAsDialog(this.GetAncestor<Window>(), ResourceJoint.TeachCenter, ResourceLevel.Second);
                }
                else
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resInfo, ResourceShowType.Window, param,
                     ResourceJoint.Launch);
                }


            }
        }
        /// <summary>
        /// 试卷答卷统计详情关闭以后回调重新刷新数据
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool ResourceInfo_CloseEvent(object sender)
        {
            if (_vm != null)
            {
                _vm.RefreshCommand.Execute(null);
            }
            // Returns true whether or not a view model exists, so the close goes ahead.
            return true;
        }
        /// <summary>
        /// 打回重做（已发布）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PapperBackControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // The send-back popup closes first, before validation, in both outcomes.
            btnSendBack.IsOpen = false;
            // At least one of the standard, mark and analyse options must be chosen; with none
            // selected only a prompt is shown.
            if (!PapperBackControl.StandardSelected && !PapperBackControl.MarkSelected &&
                !PapperBackControl.AnalyseSelected)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {
                string errorMessage;
                // On success the list is refreshed. On failure the errorMessage from the view
                // model is formatted into the failure prompt.
                if (_vm.RebackPublishPapper(PapperBackControl.StandardSelected, PapperBackControl.MarkSelected,
                    PapperBackControl.AnalyseSelected, out errorMessage))
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"), true);
                    _vm.RefreshCommand.Execute(null);
                }
                else
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SendBackFail"), errorMessage), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
            }
        }

        private void PapperBackControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // Cancelling just closes the popup with no other change.
            btnSendBack.IsOpen = false;
        }

        private void BtnAnalyses_OnClick(object sender, RoutedEventArgs e)
        {
            string statisAddress;
            // The analysis base address comes from a different config key when RunType is
            // Unlogistic_YJX.
            if (ContextService.AddInDataCtx.RunType == RunType.Unlogistic_YJX)
            {
                statisAddress =
                BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.YJX_StartTest_ANALYSIS);
            }
            else
            {
                statisAddress =
                BusinessFactory.GetInstance()
                    .GetAppConfigService()
                    .GetAppConfigNecessaryValue(ConfigKeyEnum.StartTest_ANALYSIS);
            }
            if (!string.IsNullOrEmpty(statisAddress))
            {
                // A trailing slash is ensured before the path is appended, so a base "X" becomes
                // "X/" and the segments don't run together.
                if (!statisAddress.EndsWith("/"))
                {
                    statisAddress = statisAddress + "/";
                }
                // The address is built as base, "smartclient/toSmartTest/", then PublishId,
                // ClassId and the login account as path segments, then the current language type
                // as the locale query value.
                PaperAnalysisControl queryControl =
                    new PaperAnalysisControl(statisAddress + "smartclient/toSmartTest/" + _vm.PublishId + "/" + _vm.ClassId + "/" + ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount + "?locale=" + BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType());


                // Any exception while loading the analysis view is only logged with its stack
                // trace; the user sees nothing.
                try
                {
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Launch)
                    {
                        CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(queryControl,
                               null, ResourceJoint.TeachCenter, GlobalLanguage.LanguageFactory.GetStringByKey("TaskRecord_AnalysisReport"));
                    }
                    else
                    {
                        // Outside Launch the report opens as a dialog, owned by the window from
                        // OwnWindowService when one was set on load, otherwise by the main window.
                        Window owner = Application.Current.MainWindow;
                        if (_vm != null && _vm.OwnWindowService != null)
                        {
                            owner = _vm.OwnWindowService.GetOwnWindow();
                        }

                        PlayerFactory.GetResourceLoader(queryControl, ResourceEnvironment.learnPerform, GlobalLanguage.LanguageFactory.GetStringByKey("TaskRecord_AnalysisReport"), null, false)
                     .ShowAsDialog(owner, ResourceJoint.Launch);
                    }

                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, "游戏练习预览:" + ex.StackTrace);
                }
            }
            else
            {
                //试题外部结果展示异常
                AiPopupMsgBox.Show(LanguageFactory.LanguageKeys.TaskRecord_LoginAddress, "",
                    MessageImage.Error, false);

                // With no configured address, the user gets an error popup and the missing config
                // item is logged.
                Log.Write(Log.LogType.Error, "无考试中心统计分析配置项");
            }
        }
        /// <summary>
        /// Size变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlbStuGroup_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs only when more than 100 pixels remain scrollable and no group checkbox is
            // pending.
            if (aiScrollViewer.ScrollableHeight > 100 && !_isGroupVisibility)
            {
                _vm.IsStopInsert = true;
                // groupInfoList must be non-empty here because Last() is taken. The top-up
                // continues only when the first entry of _tempGroupInfos has the same groupId as
                // this last group.
                getPaperAnswerResult.GroupInfo groupInfo = _vm.PaperResult.groupInfoList.Last();
                if (_vm._tempGroupInfos.Count <= 0)
                {
                    return;
                }
                if (_vm._tempGroupInfos[0].groupId != groupInfo.groupId)
                {
                    return;
                }

                // The number of student controls per row is the list width divided by 224,
                // truncated; a width under 224 gives 0 and ends the handler.
                int studentCtlNumber = Convert.ToInt32(Math.Truncate(albStuGroup.ActualWidth / 224));
                if (studentCtlNumber <= 0)
                {
                    return;
                }

                // This finds how many slots are free in the last row, capped at the first temp
                // group's student count. Example: width 1000 gives 4 per row; 10 students leave 2
                // in the last row, so 4 - 2 = 2 are inserted. A remainder of 0 means the row is
                // full and nothing is added.
                int lastGroupNumber = groupInfo.student4GroupList.Count % studentCtlNumber;

                if (lastGroupNumber <= 0)
                {
                    return;
                }
                int value;
                if ((studentCtlNumber - lastGroupNumber) > _vm._tempGroupInfos[0].student4GroupList.Count)
                {
                    value = _vm._tempGroupInfos[0].student4GroupList.Count;
                }
                else
                {
                    value = studentCtlNumber - lastGroupNumber;
                }
                // IsStopInsert is lowered before each ScrollViewerMouseMove call, so each
                // iteration asks the view model for one more insert; it is raised again after the
                // loop.
                for (int i = 0; i < value; ++i)
                {
                    _vm.IsStopInsert = false;

                    _vm.ScrollViewerMouseMove();
                }

                _vm.IsStopInsert = true;


            }
        }
        /// <summary>
        /// 鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiScrollViewer_OnMouseMove(object sender, MouseEventArgs e)
        {
            //优化当学生未全部加载出来，滚动条已经到底部的情况
            if (aiScrollViewer.ExtentHeight < (aiScrollViewer.ContentVerticalOffset + aiScrollViewer.ViewportHeight + 100) && !_isGroupVisibility)
            {
                // Reached when the bottom is within 100 pixels. Example: extent 1200, offset 500
                // and viewport 620 give 1220 > 1200. A pending group checkbox blocks this path.
                _vm.IsStopInsert = false;
                if (!_isSelectStatus) //未选中状态数据
                {
                    _vm.ScrollViewerMouseMove();
                }
                else//选中状态 满足条件的学生数据
                {
                    int studentCtlNumber = Convert.ToInt32(Math.Truncate(albStuGroup.ActualWidth / 224));
                    // In chart-selection mode, one row's worth of students matching
                    // ChartSelectedItemID is requested, using the same width-over-224 row count.
                    _vm.QueryStudentInfo(_vm.ChartSelectedItemID, studentCtlNumber);
                }
                _vm.PaperStudentOrderBy();
                // After reordering, scrolling to the current offset keeps the view where the user
                // was.
                aiScrollViewer.ScrollToVerticalOffset(aiScrollViewer.ContentVerticalOffset);
            }
        }
        /// <summary>
        /// checkBox选择checkBox没有显示数据的分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxGroupName_OnClick(object sender, RoutedEventArgs e)
        {
            // Both flags are cleared on every click, so unchecking leaves them empty. Only a
            // checked box whose StackPanel parent sits in a Grid with a GroupInfo DataContext sets
            // them.
            _isGroupVisibility = false;
            _groupId = "";

            AiCheckBox aiCheckBox = sender as AiCheckBox;
            if (aiCheckBox == null)
                return;

            if (aiCheckBox.IsChecked == true)
            {
                StackPanel stackPanel = aiCheckBox.Parent as StackPanel;
                if (stackPanel == null)
                {
                    return;
                }
                Grid grid = stackPanel.Parent as Grid;
                if (grid == null)
                {
                    return;
                }

                getPaperAnswerResult.GroupInfo rowData = grid.DataContext as getPaperAnswerResult.GroupInfo;
                if (rowData == null) return;

                _isGroupVisibility = true;
                _groupId = rowData.groupId;
            }
        }
        /// <summary>
        /// ScrollChange 滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                //根据不同数据，实现滚动条自动滚动到底部
                double scrollableHeight = GetStudentControlHeight();
                // GetStudentControlHeight returns 0 until a student border has been realized; the
                // finally block still clears the group flags.
                if (scrollableHeight <= 0) return;

                int studentCtlNumber = Convert.ToInt32(Math.Truncate(albStuGroup.ActualWidth / 224));
                double viewportHeight = aiScrollViewer.ViewportHeight;

                double height = 0;
                //选中的学生 不隐藏的情况 
                if (!_isSelectStatus && _isGroupVisibility && _vm._tempGroupInfos.Count > 0 && aiScrollViewer.ScrollableHeight < 100)
                {
                    // This branch needs no chart selection, a checked group, at least one temp
                    // group, and less than 100 pixels of scroll room. If the first temp group is
                    // the checked one, every one of its students is inserted one call at a time.
                    if (_vm._tempGroupInfos[0].groupId == _groupId && _vm._tempGroupInfos[0].student4GroupList != null)
                    {
                        int num = _vm._tempGroupInfos[0].student4GroupList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            _vm.IsStopInsert = false;
                            _vm.ScrollViewerMouseMove();
                        }
                    }

                    //隐藏分组的情况
                    _vm.IsAddNewGroup = true;
                    // Inserts continue until the accumulated height reaches viewport plus 100;
                    // height grows by one row height each time the insert count reaches a multiple
                    // of the row count. Example: viewport 600, row height 180 and 4 per row need
                    // 720 ≥ 700, which takes 16 inserts.
                    int insertCount = 0;
                    while (height < viewportHeight + 100)
                    {
                        ++insertCount;
                        _vm.IsStopInsert = false;
                        _vm.ScrollViewerMouseMove();

                        if (insertCount % studentCtlNumber == 0)
                        {
                            height += scrollableHeight;
                        }
                    }

                    _vm.IsStopInsert = true;
                }
                // Runs on every scroll change that gets past the early return, with a 100-pixel
                // threshold.
                SetStudentInfo(100);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "隐藏分组补全数据失败：: " + ex.StackTrace);
            }
            finally
            {
                // Clearing the flags here makes a group checkbox affect only the next scroll
                // change.
                _isGroupVisibility = false;
                _groupId = "";
            }
        }
        /// <summary>
        /// 获取学生控件的高度
        /// </summary>
        public double GetStudentControlHeight()
        {
            // Walks realized group containers, then their realized student containers, and returns
            // the first BdStudent border's ActualHeight plus 20, e.g. 160 gives 180. Containers
            // not yet generated are skipped, and the result is 0 if none exist.
            for (int i = 0; i < albStuGroup.Items.Count; i++)
            {
                var groupItem = albStuGroup.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (groupItem == null)
                {
                    continue;
                }

                AiListBox albStu = GetAiListBoxControl(groupItem, "AiListBoxStudentCtrl");
                if (albStu == null)
                {
                    continue;
                }
                for (int j = 0; j < albStu.Items.Count; j++)
                {
                    var stuItem = albStu.ItemContainerGenerator.ContainerFromIndex(j) as ListBoxItem;
                    if (stuItem == null)
                    {
                        continue;
                    }

                    var contentPresenter = FindVisualChild<ContentPresenter>(stuItem);
                    if (contentPresenter == null)
                    {
                        continue;
                    }
                    var dataTemplate = contentPresenter.ContentTemplate;
                    if (dataTemplate == null)
                    {
                        continue;
                    }

                    var bdStudent = dataTemplate.FindName("BdStudent", contentPresenter) as Border;
                    if (bdStudent != null)
                    {
                        return bdStudent.ActualHeight + 20;
                    }
                }
            }
            return 0;
        }

        private void Aichart_OnChartItemClick(string chartselecteditemid, AiChartItemData chartitem)
        {
            _isSelectStatus = true;
            _chartItemClick = true;
            // An empty id from the chart clears the selection and _isSelectStatus, but
            // _chartItemClick stays true, so SetStudentInfo then fills unfiltered.
            _vm.ChartSelectedItemID = chartselecteditemid;

            if (string.IsNullOrEmpty(chartselecteditemid))
            {
                _vm.ChartSelectedItemID = string.Empty;
                _isSelectStatus = false;
            }

            // The view model is told to collapse the shown students first; if the list then has no
            // scroll room, it is refilled with a zero threshold.
            _vm.SetStudentInfoCollapsed();

            if (aiScrollViewer.ScrollableHeight <= 0)
            {
                SetStudentInfo(0);
            }
        }
        /// <summary>
        /// 根据不同数据,设置展示学生数据
        /// </summary>
        /// <param name="scrollableHeight"></param>
        public void SetStudentInfo(double scrollableHeight)
        {
            // The parameter is a scroll-room threshold, and filling runs only when
            // ScrollableHeight is at most that value: 0 from chart clicks and refreshes, 100 from
            // scroll changes.
            double singleHeight = GetStudentControlHeight();
            if (singleHeight <= 0) return;

            int studentCtlNumber = Convert.ToInt32(Math.Truncate(albStuGroup.ActualWidth / 224));
            double viewportHeight = aiScrollViewer.ViewportHeight;

            double height = 0;
            //选中的情况
            if (_isSelectStatus && aiScrollViewer.ScrollableHeight <= scrollableHeight)
            {
                //只隐藏分组+选中 (添加数据量到隐藏的分组里面)
                if (_isGroupVisibility && _vm._tempGroupInfos[0].groupId == _groupId && _vm._tempGroupInfos[0].student4GroupList != null)
                {
                    // When the checked group is the first temp group, its students whose status
                    // equals the selected id are counted. Selecting Submitted also counts Members,
                    // and one QueryStudentInfo call is made per counted student.
                    int num = 0;
                    num = _vm._tempGroupInfos[0].student4GroupList.Where(o => o.status == _vm.ChartSelectedItemID).ToList().Count();
                    if (_vm.ChartSelectedItemID == EnumUtils.EnumToString(ParticipateStatus.Submitted))
                    {
                        num = _vm._tempGroupInfos[0].student4GroupList.Where(o => o.status == _vm.ChartSelectedItemID || o.status == EnumUtils.EnumToString(ParticipateStatus.Members)).ToList().Count();
                    }

                    for (int i = 0; i < num; i++)
                    {
                        _vm.QueryStudentInfo(_vm.ChartSelectedItemID, 1);
                    }
                }

                // Each successful single-student query is counted, and height grows by one row
                // each full row. The loop stops when a query returns false or the height covers
                // viewport plus 100.
                int addedCount = 0;
                while (height < viewportHeight + 100)
                {
                    _vm.IsStopInsert = false;
                    bool data = _vm.QueryStudentInfo(_vm.ChartSelectedItemID, 1);
                    if (data) addedCount++;
                    if (!data)
                    {
                        break;
                    }
                    if (addedCount % studentCtlNumber == 0)
                    {
                        height += singleHeight;
                    }
                }
            }

            //没有选中 满足数据量条件 设置学生数据
            if (!_isSelectStatus && !_isGroupVisibility && _chartItemClick && aiScrollViewer.ScrollableHeight <= scrollableHeight)
            {
                // Unfiltered fill, used only after a chart click with no selection and no pending
                // group; it runs the same loop and stop rules as the selected branch.
                int addedCount = 0;
                while (height < viewportHeight + 100)
                {
                    _vm.IsStopInsert = false;
                    bool data = _vm.QueryStudentInfo(_vm.ChartSelectedItemID, 1);
                    if (data) addedCount++;

                    if (!data)
                    {
                        break;
                    }
                    if (addedCount % studentCtlNumber == 0)
                    {
                        height += singleHeight;
                    }
                }
            }

            // Students are reordered after both branches, even when nothing was added.
            _vm.PaperStudentOrderBy();
        }
        /// <summary>
        /// 自动刷新/发送部分数据/手阅部分数据 时 展示学生数据
        /// </summary>
        /// <param name="isAutoRefresh">是否是自动刷新</param>
        public void RefreshStudentVisibility(bool isAutoRefresh)
        {
            // Runs as the view model's RefreshStudentVisibilityAction. An automatic refresh does
            // nothing; other refreshes collapse any chart-selected students, refill if there is no
            // scroll room, scroll to the top, and reorder.
            DispatcherUtils.Invoke((Action)(() =>
            {
                if (!isAutoRefresh)
                {
                    if (!string.IsNullOrEmpty(_vm.ChartSelectedItemID))
                    {
                        _vm.SetStudentInfoCollapsed();
                    }
                    if (aiScrollViewer.ScrollableHeight <= 0)
                    {
                        SetStudentInfo(0);
                    }

                    aiScrollViewer.ScrollToVerticalOffset(0);
                    _vm.PaperStudentOrderBy();
                }
            }));
        }
        /// <summary>
        /// 设置 AI隐藏分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSettingAutogroup_OnClick(object sender, RoutedEventArgs e)
        {
            // The auto-group settings open in an 800 by 550 popup over the ancestor window, built
            // from the same record as the statistics view.
            AutoGroupDetailViewModel viewmodel = new AutoGroupDetailViewModel(_vm.Record);
            AutoGroupDetail autoGroupDetail = new AutoGroupDetail { DataContext = viewmodel };
            Size size = new Size(800, 550);
            AiPopupWin.Show(this.GetAncestor<Window>(), autoGroupDetail, size, new Thickness(0, 0, 0, 0), GlobalLanguage.LanguageFactory.GetStringByKey("TaskRecord_HierarchicalResults"), ModelStatus.Normal, true, false, false, false);
        }
    }
}
