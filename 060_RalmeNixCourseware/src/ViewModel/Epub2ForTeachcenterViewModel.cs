/*
 * Shows an epub2 book, or the pages of a prepare-log courseware, in the teaching center. It
 * attaches the prepare log's hot points to each page and reports the last taught page when the
 * book closes. SetResourceInfo runs first: it sets _openType and, for a plain book, the book id,
 * name and start page. LoadedCommand registers the close and page-turn messages, then calls
 * OpenEpub2Book or OpenEpub2PrepareLog. Each open method does its loading on a worker through
 * AsyncInvokeUtils and pushes progress texts to the UI through DispatcherUtils, then its second
 * delegate hides the loading indicator. CloseBook runs from the close message or from
 * PartFinishClass. It submits progress, clears the shared page and hot-point state, and
 * unregisters both messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Interface.Courseware;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Service;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookCatalogList;
using RalmeNix.LaunchMVVM;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using System.Windows;
using AddinService.Attributes.Resource;
using RalmeNix.Courseware.Language;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.BusinessCommon;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessLaunchCommon;
using System.Windows.Threading;
using RalmeNix.Utils;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 教师端显示epub2格式的viewmodel
    /// </summary>
    [ResourceContract(TypeHot= HotType.ePubPrepareLog,UsageEnvironment=ResourceEnvironment.TeachCenter,ShowType=ResourceShowType.ByPrepareLogBook)]
    [ResourceContract(TypeHot = HotType.NormalBook, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    public class Epub2ForTeachcenterViewModel : PartBase, IResourceViewModel, IBook
    {
        //热点信息
        private readonly Hashtable _prepareHotList = new Hashtable();
        //书本id
        internal string CurrentBookId;
        /// <summary>
        /// Set from the BookInfo in SetResourceInfo or from the prepare log once loading ends;
        /// SubmitTeachingProcess passes it to the teach service, and CloseBook empties it.
        /// </summary>
        private string _currentBookName;//书本名称
        //打开类型
        private int _openType;
        /// <summary>
        /// Start page, 1-based. SetResourceInfo parses it from the catalog's page number, or
        /// OpenEpub2PrepareLog parses it from the prepare log and raises it to the last recorded
        /// teaching progress; it reaches the view only when copied into CurrentPageNum.
        /// </summary>
        private int _pagenum ; //页码
        //提示信息
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                // The backing field starts as Visible, so the loading indicator shows from
                // construction until an open method's second delegate collapses it.
                _loadingVisibility = value; RaisePropertyChanged("LoadingVisibility");
            }
        }
        private string _tipsText;
        /// <summary>
        /// Progress text for the loading screen; the open methods set it from the worker only
        /// through DispatcherUtils.Invoke, each time with a language key for the current stage.
        /// </summary>
        public string TipsText
        {
            get
            {
                return _tipsText;
            }
            set
            {
                _tipsText = value;
                RaisePropertyChanged("TipsText");
            }
        }
        //书本页面信息
        private ObservableCollection<BookPageViewModel> _bookPageViewList;
        public ObservableCollection<BookPageViewModel> BookPageViewList
        {
            get
            {
                // Created on first read, so bindings and the page loops never see null, even
                // before a book is opened.
                return _bookPageViewList ?? (_bookPageViewList = new ObservableCollection<BookPageViewModel>());
            }
            set
            {
                // Assigning the same instance raises no change notification; only a new collection
                // does.
                if (_bookPageViewList == value)
                {
                    return;
                }
                _bookPageViewList = value;
                RaisePropertyChanged("BookPageViewList");
            }
        }

        //书本页面信息
        private ObservableCollection<PageInfo> _pages;
        public ObservableCollection<PageInfo> Pages
        {
            get
            {
                // Also created on first read; the page loops index it as Pages[i - 1], so it must
                // be assigned before they run.
                return _pages ?? (_pages = new ObservableCollection<PageInfo>());
            }
            set
            {
                if (_pages == value)
                {
                    return;
                }
                _pages = value;
                RaisePropertyChanged("Pages");
            }
        }
        private string _contentKey;
        /// <summary>
        /// Filled from the contentKey out value of BookService.GetPages in both open paths.
        /// </summary>
        public string ContentKey { get { return _contentKey; } set { _contentKey = value; RaisePropertyChanged("ContentKey"); } }//密钥
        /// <summary>
        /// Set to true by CloseBook once the page and hot-point state has been cleared.
        /// </summary>
        internal bool BookClosed = false; //书本关闭标示
        private int _currentPageNum;
        /// <summary>
        /// The page sent with page-turn messages and passed to SubmitTeachingProcess; CloseBook
        /// resets the backing field directly, so that reset raises no change notification.
        /// </summary>
        public int CurrentPageNum { get { return _currentPageNum; } set { _currentPageNum = value; RaisePropertyChanged("CurrentPageNum"); } }
        /// <summary>
        /// Kept as given to SetResourceInfo; the private setter limits changes to this class.
        /// </summary>
        public ResourceInfo Resource { get; private set; }
        private ICommand _loadedCommand;
        public ICommand LoadedCommand
        {
            // Created once and reused; running it registers the message handlers and starts
            // loading.
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Execute)); }
        }

        /// <summary>
        /// Initial value of LoadingVisibility.
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Visible;
        #region 加载与退出


        //加载
        private void LoadedCommand_Execute()
        {
            // Both handlers are registered with this instance as the token, which is what
            // CloseBook uses to unregister them.
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register(TeachCenterBookMsg.MSG_CLOSEBOOK, CloseBook, this);
            messangerService.GetMessanger().Register<string>(TeachCenterBookMsg.MSG_TURNBOOKPAGE, turnPage, this);

            // _openType is 0 when SetResourceInfo got a book and catalog, 1 when it got no reserve
            // data; it is also 0 if SetResourceInfo never ran, and then CurrentBookId is null and
            // OpenEpub2Book returns at once.
            if (_openType == 0)
            {
                OpenEpub2Book(CurrentBookId);
            }
            else
            {
                // In the prepare-log case the courseware comes from the shared add-in context, not
                // from SetResourceInfo.
                OpenEpub2PrepareLog(ContextService.AddInDataCtx.CurrentCourseware);
            }

        }

        /// <summary>
        /// A message of "0" stops page turning; any other value sends "bookId,page" when pad sync
        /// is on, e.g. book "B1" on page 12 gives "B1,12". Nothing happens when the teach center
        /// service is null.
        /// </summary>
        private void turnPage(string s)
        {
            ITeachCenterService service = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null);
            ITeachControlMessageService teachControlMessageService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            if (service != null)
            {
                if (s == "0")
                {
                    teachControlMessageService.StopPageTurning("");
                }
                else
                {
                    if (service.IsPadSync)
                    {
                        teachControlMessageService.SendPageTurning(CurrentBookId + "," + CurrentPageNum);
                    }
                }
            }
        }

        #endregion
        #region 打开书本业务


        //打开home制作页的预习资料
        private void OpenEpub2PrepareLog(PrepareLogInfo prepareLog)
        {
            // With no current courseware nothing loads, and the loading indicator stays visible.
            if (prepareLog == null)
            {
                return;
            }
            LoadingVisibility = Visibility.Visible;
            // The first delegate does the loading on a worker; the second, which takes an
            // exception argument that is not read here, finishes on the UI thread.
            AsyncInvokeUtils.Invoke(
                () =>
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                    });
                    // The opening text is replaced by the downloading text straight away; both go
                    // through the dispatcher because this code runs off the UI thread.
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_InfoDownloading;
                    });


                    //获取书本目录一级信息,先从缓存里面获取
                    string contentKey;
                    string pagenum;
                    string bookid;
                    string cataloguePageName;
                    // Besides the page list, this call returns the content key, the start page as
                    // a string, and the catalogue page name used just below.
                    List<PageInfo> pagelist = BookService.GetPages(prepareLog, ContextService.AddInDataCtx, out contentKey, out pagenum, out bookid, out cataloguePageName, false);
                    Pages = pagelist.ToObservableCollection();
                    ContentKey = contentKey;
                    //更新授课模式的预习资料预览比笔迹所传的授课中心contentid,因为教师端预习资料预览需要上课目录的contentid来匹配笔迹
                    //如果上课目录与预习资料预览使用的不为同一本书，此方法失效
                    BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateTeachContextBookContentId(cataloguePageName);
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_HotpotLoading;
                    });

                    // One view model per page, numbered from 1, each tied to the PageInfo at index
                    // i - 1 of the collection assigned above.
                    List< BookPageViewModel> pages = new List<BookPageViewModel>();
                    for (int i = 1; i <= pagelist.Count; i++)
                    {
                        BookPageViewModel viewModel = new BookPageViewModel(i, prepareLog.bookId, EnumUtils.EnumToString(PreparelogTypeEnum.COURSEWARE))
                        {
                            CurPageInfo = Pages[i - 1]
                        };
                        pages.Add(viewModel);
                    }
                    // An odd page count gets one extra IsFake page, e.g. 7 pages become 8, so the
                    // list is always even, matching the two-page grouping used for marks below.
                    if (pagelist.Count % 2 == 1)
                    {
                        BookPageViewModel viewModel = new BookPageViewModel(pages.Count + 1, prepareLog.bookId, EnumUtils.EnumToString(PreparelogTypeEnum.COURSEWARE))
                        {
                            IsFake = true
                        };
                        pages.Add(viewModel);
                    }
                    BookPageViewList = pages.ToObservableCollection();
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_LoadPrepareInfo;

                    });

                    // Saved progress is read only in the network teach model; otherwise
                    // lastProcess stays 0 and never raises the start page.
                    int lastProcess = 0;
                    if (ContextService.AddInDataCtx.TeachModel == TeachModel.TEACHMODEL_NET)
                    {
                        lastProcess = BusinessFactory.GetInstance().GeTeachService().GetLastTeachProcess(ContextService.AddInDataCtx.VncInfo.classId, prepareLog.bookId, prepareLog);
                    }
                    // The start page never goes below saved progress: page "10" with progress 14
                    // opens at 14, with progress 6 at 10. If the string does not parse, _pagenum
                    // keeps its earlier value and GetPrepareModelHot is skipped, so CurrentPageNum
                    // is not set here.
                    if (int.TryParse(pagenum, out _pagenum))
                    {
                        if (_pagenum < lastProcess)
                        {
                            _pagenum = lastProcess;
                        }
                        GetPrepareModelHot();

                    }
                    // Marks are loaded on every run type except the VNC client.
                    if (ContextService.AddInDataCtx.RunType != RunType.VNCCLIENT)
                    {
                        //授课所需加载笔记信息
                        //获取笔迹列表json文件地址

                        string strFileUrl = string.Empty;
                        // These values go in by ref, with the screen size and start page as
                        // defaults, so GetMarkList can return the file URL and change the page and
                        // size it reports.
                        int iPageNum = _pagenum;
                        double dHeight = Utils.ScreenUtils.ScreenResolution.Height;
                        double dWidth = Utils.ScreenUtils.ScreenResolution.Width;
                        bool bRetCode = BusinessFactory.GetInstance().GeTeachService().GetMarkList(prepareLog.preparelogId, ref strFileUrl, ref iPageNum, ref dHeight, ref dWidth);
                        if (bRetCode)
                        {
                            // Exceptions that reach this try are logged as a warning with their
                            // stack trace, so a mark failure does not stop the load.
                            try
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    ITeachCenterService teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null);
                                    if (teachCenterService != null && teachCenterService.LayerManagerService != null)
                                    {
                                        // Page numbers become zero-based two-page indexes: pages 1
                                        // and 2 give 0, page 5 gives 2; the first comes from the
                                        // start page, the second from the page returned by
                                        // GetMarkList.
                                        teachCenterService.LayerManagerService.InitTeachMark(strFileUrl, (_pagenum - 1) / 2,(iPageNum - 1) / 2, dHeight, dWidth);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                Log.Write(Log.LogType.Warn, e.StackTrace, "授课初始化笔迹出错", "");
                            }
                        }
                    }
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;

                    });

                    //的加载太过太快，让用户看到启动动画
                    System.Threading.Thread.Sleep(2000);
                },
                ex => DispatcherUtils.Invoke(() =>
                  {

                      // CurrentBookId must be set before SubmitTeachingProcess, which returns
                      // early unless the courseware's bookId equals it.
                      LoadingVisibility = Visibility.Collapsed;
                      CurrentBookId = prepareLog.bookId;
                      _currentBookName = prepareLog.bookName;
                      SubmitTeachingProcess(CurrentPageNum);
                  }));
        }
        /// <summary>
        /// Runs only when the context holds a courseware with a bookId; otherwise it just applies
        /// the start page. In either case it ends by copying _pagenum into CurrentPageNum.
        /// </summary>
        private void GetPrepareModelHot()
        {
            if (ContextService.AddInDataCtx.CurrentCourseware == null || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId))
            {
                CurrentPageNum = _pagenum;
                return;
            }
            IService<GetBookHotListReq, GetBookHotListResp> jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookHotListReq, GetBookHotListResp>();
            GetBookHotListReq req = new GetBookHotListReq()
            {
                prepareLogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId,
                bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId,
                subContentType = ContextService.AddInDataCtx.CurrentCourseware.subContentType,
            };
            GetBookHotListResp rsp;
            string error;
            // When the request fails or the list is null, no hot points are added, but the start
            // page is still applied below.
            if (jsonDataService.GetJsonData(req, out rsp, out error, true))
            {
                if (rsp != null && rsp.bookHotList != null)
                {
                    // GetHotPoint first groups the response by page into _prepareHotList; the loop
                    // then reads that table for each page number, IsFake page included.
                    GetHotPoint(rsp.bookHotList);
                    for (int i = 1; i <= BookPageViewList.Count; i++)
                    {
                        if (_prepareHotList.ContainsKey(i))
                        {
                            // Only entries for this page and the current prepare log's id are
                            // kept.
                            List<HotPointInfo> hs = ((List<HotPointInfo>)_prepareHotList[i]).Where(info => info.PageNum == i && info.PrepareLogID == ContextService.AddInDataCtx.CurrentCourseware.preparelogId).ToList();
                            // An empty or null list is replaced with the filtered entries; a list
                            // that already has entries gets them appended.
                            if (BookPageViewList[i - 1].HotPointList == null || !BookPageViewList[i - 1].HotPointList.Any())
                            {
                                BookPageViewList[i - 1].HotPointList = hs.ToObservableCollection<HotPointInfo>();
                            }
                            else
                            {
                                BookPageViewList[i - 1].HotPointList.AddRange(hs.ToObservableCollection<HotPointInfo>());
                            }
                        }
                    }
                }
            }

            CurrentPageNum = _pagenum;
        }
        /// <summary>
        /// Turns the server's hot list into HotPointInfo entries grouped by page in
        /// _prepareHotList. An entry with status 2 instead removes the matching hot id from its
        /// page's list and creates nothing.
        /// </summary>
        void GetHotPoint(IEnumerable<BookHot> hotList)
        {
            if (hotList == null)
            {
                return;
            }

            foreach (BookHot hotModel in hotList)
            {
                if (hotModel.status == 2)
                {
                    if (_prepareHotList.Contains(hotModel.pageNum))
                    {
                        if (_prepareHotList[hotModel.pageNum] is List<HotPointInfo> hotPointInfos)
                        {
                            hotPointInfos.RemoveAll(info => info.HotID == hotModel.hotId);
                        }
                    }

                    continue;
                }

                HotPointInfo hotPointInfo = new HotPointInfo
                {
                    PrepareLogID = hotModel.prepareLogId,
                    HotID = string.IsNullOrEmpty(hotModel.hotId) ? Guid.NewGuid().ToString() : hotModel.hotId,
                    Title = hotModel.title,
                    questionId = hotModel.courseWareId,
                    PageNum = hotModel.pageNum,
                    SubContentType = hotModel.subContentType,
                    format = hotModel.format,
                    FileFormat = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(hotModel.format),
                };

                // Files and courseware details are filled only when the hot point names a
                // courseware.
                if (hotModel.courseWareId != null)
                {
                    hotPointInfo.FileList = new List<HotFileInfo>();
                    if (hotModel.courseWareFileList != null)
                        foreach (HotFile hotFile in hotModel.courseWareFileList)
                        {
                            HotFileInfo fileInfo = new HotFileInfo();
                            fileInfo.FileId = hotFile.fileId;
                            fileInfo.FileName = hotFile.fileName;
                            fileInfo.FileFormat = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(hotFile.fileFormat);
                            // Local copies go under PREPAREHOTLIST_PATH as fileId.fileFormat, e.g.
                            // fileId "a1" with format "mp4" gives PREPAREHOTLIST_PATH\a1.mp4.
                            fileInfo.LocalPath = SystemConstValue.PREPAREHOTLIST_PATH + "\\" + hotFile.fileId + "." + hotFile.fileFormat;
                            fileInfo.RemotePath = hotFile.fileUrl;
                            fileInfo.isStreamFile = hotFile.isStreamFile;
                            fileInfo.size = hotFile.size;
                            hotPointInfo.FileList.Add(fileInfo);
                        }
                    hotPointInfo.CoursewareInfo = new CoursewareInfo();
                    hotPointInfo.CoursewareInfo.CoursewareID = hotModel.courseWareId;
                    hotPointInfo.CoursewareInfo.EncryptState = hotModel.encryptStates;
                    hotPointInfo.CoursewareInfo.ContentKey = hotModel.contentKey;
                    hotPointInfo.CoursewareInfo.ContentNo = hotModel.resourceCode;
                    hotPointInfo.CoursewareInfo.CoursewareDes = hotModel.courseWareDes;
                    hotPointInfo.CoursewareInfo.CoursewareType = hotModel.resourceType;
                    hotPointInfo.CoursewareInfo.Title = hotModel.ToString();
                }

                hotPointInfo.Zones = new List<Zone>();
                Zone zone = new Zone
                {
                    Top = hotModel.top,
                    Left = hotModel.left
                };
                // Each hot point is a fixed 38 by 38 square from its top-left corner: top 100,
                // left 50 gives bottom 138, right 88.
                zone.Bottom = zone.Top + 38;
                zone.Right = zone.Left + 38;
                hotPointInfo.Zones.Add(zone);

                IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                // A subcontent type, when present, decides the hot type; otherwise the resource
                // type is converted.
                hotPointInfo.Type = !string.IsNullOrEmpty(hotModel.subContentType)
                    ? resourceTypeService.GetHotTypeBySubContentType(hotModel.subContentType)
                    : resourceTypeService.FromPrepareLessonHotConverHotType(hotModel.resourceType);
                // The icon uses the first file's format, or None when there are no files or the
                // list was never created.
                FormatType format = FormatType.None;
                if (hotPointInfo.FileList != null)
                {
                    if (hotPointInfo.FileList.Count > 0)
                    {
                        format = hotPointInfo.FileList[0].FileFormat;
                    }
                }
                hotPointInfo.ImagePath = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotPointInfo.Type, format);
                // The same square as a Rect: for the example above X 50, Y 100, width 38, height
                // 38.
                Rect rect = new Rect()
                {
                    Width = zone.Right - zone.Left,
                    X = zone.Left,
                    Height = zone.Bottom - zone.Top,
                    Y = zone.Top
                };
                hotPointInfo.Rect = rect;
                // A page's list is created the first time that page appears.
                if (!_prepareHotList.Contains(hotModel.pageNum))
                {
                    _prepareHotList[hotModel.pageNum] = new List<HotPointInfo>();
                }
                List<HotPointInfo> followList = (List<HotPointInfo>)_prepareHotList[hotModel.pageNum];
                // Entries already in the list by Contains equality are not added again.
                if (!followList.Contains(hotPointInfo))
                    followList.Add(hotPointInfo);
            }
        }

        /// <summary>
        /// With no book open it only unregisters the handlers. Otherwise progress is submitted
        /// first, while CurrentBookId still holds the book id that SubmitTeachingProcess compares
        /// against, and the state is cleared after.
        /// </summary>
        private void CloseBook()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            if (string.IsNullOrEmpty(CurrentBookId))
            {
                messangerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_CLOSEBOOK, this);
                messangerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_TURNBOOKPAGE, this);
            }
            else
            {
                SubmitTeachingProcess(CurrentPageNum);
                if (Pages != null)
                    Pages.Clear();
                if (BookPageViewList != null)
                    BookPageViewList.Clear();
                BookClosed = true;
                CurrentBookId = string.Empty;
                _currentBookName = string.Empty;
                // The backing field is reset directly, so bindings are not told that the page
                // changed.
                _currentPageNum = 0;
                if (_prepareHotList != null)
                    _prepareHotList.Clear();
                Win32Support.Flush();
                messangerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_CLOSEBOOK, this);
                messangerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_TURNBOOKPAGE, this);
            }
        }
        /// <summary>
        /// 退出前推送最后的授课进度
        /// </summary>
        private void SubmitTeachingProcess(int pageNume)
        {
            // Progress is sent only for the book of the context's current courseware.
            if (ContextService.AddInDataCtx.CurrentCourseware == null
                || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId)
                || ContextService.AddInDataCtx.CurrentCourseware.bookId != CurrentBookId)
            {
                return;
            }
            GetBookCatalogListReq req = new GetBookCatalogListReq
            {
                bookId = CurrentBookId
            };
            IService<GetBookCatalogListReq, GetBookCatalogListRsp> jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookCatalogListReq, GetBookCatalogListRsp>();
            GetBookCatalogListRsp rsp;
            string error;
            string catalogId = string.Empty;
            int currentPageNum = 0;
            // A failed request leaves catalogId empty, so nothing is submitted.
            if (jsonDataService.GetJsonData(req, out rsp, out error, true))
            {
                if (rsp != null && rsp.bookCatalog != null && rsp.bookCatalog.catalogList != null && rsp.bookCatalog.catalogList.Any())
                {
                    foreach (CatalogInfo catalog in rsp.bookCatalog.catalogList)
                    {
                        // Catalog entries whose page number does not parse are skipped. catalogId
                        // takes the last entry, in list order, that starts at or before the given
                        // page. An entry starting one page later also counts when it is the
                        // courseware's own catalog.
                        if (int.TryParse(catalog.pageNum, out int pageNum))
                        {
                            if (pageNum <= pageNume)
                            {
                                catalogId = catalog.catalogId;
                                if (pageNum > currentPageNum)
                                {
                                    currentPageNum = pageNum;
                                }
                            }
                            else
                            {
                                if (pageNum == pageNume + 1 && catalog.catalogId == ContextService.AddInDataCtx.CurrentCourseware.catalogId)
                                {
                                    catalogId = catalog.catalogId;
                                    if (pageNum > currentPageNum)
                                    {
                                        currentPageNum = pageNum;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Progress is sent only when the chosen catalog is the courseware's: with catalogs c1
            // at page 1, c2 at 5 and c3 at 9, page 7 gives c2, so it is sent only if the
            // courseware's catalog is c2.
            if (!string.IsNullOrEmpty(catalogId) && catalogId == ContextService.AddInDataCtx.CurrentCourseware.catalogId)
            {
                // The submitted page is the given page, not the catalog's first page.
                BusinessFactory.GetInstance().GeTeachService().SubmitTeachingProcess(pageNume, CurrentBookId, _currentBookName, ContextService.AddInDataCtx.TeachModel, ContextService.AddInDataCtx.CurrentCourseware);
            }
        }
        /// <summary>
        /// 异步打开书本
        /// </summary>
        /// <param name="bookId"></param>
        private void OpenEpub2Book(string bookId)
        {
            // An empty book id loads nothing, and the loading indicator stays visible.
            if (string.IsNullOrEmpty(bookId))
            {
                return;
            }
            LoadingVisibility = Visibility.Visible;
            AsyncInvokeUtils.Invoke(
                () =>
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                    });
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_InfoDownloading;
                    });
                    //获取书本目录一级信息,先从缓存里面获取
                    string contentKey;
                    // The book overload returns only the pages and content key; the start page
                    // comes from SetResourceInfo.
                    List<PageInfo> pagelist = BookService.GetPages(bookId, out contentKey);
                    Pages = pagelist.ToObservableCollection();
                    ContentKey = contentKey;
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_HotpotLoading;
                    });

                    List< BookPageViewModel> pages= new List<BookPageViewModel>();
                    for (int i = 1; i <= pagelist.Count; i++)
                    {
                        BookPageViewModel viewModel = new BookPageViewModel(i, bookId, EnumUtils.EnumToString(PreparelogTypeEnum.COURSEWARE))
                        {
                            CurPageInfo = Pages[i - 1]
                        };
                        pages.Add(viewModel);
                    }
                    // Same padding as the prepare-log path: an odd count gets one IsFake page.
                    if (pagelist.Count %2==1)
                    {
                        BookPageViewModel viewModel = new BookPageViewModel(pages.Count + 1, bookId, EnumUtils.EnumToString(PreparelogTypeEnum.COURSEWARE))
                        {
                            IsFake = true
                        };
                        pages.Add(viewModel);
                    }
                    BookPageViewList = pages.ToObservableCollection();
                    // This path loads no hot points or marks and applies the start page directly.
                    CurrentPageNum = _pagenum;
                    DispatcherUtils.Invoke(() =>
                    {
                        TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;

                    });

                    //的加载太过太快，让用户看到启动动画
                    System.Threading.Thread.Sleep(2000);
                },
                ex => DispatcherUtils.Invoke(() =>
                {

                    // Only the indicator is hidden here; SetResourceInfo already set the book id
                    // and name.
                    LoadingVisibility = Visibility.Collapsed;
                }));
        }
        #endregion

        #region 实现各个接口

        /// <summary>
        /// 设置资料信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Reserve data, when present, must be an object array of exactly a BookInfo and a
            // CatalogInfo, which selects plain book mode; any other shape throws. No reserve data
            // selects prepare-log mode.
            Resource = resourceInfo;
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve != null)
            {
                object[] reserve = resourceInfo.AddInfo.Reserve as object[];
                if (reserve != null && reserve.Count() == 2)
                {
                    BookInfo book = reserve[0] as BookInfo;
                    CatalogInfo catalogInfo = reserve[1] as CatalogInfo;
                    if (book != null && catalogInfo != null)
                    {
                        _openType = 0;
                        CurrentBookId = book.bookId;
                        _currentBookName = book.bookName;
                        // A page number that does not parse leaves _pagenum unchanged, 0 unless
                        // set before.
                        if (int.TryParse(catalogInfo.pageNum, out int pagenum))
                        {
                            this._pagenum = pagenum;
                        }
                    }
                    else
                        throw new Exception("切换书本参数不够！需要书本信息及目录信息");
                }
                else
                {
                    // A reserve that is not a two-item object array throws the same
                    // missing-book-and-catalog error.
                    throw new Exception("切换书本参数不够！需要书本信息及目录信息");
                }
            }
            else//切换预习资料
            {
                // Prepare-log mode leaves CurrentBookId unset; OpenEpub2PrepareLog sets it from
                // the prepare log when loading ends.
                _openType = 1;
            }
        }

        public bool IsNeedDownload()
        {
            // Always true for this view model.
            return true;
        }

        #endregion
        #region IFinishClassPart 退出授课
        public JobsPriority FinishClassPriority
        {
            // Always Lower; the setter ignores assigned values.
            get { return JobsPriority.Lower; }
            set { }
        }

        /// <summary>
        /// Closes the book, submitting progress first, then clears the audio player's static
        /// callbacks. It always returns true with an empty message.
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            //教师播放端
            CloseBook();
            errorMessage = string.Empty;
            // These static events are set to null so later audio playback no longer calls handlers
            // set up for this class.
            AudioPlayControl.PlayEndEvent = null;
            AudioPlayControl.CloseAudioPlayerEvent = null;
            AudioPlayControl.OpenPlayerEvent = null;
            return true;
        }

        #endregion
    }
}
