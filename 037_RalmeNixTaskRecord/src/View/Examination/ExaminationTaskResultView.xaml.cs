/*
 * Shows the results of one examination child task and routes the teacher's actions on them to a
 * view model. The host first hands over the task, the child task and the class id. On Loaded the
 * control builds a query record from these and creates the class-result view model from that
 * record. The tab control decides which child view model is live: the second tab drives auto
 * refresh of class results, and the third tab creates the answer statistics model on first use. A
 * messenger message about the top layer turns auto refresh on and off, and Dispose releases the
 * child models and unregisters that message.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using RalmeNix.UIResources.Controls;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Examination;
using RalmeNix.TaskRecord.ViewModel.Papper;
using AddinService.Model.TeachTask;
using RalmeNix.UIResources.Enums;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TaskRecord.View.Examination
{
    /// <summary>
    /// ExaminationTaskResultView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultViewModel shows a child task's result as (its type, Single, the task's environment and model).
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)] // 029 TaskListViewModel: the answers of a class
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)] // 051 PrepareHomePageViewModel: the task list of a class
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)] // 051 TeachHistoryDetailView: a task of a taught lesson
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)] // 011 MainWindow: a task in class
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)] // 011 MainWindow: a task in class, answer mode
    public partial class ExaminationTaskResultView : UserControl, ITeachChildTaskView
    {
        /// <summary>
        /// Set by SetChildTaskInfo when any resource is a game. While true, the operation buttons
        /// stay collapsed and selecting the result tab does not bring the score checkbox back.
        /// </summary>
        private bool _hasGame = false;  //是否存在游戏

        /// <summary>
        /// 获取班级ID
        /// </summary>
        private string _classId = null;

        /// <summary>
        ///任务信息
        /// </summary>
        private TeachTaskInfo _teachTaskInfo;

        /// <summary>
        /// 子任务信息
        /// </summary>
        private TeachChildTaskInfo _teachChildTaskInfo;

        /// <summary>
        /// 任务整体是否是置顶层
        /// </summary>
        private bool _isTopMost;

        /// <summary>
        /// 答案模型
        /// </summary>
        private RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord _answerResultMode;

        /// <summary>
        /// 任务结果查看vm
        /// </summary>
        private readonly ExaminationTaskResultViewModel _vm;

        /// <summary>
        /// Each instance owns one view model, which is its DataContext for its whole life. The
        /// A_Paper module settings decide whether the mutual evaluation and resubmit checkboxes
        /// start out visible.
        /// </summary>
        public ExaminationTaskResultView()
        {
            InitializeComponent();
            // Starting as top means auto refresh can run before any layer-change message has
            // arrived.
            _isTopMost = true;  //创建时默认置顶
            _vm = new ExaminationTaskResultViewModel { OwnWindowService = new GetOwnWindowService(this) };
            DataContext = _vm;
            // Teacher mode is on only when the add-in runs in the PrepareCenter environment.
            _vm.IsTeacherMode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter;
            // The module and function keys are read through indexers, so a settings table without
            // A_Paper, MutualEvaluation or RepPub fails in the constructor.
            var moduleConfig = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            //初始化操作按钮
            var isLoad = moduleConfig[AddinService.Model.SystemConfig.ModuleKey.A_Paper].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.MutualEvaluation].IsLoad;
            AiCheckBoxMutualEvaluation.Visibility = isLoad ? Visibility.Visible : Visibility.Collapsed;
            isLoad = moduleConfig[AddinService.Model.SystemConfig.ModuleKey.A_Paper].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.RepPub].IsLoad;
            AiCheckBoxReSubmit.Visibility = isLoad ? Visibility.Visible : Visibility.Collapsed;

            //消息
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        /// <summary>
        /// The message carries the key of the layer that is now on top, and this view counts as top
        /// only when that key equals its own LayerKey.
        /// </summary>
        void TopLayerChangedCallback(string s)
        {
            // Before Loaded has created the class-result model there is nothing to switch, so the
            // message is ignored and _isTopMost keeps its old value.
            if (_vm.ClassResultViewModel == null)
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
            {
                _isTopMost = string.Equals(s, LayerKey);
                // Class results refresh only while this layer is on top and the result tab (index
                // 1) is selected. The statistics model refreshes whenever the layer is on top,
                // whatever tab is open.
                _vm.ClassResultViewModel.AutoRefreshEnable = _isTopMost && AiTabControlResult.SelectedIndex == 1;
                if (_vm.AnswerStaticsViewModel != null)
                {
                    _vm.AnswerStaticsViewModel.AutoRefreshEnable = _isTopMost;
                }
            });
        }

        #region IClassResultView 成员

        /// <summary>
        /// The child view models are disposed before their parent view model. The messenger
        /// registration made in the constructor is removed with this instance as the token.
        /// </summary>
        public void Dispose()
        {
            if (_vm.ClassResultViewModel != null)
            {
                _vm.ClassResultViewModel.Dispose();
            }
            if (_vm.AnswerStaticsViewModel != null)
            {
                _vm.AnswerStaticsViewModel.Dispose();
            }
            _vm.Dispose();
            //消息
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskInfo = teachTaskInfo;
            _vm.SetTeachTaskInfo(teachTaskInfo);
        }

        /// <summary>
        /// Besides storing the child task, this method rescans its resources and resets the button
        /// visibility, so calling it again re-evaluates both. Resources is enumerated without a
        /// null check, so it must be set.
        /// </summary>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTaskInfo = teachChildTaskInfo;
            _vm.SetChildTaskInfo(teachChildTaskInfo);
            _hasGame = false;

            // The scan stops at the first resource whose sub-content type string equals the Game
            // enum's string form.
            foreach (var info in _teachChildTaskInfo.Resources)
            {
                if (info.SubContentType == MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Game))
                {
                    _hasGame = true;
                    break;
                }
            }
            if (_hasGame)
            {
                AiCheckBoxReSubmit.Visibility = Visibility.Collapsed;
                btnSendBack.Visibility = Visibility.Collapsed;
                AiCheckBoxMutualEvaluation.Visibility = Visibility.Collapsed;
                AiCheckBoxScore.Visibility = Visibility.Collapsed;
                AiButtonEndTask.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The non-game branch brings back resubmit only when RepPub is loaded, and it
                // always brings back send back. Mutual evaluation, score and end task are not
                // restored here.
                if (ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.A_Paper].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.RepPub].IsLoad)
                {
                    AiCheckBoxReSubmit.Visibility = Visibility.Visible;
                }
                btnSendBack.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取ui对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 教学班
        /// </summary>
        /// <param name="classId"></param>
        public void SetClassId(string classId)
        {
            // The class id is also kept locally, because Loaded and the student selector need it
            // for the publish id and the selector's class.
            _classId = classId;
            _vm.SetClassId(classId);
        }

        public void SetIsAnswerView(bool isAnswerView = false)
        {
        }

        #endregion

        #region ITask成员

        /// <summary>
        /// 结束
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Compared against the top-layer message in TopLayerChangedCallback, so the host must set
        /// it for auto refresh to follow the layer.
        /// </summary>
        public string LayerKey { get; set; }

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// Builds the query record shared by the class-result and statistics models. The
        /// initializer reads _teachChildTaskInfo directly, so SetChildTaskInfo and SetClassId must
        /// run before the control loads.
        /// </summary>
        private void ExaminationTaskResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _vm.Loaded();
            // courseRecordType is "2" when SecondTeachTaskType is "2" and "3" for any other value,
            // including null.
            _answerResultMode = new RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord
            {
                classId = _classId,
                courseRecordId = TeachChildTaskInfo.GetPublisthId(_teachChildTaskInfo, _classId),
                courseRecordType = _teachChildTaskInfo.SecondTeachTaskType != "2" ? "3" : "2"
            };
            if (_teachChildTaskInfo != null && _teachChildTaskInfo.Resources != null && _teachChildTaskInfo.Resources.Count > 0)
            {
                var service = BusinessFactory.GetInstance().GetResourceTypeService();
                // The first resource whose hot type is PaperTest, ExternalExamination or
                // OnlineExaminate decides ResType. PaperTest gives "19" and the other two give
                // "2". If no resource matches, ResType is left unset.
                foreach (var info in _teachChildTaskInfo.Resources)
                {
                    var hotType = service.GetHotTypeBySubContentType(info.SubContentType);
                    if (hotType == AddinService.Enum.Resource.HotType.PaperTest || hotType == AddinService.Enum.Resource.HotType.ExternalExamination || hotType == AddinService.Enum.Resource.HotType.OnlineExaminate)
                    {
                        _answerResultMode.ResType = hotType == AddinService.Enum.Resource.HotType.PaperTest ? "19" : "2";
                        break;
                    }
                }
            }

            // A new class-result model replaces any earlier one each time the control loads. The
            // tab handler and the student selector then read this model.
            _vm.ClassResultViewModel = new ExaminationClassResultViewModel(_answerResultMode) { OwnWindowService = new GetOwnWindowService(this), ChildTaskInfo = _teachChildTaskInfo };
        }

        /// <summary>
        /// 离开子任务
        /// </summary>
        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes the whole task through its task info, not only this child view.
            _teachTaskInfo.Close();
        }

        /// <summary>
        /// 显示
        /// </summary>
        private void ScoreToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // Any state other than checked, including indeterminate, hides the scores.
            _vm.ClassResultViewModel.SetScoreVisiable(AiCheckBoxScore.IsChecked == true ? Visibility.Visible : Visibility.Collapsed);
        }

        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            // The selector is built from the paper result already loaded. With no result or no
            // groups, a notice is shown instead.
            var classResultViewModel = _vm.ClassResultViewModel;
            if (classResultViewModel.PaperResult == null || CollectionUtils.IsEmpty(classResultViewModel.PaperResult.groupInfoList))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoAnsweredStudents"), true);
                return;
            }
            // The class counts as grouped only when it has more than one group. A single group is
            // listed as a flat student list.
            var teach = new TeachTaskClassInfo { ClassId = _classId, GroupInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskGroupInfo>(), IsGroup = classResultViewModel.PaperResult.groupInfoList.Count > 1 };
            var selectIds = classResultViewModel.SelectStudentIdList;
            if (teach.IsGroup)
            {
                //分组
                foreach (var group in classResultViewModel.PaperResult.groupInfoList)
                {
                    if (CollectionUtils.IsEmpty(group.student4GroupList))
                    {
                        continue;
                    }
                    var groupInfo = new TeachTaskGroupInfo { GroupId = group.groupId, GroupName = group.groupName, StudentInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskStudentInfo>() };
                    // The count keeps groups without listed students out of the selector. For
                    // example, group A with two students in Wait status is added, while group B
                    // whose students have other statuses is dropped.
                    var cnt = 0;
                    foreach (var stu in group.student4GroupList)
                    {
                        // Only students whose status string equals Wait or Quit are offered. A
                        // student is pre-checked when their id is already in SelectStudentIdList.
                        if (stu.status == EnumUtils.EnumToString(RalmeNix.JsonModel.TaskRecord.ParticipateStatus.Wait) || stu.status == EnumUtils.EnumToString(RalmeNix.JsonModel.TaskRecord.ParticipateStatus.Quit))
                        {
                            cnt++;
                            groupInfo.StudentInfos.Add(new TeachTaskStudentInfo
                            {
                                StudentId = stu.studentId,
                                StudentName = stu.studentName,
                                IsSelected = selectIds.Any(s => s.Equals(stu.studentId))
                            });
                        }
                    }
                    if (cnt > 0)
                    {
                        teach.GroupInfos.Add(groupInfo);
                    }
                }
            }
            else
            {
                //不分组
                foreach (var stu in classResultViewModel.PaperResult.groupInfoList[0].student4GroupList)
                {
                    if (stu.status == EnumUtils.EnumToString(RalmeNix.JsonModel.TaskRecord.ParticipateStatus.Wait) || stu.status == EnumUtils.EnumToString(RalmeNix.JsonModel.TaskRecord.ParticipateStatus.Quit))
                    {
                        teach.StudentInfos.Add(new TeachTaskStudentInfo
                        {
                            StudentId = stu.studentId,
                            StudentName = stu.studentName,
                            IsSelected = selectIds.Any(s => s.Equals(stu.studentId))
                        });
                    }
                }
            }
            // In grouped mode the flat list stays empty and in flat mode the groups stay empty, so
            // the notice appears only when neither holds a student.
            if (!teach.GroupInfos.SelectMany(o => o.StudentInfos).Any())
            {
                if (teach.StudentInfos == null || !teach.StudentInfos.Any())
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoAnsweredStudents"), true);
                    return;
                }
            }
            var cts = new MultipleStudentsSelector(_classId);
            cts.LoadStudentsList = teach;
            // In TeachCenter the close handler is called as soon as AiPopupWin.Show returns. In
            // other environments it is attached to CloseEvent and runs when the loaded media
            // closes the selector.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
            {
                AiPopupWin.Show(Window.GetWindow(this), cts, new Thickness(0, 0, 0, 0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                                ModelStatus.OnlyPopup, true, false, false, false);
                MultipleStudentsSelectorCloseEvent(cts);
            }
            else
            {
                cts.CloseEvent += MultipleStudentsSelectorCloseEvent;
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(cts, null, AddinService.Enum.ResourcePlayer.ResourceJoint.CurrentLayer,
                    LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), AddinService.Enum.ResourcePlayer.ResourceLevel.Normal);
            }
        }

        /// <summary>
        /// 计算特殊率学生选择框关闭事件
        /// </summary>
        /// <param name="obj"></param>
        private bool MultipleStudentsSelectorCloseEvent(object obj)
        {
            // The handler detaches itself first, so a selector instance triggers it at most once
            // through the event. It returns true in every case.
            var selector = obj as MultipleStudentsSelector;
            if (selector == null)
            {
                return true;
            }
            selector.CloseEvent -= MultipleStudentsSelectorCloseEvent;

            // A selector closed without confirming leaves the button text and the current
            // selection unchanged.
            if (!selector.DialogResult)
            {
                return true;
            }
            // With several students, the text is the first name followed by the count, as in
            // "Li等3人" for three selected. With one student, it is just that name.
            if (selector.SelectedStudentsId.Count > 1)
            {
                BtnStudentSelector.Text = string.Format("{0}等{1}人", selector.SelectedStudents[0].StudentName, selector.SelectedStudentsId.Count);
            }
            else
            {
                BtnStudentSelector.Text = selector.SelectedStudents[0].StudentName;
            }
            // Passing the chosen ids to the class-result model is what filters the shown results.
            _vm.ClassResultViewModel.SelectedStudents(selector.SelectedStudentsId);
            return true;
        }
        #region 发回重做相关
        private void PapperBackControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // The popup is closed before validation, so an empty choice has to be made again from
            // the send-back button.
            btnSendBack.IsOpen = false;
            // At least one of the standard answer, marks and analysis must be picked for sending
            // back.
            if (!PapperBackControl.StandardSelected && !PapperBackControl.MarkSelected && !PapperBackControl.AnalyseSelected)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return;
            }

            string tmpDt;
            // On failure, the view model's out text is inserted into the localized failure
            // message.
            if (_vm.RebackPublishPapper(PapperBackControl.StandardSelected, PapperBackControl.MarkSelected, PapperBackControl.AnalyseSelected, out tmpDt))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"), true);
            }
            else
            {
                MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackFail"), tmpDt), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
            }
        }

        private void PapperBackControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSendBack.IsOpen = false;
        }
        #endregion

        private void BtnShowUnSubmitListOnClick(object sender, RoutedEventArgs e)
        {
            var classResultViewModel = _vm.ClassResultViewModel;
            // The list view takes the class-result model's unsubmitted students as its
            // DataContext. As with the student selector, TeachCenter shows it in a popup and other
            // environments load it as media on the current layer.
            var vc = new UnsubmitStudentList
            {
                DataContext = classResultViewModel.UnsubmitStudentList
            };
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
            {
                AiPopupWin.Show(Window.GetWindow(this), vc, new Thickness(0, 0, 0, 0), LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"), ModelStatus.OnlyPopup, true, false, false, false);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(vc, null, AddinService.Enum.ResourcePlayer.ResourceJoint.CurrentLayer, LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"), AddinService.Enum.ResourcePlayer.ResourceLevel.Normal);
            }
        }

        private void AiTabControlResult_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the class-result tab and index 2 is the answer statistics tab. Any other
            // index turns off class auto refresh and stops the statistics timer.
            var index = AiTabControlResult.SelectedIndex;
            if (index == 1)
            {
                // Entering the result tab resumes auto refresh only if this layer is on top. The
                // score checkbox is shown only when tools are enabled and the task has no game.
                _vm.ClassResultViewModel.AutoRefreshEnable = _isTopMost;
                if (!_hasGame)
                {
                    AiCheckBoxScore.Visibility = _vm.ToolBtnEnable ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                if (_vm.ClassResultViewModel != null)
                {
                    _vm.ClassResultViewModel.AutoRefreshEnable = false;
                }
                AiCheckBoxScore.Visibility = Visibility.Collapsed;
            }

            if (index == 2)
            {
                if (_vm.AnswerStaticsViewModel == null)
                {
                    // The statistics model is created once and then reused. It takes its
                    // in-progress and evaluation-closed flags from the view model at that moment,
                    // so later changes to those flags do not reach it.
                    _vm.AnswerStaticsViewModel = new AnswerStaticsViewModel(_answerResultMode) { IsTaskInProgress = _vm.CanEndCurrentExercise, EvaluteClosed = !_vm.TaskAuthority };
                }
                //设置比例统计的学生列表信息
                _vm.SetRatioStudentsInfo();
            }
            else
            {
                if (_vm.AnswerStaticsViewModel != null)
                {
                    // Leaving the statistics tab stops its timer but keeps the model, so returning
                    // to the tab does not rebuild it.
                    _vm.AnswerStaticsViewModel.DisposeTimer();
                }
            }
        }

        /// <summary>
        /// 控制checkbox操作按钮的显示或隐藏
        /// </summary>
        private void OperateCheckbox_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Shared handler for the operation checkboxes, which only ever collapses them and
            // never makes them visible again.
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            // A checkbox is hidden when tools are disabled, or when the task has ended and its Uid
            // is not "1". So after the task ends, only the Uid "1" checkbox can stay visible.
            if (!_vm.ToolBtnEnable || (_vm.IsTaskEnd && !checkBox.Uid.Equals("1")))
            {
                checkBox.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
