/*
 * Shows one page of an epub3 book in an embedded browser and lays a 19-row by 24-column grid over
 * it. The page's hot spots (BookHot items in the view model's PrepareHotList) are drawn on that
 * grid as icon borders, each placed in the cell that contains its page coordinates. ShowHot drives
 * redraws: it loads the page URL, SetSize fits the page into the available area at its own aspect
 * ratio, and LoadingPreparePageHot rebuilds the hot-spot borders. Hot spots are added by dropping
 * resources, storage items, web search results or cloud files onto a cell, and moved by dragging
 * an existing border; page coordinates are computed from the snapped cell position and written
 * back to the BookHot. Drags from other panels arrive as messenger messages that set _objRef,
 * which the global mouse-up handler consumes, and Dispose unregisters the handlers the constructor
 * registers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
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
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Convert;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using WpfWebControl.handler;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;
using resource = RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Panel;

namespace RalmeNix.Courseware.View
{
   // The editor of an epub3 courseware, opened by ICourcewareService.ShowCourseWare.
   [ResourceContract(TypeHot = HotType.Epub3PreLog, ShowType = ResourceShowType.Default, UsageEnvironment = ResourceEnvironment.Courseware)]
   [ResourceContract(TypeHot = HotType.Image, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
   public partial class Epub3PrepareLogView : IResourceView, IBookView
   {
      /// <summary>
      /// Cell counts of the overlay grid. The constructor creates this many row and column
      /// definitions, and every cell lookup below divides the content size by these values, so
      /// changing them after a view is built puts the grid and the calculations out of step.
      /// </summary>
      public static int GridRows = 19;
      public static int GridColumns = 24;

      /// <summary>
      /// Click counter for the double-click test in OnMouseLeftButtonUp: 0 means no recent click,
      /// and a one-second timer puts it back to 0.
      /// </summary>
      private int _dbClickSet = 0;
      /// <summary>
      /// Set when the left button goes down on a hot-spot border; OnBeginDrag starts a drag only
      /// while it is set, and OnEndDrop clears it.
      /// </summary>
      private bool _bInClick;
      /// <summary>
      /// Object being dragged in from another panel, received through MSG_RESOURCEREF. While it is
      /// non-null the mouse handlers show the grid and drop indicator, and OnGlobalMouseUp takes it
      /// and clears it.
      /// </summary>
      private object _objRef;
      /// <summary>
      /// Created in the Loaded handler and registered with the browser again when a courseware
      /// refresh arrives in the Review environment.
      /// </summary>
      private JSHtmlCallBack _jsHtmlCallBack = null;
      /// <summary>
      /// Floating control created on Loaded; the size handler does nothing until it exists, and
      /// Dispose closes its window when it is a NullPrepareLogView.
      /// </summary>
      private FrameworkElement uc = null;
      private bool _isLoading = false;
      /// <summary>
      /// Snapped cell position, in content coordinates, where a web-search or cloud-disk item was
      /// dropped; it is kept until the asynchronous reply arrives so the hot spot can be created
      /// there, and OnCloudDiskResourceRef resets it to null.
      /// </summary>
      private Point? _ptCloudRefPos = null;
      /// <summary>
      /// One-cell drop indicator placed in the grid during drags; BuiltDragLbl creates it on first
      /// use and it is removed when the drag ends or leaves the area.
      /// </summary>
      private Label _lblCanDrag;
      /// <summary>
      /// Forbid icon shown inside the drop indicator over occupied cells; GetPath creates it once.
      /// </summary>
      private Path _path;

      /// <summary>
      /// Null whenever DataContext is not an Epub3PrepareLogViewModel, for example after
      /// SetViewModel received another type.
      /// </summary>
      private Epub3PrepareLogViewModel ViewModel
      {
         get
         {
            return DataContext as Epub3PrepareLogViewModel;
         }
      }

      #region 生命周期
      public Epub3PrepareLogView()
      {
         InitializeComponent();

         // Builds the grid of equal rows and columns that hot-spot borders are placed into; the
         // counts come from the static fields.
         for (int i = 0; i < GridRows; i++) PrepareHotContent.RowDefinitions.Add(new RowDefinition());

         for (int i = 0; i < GridColumns; i++) PrepareHotContent.ColumnDefinitions.Add(new ColumnDefinition());

         // Every registration passes this view as the token, which is what Dispose uses to
         // unregister them.
         IMessangerService ins = CoreFactory.GetInstance().GetMessangerService();
         // 响应刷新热点
         ins.GetMessanger().Register("ShowPageInfo", () =>
         {
            // The guard is reset first so that ShowHot is not skipped while an earlier redraw is
            // still marked as running.
            _isLoading = false;
            ShowHot();
         }, this);
         ins.GetMessanger().Register<resource>(SystemMsg.MSG_EDITRESOURCE, OnEditResorce, this);
         ins.GetMessanger().Register(SystemMsg.MSG_REFUSHRECOURSEWARE, OnRefreshCourseware, this);
         ins.GetMessanger().Register<resource>(SystemMsg.MSG_ADDRESOURCE, AddResorce, this);
         // Another panel reports the object it is dragging; it is kept until the next global
         // mouse-up.
         ins.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, obj => { _objRef = obj; }, this);
         ins.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, () =>
         {
            // A one-shot 10 ms System.Timers.Timer defers the work; its Elapsed event runs on a
            // thread-pool thread, so OnGlobalMouseUp is marshalled back to the UI thread through
            // DispatcherUtils.
            Timer time1 = new Timer(10);
            time1.Elapsed += (sender, args) =>
            {
               // Only the timer created in this call acts; it is stopped before the work is
               // dispatched.
               if (time1 != sender) return;
               time1.Stop();
               DispatcherUtils.Invoke(new Action(OnGlobalMouseUp));
            };
            // AutoReset false makes the timer fire once.
            time1.AutoReset = false;
            time1.Enabled = true;
         }, this);
      }

      private void OnRefreshCourseware()
      {
         // Acts only in the Review environment: it clears the loading guard so ShowHot really
         // runs, rebuilds the page and hot spots, and registers the JS callback object with the
         // browser again.
         ResourceEnvironment env = ContextService.AddInDataCtx.Environment;
         if (env != ResourceEnvironment.Review)
         {
            return;
         }

         _isLoading = false;
         ShowHot();
         if (_jsHtmlCallBack != null)
         {
            webBrowser.RegisterJsObject(_jsHtmlCallBack);
         }
      }

      private void Epub3PrepareLogView_Loaded(object sender, RoutedEventArgs e)
      {
         // On load the host's two visibility actions are invoked (book view visible,
         // DownReleaseBase collapsed), a JS callback object is registered with the browser, and
         // the floating control is created over HotContent, bound to the storage resource list.
         BookViewVisiableAction?.Invoke(Visibility.Visible);
         DownReleaseBaseVisiableAction?.Invoke(Visibility.Collapsed);
         _jsHtmlCallBack = new JSHtmlCallBack(this);
         webBrowser.RegisterJsObject(new JSHtmlCallBack(this));
         uc = CourseWareFloatService.CreateFloatControl(HotContent, ViewModel.StorageResourceViewModel);
      }

      private void HotContentOnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
      {
         // Keeps the floating window in step with the content size, then calls ShowHot(false),
         // which leaves the browser's player in place and only refits the page and rebuilds the
         // hot-spot borders.
         if (uc == null) return;
         var win = Window.GetWindow(uc) as AiDropWin;
         win?.Parent_SizeChanged(null, null);
         ShowHot(false);
      }

      private void WebBrowser_OnFailLoad(object sender, FailLoadEventArgs arg)
      {
         // The message box is shown through DispatcherUtils so that it runs on the UI thread,
         // whatever thread raises the event.
         DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_CantOpenUrl, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Stay));
      }

      /// <summary>
      /// 改变资源名称
      /// </summary>
      /// <param name="res"></param>
      private void OnEditResorce(resource res)
      {
         // Renames are ignored while the view is hidden.
         if (Visibility != Visibility.Visible)
            return;

         DispatcherUtils.Invoke(() =>
         {
            bool bChange = false;
            // A hot matches the edited resource when both map to the same HotType and its
            // resourceCode equals the resource's contentNo. A title change sets bChange, and only
            // that triggers a rebuild so the tooltips update; courseWareId is overwritten for
            // every match, which alone does not rebuild.
            foreach (BookHot book in ViewModel.PrepareHotList)
            {
               IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
               HotType type = resourceTypeService.GetHotTypeBySubContentType(book.subContentType);
               HotType type1 = resourceTypeService.GetHotTypeBySubContentType(res.subContentType);
               if (type == type1 && book.resourceCode == res.contentNo)
               {
                  if (!book.title.Equals(res.resourcesName))
                  {
                     book.title = res.resourcesName;
                     bChange = true;
                  }
                  book.courseWareId = res.resourcesId;
               }
            }
            if (bChange)
               LoadingPreparePageHot();
         });
      }

      #endregion

      #region 方法

      private void SetSize()
      {
         // Fits the page into HotContent at the page's aspect ratio, using the page size from
         // CurPageInfo or 1024 × 640 when it is missing. Example: HotContent 1200 × 600 and page
         // 1024 × 640 give ratios 1.17 and 0.94, so height is the limit and the page becomes 600
         // high and ceil(0.9375 × 1024) = 960 wide. The grid and browser take the same size; if
         // the browser already has it, only its zoom is refreshed.
         if (ViewModel == null || ViewModel.CurPageInfo == null) return;
         // double.Parse throws on a width or height string that is not a number in the current
         // culture.
         double pageWidth = ViewModel.CurPageInfo.width == null ? Epub3PrepareLogView.pageWidth : double.Parse(ViewModel.CurPageInfo.width);
         double pageheight = ViewModel.CurPageInfo.height == null ? Epub3PrepareLogView.pageHeight : double.Parse(ViewModel.CurPageInfo.height);

         double width = HotContent.ActualWidth;
         double height = HotContent.ActualHeight;
         if (width / pageWidth > height / pageheight)
         {
            double scale = height / pageheight;
            InternalHotContent.Height = height;
            InternalHotContent.Width = Math.Ceiling(scale * pageWidth); //设置宽度
         }
         else
         {
            double scale = width / pageWidth;
            InternalHotContent.Width = width;
            InternalHotContent.Height = Math.Ceiling(scale * pageheight); //设置高度
         }

         PrepareHotContent.Width = InternalHotContent.Width;
         PrepareHotContent.Height = InternalHotContent.Height;

         if (Math.Abs(webBrowser.Width - InternalHotContent.Width) < 0.00001 && Math.Abs(webBrowser.Height - InternalHotContent.Height) < 0.00001)
         {
            webBrowser.RefreshZoom();
         }
         else
         {
            webBrowser.Width = InternalHotContent.Width;
            webBrowser.Height = InternalHotContent.Height;
         }
      }

      /// <summary>
      /// 弹出热点提示
      /// </summary>
      private void ShowHot(bool bRemoveAll = true)
      {
         // The guard prevents overlapping redraws. It is cleared once either branch below has
         // finished, and the "ShowPageInfo" message and a courseware refresh also clear it.
         if (_isLoading) return;
         _isLoading = true;

         DispatcherUtils.Invoke(() =>
         {
            // Runs on the UI thread; the loading indicator is hidden and the browser shown before
            // deciding whether there is anything to draw.
            NoBookPage.Visibility = Visibility.Collapsed;
            webBrowser.Visibility = Visibility.Visible;
            var message = CoreFactory.GetInstance().GetMessangerService();
            message.GetMessanger().NotifyColleagues("HideLoading");

            // With the view hidden or no page to show, all hot-spot borders are removed. If a view
            // model exists, the browser is replaced by the no-book panel, whose text reports no
            // book data when BookId is empty, or a deleted book when only the page info is
            // missing. The guard is cleared before returning.
            if (Visibility != Visibility.Visible || ViewModel == null || ViewModel.CurPageInfo == null)
            {
               PrepareHotContent.Children.Clear();
               if (ViewModel != null)
               {
                  webBrowser.Visibility = Visibility.Collapsed;
                  NoBookPage.Visibility = Visibility.Visible;
                  if (string.IsNullOrEmpty(ViewModel.BookId))
                     TbNoBookPage.Text = LanguageFactory.LanguageKeys.CourseWare_NoBookData;
                  else if (ViewModel.CurPageInfo == null)
                     TbNoBookPage.Text = LanguageFactory.LanguageKeys.CourseWare_DeletedBooksTips;
               }

               _isLoading = false;
               return;
            }

            // bRemoveAll, true by default, removes the current player from the browser before the
            // page is reloaded.
            if (bRemoveAll)
               webBrowser.RemovePlayer();
            // The page the view model points at (its server address); a resize keeps the page loaded.
            if (webBrowser.Url != ViewModel.CurPageInfo.bookImg) webBrowser.Url = ViewModel.CurPageInfo.bookImg;
            // SetSize must run before LoadingPreparePageHot, which reads InternalHotContent's
            // width and height to size and place the icons.
            SetSize();
            LoadingPreparePageHot();
            _isLoading = false;
         });
      }

      /// <summary>
      /// Adds the Open item, and Delete too unless bDel is false. The extra settings item is added
      /// only when the level-teaching function is loaded and the hot spot resolves to Courseware.
      /// </summary>
      private void SetMenu(FrameworkElement tb, bool bDel = true)
      {
         // Items are appended to any existing context menu; LoadingPreparePageHot calls this once
         // for each freshly created Border.
         if (tb.ContextMenu == null) tb.ContextMenu = new ContextMenu();

         MenuItem open = new MenuItem { Header = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Open };
         open.Click += menu_Click;
         tb.ContextMenu.Items.Add(open);
         if (!bDel) return;
         MenuItem del = new MenuItem { Header = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete };
         del.Click += menu_Click;
         tb.ContextMenu.Items.Add(del);

         bool isLoad = false;
         ModuleConfigModel moduleConfig = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.BookCatalog];
         if (moduleConfig != null && moduleConfig.FunctionSettings != null)
         {
            if (moduleConfig.FunctionSettings.ContainsKey(FunctionKey.LevelTeachSet))
            {
               var set = moduleConfig.FunctionSettings[FunctionKey.LevelTeachSet];
               isLoad = set != null && set.IsLoad;
            }
         }
         if (isLoad)
         {
            var book = tb.Tag as RalmeNix.JsonModel.Teach.GetBookHotList.BookHot;
            if (book == null) return;
            IResourceTypeService ins = BusinessFactory.GetInstance().GetResourceTypeService();
            // The hot type comes from subContentType when that is present, otherwise from
            // resourceType.
            HotType hotType = !string.IsNullOrEmpty(book.subContentType) ? ins.GetHotTypeBySubContentType(book.subContentType) : ins.FromPrepareLessonHotConverHotType(book.resourceType);

            if (hotType != HotType.Courseware) return;

            MenuItem set = new MenuItem { Header = this.TryFindResource("GlobalLanguage_LevelTeachSet").ToString() };
            set.Click += miSetting_Click;
            tb.ContextMenu.Items.Add(set);
         }
      }

      // 快捷工具栏配置
      private void miSetting_Click(object sender, RoutedEventArgs e)
      {
         // Walks from the clicked item up to the Border that opened the menu (MenuItem,
         // ContextMenu, Popup, PlacementTarget), then opens a FlashTool run dialog for the hot:
         // its resourceCode becomes the resource Id, the hot itself travels in AddInfo.Reserve,
         // and the resource is marked as not decrypted and not streamed.
         MenuItem item = sender as MenuItem;
         if (item == null) return;

         ContextMenu t = item.Parent as ContextMenu;
         if (t == null) return;

         Popup popup = t.Parent as Popup;
         if (popup == null) return;

         Border border = popup.PlacementTarget as Border;
         if (border == null) return;

         object obj = border.Tag;
         if (obj == null) return;
         string hotId="";
         if (obj is BookHot)
         {
            hotId = (obj as BookHot).resourceCode;
         }

         ResourceInfo res = new ResourceInfo
         {
            Id = hotId,
            EncryptInfo =
               new ResourceEncryptInfo()
               {
                  EncryptState = ResourceEncryptStatus.GetNotDecryption()
               },
            UriInfo = new ResourceUriInfo()
            {
               IsStream = false,
            },
            AddInfo = new ResourceAddInfo
            {
               Reserve = obj
            },

            ShowType = ResourceShowType.Run,
            TypeInfo = new ResourceTypeInfo
            {
               TypeHot = HotType.FlashTool
            }
         };
         Window win = VisualTreeUtils.GetAncestor<Window>(this);
         PlayerFactory.GetResourceLoader(res, ResourceEnvironment.Review, ResourceShowType.Run, null, ResourceFlowEnum.DefaultPrepare).ShowAsDialog(win, ResourceJoint.LessonCast);
      }

      private void menu_Click(object sender, RoutedEventArgs e)
      {
         // Finds the hot-spot Border the same way as miSetting_Click and picks the action by
         // comparing the item's header text with the localized Open and Delete strings, so these
         // must match the headers SetMenu assigned.
         MenuItem item = sender as MenuItem;
         if (item == null) return;

         ContextMenu t = item.Parent as ContextMenu;
         if (t == null) return;

         Popup popup = t.Parent as Popup;
         if (popup == null) return;

         Border border = popup.PlacementTarget as Border;
         if (border == null) return;

         object obj = border.Tag;
         if (obj == null) return;

         if (item.Header.ToString() == GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Open)
         {
            // Open plays the hot in a Review run dialog; a HotPointInfo first gets the view
            // model's content key copied into its courseware info when that info exists.
            if (obj is BookHot) // 单独的一个热点
            {
               BookHot hot = obj as BookHot;
               Window win = VisualTreeUtils.GetAncestor<Window>(this);
               PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Review, ResourceShowType.Run, null, ResourceFlowEnum.DefaultPrepare).ShowAsDialog(win, ResourceJoint.LessonCast);
            }
            else if (obj is HotPointInfo)  // 多合一的一个热点
            {
               HotPointInfo hot = obj as HotPointInfo;
               if (hot.CoursewareInfo != null) hot.CoursewareInfo.ContentKey = ViewModel.StrContentkey;

               Window win = VisualTreeUtils.GetAncestor<Window>(this);
               PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Review, ResourceShowType.Run, null, ResourceFlowEnum.DefaultPrepare).ShowAsDialog(win, ResourceJoint.LessonCast);
            }
         }
         else if (item.Header.ToString() == GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete)
         {
            // Delete applies only to BookHot tags: the hot leaves PrepareHotList, the courseware
            // service gets the updated list, and its Border is removed directly instead of
            // rebuilding the whole grid.
            if (obj is BookHot)
            {
               BookHot hot = obj as BookHot;
               ViewModel.IsHotEdit = true;
               ViewModel.PrepareHotList.Remove(hot);
               ICourcewareService serv = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>().GetCourcewareService();
               serv.RefreshBookHotList(ViewModel.PrepareHotList);
               PrepareHotContent.Children.Remove(popup.PlacementTarget as UIElement);
            }
         }
      }

      /// <summary>
      /// 检测是否需要在页面编辑器构造 热点 弹出Popup 对应PopopMove
      /// </summary>
      public void LoadingPreparePageHot()
      {
         // Rebuilds every hot-spot border for the current page. Icon size is the smaller of the
         // integer cell width and height, and at least 3. Example: a 960 × 600 content area gives
         // cells of 960/24 = 40 and 600/19 = 31 by integer division, so size is 31 and icons are
         // 30; the Border holds the icon directly because 31 is not below 26, and ShowMode stays
         // unset because 31 is below 38.
         PrepareHotContent.Children.Clear();
         var columnWidth = (int)InternalHotContent.Width / GridColumns;
         var rowHeight = (int)InternalHotContent.Height / GridRows;
         var size = columnWidth > rowHeight ? rowHeight : columnWidth;
         if (size <= 2) size = 3;

         foreach (var book in ViewModel.PrepareHotList)
         {
            // Only hots whose pageNum, formatted with the invariant culture, equals the current
            // page's pageNum string are drawn.
            if (book.pageNum.ToString(CultureInfo.InvariantCulture) != ViewModel.CurPageInfo.pageNum) continue;

            //获取热点类型hotType
            IResourceTypeService service = BusinessFactory.GetInstance().GetResourceTypeService();
            HotType hotType = !string.IsNullOrEmpty(book.subContentType) ? service.GetHotTypeBySubContentType(book.subContentType) : service.FromPrepareLessonHotConverHotType(book.resourceType);

            string iconPath = string.Empty;
            FormatType formatType = FormatType.Unknown;

            // Only Flash hots get a thumbnail, from their first file URL resolved to a server URI;
            // other types show only the type icon from GetIconPathForCS, with the format left as
            // Unknown.
            if (hotType == HotType.Flash)
            {
               if (book.courseWareFileList != null)
               {
                  if (book.courseWareFileList.Count > 0) iconPath = book.courseWareFileList[0].fileUrl;
               }
               formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(book.format);
            }
            if (!string.IsNullOrEmpty(iconPath)) iconPath = ServerUriService.GetServerUriByRelativePathOrFileId(iconPath);

            var cur = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);
            AiIcon ai = new AiIcon
            {
               ToolTip = book.title,
               IconWidth = size - 1,
               IconHeight = size - 1,
               ThumbWidth = size - 1,
               ThumbHeight = size - 1,
               BorderThickness = new Thickness(1),
               IconType = cur,
               ImageUri = iconPath,
               IsEncript = (bool)new EncriptConvert().Convert(book, null, null, null)
            };

            // Named "hbd" so the hit-test helpers can find the border from any element inside it;
            // Tag carries the BookHot for menus, drags and double-clicks.
            Border tb = new Border
            {
               Name = "hbd",
               Tag = book,
               Focusable = true,
               BorderThickness = new Thickness(1),
               VerticalAlignment = VerticalAlignment.Center,
               HorizontalAlignment = HorizontalAlignment.Center
            };

            // Below 26 the icon is wrapped in a Viewbox of the cell size that scales it uniformly;
            // from 38 up the icon's ShowMode is set to Show.
            if (size < 26)
            {
               tb.Child = new Viewbox()
               {
                  Width = size,
                  Height = size,
                  AllowDrop = true,
                  Stretch = Stretch.Uniform,
                  Child = ai
               };
            }
            else
            {
               if (size >= 38) ai.ShowMode = ShowModes.Show;
               tb.Child = ai;
            }
            // SetMenu reads the Tag set above, and SetPrepareHotPos adds the border to the grid
            // last.
            SetTbUi(tb);
            SetMenu(tb);
            SetPrepareHotPos(tb);
         }
      }

      private void SetTbUi(Border tb)
      {
         // Clicking with either button focuses the border and gives it the #FF7100 brush; losing
         // focus sets CornflowerBlue, so only the focused border keeps the highlight.
         tb.LostFocus += (sender, args) =>
         {
            Border t = sender as Border;
            if (t == null) return;
            t.BorderBrush = Brushes.CornflowerBlue;
         };

         tb.MouseLeftButtonUp += (sender, args) =>
         {
            Border t = sender as Border;
            if (t == null) return;
            t.Focus();
            t.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7100"));
         };

         tb.MouseRightButtonUp += (sender, args) =>
         {
            Border t = sender as Border;
            if (t == null) return;
            t.Focus();
            t.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7100"));
         };
      }

      /// <summary>
      /// 设置教学页热点定位
      /// </summary>
      private void SetPrepareHotPos(FrameworkElement tb)
      {
         // Maps the hot's page coordinates to the content area and adds the border to the cell
         // containing that point. Example: page 1024 × 640, content 960 × 600, hot at left 512 and
         // top 320 gives (480, 300). Rect.Contains includes edges and columns are scanned first,
         // so x = 480, on the edge between columns 11 and 12, lands in column 11, and y = 300
         // falls in row 9 (284.2 to 315.8). A point outside every cell is not added, so that hot
         // is not shown.
         BookHot hot = tb.Tag as BookHot;
         if (hot == null) return;

         // x 比 宽
         Double pageWidth = ViewModel.CurPageInfo.width == null ? Epub3PrepareLogView.pageWidth : double.Parse(ViewModel.CurPageInfo.width);
         double left = StringUtils.ToDouble(hot.left);
         double imgWidth = StringUtils.ToDouble(InternalHotContent.Width);
         double addX = imgWidth * (left / pageWidth);

         // y 比 高
         Double pageheight = ViewModel.CurPageInfo.height == null ? Epub3PrepareLogView.pageHeight : double.Parse(ViewModel.CurPageInfo.height); ;
         double top = StringUtils.ToDouble(hot.top);
         double imgHeight = StringUtils.ToDouble(InternalHotContent.Height);
         double addY = imgHeight * (top / pageheight);

         Point srcPoint = new Point(addX, addY);
         var columnWidth = InternalHotContent.Width / GridColumns;
         var rowHeight = InternalHotContent.Height / GridRows;
         for (int j = 0; j < GridColumns; j++)
         {
            for (int i = 0; i < GridRows; i++)
            {
               Rect rectCur = new Rect(j * columnWidth, i * rowHeight, columnWidth, rowHeight);
               if (!rectCur.Contains(srcPoint)) continue;
               Grid.SetRow(tb, i);
               Grid.SetColumn(tb, j);
               PrepareHotContent.Children.Add(tb);
               return;
            }
         }
      }
      #endregion

      private bool MouseInArea()
      {
         // True only when the resource center allows dragging into this window and the cursor lies
         // inside InternalHotContent on screen. GetCursorPos gives screen pixels, so the element's
         // size is scaled by VisualHelper.SystemDpiSize and reduced by one to compare in the same
         // units. An element with no size yet returns false.
         IResourceCenterService ins = ResourceCenterFactory.ResourceCenterService;
         User32ImportUtils.Win32Point pt = new User32ImportUtils.Win32Point();
         if (!ins.CanDragResource(Window.GetWindow(this))) return false;

         User32ImportUtils.GetCursorPos(ref pt);
         Point ptAb = new Point(pt.X, pt.Y);
         Point ptWnd = InternalHotContent.PointToScreen(new Point(0, 0));
         if (InternalHotContent.ActualWidth <= 0 || InternalHotContent.ActualHeight <= 0) return false;
         Size size = new Size(InternalHotContent.ActualWidth * VisualHelper.SystemDpiSize - 1, InternalHotContent.ActualHeight * VisualHelper.SystemDpiSize - 1);
         Rect rectEnd = new Rect(ptWnd, size);
         if (!rectEnd.Contains(ptAb)) return false;

         return true;
      }

      private void OnCloudDiskResourceRef(object obj)
      {
         // Handles the cloud-disk reply: a resource becomes a hot spot at the remembered cell,
         // after which the position is cleared and the reply handler unregistered. A reply that is
         // not a resource, or a missing position, returns early and leaves the registration in
         // place.
         if (!(obj is resource)) return;

         resource res = obj as resource;
         if (!_ptCloudRefPos.HasValue) return;
         Point pt1 = _ptCloudRefPos.Value;
         AddHotFromRes(pt1, res);

         _ptCloudRefPos = null;
         IMessangerService ms = CoreFactory.GetInstance().GetMessangerService();
         ms.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
      }

      #region 教学准备区域

      private void OnGlobalMouseUp()
      {
         // Ends a drag from another panel. The pending reference is taken and cleared first, so
         // one mouse-up consumes it once, and the grid lines are hidden. Cloud files and web
         // search results are resolved asynchronously and only their target cell is recorded here;
         // a plain resource becomes a hot spot at once, provided the view is visible, laid out and
         // under the cursor.
         if (_objRef == null) return;
         object obj = _objRef;
         _objRef = null;

         if (PrepareHotContent.ShowGridLines) PrepareHotContent.ShowGridLines = false;

         if (obj is CloudFileInfo)
         {
            if (!MouseInArea()) return;

            // Unregistering before registering makes a second drop replace the earlier reply
            // handler instead of adding another; each reply is dispatched to the UI thread.
            IMessangerService ms = CoreFactory.GetInstance().GetMessangerService();
            ms.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
            ms.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE, o => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, new object[] { o }), this);

            // The cursor is snapped to its cell; OnCloudDiskResourceRef uses this value when the
            // reply arrives.
            _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, obj);

            return;
         }
         if (obj is SearchApiResp)
         {
            if (!MouseInArea()) return;

            _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));

            IWebResourceService ins = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
            // OperateCompletedCallBack reads _ptCloudRefPos, so it has to be set before this call.
            ins.OperateWebSource(obj as SearchApiResp, -1, OperateCompletedCallBack, null, null);
            return;
         }
         resource res = obj as resource;
         if (res == null) return;
         if (Visibility != Visibility.Visible || InternalHotContent.Width <= 0 || InternalHotContent.Height <= 0) return;
         if (!MouseInArea()) return;

         Point pty = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));
         AddHotFromRes(pty, res);
      }

      private void OnMouseLeftButtonDn(object sender, MouseButtonEventArgs e)
      {
         // Arms drag-to-move only when the press lands on a Border named "hbd" carrying a BookHot;
         // the hit-tested visual is walked up to that border.
         HitTestResult result = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
         if (result == null) return;

         Border tb = VisualTreeUtils.GetParentObject<Border>(result.VisualHit, "hbd");
         if (tb == null) return;

         BookHot obj = tb.Tag as BookHot;
         if (obj == null) return;
         _bInClick = true;
      }

      private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // A click inside the grid either opens a chooser or counts toward a double-click. When
         // GetBesideHots finds more than one hot near the point, the HotCollection popup lists
         // them and the event is marked handled.
         Point ptCur = e.GetPosition(PrepareHotContent);
         Rect rect = new Rect(0, 0, PrepareHotContent.ActualWidth, PrepareHotContent.ActualHeight);
         if (rect.Contains(ptCur))
         {
            List<object> list = GetBesideHots(e.GetPosition(PrepareHotContent));
            if (list.Count > 1)
            {
               HotList.ItemsSource = list;
               HotCollection.StaysOpen = false;
               HotCollection.IsOpen = true;
               e.Handled = true;
            }
            else
            {
               //响应双击 --完全打开热点
               if (_dbClickSet == 0)
               {
                  // First click: the counter becomes 1 and a one-shot one-second timer resets it
                  // from a thread-pool thread.
                  _dbClickSet++;
                  Timer t1 = new Timer(1000);
                  t1.Elapsed += (s, a) =>
                  {
                     _dbClickSet = 0;
                  };
                  t1.AutoReset = false;
                  t1.Enabled = true;
               }
               else
               {
                  // Any click while the counter is non-zero opens the BookHot under the cursor in
                  // a Review run dialog; the counter is not reset here, so further clicks inside
                  // that second open it again.
                  HitTestResult result = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
                  if (result != null)
                  {
                     Border tb = VisualTreeUtils.GetParentObject<Border>(result.VisualHit, "hbd");
                     if (tb != null)
                     {
                        if (tb.Tag is BookHot)
                        {
                           BookHot hot = tb.Tag as BookHot;
                           Window win = VisualTreeUtils.GetAncestor<Window>(this);
                           PlayerFactory.GetResourceLoader(hot, ResourceEnvironment.Review, ResourceShowType.Run, null, ResourceFlowEnum.DefaultPrepare).ShowAsDialog(win, ResourceJoint.LessonCast);
                        }
                     }
                  }
               }
            }
         }
      }

      private void CloseBtn_OnMouseLeftButtonDn(object sender, MouseButtonEventArgs e)
      {
         if (HotCollection.IsOpen) HotCollection.IsOpen = false;
      }

      private void HotCollection_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // Marked handled so a click inside the popup does not travel further up the event route.
         e.Handled = true;
      }

      private void HotList_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         // Only double-clicks (ClickCount of 2 or more) open an entry. The hot is read from the
         // Tag of a hit TextBlock, or from the AiIcon named "iic" around a hit Image, and the
         // popup is closed before the dialog opens.
         HitTestResult result = VisualTreeHelper.HitTest(HotList, e.GetPosition(HotList));
         if (result == null || e.ClickCount < 2) return;
         object obj;
         Image  img = result.VisualHit as Image;
         if (img == null)
         {
            TextBlock tb = result.VisualHit as TextBlock;
            if (tb == null) return;
            obj = tb.Tag;
         }
         else
         {
            AiIcon ai = VisualTreeUtils.GetParentObject<AiIcon>(img, "iic");
            if (ai == null) return;
            obj = ai.Tag;
         }
         if (obj is BookHot)
         {
            HotCollection.IsOpen = false;
            BookHot book = obj as BookHot;
            Window win = VisualTreeUtils.GetAncestor<Window>(this);
            PlayerFactory.GetResourceLoader(book, ResourceEnvironment.Review, ResourceShowType.Run, null, ResourceFlowEnum.DefaultPrepare).ShowAsDialog(win, ResourceJoint.LessonCast);
         }
      }

      private void OnBeginDrag(object sender, MouseEventArgs e)
      {
         // Starts a move only while the left button is held after a press on a hot (_bInClick) and
         // no drag from another panel is pending. DoDragDrop blocks until the drop ends, so the
         // lines after it clear the grid lines and indicator once the drag is over.
         if (e.LeftButton != MouseButtonState.Pressed || !_bInClick || _objRef != null) return;

         HitTestResult result = VisualTreeHelper.HitTest(PrepareHotContent, e.GetPosition(PrepareHotContent));
         if (result == null) return;
         Border tb = VisualTreeUtils.GetParentObject<Border>(result.VisualHit, "hbd");
         if (tb == null) return;
         BookHot obj = tb.Tag as BookHot;
         if (obj == null) return;

         if (_lblCanDrag == null) BuiltDragLbl();

         // The BookHot itself is the payload, keyed by its type; OnEndDrop gets it back through
         // GetDragData.
         DataObject dataObj = new DataObject(typeof(BookHot), obj);
         DragDrop.DoDragDrop(tb, dataObj, DragDropEffects.Move);

         if (!PrepareHotContent.ShowGridLines) return;
         PrepareHotContent.ShowGridLines = false;
         if (PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Remove(_lblCanDrag);
      }

      private void OnPreviewDragEnter(object sender, DragEventArgs e)
      {
         // Grid lines appear only when a page is loaded.
         if (ViewModel.CurPageInfo == null) return;

         if (!PrepareHotContent.ShowGridLines) PrepareHotContent.ShowGridLines = true;
      }

      private void OnDragOver(object sender, DragEventArgs e)
      {
         if (_lblCanDrag == null) BuiltDragLbl();
         Point pt = e.GetPosition(InternalHotContent);
         SetCanDragIn(pt);
      }

      private void OnPreviewDragLeave(object sender, DragEventArgs e)
      {
         // DragLeave also fires when the pointer passes between child elements, so the real cursor
         // position is converted into grid coordinates and the feedback is removed only when it
         // lies outside the grid's rendered bounds.
         User32ImportUtils.Win32Point pt = new User32ImportUtils.Win32Point();
         User32ImportUtils.GetCursorPos(ref pt);
         Point ptWnd = PrepareHotContent.PointFromScreen(new Point() { X = pt.X, Y = pt.Y });
         Rect rect = new Rect(PrepareHotContent.RenderSize);
         if (PrepareHotContent.ShowGridLines && !rect.Contains(ptWnd))
         {
            PrepareHotContent.ShowGridLines = false;
            if (PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Remove(_lblCanDrag);
         }
      }

      private void OnEndDrop(object sender, DragEventArgs e)
      {
         // Handles any drop on the page area. The drop point is the cursor's screen position
         // converted into grid coordinates, and the payload is unpacked by the storage view model;
         // nothing happens if that returns null or sets bCanOp, or if a reference from another
         // panel is still pending in _objRef. A BookHot is moved, a resource or StorageResource
         // becomes a hot at the snapped cell, and web search results and cloud files are resolved
         // asynchronously.
         _bInClick = false;
         if (ViewModel.CurPageInfo == null) return;
         HitTestResult result = VisualTreeHelper.HitTest(InternalHotContent, e.GetPosition(InternalHotContent));
         if (result == null) return;

         UIElement ui = sender as UIElement;
         if (ui == null) return;

         if (_objRef != null) return;
         if (PrepareHotContent.ShowGridLines)
         {
            PrepareHotContent.ShowGridLines = false;
            if (PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Remove(_lblCanDrag);
         }

         User32ImportUtils.Win32Point pt = new User32ImportUtils.Win32Point();
         User32ImportUtils.GetCursorPos(ref pt);
         Point ptWnd = PrepareHotContent.PointFromScreen(new Point() { X = pt.X, Y = pt.Y });

         bool bCanOp;
         object objRef = ViewModel.StorageResourceViewModel.GetDragData(e.Data, out bCanOp);
         if (objRef == null || bCanOp) return;

         if (objRef is BookHot)
         {
            if (CheckPointInSide(ptWnd))
            {
               MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantDragIn, true);
               return;
            }
            BookHot hot = objRef as BookHot;
            UpdateBookHot(hot, ptWnd);
            return;
         }
         if (objRef is resource)
         {
            resource res = objRef as resource;
            Point ptres = ConvertPtToGridPos(ptWnd);
            AddHotFromRes(ptres, res);
            return;
         }

         if (objRef is SearchApiResp)
         {
            if (!MouseInArea()) return;
            _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));

            IWebResourceService ins = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetWebResourceService();
            ins.OperateWebSource(objRef as SearchApiResp, -1, OperateCompletedCallBack, null, null);
            return;
         }

         if (objRef is StorageResource)
         {
            StorageResource res = objRef as StorageResource;
            // Storage items are converted to the resource type that AddHotFromRes takes.
            resource resCur = NullPrepareLogViewModel.ConvertStrongResourceToResCenterObj(res);
            Point ptCur = ConvertPtToGridPos(ptWnd);

            AddHotFromRes(ptCur, resCur);
            return;
         }

         // 云盘操作
         if (objRef is CloudFileInfo)
         {
            if (!MouseInArea()) return;

            _ptCloudRefPos = ConvertPtToGridPos(Mouse.GetPosition(InternalHotContent));

            IMessangerService ms = CoreFactory.GetInstance().GetMessangerService();
            ms.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
            ms.GetMessanger().Register<object>(CloudDiskMsg.MSG_REFCLOUDDISKFILE, obj => DispatcherUtils<object>.Invoke(OnCloudDiskResourceRef, new object[] { obj }), this);

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, objRef);
            return;
         }
      }

      private void OperateCompletedCallBack(bool isSuccess, string s, int arg3, object arg4)
      {
         // Second step of a web-search drop: on success the item's twId is looked up through
         // GetContentInfo with a fixed subContentType, the reply is copied into a resource, and
         // AddHotFromRes runs on the UI thread at the cell stored in _ptCloudRefPos when the drop
         // happened. A failure at either step returns without adding a hot or clearing the stored
         // position.
         if (!isSuccess) return;
         SearchApiResp resWeb = arg4 as SearchApiResp;
         GetContentInfoReq req = new GetContentInfoReq {contentId = resWeb.twId, subContentType = "20001" };
         BusinessLaunchCommonFactory bus = BusinessLaunchCommonFactory.GetInstance();
         IService<GetContentInfoReq, GetContentInfoResp> ins = bus.GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();
         ins.GetJsonData(req, (b1, resp, exception) =>
         {
            if (!b1) return;

            Point pt = _ptCloudRefPos.Value;

            Content web = resp.content;
            resource res = new resource
            {
               resourcesId = web.resourcesId,
               contentNo = web.contentNo,
               resourcesName = web.resourcesName,
               contentType = web.contentType,
               resourcesType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(web.subContentType),
               subContentType = web.subContentType,
               mediaformat = web.mediaformat,
               subMediaFormat = web.subMediaFormat,
               format = web.format,
               contentKey = web.contentKey,
               grade = web.grade,
               subjectId = web.subjectId,
               clientCode = web.clientCode,
               lastUpdateTime = web.lastUpdateTime
            };
            DispatcherUtils.Invoke(()=>AddHotFromRes(pt, res));
         }, true);
      }

      protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
      {
         // During a drag from a hot-spot border, the cursor becomes the icon for the hot's
         // subContentType and format, loaded from the application's resource stream by relative
         // URI. The event is marked handled for every source.
         base.OnGiveFeedback(e);
         Border tb = e.OriginalSource as Border;
         if (tb != null)
         {
            BookHot hot = tb.Tag as BookHot;
            if (hot != null)
            {
               string format = hot.format;
               string iconPath = BusinessFactory.GetInstance().GetResourceIconService().GetCurPathFromType(hot.subContentType, format);
               System.Windows.Resources.StreamResourceInfo scrInfo = System.Windows.Application.GetResourceStream(new Uri(iconPath, UriKind.Relative));
               if (scrInfo != null)
               {
                  Cursor iconCursor = new Cursor(scrInfo.Stream);
                  Mouse.SetCursor(iconCursor);
               }
            }
         }

         e.Handled = true;
      }

      /// <summary>
      /// 从教学准备区拖出 往上拖
      /// </summary>
      /// <param name="obj"></param>
      /// <param name="srcPoint"></param>
      private void UpdateBookHot(BookHot obj, Point srcPoint)
      {
         // Moves an existing hot to the cell under srcPoint. The point is snapped first, so the
         // stored coordinates are the cell origin plus 8, scaled to page units. Example: content
         // 960 × 600, page 1024 × 640 and snapped point (488, 292.2) give left 488 / 960 × 1024 ≈
         // 520.5, rounded to 521, and top ≈ 311.7, rounded to 312. The move is refused when
         // another hot owns that cell, and nothing changes when SetMoved returns false.
         Double pageWidth = ViewModel.CurPageInfo.width == null ? Epub3PrepareLogView.pageWidth : double.Parse(ViewModel.CurPageInfo.width);
         double pageheight = ViewModel.CurPageInfo.height == null ? Epub3PrepareLogView.pageHeight : double.Parse(ViewModel.CurPageInfo.height);

         // 在教学页面的Grid的相对定位 - width
         srcPoint = ConvertPtToGridPos(srcPoint);
         double RelativeX = srcPoint.X / InternalHotContent.Width * pageWidth;
         // 在教学页面的Grid的相对定位 - height
         double RelativeY = srcPoint.Y / InternalHotContent.Height * pageheight;

         if (HasHot(srcPoint, obj))
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantRepeat, true);
            return;
         }
         if (!SetMoved(obj, srcPoint)) return;

         if (string.IsNullOrEmpty(obj.hotId))
         {
            ViewModel.IsHotEdit = true;
            obj.left = System.Convert.ToInt32(RelativeX);
            obj.top = System.Convert.ToInt32(RelativeY);
            LoadingPreparePageHot();
            return;
         }
         obj.left = System.Convert.ToInt32(RelativeX);
         obj.top = System.Convert.ToInt32(RelativeY);
         ViewModel.IsHotEdit = true;
         LoadingPreparePageHot();
      }

      private Point ConvertPtToGridPos(Point ptSrc)
      {
         // Snaps a point in content coordinates to its cell: the result is the cell's top-left
         // corner plus 8 in each direction, which keeps it off the shared edges where
         // Rect.Contains would match the neighbouring cell first. Example: with 40 × 31.58 cells,
         // (485, 300) lies in column 12, row 9 and becomes (488, 292.2). A point outside every
         // cell returns (0, 0).
         Point ret = new Point();
         double columnWidth = PrepareHotContent.Width / GridColumns;
         double rowHeight = PrepareHotContent.Height / GridRows;
         for (int j = 0; j < GridColumns; j++)
         {
            for (int i = 0; i < GridRows; i++)
            {
               Rect rectCur = new Rect(j * columnWidth, i * rowHeight, columnWidth, rowHeight);
               if (!rectCur.Contains(ptSrc)) continue;
               ret.X = rectCur.Left + 8;
               ret.Y = rectCur.Top + 8;
               return ret;
            }
         }
         return ret;
      }

      /// <summary>
      /// 拖拽 已经在教学页面的 项
      /// </summary>
      /// <param name="obj"></param>
      /// <param name="pt"></param>
      private bool SetMoved(BookHot obj, Point pt)
      {
         // Finds the border whose Tag is this same hot object and moves it to the cell containing
         // pt. Returns false when pt is in the border's current cell, when pt lies outside the
         // grid, or when no border carries the hot; it returns true only after row and column were
         // changed.
         foreach (object o in PrepareHotContent.Children)
         {
            FrameworkElement tb = o as FrameworkElement;
            if (tb == null || tb.Tag == null) continue;
            if (tb.Tag == obj)
            {
               var column = tb.GetValue(Grid.ColumnProperty);
               var row = tb.GetValue(Grid.RowProperty);

               double columnWidth = PrepareHotContent.Width / GridColumns;
               double rowHeight = PrepareHotContent.Height / GridRows;

               double left = columnWidth * StringUtils.ToDouble(column);
               double top = rowHeight * StringUtils.ToDouble(row);
               Rect rectCur = new Rect(left, top, columnWidth, rowHeight);
               if (rectCur.Contains(pt)) return false;

               for (int j = 0; j < GridColumns; j++)
               {
                  for (int i = 0; i < GridRows; i++)
                  {
                     Rect rectCur1 = new Rect(j * columnWidth, i * rowHeight, columnWidth, rowHeight);
                     if (!rectCur1.Contains(pt)) continue;
                     Grid.SetRow(tb, i);
                     Grid.SetColumn(tb, j);
                     return true;
                  }
               }
            }
         }
         return false;
      }

      private void AddHotFromRes(Point curMousePt, resource res)
      {
         // Creates a new hot from a resource at a point already snapped to a cell. In order: the
         // indicator is removed, a page is required, types refused by CheckResType are dropped,
         // occupied cells are rejected, and then the hot joins PrepareHotList, the courseware
         // service is told, the resource is added to the storage list if missing, and the grid is
         // rebuilt. Page coordinates are derived as in UpdateBookHot.
         if (_lblCanDrag != null && PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Remove(_lblCanDrag);
         if (ViewModel.CurPageInfo == null)
         {
            return;
         }

         HotType resType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(res.subContentType);
         if (!CheckResType(resType, res.resourcesId, res.subContentType)) return;

         if (CheckPointInSide(curMousePt))
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantDragIn, true);
            return;
         }

         Double pageWidth = ViewModel.CurPageInfo.width == null ? Epub3PrepareLogView.pageWidth : double.Parse(ViewModel.CurPageInfo.width);
         Double pageheight = ViewModel.CurPageInfo.height == null ? Epub3PrepareLogView.pageHeight : double.Parse(ViewModel.CurPageInfo.height);

         double RelativeX = curMousePt.X / InternalHotContent.Width * pageWidth;
         double RelativeY = curMousePt.Y / InternalHotContent.Height * pageheight;

         string typeHot = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(res.subContentType);
         var book = MakeNewHot(System.Convert.ToInt32(RelativeX), System.Convert.ToInt32(RelativeY), res.resourcesId, res.resourcesName, res.resourcesType, typeHot, res.subContentType, res.contentNo, res.fileUrl);
         // Only Flash and Video hots keep the resource's format and encryption state, and the
         // format is what the swf check at the end reads.
         if (resType == HotType.Flash || resType == HotType.Video)
         {
            book.format = res.format;
            book.encryptStates = res.isEncrypt;
         }

         if (HasHot(curMousePt))
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantRepeat, true);
            return;
         }
         ViewModel.IsHotEdit = true;
         ViewModel.PrepareHotList.Add(book);
         ICourcewareService serv = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>().GetCourcewareService();
         serv.RefreshBookHotList(ViewModel.PrepareHotList);

         if (!ViewModel.StorageResourceViewModel.HasRes(res))
         {
            // New storage entries are appended after the last root item.
            int index = ViewModel.StorageResourceViewModel.StorageResourcesList.rootStorageResourceList.Count;
            ViewModel.StorageResourceViewModel.ExecuteAddResource(index, res);
         }

         LoadingPreparePageHot();

         // An swf format, ignoring case and surrounding spaces, shows a popup warning after the
         // hot has been added; the hot stays.
         if (!string.IsNullOrEmpty(book.format) && book.format.ToLower().Trim() == "swf")
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_IOSNotSupportted"), true);
         }
      }

      private bool CheckResType(HotType resType, string resId, string subContentType)
      {
         // Decides whether a resource type may become a hot. Unknown and Area types are refused
         // with a popup. For the four types listed next, every path returns false: when the view
         // model needs saving the user may save first, otherwise a Yes/No prompt is shown, but no
         // hot is created either way. Every other type returns true.
         if (resType == HotType.Unknown)
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_UnknowResource, true);
            return false;
         }
         if (resType == HotType.Area)
         {
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CourseWare_CantConvertToHot, true);
            return false;
         }

         if (resType == HotType.GeogeBraFlash || resType == HotType.PrivatePictureBook || resType == HotType.ProvatePoem || resType == HotType.ProvateEssay)
         {
            if (ViewModel.NeedSaveRes(true))
            {
               MsgResult ret = MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_SaveCourseWareFirst, MsgButton.OkCancel, Application.Current.MainWindow, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Stay);
               if (ret == MsgResult.Cancel) return false;
               if (ret == MsgResult.OK) ViewModel.OnSaveCourseWareCommand.Execute(null);
               return false;
            }
            MsgResult ret1 = MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_OpenCourseWare, MsgButton.YesNo, Application.Current.MainWindow, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Stay);
            if (ret1 != MsgResult.OK) return false;
            return false;
         }
         return true;
      }

      private bool CheckPointInSide(Point pt)
      {
         // Returns false for every point, so the CantDragIn checks in OnEndDrop and AddHotFromRes
         // and the occupied test in SetCanDragIn never reject a position through it.
         return false;
      }

      private BookHot MakeNewHot(int x, int y, string hotResId, string hotTitle, string contentType, string resType, string subContentType, string resourceNo, string filePath = "")
      {
         // Builds a hot for the current page: hotId is empty, right and bottom are left and top
         // plus 10, pageNum is the current page number converted with Convert.ToInt32, and the
         // file list holds one entry whose URL is filePath, an empty string when none is given.
         return new BookHot
         {
            hotId = "",
            top = y,
            left = x,
            right = x + 10,
            bottom = y + 10,
            title = hotTitle,
            subContentType = subContentType,
            contentType = contentType,
            courseWareId = hotResId,
            resourceType = resType,
            pageNum = System.Convert.ToInt32(ViewModel.CurPageInfo.pageNum),
            resourceCode = resourceNo,
            courseWareFileList = new List<RalmeNix.JsonModel.Teach.GetBookHotList.HotFile>() { new RalmeNix.JsonModel.Teach.GetBookHotList.HotFile() { fileUrl = filePath } }
         };
      }

      /// <summary>
      /// 获取当前 拖拽点 同一个 控件 上是否有热点 重复.或控件上 是否有热点
      /// </summary>
      /// <param name="pt"></param>
      /// <param name="obj"></param>
      /// <returns></returns>
      private bool HasHot(Point pt, BookHot obj = null)
      {
         // Looks only at Border children, so the Label drop indicator never counts, and rebuilds
         // each border's cell rectangle from its Grid row and column. Without obj, any border
         // whose cell contains pt makes the result true; with obj, only a border whose Tag is a
         // different object does, so a hot does not block its own cell.
         bool bHas = false;
         double columnWidth = PrepareHotContent.Width / GridColumns;
         double rowHeight = PrepareHotContent.Height / GridRows;
         foreach (object o in PrepareHotContent.Children)
         {
            if (!(o is Border)) continue;
            FrameworkElement tb = o as FrameworkElement;
            var column = tb.GetValue(Grid.ColumnProperty);
            var row = tb.GetValue(Grid.RowProperty);
            Rect rect = new Rect(System.Convert.ToInt32(column) * columnWidth,
               System.Convert.ToInt32(row) * rowHeight,
               columnWidth,
              rowHeight);

            if (obj != null)
            {
               if (!rect.Contains(pt)) continue;
               if (tb.Tag != obj)
               {
                  bHas = true;
                  break;
               }
            }
            else
            {
               if (!rect.Contains(pt)) continue;
               bHas = true;
               break;
            }
         }
         return bHas;
      }

      /// <summary>
      /// 课件 选中 添加资源 直接添加
      /// </summary>
      /// <param name="res"></param>
      private void AddResorce(resource res)
      {
         // Appends the resource to the end of the storage list; no hot spot is created.
         int i=ViewModel.StorageResourceViewModel.StorageResourcesList.rootStorageResourceList.Count;
         ViewModel.StorageResourceViewModel.ExecuteAddResource(i, res);
      }

      public System.Windows.Controls.Label LblCanDrag { get => _lblCanDrag;}

      private void OnMouseEnter(object sender, MouseEventArgs e)
      {
         // While a drag from another panel is pending and a page is shown, entering the area turns
         // on grid lines and makes sure the indicator exists; OnMouseMove then positions it.
         if (_objRef == null) return;

         if (ViewModel.CurPageInfo == null) return;
         if (!PrepareHotContent.ShowGridLines) PrepareHotContent.ShowGridLines = true;
         if (_lblCanDrag == null) BuiltDragLbl();
      }

      private void OnMouseMove(object sender, MouseEventArgs e)
      {
         if (_objRef == null) return;
         if (ViewModel.CurPageInfo == null) return;
         if (!PrepareHotContent.ShowGridLines) PrepareHotContent.ShowGridLines = true;

         Point pt = e.GetPosition(InternalHotContent);
         SetCanDragIn(pt);
      }

      private void BuiltDragLbl()
      {
         // Created once and sized to one grid cell at that moment; later resizes do not change it.
         if (_lblCanDrag != null) return;
         _lblCanDrag = new Label();
         _lblCanDrag.Width = PrepareHotContent.Width / GridColumns;
         _lblCanDrag.Height = PrepareHotContent.Height / GridRows;
      }

      private Path GetPath()
      {
         // Builds the forbid icon from the IconForbid geometry resource on first use, sized to a
         // cell less 3 in width and 10 in height; like the indicator it keeps its first size.
         if (_path == null)
         {
            _path = new Path()
            {
               Data = Geometry.Parse(this.TryFindResource("IconForbid").ToString()),
               Fill = new SolidColorBrush(Color.FromArgb(255, 102, 102, 102)),
               Width = PrepareHotContent.Width / GridColumns - 3, Height = PrepareHotContent.Height / GridRows - 10,
               Stretch = Stretch.Uniform, Stroke = Brushes.White, StrokeThickness = 1
            };
         }

         return _path;
      }

      private void SetCanDragIn(Point pt)
      {
         // Updates the indicator for the cell under pt: an occupied cell shows the forbid icon on
         // a fully transparent background, a free cell an empty, partly transparent fill. Callers
         // create _lblCanDrag before calling this. When pt is outside the grid, GetRowColumn
         // returns -1 and the indicator keeps its previous cell.
         int nRow, nColumn;
         GetRowColumn(pt, out nRow, out nColumn);

         if (HasHot(pt)|| CheckPointInSide(pt))
         {
            _lblCanDrag.Background = null;
            _lblCanDrag.Content = GetPath();
            _lblCanDrag.Background = new SolidColorBrush(Color.FromArgb(0, 128, 128, 128));
         }
         else
         {
            _lblCanDrag.Content = null;
            _lblCanDrag.Background = new SolidColorBrush(Color.FromArgb(178, 130, 193, 41));
         }

         if (!PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Add(_lblCanDrag);
         if (nRow >= 0) Grid.SetRow(_lblCanDrag, nRow);
         if (nColumn >= 0) Grid.SetColumn(_lblCanDrag, nColumn);
      }

      private void GetRowColumn(Point pt, out int iRow, out int iColumn)
      {
         // Uses the same column-first scan as the other cell lookups; both outputs are -1 when pt
         // is in no cell.
         double columnWidth = PrepareHotContent.Width / GridColumns;
         double rowHeight = PrepareHotContent.Height / GridRows;
         for (int j = 0; j < GridColumns; j++)
         {
            for (int i = 0; i < GridRows; i++)
            {
               Rect rectCur = new Rect(j * columnWidth, i * rowHeight, columnWidth, rowHeight);
               if (!rectCur.Contains(pt)) continue;
               iColumn = j;
               iRow = i;
               return;
            }
         }
         iRow = -1;
         iColumn = -1;
      }

      private void OnMouseLeave(object sender, MouseEventArgs e)
      {
         // Removes the drag feedback only during a drag from another panel.
         if (_objRef == null) return;
         if (PrepareHotContent.ShowGridLines) PrepareHotContent.ShowGridLines = false;
         if (PrepareHotContent.Children.Contains(_lblCanDrag)) PrepareHotContent.Children.Remove(_lblCanDrag);
      }

      private List<object> GetBesideHots(Point pt)
      {
         // Collects the Tags of borders near pt: a 20 × 20 square centred on the click is tested
         // against a rectangle at each border's cell origin with the border's rendered size.
         // Example: a click at (478, 300) gives the square 468–488 × 290–310, which reaches a
         // roughly 32-pixel border in column 11 (from 440) and one in column 12 (from 480) of row
         // 9, so both hots are returned and the chooser opens.
         Rect rect = new Rect(pt.X - 10, pt.Y - 10, 20, 20);
         List<object> objs = new List<object>();
         foreach (object c in PrepareHotContent.Children)
         {
            Border tb = c as Border;
            if (tb == null) continue;
            var column = tb.GetValue(Grid.ColumnProperty);
            var row = tb.GetValue(Grid.RowProperty);

            var left = StringUtils.ToDouble(column) * PrepareHotContent.Width / GridColumns;
            var top = StringUtils.ToDouble(row) * PrepareHotContent.Height / GridRows;

            Rect rectTb = new Rect(left,top, tb.ActualWidth,tb.ActualHeight);
            if (rect.IntersectsWith(rectTb))
            {
               objs.Add(tb.Tag);
            }
         }
         return objs;
      }

      private void Epub3PrepareLogView_OnUnloaded(object sender, RoutedEventArgs e)
      {
         // Removes the browser's player when the view is unloaded; Dispose releases the browser
         // itself.
         webBrowser.RemovePlayer();
      }
      #endregion

      public void SetViewModel(object viewModel)
      {
         // A view model of another type leaves DataContext null, and ShowHot then draws nothing.
         DataContext = viewModel as Epub3PrepareLogViewModel;
      }

      public UserControl GetUIObject()
      {
         return this;
      }

      public bool IsWinFormHostable()
      {
         return false;
      }

      public void Dispose()
      {
         // Closes the floating window when the float control is a NullPrepareLogView, removes
         // every messenger registration made with this view as token, including the cloud-disk
         // reply handler, and disposes the browser.
         if (uc is NullPrepareLogView)
         {
            (uc as NullPrepareLogView).Dispose();
            System.Windows.Window.GetWindow(uc).Close();
         }
         IMessangerService msg = CoreFactory.GetInstance().GetMessangerService();
         msg.GetMessanger().UnRegister("ShowPageInfo", this);
         msg.GetMessanger().UnRegister(SystemMsg.MSG_EDITRESOURCE, this);
         msg.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRECOURSEWARE, this);
         msg.GetMessanger().UnRegister(SystemMsg.MSG_ADDRESOURCE, this);
         msg.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
         msg.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
         msg.GetMessanger().UnRegister(CloudDiskMsg.MSG_REFCLOUDDISKFILE, this);
         webBrowser.Dispose();
      }

      /// <summary>
      /// Supplied by the host; invoked with Visible when the view loads.
      /// </summary>
      public Action<Visibility> BookViewVisiableAction { get; set; }

      public void OnBookViewClick()
      {
         // Opens the current courseware's study book in an ExShow dialog owned by the enclosing
         // window.
         Window win = VisualTreeUtils.GetAncestor<Window>(this);

         ResourceMetaType metaType = new ResourceMetaType()
         {
            TypeHot = HotType.StudyBook,
            ShowType = ResourceShowType.ExShow,
            UageEnvironment = ResourceEnvironment.Review
         };

         PlayerFactory.GetResourceLoader(metaType, ContextService.AddInDataCtx.CurrentCourseware).ShowAsDialog(win, ResourceJoint.LessonCast);
      }

      /// <summary>
      /// Supplied by the host; invoked with Collapsed when the view loads.
      /// </summary>
      public Action<Visibility> DownReleaseBaseVisiableAction { get; set; }
   }
}
