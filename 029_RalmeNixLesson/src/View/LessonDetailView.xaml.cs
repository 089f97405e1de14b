/*
 * Code-behind for a lesson detail screen whose left bar switches the children of the content
 * panel. Choosing the first header shows the prepare view, and choosing the last shows cloud-disk
 * resources for the lesson's creator. Choosing a task item hides the panel's children and fetches
 * the task through the JSON data service. The reply is converted with the teach task player
 * services, and a child task view is appended on the dispatcher. The close button raises
 * CloseEvent for the host.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Enum.TeachTask;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Lesson.Controls.View;
using RalmeNix.Lesson.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Lesson.View
{
    /// <summary>
    /// LessonDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LessonDetailView : IResourceClose
    {
        public bool IsPreview { get; private set; }

        public LessonDetailView(bool isPreview)
        {
            IsPreview = isPreview;
            InitializeComponent();

            preparelogSet.Child = new PreparelogSetView(false);
            this.DataContext = new LessonDetailViewModel();
        }

        /// <summary>
        /// 点击左侧主按钮(前置 类型选择 公有云)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool Leftbar_OnTaskHeaderSelected(object sender, TaskHeaderSelectArgs e)
        {
            var viewModel = this.DataContext as LessonDetailViewModel;
            if (viewModel == null) return false;
            var allTaskList = viewModel.BarVm.AllTaskList;
            // Headers are matched by position: the first AllTaskList entry is the prepare page and
            // the last is the public cloud, so the list must not be empty. Any other header
            // changes nothing but still returns true.
            if (e.Header.Equals(allTaskList[0].Header))
            {
                foreach (UIElement con in content.Children) //切换到前置页面
                {
                    con.Visibility = Visibility.Collapsed;
                }
                preparelogSet.Visibility = Visibility.Visible;
            }
            else if (e.Header.Equals(allTaskList[allTaskList.Count - 1].Header))
            {
                foreach (UIElement con in content.Children) //切换到公有云
                {
                    con.Visibility = Visibility.Collapsed;
                }
                cloudDiskResource.Visibility = Visibility.Visible;
                // The public list is told the creator of the current lesson package each time this
                // header is chosen.
                publicResourceList.CurLessonUserId = viewModel._currentLessonPackage.createUserId;//设置当前教案上传人ID
            }
            return true;
        }

        /// <summary>
        /// 点击左侧子按钮任务条目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool Leftbar_OnTaskItemSelected(object sender, TaskItemSelectArgs e)
        {
            // Only the first two children of content are kept; later ones are task views added by
            // earlier selections. For example, with 4 children RemoveRange(2, 2) leaves 2 before
            // the new view is fetched.
            if (content.Children.Count > 2)//删除之前加载的任务View
                content.Children.RemoveRange(2, content.Children.Count - 2);
            foreach (UIElement con in content.Children) //切换到任务列表
            {
                con.Visibility = Visibility.Collapsed;
            }
            // Taken before the request so the callback can find this sub task in the converted
            // reply; e.ChildIndex must be a valid index into subTaskList.
            string selectedChildTaskId = e.TaskInfo.subTaskList[e.ChildIndex].subCourseTaskId;//要打开的子任务ID
            GetTaskInfoReq req = new GetTaskInfoReq
            {
                courseTaskId = e.TaskInfo.courseTaskId,
            };
            var ser = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>();//使用Json服务
            // UI work in this callback is passed through DispatcherUtils.Invoke, so content is
            // only touched on the dispatcher.
            ser.GetJsonData(req, (b, resp, arg3) =>
            {
                // A failed call, no response or no courseTask all show the same query-failed
                // message, and no view is added.
                if (!b || resp == null || resp.courseTask == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QueryTaskDetailFail"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);//查询任务详情失败
                    });
                    return;
                }
                var factory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
                // The whole task is converted to TeachTaskInfo, then the chosen child is matched
                // by TaskId; no match shows the same failure message.
                var teachTaskInfo = factory.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);
                var selectecChild =
                    teachTaskInfo.TeachChildTaskInfos.FirstOrDefault(ct => ct.TaskId == selectedChildTaskId);
                if (selectecChild == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QueryTaskDetailFail"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OK);//查询任务详情失败
                    });
                    return;
                }
                DispatcherUtils.Invoke(() =>
                {
                    var viewService = factory.GetTeachTaskViewService();
                    // The view is picked by the task type, in prepare show mode for the
                    // resource-creation environment. It receives both the whole task and the
                    // chosen child, then goes into a Border after the kept children.
                    ITeachChildTaskView childView = viewService.GetChildView(teachTaskInfo.TeachTaskType,
                        TeachTaskShowType.TeachPrepare, TeachTaskUsageEnvironment.CreateResource);
                    childView.SetTeachTaskInfo(teachTaskInfo);
                    childView.SetChildTaskInfo(selectecChild);
                    content.Children.Add(new Border
                    {
                        Child = childView as UserControl,
                        Margin = new Thickness(0, 10, 0, 0),
                    }); //加入View
                });
            }, true);
            // Returns at once; the task view appears later, when the callback has run.
            return true;
        }

        public void Dispose()
        {
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Passes this view to CloseEvent subscribers; nothing happens if none are attached.
            CloseEvent?.Invoke(this);
        }
    }
}
