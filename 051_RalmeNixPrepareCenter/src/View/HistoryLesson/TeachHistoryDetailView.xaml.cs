/*
 * Shows one teaching record's details: a web analysis page, a preparation log panel, a cloud-disk
 * panel and a task preview hosted in gridContent, switched by a task toolbar. Picking a toolbar
 * item fetches the task info asynchronously and converts it to a TeachTaskInfo. The player's user
 * control for the chosen child task is then added to gridContent, after the previous one is
 * released. Picking a header toggles which panel is visible and restyles btnArea. taskObject is
 * the single live task control; closing disposes it and the browser before raising CloseEvent.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Enum.TeachTask;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.Resource;
using AddinService.EventHandler.TeachTask;
using AddinService.Interface.Lesson;
using AddinService.Interface.Lesson.Service;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.MyCloudDisk;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using MelroRex.LaunchUtils;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using RalmeNix.UIResources.Enums;
using WpfWebControl.handler;

namespace RalmeNix.PrepareCenter.View.HistoryLesson
{
    /// <summary>
    /// TeachHistoryDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class TeachHistoryDetailView : IResourceClose
    {

        /// <summary>
        /// The control the task player returned for the current child task, or null; ShowContent
        /// replaces it and DisposeTaskObject releases it.
        /// </summary>
        private object taskObject;
        /// <summary>
        /// Limits the automatic reload after a failed page load to one attempt for this view's
        /// lifetime.
        /// </summary>
        private bool _loadError;
        /// <summary>
        /// Becomes true on the first TaskView check, so the initial layout change there runs once.
        /// </summary>
        private bool init;
        public event CloseEventHandler CloseEvent;
        public TeachHistoryDetailView()
        {
            InitializeComponent();
            var factory = CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>();
            var service = factory.GetLessonService();
            // The lesson service returns the preparation log view as an object, which is cast to
            // UIElement and hosted as preparelogSet's child.
            preparelogSet.Child = (UIElement)service.GetPreparelogSet(false);
            var vm=new TeachHistoryDetailViewModel();
            this.DataContext = vm;
            TaskToolBar.DataContext = vm.BarVm;
            TaskToolBar.TaskHeaderSelected += TaskToolBarOnTaskHeaderSelected;
            TaskToolBar.TaskItemSelected += TaskToolBarOnTaskItemSelected;
            // The record's analysis page (WebUrl, set by InitData) opens once the browser exists;
            // AfterCreated may come off the UI thread.
            Webkit.AfterCreated += () => DispatcherUtils.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(vm.WebUrl))
                    Webkit.Url = vm.WebUrl;
            });
        }

        #region "接口实现"

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Disposes the task control and browser before CloseEvent listeners act on the view.
            this.Dispose();
            if (CloseEvent != null)
                CloseEvent(this);
        }
        private void WpfWebkit_OnFailLoad(object sender, FailLoadEventArgs arg)
        {
            if (_loadError)
            {
                return;
            }
            // Set before Refresh, so a second failure from the reloaded page returns early instead
            // of reloading again.
            _loadError = true;
            Log.Write(Log.LogType.Info, "授课记录加载页面失败了");
            Webkit.Refresh();
        }

        private void ShowContent(string courseTaskId,string selectedChildTaskId)
        {
            var vm = this.DataContext as TeachHistoryDetailViewModel;
            // Releases the previous task control first; the extra children in gridContent are
            // removed earlier by TaskToolBarOnTaskItemSelected.
            DisposeTaskObject();

            //通过courseTaskId获取任务信息
            var req = new GetTaskInfoReq() { courseTaskId = courseTaskId };
            // The callback gets a success flag and the response, and all UI work inside it goes
            // through DispatcherUtils.Invoke. A failed call, a null response or a response without
            // courseTask shows the query-failed prompt and stops.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b || resp==null || resp.courseTask==null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QueryTaskDetailFail"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    });
                    return;
                }
                var lessonpackage = new LessonPackageInfo{lessonPackageId = vm.CurTeachingRecord.lessonPackageId};
                var factory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
                //获取子任务
                var teachTaskInfo = factory.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);
                // The child is matched by comparing TaskId with the selected subCourseTaskId; if
                // the converted task lacks it, the same prompt is shown.
                var selectecChild = teachTaskInfo.TeachChildTaskInfos.FirstOrDefault(ct => ct.TaskId == selectedChildTaskId);
                if (selectecChild == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QueryTaskDetailFail"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    });
                    return;
                }
                DispatcherUtils.Invoke(() =>
                {
                    CkbExpandCollapse.IsChecked=false;
                    //显示子任务
                    var classid = vm.CurTeachingRecord.classId;
                    // The child's position in TeachChildTaskInfos tells the player which child to
                    // open, previewed singly in the student environment.
                    var index = teachTaskInfo.TeachChildTaskInfos.IndexOf(selectecChild);
                    teachTaskInfo.TeachTaskShowType = TeachTaskShowType.SignelPreview;
                    teachTaskInfo.TeachTaskUsageEnvironment = TeachTaskUsageEnvironment.Student;
                    ITeachTaskPlayerService seriveTaskInfoPlayer = factory.GetTeachTaskPlayerService(teachTaskInfo, lessonpackage, classid, index);
                    taskObject= seriveTaskInfoPlayer.ShowAsUserControl(Window.GetWindow(this), "");
                    if (taskObject != null)
                    {
                        gridContent.Children.Add(taskObject as UserControl);
                    }
                    btnArea.BorderThickness = new Thickness(0);
                    btnArea.Background = btnArea.TryFindResource("Transparent") as System.Windows.Media.SolidColorBrush;
                });
                
            }, true);
        }

        private void DisposeTaskObject()
        {
            if (taskObject == null)
                return;
            // Only controls implementing ITeachTaskPanelView are shut down and then disposed, in
            // that order; any other object is just dropped.
            if (taskObject is ITeachTaskPanelView)
            {
                var vprev = taskObject as ITeachTaskPanelView;
                vprev.ShutDown();
                vprev.Dispose();
            }
            taskObject = null;
        }
        private void TaskView_OnChecked(object sender, System.EventArgs e)
        {
            if (!init)
            {
                init = true;
                // Needs gridContent to have a first child, which is made visible along with the
                // bottom bar's border and background.
                gridContent.Children[0].Visibility = Visibility.Visible;
                btnArea.BorderThickness = new Thickness(0, 1, 0, 0);
                btnArea.BorderBrush = btnArea.TryFindResource("BorderMainBrush") as System.Windows.Media.SolidColorBrush;
                btnArea.Background = btnArea.TryFindResource("BackBottomBrush") as System.Windows.Media.SolidColorBrush;
            }
        }

        bool TaskToolBarOnTaskHeaderSelected(object sender, TaskHeaderSelectArgs e)
        {
            var vm = this.DataContext as TeachHistoryDetailViewModel;
            if (vm == null)
                return false;
            var list = vm.BarVm.AllTaskList;
            // The first toolbar entry is the preparation log and the last is the cloud disk, both
            // matched by Equals on Header. Any other header only makes btnArea borderless and
            // transparent.
            if (e.Header.Equals(list[0].Header))//备课记录
            {
                CkbExpandCollapse.IsChecked = false;
                foreach (UIElement uc in gridContent.Children)
                {
                    uc.Visibility = Visibility.Collapsed;
                }
                preparelogSet.Visibility = Visibility.Visible;
                btnArea.BorderThickness = new Thickness(0, 1, 0, 0);
                btnArea.Background = btnArea.TryFindResource("BackBottomBrush") as System.Windows.Media.SolidColorBrush;
            }
            else if (e.Header.Equals(list[list.Count - 1].Header))//我的云盘
            {
                CkbExpandCollapse.IsChecked = false;
                foreach (UIElement uc in gridContent.Children)
                {
                    uc.Visibility = Visibility.Collapsed;
                }
                cloudDisk.Visibility = Visibility.Visible;
                btnArea.BorderThickness = new Thickness(0, 1, 0, 0);
                btnArea.Background = btnArea.TryFindResource("BackBottomBrush") as System.Windows.Media.SolidColorBrush;
            }
            else
            {
                btnArea.BorderThickness = new Thickness(0);
                btnArea.Background = btnArea.TryFindResource("Transparent") as System.Windows.Media.SolidColorBrush;
            }
            return true;
        }
        bool TaskToolBarOnTaskItemSelected(object sender, TaskItemSelectArgs e)
        {
            // Keeps the first two children and removes task controls added by earlier selections;
            // for example, four children give RemoveRange(2, 2).
            if (gridContent.Children.Count > 2)
            {
                gridContent.Children.RemoveRange(2, gridContent.Children.Count - 2);
            }
            foreach (UIElement uc in gridContent.Children)
            {
                uc.Visibility = Visibility.Collapsed;
            }
            var courseTaskId = e.TaskInfo.courseTaskId;
            // ChildIndex picks an entry in the selected task's subTaskList, and its
            // subCourseTaskId names the child to show.
            var selectedChildTaskId = e.TaskInfo.subTaskList[e.ChildIndex].subCourseTaskId;
            ShowContent(courseTaskId,selectedChildTaskId);
            return true;
        }
        public void Dispose()
        {
            // Releases the task control before the browser; DisposeTaskObject clears taskObject,
            // so a second call skips it.
            DisposeTaskObject();
            Webkit.Dispose();
        }

        /// <summary>
        /// Empty, so this view never cancels a close.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            
        }
        #endregion

    }
}
