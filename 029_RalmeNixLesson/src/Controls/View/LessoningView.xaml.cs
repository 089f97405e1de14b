/*
 * Hosts the lesson preparation, task and cloud-disk tabs and binds them to one LessoningViewModel
 * built from the child views' own view models. The constructor stores the navigation entry and the
 * outside search and resource panels. InitCtrl then creates the child views, sets the DataContext
 * and subscribes to messenger messages, and Loaded and Unloaded register, unregister and dispose
 * that view model. A drop onto the cloud-disk grid works through messages: a resource-reference
 * message stores _objRef, and an application mouse-up message triggers OnMouseUp, which finds the
 * target folder. OnMouseUp either hands the object to the view model or, for a cloud file,
 * requests a resource and waits for the reply in OnCloudDiskResourceRef.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.MyCloudDisk;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// 备课详情View
    /// </summary>
    public partial class LessoningView
	{
		public TaskNavigation NavigationInfo { get; set; }
	    /// <summary>
	    /// Search panel owned outside this view; it is shown only while the preparation tab is
	    /// selected under the current task.
	    /// </summary>
	    private readonly FrameworkElement _prepareSearch;
	    /// <summary>
	    /// Resource panel owned outside this view; it is shown only while the cloud-disk tab is
	    /// selected under the current task.
	    /// </summary>
	    private readonly FrameworkElement _resPanel;
	    /// <summary>
	    /// Tab control whose single or selected item's Tag must equal the current base task
	    /// navigation name before a tab change here shows any panel.
	    /// </summary>
	    private readonly TabControl _parentTab;
	    /// <summary>
	    /// Object from the last resource-reference message, waiting for a drop on the cloud-disk
	    /// grid; OnDrapResouce clears it, and OnCloudDiskResourceRef replaces it with the returned
	    /// resource.
	    /// </summary>
	    private object _objRef;
        /// <summary>
        /// Set after a cloud file is dropped and MSG_CLOUDDISKFILEDOREF is sent; a
        /// MSG_REFCLOUDDISKFILE reply is processed only while it is set, and the first accepted
        /// reply clears it.
        /// </summary>
        private bool _isWaitforRefMelrilinCloudResource;

        public LessoningView(TaskNavigation navigation, FrameworkElement prepareSearch, FrameworkElement resPanel, TabControl parentTab)
		{
            
            NavigationInfo = navigation;
            _prepareSearch = prepareSearch;
            _parentTab = parentTab;
		    _resPanel = resPanel;
			InitializeComponent();
		    // The fields are assigned before InitCtrl runs, because InitCtrl passes NavigationInfo
		    // to the TaskListView it creates.
		    InitCtrl();
            this.Loaded += LessoningView_Loaded;
            this.Unloaded += LessoningView_Unloaded;
		}

	    void LessoningView_Loaded(object sender, RoutedEventArgs e)
	    {
	        var ctx = DataContext as LessoningViewModel;
            if (ctx != null)
	        {
	            ctx.Register();
	        }
	    }

	    void LessoningView_Unloaded(object sender, RoutedEventArgs e)
	    {
            var ctx = DataContext as LessoningViewModel;
            if (ctx != null)
            {
                // UnRegister undoes the Register call made in LessoningView_Loaded, and Dispose
                // then runs every time the view unloads.
                ctx.UnRegister();
                ctx.Dispose();
            }
	    }

        //设置备课、任务切换栏
        private void SetTabItemStyle(TabItem tabItem){
            // TryFindResource returns null for a missing key, so a missing resource leaves Style
            // or HeaderTemplate null rather than throwing.
            tabItem.Style = TryFindResource("P_TabItemTopHeader") as Style;
            tabItem.HeaderTemplate = TryFindResource("HeadDataTemplateOne") as DataTemplate;
            tabItem.Height = 34;

            var item = tabItem.Content as Border;
            // Only Border content, as InitCtrl builds for the preparation and task tabs, gets the
            // white, padded look with square top-left corner.
            if (item == null)
                return;
            item.Background = Brushes.White;
            item.Margin = new Thickness(0, 0, 0, 0);
            item.Padding = new Thickness(15, 10, 0, 0);
            item.CornerRadius = new CornerRadius(0, 4, 4, 4);
        }

        private void InitCtrl()
        {
            #region 备课
            var preparelogSetView = new PreparelogSetView(true);
            // Each child view is wrapped in a Border, so SetTabItemStyle and the selection handler
            // can reach it through Content and Child.
            prepareContent.Content = new Border
            {
              Child = preparelogSetView  
            }; 
            #endregion

            #region 任务
            var taskListView = new TaskListView(NavigationInfo);
            midTask.Content = new Border
            {
                Child = taskListView
            }; 
            #endregion

            #region 处理备课、任务两个一栏
            var svc = BusinessFactory.GetInstance().GetTaskNavigationService();
            var taskNavs = svc.GetShowTaskNavigation();
            // With exactly one shown task navigation, the tabs switch to the top style and drop
            // their numeric prefixes; a header starting "02 " keeps only the text after it.
            // Otherwise the XAML headers and style stay.
            if (taskNavs.Count == 1)
            {
                tabLessoning.Style = TryFindResource("P_TabControlTopStyle") as Style;
                prepareContent.Header = prepareContent.Header.ToString().Replace("01 ", "");
                SetTabItemStyle(prepareContent);
                midTask.Header = midTask.Header.ToString().Replace("02 ", "");
                SetTabItemStyle(midTask);
                myDisk.Header = myDisk.Header.ToString().Replace("03 ", "");
                SetTabItemStyle(myDisk);
            }
            #endregion

            #region 设置数据上下文
            // The combined view model holds both child view models; each cast yields null if a
            // child view uses a different DataContext type.
            var viewModel = new LessoningViewModel
                                {
                                    PsVm = preparelogSetView.DataContext as PreparelogSetViewModel,
                                    TaskListViewModel = taskListView.DataContext as TaskListViewModel,
                                };
            DataContext = viewModel; 
            #endregion

            this.tabLessoning.SelectionChanged += tabLessoning_SelectionChanged;

            var messangerSvc = CoreFactory.GetInstance().GetMessangerService();
            // A resource-reference message only records its payload; nothing is imported until the
            // mouse is released over the cloud-disk grid.
            messangerSvc.GetMessanger().Register<object>(AddinService.Message.SystemMsg.MSG_RESOURCEREF, OnResourceRef, this);
            messangerSvc.GetMessanger().Register(AddinService.Message.SystemMsg.MSG_APPMOUSEUP,()=>
                {
                    // Mouse-up is ignored while this view is hidden. Otherwise a one-shot 10 ms
                    // System.Timers.Timer defers OnMouseUp, which DispatcherUtils.Invoke runs back
                    // through the dispatcher because that timer fires on a pool thread.
                    if (Visibility == Visibility.Visible)
                    {
                        var time = new System.Timers.Timer(10);
                        time.Elapsed += (tm, args) =>
                        {
                            if (tm == time)
                            {
                                time.Stop();
                                DispatcherUtils.Invoke(OnMouseUp);
                            }
                        };
                        // AutoReset false makes the timer fire once; enabling it after the handler
                        // is attached keeps the first tick from being missed.
                        time.AutoReset = false;
                        time.Enabled = true;
                    }
                }, this);
            // Replies to the MSG_CLOUDDISKFILEDOREF request sent by OnMouseUp arrive here.
            messangerSvc.GetMessanger().Register<object>(AddinService.Message.CloudDiskMsg.MSG_REFCLOUDDISKFILE, OnCloudDiskResourceRef, this);
	    }

	    private void OnCloudDiskResourceRef(object obj)
	    {
            // Any payload that is not a resource, or a reply with no drop pending, is ignored and
            // leaves the pending flag unchanged.
            if (!(obj is resource) || !_isWaitforRefMelrilinCloudResource)
            {
                return;
            }
	        _isWaitforRefMelrilinCloudResource = false;
            _objRef = obj;
            DispatcherUtils.Invoke(() =>
            {
                var vm = DataContext as LessoningViewModel;
                if (vm != null)
                {
                    vm.OnMelrilinCloudDiskRef(_objRef);
                }
            });
        }

        /// <summary>
        /// Only the latest payload is kept; a newer message replaces one that was never dropped.
        /// </summary>
        private void OnResourceRef(object obj)
	    {
            _objRef = obj;
        }

	    /// <summary>
	    /// Consumes the pending reference for a drop into folderId. The object is copied and
	    /// _objRef is cleared first, so one message yields at most one drop; a resource goes to
	    /// CloudDiskOnResourceRef with the folder, and any other type shows the unsupported-type
	    /// message.
	    /// </summary>
	    private void OnDrapResouce(string folderId)
	    {
            if (_objRef == null)
            {
                return;
            }
            var objRef = ObjectUtils.Copy(_objRef);
            _objRef = null;
	        // A null copy ends the drop without any message.
	        if (objRef == null)
	        {
                return;
	        }
	        if (objRef is resource)
	        {
                var re = objRef as resource;
                DispatcherUtils.Invoke(() =>
                {
                    var ctx = DataContext as LessoningViewModel;
                    if (ctx != null)
                    {
                        ctx.CloudDiskOnResourceRef(re, folderId);
                    }
                });
	        }
            else
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
            }
            
	    }

	   
        /// <summary>
        /// Hit-tests root at p, relative to root, and returns the hit element directly when it is
        /// root or nothing was hit. Otherwise it walks up the visual tree and returns the first
        /// element whose logical parent equals its visual parent and whose logical ancestors reach
        /// root; elements with differing parents, as inside control templates, are passed over.
        /// </summary>
        public FrameworkElement WindowFromPoint(FrameworkElement root, Point p)
        {
            // NOTE: using InputHitTest very conveniently ignores transparent and may ignore other hit test invisible elements 
            FrameworkElement fe = root.InputHitTest(p) as FrameworkElement;

            if (fe == root || fe == null)
                return fe;

            Func<FrameworkElement, FrameworkElement> searchWithinParents = null;
            searchWithinParents = (feArg) => {

                FrameworkElement parentF = feArg.Parent as FrameworkElement;
                FrameworkElement parentV = VisualTreeHelper.GetParent(feArg) as FrameworkElement;

                if (parentF == parentV) //visual parent == logical parent, search up with any with no interruptions
                {
                    var cp = parentF;
                    while (cp != null)
                    {
                        if (cp == root)
                            return feArg;
                        cp = cp.Parent as FrameworkElement;
                    }
                }
                return searchWithinParents(parentV);
            };

            return searchWithinParents(fe);

        }

        /// <summary>
        /// Runs on every visible mouse release. Nothing happens unless the pointer is inside the
        /// cloud-disk grid and a reference is pending. A CloudFileInfo sets the waiting flag and is
        /// sent as MSG_CLOUDDISKFILEDOREF, and its resource arrives later in
        /// OnCloudDiskResourceRef; any other object goes to OnDrapResouce.
        /// </summary>
        private void OnMouseUp()
        {
            string folderId = "";
            if (!IsDragReceiveRange(out folderId))
            {
                return;
            }
            if (_objRef == null)
            {
                return;
            }

            var vm = DataContext as LessoningViewModel;
            if (vm == null)
            {
                return;
            }
            if (_objRef == null)
            {
                return;
            }
            if (_objRef is CloudFileInfo)
            {
                _isWaitforRefMelrilinCloudResource = true;
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, _objRef);
            }
            else
            {
                // With no folder under the pointer, the drop goes to the last FolderList entry,
                // which btnAddCatalog_Click keeps last by inserting new folders before it.
                if (folderId == "")
                {
                    folderId = vm.FolderList[vm.FolderList.Count - 1].folderId;
                }
                OnDrapResouce(folderId);
            }
        }

        /// <summary>
        /// 判断是否在接收的视口范围
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        private bool IsDragReceiveRange(out string folderId)
        {
            // folderId comes from the data context of the element under the pointer: a Folder
            // gives its own id, a Resource gives its containing folder's id, and anything else
            // leaves it empty.
            folderId = "";
            var rangetest = PresentationSource.FromVisual(GrdCloudDiskResource);
            // Without a presentation source the grid is not on screen and PointToScreen would
            // throw, so the drop is rejected.
            if (rangetest == null)
            {
                return false;
            }
            Point p = Mouse.GetPosition(GrdCloudDiskResource);
            Point screenPoint = GrdCloudDiskResource.PointToScreen(p);
            var ctrl = GrdCloudDiskResource.InputHitTest(p) as FrameworkElement;
            if (ctrl != null)
            {
                var dataContext = ctrl.DataContext;
                if (dataContext is Folder)
                {
                    folderId = (dataContext as Folder).folderId;
                }
                else if (dataContext is RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource.Resource)
                {
                    folderId = (dataContext as RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource.Resource).folderId;
                }
            }

            // The screen rectangle starts at the grid's screen origin and scales ActualWidth and
            // ActualHeight by VisualHelper.SystemDpiSize, less one. With a factor of 1.25, a 400
            // by 200 grid gives 499 by 249, and a point on the far edge falls outside.
            Point originPoint = GrdCloudDiskResource.PointToScreen(new Point(0, 0));
            Size controlSize = new Size(GrdCloudDiskResource.ActualWidth * VisualHelper.SystemDpiSize - 1,
                                        GrdCloudDiskResource.ActualHeight * VisualHelper.SystemDpiSize - 1);
            var animationRect = new Rect(originPoint, controlSize);
            if (animationRect.Contains(screenPoint))
            {
                return true;
            }
            return false;
        }

        void tabLessoning_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so selection changes from lists and tab controls nested
            // inside also reach this handler; the Equals checks on AddedItems below keep those
            // from counting as tab switches.
            if (!tabLessoning.Equals(sender))
                return;

            // Marking the event handled stops it from bubbling on to ancestor handlers.
            e.Handled = true;
            var tabHeadName = string.Empty;
            if (_parentTab.Items.Count == 1)
            {
                var tab = _parentTab.Items[0] as TabItem;
                if (tab != null)
                    tabHeadName = tab.Tag.ToString();
            }
            else
            {
                var tab = _parentTab.SelectedItem as TabItem;
                if (tab != null)
                    tabHeadName = tab.Tag.ToString();
            }
            // Selection changes coming from a PublicCloudDiskResourceListView leave both panels as
            // they are.
            if (e.Source is PublicCloudDiskResourceListView)
            {
                return;
            }
            var currentTaskName = BusinessFactory.GetInstance().GetTaskNavigationService().GetBaseTaskNavigation().name;
            // Both outside panels are hidden unless this view belongs to the current base task
            // navigation and something was selected.
            if (string.IsNullOrEmpty(tabHeadName) || (tabHeadName != currentTaskName) || e.AddedItems.Count == 0)
            {
                _prepareSearch.Visibility = Visibility.Collapsed;
                _resPanel.Visibility = Visibility.Collapsed;
                return;
            }
            if (e.AddedItems[0].Equals(prepareContent))
            {
                _prepareSearch.Visibility = Visibility.Visible;
				_resPanel.Visibility = Visibility.Collapsed;

                var ctrl = prepareContent.Content as Border;
                if (ctrl == null || ctrl.Child == null)
                    return;

                var prepareView = ctrl.Child as PreparelogSetView;
                if (prepareView == null)
                    return;

                var preparelogSetViewModel = prepareView.DataContext as
                    PreparelogSetViewModel;
                if (preparelogSetViewModel == null)
                    return;
                
                // The preparation tab reloads its log list, then the search panel's list through
                // its LessonViewModel.
                preparelogSetViewModel.GetPreparelogList(true);

                var lessonvm = _prepareSearch.DataContext as RalmeNix.Lesson.ViewModel.LessonViewModel;
                if (lessonvm == null)
                {
                    return;
                }
                lessonvm.InitPrepareLogList(false);
            }
            else if (e.AddedItems[0].Equals(midTask))
            {
                _prepareSearch.Visibility = Visibility.Collapsed;
				_resPanel.Visibility = Visibility.Collapsed;

                var ctrl = midTask.Content as Border;
                if (ctrl == null || ctrl.Child == null)
                    return;

                var taskListView = ctrl.Child as TaskListView;
                if (taskListView == null)
                    return;

                var viewModel = taskListView.DataContext as TaskListViewModel;
                if (viewModel == null)
                    return;
                // The task list reloads from page 1 only when InitGetedData is true; before that,
                // switching to this tab does nothing.
                if (!viewModel.InitGetedData)
                    return;
                viewModel.CurPageIndex = 1;
                viewModel.TotalCount = 0;
                viewModel.GetTaskList(1,true);
            }
                //加载资源
            else if (e.AddedItems.Count > 0)
            {
                // Other added items are checked against myDisk, so selections from nested controls
                // change nothing here.
                var tabItem = e.AddedItems[0] as TabItem;
                if (tabItem != null && tabItem.Equals(myDisk))
                {
                    _resPanel.Visibility = Visibility.Visible;
                    _prepareSearch.Visibility = Visibility.Collapsed;
                    var vm = DataContext as LessoningViewModel;
                    var selectedTabCtrol = tabLessoning.SelectedItem as TabItem;
                    // The resource list reloads from page 1 for the category whose Tag sits on the
                    // item selected in TabOrigin.
                    var selectedItem = TabOrigin.SelectedItem as AiTabItem;
                    if (selectedTabCtrol == null || vm == null || selectedItem == null)
                        return;

                    vm.CurPageIndex = 1;
                    vm.GetResourceList(selectedItem.Tag as string, false);
                }
            }
        }

       
        //资源list tab切换
        private void TabOrigin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the cloud-disk resources from page 1 for the newly selected category Tag;
            // marking the event handled keeps it from bubbling to ancestor SelectionChanged
            // handlers.
            var tabControl = sender as AiTabControl;
            var vm = DataContext as LessoningViewModel;
            if (vm == null || tabControl == null)
                return;

            var selectedItem = tabControl.SelectedItem as AiTabItem;
            if (selectedItem == null)
                return;

            vm.CurPageIndex = 1;
            vm.GetResourceList(selectedItem.Tag as string, false);
            e.Handled = true;
        }

        private void btnAddCatalog_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as LessoningViewModel;
            if (viewModel == null) return;
            // Adding is refused once FolderList holds 21 or more entries, counting the trailing
            // one, and a limit message is shown instead.
            if (viewModel.FolderList != null && viewModel.FolderList.Count >= 21)
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MaxFolderHave"), GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
            }
            else
            {
                Folder folder = new Folder();
                folder.EditModel = true;
                folder.IsSelected = true;
                folder.folderName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DiyFolder;
                // The new folder, selected and in edit mode with the default name, goes before the
                // last entry. With 3 entries it lands at index 2, and the old last entry moves to
                // index 3.
                viewModel.FolderList.Insert(viewModel.FolderList.Count - 1, folder);
            }
        }
	}
}
