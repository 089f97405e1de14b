/*
 * Result view for GeoPanel teach tasks, bound through TeachTaskContract attributes to the
 * preparation, lesson-detail, student and teaching-process environments. A ResourceResultViewModel
 * is the control's DataContext, and the host's task, child-task and class-id calls are forwarded
 * to it. On Loaded the view model gets a window service and starts, and the control subscribes to
 * top-layer changes so that auto refresh runs only while its layer is on top. Opening the second
 * tab loads student answers and starts the view model's timer, and leaving that tab stops the
 * timer. Dispose stops the timer, disposes the view model and unsubscribes.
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
    /// Interaction logic for geopanelresultview.xaml
    /// </summary>
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.Normal)]
    [TeachTaskContract(TeachTaskType.GeoPanel, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class GeoPanelResultvView : UserControl, ITeachChildTaskView
    {
        /// <summary>
        /// Reads and writes DataContext directly, so the getter returns null whenever DataContext
        /// holds anything else. The null checks below depend on this.
        /// </summary>
        public ResourceResultViewModel ViewModel
        {
            get { return DataContext as ResourceResultViewModel; }
            set { DataContext = value; }
        }

        public GeoPanelResultvView()
        {
            InitializeComponent();

            // The view model exists from construction, but it receives its window service and its
            // Loaded call only once the control fires Loaded.
            ViewModel = new ResourceResultViewModel();

            Loaded += GeoPanelResultvView_Loaded;
        }

        private void GeoPanelResultvView_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OwnWindowService = new GetOwnWindowService(this);
            ViewModel.Loaded();

            // This control is the recipient token, and Dispose unregisters with the same message
            // key and recipient.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        private void TopLayerChangedCallback(string key)
        {
            if (ViewModel == null)
            {
                return;
            }
            // Auto refresh is on only while the broadcast top-layer key equals this view's
            // LayerKey; any other key turns it off. This uses the static object Equals.
            ViewModel.AutoRefreshEnable = Equals(key, LayerKey);
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            if (ViewModel != null)
            {
                ViewModel.SetTeachTaskInfo(teachTaskInfo);
            }
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            if (ViewModel != null)
            {
                ViewModel.SetChildTaskInfo(teachChildTaskInfo);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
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

        public void Dispose()
        {
            if (ViewModel != null)
            {
                // The timer is stopped before the view model is disposed, and the messenger
                // registration made in Loaded is removed afterwards.
                ViewModel.DisposeTimer();
                ViewModel.Dispose();
            }
            
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        /// <summary>
        /// 选择学生
        /// </summary>
        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            // The click does nothing unless DataContext is the result view model and that view
            // model can supply group info for the selector.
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

            // In ScholarMode the selector is shown through AiPopupWin, and its result is handled
            // directly once Show returns. In other environments the handler is attached to
            // CloseEvent, and the selector is loaded as media through the teach center service.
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
            // Only a confirmed selection (DialogResult true) changes the search or the button
            // text. The handler returns true in every case.
            if (studentSelector != null && studentSelector.DialogResult)
            {
                var vm = DataContext as ResourceResultViewModel;

                if (studentSelector.IsSelectedAll)
                {
                    // Selecting everyone is sent as an empty id list, and the button shows the
                    // localized All text.
                    vm.SearchStudentAnswer(new List<string>());
                    BtnStudentSelector.Text = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else
                {
                    vm.SearchStudentAnswer(studentSelector.SelectedStudentsId);
                    // With several students the label is the first name plus the count. For
                    // example, three ids with a first student A give A等3人. A single student shows
                    // just that name.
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
        /// The tab index last handled, starting at 0, the first tab.
        /// </summary>
        private int oldIndex = 0;
        private void ResouceTabControlResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors inside the
            // tabs, so events that leave the tab index unchanged are ignored.
            if (oldIndex != ResouceTabControlResult.SelectedIndex)
            {
                oldIndex = ResouceTabControlResult.SelectedIndex;
                var targetIndex = ResouceTabControlResult.SelectedIndex;

                // Tab 1 holds student answers: it searches with null, binds studentContrl to the
                // same view model and starts the timer. Any other tab stops the timer.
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
