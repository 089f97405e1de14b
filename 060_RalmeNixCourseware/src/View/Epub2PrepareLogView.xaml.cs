/*
 * Shows one page of an epub2 courseware as two stacked layers and lets the user place resources on
 * the page as "hots". The first layer is a canvas of book hotspots, placed in proportion to their
 * page rectangles. The second is a grid of prepared hots, each snapped to one cell. Messages from
 * the app messenger trigger relayout, title updates and the completion of drags started outside
 * this control. Dropped resources come from storage, the resource center, the cloud disk (through
 * a message round trip) or web search (through an asynchronous service and a JSON lookup). Each
 * becomes a BookHot in page units, is added to ViewModel.PrepareHotList, is pushed to the
 * courseware service, and the grid is then rebuilt. _objRef, _ptCloudRefPos, _isLoading and the
 * drop indicator label carry state between these handlers, and Dispose unregisters every message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using AddinService;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceCenter;
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Convert;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Panel;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// Epub2PrepareLogView.xaml 的交互逻辑
    /// </summary>
    // The editor of an epub2 courseware, opened by ICourcewareService.ShowCourseWare.
    [ResourceContract(TypeHot = HotType.EpubPreLog, ShowType = ResourceShowType.Default, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.Animation, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    public partial class Epub2PrepareLogView : UserControl, IResourceView, IBookView
    {
        /// <summary>
        /// Fallback page size, used when CurPageInfo has no width or height. It is in the same
        /// units as the BookHot left/top values and the HotPointInfo rectangles, not in pixels.
        /// </summary>
        public const double pageWidth = 210.0;
        public const double pageHeight = 297.0;
        /// <summary>
        /// The constructor reads these once to build the grid definitions, and every cell
        /// calculation divides the grid size by them. They are mutable statics, so a change made
        /// after construction would no longer match the grid's rows and columns.
        /// </summary>
        public static int GridRows = 19;
        public static int GridColumns = 12;   
        
        /// <summary>
        /// Counts clicks for double-click detection in OnMouseLeftButtonUp. It is 1 after a first
        /// click and is put back to 0 by a one-second timer running on a thread-pool thread.
        /// </summary>
        private int _dbClickSet;
        /// <summary>
        /// Set when the left button goes down on a prepared hot. OnBeginDrag starts a drag only
        /// while it is true, and OnEndDrop clears it.
        /// </summary>
        private bool _bInClick;
        /// <summary>
        /// The object announced through MSG_RESOURCEREF for a drag that started outside this
        /// control. While it is non-null, mouse enter and move show grid lines and the drop
        /// indicator, and internal drags are ignored. OnGlobalMouseUp takes it and clears it.
        /// </summary>
        private object _objRef;
        /// <summary>
        /// The float control created on load. Its window is told about size changes, and Dispose
        /// closes that window when the control is a NullPrepareLogView.
        /// </summary>
        private FrameworkElement uc;
        /// <summary>
        /// Guard that collapses repeated ShowHot requests until the current one has run on the
        /// dispatcher.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// The grid-snapped drop point of a cloud-disk or web-search drop. It is kept between the
        /// drop and the asynchronous reply that finally creates the hot.
        /// </summary>
        private Point? _ptCloudRefPos;
        /// <summary>
        /// One-cell label laid over the grid during drags. It is green when the cell under the
        /// cursor is free and shows a forbid icon when the cell is taken. It is created lazily by
        /// BuiltDragLbl.
        /// </summary>
        private Label _lblCanDrag;
        /// <summary>
        /// Cached forbid icon returned by GetPath.
        /// </summary>
        private Path _path;

        /// <summary>
        /// Null whenever DataContext is not an Epub2PrepareLogViewModel, for example before
        /// SetViewModel has been called. Most handlers dereference it without checking.
        /// </summary>
        private RalmeNix.Courseware.ViewModel.Epub2PrepareLogViewModel ViewModel
        {
            get
            {
                return this.DataContext as RalmeNix.Courseware.ViewModel.Epub2PrepareLogViewModel;
            }
        }

        /// <summary>
        /// The grid definitions must exist before any hot is placed, because Grid.SetRow and
        /// SetColumn refer to them. Every handler is registered with this as token so that Dispose
        /// can remove them by token.
        /// </summary>
        public Epub2PrepareLogView()
        {
            this.InitializeComponent();
            for (var rowCount = 0; rowCount < GridRows; rowCount++)
            {
                PrepareHotContent.RowDefinitions.Add(new RowDefinition());
            }
            for (var columnCount = 0; columnCount < GridColumns; columnCount++)
            {
                PrepareHotContent.ColumnDefinitions.Add(new ColumnDefinition());
            }
            var service = CoreFactory.GetInstance().GetMessangerService();
            // Clears _isLoading before calling ShowHot, so a guard left set cannot swallow the
            // request for a newly shown page.
            service.GetMessanger().Register("ShowPageInfo", () =>
            {
                _isLoading = false;
                this.ShowHot();
            }, this);
            service.GetMessanger().Register<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource>(SystemMsg.MSG_EDITRESOURCE, OnEditResorce, this);
            service.GetMessanger().Register(SystemMsg.MSG_REFUSHRECOURSEWARE, () =>
            {
                _isLoading = false;
                this.ShowHot();
            }, this);
            service.GetMessanger().Register<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource>(SystemMsg.MSG_ADDRESOURCE, AddResorce, this);
            // Only stores the reference. Nothing else happens until the app-wide mouse-up message
            // arrives.
            service.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, obj =>
            {
                _objRef = obj;
            }, this);
            // Each mouse-up message starts its own one-shot 10 ms timer. Elapsed runs on a
            // thread-pool thread, so OnGlobalMouseUp is marshalled back to the UI dispatcher.
            service.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, () =>
            {
                var time = new System.Timers.Timer(10);
                time.Elapsed += (sender, args) =>
                {
                    // Only the timer created for this message acts on its own Elapsed event.
                    if (time != sender)
                        return;
                    time.Stop();
                    DispatcherUtils.Invoke(OnGlobalMouseUp);
                };
                time.AutoReset = false;
                time.Enabled = true;
            }, this);
        }

        /// <summary>
        /// Calls the two optional host callbacks to show the book view and hide the release view,
        /// then builds the float control bound to the storage resource view model.
        /// </summary>
        private void Epub2PrepareLogView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.BookViewVisiableAction != null)
                this.BookViewVisiableAction(Visibility.Visible);
            if (this.DownReleaseBaseVisiableAction != null)
                this.DownReleaseBaseVisiableAction(Visibility.Collapsed);
            uc = CourseWareFloatService.CreateFloatControl(HotContent, this.ViewModel.StorageResourceViewModel);
        }

        /// <summary>
        /// Size changes before the float control exists are ignored. After that, the float window
        /// is told to reposition and the hots are laid out again at the new size.
        /// </summary>
        private void HotContentOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (uc == null)
                return;
            var controlWin = Window.GetWindow(uc) as AiDropWin;
            if (controlWin != null)
                controlWin.Parent_SizeChanged(null, null);

            ShowHot();
        }

        /// <summary>
        /// Runs only while the view is visible. A hot matches the edited resource when both
        /// subContentType values map to the same HotType and resourceCode equals contentNo.
        /// </summary>
        private void OnEditResorce(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource editRes)
        {
            if (Visibility != Visibility.Visible)
                return;
            DispatcherUtils.Invoke(() =>
            {
                bool ret = false;
                foreach (BookHot bookHot in ViewModel.PrepareHotList)
                {
                    IResourceTypeService service = BusinessFactory.GetInstance().GetResourceTypeService();
                    HotType sType = service.GetHotTypeBySubContentType(bookHot.subContentType);
                    HotType eType = service.GetHotTypeBySubContentType(editRes.subContentType);
                    if (sType == eType && bookHot.resourceCode == editRes.contentNo)
                    {
                        // Every matching hot receives the new courseWareId. The grid is rebuilt
                        // only if some title changed, because the title is the only edited field
                        // the grid shows, as a tooltip.
                        if (!bookHot.title.Equals(editRes.resourcesName))
                        {
                            bookHot.title = editRes.resourcesName;
                            ret = true;
                        }
                        bookHot.courseWareId = editRes.resourcesId;
                    }
                }
                if (ret)
                    LoadingPreparePageHot();
            });
        }
        private void ShowHot()
        {
            // _isLoading collapses re-entrant requests into one. It is cleared once either path
            // has finished, and the message handlers also clear it before calling this method.
            if (_isLoading)
                return;
            _isLoading = true;
            // Everything below runs on the dispatcher, and the guard is cleared at the end of each
            // branch, so requests are dropped only while one is still waiting to run.
            DispatcherUtils.Invoke(() =>
            {
                var iMsg = CoreFactory.GetInstance().GetMessangerService();
                iMsg.GetMessanger().NotifyColleagues("HideLoading");
                // The placeholder is hidden first and shown again only in the branch where no page
                // can be drawn.
                NoBookPage.Visibility = Visibility.Collapsed;
                if (this.Visibility == Visibility.Visible && this.ViewModel != null && this.ViewModel.CurPageInfo != null)
                {
                    // double.Parse uses the current culture, so text that is not a number in that
                    // culture throws.
                    double dbCoursewarePageWidth = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.width)
                        ? pageWidth
                        : double.Parse(this.ViewModel.CurPageInfo.width);
                    double dbCoursewarePageHeight = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.height)
                        ? pageHeight
                        : double.Parse(this.ViewModel.CurPageInfo.height);

                    // The page keeps its aspect ratio at the host's full height. For example, a
                    // 210 by 297 page in a host 594 high gives a layer 420 wide. Both layers get
                    // the same size, so a pixel point means the same place in either one.
                    InternalHotContent.Width = HotContent.ActualHeight * (dbCoursewarePageWidth / dbCoursewarePageHeight);
                    InternalHotContent.Height = HotContent.ActualHeight;
                    PrepareHotContent.Width = InternalHotContent.Width;
                    PrepareHotContent.Height = InternalHotContent.Height;
                    // The canvas is filled first. LoadingPreparePageHot takes its cell size from
                    // InternalHotContent.Width and Height, which were just set.
                    LoadingInternalPageHot();
                    LoadingPreparePageHot();
                    _isLoading = false;
                }
                else
                {
                    // Clears both layers: every grid child, then every Border on the canvas. Grid
                    // and AirspacePopup children of the canvas are kept.
                    PrepareHotContent.Children.Clear();
                    //删除热区
                    var count = InternalHotContent.Children.Count - 1;
                    // The loop runs from the last index down, so removing a child never shifts the
                    // indexes still to be visited.
                    while (count > -1)
                    {
                        if (!(InternalHotContent.Children[count] is Grid || InternalHotContent.Children[count] is AirspacePopup))
                        {
                            var obj = InternalHotContent.Children[count] as Border;
                            if (obj != null)
                                InternalHotContent.Children.Remove(InternalHotContent.Children[count]);
                        }

                        count--;
                    }
                    if (this.ViewModel != null)
                    {
                        NoBookPage.Visibility = Visibility.Visible;
                        if (string.IsNullOrEmpty(this.ViewModel.BookId) || this.ViewModel.CurPageInfo == null)
                            TbNoBookPage.Text = LanguageFactory.LanguageKeys.CourseWare_NoBookData;
                        else if (this.ViewModel.CurPageInfo == null)
                            TbNoBookPage.Text = LanguageFactory.LanguageKeys.CourseWare_DeletedBooksTips;
                    }
                    _isLoading = false;
                }
            });
        }
        /// <summary>
        /// Rebuilds the canvas layer. Old hot borders are removed the same way as in ShowHot, then
        /// one border is made for each entry of InternalHotList.
        /// </summary>
        private void LoadingInternalPageHot()
        {
            var count = InternalHotContent.Children.Count - 1;
            while (count > -1)
            {
                if (!(InternalHotContent.Children[count] is Grid || InternalHotContent.Children[count] is AirspacePopup))
                {
                    var obj = InternalHotContent.Children[count] as Border;
                    if (obj != null)
                        InternalHotContent.Children.Remove(InternalHotContent.Children[count]);
                }

                count--;
            }

            if (this.ViewModel.InternalHotList != null)
                foreach (var hotPointInfo in this.ViewModel.InternalHotList)
                {
                    var imgIcon = new AiIcon
                    {
                        IconType = hotPointInfo.ImagePath,
                        IsEncript = (bool)new EncriptConvert().Convert(hotPointInfo, null, null, null)
                    };
                    // Tooltip uses the courseware title if there is one, otherwise the first file
                    // name. When neither exists there is no tooltip.
                    if (hotPointInfo.CoursewareInfo != null)
                        imgIcon.ToolTip = hotPointInfo.CoursewareInfo.Title;
                    else if (hotPointInfo.FileList != null && hotPointInfo.FileList.Count > 0)
                        imgIcon.ToolTip = hotPointInfo.FileList[0].FileName;                    

                    var bv = new Viewbox
                    {
                        Child = imgIcon
                    };
                    // The name "hbd" is what the hit-test handlers look for through
                    // GetParentObject. The Tag carries the HotPointInfo that the menu and the
                    // click handlers act on.
                    var tb = new Border
                    {
                        Tag = hotPointInfo,
                        Child = bv,
                        Name = "hbd",
                    };
                    // Canvas hots get only the Open item.
                    SetMenu(tb, false);
                    // Positions the border and adds it to the canvas. It is silently left out when
                    // the page size truncates to zero.
                    SetInternalHotPos(tb);
                }
        }

        /// <summary>
        /// Adds items to whatever menu the element already has. menu_Click tells the items apart by
        /// comparing the Header text with the same language strings, so the two must stay
        /// identical.
        /// </summary>
        private void SetMenu(FrameworkElement tb, bool bDel = true)
        {
            if (tb.ContextMenu == null)
                tb.ContextMenu = new ContextMenu();

            var miOpen = new MenuItem
            {
                Header = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Open,
                ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Open
            };
            miOpen.Click += menu_Click;
            tb.ContextMenu.Items.Add(miOpen);

            // The Delete and level-teaching items are only for prepared grid hots.
            if (!bDel)
                return;
            var miDelete = new MenuItem
            {
                Header = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete,
                ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete
            };
            miDelete.Click += menu_Click;
            tb.ContextMenu.Items.Add(miDelete);

            bool bLoad = false;
            // The level-teaching item needs the LevelTeachSet function of the BookCatalog module
            // to be present and loaded in the current context's preparation config.
            ModuleConfigModel config = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.BookCatalog];
            if (config != null && config.FunctionSettings != null)
            {
                if (config.FunctionSettings.ContainsKey(FunctionKey.LevelTeachSet))
                {
                    var loadLevelTeachingSet = config.FunctionSettings[FunctionKey.LevelTeachSet];
                    bLoad = (loadLevelTeachingSet != null && loadLevelTeachingSet.IsLoad);
                }
            }
            //必须有此功能
            if (bLoad)
            {
                var hot = tb.Tag as BookHot;
                if (hot == null)
                    return;                
                IResourceTypeService service = BusinessFactory.GetInstance().GetResourceTypeService();
                // The type comes from subContentType when it is set. Otherwise it is converted
                // from the older resourceType field. The same rule is used when hots are loaded.
                HotType resType = !string.IsNullOrEmpty(hot.subContentType)
                    ? service.GetHotTypeBySubContentType(hot.subContentType)
                    : service.FromPrepareLessonHotConverHotType(hot.resourceType);
                // Only Video hots get the level-teaching item.
                if (resType != HotType.Video)
                    return;
                MenuItem miSetting = new MenuItem
                {
                    Header = TryFindResource("GlobalLanguage_LevelTeachSet").ToString(),
                    ToolTip = TryFindResource("GlobalLanguage_LevelTeachSet").ToString(),
                };
                miSetting.Click += miSetting_Click;
                tb.ContextMenu.Items.Add(miSetting);
            }
        }

        /// <summary>
        /// Walks from the clicked item up to the Border that opened the menu: MenuItem, then
        /// ContextMenu, then its Popup, then PlacementTarget. Any missing step ends the handler
        /// with no effect.
        /// </summary>
        private void miSetting_Click(object sender, RoutedEventArgs e)
        {
            var mi = sender as MenuItem;
            if (mi == null)
                return;
            var contextMenu = mi.Parent as ContextMenu;
            if (contextMenu == null)
                return;
            var popup = contextMenu.Parent as Popup;
            if (popup == null)
                return;
            var bdr = popup.PlacementTarget as Border;
            if (bdr == null)
                return;
            var tag = bdr.Tag;
            if (tag == null)
                return;
            // The Id stays empty when the tag is not a BookHot. The hot itself is passed along in
            // AddInfo.Reserve.
            string contentNo = "";
            if (tag is BookHot)
            {
                contentNo = (tag as BookHot).resourceCode;
            }
            var resInfo = new ResourceInfo()
            {
                Id = contentNo,
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false
                },
                AddInfo = new ResourceAddInfo()
                {
                    Reserve = tag
                },
                ShowType = ResourceShowType.Default,
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = HotType.LevelTeachSet
                }
            };
            var win = VisualTreeUtils.GetAncestor<Window>(this);
            // Opens a LevelTeachSet resource for the hot as a modal dialog owned by this view's
            // window.
            PlayerFactory.GetResourceLoader(resInfo, ResourceEnvironment.Editor, ResourceShowType.Default).ShowAsDialog(win, ResourceJoint.Editor, ResourceLevel.Default);
        }
        /// <summary>
        /// Finds the target Border the same way as miSetting_Click, then acts according to the
        /// clicked item's header text.
        /// </summary>
        private void menu_Click(object sender, RoutedEventArgs e)
        {
            var mi = sender as MenuItem;
            if (mi == null)
                return;
            var contextMenu = mi.Parent as ContextMenu;
            if (contextMenu == null)
                return;
            var popup = contextMenu.Parent as Popup;
            if (popup == null)
                return;
            var bdr = popup.PlacementTarget as Border;
            if (bdr == null)
                return;
            var tag = bdr.Tag;
            if (tag == null)
                return;
            if (mi.Header.ToString() == GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Open)
            {
                if (tag is BookHot)
                {
                    var hot = tag as BookHot;
                    var win = VisualTreeUtils.GetAncestor<Window>(this);
                    PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor, ResourceShowType.Default).ShowAsDialog(win, ResourceJoint.Editor, ResourceLevel.Default);
                }
                else if (tag is HotPointInfo)
                {
                    var hot = tag as HotPointInfo;
                    // Canvas hots receive the view model's content key before opening, but only
                    // when they already have CoursewareInfo.
                    if (hot.CoursewareInfo != null)
                        hot.CoursewareInfo.ContentKey = this.ViewModel.StrContentkey;
                    var win = VisualTreeUtils.GetAncestor<Window>(this);
                    PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor, ResourceShowType.Default).ShowAsDialog(win, ResourceJoint.Editor, ResourceLevel.Default);
                }
            }
            else if (mi.Header.ToString() == GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete)
            {
                // Only BookHot tags are deleted. The border is removed directly, so the grid is
                // not rebuilt.
                if (tag is BookHot)
                {
                    var hot = tag as BookHot;
                    this.ViewModel.IsHotEdit = true;
                    this.ViewModel.PrepareHotList.Remove(hot);
                    ICourcewareService service = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>().GetCourcewareService();
                    // The service always receives the whole list, never just the removed hot.
                    service.RefreshBookHotList(this.ViewModel.PrepareHotList);
                    PrepareHotContent.Children.Remove(bdr);
                }
            }
        }

        /// <summary>
        /// Converts a page-unit rectangle into canvas pixels. For example, with a 210 by 297 page
        /// on a 420 by 594 canvas (scale 2), Rect 30,50 to 60,80 becomes X 60, Y 100, width 60,
        /// height 60.
        /// </summary>
        private void SetInternalHotPos(Border tb)
        {
            var bookHot = tb.Tag as HotPointInfo;
            if (bookHot == null)
                return;
            var dbCoursewarePageWidth = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.width)
                ? pageWidth
                : double.Parse(this.ViewModel.CurPageInfo.width);
            var dbCoursewarePageHeight = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.height)
                ? pageHeight
                : double.Parse(this.ViewModel.CurPageInfo.height);
            // Stops a division by zero. Sizes below 1 also truncate to 0, so those hots are not
            // added either.
            if ((int)dbCoursewarePageWidth == 0 || (int)dbCoursewarePageHeight == 0)
                return;
            var dbWidth = InternalHotContent.Width;
            var dbHeight = InternalHotContent.Height;
            var posRect = new Rect
            {
                X = dbWidth * (bookHot.Rect.Left / dbCoursewarePageWidth),
                Y = dbHeight * (bookHot.Rect.Top / dbCoursewarePageHeight),
                Width = dbWidth * ((bookHot.Rect.Right - bookHot.Rect.Left) / dbCoursewarePageWidth),
                Height = dbHeight * ((bookHot.Rect.Bottom - bookHot.Rect.Top) / dbCoursewarePageHeight)
            };
            tb.Width = posRect.Width;
            tb.Height = posRect.Height;
            // Right and Bottom are set as well, but Canvas uses Left and Top when both are
            // present.
            Canvas.SetLeft(tb, posRect.Left);
            Canvas.SetTop(tb, posRect.Top);
            Canvas.SetRight(tb, posRect.Right);
            Canvas.SetBottom(tb, posRect.Bottom);
            InternalHotContent.Children.Add(tb);
        }

        #region 备课热区处理
        /// <summary>
        /// Rebuilds the grid layer from ViewModel.PrepareHotList, showing only the hots of the
        /// current page.
        /// </summary>
        public void LoadingPreparePageHot()
        {
            PrepareHotContent.Children.Clear();
            // Width is cast before dividing, so this is integer division. For example, 420 by 594
            // gives 35 and 31, and the smaller, 31, becomes the cell size.
            var rowHeightCnt = (int)InternalHotContent.Width / GridColumns;
            var columnHeightCnt = (int)InternalHotContent.Height / GridRows;
            var cellSize = rowHeightCnt > columnHeightCnt ? columnHeightCnt : rowHeightCnt;
            // Cell size never drops below 3, so icon sizes of cellSize - 1 stay positive.
            if (cellSize <= 2)
                cellSize = 3;
            foreach (BookHot bookHot in ViewModel.PrepareHotList)
            {
                // pageNum is compared as invariant-culture text with CurPageInfo.pageNum, so both
                // sides must use the same textual form.
                if (bookHot.pageNum.ToString(CultureInfo.InvariantCulture) != ViewModel.CurPageInfo.pageNum)
                    continue;
                IResourceTypeService service = BusinessFactory.GetInstance().GetResourceTypeService();
                HotType resType = !string.IsNullOrEmpty(bookHot.subContentType)
                    ? service.GetHotTypeBySubContentType(bookHot.subContentType)
                    : service.FromPrepareLessonHotConverHotType(bookHot.resourceType);
                string snapshotUri = string.Empty;
                FormatType format = FormatType.None;
                //以外部链接方式超链的内容没有格式
                if (resType == HotType.Prepare)
                {
                    var fmt = bookHot.format;
                    if (bookHot.courseWareFileList != null)
                    {
                        if (bookHot.courseWareFileList.Count > 0)
                            snapshotUri = bookHot.courseWareFileList[0].fileUrl;
                    }
                    format = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fmt);
                }
                // A file URL is resolved on the server as a relative path or a file id.
                if (!string.IsNullOrEmpty(snapshotUri))
                    snapshotUri = ServerUriService.GetServerUriByRelativePathOrFileId(snapshotUri, null);
                else
                    snapshotUri = FlowFactory.GetOfflinePictureProvider().RunSync(bookHot);
                var iconType =
                    BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(resType, format);
                var img = new AiIcon
                {
                    ToolTip = bookHot.title,
                    ThumbHeight = cellSize - 1,
                    ThumbWidth = cellSize - 1,
                    IconWidth = cellSize - 1,
                    IconHeight = cellSize - 1,
                    IconType = iconType,
                    ImageUri = snapshotUri,
                    IsEncript = (bool)new EncriptConvert().Convert(bookHot, null, null, null),
                };
                // In design mode, Word icons always use the offline picture, even when a server
                // snapshot was found.
                if (iconType == IconTypes.WordFile && ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.DesignMode)
                {
                    img.ImageUri = FlowFactory.GetOfflinePictureProvider().RunSync(bookHot);
                }
                var tb = new Border
                {
                    Name = "hbd",
                    Tag = bookHot,
                    Focusable = true,
                    BorderThickness = new Thickness(1),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // Small cells wrap the icon in a Viewbox of the cell size, so it scales uniformly.
                // Cells of 38 or more switch the icon to FileOnly mode. Sizes from 26 to 37 use
                // the icon as it is.
                if (cellSize < 26)
                {
                    tb.Child = new Viewbox()
                    {
                        Width = cellSize,
                        Height = cellSize,
                        AllowDrop = true,
                        Stretch = Stretch.Uniform,
                        Child = img
                    }; //设置容器内的图标不拉伸失真
                }
                else
                {
                    if (cellSize >= 38)
                    {
                        img.ShowMode = ShowModes.FileOnly;
                    }
                    tb.Child = img;
                }
                // Styling and the menu are attached before the border is placed. SetPrepareHotPos
                // is the step that adds it to the grid.
                SetTbUi(tb);
                SetMenu(tb);
                SetPrepareHotPos(tb);
            }
        }
        /// <summary>
        /// Either click focuses the border and paints it a fixed highlight colour. Losing focus
        /// turns it CornflowerBlue. The handlers are added once per border, because every reload
        /// creates new borders.
        /// </summary>
        private void SetTbUi(Border tb)
        {
            tb.LostFocus += (sender, args) =>
            {
                var bdr = sender as Border;
                if (bdr == null)
                    return;
                bdr.BorderBrush = Brushes.CornflowerBlue;
            };
            tb.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs args)
            {
                var bdr = sender as Border;
                if (bdr == null)
                    return;
                bdr.Focus();
                bdr.BorderBrush =
                            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7100"));

            };
            tb.MouseRightButtonUp += delegate(object sender, MouseButtonEventArgs args)
            {
                var bdr = sender as Border;
                if (bdr == null)
                    return;
                bdr.Focus();
                bdr.BorderBrush =
                            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7100"));
            };
        }

        /// <summary>
        /// Converts the hot's left/top from page units to grid pixels, finds the cell that contains
        /// the point, and adds the border there.
        /// </summary>
        private void SetPrepareHotPos(FrameworkElement tb)
        {
            var bookHot = tb.Tag as BookHot;
            if (bookHot == null)
                return;
            double dbCoursewarePageWidth = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.width)
                ? pageWidth
                : double.Parse(this.ViewModel.CurPageInfo.width);
            double dbLeft = StringUtils.ToDouble(bookHot.left);
            double dbGridViewWidth = StringUtils.ToDouble(PrepareHotContent.Width);
            // Example: page 210 by 297 and grid 420 by 594, with left 36 and top 50, give the
            // point (72, 100). Cells are 35 by about 31.26, so the hot lands in column 2, row 3.
            double dbXOfGrid = dbGridViewWidth*(dbLeft/dbCoursewarePageWidth);
            double dbCoursewarePageHeight = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.height)
                ? pageHeight
                : double.Parse(this.ViewModel.CurPageInfo.height);
            double dbTop = StringUtils.ToDouble(bookHot.top);
            double dbGridViewHeight = StringUtils.ToDouble(PrepareHotContent.Height);
            double dbYOfGrid = dbGridViewHeight*(dbTop/dbCoursewarePageHeight);
            Point pt = new Point(dbXOfGrid,dbYOfGrid);

            var dbRowWidth = PrepareHotContent.Width/GridColumns;
            var dbColumnHeight = PrepareHotContent.Height/GridRows;
            // Rect.Contains includes the edges, so a point on a shared boundary goes to the first
            // cell found, which has the lower column and then the lower row. A point outside every
            // cell is never added, so the hot stays in the list but is not shown.
            for (int column = 0; column < GridColumns; column++)
            {
                for (int row = 0; row < GridRows; row++)
                {
                    Rect size = new Rect(column * dbRowWidth, row * dbColumnHeight, dbRowWidth, dbColumnHeight);
                    if (!size.Contains(pt))
                        continue;
                    Grid.SetRow(tb, row);
                    Grid.SetColumn(tb, column);
                    PrepareHotContent.Children.Add(tb);
                    return;
                }
            }
        }
        #endregion

        #region 从云盘或资源中心拖资源至课件
        /// <summary>
        /// True only when the resource center allows dragging into this window and the physical
        /// cursor lies within the canvas's on-screen bounds.
        /// </summary>
        private bool MouseInArea()
        {
            IResourceCenterService _resCenterService = ResourceCenterFactory.ResourceCenterService;
            User32ImportUtils.Win32Point pt = new User32ImportUtils.Win32Point();
            if(!_resCenterService.CanDragResource(Window.GetWindow(this)))return false;
            User32ImportUtils.GetCursorPos(ref pt);
            var ptCursor = new Point(pt.X, pt.Y);
            Point ptContainerStart = InternalHotContent.PointToScreen(new Point(0, 0));
            // A layer that has not been measured is never a drop area.
            if (InternalHotContent.ActualWidth <= 0 || InternalHotContent.ActualHeight <= 0)
                return false;
            // PointToScreen and GetCursorPos work in device pixels, so the DIP size is scaled by
            // the system DPI factor. One pixel is taken off each dimension so the far edge does
            // not count.
            var sizeContainer = new Size(InternalHotContent.ActualWidth * VisualHelper.SystemDpiSize - 1,
                InternalHotContent.ActualHeight * VisualHelper.SystemDpiSize - 1);
            var rectContainer = new Rect(ptContainerStart, sizeContainer);
            if (!rectContainer.Contains(ptCursor))
                return false;

            return true;
        }
        /// <summary>
        /// Runs only while a cloud-disk drop waits for its reply. A non-resource reply, or a
        /// missing stored point, is ignored and the registration is kept. A valid reply uses up the
        /// point and unregisters, so one drop makes at most one hot.
        /// </summary>
        private void OnCloudDiskResourceRef(object obj)
        {
            if (!(obj is RalmeNix.JsonModel.ResourceOperate.getResourceList.resource))
                return;
            if (!_ptCloudRefPos.HasValue)
                return;
            Point ptSrc = _ptCloudRefPos.Value;
            RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res = obj as RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
            AddHotFromRes(ptSrc, res);
            _ptCloudRefPos = null;
            IMessangerService message = CoreFactory.GetInstance().GetMessangerService();
            message.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        /// <summary>
        /// Takes and clears _objRef, so each release finishes at most one external drag. Cloud
        /// files and web results only record the snapped point and start an asynchronous step.
        /// Plain resources are added at once.
        /// </summary>
        private void OnGlobalMouseUp()
        {
            if (_objRef == null)
                return;
            object obj = _objRef;
            _objRef = null;
            if (PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = false;
            if (obj is RalmeNix.JsonModel.CloudFile.getFileList.CloudFileInfo)
            {
                if (!MouseInArea())
                    return;
                // The point is snapped to its cell before storage, so the later hot is placed
                // exactly like a direct drop.
                _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
                IMessangerService message = CoreFactory.GetInstance().GetMessangerService();
                // Unregistering before registering keeps a single handler even when drops repeat.
                message.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
                message.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,
                    refObj => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, refObj), this);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, obj);
                return;
            }

            if (obj is RalmeNix.JsonModel.WebSearch.SearchApiResp)
            {
                if (!MouseInArea())
                    return;
                _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
                var service = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
                service.OperateWebSource(obj as RalmeNix.JsonModel.WebSearch.SearchApiResp, -1, OperateCompletedCallBack, null, null);
                return;
            }

            var res = obj as RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
            if (res == null)
                return;
            // Only the plain-resource path requires the view to be visible and laid out. The cloud
            // and web paths check only the cursor area.
            if (Visibility != Visibility.Visible || InternalHotContent.Width <= 0 || InternalHotContent.Height <= 0)
                return;
            if (!MouseInArea())
                return;	
            var ptDst = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
            AddHotFromRes(ptDst, res);
        }

        /// <summary>
        /// Callback of the web resource service. arg4 must be the SearchApiResp that was operated
        /// on. Its twId is then looked up as content with a fixed subContentType.
        /// </summary>
        void OperateCompletedCallBack(bool isSuccess, string s, int arg3, object arg4)
        {
            //操作成功后将数据添加到热区
            if (!isSuccess)
                return;
            RalmeNix.JsonModel.WebSearch.SearchApiResp swr = arg4 as RalmeNix.JsonModel.WebSearch.SearchApiResp;
            RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoReq info = new RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoReq()
            {
                contentId = swr.twId,
                subContentType = "20001"
            };
            BusinessLaunchCommonFactory factory = BusinessLaunchCommonFactory.GetInstance();
            IService<RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoReq, RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp> dataService = factory.GetJsonDataService<RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoReq, RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp>();
            dataService.GetJsonData(info, delegate(bool b1, RalmeNix.JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp resp, Exception exception)
            {
                if (!b1)
                    return;
                // The reply needs the point stored by the drop. Reading Value when the nullable
                // has no value throws InvalidOperationException. The point is not cleared here.
                Point pt = _ptCloudRefPos.Value;
                var retContent = resp.content;
                // Copies the content reply into the resource shape that AddHotFromRes accepts.
                // resourcesType is derived from subContentType rather than copied.
                RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource()
                {
                    resourcesId = retContent.resourcesId,
                    contentNo = retContent.contentNo,
                    resourcesName = retContent.resourcesName,
                    contentType = retContent.contentType,
                    resourcesType = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(retContent.subContentType),
                    subContentType = retContent.subContentType,
                    mediaformat = retContent.mediaformat,
                    subMediaFormat = retContent.subMediaFormat,
                    format = retContent.format,
                    contentKey = retContent.contentKey,
                    grade = retContent.grade,
                    subjectId = retContent.subjectId,
                    clientCode = retContent.clientCode,
                    lastUpdateTime = retContent.lastUpdateTime
                };
                // The hot is created through the dispatcher, because it changes UI elements and
                // the view model.
                DispatcherUtils.Invoke(() => AddHotFromRes(pt,res));
            }, true);
        }
        #endregion

        #region 热区拖放

        /// <summary>
        /// Marks a possible drag only when the press lands on a prepared grid hot. Canvas hots can
        /// never be dragged.
        /// </summary>
        private void OnMouseLeftButtonDn(object sender, MouseButtonEventArgs e)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
            if (hit == null)
                return;
            var bdr = VisualTreeUtils.GetParentObject<Border>(hit.VisualHit, "hbd");
            if (bdr == null)
                return;
            var bookHot = bdr.Tag as BookHot;
            if (bookHot == null)
                return;
            _bInClick = true;
        }

        /// <summary>
        /// Releases outside the grid are ignored. When more than one hot lies within 20 pixels of
        /// the release, they are listed in the HotCollection popup instead of opening one.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var pt = e.GetPosition(PrepareHotContent);
            var rect =new Rect(0,0,PrepareHotContent.ActualWidth,PrepareHotContent.ActualHeight);
            if (!rect.Contains(pt))
                return;
            var liHot = GetBesideHots(e.GetPosition(PrepareHotContent));
            if (liHot.Count > 1)
            {
                this.HotList.ItemsSource = liHot;
                this.HotCollection.StaysOpen = false;
                this.HotCollection.IsOpen = true;
                e.Handled = true;
            }
            else
            {
                //双击
                if (_dbClickSet == 0)
                {
                    _dbClickSet++;
                    var _tmrForDbClickTest = new System.Timers.Timer(1000);
                    _tmrForDbClickTest.Elapsed += (s, a) => { _dbClickSet = 0; };
                    _tmrForDbClickTest.AutoReset = false;
                    _tmrForDbClickTest.Enabled = true;
                    return;
                }
                // Grid hots are tried first. The canvas is hit-tested only when nothing in the
                // grid is hit.
                HitTestResult hit = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
                if (hit != null)
                {
                    var bdr = VisualTreeUtils.GetParentObject<Border>(hit.VisualHit, "hbd");
                    if (bdr != null)
                    {
                        if (bdr.Tag is BookHot)
                        {
                            var hot = bdr.Tag as BookHot;
                            var win = VisualTreeUtils.GetAncestor<Window>(this);
                            PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor,
                                ResourceShowType.Default).ShowAsDialog(win, ResourceJoint.Editor,
                                ResourceLevel.Default);
                        }
                    }
                }
                else
                {
                    hit = VisualTreeHelper.HitTest(InternalHotContent, e.GetPosition(InternalHotContent));
                    if (hit != null)
                    {
                        var bdr = VisualTreeUtils.GetParentObject<Border>(hit.VisualHit, "hbd");
                        if (bdr == null)
                            return;
                        if (bdr.Tag is HotPointInfo)
                        {
                            var hot = bdr.Tag as HotPointInfo;
                            // A canvas hot is changed before opening: it gets CoursewareInfo if
                            // missing, the content key and book id, and the AddCourseware
                            // subContentType.
                            if (hot.CoursewareInfo == null)
                            {
                                hot.CoursewareInfo = new CoursewareInfo();
                            }
                            hot.CoursewareInfo.ContentKey = this.ViewModel.StrContentkey;
                            hot.CoursewareInfo.CoursewareID = this.ViewModel.BookId;
                            hot.SubContentType = EnumUtils.EnumToString(SubContentTypeEnum.AddCourseware);
                            var win = VisualTreeUtils.GetAncestor<Window>(this);
                            PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor,
                                ResourceShowType.Default).ShowAsDialog(win, ResourceJoint.Editor,
                                ResourceLevel.Default);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the hot list popup.
        /// </summary>
        private void CloseBtn_OnMouseLeftButtonDn(object sender, MouseButtonEventArgs e)
        {
            if(this.HotCollection.IsOpen)
                this.HotCollection.IsOpen = false;            
        }

        /// <summary>
        /// Marks the release handled so it stops bubbling past the popup.
        /// </summary>
        private void HotCollection_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Acts only on double-clicks, meaning ClickCount of 2 or more. The tag comes from a
        /// TextBlock directly, or from the AiIcon named "iic" that holds the clicked Image.
        /// </summary>
        private void HotList_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(this.HotList, e.GetPosition(this.HotList));
            if(hit == null || e.ClickCount < 2)
                return;
            object tag;
            var img = hit.VisualHit as Image;
            if (img == null)
            {
                var tb = hit.VisualHit as TextBlock;
                if(tb == null)
                    return;
                tag = tb.Tag;
            }                    
            else
            {
                var ctrl = VisualTreeUtils.GetParentObject<AiIcon>(img, "iic");
                if(ctrl == null)
                    return;
                tag = ctrl.Tag;
            }
            if (tag is BookHot)
            {
                this.HotCollection.IsOpen = false;
                var hot = tag as BookHot;
                PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor,
                    ResourceShowType.Default).ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this), ResourceJoint.Editor,
                        ResourceLevel.Default);
            }
            else if (tag is HotPointInfo)
            {
                // Canvas hots are filled in the same way as in OnMouseLeftButtonUp before opening.
                this.HotCollection.IsOpen = false;
                var hot = tag as HotPointInfo;
                if (hot.CoursewareInfo == null)
                {
                    hot.CoursewareInfo = new CoursewareInfo();
                }
                hot.CoursewareInfo.ContentKey = this.ViewModel.StrContentkey;
                hot.CoursewareInfo.CoursewareID = this.ViewModel.BookId;
                hot.SubContentType = EnumUtils.EnumToString(SubContentTypeEnum.AddCourseware);
                PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Editor,
                    ResourceShowType.Default).ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this), ResourceJoint.Editor,
                        ResourceLevel.Default);
            }
        }

        /// <summary>
        /// Starts an internal move only while the left button is held after a press on a hot and no
        /// external reference is pending.
        /// </summary>
        private void OnBeginDrag(object sender, MouseEventArgs e)
        {
            if (!(e.LeftButton == MouseButtonState.Pressed && _bInClick))
                return;
            if (_objRef != null)
                return;
            HitTestResult hit = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
            if (hit == null)
                return;
            var bdr = VisualTreeUtils.GetParentObject<Border>(hit.VisualHit, "hbd");
            if (bdr == null)
                return;
            var bookHot = bdr.Tag as BookHot;
            if (bookHot == null)
                return;
            if (_lblCanDrag == null)
                BuiltDragLbl();
            // The payload is keyed by the BookHot type. OnEndDrop reads it back through
            // StorageResourceViewModel.GetDragData.
            var obj = new DataObject(typeof(BookHot), bookHot);
            // DoDragDrop blocks until the drop ends, so the grid-line cleanup below runs after
            // OnEndDrop.
            DragDrop.DoDragDrop(bdr, obj, DragDropEffects.Move);
            if (PrepareHotContent.ShowGridLines)
            {
                PrepareHotContent.ShowGridLines = false;
                if (PrepareHotContent.Children.Contains(_lblCanDrag))
                    PrepareHotContent.Children.Remove(_lblCanDrag);
            }            
        }

        /// <summary>
        /// Grid lines are shown here only for drags that started outside this control, meaning
        /// those with _objRef set.
        /// </summary>
        private void OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            if(this.ViewModel.CurPageInfo == null)
                return;
            if (_objRef != null && !PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = true;
        }
        private void PrepareHotContent_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (this.ViewModel.CurPageInfo == null)
                return;
            if (_objRef != null && !PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = true;
        }

        /// <summary>
        /// Updates the indicator at every drag position. Canvas coordinates are used with the
        /// grid's cell sizes, which works because ShowHot gives both layers the same size.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (_lblCanDrag == null)
                BuiltDragLbl();
            var pt = e.GetPosition(InternalHotContent);
            SetCanDragIn(pt);
        }

        /// <summary>
        /// Drag-leave also fires when the cursor moves onto child elements. The physical cursor is
        /// therefore converted into grid coordinates, and the grid lines are hidden only when it is
        /// really outside.
        /// </summary>
        private void OnPreviewDragLeave(object sender, DragEventArgs e)
        {
            User32ImportUtils.Win32Point ptCursor = new User32ImportUtils.Win32Point();
            User32ImportUtils.GetCursorPos(ref ptCursor);
            var ptInGrid = PrepareHotContent.PointFromScreen(new Point { X = ptCursor.X, Y = ptCursor.Y });
            var rect = new Rect(PrepareHotContent.RenderSize);
            if (!PrepareHotContent.ShowGridLines || rect.Contains(ptInGrid)) //对于网格，当光标离开本窗体才隐藏网格线
                return;
            PrepareHotContent.ShowGridLines = false;
            if (PrepareHotContent.Children.Contains(_lblCanDrag))
                PrepareHotContent.Children.Remove(_lblCanDrag);
        }

        private void PrepareHotContent_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (_objRef != null && PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = false;
        }

        /// <summary>
        /// Drops with no page, with no hit on the canvas, or with an external reference pending are
        /// left to other handlers. The position comes from the physical cursor, not from the event
        /// arguments.
        /// </summary>
        private void OnEndDrop(object sender, DragEventArgs e)
        {
            _bInClick = false;
            if(this.ViewModel.CurPageInfo == null)
                return;
            var hit = VisualTreeHelper.HitTest(InternalHotContent, e.GetPosition(InternalHotContent));
            if (hit == null)
                return;
            var uiOwner = sender as UIElement;
            if (uiOwner == null)
                return;
            if (_objRef != null)
                return;
            if (PrepareHotContent.ShowGridLines)
            {
                PrepareHotContent.ShowGridLines = false;
                if (PrepareHotContent.Children.Contains(_lblCanDrag))
                    PrepareHotContent.Children.Remove(_lblCanDrag);
            }

            User32ImportUtils.Win32Point ptCursor = new User32ImportUtils.Win32Point();
            User32ImportUtils.GetCursorPos(ref ptCursor);
            var ptInGrid = PrepareHotContent.PointFromScreen(new Point { X = ptCursor.X, Y = ptCursor.Y });
            bool bIsLocalFile;
            var obj = this.ViewModel.StorageResourceViewModel.GetDragData(e.Data, out bIsLocalFile);
            // Both sides of the non-short-circuit or are evaluated. Anything that is not data, and
            // any local file, is ignored.
            if (obj == null | bIsLocalFile)
                return;
            if (obj is BookHot)
            {
                // Moved hots change position without creating anything. UpdateBookHot snaps the
                // point itself.
                if (CheckPointInSide(ptInGrid))
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantDragIn, true);
                    return;
                }
                var hot = obj as BookHot;
                UpdateBookHot(hot, ptInGrid);
            }
            else if (obj is RalmeNix.JsonModel.ResourceOperate.getResourceList.resource)
            {
                var res = obj as RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
                Point ptDst = ConvertPtToGridPos(ptInGrid);
                AddHotFromRes(ptDst, res);
            }
            //拖备课资源
            else if (obj is RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource)
            {
                var storeres = obj as RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource;
                // Storage resources are converted into the resource-center shape, then follow the
                // same path as resources.
                var res = NullPrepareLogViewModel.ConvertStrongResourceToResCenterObj(storeres);
                Point ptDst = ConvertPtToGridPos(ptInGrid);
                AddHotFromRes(ptDst, res);
            }
            //拖网络检索资源
            else if (obj is RalmeNix.JsonModel.WebSearch.SearchApiResp)
            {
                // Web results and cloud files take their point from Mouse.GetPosition, not from
                // the cursor point used by the other branches, and finish asynchronously just like
                // OnGlobalMouseUp.
                if (!MouseInArea())
                    return;
                _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
                var service = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
                service.OperateWebSource(obj as RalmeNix.JsonModel.WebSearch.SearchApiResp, -1, OperateCompletedCallBack, null, null);
            }
            //拖动云盘文件
            else if (obj is RalmeNix.JsonModel.CloudFile.getFileList.CloudFileInfo)
            {
                if (!MouseInArea())
                    return;
                _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
                IMessangerService message = CoreFactory.GetInstance().GetMessangerService();
                message.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
                message.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE,
                    refObj => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, refObj), this);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, obj);
            }
        }
        /// <summary>
        /// During an internal drag, the cursor shows the icon for the dragged hot's type. The
        /// cursor stream is loaded from application resources on each feedback event. The event is
        /// marked handled for every source.
        /// </summary>
        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            base.OnGiveFeedback(e);
            var hot = (e.OriginalSource as Border);
            if (hot != null)
            {
                var bookHot = hot.Tag as BookHot;
                if (bookHot != null)
                {
                    var type = bookHot.format;
                    var path = BusinessFactory.GetInstance().GetResourceIconService().GetCurPathFromType(bookHot.subContentType, type);
                    var resource = Application.GetResourceStream(new Uri(path, UriKind.Relative));
                    if (resource != null)
                    {
                        var cursor = new Cursor(resource.Stream);
                        Mouse.SetCursor(cursor);
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Null until a drag first builds the indicator.
        /// </summary>
        public Label LblCanDrag
        {
            get
            {
                return _lblCanDrag;
            }
        }

        /// <summary>
        /// Moves an existing hot. The drop point is snapped to its cell, and the move is rejected
        /// when another hot holds that cell or when the target is the hot's own cell.
        /// </summary>
        private void UpdateBookHot(BookHot obj, Point srcPoint)
        {
            // Example: a drop at (80, 100) with 35 by 31.26 cells snaps to (78, 101.8). On a
            // 210-wide page with a 420-wide layer, that gives x = 39 and y about 51 in page units.
            srcPoint = ConvertPtToGridPos(srcPoint);
            var dbWidth = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.width) ? pageWidth : double.Parse(this.ViewModel.CurPageInfo.width);
            var dbHeight = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.height) ? pageHeight : double.Parse(this.ViewModel.CurPageInfo.height);
            // This is the inverse of the page-to-pixel mapping. For example, x = 108 on a 630-wide
            // canvas of a 210-wide page gives 36.0. System.Convert.ToInt32 rounds halves to even, so 36.5
            // would become 36.
            var dbTruePosx = srcPoint.X / InternalHotContent.Width * dbWidth;
            var dbTruePosy = srcPoint.Y / InternalHotContent.Height * dbHeight;
            // The hot itself is excluded, so it never blocks its own move.
            if (HasHot(srcPoint, obj))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantRepeat, true);
                return;
            }
            // SetMoved moves the border's grid cell at once. The positions written below then
            // rebuild the grid from the list.
            if (!SetMoved(obj, srcPoint))
                return;
            if (string.IsNullOrEmpty(obj.hotId))
            {
                this.ViewModel.IsHotEdit = true;
                obj.left = System.Convert.ToInt32(dbTruePosx);
                obj.top = System.Convert.ToInt32(dbTruePosy);
                DispatcherUtils.Invoke(LoadingPreparePageHot);
            }
            else
            {
                obj.left = System.Convert.ToInt32(dbTruePosx);
                obj.top = System.Convert.ToInt32(dbTruePosy);
                this.ViewModel.IsHotEdit = true;
                DispatcherUtils.Invoke(LoadingPreparePageHot);
            }
        }

        /// <summary>
        /// Returns the top-left of the cell containing the point, plus 8 pixels. A point outside
        /// every cell returns (0, 0), which then falls inside cell 0,0. The inset keeps the snapped
        /// point strictly inside its cell for later Contains tests.
        /// </summary>
        private Point ConvertPtToGridPos(Point ptSrc)
        {
            Point ptDst = new Point();
            var dbRowWidth = PrepareHotContent.Width / GridColumns;
            var dbColumnHeight = PrepareHotContent.Height / GridRows;
            for (int column = 0; column < GridColumns; column++)
            {
                for (int row = 0; row < GridRows; row++)
                {
                    Rect size = new Rect(column * dbRowWidth, row * dbColumnHeight, dbRowWidth, dbColumnHeight);
                    if (!size.Contains(ptSrc))
                        continue;
                    ptDst.X = size.Left + 8;
                    ptDst.Y = size.Top + 8;
                    return ptDst;
                }
            }
            return ptDst;
        }
        /// <summary>
        /// Finds the grid child whose Tag is the same BookHot instance (a reference comparison).
        /// Returns false if that child is missing or if the point is still in its current cell.
        /// Otherwise it moves the child to the cell containing the point and returns true.
        /// </summary>
        private bool SetMoved(BookHot obj, Point pt)
        {
            foreach (var control in PrepareHotContent.Children)
            {
                var ctrl = control as FrameworkElement;
                if (ctrl == null || ctrl.Tag == null)
                    continue;
                if (ctrl.Tag != obj)
                    continue;
                // The local named row holds the column index and col holds the row index. The
                // rectangle is built accordingly.
                var row = ctrl.GetValue(Grid.ColumnProperty);
                var col = ctrl.GetValue(Grid.RowProperty);
                var dbRowWidth = PrepareHotContent.Width / GridColumns;
                var dbColumnHeight = PrepareHotContent.Height / GridRows;
                double dblColumn = dbRowWidth * StringUtils.ToDouble(row);
                double dblRow = dbColumnHeight * StringUtils.ToDouble(col);
                Rect size = new Rect(dblColumn, dblRow, dbRowWidth, dbColumnHeight);
                if (size.Contains(pt))
                    return false;

                for (int column = 0; column < GridColumns; column++)
                {
                    for (int rw = 0; rw < GridRows; rw++)
                    {
                        Rect size1 = new Rect(column * dbRowWidth, rw * dbColumnHeight, dbRowWidth, dbColumnHeight);
                        if (!size1.Contains(pt))
                            continue;
                        Grid.SetRow(ctrl, rw);
                        Grid.SetColumn(ctrl, column);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new grid hot from a resource at an already snapped grid point. It validates
        /// the type, converts the point to page units, rejects occupied cells, then updates the
        /// list, the service, storage and the display.
        /// </summary>
        private void AddHotFromRes(Point curMousePt, RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res)
        {
            // The indicator is removed first, so it cannot stay visible when a check below returns
            // early.
            if (_lblCanDrag != null && PrepareHotContent.Children.Contains(_lblCanDrag))
                PrepareHotContent.Children.Remove(_lblCanDrag);
            if(this.ViewModel.CurPageInfo == null)
                return;
            HotType resType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(res.subContentType);
            if (!CheckResType(resType, res.resourcesId, res.subContentType))
                return;
            if (CheckPointInSide(curMousePt))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantDragIn, true);
                return;
            }
            string hotResId = res.resourcesId;
            var dbWidth = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.width) ? pageWidth : double.Parse(this.ViewModel.CurPageInfo.width);
            var dbHeight = string.IsNullOrEmpty(this.ViewModel.CurPageInfo.height) ? pageHeight : double.Parse(this.ViewModel.CurPageInfo.height);
            var dbTruePosx = curMousePt.X / InternalHotContent.Width * dbWidth;
            var dbTruePosy = curMousePt.Y / InternalHotContent.Height * dbHeight;
            var strType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(res.subContentType);
            // res.fileUrl becomes the hot's only file entry, which LoadingPreparePageHot reads
            // back as the snapshot for Prepare hots.
            BookHot bk = MakeNewHot(System.Convert.ToInt32(dbTruePosx), System.Convert.ToInt32(dbTruePosy), hotResId, res.resourcesName, res.contentType, strType, res.subContentType, res.contentNo,res.fileUrl);
            // Prepare-type hots and files (019's Video) carry a format and an encryption state: loading
            // uses them to choose the icon and snapshot, 016 BookHotConverter to find the file's view.
            if (resType == HotType.Prepare || resType == HotType.Video) //习题则添加format属性和加密属性
            {
                bk.format = res.format;
                bk.encryptStates = res.isEncrypt;
            }
            // The cell is checked after the hot is built but before anything is changed, so a
            // rejected drop leaves no trace.
            if (HasHot(curMousePt))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantRepeat, true);
                return;
            }

            this.ViewModel.IsHotEdit = true;
            this.ViewModel.PrepareHotList.Add(bk);
            ICourcewareService service = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>().GetCourcewareService();
            service.RefreshBookHotList(this.ViewModel.PrepareHotList);
            // The resource is appended to storage only when it is not already there. The index is
            // the current count of storageCatalogList.
            if (!this.ViewModel.StorageResourceViewModel.HasRes(res, null, false)) //备课中没有才需要添加
            {
                int nCount = this.ViewModel.StorageResourceViewModel.StorageResourcesList.storageCatalogList.Count;
                this.ViewModel.StorageResourceViewModel.ExecuteAddResource(nCount, res, null);
            }
            DispatcherUtils.Invoke(LoadingPreparePageHot);
            // SWF hots are added, but a not-supported message is shown afterwards.
            if (!string.IsNullOrEmpty(bk.format) && bk.format.ToLower().Trim() == "swf")
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_IOSNotSupportted"), true);
            }
        }
        /// <summary>
        /// NoType and HotPoint are refused with a message. Other types pass, except the four
        /// app/test/quiz/micro-course types handled below.
        /// </summary>
        private bool CheckResType(HotType resType, string resId, string subContentType)
        {
            if (resType == HotType.NoType)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_UnknowResource, true);
                return false;
            }
            if (resType == HotType.HotPoint)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantConvertToHot, true);
                return false;
            }
            if (resType == HotType.OpenApp || resType == HotType.OpenTest || resType == HotType.Quiz || resType == HotType.MicroCourse)
            {
                // When the courseware has unsaved changes, the user is asked first. Yes starts a
                // save, and every answer returns false. With no unsaved changes, the open prompt
                // also returns false for either answer, so these types never become hots here.
                if (this.ViewModel.NeedSaveRes(true))
                {
                    var ret = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_SaveCourseWareFirst, MsgButton.OKCancelYes,
                        Application.Current.MainWindow, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    if (ret == MsgResult.Cancel)
                        return false;
                    if (ret == MsgResult.Yes)
                        this.ViewModel.OnSaveCourseWareCommand.Execute(null);
                    return false;
                }
                var ret1 = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_OpenCourseWare, MsgButton.OkCancel,
                    Application.Current.MainWindow, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (ret1 == MsgResult.OK)
                    return false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false for every point, so the in-side checks in the callers never reject a drop.
        /// </summary>
        private bool CheckPointInSide(Point pt)
        {
            return false;
        }
        /// <summary>
        /// The empty hotId marks the hot as new. It starts as a 10 by 10 square in page units at
        /// (x, y).
        /// </summary>
        private BookHot MakeNewHot(int x, int y, string hotResId, string hotTitle, string contentType, string resType, string subContentType, string contentNo,string filePath="")
        {
            BookHot bookHot = new BookHot();
            bookHot.hotId = "";
            bookHot.top = y;
            bookHot.left = x;
            bookHot.right = x + 10;
            bookHot.bottom = y + 10;
            bookHot.title = hotTitle;
            bookHot.subContentType = subContentType;
            bookHot.contentType = contentType;
            bookHot.courseWareId = hotResId;
            bookHot.resourceType = resType;
            // The page number must parse as an integer, otherwise System.Convert.ToInt32 throws. Loading
            // filters hots by comparing this number, as invariant text, with CurPageInfo.pageNum.
            bookHot.pageNum = System.Convert.ToInt32(this.ViewModel.CurPageInfo.pageNum);
            bookHot.resourceCode = contentNo;
            bookHot.courseWareFileList = new List<HotFile>
            {
                new HotFile { fileUrl = filePath}
            };
            return bookHot;
        }

        /// <summary>
        /// True when a Border in the grid has a cell containing the point. The Label indicator is
        /// not a Border, so it never counts. When obj is given, that hot's own border is skipped,
        /// so a move does not collide with itself.
        /// </summary>
        private bool HasHot(Point pt, BookHot obj = null)
        {
            bool bRet = false;
            var dbRowWidth = PrepareHotContent.Width / GridColumns;
            var dbColumnHeight = PrepareHotContent.Height / GridRows;
            foreach (var control in PrepareHotContent.Children)
            {
                if (!(control is Border))
                    continue;
                var ctrl = control as FrameworkElement;
                // As in SetMoved, row holds the column index and col holds the row index.
                var row = ctrl.GetValue(Grid.ColumnProperty);
                var col = ctrl.GetValue(Grid.RowProperty);
                Rect size = new Rect(System.Convert.ToInt32(row) * dbRowWidth, System.Convert.ToInt32(col) * dbColumnHeight, dbRowWidth, dbColumnHeight);
                if (!size.Contains(pt))
                    continue;
                if (obj == null)
                {
                    bRet = true;
                    break;
                }
                if (ctrl.Tag == obj)
                    continue;
                bRet = true;
                break;
            }
            return bRet;
        }
        /// <summary>
        /// Handler for MSG_ADDRESOURCE. It appends at the count of rootStorageResourceList, whereas
        /// AddHotFromRes appends at the count of storageCatalogList.
        /// </summary>
        private void AddResorce(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource res)
        {
            int nCount = this.ViewModel.StorageResourceViewModel.StorageResourcesList.rootStorageResourceList.Count;
            this.ViewModel.StorageResourceViewModel.ExecuteAddResource(nCount, res, null);
        }
        #endregion

        #region 辅助
        /// <summary>
        /// Shows the grid lines and builds the indicator only during an external drag over a loaded
        /// page.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (_objRef == null)
                return;
            if(this.ViewModel.CurPageInfo == null)
                return;
            if (!PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = true;
            if (_lblCanDrag == null)
                BuiltDragLbl();
        }

        /// <summary>
        /// Moves the indicator under the cursor during an external drag.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_objRef == null)
                return;
            if(this.ViewModel.CurPageInfo == null)
                return;
            if (!PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = true;
            var pt = e.GetPosition(InternalHotContent);
            SetCanDragIn(pt);
        }

        /// <summary>
        /// The label is sized to one cell when it is created and is not resized later.
        /// </summary>
        private void BuiltDragLbl()
        {
            if (_lblCanDrag != null)
                return;
            _lblCanDrag = new Label();
            _lblCanDrag.Width = PrepareHotContent.Width / GridColumns;
            _lblCanDrag.Height = PrepareHotContent.Height / GridRows;
        }

        /// <summary>
        /// Built once from the "IconForbid" geometry resource and sized slightly smaller than a
        /// cell at that moment.
        /// </summary>
        private Path GetPath()
        {
            if (_path == null)
            {
                _path = new Path
                {
                    Data = Geometry.Parse(TryFindResource("IconForbid").ToString()),
                    Fill = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102)),
                    Width = PrepareHotContent.Width / GridColumns - 3,
                    Height = PrepareHotContent.Height / GridRows - 10,
                    Stretch = Stretch.Uniform,
                    Stroke = Brushes.White,
                    StrokeThickness = 1
                };
            }

            return _path;
        }

        /// <summary>
        /// Moves the indicator to the cell under the point and shows whether a drop there is
        /// allowed.
        /// </summary>
        private void SetCanDragIn(Point pt)
        {
            int iRow, iColumn;
            GetRowColumn(pt, out iRow, out iColumn);
            if (HasHot(pt) || CheckPointInSide(pt))
            {
                _lblCanDrag.Background = null;
                _lblCanDrag.Content = GetPath();
                // A zero-alpha brush keeps the label hit-testable, which a null background would
                // not.
                _lblCanDrag.Background = new SolidColorBrush(Color.FromArgb(0, 128, 128, 128));
            }
            else
            {
                _lblCanDrag.Content = null;
                _lblCanDrag.Background = new SolidColorBrush(Color.FromArgb(178, 130, 193, 41));
            }
            if (!PrepareHotContent.Children.Contains(_lblCanDrag))
                PrepareHotContent.Children.Add(_lblCanDrag);
            // A point outside the grid gives -1, and the label then stays in its previous cell.
            if (iRow >= 0)
                Grid.SetRow(_lblCanDrag, iRow);
            if (iColumn >= 0)
                Grid.SetColumn(_lblCanDrag, iColumn);
        }

        /// <summary>
        /// Outputs the cell containing the point, found with the same inclusive scan as
        /// SetPrepareHotPos. Both outputs are -1 when no cell contains it.
        /// </summary>
        private void GetRowColumn(Point pt, out int iRow, out int iColumn)
        {
            var dbRowWidth = PrepareHotContent.Width / GridColumns;
            var dbColumnHeight = PrepareHotContent.Height / GridRows;
            for (int column = 0; column < GridColumns; column++)
            {
                for (int row = 0; row < GridRows; row++)
                {
                    Rect size = new Rect(column * dbRowWidth, row * dbColumnHeight, dbRowWidth, dbColumnHeight);
                    if (!size.Contains(pt))
                        continue;
                    iColumn = column;
                    iRow = row;
                    return;
                }
            }
            iRow = -1;
            iColumn = -1;
        }

        /// <summary>
        /// Hides the grid lines and the indicator when an external drag leaves the view.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (_objRef == null)
                return;
            if (PrepareHotContent.ShowGridLines)
                PrepareHotContent.ShowGridLines = false;
            if (PrepareHotContent.Children.Contains(_lblCanDrag))
                PrepareHotContent.Children.Remove(_lblCanDrag);
        }

        /// <summary>
        /// Collects the tags of every hot whose rectangle meets a 20 by 20 square centred on the
        /// point. Canvas hots use their Canvas.Left/Top. Grid hots use their cell origin together
        /// with their actual size.
        /// </summary>
        private List<object> GetBesideHots(Point pt)
        {
            Rect rect = new Rect(pt.X - 10, pt.Y - 10, 20, 20);
            List<object> ret = new List<object>();
            foreach (var ctrl in InternalHotContent.Children)
            {
                var iconCtrl = ctrl as Border;
                if(iconCtrl == null)
                    continue;
                double dbLeft = StringUtils.ToDouble(iconCtrl.GetValue(Canvas.LeftProperty));
                double dbTop = StringUtils.ToDouble(iconCtrl.GetValue(Canvas.TopProperty));
                Rect rectAero = new Rect(dbLeft,dbTop, iconCtrl.ActualWidth, iconCtrl.ActualHeight );
                if(rect.IntersectsWith(rectAero))
                {
                    ret.Add(iconCtrl.Tag);
                }
            }
            foreach (var ctrl in PrepareHotContent.Children)
            {
                var iconCtrl = ctrl as Border;
                if (iconCtrl == null)
                    continue;
                var valColumn = StringUtils.ToDouble(iconCtrl.GetValue(Grid.ColumnProperty));
                var valRow = StringUtils.ToDouble(iconCtrl.GetValue(Grid.RowProperty));
                var dbRowWidth = PrepareHotContent.Width / GridColumns;
                var dbColumnHeight = PrepareHotContent.Height / GridRows;
                double dbLeft = valColumn * dbRowWidth;
                double dbTop =  valRow * dbColumnHeight;
                Rect rectAero = new Rect(dbLeft,dbTop, iconCtrl.ActualWidth, iconCtrl.ActualHeight );
                if (rect.IntersectsWith(rectAero))
                {
                    ret.Add(iconCtrl.Tag);
                }
            }
            return ret;
        }
        #endregion

        #region IBookView
        /// <summary>
        /// Any other type leaves DataContext null, and most handlers would then fail when they read
        /// ViewModel.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            this.DataContext = viewModel as RalmeNix.Courseware.ViewModel.Epub2PrepareLogViewModel;
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// Closes the float window when the float control is a NullPrepareLogView, then removes
        /// every message registration made under this token, including a pending cloud-disk one.
        /// </summary>
        public void Dispose()
        {
            if(uc is NullPrepareLogView)
            {
                 (uc as NullPrepareLogView).Dispose();
                 Window.GetWindow(uc).Close();
            }
       
            IMessangerService msgger = CoreFactory.GetInstance().GetMessangerService();
            msgger.GetMessanger().UnRegister("ShowPageInfo", this);
            msgger.GetMessanger().UnRegister(SystemMsg.MSG_EDITRESOURCE, this);
            msgger.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRECOURSEWARE, this);
            msgger.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            msgger.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            msgger.GetMessanger().UnRegister(SystemMsg.MSG_ADDRESOURCE, this);
            msgger.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
        }

        /// <summary>
        /// Optional host callback. On load it is called with Visible.
        /// </summary>
        public System.Action<System.Windows.Visibility> BookViewVisiableAction
        {
            get;
            set;
        }
        /// <summary>
        /// Opens the current courseware as a Courseware dialog in the editor, owned by this view's
        /// window.
        /// </summary>
        public void OnBookViewClick()
        {
            var win = VisualTreeUtils.GetAncestor <Window>(this);
            ResourceMetaType resourceMetaType = new ResourceMetaType()
            {
                TypeHot = HotType.Courseware,
                ShowType = ResourceShowType.Dialog,
                UageEnvironment = ResourceEnvironment.Editor
            };
            PlayerFactory.GetResourceLoader(resourceMetaType, ContextService.AddInDataCtx.CurrentCourseware)
                .ShowAsDialog(win, ResourceJoint.Editor, ResourceLevel.Default);
        }

        /// <summary>
        /// Optional host callback. On load it is called with Collapsed.
        /// </summary>
        public System.Action<System.Windows.Visibility> DownReleaseBaseVisiableAction
        {
            get;
            set;
        }
        #endregion
    }
}
