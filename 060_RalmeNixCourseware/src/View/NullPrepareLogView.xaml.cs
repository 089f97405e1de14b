/*
 * Code-behind for a prepare-log editing panel with a root resource list and a tree of catalogs,
 * where each catalog has its own resource list. The user can add, move, reorder and open
 * resources. Resources arrive three ways: by WPF drag-and-drop (OnEndDrop), by a messenger-driven
 * reference drag that ends on a global mouse-up (OnGlobalMouseUp), or later, when a cloud disk or
 * web lookup answers on MSG_REFCLOUDDISKFILE (OnCloudDiskResourceRef). Every path ends in view
 * model calls such as ExecuteAddResource or DoMove. The paths share _objRef, dragIndx and three
 * saved pointer positions, and the positions must be captured before an asynchronous request goes
 * out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Win32;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.PrepareLog;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.UIResources.Controls;
using RalmeNix.CustomControls;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using Window = System.Windows.Window;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// NullPrepareLogView.xaml 的交互逻辑
    /// </summary>
    public partial class NullPrepareLogView : UserControl
    {
        /// <summary>
        /// Object broadcast on MSG_RESOURCEREF when a reference drag starts. While it is non-null,
        /// Res_OnMouseMove starts no new drag and hovered rows show their drop marker.
        /// OnGlobalMouseUp takes it and resets it to null, so each pending reference is used at
        /// most once.
        /// </summary>
        private object _objRef;
        /// <summary>
        /// Index of the resource row under the pointer, set by ResourceInfo_OnMouseEnter and reset
        /// to -1 by ResourceInfo_OnMouseLeave. Reference drops and cloud replies that hit a list
        /// use it as the insert index.
        /// </summary>
        private int dragIndx = -1;

        /// <summary>
        /// Null whenever DataContext is not a NullPrepareLogViewModel. Most handlers dereference it
        /// without checking.
        /// </summary>
        private NullPrepareLogViewModel ViewModel
        {
            get { return DataContext as NullPrepareLogViewModel; }
        }

        /// <summary>
        /// Invoked by Button_Click when it is set; the host decides what closing means.
        /// </summary>
        public Action OnCloseClick;

        /// <summary>
        /// Pointer position when a cloud or web item was dropped, relative to this control,
        /// CatalogResourceList and rootResourceList respectively. OnCloudDiskResourceRef reads them
        /// when the asynchronous reply arrives, after the pointer may have moved. They are cleared
        /// after a placement or a miss.
        /// </summary>
        private Point? _ptCloudRefPos = null;
        private Point? _ptCatalogResourceListCloudRefPos = null;
        private Point? _ptRootResourceListCloudRefPos = null;

        /// <summary>
        /// The view model is assigned before Init so that handlers triggered by registered messages
        /// already find a ViewModel.
        /// </summary>
        public NullPrepareLogView(NullPrepareLogViewModel dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;
            Init();
        }

        /// <summary>
        /// The messenger handlers below are keyed by this instance, which lets Dispose and the
        /// cloud handlers unregister them by message id.
        /// </summary>
        private void Init()
        {
            IMessangerService msger = CoreFactory.GetInstance().GetMessangerService();
            msger.GetMessanger().Register<resource>(SystemMsg.MSG_EDITRESOURCE, OnEditResorce, this);
            msger.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,
                obj => { DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, new[] {obj}); }, this);
            msger.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, obj => { _objRef = obj; }, this);
            // On every application mouse-up, a one-shot 10 ms System.Timers.Timer defers
            // OnGlobalMouseUp. Elapsed fires on a pool thread, so the call is marshalled back
            // through the dispatcher.
            msger.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, () =>
            {
                Timer time = new Timer(10);
                time.Elapsed += (sender, args) =>
                {
                    // Ignores an Elapsed raised by any timer other than the one created in this
                    // closure. Stop together with AutoReset = false keeps it to a single call.
                    if (time != sender) return;
                    time.Stop();
                    DispatcherUtils.Invoke(OnGlobalMouseUp);
                };
                time.AutoReset = false;
                time.Enabled = true;
            }, this);
        }

        /// <summary>
        /// Keeps displayed names and ids in step after a resource is edited elsewhere. It runs on
        /// the UI thread because the items are bound to the lists.
        /// </summary>
        private void OnEditResorce(resource editRes)
        {
            DispatcherUtils.Invoke(() =>
            {
                // With no storage list loaded there is nothing to update.
                if (ViewModel.StorageResourcesList == null) return;

                if (ViewModel.StorageResourcesList.rootStorageResourceList != null)
                {
                    foreach (var item in ViewModel.StorageResourcesList.rootStorageResourceList)
                    {
                        var s = BusinessFactory.GetInstance().GetResourceTypeService();
                        HotType type = s.GetHotTypeBySubContentType(item.subContentType);
                        HotType editType = s.GetHotTypeBySubContentType(editRes.subContentType);
                        // An item matches when both sides map to the same HotType and its
                        // resourceCode equals the edited contentNo. The name is assigned only when
                        // it differs; the id is always overwritten.
                        if (type == editType && item.resourceCode == editRes.contentNo)
                        {
                            if (!item.storageResourceName.Equals(editRes.resourcesName))
                                item.storageResourceName = editRes.resourcesName;
                            item.storageResourceId = editRes.resourcesId;
                        }
                    }
                }
                // Catalog lists get the same matching rule as the root list. A catalog with a null
                // storageResourceList is skipped.
                if (ViewModel.StorageResourcesList.storageCatalogList != null)
                {
                    foreach (StorageCatalog storageCatalog in ViewModel.StorageResourcesList.storageCatalogList)
                    {
                        if (storageCatalog.storageResourceList != null)
                            foreach (var item in storageCatalog.storageResourceList)
                            {
                                var s = BusinessFactory.GetInstance().GetResourceTypeService();
                                HotType type = s.GetHotTypeBySubContentType(item.subContentType);
                                HotType editType = s.GetHotTypeBySubContentType(editRes.subContentType);
                                if (type == editType && item.resourceCode == editRes.contentNo)
                                {
                                    if (!item.storageResourceName.Equals(editRes.resourcesName))
                                        item.storageResourceName = editRes.resourcesName;
                                    item.storageResourceId = editRes.resourcesId;
                                }
                            }
                    }
                }
            });
        }

        /// <summary>
        /// The sender is both the element carrying the StorageCatalog as DataContext and the
        /// TextBox holding the new name; the name is copied onto the catalog before any command
        /// runs.
        /// </summary>
        private void OnEditSubmitEvent(AiPlainTextBox sender)
        {
            StorageCatalog catalog = ((FrameworkElement) sender).DataContext as StorageCatalog;

            if (catalog == null) return;
            catalog.catalogName = ((TextBox) sender).Text;
            // An empty catalogId marks a catalog that does not exist yet, so it goes to the add
            // command; otherwise the rename goes to the edit command.
            if (string.IsNullOrEmpty(catalog.catalogId))
                ViewModel.OnAddCataLogSubmitCommand.Execute(catalog);
            else
                ViewModel.OnEditCataLogSubmitCommand.Execute(catalog);
        }

        private void OnEditCancelEvent(AiPlainTextBox sender)
        {
            // Discards the pending catalog edit through the view model; the text box content is
            // not read.
            ViewModel.ExecuteCancelCatalogSubmit();
        }

        //拖拽完成到某个课本
        private void OnEndDrop(object sender, DragEventArgs e)
        {
            // Set by GetDragData when the payload came from the centre side; those drops are
            // ignored here.
            bool bDragFromCenter;

            object eData = ViewModel.GetDragData(e.Data, out bDragFromCenter);
            if (eData == null || bDragFromCenter) return;
            UIElement element = sender as UIElement;
            if (element == null) return;
            Point pt = e.GetPosition(element);

            // Works out the destination list. An AiListBox is used directly. A "catalogInfo"
            // header grid maps to the sibling ResListUi in its parent grid. The "baseUi" border
            // maps to the root list or to the last catalog's list, depending on the cursor.
            AiListBox dstUi = null;
            if (element is AiListBox)
            {
                dstUi = element as AiListBox;
            }
            else if (element is Grid)
            {
                Grid grid = element as Grid;
                if (!grid.Name.Equals("catalogInfo")) return;
                Grid parent = grid.Parent as Grid;
                if (parent == null) return;
                dstUi = parent.FindName("ResListUi") as AiListBox;
            }
            else if (element is Border)
            {
                Border border = element as Border;
                if (!border.Name.Equals("baseUi")) return;
                var pan = ViewModel;
                if (ViewModel == null || ViewModel.StorageResourcesList == null)
                    return;
                // With no catalogs, every drop on the background border goes to the root list.
                if (ViewModel.StorageResourcesList.storageCatalogList == null ||
                    ViewModel.StorageResourcesList.storageCatalogList.Count <= 0)
                {
                    dstUi = rootResourceList;
                }
                else
                {
                    User32ImportUtils.Win32Point newPoint = new User32ImportUtils.Win32Point();
                    User32ImportUtils.GetCursorPos(ref newPoint);
                    // Compares screen Y values. If the root list's bottom plus 5 px is at screen Y
                    // 405 and the cursor is at 380, then 405 > 380 and the drop goes to the root
                    // list; anything lower goes to the last catalog.
                    if (rootResourceList.PointToScreen(new Point(0, rootResourceList.ActualHeight + 5.0)).Y
                        > newPoint.Y)
                    {
                        dstUi = rootResourceList;
                    }
                    else
                    {
                        // Only realized "CatalogUi" grids are searched. The last catalog's list is
                        // found by DataContext identity; if it is not realized, dstUi stays null
                        // and the drop is ignored.
                        var gridList = CatalogResourceList.GetChildObjects<Grid>("CatalogUi");
                        int cataIndex = pan.StorageResourcesList.storageCatalogList.Count;
                        StorageCatalog cata = pan.StorageResourcesList.storageCatalogList[cataIndex - 1];
                        foreach (var grid in gridList)
                        {
                            AiListBox list = grid.FindName("ResListUi") as AiListBox;
                            if (list != null && list.DataContext == cata)
                            {
                                dstUi = list;
                                break;
                            }
                        }
                    }
                }
            }

            if (dstUi == null)
                return;

            // Marked handled once a target list is known, even when a later check rejects the
            // payload.
            e.Handled = true;
            // A resource-center resource is checked for a known type and appended at the end of
            // the target list, so its position inside the list is not used.
            if (eData is resource)
            {
                var res = eData as resource;
                //检测资源类型是否合法
                if (!CheckResType(res)) return;

                if (dstUi.Equals(rootResourceList))
                {
                    //添加资源
                    int indx = ViewModel.StorageResourcesList.rootStorageResourceList.Count;
                    ViewModel.ExecuteAddResource(indx, res, null);
                }
                else
                {
                    var dstCatalog = (dstUi as FrameworkElement).DataContext as StorageCatalog;
                    if (dstCatalog == null)
                        return;

                    int indx = dstCatalog.storageResourceList.Count;
                    //添加资源
                    ViewModel.ExecuteAddResource(indx, res, (dstUi as FrameworkElement).DataContext);
                }
            }
            else if (eData is StorageResource)
            {
                // Existing StorageResource rows move or transfer at the row under the drop point,
                // computed by DragResource.
                DragResource(eData, dstUi, pt);
            }
            else if (eData is BookHot)
            {
                AddBookHotRes(dstUi, eData as BookHot);
            }
            else if (eData is CloudFileInfo)
            {
                // Cloud files need an asynchronous lookup. The reply handler is removed and
                // registered again so exactly one registration exists. The three pointer positions
                // are saved before MSG_CLOUDDISKFILEDOREF is sent, because OnCloudDiskResourceRef
                // reads them when the reply comes.
                IMessangerService msger = CoreFactory.GetInstance().GetMessangerService();
                msger.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
                msger.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,
                    obj => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, new[] {obj}), this);
                _ptCloudRefPos = Mouse.GetPosition(this);
                _ptCatalogResourceListCloudRefPos = Mouse.GetPosition(CatalogResourceList);
                _ptRootResourceListCloudRefPos = Mouse.GetPosition(rootResourceList);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, eData);
            }

            // Web search results follow the same pattern. Positions are saved first, then
            // OperateWebSource reports back through OperateCompletedCallBack, which also ends in
            // OnCloudDiskResourceRef.
            if (eData is SearchApiResp)
            {
                _ptCloudRefPos = Mouse.GetPosition(this);
                _ptCatalogResourceListCloudRefPos = Mouse.GetPosition(CatalogResourceList);
                _ptRootResourceListCloudRefPos = Mouse.GetPosition(rootResourceList);
                IWebResourceService webService = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
                webService.OperateWebSource(eData as SearchApiResp, -1, OperateCompletedCallBack, null, null);
            }
        }

        /// <summary>
        /// Converts a hot-list book entry into a resource-center object and appends it at the end
        /// of the root list or of the dropped-on catalog's list. An unknown type shows a popup and
        /// adds nothing.
        /// </summary>
        private void AddBookHotRes(AiListBox dstUi, BookHot hot)
        {
            var srcRes = ViewModel.ConvertBookHotToResCenterObj(hot);
            //检测资源类型是否合法
            if (!CheckResType(srcRes)) return;
            //添加资源
            if (dstUi.Equals(rootResourceList))
            {
                int indx = ViewModel.StorageResourcesList.rootStorageResourceList.Count;
                ViewModel.ExecuteAddResource(indx, srcRes, null);
            }
            else
            {
                // A target list whose DataContext is not a StorageCatalog is ignored.
                var dstCatalog = (dstUi as FrameworkElement).DataContext as StorageCatalog;
                if (dstCatalog == null)
                    return;
                int indx = dstCatalog.storageResourceList.Count;
                ViewModel.ExecuteAddResource(indx, srcRes, (dstUi as FrameworkElement).DataContext);
            }
        }

        /// <summary>
        /// True only when the resource center allows dragging into this window's owner and the
        /// cursor lies inside a rectangle. That rectangle starts at this control's top-left screen
        /// point and has the size of the whole host window.
        /// </summary>
        private bool MouseInArea()
        {
            AddinService.Interface.ResourceCenter.IResourceCenterService service =
                AddinService.Interface.CoreService.
                    ResourceCenterFactory.ResourceCenterService;
            // The owner window, not this control's window, is what the resource center checks.
            Window window = Window.GetWindow(this).Owner;
            if (!service.CanDragResource(window)) return false;

            User32ImportUtils.Win32Point pt = new User32ImportUtils.Win32Point();
            User32ImportUtils.GetCursorPos(ref pt);
            var mouse_point = new Point(pt.X, pt.Y);

            //判断当前的位置是不是在window之内
            try
            {
                // PointToScreen throws when the control is not connected to a presentation source;
                // the catch turns that, and any other failure here, into false.
                var p = this.PointToScreen(new Point(0, 0));
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                User32ImportUtils.RECT rc = new User32ImportUtils.RECT();
                User32ImportUtils.GetWindowRect(hwnd, ref rc);
                var size = new Size(rc.right - rc.left, rc.bottom - rc.top);

                var rect = new Rect(p, size);
                if (!rect.Contains(mouse_point)) return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places a resource that arrived asynchronously, using the positions saved at drop time.
        /// It tries them in order: catalog list hit at dragIndx, then root list hit at dragIndx,
        /// then anywhere on the view, which appends to the root list when there are no catalogs and
        /// otherwise to the last catalog.
        /// </summary>
        private void OnCloudDiskResourceRef(object obj)
        {
            // Anything that is not a resource is ignored, and the saved positions are kept.
            if (!(obj is resource)) return;

            resource img = obj as resource;
            //检测资源类型是否合法
            if (!CheckResType(img)) return;

            if (_ptCatalogResourceListCloudRefPos.HasValue)
            {
                var pt = _ptCatalogResourceListCloudRefPos.Value;
                var r = VisualTreeHelper.HitTest(CatalogResourceList, pt);
                if (r != null)
                {
                    // The hit must sit inside a "CatalogUi" grid; its DataContext is the catalog
                    // passed to ExecuteAddResource. A hit outside such a grid returns and keeps
                    // the positions.
                    Grid grid = VisualTreeUtils.GetParentObject<Grid>(r.VisualHit, "CatalogUi");
                    if (grid == null) return;
                    int indx = dragIndx;
                    ViewModel.ExecuteAddResource(indx, img, grid.DataContext);
                    // A successful placement clears all three positions and returns before the
                    // unregister at the end, so the reply handler stays registered.
                    _ptCloudRefPos = null;
                    _ptCatalogResourceListCloudRefPos = null;
                    _ptRootResourceListCloudRefPos = null;
                    return;
                }
            }

            if (_ptRootResourceListCloudRefPos.HasValue)
            {
                var pt = _ptRootResourceListCloudRefPos.Value;
                var r = VisualTreeHelper.HitTest(rootResourceList, pt);
                if (r != null)
                {
                    int indx = dragIndx;
                    ViewModel.ExecuteAddResource(indx, img, null);
                    _ptCloudRefPos = null;
                    _ptCatalogResourceListCloudRefPos = null;
                    _ptRootResourceListCloudRefPos = null;
                    return;
                }
            }

            if (_ptCloudRefPos.HasValue)
            {
                var pt = _ptCloudRefPos.Value;
                var list = ViewModel.StorageResourcesList.storageCatalogList;
                var r = VisualTreeHelper.HitTest(this, pt);
                // The catalog list must be read before the hit result is used. A null or empty
                // list sends the resource to the end of the root list.
                if (r != null && (list == null || list.Count == 0))
                {
                    int indx = ViewModel.StorageResourcesList.rootStorageResourceList.Count;
                    ViewModel.ExecuteAddResource(indx, img, null);

                    _ptCloudRefPos = null;
                    _ptCatalogResourceListCloudRefPos = null;
                    _ptRootResourceListCloudRefPos = null;
                    return;
                }

                if (r != null && list.Count > 0)
                {
                    // With catalogs present, a drop on free space appends to the last catalog.
                    // Example: with three catalogs and the last holding four resources, the insert
                    // index is 4 in catalog 3.
                    StorageCatalog curCatalog = list[list.Count - 1];
                    int indx = curCatalog.storageResourceList.Count;
                    ViewModel.ExecuteAddResource(indx, img, curCatalog);
                    _ptCloudRefPos = null;
                    _ptCatalogResourceListCloudRefPos = null;
                    _ptRootResourceListCloudRefPos = null;
                    return;
                }
            }

            // No saved position produced a hit: the positions are cleared and the cloud reply
            // handler is removed.
            _ptCloudRefPos = null;
            _ptCatalogResourceListCloudRefPos = null;
            _ptRootResourceListCloudRefPos = null;
            IMessangerService msger = CoreFactory.GetInstance().GetMessangerService();
            msger.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        /// <summary>
        /// Returns the index of the list item under a point relative to itemsControl, or -1 when
        /// nothing is hit or only the list's own chrome is hit. It walks up the visual tree from
        /// the hit element until it reaches an item container or the list.
        /// </summary>
        private int GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            IInputElement element = itemsControl.InputHitTest(point);

            for (UIElement reachedElement = element as UIElement;
                 reachedElement != null;
                 reachedElement = (UIElement) VisualTreeHelper.GetParent(reachedElement))
            {
                if (reachedElement.Equals(itemsControl))
                    return -1;

                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers, which is how the loop tells a row container from its inner
                // content.
                object obj = itemsControl.ItemContainerGenerator.ItemFromContainer(reachedElement);
                if (!obj.Equals(DependencyProperty.UnsetValue))
                {
                    return itemsControl.ItemContainerGenerator.IndexFromContainer(reachedElement);
                }
            }

            return -1;
        }

        /// <summary>
        /// Ends a messenger-based reference drag when the application reports a mouse-up. It runs
        /// about 10 ms after that mouse-up, via the timer set in Init.
        /// </summary>
        private void OnGlobalMouseUp()
        {
            if (_objRef == null) return;
            var obj = _objRef;
            // Clearing before MouseInArea means a reference released outside the window is
            // dropped, not kept for the next mouse-up.
            _objRef = null;
            //被抓取的不是资源中心的资源，那么鼠标放开如果不在本窗口中就无效
            if (!MouseInArea()) return;

            // Cloud files and web results use the same asynchronous route as in OnEndDrop: save
            // positions, then wait for the reply in OnCloudDiskResourceRef.
            if (obj is CloudFileInfo)
            {
                IMessangerService msger = CoreFactory.GetInstance().GetMessangerService();
                msger.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
                msger.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,
                    obj1 => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, new[] {obj1}), this);
                _ptCloudRefPos = Mouse.GetPosition(this);
                _ptCatalogResourceListCloudRefPos = Mouse.GetPosition(CatalogResourceList);
                _ptRootResourceListCloudRefPos = Mouse.GetPosition(rootResourceList);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, obj);
            }
            else if (obj is SearchApiResp)
            {
                //被抓取的不是资源中心的资源，那么鼠标放开如果不在本窗口中就无效果
                if (!MouseInArea()) return;
                _ptCloudRefPos = Mouse.GetPosition(this);
                _ptCatalogResourceListCloudRefPos = Mouse.GetPosition(CatalogResourceList);
                _ptRootResourceListCloudRefPos = Mouse.GetPosition(rootResourceList);
                IWebResourceService webService = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
                webService.OperateWebSource(obj as SearchApiResp, -1, OperateCompletedCallBack, null, null);
            }
            else
            {
                resource img = obj as resource;
                if (img == null) return;
                //检测资源类型是否合法
                if (!CheckResType(img)) return;
                // For resource-center resources the live pointer position is hit-tested at once.
                // The priority order matches OnCloudDiskResourceRef: catalog list at dragIndx,
                // root list at dragIndx, then root end or last catalog end.
                var pt = Mouse.GetPosition(CatalogResourceList);
                var r = VisualTreeHelper.HitTest(CatalogResourceList, pt);
                if (r != null)
                {
                    Grid grid = VisualTreeUtils.GetParentObject<Grid>(r.VisualHit, "CatalogUi");
                    if (grid == null) return;
                    int indx = dragIndx;
                    ViewModel.ExecuteAddResource(indx, img, grid.DataContext);
                }
                else
                {
                    pt = Mouse.GetPosition(rootResourceList);
                    r = VisualTreeHelper.HitTest(rootResourceList, pt);
                    if (r != null)
                    {
                        int indx = dragIndx;
                        ViewModel.ExecuteAddResource(indx, img, null);
                    }
                    else
                    {
                        // Neither list was hit, but MouseInArea passed, so the pointer is
                        // elsewhere on the panel.
                        var list = ViewModel.StorageResourcesList.storageCatalogList;
                        if (list == null || list.Count == 0) //拖向根节点
                        {
                            int indx = ViewModel.StorageResourcesList.rootStorageResourceList.Count;
                            ViewModel.ExecuteAddResource(indx, img, null);
                        }
                        else if (list.Count > 0) //拖向最后一个课堂活动
                        {
                            StorageCatalog curCatalog = list[list.Count - 1];
                            int indx = curCatalog.storageResourceList.Count;
                            ViewModel.ExecuteAddResource(indx, img, curCatalog);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback from OperateWebSource. On success it fetches the full content record for the
        /// web item, builds a resource from it and places it through OnCloudDiskResourceRef on the
        /// UI thread.
        /// </summary>
        private void OperateCompletedCallBack(bool isSuccess, string s, int arg3, object arg4)
        {
            if (!isSuccess) return;
            SearchApiResp webRes = arg4 as SearchApiResp;
            //加载真正的资源ID
            GetContentInfoReq req = new GetContentInfoReq();
            // The web item's twId becomes the content id, and the subContentType value is fixed
            // for this request.
            req.contentId = webRes.twId;
            req.subContentType = "20001";
            BusinessLaunchCommonFactory businessFactory = BusinessLaunchCommonFactory.GetInstance();
            AddinService.Interface.BusinessFramework.IService<GetContentInfoReq, GetContentInfoResp> getJsonDataService = businessFactory.GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();

            getJsonDataService.GetJsonData(req,
                (b1, resp, exception) =>

                {
                    // A failed lookup returns silently, so the saved positions remain until the
                    // next reply.
                    if (!b1) return;
                    Content data = resp.content;
                    // Copies the content fields one to one, except resourcesType, which the
                    // resource type service derives from subContentType.
                    var res = new resource
                    {
                        resourcesId = data.resourcesId,
                        contentNo = data.contentNo,
                        resourcesName = data.resourcesName,
                        contentType = data.contentType,
                        resourcesType =
                            BusinessFactory.GetInstance().GetResourceTypeService()
                                .SubContentTypeToResourceType(data.subContentType),
                        subContentType = data.subContentType,
                        mediaformat = data.mediaformat,
                        subMediaFormat = data.subMediaFormat,
                        format = data.format,
                        contentKey = data.contentKey,
                        grade = data.grade,
                        subjectId = data.subjectId,
                        clientCode = data.clientCode,
                        lastUpdateTime = data.lastUpdateTime
                    };
                    DispatcherUtils.Invoke(() => OnCloudDiskResourceRef(res));
                });
        }

        /// <summary>
        /// Rejects any resource whose subContentType maps to HotType.Other, showing the
        /// unknown-resource popup; every add path calls it first.
        /// </summary>
        private bool CheckResType(resource srcRes)
        {
            HotType curType =
                BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(
                    srcRes.subContentType);
            if (curType == HotType.Other)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_UnknowResource);
                return false;
            }

            return true;
        }

        //拖拽资源
        private void DragResource(object eData, AiListBox dstUi, Point pt)
        {
            // A payload without a catalogId is not a row from this panel and is ignored.
            StorageResource data = eData as StorageResource;
            if (data == null || string.IsNullOrEmpty(data.catalogId)) return;
            if (dstUi.Equals(rootResourceList))
            {
                // The insert position is the row under the drop point, or -1 when the drop lands
                // outside any row.
                int index = GetElementFromPoint(dstUi, pt);
                // Same source and target list: the row is reordered in place with DoMove, so no
                // duplicate check is needed.
                if (data.catalogId.Equals(ViewModel.StorageResourcesList.rootCatalogId))
                {
                    ViewModel.DoMove(data, ViewModel.StorageResourcesList.rootStorageResourceList, index);
                }
                else
                {
                    resource srcRes = NullPrepareLogViewModel.ConvertStrongResourceToResCenterObj(data);
                    // Transfer into the root list: duplicates are checked against a StorageCatalog
                    // carrying only the root catalog id, with the root flag set to true. A
                    // duplicate shows a popup and nothing moves.
                    if (ViewModel.HasRes(srcRes,
                        new StorageCatalog() {catalogId = ViewModel.StorageResourcesList.rootCatalogId}, true))
                    {
                        //资源重复
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_ResourceCantRepeat);
                    }
                    else
                    {
                        // The transfer is a delete from the source list followed by an add at the
                        // computed index.
                        ViewModel.OnDeleteResourceCommand.Execute(data);
                        ViewModel.ExecuteAddResource(index, srcRes, null);
                    }
                }
            }
            else
            {
                var dstCatalog = (dstUi as FrameworkElement).DataContext as StorageCatalog;
                if (dstCatalog == null)
                    return;
                int index = GetElementFromPoint(dstUi, pt);
                // The same rules apply for catalog targets: same catalog means a reorder, another
                // catalog means a duplicate check and then delete plus add.
                if (data.catalogId.Equals(dstCatalog.catalogId))
                {
                    ViewModel.DoMove(data, dstCatalog.storageResourceList, index);
                }
                else
                {
                    resource srcRes = NullPrepareLogViewModel.ConvertStrongResourceToResCenterObj(data);
                    if (ViewModel.HasRes(srcRes, dstCatalog, false))
                    {
                        //资源重复
                        MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_ResourceCantRepeat);
                    }
                    else
                    {
                        ViewModel.OnDeleteResourceCommand.Execute(data);
                        ViewModel.ExecuteAddResource(index, srcRes, (dstUi as FrameworkElement).DataContext);
                    }
                }
            }
        }

        //关闭窗体
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closing is left entirely to whoever set OnCloseClick.
            if (OnCloseClick != null)
                OnCloseClick();
        }

        /// <summary>
        /// Click counter shared by the catalog header and resource list handlers. The first click
        /// sets it to 1 and a one-shot 1000 ms timer resets it to 0, so a second click inside that
        /// second counts as a double-click.
        /// </summary>
        private int _dbClickSet;

        private void OnMouseLeftButtonUpCatalog(object sender, MouseButtonEventArgs e)
        {
            // The reset runs on a timer thread. It only writes a plain int that the click handlers
            // read on the UI thread.
            if (_dbClickSet == 0)
            {
                _dbClickSet += 1;
                Timer time = new Timer(1000);
                time.Elapsed += (s, a) => { _dbClickSet = 0; };
                time.AutoReset = false;
                time.Enabled = true;
            }
            else
            {
                // On a double-click the sender's parent grid is passed to SetBtnState, which looks
                // up the open and close buttons and the list by name from there.
                Grid grid = sender as Grid;
                if (grid == null) return;
                Grid parent = grid.Parent as Grid;
                if (parent == null) return;
                SetBtnState(parent);
            }
        }

        //展开目录
        private void Open_OnClick(object sender, RoutedEventArgs e)
        {
            // The enclosing "catalogInfo" grid carries the catalog in its Tag, which SetBtnState
            // reads.
            var obj = sender as AiButton;
            if (obj == null) return;
            Grid g = VisualTreeUtils.GetParentObject<Grid>(obj, "catalogInfo");
            if (g == null) return;
            SetBtnState(g);
        }

        //折叠目录
        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            // Same lookup as Open_OnClick; the resulting visibility depends only on the list's
            // current state.
            var obj = sender as AiButton;
            if (obj == null) return;
            Grid g = VisualTreeUtils.GetParentObject<Grid>(obj, "catalogInfo");
            if (g == null) return;
            SetBtnState(g);
        }

        //双击编辑目录
        private void Edit_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same lookup as the open and close buttons, triggered by a mouse-up on the catalog
            // name box.
            var obj = sender as AiPlainTextBox;
            if (obj == null) return;
            Grid g = VisualTreeUtils.GetParentObject<Grid>(obj, "catalogInfo");
            if (g == null) return;
            SetBtnState(g);
        }

        /// <summary>
        /// Sets the catalog's OpenVisible and CloseVisible flags from the resource list's current
        /// Visibility. A visible list gives Open visible and Close collapsed; a hidden or collapsed
        /// list gives the reverse. Nothing changes if a named part or the Tag catalog is missing.
        /// </summary>
        private void SetBtnState(Grid pGrid)
        {
            object list = pGrid.FindName("ResListUi");
            object open = pGrid.FindName("open");
            object close = pGrid.FindName("close");
            if (list == null || open == null || close == null) return;

            var resList = list as AiListBox;
            var openBtn = open as AiButton;
            var closeBtn = close as AiButton;
            if (resList == null || openBtn == null || closeBtn == null)
                return;

            if (resList.Visibility == Visibility.Visible)
            {
                var catalog = pGrid.Tag as StorageCatalog;
                if (catalog == null) return;
                catalog.OpenVisible = Visibility.Visible;
                catalog.CloseVisible = Visibility.Collapsed;
            }
            else
            {
                var catalog = pGrid.Tag as StorageCatalog;
                if (catalog == null) return;
                catalog.OpenVisible = Visibility.Collapsed;
                catalog.CloseVisible = Visibility.Visible;
            }
        }

        //资源鼠标拖拽拖拽
        private void Res_OnMouseMove(object sender, MouseEventArgs e)
        {
            //如果资源在抓取状态那么就return
            if (_objRef != null) return;
            // The row grid's Tag is the StorageResource that becomes the drag payload.
            Grid grid = sender as Grid;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // In combo-type prepare logs the row is also announced on MSG_RESOURCEREF, which
                // this view's own handler stores in _objRef, and the resource center hook is set
                // for the drag's duration.
                string type = ContextService.AddInDataCtx.CurrentCourseware.preparelogType;
                if (type == EnumUtils.EnumToString(PreparelogTypeEnum.PREPARELOG_TYPE_COMBO))
                {
                    ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
                    IMessangerService msg = CoreFactory.GetInstance().GetMessangerService();
                    msg.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, grid.Tag);
                    ResourceCenterFactory.ResourceCenterService.SetHook();
                }

                //预先保存状态，有windows消息后才开始拖拽
                DragDrop.DoDragDrop(grid, grid.Tag, DragDropEffects.Copy | DragDropEffects.Move);
                // DragDrop.DoDragDrop returns only after the drag ends, so the hook is freed after
                // the drop or cancel. The type string is read before the drag and compared again
                // here.
                if (type == EnumUtils.EnumToString(PreparelogTypeEnum.PREPARELOG_TYPE_COMBO))
                    ResourceCenterFactory.ResourceCenterService.FreeHook();
            }
        }

        /// <summary>
        /// During a drag from a resource row, the cursor becomes the icon for the row's
        /// subContentType and format, loaded as a relative application resource.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);
            Grid grid = e.OriginalSource as Grid;
            if (grid != null)
            {
                StorageResource srcRes = grid.Tag as StorageResource;
                if (srcRes != null)
                {
                    //通过srcRes的resourceType获取资源icon图片的路径，通过srcRes的format获取文件之前的类型
                    string path = BusinessFactory.GetInstance().GetResourceIconService().GetCurPathFromType(srcRes.subContentType, srcRes.format);
                    StreamResourceInfo info = Application.GetResourceStream(new Uri(path, UriKind.Relative));
                    if (info != null)
                    {
                        var cursor = new Cursor(info.Stream);
                        Mouse.SetCursor(cursor);
                    }
                }
            }

            // The event is marked handled on every call, including when no custom cursor was
            // found.
            e.Handled = true;
        }

        private void AddCatalog_OnClick(object sender, RoutedEventArgs e)
        {
            // Scrolls the panel's ScrollViewer to its end on each add-catalog click.
            ScrollViewer.ScrollToEnd();
        }

        //单击资源
        private void ResourceList_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Handles selection and double-click opening for both the root list and every catalog
            // list.
            AiListBox lisView = sender as AiListBox;
            if (lisView == null) return;

            StorageResource data = lisView.SelectedItem as StorageResource;
            if (data == null) return;

            // Image resources are flagged with isStreamFile "0" before anything opens them.
            if (FileUtils.IsImage(data.format))
            {
                data.isStreamFile = "0";
            }
            // Only one row stays selected across all lists. Clicking a catalog list clears the
            // root selection, and clicking the root list clears every realized catalog list.
            if (lisView.Name == "ResListUi" && rootResourceList.Items.Count > 0)
                rootResourceList.SelectedIndex = -1;
            else if (lisView.Name == "rootResourceList" && CatalogResourceList.Items.Count > 0)
            {
                for (int i = 0; i < CatalogResourceList.Items.Count; i++)
                {
                    var container = CatalogResourceList.ItemContainerGenerator.ContainerFromIndex(i) as DependencyObject;
                    if (container == null) continue;
                    AiListBox lst = container.GetChildObject<AiListBox>("ResListUi");
                    if (lst == null) continue;
                    lst.SelectedIndex = -1;
                }
            }

            // Uses the shared _dbClickSet counter, so a click on a catalog header followed by a
            // click on a resource within one second also counts as a double-click.
            if (_dbClickSet == 0)
            {
                _dbClickSet += 1;
                Timer time = new Timer(1000);
                time.Elapsed += (s, a) => { _dbClickSet = 0; };
                time.AutoReset = false;
                time.Enabled = true;
            }
            else
            {
                var wind = this.GetAncestor<Window>();
                // 资源环境（播放和编辑的不同资源操作）
                string dlgType = ContextService.AddInDataCtx.CurrentCourseware.preparelogType;
                // DOC-type logs open the player with this view's window as owner; other types use
                // that window's Owner, or the application main window when it has none.
                if (dlgType == EnumUtils.EnumToString(PreparelogTypeEnum.PREPARELOG_TYPE_DOC))
                    PlayerFactory.GetResourceLoader(data, ResourceEnvironment.RESOURCE_PLAY,
                        ResourceShowType.DOC, null,
                        ResourceFlowEnum.MyPrepareEdit).ShowAsDialog(wind, joint: ResourceJoint.PLAY_USE);
                else
                {
                    Window owner = wind.Owner;
                    if (owner == null)
                        owner = Application.Current.MainWindow;
                    PlayerFactory.GetResourceLoader(data, ResourceEnvironment.RESOURCE_PLAY,
                        ResourceShowType.DOC, null,
                        ResourceFlowEnum.MyPrepareEdit).ShowAsDialog(owner, joint: ResourceJoint.PLAY_USE);
                }
            }
        }

        //鼠标放到资源上显示设置
        private void ResourceInfo_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the hovered row's controls and records its index in dragIndx for later
            // reference drops.
            Grid grid = sender as Grid;
            if (grid == null) return;

            Border dragUi = grid.FindName("dragUi") as Border;
            if (dragUi == null) return;

            // The drop marker appears on hover only while a reference drag is pending.
            dragUi.Visibility = _objRef == null ? Visibility.Collapsed : Visibility.Visible;

            StackPanel operateP = grid.FindName("operateArea") as StackPanel;
            if (operateP == null) return;

            operateP.Visibility = Visibility.Visible;
            AiListBox list = VisualTreeUtils.GetParentObject<AiListBox>(grid, "rootResourceList");
            if (list == null)
            {
                list = VisualTreeUtils.GetParentObject<AiListBox>(grid, "ResListUi");
                if (list == null) return;
            }

            // operateArea children by position: 0 is shown only when ShowTeachSet is true, 1 is
            // hidden on the first row, 2 is hidden on the last row. In a three-row list, row 0
            // hides child 1 and row 2 hides child 2; a single row hides both.
            operateP.Children[0].Visibility = Visibility.Collapsed;
            operateP.Children[1].Visibility = Visibility.Visible;
            operateP.Children[2].Visibility = Visibility.Visible;

            ObservableCollection<StorageResource> itemsSource = list.ItemsSource as ObservableCollection<StorageResource>;
            StorageResource curData = grid.Tag as StorageResource;

            if (ShowTeachSet(curData)) operateP.Children[0].Visibility = Visibility.Visible;

            // Without an ObservableCollection source or a StorageResource Tag, dragIndx keeps its
            // previous value.
            if (itemsSource == null || curData == null) return;
            dragIndx = itemsSource.IndexOf(curData);

            if (itemsSource.IndexOf(curData) == 0)
                operateP.Children[1].Visibility = Visibility.Collapsed;

            if (itemsSource.IndexOf(curData) == itemsSource.Count - 1)
                operateP.Children[2].Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// True only when the level-teaching function is loaded and the resource's type is Book. A
        /// null resource gives false.
        /// </summary>
        private bool ShowTeachSet(StorageResource data)
        {
            if (data != null)
            {
                // The configuration is read on every call, so a change to the LevelTeachSet
                // setting applies from the next hover.
                var showBtn = false;
                IContextManager contextManger = BusinessLaunchCommonFactory.GetInstance().GetContextManager();
                //获取当前环境的配置
                ModuleConfigModel useConfig =
                    contextManger.GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[
                        ModuleKey.BookCatalog];

                if (useConfig != null && useConfig.FunctionSettings != null)
                {
                    if (useConfig.FunctionSettings.ContainsKey(FunctionKey.LevelTeachSet))
                    {
                        var model = useConfig.FunctionSettings[FunctionKey.LevelTeachSet];
                        showBtn = model != null && model.IsLoad;
                    }
                }

                if (showBtn)
                {
                    IResourceTypeService typeService = BusinessFactory.GetInstance().GetResourceTypeService();
                    HotType type = typeService.GetHotTypeBySubContentType(data.subContentType);
                    if (type == HotType.Book)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //鼠标离开资源区域消失
        private void ResourceInfo_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // dragIndx is reset before any early return, so a drop after leaving a row inserts
            // with index -1.
            dragIndx = -1;
            Grid grid = sender as Grid;
            if (grid == null) return;

            Border dragUi = grid.FindName("dragUi") as Border;
            if (dragUi == null) return;

            dragUi.Visibility = Visibility.Collapsed;

            StackPanel operateP = grid.FindName("operateArea") as StackPanel;
            if (operateP == null) return;

            // The whole area is hidden and each button collapsed, leaving the next hover to decide
            // their visibility again.
            operateP.Visibility = Visibility.Hidden;
            operateP.Children[0].Visibility = Visibility.Collapsed;
            operateP.Children[1].Visibility = Visibility.Collapsed;
            operateP.Children[2].Visibility = Visibility.Collapsed;
        }

        private void Res_OnClickDn(object sender, RoutedEventArgs e)
        {
            // This handler passes bDnClick false, which makes ChangeState look at the next row
            // (index + 1).
            Res_clickChange(sender);
        }

        private void Res_clickChange(object sender, bool bDnClick = false)
        {
            // Acts on the clicked row's operateArea. If child 0 is visible it is only collapsed.
            // Otherwise the list holding the row is found and ChangeState decides whether child 0
            // becomes visible again.
            var obj = sender as AiButton;
            if (obj == null) return;

            StackPanel operateP = VisualTreeUtils.GetParentObject<StackPanel>(obj, "operateArea");
            if (operateP == null) return;
            if (operateP.Children[0].Visibility == Visibility.Visible)
                operateP.Children[0].Visibility = Visibility.Collapsed;
            else
            {
                Grid item = VisualTreeUtils.GetParentObject<Grid>(obj, "GdContent");
                Grid agrid = VisualTreeUtils.GetParentObject<Grid>(obj, "agrid");
                AiListBox rootList = agrid.GetChildObject<AiListBox>("rootResourceList");
                // The root list is checked first. Otherwise each realized catalog list is
                // searched, stopping at the first one whose ChangeState finds the neighbouring
                // row.
                if (rootList.Items.Contains(item.DataContext))
                {
                    ChangeState(rootList, bDnClick, item, operateP);
                }
                else
                {
                    var scrollViewer = agrid.GetChildObject<AiTreeView>("CatalogResourceList");
                    var lists = scrollViewer.GetChildObjects<AiListBox>("ResListUi");
                    foreach (var list in lists)
                    {
                        if (!list.Items.Contains(item.DataContext))
                            continue;
                        if (ChangeState(list, bDnClick, item, operateP))
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the neighbour of pItem's item: index - 1 when bDnClick is true, index + 1
        /// otherwise. Example: the item at 2 with bDnClick false gives 3. If the neighbour's
        /// realized row passes ShowTeachSet, child 0 of the clicked row's panel is shown. It
        /// returns true only when the neighbour's row container was found.
        /// </summary>
        private bool ChangeState(AiListBox list, bool bDnClick, Grid pItem, StackPanel pStackPanel)
        {
            int index = list.Items.IndexOf(pItem.DataContext);
            index = bDnClick ? index - 1 : index + 1;
            object newItem = list.Items[index];
            var ggds = list.GetChildObjects<Grid>("GdContent");
            foreach (var ggd in ggds)
            {
                if (ggd.DataContext != newItem)
                    continue;
                StorageResource data = ggd.DataContext as StorageResource;
                if (ShowTeachSet(data))
                    pStackPanel.Children[0].Visibility = Visibility.Visible;
                return true;
            }

            return false;
        }

        private void Res_OnClickUp(object sender, RoutedEventArgs e)
        {
            // Passes bDnClick true, so ChangeState looks at the previous row (index - 1).
            Res_clickChange(sender, true);
        }

        private void Resource_OnDragEnter(object sender, DragEventArgs e)
        {
            // Shows the row's drop marker while a WPF drag is over it; Resource_OnDragLeave hides
            // it again.
            Grid grid = sender as Grid;
            if (grid == null) return;

            Border dragUi = grid.FindName("dragUi") as Border;
            if (dragUi == null) return;
            dragUi.Visibility = Visibility.Visible;
        }

        private void Resource_OnDragLeave(object sender, DragEventArgs e)
        {
            // Hides the marker shown by Resource_OnDragEnter.
            Grid grid = sender as Grid;
            if (grid == null) return;

            Border dragUi = grid.FindName("dragUi") as Border;
            if (dragUi == null) return;
            dragUi.Visibility = Visibility.Collapsed;
        }

        //课本目录鼠标进入
        private void CatalogInfo_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the catalog header's edit affordance and ordering buttons. Child 0 is hidden
            // for the first catalog and child 1 for the last, so a single catalog shows neither.
            Grid grid = sender as Grid;
            if (grid == null) return;

            StackPanel operateP = grid.FindName("operateArea") as StackPanel;
            AiPlainTextBox editBox = grid.FindName("edit") as AiPlainTextBox;
            if (operateP == null || editBox == null) return;

            operateP.Visibility = Visibility.Visible;
            editBox.EditVisible = Visibility.Visible;
            // TryFindResource returns null when the brush key is missing, which leaves ButtonColor
            // null.
            editBox.ButtonColor = TryFindResource("MainClickBlueBrush") as Brush;
            ObservableCollection<StorageCatalog> itemsSource =
                CatalogResourceList.ItemsSource as ObservableCollection<StorageCatalog>;
            StorageCatalog curData = grid.Tag as StorageCatalog;
            operateP.Children[0].Visibility = Visibility.Visible;
            operateP.Children[1].Visibility = Visibility.Visible;
            if (itemsSource == null || curData == null) return;

            if (itemsSource.IndexOf(curData) == 0)
                operateP.Children[0].Visibility = Visibility.Collapsed;

            if (itemsSource.IndexOf(curData) == itemsSource.Count - 1)
                operateP.Children[1].Visibility = Visibility.Collapsed;
        }

        //课本目录鼠标离开
        private void CatalogInfo_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Reverses CatalogInfo_OnMouseEnter, clearing the button color and collapsing the
            // area, the edit affordance and both children.
            Grid grid = sender as Grid;
            if (grid == null) return;

            StackPanel operateP = grid.FindName("operateArea") as StackPanel;
            AiPlainTextBox editBox = grid.FindName("edit") as AiPlainTextBox;
            if (operateP == null || editBox == null) return;
            editBox.ButtonColor = null;
            operateP.Visibility = Visibility.Collapsed;
            editBox.EditVisible = Visibility.Collapsed;
            operateP.Children[0].Visibility = Visibility.Collapsed;
            operateP.Children[1].Visibility = Visibility.Collapsed;
        }

        //设置
        private void Setting_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the teaching-setting player for a resource row. The StorageResource travels in
            // AddInfo.Reserve and the type is forced to HotType.BookTeachSet.
            var senderBtn = sender as AiButton;
            if (senderBtn == null)
                return;
            StorageResource data = senderBtn.DataContext as StorageResource;
            if (data == null) return;

            ResourceInfo info = new ResourceInfo()
            {
                Id = data.resourceCode,
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false
                },
                AddInfo = new ResourceAddInfo() {Reserve = data},
                ShowType = ResourceShowType.DOC,
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = HotType.BookTeachSet,
                }
            };
            Window wind = this.GetAncestor<Window>();

            IResourcePlayerService imgWindow =
                PlayerFactory.GetResourceLoader(info, ResourceEnvironment.RESOURCE_PLAY,
                    ResourceShowType.DOC, null, ResourceFlowEnum.MyPrepareEdit);
            // Unlike a double-click, this always uses the host window's Owner as the dialog owner,
            // with no main-window fallback.
            imgWindow.ShowAsDialog(wind.Owner, joint: ResourceJoint.PLAY_USE);
        }

        public void Dispose()
        {
            // Removes the four message registrations keyed by this instance, including the cloud
            // reply handler that drop handling may have registered again. The view must call it
            // explicitly, since the class declares no finalizer or IDisposable.
            IMessangerService msger = CoreFactory.GetInstance().GetMessangerService();
            msger.GetMessanger().UnRegister(SystemMsg.MSG_EDITRESOURCE, this);
            msger.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
            msger.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            msger.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
        }
    }
}
