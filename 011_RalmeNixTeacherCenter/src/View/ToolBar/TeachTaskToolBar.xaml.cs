/*
 * Runs a collapsible task toolbar. On load it fills the view model with one header per navigation
 * entry and asks the cloud resource service whether any cloud courseware exists. It then queries
 * the task list, and each callback applies its result on the UI thread. Picking a task item, or
 * the cloud disk header, hands the work to the teach center service and collapses the toolbar. The
 * switch button shows only while the top main layer holds a task panel view and the toolbar is
 * collapsed. The expand/collapse checkbox also serves as a drag handle that moves the operator
 * panel up and down.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.TeachTask;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.TeachLayer;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.Core;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using ResourceType = RalmeNix.JsonModel.ResourceOperate.getResourceList.ResourceType;
using RalmeNix.JsonModel.Task.QueryTaskList;

using RalmeNix.UIResources;
using RalmeNix.UIResources.Controls;

using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.TeacherCenter.View.ToolBar
{
    /// <summary>
    /// TeachTaskToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class TeachTaskToolBar : UserControl
    {
        #region 依赖属性

        /// <summary>
        /// 是否显示切换按钮
        /// </summary>
        public bool ShowSwitchButton
        {
            get { return (bool)GetValue(ShowSwitchButtonPreperty); }
            set { SetValue(ShowSwitchButtonPreperty, value); }
        }
        /// <summary>
        /// Defaults to false, and the registered name "ShowSwitchButton" matches the CLR property
        /// that wraps it.
        /// </summary>
        public static readonly DependencyProperty ShowSwitchButtonPreperty = DependencyProperty.Register("ShowSwitchButton", typeof(bool), typeof(TeachTaskToolBar), new PropertyMetadata(false));
        #endregion
        /// <summary>
        /// 是否有云课件数据
        /// </summary>
        private bool _hasCloudData;

        /// <summary>
        /// 桌面窗口
        /// </summary>
        private AiDesktopWindow _desktopWindow;
        /// <summary>
        /// 实例化TeachTaskToolBar
        /// </summary>
        public TeachTaskToolBar()
        {
            InitializeComponent();
            TaskToolBar.TaskHeaderSelected += TaskToolBarOnTaskHeaderSelected;
            TaskToolBar.TaskItemSelected += TaskToolBarOnTaskItemSelected;
        }

        #region 事件定义
        /// <summary>
        /// 任务条目选中事件
        /// </summary>
        private bool TaskToolBarOnTaskItemSelected(object sender, TaskItemSelectArgs e)
        {
            // The teach center receives the copy returned by CopyObject rather than e.TaskInfo,
            // together with the child index picked in the toolbar.
            var task = e.TaskInfo.CopyObject();
            var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            teachCenter.LoadTask(task,e.ChildIndex);
            // Collapsing unchecks the checkbox, which runs the unchecked handler and recomputes
            // the switch button.
            CollapseToolBar();
            return true;
        }

        /// <summary>
        /// 任务标题选中事件
        /// </summary>
        private bool TaskToolBarOnTaskHeaderSelected(object sender, TaskHeaderSelectArgs e)
        {
            // Only the cloud disk header starts work here; every other header falls through, and
            // the method returns true in every case.
            if (e.TaskType == TaskNavigationEnum.CloudDisk)
            {
                var data = new ResourceMetaType { TypeHot = HotType.Record ,ShowType = ResourceShowType.Invalid };
                var teachCenter = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                // Opens the media view for recorded hot resources with no second argument, and
                // then collapses the toolbar.
                teachCenter.LoadMedia(data, null, ResourceJoint.ViewAfterClassUnGroup, ResourceLevel.Invalidation);
                CollapseToolBar();
                // Set after CollapseToolBar, so this false overrides whatever the unchecked
                // handler computed from the top layer.
                ShowSwitchButton = false;
            }
            return true;
        }

        /// <summary>
        /// 页面加载完成
        /// </summary>
        private void TeachTaskToolBar_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without a TaskToolBarViewModel nothing is wired up: no data query, no outside-click
            // handlers and no messenger registration.
            if (!(DataContext is TaskToolBarViewModel dataContext))
            {
                return;
            }

            // The task view shows only in Main teach mode with IsAnweModel off.
            TaskToolBar.ShowView = TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Main && !TeacherCenterBootstrapper.TeacherContext.IsAnweModel;
            TaskToolBar.DataContext = dataContext;
            // The last/next commands hand their pick to the toolbar they find through this service.
            dataContext.OwnWindowService = new GetOwnWindowService(TaskToolBar);
            var showTaskList = BusinessFactory.GetInstance().GetTaskNavigationService().GetShowTaskNavigation();
            // Loaded can fire again each time the control re-enters the visual tree, so the list
            // is cleared first to avoid duplicate headers.
            dataContext.AllTaskList.Clear();
            // The list is cleared first, then one header is added per navigation entry on every
            // load.
            foreach (var taskNavigation in showTaskList)
            {
                //显示标题的类型
                dataContext.AllTaskList.Add(new TaskWithHeader()
                {
                    Header = taskNavigation.name,
                    IsChecked = false,
                    IsShow = true,
                    TaskType = taskNavigation.key,
                    Tasks = new ObservableCollection<Task>()
                });
            }
            // Starts the chain: the cloud query runs first, and its callback then calls
            // RefreshTaskList, so a cloud header is appended after the navigation headers.
            InitData();

            // If no AiDesktopWindow ancestor exists, clicks outside the control do not collapse
            // it.
            _desktopWindow = VisualTreeUtils.GetParentObject<AiDesktopWindow>(this);
            if (_desktopWindow != null)
            {
                // Preview handlers run before child elements handle the press, so a click anywhere
                // in the desktop window or its MainWin reaches MouseDownOutside.
                Mouse.AddPreviewMouseDownHandler(_desktopWindow, MouseDownOutside);
                if (_desktopWindow.MainWin != null)
                {
                    Mouse.AddPreviewMouseDownHandler(_desktopWindow.MainWin, MouseDownOutside);
                }
            }

            // Registered with this control as the token, which the Unloaded handler uses to
            // unregister.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, TopLayerChangedCallBack, this);
        }

        /// <summary>
        /// 页面卸载
        /// </summary>
        private void TeachTaskToolBar_OnUnloaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, this);
            _desktopWindow = null;
        }

        /// <summary>
        /// 降展开开关按钮选中事件
        /// </summary>
        private void CkbExpandCollapse_OnChecked(object sender, RoutedEventArgs e)
        {
            // Every expand hides the switch button and re-queries the task list, so the open list
            // reflects the server each time.
            ShowSwitchButton = false;
            RefreshTaskList();
        }

        /// <summary>
        /// 降展开开关按钮取消选中事件
        /// </summary>
        private void CkbExpandCollapse_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // With no layer manager the method returns early and leaves ShowSwitchButton
            // unchanged.
            if (_desktopWindow == null || _desktopWindow.MainWin == null || _desktopWindow.MainWin.LayerManagerService == null)
            {
                return;
            }
            LayerItem topLayerItem = _desktopWindow.MainWin.LayerManagerService.GetTopMainlayer();
            if (topLayerItem == null || topLayerItem.Layer == null)
            {
                ShowSwitchButton = false;
                return;
            }
            var view = topLayerItem.Layer.GetUIContent() as ITeachTaskPanelView;
            // For example, if the top layer's content is an ITeachTaskPanelView and IsChecked is
            // false, the result is true; if IsChecked is null or true, it is false.
            ShowSwitchButton = view != null && CkbExpandCollapse.IsChecked.HasValue && !CkbExpandCollapse.IsChecked.Value;
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        private void MouseDownOutside(object sender, MouseButtonEventArgs e)
        {
            // A press whose routed source is this control itself leaves the toolbar as it is; any
            // other source collapses it.
            if (!Equals(e.Source, this) && CkbExpandCollapse != null)
            {
                CkbExpandCollapse.IsChecked = false;
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // The query needs only to learn whether any resource exists, so it asks for one page
            // holding one item.
            QueryCloudResourceReq req = new QueryCloudResourceReq
            {
                catalogId = TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.catalogId,

                lessonId = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageId,

                //操作类型2-资源文件列表3-资源库来源 4 获取数量
                operationType = "4",

                pagination = new Pagination
                {
                    numPerPage = "1",

                    pageNo = "1"
                },

                //查询的资源类型
                resourceType = ResourceType.Other.EnumToString(),

                //请求资源的接口类型 1-自己
                requestType = "1",

                //用户账号
                userid = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount
            };
            // Because of the null-conditional call, a missing service means the callback never
            // runs, so RefreshTaskList is never reached from this path.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>()?.GetJsonData(req, GetCloudResourceCallback, true);
        }

        /// <summary>
        /// 获取云课件接口返回结果
        /// </summary>
        private void GetCloudResourceCallback(bool isSuccess, QueryCloudResourceRsp resp, Exception ex)
        {
            // Failure or an empty list skips the cloud header but still falls through to
            // RefreshTaskList, so the task list loads in either case.
            if (isSuccess && CollectionUtils.IsNotEmpty(resp.resourceList))
            {
                DispatcherUtils.Invoke(() =>
                {
                    _hasCloudData = true;
                    if (!(DataContext is TaskToolBarViewModel dataContext))
                    {
                        return;
                    }

                    //云课件类型
                    dataContext.AllTaskList.Add(new TaskWithHeader()
                    {
                        Header = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_CloudDisk"),
                        TaskType = TaskNavigationEnum.CloudDisk
                    });
                });
            }
            RefreshTaskList();
        }

        /// <summary>
        /// 刷新任务列表
        /// </summary>
        private void RefreshTaskList()
        {
            // classId comes from VncInfo in Main mode and from PreviewClassId otherwise, while
            // catalogId and the lesson package id scope the query to the current lesson.
            QueryTaskListReq taskListReq = new QueryTaskListReq
            {
                status = "2,3,4",

                classId = TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Main ?
                    TeacherCenterBootstrapper.TeacherContext.VncInfo.classId :
                    TeacherCenterBootstrapper.TeacherContext.PreviewClassId,

                orderType = "0",

                //目录ID
                catalogId = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.catalogId,

                //课次ID
                courseHourId = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageId
            };
            // Unlike the cloud query, this call has no null check on the service.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>()
                .GetJsonData(taskListReq, LoadTaskListCallback, true);
        }

        /// <summary>
        /// 调用加载任务列表接口后的回调
        /// </summary>
        private void LoadTaskListCallback(bool isSuccess, QueryTaskListResp resp, Exception exception)
        {
            //resultCode等于0时，调用成功
            if (isSuccess && resp.serverResult.resultCode == 0)
            {
                //刷新控制器的数据
                DispatcherUtils.Invoke(() =>
                {
                    // The placeholder hides when either source has content; for example, zero
                    // tasks but cloud data present still collapses it.
                    NoDataControl.Visibility = (_hasCloudData || CollectionUtils.IsNotEmpty(resp.taskList)) ? Visibility.Collapsed : Visibility.Visible;
                    (DataContext as TaskToolBarViewModel)?.InitData(resp.taskList);
                });
            }
            else
            {
                // On failure the view model keeps its previous task data, and only the placeholder
                // is updated.
                DispatcherUtils.Invoke(() => { NoDataControl.Visibility = _hasCloudData ? Visibility.Collapsed : Visibility.Visible; });
            }
        }

        /// <summary>
        /// 顶层图层切换回调
        /// </summary>
        private void TopLayerChangedCallBack(object topLayer)
        {
            // Any message that is not a LayerItem, including null, hides the switch button.
            if (!(topLayer is LayerItem layerItem))
            {
                DispatcherUtils.Invoke(() =>
                {
                    ShowSwitchButton = false;
                });
                return;
            }
            var teachTaskPanelView = layerItem.Layer.GetUIContent() as ITeachTaskPanelView;
            DispatcherUtils.Invoke(() =>
            {
                // Same rule as the unchecked handler: the button shows only for a task panel view
                // while the toolbar is collapsed.
                ShowSwitchButton = teachTaskPanelView != null && CkbExpandCollapse.IsChecked.HasValue && !CkbExpandCollapse.IsChecked.Value;
            });
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 收缩工具栏
        /// </summary>
        public void CollapseToolBar()
        {
            // Raises Unchecked only if the box was checked, so calling this when already collapsed
            // changes nothing.
            CkbExpandCollapse.IsChecked = false;
        }

        #region drag 拖拽工具条方向
        /// <summary>
        /// 鼠标拖拽开始的点
        /// </summary>
        private Point _basePoint;
        /// <summary>
        /// 鼠标移动后的坐标
        /// </summary>
        private Point _movePoint;

        /// <summary>
        /// 操作按钮栏的相对顶部的位置
        /// </summary>
        private double _canvasTop;

        /// <summary>
        /// 鼠标是否移动过
        /// </summary>
        private bool _moved;


        /// <summary>
        /// 收缩展开按钮鼠标按下事件
        /// </summary>
        private void CkbExpandCollapse_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point and the panel's current top, which serve as the base for the
            // incremental drag deltas.
            _basePoint = e.GetPosition(DragCanvas);
            _movePoint = e.GetPosition(DragCanvas);
            _canvasTop = Canvas.GetTop(SpOperator);
        }

        /// <summary>
        /// 收缩展开按钮鼠标移动事件
        /// </summary>
        private void CkbExpandCollapse_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Move events with an unchanged position are ignored, so they neither capture the
            // mouse nor mark a drag.
            if (e.GetPosition(DragCanvas) == _movePoint)
            {
                return;
            }
            if (e.MouseDevice.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // Capturing keeps move events coming once the pointer leaves the checkbox.
            CkbExpandCollapse.CaptureMouse();
            _movePoint = e.GetPosition(DragCanvas);
            // Pointer near the top snaps the panel to 10; for example, a panel height of 40 and
            // pointer Y of 30 (below 50) sets top to 10.
            if (_movePoint.Y < SpOperator.ActualHeight + 10)
            {
                _moved = true;
                Canvas.SetTop(SpOperator, 10);
            }
            else if (_movePoint.Y > (DragCanvas.ActualHeight - SpOperator.ActualHeight - 10))
            {
                _moved = true;
                // With a canvas of 600 and a panel of 40, pointer Y above 550 snaps top to 550.
                Canvas.SetTop(SpOperator, DragCanvas.ActualHeight - SpOperator.ActualHeight - 10);
            }
            else
            {
                // Only a movement of more than 1 pixel counts as a drag, so small jitter still
                // lets the click toggle.
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 1)
                {
                    _moved = true;
                }
                // Adds the delta since the last event, then clamps to the range 0 to canvas height
                // minus panel height.
                _canvasTop += _movePoint.Y - _basePoint.Y;
                //防止超过上边界
                if (_canvasTop < 0)
                {
                    _canvasTop = 0;
                }
                //防止超过下边界
                else if (_canvasTop > DragCanvas.ActualHeight - SpOperator.ActualHeight)
                {
                    _canvasTop = DragCanvas.ActualHeight - SpOperator.ActualHeight;
                }
                Canvas.SetTop(SpOperator, _canvasTop);
            }
            // The base is reset after each step, so the next delta is measured from this event and
            // not from the press.
            _basePoint = e.GetPosition(DragCanvas);
            _movePoint = e.GetPosition(DragCanvas);
        }

        /// <summary>
        /// 收缩展开按钮鼠标抬起事件
        /// </summary>
        private void CkbExpandCollapse_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CkbExpandCollapse.CaptureMouse();
            // A drag marks the release as handled, which keeps the checkbox from toggling; a plain
            // click passes through, and capture is released only after a drag.
            e.Handled = _moved;
            if (_moved)
            {
                CkbExpandCollapse.ReleaseMouseCapture();
                _moved = false;
            }
        }
        #endregion
        #endregion
    }
}
