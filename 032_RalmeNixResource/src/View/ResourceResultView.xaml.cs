/*
 * Result view for Resource teach tasks, bound through TeachTaskContract attributes to the
 * preparation, lesson-detail, student and teaching-process environments. The control creates a
 * ResourceResultViewModel as its DataContext and marks whether the add-in runs in the teach
 * center. Host calls through ITeachChildTaskView pass task, child task and class id on to the view
 * model. Loaded wires the window service and a top-layer subscription that switches auto refresh.
 * The answer tab starts and stops the view model's timer, and Dispose tears down timer, view model
 * and subscription in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Resource.Service;
using RalmeNix.Resource.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Resource.View
{
    /// <summary>
    /// Interaction logic for resouceresultview.xaml
    /// </summary>
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.Resource, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class ResourceResultView : UserControl, ITeachChildTaskView
    {
        /// <summary>
        /// Wraps DataContext, so it yields null if DataContext is replaced by another object.
        /// </summary>
        public ResourceResultViewModel ViewModel
        {
            get { return DataContext as ResourceResultViewModel; }
            set { DataContext = value; }
        }

        public ResourceResultView()
        {
            InitializeComponent();

            ViewModel = new ResourceResultViewModel();
            // IsTeacherMode is fixed at construction from the environment and is true only in
            // TeachCenter.
            ViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;

            Loaded += ResourceResultView_Loaded;
        }

        private void ResourceResultView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OwnWindowService = new GetOwnWindowService(this);
            ViewModel.Loaded();

            // Registered with this control as recipient so that Dispose can unregister by the same
            // key and recipient.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        private void TopLayerChangedCallback(string key)
        {
            if (ViewModel == null)
            {
                return;
            }
            // Auto refresh stays enabled only while the top-layer key matches LayerKey, and any
            // other layer disables it.
            ViewModel.AutoRefreshEnable = Equals(key, LayerKey);
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Unlike SetClassId, this method and SetChildTaskInfo call the view model without a
            // null check, so DataContext must still hold it.
            ViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            ViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void Dispose()
        {
            if (ViewModel != null)
            {
                // The timer is disposed first, then the view model, then the messenger
                // registration added in Loaded.
                ViewModel.DisposeTimer();
                ViewModel.Dispose();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        public void SetClassId(string classId)
        {
            if (ViewModel != null)
            {
                ViewModel.ClassId = classId;
            }
        }

        public void SetIsAnswerView(bool isAnswerView=false)
        {
        }

        public event CloseEventHandler CloseEvent;

        public string LayerKey { get; set; }

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// 选择学生
        /// </summary>
        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            // Returns early when DataContext is not the result view model or no group info is
            // available for the selector.
            if (!(DataContext is ResourceResultViewModel))
            {
                return;
            }
            var resViewModel = DataContext as ResourceResultViewModel;

            var group = resViewModel.GetGroupInfoForSelector();
            if (group == null)
            {
                return;
            }
            var classId = resViewModel.ClassId;
            var studentSelector = new MultipleStudentsSelector(classId) {LoadStudentsList = @group};

            // ScholarMode shows the selector in an AiPopupWin and processes the result immediately
            // after Show. Other environments subscribe to CloseEvent and hand the selector to the
            // teach center service as media.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ScholarMode)
            {
                //弹窗展示
                AiPopupWin.Show(Window.GetWindow(this), studentSelector, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), default(ModelStatus), true, false, false, false);
                //弹窗下关闭之后的操作
                MultipleStudentsSelectorCloseEvent(studentSelector);
            }
            else
            {
                studentSelector.CloseEvent += MultipleStudentsSelectorCloseEvent;
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(studentSelector, null, ResourceJoint.ResourcePlayer, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), ResourceLevel.Normal);
            }
        }

        /// <summary>
        /// 学生选择器关闭
        /// </summary>
        private bool MultipleStudentsSelectorCloseEvent(object sender)
        {
            var studentSelector = sender as MultipleStudentsSelector;
            // Nothing changes unless the selector was confirmed; the handler always returns true.
            if (studentSelector != null && studentSelector.DialogResult)
            {
                var vm = DataContext as ResourceResultViewModel;

                if (studentSelector.IsSelectedAll)
                {
                    // "All students" is expressed as an empty id list, with the localized All text
                    // on the button.
                    vm.SearchStudentAnswer(new List<string>());
                    BtnStudentSelector.Text = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else
                {
                    vm.SearchStudentAnswer(studentSelector.SelectedStudentsId);
                    // Several ids produce the first student's name followed by 等 and the count,
                    // e.g. two ids with first student B give B等2人. One id shows only that name.
                    if (studentSelector.SelectedStudentsId.Count > 1)
                    {
                        BtnStudentSelector.Text = $"{studentSelector.SelectedStudents[0].StudentName}等{studentSelector.SelectedStudentsId.Count}人";
                    }
                    else
                    {
                        BtnStudentSelector.Text = studentSelector.SelectedStudents[0].StudentName;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The last tab index acted on, initially the first tab.
        /// </summary>
        private int oldIndex = 0;
        private void ResouceTabControlResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Bubbling SelectionChanged events from nested selectors arrive here too, and only a
            // real tab change passes this check.
            if (oldIndex != ResouceTabControlResult.SelectedIndex)
            {
                oldIndex = ResouceTabControlResult.SelectedIndex;
                var targetIndex = ResouceTabControlResult.SelectedIndex;

                // Entering tab 1 searches answers with null, shares the view model with
                // studentContrl and starts the timer. Leaving for any other tab disposes the
                // timer.
                if (1 == targetIndex)
                {
                    ViewModel.SearchStudentAnswer(null);
                    studentContrl.DataContext = ViewModel;
                    ViewModel.InitTimer();
                }
                else
                {
                    if (ViewModel != null)
                    {
                        ViewModel.DisposeTimer();
                    }
                }
            }
        }
    }
}
