/*
 * Code-behind for a task navigation toolbar. XAML grid click handlers read the TaskWithHeader,
 * Task or SubTask bound to each grid's Tag, and use the TaskToolBarViewModel in DataContext to
 * find and deselect items. Choices are reported through two bubbling routed events. Header clicks
 * toggle a header's checked state and uncheck headers of other task types; a header with no tasks
 * also raises TaskHeaderSelected. The show/hide checkbox sends an update request to the teaching
 * service and flips the task's taskView flag once the service replies with success.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.TeachTask;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.JsonModel.Task.UpdateTaskView;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.Task
{
    using Task = RalmeNix.JsonModel.Task.QueryTaskList.Task;

    /// <summary>
    /// TaskToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class TaskToolBar
    {
        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TaskToolBar()
        {
            // Builds the XAML tree, so named elements such as LbTasks exist before any handler
            // below uses them.
            InitializeComponent();
        }

        #endregion

        #region 事件

        /// <summary>
        /// Bubbling strategy lets any ancestor of the toolbar handle header selection without
        /// subscribing to the toolbar directly.
        /// </summary>
        public static readonly RoutedEvent TaskHeaderSelectedEvent = EventManager.RegisterRoutedEvent(
            "TaskHeaderSelected", RoutingStrategy.Bubble, typeof (TaskHeaderSelectHandler), typeof (TaskToolBar));

        /// <summary>
        /// 任务类型选中事件
        /// </summary>
        public event TaskHeaderSelectHandler TaskHeaderSelected
        {
            add { AddHandler(TaskHeaderSelectedEvent, value); }
            remove { RemoveHandler(TaskHeaderSelectedEvent, value); }
        }

        /// <summary>
        /// Also bubbles; carries the chosen Task plus the subtask index computed by the title click
        /// handlers.
        /// </summary>
        public static readonly RoutedEvent TaskItemSelectedEvent = EventManager.RegisterRoutedEvent(
            "TaskItemSelected", RoutingStrategy.Bubble, typeof (TaskItemSelectHandler), typeof (TaskToolBar));

        /// <summary>
        /// 任务项选中事件
        /// </summary>
        public event TaskItemSelectHandler TaskItemSelected
        {
            add { AddHandler(TaskItemSelectedEvent, value); }
            remove { RemoveHandler(TaskItemSelectedEvent, value); }
        }

        #endregion

        #region 依赖属性|可见性

        /// <summary>
        /// Defaults to false; read only through the ShowView wrapper.
        /// </summary>
        public static readonly DependencyProperty ShowViewPreperty = DependencyProperty.Register("ShowView",
            typeof (bool), typeof (TaskToolBar), new PropertyMetadata(false));

        public bool ShowView
        {
            get { return (bool) GetValue(ShowViewPreperty); }
            set { SetValue(ShowViewPreperty, value); }
        }

        /// <summary>
        /// Defaults to true; when true, the title handlers ask the view model to deselect other
        /// tasks before raising TaskItemSelected.
        /// </summary>
        public static readonly DependencyProperty ShowSelectPreperty = DependencyProperty.Register("ShowSelect",
            typeof (bool), typeof (TaskToolBar), new PropertyMetadata(true));

        public bool ShowSelect
        {
            get { return (bool) GetValue(ShowSelectPreperty); }
            set { SetValue(ShowSelectPreperty, value); }
        }

        #endregion

        #region 事件

        private void GrdWhole_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Grid)) return;
            var grid = sender as Grid;

            var tasks = (grid).Tag as TaskWithHeader;
            if (tasks != null)
            {
                // Toggling happens before the emptiness check, so a header with tasks still flips
                // its checked state even though no event is raised for it.
                tasks.IsChecked = !tasks.IsChecked;
                if (tasks.IsChecked)
                {
                    // Only a newly checked header clears the others; unchecking leaves the rest as
                    // they are.
                    UncheckOtherHeaders(tasks);
                }
            }

            // Headers that contain tasks return here and let the mouse event continue; only a
            // header without tasks marks it handled and raises TaskHeaderSelected.
            if (tasks == null || (!tasks.Tasks.IsEmpty())) return;
            e.Handled = true;
            OnTaskHeaderSelected(tasks.Header, tasks.TaskType);
        }

        /// <summary>
        /// 小标题点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdSmallTitle_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Grid))
            {
                return;
            }

            var subTaskInfo = ((Grid)sender).Tag as SubTask;
            if (subTaskInfo == null)
            {
                Log.Write(Log.LogType.Error, "任务导航控件小任务未绑定数据", "错误~~");
                return;
            }

            var viewModel = this.DataContext as TaskToolBarViewModel;
            if (viewModel == null)
            {
                return;
            }

            var taskWithHeaders = viewModel.AllTaskList;
            // Linear search over every header and task for the parent whose subTaskList holds the
            // clicked SubTask.
            foreach (var items in taskWithHeaders)
            {
                if (items.Tasks.IsEmpty())
                {
                    continue;
                }

                foreach (var item in items.Tasks)
                {
                    if (item.subTaskList == null || !item.subTaskList.Contains(subTaskInfo))
                    {
                        continue;
                    }

                    // The position in the parent's list becomes ChildIndex; for example, the third
                    // subtask gives 2.
                    int subIndex = item.subTaskList.IndexOf(subTaskInfo);
                    if (ShowSelect)
                        viewModel.DeSelectOtherTask(item, subIndex);
                    OnTaskItemSelected(item, subIndex);

                    // Stops at the first parent that contains the subtask, so at most one event is
                    // raised per click.
                    return;
                }
            }
        }

        /// <summary>
        /// 大标题点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridBigTitle_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Grid)) return;
            var task = (sender as Grid).Tag as Task;
            if (task == null)
            {
                return;
            }

            var viewModel = this.DataContext as TaskToolBarViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Tasks with zero or one subtask are selected directly; tasks with two or more only
            // expand or collapse their children.
            if (task.subTaskList == null || (task.subTaskList.Count <= 1))
            {
                // An empty list gives -1, meaning no subtask; a single subtask gives index 0.
                int subIndex = task.subTaskList.IsEmpty() ? -1 : 0;
                if (ShowSelect)
                    viewModel.DeSelectOtherTask(task, subIndex);

                OnTaskItemSelected(task, subIndex);
            }
            else
            {
                task.IsChildExpanded = !task.IsChildExpanded;
                // Marking the click handled keeps the expand/collapse click from also being
                // processed further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 显示隐藏按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbShowHide_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is AiCheckBox)) return;
            var task = (sender as AiCheckBox).Tag as Task;
            if (task == null)
                return;

            // The current flag is passed as "visible": taskView "1" gives true, and
            // OnTaskVisibleChanged then sends "0", so each click flips the value between "1" and
            // "0".
            OnTaskVisibleChanged(task, task.taskView == "1");
            e.Handled = true;
        }

        #endregion
        #region 帮助方法

        /// <summary>
        /// 触发任务类型选中事件
        /// </summary>
        /// <param name="header"></param>
        /// <param name="taskType"></param>
        private void OnTaskHeaderSelected(string header, TaskNavigationEnum taskType)
        {
            var args = new TaskHeaderSelectArgs(TaskHeaderSelectedEvent, this)
            {
                Header = header,
                TaskType = taskType
            };
            RaiseEvent(args);
        }

        internal void OnTaskItemSelected(Task taskInfo, int childIndex)
        {
            var args = new TaskItemSelectArgs(TaskItemSelectedEvent, this)
            {
                TaskInfo = taskInfo,
                ChildIndex = childIndex
            };

            RaiseEvent(args);
        }

        private void OnTaskVisibleChanged(Task taskInfo, bool visible)
        {
            // Returns without any request unless the add-in's teaching mode is Normal.
            if (ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.Normal) return;
            //调用授课服务
            var req = new UpdateTaskViewReq()
            {
                classList =
                    new System.Collections.Generic.List<TaskSuitClass>()
                    {
                        new TaskSuitClass()
                        {
                            // The request holds one entry, for the class of the current session
                            // only.
                            classId = ContextService.AddInDataCtx.VncInfo.classId,
                            taskView = visible ? "0" : "1",
                            courseTaskId = taskInfo.courseTaskId
                        }
                    }
            };

            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<UpdateTaskViewReq, UpdateTaskViewResp>();

            // The callback's first argument reports success; on failure the server message is both
            // logged and shown to the user.
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (b == false)
                {
                    Log.Write(Log.LogType.Error, resp.serverResult.resultMessage, "授课更改任务显示隐藏状态失败!");
                    MsgBoxService.ShowMsg("操作失败：" + resp.serverResult.resultMessage, "提示");
                }
                else
                {
                    // taskInfo is changed inside DispatcherUtils.Invoke rather than directly in
                    // the callback, and only after the server accepts the change, so a failed
                    // request leaves the checkbox's bound value untouched.
                    DispatcherUtils.Invoke(() => { taskInfo.taskView = visible ? "0" : "1"; });
                    // A task with status "2" that is switched to "1" gets the scheduled-task popup
                    // instead of the plain shown/hidden message.
                    if (Equals(taskInfo.status, "2") && !visible)
                    {
                        MsgBoxService.ShowPopupMsg("该任务是定时任务，未到发布时间，学生本暂时不会显示");
                    }
                    else
                    {
                        MsgBoxService.ShowPopupMsg(visible ? "任务已隐藏" : "任务已显示");
                    }
                }
            }, true);
        }

        private void UncheckOtherHeaders(TaskWithHeader header)
        {
            // If ItemsSource is not an ObservableCollection of TaskWithHeader, the cast yields
            // null and nothing is unchecked.
            var tasks = ((ItemsControl) this.LbTasks).ItemsSource as System.Collections.ObjectModel.ObservableCollection<TaskWithHeader>;
            if (tasks == null) return;

            foreach (var task in tasks)
            {
                // Comparison is by TaskType, not by reference, so the clicked header and any
                // others sharing its type keep their state.
                if (task.TaskType == header.TaskType) continue;
                task.IsChecked = false;
            }
        }
        #endregion

    }
}
