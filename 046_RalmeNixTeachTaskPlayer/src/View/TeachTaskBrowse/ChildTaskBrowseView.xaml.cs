/*
 * Hosts the details of one child task. It forwards the task, child, class and answer-view calls to
 * a ChildTaskBrowseViewModel that it creates and owns. The constructor builds that view model,
 * sets teacher mode from the add-in environment, and binds it as DataContext unless a
 * ChildTaskBrowseViewModel is already bound. Once loaded, the control watches the size of the
 * TbInfo text and folds it to 40 units, with the CbOpen checkbox as an expand toggle, whenever the
 * text grows taller than that. Callers pass the parent task with SetTeachTaskInfo and then choose
 * a child with SetChildTaskInfo, and Dispose releases the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskBrowse;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.UIHelper;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskBrowse
{
    /// <summary>
    /// ChildTaskBrowseView.xaml 的交互逻辑
    /// </summary>
    // A child task's details, asked for through GetChildView by the result views of the task types below.
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.AnswerView, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.AnswerView, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.AnswerView, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.Production, TeachTaskShowType.AnswerView, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Analyze, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Analyze, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Analyze, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Analyze, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.ExamAnalyze, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.ExamAnalyze, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.ExamAnalyze, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.Examination, TeachTaskShowType.ExamAnalyze, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.TASK_ATTAINMENT, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.TASK_ATTAINMENT, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.TASK_ATTAINMENT, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.PrepareLesson, TeachTaskShowType.TASK_ATTAINMENT, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Student, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Student, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Student, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Student, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.CompleteView, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.CompleteView, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.CompleteView, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.MindMap, TeachTaskShowType.CompleteView, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.PREVIEW, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Other, TeachTaskShowType.AnswerStatisticsResult, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Other, TeachTaskShowType.AnswerStatisticsResult, TeachTaskUsageEnvironment.TeachCenter)]
    // The lesson package detail (029) shows the chosen child task of a lesson task (its activity type gives Course).
    [TeachTaskContract(TeachTaskType.Course, TeachTaskShowType.TeachPrepare, TeachTaskUsageEnvironment.CreateResource)]
    public partial class ChildTaskBrowseView : UserControl, ITeachChildTaskView
    {
        #region Members

        // Created once in the constructor and used by every forwarding method below; it is the
        // bound DataContext only when no ChildTaskBrowseViewModel had been bound before.
        private readonly ChildTaskBrowseViewModel _childTaskBrowseViewModel;

        #endregion

        #region Constructor

        public ChildTaskBrowseView()
        {
            InitializeComponent();
            _childTaskBrowseViewModel = new ChildTaskBrowseViewModel();
            // Teacher mode holds only when the add-in runs in the TeachCenter environment; every
            // other environment gets the non-teacher mode.
            _childTaskBrowseViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
            // Lets the view model find the window that hosts this control.
            _childTaskBrowseViewModel.OwnWindowService = new GetOwnWindowService(this);
            // DataContext is replaced only when it does not already hold a
            // ChildTaskBrowseViewModel, so one assigned earlier is kept.
            if (!(DataContext is ChildTaskBrowseViewModel))
            {
                DataContext = _childTaskBrowseViewModel;
            }
        }

        #endregion

        #region Events Handler

        private void ChildTaskBrowseView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // From here on, every size change of TbInfo runs the fold logic below.
            TbInfo.SizeChanged += TbInfo_SizeChanged;
        }

        // Keeps the description text folded to 40 units, with CbOpen as its toggle. A width change
        // of at least CbOpen's width plus 5 unfolds the text and hides the toggle so that it can
        // rewrap. The height change that follows folds it again if the rewrapped text is over 40
        // units tall. Example: with CbOpen 20 wide the threshold is 25, so a change from 300 to
        // 320 is ignored, while a change from 300 to 400 resets the fold.
        private void TbInfo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as AiTextBlock;
            if (textBlock == null)
            {
                return;
            }

            if (e.WidthChanged)
            {
                // Smaller width changes leave the current fold and the toggle state as they are.
                if (Math.Abs(e.PreviousSize.Width - e.NewSize.Width) >= CbOpen.Width + 5)
                {
                    // Removing the limit first lets ActualHeight reflect the full text, which the
                    // height branch then measures.
                    textBlock.MaxHeight = double.PositiveInfinity;
                    CbOpen.Visibility = Visibility.Collapsed;
                }
            }

            if (e.HeightChanged)
            {
                // Acts only while the toggle is hidden, so once the text is folded, later height
                // changes, including the user expanding it, do not fold it again; text of 40 units
                // or less stays unfolded with no toggle.
                if (CbOpen.Visibility == Visibility.Collapsed && textBlock.ActualHeight > 40)
                {
                    // Unchecked means folded, which matches the MaxHeight of 40 set next and the
                    // mapping in CbOpen_OnClick.
                    CbOpen.IsChecked = false;
                    CbOpen.Visibility = Visibility.Visible;
                    textBlock.MaxHeight = 40;
                }
            }
        }

        private void CbOpen_OnClick(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }

            // A null IsChecked counts as unchecked, so that state folds the text.
            var isChecked = cb.IsChecked.HasValue && cb.IsChecked.Value;
            TbInfo.MaxHeight = isChecked ? double.PositiveInfinity : 40;
        }

        #endregion

        #region Implementation of ITeachTaskView

        // TeachTaskBorwseView calls this with the parent task before it chooses a child.
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _childTaskBrowseViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // The view model's ChildChanged is where the shown details switch to the chosen child.
            _childTaskBrowseViewModel.ChildChanged(teachChildTaskInfo);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetClassId(string classId)
        {
            _childTaskBrowseViewModel.SetClassId(classId);
        }

        // Defaults to false when called without an argument.
        public void SetIsAnswerView(bool isAnswerView = false)
        {
            this._childTaskBrowseViewModel.SetIsAnswerView(isAnswerView);
        }

        #endregion

        #region Implementation of ILayerPresenter

        public event CloseEventHandler CloseEvent;

        public string LayerKey { get; set; }

        // Leaves e.Cancel as it arrived, so this view does not block closing.
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        // Releases the view model; TeachTaskBorwseView calls this from its own Dispose.
        public void Dispose()
        {
            _childTaskBrowseViewModel.Dispose();
        }

        #endregion
    }
}
