/*
 * Hosts the lesson screen. The constructor attaches a LessonViewModel. BuildControl then fills the
 * resplane host with a resource search view and turns the shown task navigations into tabs,
 * tagging each tab's view model with its navigation and adding it to BeforAfterLessonVmList. With
 * a single navigation, its LessoningView goes straight into tabLessonContent and the tab strip is
 * hidden; otherwise the navigation named like the base navigation gets the LessoningView and every
 * other one a TaskListView. Tab selection toggles the prepareSearch and resplane panels and
 * reloads task lists, while the prepare-log handlers turn drags and double clicks into reference
 * and preview commands on the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceCenter;
using AddinService.EventHandler.Resource;
using AddinService.Model.ResourceCenter;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Lesson.Controls.View;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.Interface;
using RalmeNix.Lesson.ViewModel;
using RalmeNix.UIResources.Controls;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;

namespace RalmeNix.Lesson.View
{
    /// <summary>
    /// LessonView.xaml 的交互逻辑
    /// </summary>
    public partial class LessonView : UserControl, IResourceClose, IResourceFloatPanelService
    {
        /// <summary>
        /// Set by BuildControl for the base navigation or the sole navigation, and null before
        /// that, which is why the selection handler checks it before reading its sub-tabs.
        /// </summary>
        public LessoningView LessoningView { get; private set; }

        /// <summary>
        /// 点击累加数 用于判定 单击还是双击
        /// </summary>    
        private int _nClickCount = 0;

        /// <summary>
        /// The view model is created here, so BuildControl and every handler below reach it through
        /// DataContext; each returns early if DataContext holds something else.
        /// </summary>
        public LessonView()
        {
            InitializeComponent();
            this.DataContext = new LessonViewModel();
        }

        /// <summary>
        /// Each call adds tabs and handlers again, so it is meant to run once. The resource panel
        /// is set before the view model check, so it is filled even when nothing else is built.
        /// </summary>
        public void BuildControl()
        {
            //设置资源播放器
            SetResourcePanel();
            var lessonViewModel = this.DataContext as LessonViewModel;
            if (lessonViewModel == null)
                return;
            var taskNavigationService = BusinessFactory.GetInstance().GetTaskNavigationService();
            var iTaskNavigationList = taskNavigationService.GetShowTaskNavigation();
            // Single-navigation case: the LessoningView lives in tabLessonContent and the tab
            // strip is collapsed. tabLesson still gets one tab with the navigation name but an
            // empty TextBlock, and the Loaded and SizeChanged handlers are not attached.
            if (iTaskNavigationList.Count == 1)//只有一个任务导航环节（说明只有一个教学任务导航：备课任务导航）
            {
                // The LessoningView receives this view's search panel, resource host and tab
                // control.
                this.LessoningView = new LessoningView(iTaskNavigationList[0], this.prepareSearch, this.resplane,this.tabLesson)
                {
                    Name = "LessoningView"
                };
                // Only view models implementing ITaskInfoVmBase are tagged with their navigation
                // and added to the shared list; others are left out.
                var vmBase = this.LessoningView.DataContext as ITaskInfoVmBase;
                if (vmBase != null)
                {
                    vmBase.NavigationInfo = iTaskNavigationList[0];
                    lessonViewModel.BeforAfterLessonVmList.Add(vmBase);
                }
                this.tabLessonContent.Margin = new Thickness(0, 0, 20, 10);
                this.tabLessonContent.Children.Add(this.LessoningView);
                this.tabLesson.Visibility = Visibility.Collapsed;
               TabItem singleItem = CreateTabItem(iTaskNavigationList[0].name, new TextBlock());
                this.tabLesson.Items.Add(singleItem);
                return;
            }
            foreach (var taskNavigation in iTaskNavigationList)
            {
                // Matching is by name. If no name matches, LessoningView stays null and every tab
                // is a task list. If two names match, the later LessoningView replaces the
                // property, but both tabs remain.
                if (taskNavigation.name.Equals(taskNavigationService.GetBaseTaskNavigation().name)) 
                {
                    this.LessoningView = new LessoningView(taskNavigation,this.prepareSearch,this.resplane,this.tabLesson)
                    {
                        Name = "LessoningView"
                    };
                    var vmBase = this.LessoningView.DataContext as ITaskInfoVmBase;
                    if (vmBase != null)
                    {
                        vmBase.NavigationInfo = taskNavigation;
                        lessonViewModel.BeforAfterLessonVmList.Add(vmBase);
                    }
                    TabItem tabItem = CreateTabItem(taskNavigation.name, this.LessoningView);
                    this.tabLesson.Items.Add(tabItem);//创建备课的TabItem
                }
                else
                {
                    TaskListView taskListView = new TaskListView(taskNavigation);
                    var vmBase = taskListView.DataContext as ITaskInfoVmBase;
                    if (vmBase != null)
                    {
                        vmBase.NavigationInfo = taskNavigation;
                        lessonViewModel.BeforAfterLessonVmList.Add(vmBase);
                    }
                    // The Border wrapper matters: TabContent_OnSelectionChanged finds the
                    // TaskListView through item.Content as Border and then its Child.
                    TabItem tabItem = CreateTabItem(taskNavigation.name, new Border { Child = taskListView, Margin = new Thickness(20, 5, 5, 0) });
                    this.tabLesson.Items.Add(tabItem);//创建任务列表的TabItem
                }
            }
            // Both handlers detach themselves on their first call, so base-tab selection and
            // header sizing happen only once.
            this.tabLesson.Loaded += TabLesson_Loaded;
            this.tabLesson.SizeChanged += TabLessonOnSizeChanged;
        }

        /// <summary>
        /// Tag and Header both hold the navigation name. Tag is the key that the load and selection
        /// handlers compare with the base navigation name. TryFindResource yields null for a
        /// missing key, which leaves Style or HeaderTemplate unset.
        /// </summary>
        private TabItem CreateTabItem(string itemHead,Object oItemContent)
        {
            TabItem tabItem = new TabItem
            {
                Height = 34,
                Tag = itemHead,
                Header = itemHead,
                Content = oItemContent,
                Style = TryFindResource("P_TabItemTopHeader") as Style ,
                HeaderTemplate = TryFindResource("HeadDataTemplateOne") as DataTemplate,
            };
            return tabItem;
        }

        /// <summary>
        /// Selects the first tab whose Tag equals the base navigation name; for example, index 1 if
        /// the base navigation came second. If no tab matches, the TabControl's own selection
        /// stays.
        /// </summary>
        private void TabLesson_Loaded(object sender, RoutedEventArgs e)
        {
            ITaskNavigationService taskNavigationService = BusinessFactory.GetInstance().GetTaskNavigationService();
            foreach (var tabItem in this.tabLesson.Items)
            {
                var item = tabItem as TabItem;
                if (item == null) continue;
                if (item.Tag==null || !item.Tag.Equals(taskNavigationService.GetBaseTaskNavigation().name)) continue;
                var index = this.tabLesson.Items.IndexOf(item);
                this.tabLesson.SelectedIndex = index;
                break;
            }
            this.tabLesson.Loaded -= TabLesson_Loaded;
        }

        private void TabLessonOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // It unsubscribes first, so header widths come from the first size only and do not
            // follow later resizes.
            this.tabLesson.SizeChanged -= TabLessonOnSizeChanged;
            var ctl= sender as TabControl;
            if (ctl == null) return;
            // Splits the width evenly: 900 wide with 3 tabs gives 300 per header. Only headers
            // that are Border elements receive it.
            var width = ctl.ActualWidth/ctl.Items.Count;
            foreach (var tabItem in ctl.Items)
            {
                var item = tabItem as TabItem;
                if (item == null) 
                { continue; }
                var ctlBorder = item.Header as Border;
                if (ctlBorder == null)
                { continue; }
                ctlBorder.Width = width;
            }
        }

        /// <summary>
        /// 切换选项卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabContent_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as inner tabs or lists, so
            // only events raised by tabLesson itself are processed. Marking them handled stops
            // further bubbling.
            if (!this.tabLesson.Equals(sender))
            {
                return;
            }
            e.Handled = true;
            if (e.AddedItems == null || e.AddedItems.Count <= 0)
                return;
            var item = e.AddedItems[0] as TabItem;
            if (item == null || item.Tag == null || string.IsNullOrEmpty(item.Tag.ToString()))
                return;

            ITaskNavigationService taskNavigationService = BusinessFactory.GetInstance().GetTaskNavigationService();
            var basetaskNavigation = taskNavigationService.GetBaseTaskNavigation();
            // Non-base tab: both side panels are hidden. The task list is reloaded from page 1
            // only when its view model reports InitGetedData; otherwise nothing is requested here.
            if (item.Tag.ToString() != basetaskNavigation.name)//判断是否是备课任务导航
            {
                this.prepareSearch.Visibility = Visibility.Collapsed;
                this.resplane.Visibility = Visibility.Collapsed;
                var border = item.Content as Border;
                if (border == null || border.Child == null) return;
                TaskListView taskListView = border.Child as TaskListView;
                if (taskListView == null) return;
                var model = taskListView.DataContext as TaskListViewModel;
                if (model == null) return;
                if (!model.InitGetedData) return;
                // Page index and total are reset before GetTaskList(1, true), so the reload
                // restarts at the first page.
                model.CurPageIndex = 1;
                model.TotalCount = 0;
                model.GetTaskList(1, true);
            }
            else
            {
                // Base tab: the LessoningView sub-tab decides. prepareContent shows prepareSearch,
                // myDisk shows resplane, and anything else hides prepareSearch. In the first two
                // cases the other panel keeps its current visibility.
                if (this.LessoningView != null && this.LessoningView.prepareContent.IsSelected)
                    this.prepareSearch.Visibility = Visibility.Visible;
                else if (this.LessoningView != null && this.LessoningView.myDisk.IsSelected)
                    this.resplane.Visibility = Visibility.Visible;
                else
                    this.prepareSearch.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 鼠标 进入，离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LessonPackage_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Only AiPlainTextBox senders toggle EditVisible, so the edit affordance appears while
            // the pointer is over the package name and hides on leave.
            var packageTextBox = sender as AiPlainTextBox;
            if (packageTextBox != null) packageTextBox.EditVisible = Visibility.Visible;
        }

        private void LessonPackage_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var packageTextBox = sender as AiPlainTextBox;
            if (packageTextBox != null)
                packageTextBox.EditVisible = Visibility.Collapsed;
        }

        private void LessonPackage_OnOnEditSubmitEvent(AiPlainTextBox o)
        {
            var model = this.DataContext as LessonViewModel;
            if (model == null) return;
            // An unchanged name runs no command. Otherwise the new name is stored on
            // CurLessonPackageInfo first, and the command is executed with a null parameter.
            if (model.CurLessonPackageInfo.lessonPackageName == o.Text) return;
            model.CurLessonPackageInfo.lessonPackageName = o.Text;
            model.OnEditLessonPackageCommand.Execute(null);
        }

        /// <summary>
        /// 单击：获取课例列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void preparelogListSearch_OnChecked(object sender, RoutedEventArgs e)
        {
            var aiRadioButton = sender as AiRadioButton;
            if (aiRadioButton == null) return;
            var lessonViewModel = this.DataContext as LessonViewModel;
            if (lessonViewModel == null) return;
            // The radio button's DataContext is the chosen search range. Paging resets to page 1
            // with 12 items and no total, and the list loads with false, whereas the paging
            // handler passes true.
            lessonViewModel.SelectedSearchRange = aiRadioButton.DataContext as DictInfoViewModel;
            lessonViewModel.PageSize = 12;
            lessonViewModel.CurPageIndex = 1;
            lessonViewModel.TotalCount = 0;
            lessonViewModel.InitPrepareLogList(false);
        }

        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="e"></param>
        private void preparelogListView_EventPaging(EventShowMoreArg e)
        {
            var lessonViewModel = this.DataContext as LessonViewModel;
            if (lessonViewModel == null) return;
            // Passes true and, unlike the search handler, resets neither page index nor total.
            lessonViewModel.InitPrepareLogList(true);
        }
        #region 预览与引用
        /// <summary>
        /// 记录鼠标按下的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemGrid_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press point is taken relative to preparelogListView, so the move handler
            // measures drag distance in the same coordinates.
            _pt = e.GetPosition(this.preparelogListView);
        }
        private Point _pt;
        private void ItemGrid_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;
            Point point = e.GetPosition(this.preparelogListView);
            // Movement under 5 units on both axes counts as jitter: a press at (10,10) moving to
            // (13,12) does nothing, while moving to (16,10) executes the reference command. This
            // repeats on every such move event while the button stays down.
            if (Math.Abs(point.X - _pt.X) < 5 && Math.Abs(point.Y - _pt.Y) < 5)
            {
                return;
            }
            var border = sender as FrameworkElement;
            if (border == null) return;
            var logInfo = border.DataContext as PrepareLogInfo;
            if (logInfo == null) return;
            var lessonViewModel = this.DataContext as LessonViewModel;
            if (lessonViewModel == null) return;
            lessonViewModel.OnPreparelogRefCommand.Execute(logInfo);
        }
        private void ItemGrid_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            #region 单击判断

            // The first release arms a one-shot one-second timer that clears the count. A second
            // release before it fires is a double click and runs the preview. A single click does
            // nothing more. Elapsed runs off the UI thread and only resets the counter.
            if (_nClickCount == 0)
                {
                    _nClickCount++;
                    System.Timers.Timer time = new System.Timers.Timer(1000);//实例化Timer类，设置时间为1000，等于1秒 
                    time.Elapsed += (s, args) =>
                    {
                        if (time != s) return;
                        time.Stop();
                        _nClickCount = 0;
                    };
                    // AutoReset false makes the timer fire once.
                    time.AutoReset = false;
                    time.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件 
                }
                else if (++_nClickCount == 2)
                {
                    _nClickCount = 0; //赋值给计数器 
                    var btn = sender as FrameworkElement;
                    if (btn == null) return;
                    var lessonViewModel = this.DataContext as LessonViewModel;
                    if (lessonViewModel == null) return;
                    // The clicked element, not its PrepareLogInfo, is passed as the command
                    // parameter.
                    lessonViewModel.OnPreparelogViewCommand.Execute(btn);  //双击事件
                }
            #endregion
        }
        #endregion 预览与引用
        #region 资源夹和占位控件
        /// <summary>
        /// 设置资源播放器
        /// </summary>
        private void SetResourcePanel()
        {
            // Window.GetWindow returns null while the control is not hosted in a window. The
            // search view combines the prepare-lesson joint with the favourite folder and personal
            // disk flags, with no chapter.
            ParentWindow = Window.GetWindow(this);
            //第一步：获取资源中心联合体
            var resourcJoint = BusinessFactory.GetInstance().GetResourceTypeService().GetResourceCenterJointByTaskType(new List<TeachTaskType>
                    {
                         TeachTaskType.PrepareLesson
                    });

            //第二步：获取资源中心服务
            IResourceCenterService resourceCenterService = ResourceCenterFactory.ResourceCenterService;

            //第三步：初始化资源播放编辑器
            var control = resourceCenterService.GetResourceSearchView(resourcJoint |
                                                               ResourceCenterJoint.FavouriteFolder |
                                                               ResourceCenterJoint.PersonalDisk,
                                                               (ChapterInfo)null);

            // Hands this view to the resource center as its content panel.
            resourceCenterService.SetResourceContentPanel(this);

            this.SetPanel(control);
        }

        /// <summary>
        /// 设置右侧列表占位控件
        /// </summary>
        /// <param name="control"></param>
        public void SetPanel(UserControl control)
        {
            // Replaces whatever resplane held; the tab selection handler switches its visibility.
            this.resplane.Content = control;
        }
        #endregion 资源夹和占位控件
        #region 通用接口实现
        public event CloseEventHandler CloseResourcePanel;

        public ResourcePanelStatus PanelStatus { get; set; }

        public Window ParentWindow { get; set; }

        public bool DisplayCloseButton { get; private set; }

        public ResourceCenterJoint ResourceCenterJoint { get; set; }

        public string LastUseFirstTableItem { get; set; }
        #endregion 通用接口实现

        #region 资源打开菜单接口实现
        /// <summary>
        /// 释放资源播放器
        /// </summary>
        public void Dispose()
        {
            // Dispose releases nothing itself. It only raises CloseResourcePanel with this view,
            // and does nothing when no handler is attached.
            if (CloseResourcePanel != null)
            {
                CloseResourcePanel(this);
            }
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        { }
        #endregion 资源打开菜单接口实现
    }
}
