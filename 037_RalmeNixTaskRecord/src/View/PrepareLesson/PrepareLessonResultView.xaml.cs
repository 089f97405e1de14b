/*
 * Code-behind for a prepare-lesson task result view, exposed through its TeachTaskContract
 * attributes and the ITeachChildTaskView interface. The constructor creates the view model it
 * owns, sets teacher mode only in the ResultView environment and subscribes to top-layer-changed
 * messages. The host should call SetChildTaskInfo and SetClassId before Loaded, because the Loaded
 * handler reads both stored values, and a null child task info throws there. Top-layer changes
 * switch auto refresh of the answer list and the paper statistics. Tabs create their view-model
 * work on selection, and Dispose releases the view model and the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TaskRecord.ViewModel.PrepareLesson;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.TaskRecord.ViewModel.Papper;
using MelroRex.LaunchUtils;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.TaskRecord.View.PrepareLesson
{
    /// <summary>
    /// PrepareLessonResultView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultViewModel shows a child task's result as (its type, Single, the task's environment and model).
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)] // 029 TaskListViewModel: the answers of a class
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)] // 051 PrepareHomePageViewModel: the task list of a class
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)] // 051 TeachHistoryDetailView: a task of a taught lesson
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)] // 011 MainWindow: a task in class
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)] // 011 MainWindow: a task in class, answer mode
    public partial class PrepareLessonResultView : ITeachChildTaskView
    {
        /// <summary>
        /// Both values are also passed to the view model; the view keeps them only to find this
        /// class's publish record on Loaded.
        /// </summary>
        private string _classId;
        private TeachChildTaskInfo _teachChildTaskInfo;
        /// <summary>
        /// Created once in the constructor and disposed in Dispose.
        /// </summary>
        private readonly PrepareLessonResultViewModel _resultViewModel;
        public PrepareLessonResultView()
        {
            InitializeComponent();
            _resultViewModel = new PrepareLessonResultViewModel();
            _resultViewModel.OwnWindowService = new GetOwnWindowService(this);
            DataContext = _resultViewModel;

            _resultViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment ==
                                           AddinService.Enum.ResourcePlayer.ResourceEnvironment.ResultView;
            // The subscription is removed only in Dispose, not on Unloaded, so callbacks keep
            // arriving until the host disposes the view.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback,this);
        }

        private void PrepareLessonResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _resultViewModel.ModelInit();
            // When this class's record has any status other than "3", the resubmit checkbox is
            // hidden and End is disabled; with no matching record both keep their XAML state.
            var classItem = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(p => p.ClassId == _classId);
            if (classItem!=null&&classItem.PublishStatus!="3")
            {
                CbCanResubmit.Visibility = Visibility.Collapsed;
                BtnEnd.IsEnabled = false;
            }
            var teachModuleConfig =
                ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            // The system config can hide these controls whatever the publish status: a ReSubmit
            // setting that is not loaded hides the resubmit checkbox, and a ResourceMark setting
            // that is not loaded hides the allow-evaluation checkbox.
            if (!teachModuleConfig[AddinService.Model.SystemConfig.ModuleKey.P_PrepareLesson].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.ReSubmit].IsLoad)
            {
                CbCanResubmit.Visibility = Visibility.Collapsed;
            }
            if (!teachModuleConfig[AddinService.Model.SystemConfig.ModuleKey.P_PrepareLesson].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.ResourceMark].IsLoad)
            {
                CbAllowEval.Visibility = Visibility.Collapsed;
            }
        }

        private void TopLayerChangedCallback(string key)
        {
            // Auto refresh is on only while this view's LayerKey is the top layer. The statistics
            // view model is switched only when a paper exists and its statistics view has an
            // AnswerStaticsViewModel as DataContext.
            var isOpen = Equals(key, LayerKey);
            if (_resultViewModel.AnswerListViewModel != null)
            {
                _resultViewModel.AnswerListViewModel.AutoRefreshEnable = isOpen;
            }
            if (_resultViewModel.IsHavePaper&& _resultViewModel.AnswerStaticsView!=null)
            {
                var viewModel = _resultViewModel.AnswerStaticsView.DataContext as AnswerStaticsViewModel;
                if (viewModel != null) viewModel.AutoRefreshEnable = isOpen;
            }
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _resultViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTaskInfo = teachChildTaskInfo;
            _resultViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetClassId(string classId)
        {
            _classId = classId;
            _resultViewModel.SetClassId(classId);
        }

        public void SetIsAnswerView(bool isAnswerView = false)
        {

        }

        public event CloseEventHandler CloseEvent;
        public string LayerKey { get; set; }
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        public void Dispose()
        {
            if (_resultViewModel != null)
            {
                _resultViewModel.Dispose();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        private void Paper_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing another paper rebuilds the answer statistics for it.
            _resultViewModel.ReloadAnswerStatics();
        }

        private void ResultTabOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cases follow the XAML tab order. Index 1 starts the answer-list timer each time
            // it is selected, index 3 creates the discussion view model on first selection only,
            // and other tabs do nothing.
            switch (ResultTab.SelectedIndex)
            {
                case 1:
                    if (_resultViewModel.AnswerListViewModel != null)
                    {
                        _resultViewModel.AnswerListViewModel.InitTimer();
                    }
                    break;
                case 3:
                    if (_resultViewModel.TaskDiscussViewModel == null)
                    {
                        _resultViewModel.InitTaskDiscussViewModel();
                    }
                    break;
            }
        }

        private void BtnEnd_OnClick(object sender, RoutedEventArgs e)
        {
            _resultViewModel.PrepareLessonEndCommandExec();
            // After the end command, an end status of "2" from the answer list also hides the
            // resubmit checkbox.
            if ("2".Equals(_resultViewModel.AnswerListViewModel.GetEndStatus()))
            {
                CbCanResubmit.Visibility = Visibility.Collapsed;
            }
            
        }

        private void RankingView_RankingItemSelected(object sender, RankingItemSelectArgs e)
        {
            // A ranking pick switches to the answer tab filtered to that student. For example,
            // picking a student makes a one-id list, applies it to the answer list, selects tab 1,
            // checks the list-style button and shows the student's name in the selector.
            var tab = ResultTab.Items[1] as TabItem;
            if (tab == null)
            {
                return;
            }
            var vm = AnswerListView.DataContext as PrepareLessonAnswerListViewModel;
            if(vm==null)
            {
                return;
            }
            var students = new List<string>();
            students.Clear();
            students.Add(e.ResultItem.studentId);
            vm.UpdateStudents(students);
            tab.IsSelected = true;
            AnswerListView.RbListStyle.IsChecked = true;
            AnswerListView.BtnStudentSelector.Text = e.ResultItem.studentName;
        }


    }
}
