/*
 * Shows an EPUB3 book on the teaching screen, opened either by book id or from the current prepare
 * log. SetResourceInfo picks the mode by setting _openType, and it must run before LoadedCommand
 * runs. LoadedCommand registers the close and page-turn message handlers, then starts a background
 * load. The load fetches page info and the content key and builds one BookPageViewModel per page.
 * In prepare-log mode it also restores teaching progress, collects hot points per page in
 * _prepareHotList and initializes saved pen marks. Teaching progress is submitted when a
 * prepare-log load completes and again in CloseBook, which also clears state and removes the
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Courseware;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Enums;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookCatalogList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.Core.Interface.Message;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using static RalmeNix.Utils.ScreenUtils;
using RalmeNix.Courseware.Interface;
using System.Threading;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 用于大屏授课的视图模型
    /// </summary>
    [ResourceContract(ShowType = ResourceShowType.Display, TypeHot = HotType.Epub3Book, UsageEnvironment = ResourceEnvironment.TeachCenter)]
    [ResourceContract(TypeHot = HotType.NewWizardBook, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Full)]
    public class Epub3ForTeachcenterViewModel : PartBase, IResourceViewModel, IBook
    {
        /// <summary>
        /// Id of the open book: set by SetResourceInfo in book mode or by the prepare-log
        /// completion callback, emptied by CloseBook. SubmitTeachingProcess compares it with the
        /// courseware's bookId, and turnPage sends it.
        /// </summary>
        internal string CurrentBookId;
        private string _currentBookName;
        /// <summary>
        /// Target page: the catalog page from SetResourceInfo, or the prepare log's pageNum raised
        /// to the last teaching progress; it is copied into CurrentPageNum once loading reaches
        /// that point.
        /// </summary>
        private int _pagenum;
        /// <summary>
        /// 0 opens by book id after SetResourceInfo receives a book and catalog pair; 1 opens from
        /// the current prepare log when no reserve data was given.
        /// </summary>
        private int _openType = 0;

        /// <summary>
        /// Maps a hot point's pageNum to a List&lt;HotPointInfo&gt; for that page; GetHotPoint
        /// fills it, GetPrepareModelHot reads it and CloseBook clears it.
        /// </summary>
        private readonly Hashtable _prepareHotList = new Hashtable();
        /// <summary>
        /// Set to true by CloseBook when a book was open.
        /// </summary>
        internal bool BookClosed = false;

        /// <summary>
        /// 获取课件的资源信息属性。
        /// </summary>
        /// <value>资源信息对象。</value>
        public ResourceInfo Resource { get; private set; }

        /// <summary>
        /// Starts Visible so the busy indicator shows until a load's completion callback collapses
        /// it.
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Visible;

        /// <summary>
        /// 忙碌indicator可见性
        /// </summary>
        public Visibility LoadingVisibility
        {
            get
            {
                return _loadingVisibility;
            }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

        private string _tipsText;
        /// <summary>
        /// 提示文本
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

        private ObservableCollection<BookPageViewModel> _bookPageList;

        /// <summary>
        /// 书本页列表
        /// </summary>
        public ObservableCollection<BookPageViewModel> BookPageList
        {
            // Created lazily so bindings and the Clear in CloseBook never get null; the setter
            // ignores the same instance and raises no change for it.
            get { return _bookPageList ?? (_bookPageList = new ObservableCollection<BookPageViewModel>()); }
            set
            {
                if (_bookPageList == value) return;
                _bookPageList = value;
                RaisePropertyChanged("BookPageList");
            }
        }

        private ObservableCollection<PageInfo> _pages;

        /// <summary>
        /// 书本页信息
        /// </summary>
        public ObservableCollection<PageInfo> Pages
        {
            // Lazily created like BookPageList; OpenEpub3Book and OpenEpub3PrepareLog replace the
            // whole collection rather than filling it.
            get { return _pages ?? (_pages = new ObservableCollection<PageInfo>()); }
            set
            {
                if (_pages == value) return;
                _pages = value;
                RaisePropertyChanged("Pages");
            }
        }

        private string _contentKey;

        /// <summary>
        /// 内容Key
        /// </summary>
        public string ContentKey
        {
            get
            {
                return _contentKey;
            }
            set
            {
                _contentKey = value;
                RaisePropertyChanged("ContentKey");
            }
        }

        private int _currentPageNum;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPageNum
        {
            get
            {
                return _currentPageNum;
            }
            set
            {
                _currentPageNum = value;
                RaisePropertyChanged("CurrentPageNum");
            }
        }

        #region 命令

        /// <summary>
        /// 加载命令
        /// </summary>
        public ICommand LoadedCommand
        {
            // Created on first access and cached, so every binding shares one command instance.
            get { return _loadedCommand ?? (_loadedCommand = new LaunchMVVM.Command.RelayCommand(LoadedCommand_Execute)); }
        }
        private ICommand _loadedCommand;

        /// <summary>
        /// Handlers are registered with this instance as owner, so CloseBook can unregister both
        /// through this same owner.
        /// </summary>
        private void LoadedCommand_Execute()
        {
            IMessangerService messanagerService = CoreFactory.GetInstance().GetMessangerService();
            messanagerService.GetMessanger().Register(TeachCenterBookMsg.MSG_CLOSEBOOK, CloseBook, this); //注册关闭电子书的时候执行的方法
            messanagerService.GetMessanger().Register<string>(TeachCenterBookMsg.MSG_TURNBOOKPAGE, turnPage, this); //注册翻页的时候执行的方法

            //打开时根据类型执行不同的方法
            if (_openType == 0)
            {

                // _openType stays 0 unless SetResourceInfo received no reserve data.
                OpenEpub3Book(CurrentBookId);
            }
            else
            {
                OpenEpub3PrepareLog(ContextService.AddInDataCtx.CurrentCourseware);
            }
        }

        /// <summary>
        /// A message of "0" stops page-turn sync. Any other value sends "bookId,page", for example
        /// "B1,5", but only while pad sync is on. Nothing is sent if the teach center service is
        /// not available.
        /// </summary>
        private void turnPage(string s)
        {
            var teachService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
            ITeachControlMessageService teachControlMessageService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            if (teachService != null)
            {
                if (s == "0")
                    teachControlMessageService.StopPageTurning("");
                else
                {
                    if (teachService.IsPadSync)
                        teachControlMessageService.SendPageTurning(CurrentBookId + "," + CurrentPageNum);
                }
            }
        }
        /// <summary>
        /// 根据预备日志打开电子书。
        /// </summary>
        private void OpenEpub3PrepareLog(PrepareLogInfo prepareLog)
        {
            // A null prepare log returns before anything changes, so the indicator keeps its
            // current visibility.
            if (prepareLog == null) return;
            LoadingVisibility = Visibility.Visible;
            // The loading steps run in the delegate passed to AsyncInvokeUtils.Invoke; each tip
            // text change is routed through DispatcherUtils.Invoke.
            AsyncInvokeUtils.Invoke(() =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                });
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_InfoDownloading;
                });
                string content;
                string pageNum;
                string format;
                string contentid;
                // Besides the pages, GetPages returns the content key, the start page as a string,
                // a format and a content id through out parameters. The content id is written into
                // the teach context right away.
                IEnumerable<PageInfo> pageInfos = BookService.GetPages(prepareLog, ContextService.AddInDataCtx, out content, out pageNum, out format,out contentid,false);//获取页信息
                BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateTeachContextBookContentId(contentid);
                Pages = CollectionUtils.ToObservableCollection(pageInfos);
                ContentKey = content;
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_HotpotLoading;
                });
                int iProcessPageNum = 0;

                // Only in single teaching mode is the last recorded progress for this class and
                // book looked up; otherwise iProcessPageNum stays 0 and cannot raise the start
                // page.
                if (ContextService.AddInDataCtx.TeachModel == TeachModel.Singal)
                {
                    iProcessPageNum = BusinessFactory.GetInstance().GeTeachService().GetLastTeachProcess(ContextService.AddInDataCtx.VncInfo.classId, prepareLog.bookId, prepareLog);
                }

                var pageList = new List<BookPageViewModel>();
                // Page numbers are 1-based, and page i takes its info from Pages[i - 1]; Pages was
                // built from the same pageInfos, so the two line up.
                for (int i = 1; i <= pageInfos.Count(); i++)
                {
                    var bookPageViewModel = new BookPageViewModel(i, prepareLog.bookId, PreparelogTypeEnum.Enter.EnumToString()) { CurPageInfo = Pages[i - 1] };
                    pageList.Add(bookPageViewModel);
                }
                BookPageList = CollectionUtils.ToObservableCollection(pageList);
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_LoadPrepareInfo;
                });
                // If pageNum parses, the start page is raised to the progress. For example,
                // pageNum "3" with progress 7 gives 7, and "9" with progress 7 stays 9. If it
                // fails to parse, TryParse sets _pagenum to 0, hot points are not loaded and
                // CurrentPageNum is not set here.
                if (int.TryParse(pageNum, out _pagenum))
                {
                    if (_pagenum < iProcessPageNum)
                    {
                        _pagenum = iProcessPageNum;
                    }
                    GetPrepareModelHot();
                }
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                });
                // Blocks the background thread for two seconds before mark setup and before the
                // completion callback.
                Thread.Sleep(2000);

                // Pen marks are not initialized in Preview run mode.
                if (ContextService.AddInDataCtx.RunType != RunType.Preview)
                {
                    //初始化笔记
                    string strFileUrl = string.Empty;
                    int iPageNum = _pagenum;
                    double dHeight = ScreenResolution.Height;
                    double dWidth = ScreenResolution.Width;
                    // The ref values start as the target page and the screen resolution.
                    // GetMarkList may overwrite them with the mark file's page and size, and marks
                    // are set up only when it returns true.
                    if (BusinessFactory.GetInstance().GeTeachService().GetMarkList(prepareLog.preparelogId, ref strFileUrl, ref iPageNum, ref dHeight, ref dWidth))
                    {
                        try
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                var teachService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
                                if (teachService != null && teachService.LayerManagerService != null)
                                {
                                    //大屏初始化笔迹
                                    teachService.LayerManagerService.InitTeachMark(strFileUrl, _pagenum - 1, iPageNum - 1, dHeight, dWidth);
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            // Exceptions that reach this catch are only logged with their stack
                            // trace, so the load still completes.
                            Log.Write(Log.LogType.Error, e.StackTrace, "授课初始化笔迹出错");
                        }

                    }
                }

            }, ex => DispatcherUtils.Invoke(() =>
            {
                // The book id and name are recorded before SubmitTeachingProcess runs. That method
                // submits nothing unless CurrentBookId equals the courseware's bookId.
                LoadingVisibility = Visibility.Collapsed;
                CurrentBookId = prepareLog.bookId;
                _currentBookName = prepareLog.bookName;
                SubmitTeachingProcess(CurrentPageNum); //提交上次授课跳转进度到服务器
            })
            );
        }

        /// <summary>
        /// Requests the hot list for the current courseware's prepare log, book and sub-content
        /// type. In the callback it merges the result into _prepareHotList and gives each page its
        /// filtered hot points. Returns without setting CurrentPageNum when there is no courseware
        /// or bookId.
        /// </summary>
        private void GetPrepareModelHot()
        {
            if (ContextService.AddInDataCtx.CurrentCourseware == null || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId)) return;
            var getBookHotListService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookHotListReq, GetBookHotListResp>();
            var paramInfo = new GetBookHotListReq
                {
                    prepareLogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId,
                    bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId,
                    subContentType = ContextService.AddInDataCtx.CurrentCourseware.subContentType
                };
            getBookHotListService.GetJsonData(paramInfo, (b, resp, arg3) =>
            {
                // If the request fails or returns no list, page hot points are left as they were,
                // but CurrentPageNum is still set below.
                if (b && resp != null && resp.bookHotList != null)
                {
                    GetHotPoint(resp.bookHotList);
                    for (int i = 1; i <= BookPageList.Count; i++)
                    {
                        if (_prepareHotList.ContainsKey(i))
                        {
                            // Only hot points whose PageNum is this page and whose PrepareLogID is
                            // the current prepare log go to the page, at index i - 1.
                            var lstHotPointInfo =
                                ((List<HotPointInfo>)_prepareHotList[i])
                                    .Where(info => info.PageNum == i && info.PrepareLogID == ContextService.AddInDataCtx.CurrentCourseware.preparelogId).ToList();
                            BookPageList[i - 1].HotPointList = CollectionUtils.ToObservableCollection(lstHotPointInfo);
                        }
                    }
                }
                CurrentPageNum = _pagenum;
            }, true);
        }

        /// <summary>
        /// 获取预备日志热点项
        /// </summary>
        /// <param name="hotList">热点项</param>
        private void GetHotPoint(IEnumerable<BookHot> hotList)
        {
            // Merges a hot list into _prepareHotList. Status 2 removes the hot with that hotId
            // from its page's list and skips it. Every other entry becomes a HotPointInfo that is
            // added to its page's list.
            if (hotList == null) return;
            foreach (BookHot hotModel in hotList)
            {
                if (hotModel.status == 2)
                {
                    if (_prepareHotList.Contains(hotModel.pageNum))
                    {
                        ((List<HotPointInfo>)_prepareHotList[hotModel.pageNum]).RemoveAll(info => info.HotID == hotModel.hotId);
                    }
                    continue;
                }
                var hotInfo = new HotPointInfo
                {
                    PrepareLogID = hotModel.prepareLogId,//预备课Id
                    HotID = hotModel.hotId,//热点Id
                    Title = hotModel.title,//热点名称
                    format = hotModel.format,//文件编码格式
                    questionId = hotModel.resourceCode,//资源Id
                    PageNum = hotModel.pageNum,//热点所在的页码
                    SubContentType = hotModel.subContentType
                };
                // The format string is turned into a FormatType through the resource type service.
                hotInfo.FileFormat = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(hotInfo.format);
                // The file list and courseware info are built only when courseWareId is not null;
                // otherwise FileList stays null, and the icon below uses FormatType.Unknown.
                if (hotModel.courseWareId != null)
                {
                    hotInfo.FileList = new List<HotFileInfo>();

                    if (hotModel.courseWareFileList != null)
                    {
                        foreach (var subModel in hotModel.courseWareFileList)
                        {
                            var hotFileinfo = new HotFileInfo
                                {
                                    FileId = subModel.fileId,
                                    FileName = subModel.fileName,
                                    FileFormat = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(subModel.fileFormat),
                                    LocalPath = SystemConstValue.PREPAREHOTLIST_PATH + "\\" + subModel.fileId + "." + subModel.fileFormat,
                                    RemotePath = subModel.fileUrl,
                                    isStreamFile = subModel.isStreamFile,
                                    size = subModel.size
                                };
                            hotInfo.FileList.Add(hotFileinfo);
                        }
                    }

                    hotInfo.CoursewareInfo = new CoursewareInfo
                    {
                        CoursewareID = hotModel.courseWareId,//课件ID
                        EncryptState = hotModel.encryptStates,//加密状态
                        ContentKey = hotModel.contentKey,//解密key
                        ContentNo = hotModel.resourceCode,//资源Code
                        CoursewareDes = hotModel.courseWareDes,//课件描述
                        CoursewareType = hotModel.resourceType,//课件类型
                        Title = hotModel.ToString()//课件描述
                    };
                }
                // Each hot point gets one fixed 38 by 38 zone from its top-left corner. For
                // example, top 100 and left 50 give bottom 138 and right 88, which becomes Rect X
                // 50, Y 100, Width 38, Height 38.
                hotInfo.Zones = new List<Zone>();
                var zone = new Zone
                {
                    Top = hotModel.top,
                    Left = hotModel.left,
                    Bottom = hotModel.top + 38,
                    Right = hotModel.left + 38
                };
                hotInfo.Zones.Add(zone);
                var resType = BusinessFactory.GetInstance().GetResourceTypeService();
                // subContentType decides the hot type when it is present; otherwise the type is
                // converted from resourceType.
                hotInfo.Type = string.IsNullOrEmpty(hotModel.subContentType) ? resType.FromPrepareLessonHotConverHotType(hotModel.resourceType) : resType.GetHotTypeBySubContentType(hotModel.subContentType);
                var formatType = FormatType.Unknown;
                // The icon is chosen by hot type and the format of the first attached file, or by
                // Unknown when there is no file.
                if (hotInfo.FileList != null)
                {
                    if (hotInfo.FileList.Count > 0)
                    {
                        formatType = hotInfo.FileList[0].FileFormat;
                    }
                }
                hotInfo.ImagePath = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotInfo.Type, formatType);
                var Rect = new Rect { Width = zone.Right - zone.Left, X = zone.Left, Height = zone.Bottom - zone.Top, Y = zone.Top };
                hotInfo.Rect = Rect;
                // A page's list is created the first time a hot point for that page arrives.
                if (!_prepareHotList.Contains(hotModel.pageNum))
                {
                    _prepareHotList[hotModel.pageNum] = new List<HotPointInfo>();
                }
                var lstHot = (List<HotPointInfo>)_prepareHotList[hotModel.pageNum];
                // List.Contains uses HotPointInfo's equality, so an entry is skipped only when it
                // equals one already on that page.
                if (!lstHot.Contains(hotInfo))
                    lstHot.Add(hotInfo);
            }


        }

        /// <summary>
        /// 关闭电子书
        /// </summary>
        private void CloseBook()
        {
            // Without a current book, only the two message handlers are unregistered. Otherwise
            // progress is submitted first, while CurrentBookId still matches the courseware, and
            // only then is the state cleared.
            IMessangerService messanagerService = CoreFactory.GetInstance().GetMessangerService();
            if (string.IsNullOrEmpty(CurrentBookId))
            {
                messanagerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_CLOSEBOOK, this);
                messanagerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_TURNBOOKPAGE, this);
            }
            else
            {
                SubmitTeachingProcess(CurrentPageNum); //提交上次授课跳转进度到服务器
                if (Pages != null) Pages.Clear();
                if (BookPageList != null) BookPageList.Clear();
                BookClosed = true;
                CurrentBookId = string.Empty;
                _currentBookName = string.Empty;
                // Writes the field directly, so no CurrentPageNum change notification is raised.
                _currentPageNum = 0;
                if (_prepareHotList != null) _prepareHotList.Clear();
                Win32Support.Flush();
                messanagerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_CLOSEBOOK, this);
                messanagerService.GetMessanger().UnRegister(TeachCenterBookMsg.MSG_TURNBOOKPAGE, this);
            }
        }

        #endregion

        #region 加载方式

        /// <summary>
        /// 打开一本书。
        /// </summary>
        private void OpenEpub3Book(string bookId)
        {
            // Book mode loads only the pages and content key. It fetches no hot points, progress
            // or marks, and its completion callback only hides the indicator.
            if (string.IsNullOrEmpty(bookId)) return;
            LoadingVisibility = Visibility.Visible;
            AsyncInvokeUtils.Invoke(() =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                });
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_InfoDownloading;
                });
                string content;
                // This GetPages overload takes just the book id and returns the content key
                // through its out parameter.
                IEnumerable<PageInfo> pageInfos = BookService.GetPages(bookId, out content);//获取页信息
                Pages = CollectionUtils.ToObservableCollection(pageInfos);
                ContentKey = content;
                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_HotpotLoading;
                });
                var pageList = new List<BookPageViewModel>();
                for (int i = 1; i <= pageInfos.Count(); i++)
                {
                    var bookPageViewModel = new BookPageViewModel(i, bookId, PreparelogTypeEnum.Enter.EnumToString()) { CurPageInfo = Pages[i - 1] };
                    pageList.Add(bookPageViewModel);
                }
                BookPageList = CollectionUtils.ToObservableCollection(pageList);
                // CurrentPageNum becomes the catalog page set in SetResourceInfo, or stays 0 if
                // that page did not parse.
                CurrentPageNum = _pagenum;

                DispatcherUtils.Invoke(() =>
                {
                    TipsText = LanguageFactory.LanguageKeys.CourseWare_BookOpening;
                });
                // As in OpenEpub3PrepareLog, the background thread is held for two seconds before
                // the completion callback runs.
                Thread.Sleep(2000);
            }, ex => DispatcherUtils.Invoke(() =>
                    {
                        LoadingVisibility = Visibility.Collapsed;
                    })
              );
        }

        #endregion

        #region 提交授课跳转进度

        /// <summary>
        /// 提交授课跳转进度。
        /// </summary>
        private void SubmitTeachingProcess(int pageNumber)
        {
            // Submits only when the current courseware belongs to the open book.
            if (ContextService.AddInDataCtx.CurrentCourseware != null &&
                !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId) &&
                ContextService.AddInDataCtx.CurrentCourseware.bookId == CurrentBookId)
            {
                #region 如果是目录级别的课件，那么只能向上级联储存

                var req = new GetBookCatalogListReq();
                req.bookId = CurrentBookId;
                var getBookCatalogListService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookCatalogListReq, GetBookCatalogListRsp>();
                GetBookCatalogListRsp rsp;
                string errmsg;
                string strCatlogId = string.Empty;
                int iPageNum = 0;
                if (getBookCatalogListService.GetJsonData(req, out rsp, out errmsg, true))
                {
                    if (rsp != null && rsp.bookCatalog != null && rsp.bookCatalog.catalogList != null && rsp.bookCatalog.catalogList.Any())
                    {
                        // Catalogs whose page parses and is at or below pageNumber are matched,
                        // and strCatlogId ends at the last match in list order. For example, with
                        // catalogs c1 on page 1, c2 on page 5 and c3 on page 9, and pageNumber 6,
                        // strCatlogId becomes c2. Unparsable pages are ignored.
                        foreach (var catalog in rsp.bookCatalog.catalogList)
                        {
                            int iCataPageNum;
                            if (int.TryParse(catalog.pageNum, out iCataPageNum))
                            {
                                if (iCataPageNum <= pageNumber)
                                {
                                    strCatlogId = catalog.catalogId;
                                    if (iCataPageNum > iPageNum)
                                    {
                                        iPageNum = iCataPageNum;
                                    }
                                }
                            }
                        }
                    }
                }

                // Progress is saved only when the matched catalog is the courseware's own catalog.
                // If the catalog request fails or nothing matches, nothing is submitted.
                if (!string.IsNullOrEmpty(strCatlogId) && strCatlogId == ContextService.AddInDataCtx.CurrentCourseware.catalogId)
                {
                    BusinessFactory.GetInstance().GeTeachService().
                    SubmitTeachingProcess(pageNumber, CurrentBookId, _currentBookName, ContextService.AddInDataCtx.TeachModel, ContextService.AddInDataCtx.CurrentCourseware);
                }
                #endregion
            }
        }

        #endregion

        #region IResourceViewModel 成员

        /// <summary>
        /// Reserve must be an object[] of exactly two items, a BookInfo and a CatalogInfo; these
        /// select book mode and set the start page when the catalog pageNum parses. Any other
        /// non-null Reserve throws. A null AddInfo or Reserve selects prepare-log mode.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            Resource = resourceInfo;
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve != null)
            {
                var reserve = resourceInfo.AddInfo.Reserve as object[];
                if (reserve != null && reserve.Count() == 2)
                {
                    var bookInfo = reserve[0] as BookInfo;
                    var catalogInfo = reserve[1] as CatalogInfo;
                    if (bookInfo != null && catalogInfo != null)
                    {
                        _openType = 0;
                        CurrentBookId = bookInfo.bookId;
                        _currentBookName = bookInfo.bookName;
                        int pagenum;
                        if (int.TryParse(catalogInfo.pageNum, out pagenum))
                        {
                            _pagenum = pagenum;
                        }

                    }
                    else
                        throw new System.Exception("切换书本参数不够！需要书本信息及目录信息");
                }
                else
                {
                    throw new System.Exception("切换书本参数不够！需要书本信息及目录信息");
                }
            }
            else
            {
                _openType = 1;
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsNeedDownload()
        {
            return true;
        }

        #endregion

        #region IFinishClassPart

        /// <summary>
        /// 结束课程优先级
        /// </summary>
        public JobsPriority FinishClassPriority
        {
            // The priority is a constant, and the setter discards any value assigned.
            get
            {
                return JobsPriority.DisName;
            }
            set { }
        }

        /// <summary>
        /// 结束课程
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool PartFinishClass(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // Closing the book submits progress and clears state; it always reports success with
            // an empty error message.
            CloseBook();
            errorMessage = string.Empty;
            return true;
        }
        #endregion
    }
}
