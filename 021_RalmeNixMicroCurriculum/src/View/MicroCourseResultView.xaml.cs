/*
 * A WPF user control that shows the results of a micro-course child task and is registered by its
 * contract attributes for several usage environments. The constructor creates a view model and
 * binds it as the data context, except in the designer. The host passes the task, the child task
 * and the class id through the setters, which forward them to the view model. On load, the control
 * builds a course record from the view model's child task and class and fills the answer
 * statistics area from the task record service. Changing tabs creates the answer list or
 * discussion content only on first use, and Dispose releases the view model and the statistics
 * content.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.Resource;
using AddinService.Enum.TeachTask;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MicroCurriculum.Service;
using RalmeNix.MicroCurriculum.ViewModel;

namespace RalmeNix.MicroCurriculum.View
{
    /// <summary>
    /// MicroCourseResultView.xaml 的交互逻辑
    /// </summary>
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.MicroCurriclum, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class MicroCourseResultView : UserControl, ITeachChildTaskView
    {
        #region 变量
        /// <summary>
        /// Stays null in the designer because the constructor returns before creating it, so the
        /// other members are only usable at run time.
        /// </summary>
        private readonly MicroCourseResultViewModel _microCourseResultViewModel;
        #endregion

        #region 构造函数
        public MicroCourseResultView()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            _microCourseResultViewModel = new MicroCourseResultViewModel();
            DataContext = _microCourseResultViewModel;
            // Teacher mode is true only when the add-in environment is Teacher.
            _microCourseResultViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher;
        }
        #endregion

        #region 方法
        private void MicroCourseResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The window service and the layer key are handed to the view model before its Loaded
            // call.
            _microCourseResultViewModel.OwnWindowService = new GetOwnWindowService(this);
            _microCourseResultViewModel._layerKey = LayerKey;
            _microCourseResultViewModel.Loaded();
            // This record describes which statistics the task record service should show.
            var record = new OutdatedCourseRecord();
            // ResType is set only when the child task has at least one paper; otherwise it keeps
            // its default value.
            if (_microCourseResultViewModel._teachChildTask != null && _microCourseResultViewModel._teachChildTask.Papers != null && _microCourseResultViewModel._teachChildTask.Papers.Count > 0)
            {
                var resTypeCheckhelper = BusinessFactory.GetInstance().GetResourceTypeService();
                foreach (var taskFileInfo in _microCourseResultViewModel._teachChildTask.Papers)
                {
                    var type = resTypeCheckhelper.GetHotTypeBySubContentType(taskFileInfo.SubContentType);
                    // The first paper with a matching hot type decides the type, and the loop
                    // stops there. For example, papers typed [other, AnswerResource, Exercise]
                    // give "2", because AnswerResource is reached first.
                    if (type == HotType.Exercise || type == HotType.AnswerResource || type == HotType.FlashAnswerResource)
                    {
                        record.ResType = type == HotType.Exercise ? "19" : "2";
                        break;
                    }
                
                }
            }
            // The record id is the publish id derived from the child task and the class id, and
            // the record type is always "7".
            record.courseRecordId = TeachChildTaskInfo.GetPublisthId(_microCourseResultViewModel._teachChildTask, _microCourseResultViewModel._classId);;
            record.classId = _microCourseResultViewModel._classId;
            record.courseRecordType = "7";
            // IsTaskInProgress is passed as a method, so the statistics control can ask for the
            // current status later instead of getting a fixed value.
            AnswerStaticsView.Content = TaskRecordFactory.TaskRecordService.GetAnswerStatics(record, IsTaskInProgress, LayerKey);
            // If the returned content is not a UserControl, the view model gets null.
            _microCourseResultViewModel.AnswerStaticsView = AnswerStaticsView.Content as UserControl;


        }

        public bool IsTaskInProgress()
        {
            // This returns false until the answer list view model exists, which happens when tab 1
            // is first selected, and also once its end status is "2".
            return _microCourseResultViewModel.AnswerListViewModel != null && !"2".Equals(_microCourseResultViewModel.AnswerListViewModel.GetEndStatus());
        }

        #region 提供给主调函数的接口和事件
        /// <summary>
        /// 主调函数需要传入ITeachTaskInfo
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _microCourseResultViewModel.SetTeachTaskInfo(teachTaskInfo);
        }
        /// <summary>
        /// 主调函数需要传入ITeachChildTaskInfo
        /// </summary>
        /// <param name="teachChildTaskInfo"></param>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _microCourseResultViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }
        public UserControl GetUIObject()
        {
            return this;
        }
        /// <summary>
        /// 主调函数需要传入classId
        /// </summary>
        /// <param name="classId"></param>
        public void SetClassId(string classId)
        {
            _microCourseResultViewModel.SetClassId(classId);
        }
        /// <summary>
        /// This has no effect here.
        /// </summary>
        public void SetIsAnswerView(bool isAnswerView = false)
        {
        }

        public event CloseEventHandler CloseEvent;
        #endregion

        #region ITaskView接口

        public string LayerKey { get; set; }
        public void Closing(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// The statistics content is disposed only if it implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            _microCourseResultViewModel.Dispose();
            var stat = AnswerStaticsView.Content as IDisposable;
            if (stat != null) stat.Dispose();
        }

        private void AiTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the answer list and index 2 is the discussion; any other index does
            // nothing.
            switch (ResultTab.SelectedIndex)
            {
                case 1:
                    // The answer list is created on the first visit only and reused after that.
                    if (_microCourseResultViewModel.AnswerListViewModel == null)
                    {
                        _microCourseResultViewModel.InitAnswerListView();
                    }
                    // A refresh timer is set up only while the end status is not "2".
                    if ("2" != _microCourseResultViewModel.AnswerListViewModel.GetEndStatus())
                    {
                        _microCourseResultViewModel.AnswerListViewModel.InitTimer();
                    }
                    // 未作答的点击任务列表也启用刷新
                    if (_microCourseResultViewModel.AnswerListViewModel.RefreshTimer != null)
                    {
                        _microCourseResultViewModel.AnswerListViewModel.RefreshTimer.Start();
                    }
                    break;
                case 2:
                    // The discussion view is also created only once.
                    if (_microCourseResultViewModel.MicroCourseDiscussView == null)
                    {
                        _microCourseResultViewModel.InitMicroCourseDiscussView();
                    }
                    break;
            }
        }
        #endregion // ITaskView接口
        #endregion

    }
}
