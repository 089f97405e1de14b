/*
 * Base view model for an e-book courseware editor. It loads a book's pages and the hotspots
 * attached to the current prepare log, lets the user step through the pages, and saves edited
 * hotspots back to the server. Loading starts in ExecuteInitData, which resets state, fires the
 * page and hotspot requests, and polls the _eLoadData bit flags on a timer thread until every step
 * flag or the error flag is set. Derived classes supply page images, internal hotspots and page
 * buffers through the abstract methods. Saving runs the companion NullPrepareLogViewModel's save
 * alongside a batch hotspot upload, and SaveCallBackIndex counts the two so completion is reported
 * once. The editor and close members gate saving on preview mode and on whether the logged-in user
 * created the courseware.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Courseware.Language;
using AddinService.Interface.PrepareCenter;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Courseware.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;
using System.Timers;
using System.Linq;
using RalmeNix.JsonModel.PrepareLog;
using RalmeNix.JsonModel.Book.GetAllBookList;
using AddinService.Model.Resource;
using System.Globalization;
using AddinService.Model.BusinessModel.HotPointFile;
using AddinService.Interface.Courseware.Service;
using AddinService.Interface.Courseware;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.Courseware.ViewModel;
using AddinService.Interface.Context;
using AddinService.Interface.BusinessFramework;

namespace RalmeNix.Courseware.Interface
{
    public abstract class EpubPrepareLogViewModelBase : ModelBase, IEditer, IResourceViewModel, IResourceClose
    {
        /// <summary>
        /// Bit flags recording which load steps have finished; they are combined with |= into
        /// _eLoadData as each asynchronous callback returns.
        /// </summary>
        protected enum LoadDataEnum
        {
            LoadDataInit        =   0,
            LoadBookInfo        =   0x00001,
            LoadBookPage        =   0x00002,
            LoadPageXml         =   0x00004,
            LoadHots            =   0x00008,
            LoadErr             =   0x00010,
            /// <summary>
            /// Equals 1|2|4|8, so _eLoadData matches it only when all four step flags are set and
            /// LoadErr is not; with LoadErr also set the value is 0x1F, which is why LoadErr is
            /// tested separately.
            /// </summary>
            LoadCompelete       =   0x0000F
        }

        /// <summary>
        /// Result of CheckDataNeedSave; it picks which confirmation text AlertMessage shows when
        /// the editor closes.
        /// </summary>
        public enum NeedSaveType
        {
            Non,
            SaveCatalog,
            SaveRes,
            SaveResAndCatalog
        }

        /// <summary>
        /// Zero means no load is in progress or done; ExecuteInitData refuses to start unless it is
        /// zero, and ClearData resets it to zero.
        /// </summary>
        protected LoadDataEnum _eLoadData;
        #region prop

        public ICommand OnInitCommand { get; set; }
        public ICommand OnUpPageCommand { get; set; }
        public ICommand OnDnPageCommand { get; set; }
        public ICommand OnSaveCourseWareCommand { get; set; }
        public ICommand OnSaveAsCourseWareCommand { get; set; }

        /// <summary>
        /// Counts save completions. ExecuteSaveCourseWare and SubmitBookHot each add one.
        /// SaveComplete(true) is called from ExecuteSaveCourseWare only when the count reaches 2,
        /// and a failed hotspot save reports SaveComplete(false) only at 2. SaveComplete itself
        /// ignores any call made before the count is 2.
        /// </summary>
        public int SaveCallBackIndex { get; set; }

        protected PageInfo _curPageInfo;
        public PageInfo CurPageInfo
        {
            get
            {
                return _curPageInfo;
            }
            set
            {
                // The enable flags below are computed from the current page, so they are raised
                // here so the paging buttons refresh.
                if (_curPageInfo == value) return;
                _curPageInfo = value;
                RaisePropertyChanged("CurPageInfo");
                RaisePropertyChanged("UpCommandEnable");
                RaisePropertyChanged("DnCommandEnable");
                RaisePropertyChanged("BookId");
            }
        }

        public List<PageInfo> PageList { get; set; }

        /// <summary>
        /// False with no current page, a null or empty list, or when already on the first page;
        /// DnCommandEnable mirrors this for the last page.
        /// </summary>
        public bool UpCommandEnable
        {
            get
            {
                if (CurPageInfo == null || PageList == null || PageList.Count <= 0) return false;
                if (CurPageInfo == PageList[0]) return false;
                return true;
            }
        }

        public bool DnCommandEnable
        {
            get
            {
                if (CurPageInfo == null || PageList == null || PageList.Count <= 0) return false;
                if (CurPageInfo == PageList[PageList.Count - 1]) return false;
                return true;
            }
        }

        public string StrContentkey { get; set; }

        /// <summary>
        /// Server hotspots for this prepare log, holding only those with status 1; it is the list
        /// that is mapped and uploaded on save.
        /// </summary>
        public List<RalmeNix.JsonModel.Teach.GetBookHotList.BookHot> PrepareHotList;
        public List<HotPointInfo> InternalHotList;
        

        protected NullPrepareLogViewModel _storageResourceViewModel;
        /// <summary>
        /// Lazily created on first use with this view model as its owner, so every save, init and
        /// need-save check goes through the same instance.
        /// </summary>
        public NullPrepareLogViewModel StorageResourceViewModel
        {
            get
            {
                if (_storageResourceViewModel == null)
                    _storageResourceViewModel = new NullPrepareLogViewModel(this);
                return _storageResourceViewModel;
            }
        }

        public string _bookId;
        /// <summary>
        /// Filled from the current courseware only while empty; once cached, a later change of
        /// CurrentCourseware does not change it unless the setter is used.
        /// </summary>
        public string BookId
        {
            get
            {
                if (string.IsNullOrEmpty(_bookId))
                {
                    if (ContextService.AddInDataCtx.CurrentCourseware != null)
                    {
                        _bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                    }
                }
                return _bookId;
            }
            set
            {
                _bookId = value;
            }
        }

        #endregion
        #region ctr
        
        protected EpubPrepareLogViewModelBase()
        {
            MaxLength = 128;
            OnInitCommand = new RelayCommand(ExecuteInitData);
            OnUpPageCommand = new RelayCommand(ExecuteUpPage);
            OnDnPageCommand = new RelayCommand(ExecuteDnPage);
            OnSaveCourseWareCommand = new RelayCommand(ExecuteSaveCourseWare);
        }
        #endregion      

        #region AlertMessage
        /// <summary>
        /// Returns Non when there is no courseware or the user is not its creator; otherwise a
        /// catalog change alone gives SaveCatalog, a resource change alone gives SaveRes, and both
        /// give SaveResAndCatalog.
        /// </summary>
        public NeedSaveType CheckDataNeedSave()
        {
            var eNst = NeedSaveType.Non;
            if (ContextService.AddInDataCtx.CurrentCourseware == null) return eNst;

            // Only the creator may save, so non-creators are never prompted.
            if (ContextService.AddInDataCtx.CurrentCourseware.creatorId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                return eNst;

            if (NeedSaveCatalog()) eNst = NeedSaveType.SaveCatalog;
            var bSaveRes = NeedSaveRes();

            if (bSaveRes && eNst == NeedSaveType.SaveCatalog) eNst = NeedSaveType.SaveResAndCatalog;
            else if (bSaveRes) eNst = NeedSaveType.SaveRes;
            return eNst;
        }

        /// <summary>
        /// Non maps to No without showing a dialog, so Closing lets the window close; SaveRes and
        /// SaveResAndCatalog share one message and SaveCatalog uses another.
        /// </summary>
        public MsgResult AlertMessage(NeedSaveType eNst)
        {
            if(eNst == NeedSaveType.Non) return MsgResult.No;

            if (eNst == NeedSaveType.SaveCatalog)
            {
                string strMsg = RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_ConfirmSaveCatalog;
                return MsgBoxService.ShowMsg(strMsg, MsgButton.YesNoCancel, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else if (eNst == NeedSaveType.SaveRes || eNst == NeedSaveType.SaveResAndCatalog)
            {
                string strMsg = RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_ConfirmSaveCourseWare;
                return MsgBoxService.ShowMsg(strMsg, MsgButton.YesNoCancel, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            return MsgResult.No;
        }
        #endregion
        #region ClearData
        /// <summary>
        /// Lists are created if null and then emptied rather than replaced, so every later Add
        /// works on a non-null list.
        /// </summary>
        public virtual void ClearData()
        {
            CloseAuto = false;
            IsHotEdit = false;
            CurPageInfo = null;
            IsDownloadingBuf = false;

            // Resetting to zero re-arms ExecuteInitData and clears any earlier LoadErr.
            _eLoadData = LoadDataEnum.LoadDataInit;

            if (PageList == null) PageList = new List<PageInfo>();
            PageList.Clear();

            if (PrepareHotList == null) PrepareHotList = new List<RalmeNix.JsonModel.Teach.GetBookHotList.BookHot>();
            PrepareHotList.Clear();

            if (InternalHotList == null) InternalHotList = new List<HotPointInfo>();
            InternalHotList.Clear();
        }
        #endregion
        #region ExecuteInitData
        /// <summary>
        /// ClearData sets this back to false; the delayed GetPageBuf timer sets it to true just
        /// before requesting buffers.
        /// </summary>
        protected bool IsDownloadingBuf = false;
        /// <summary>
        /// The step order matters: ClearData empties state first, then the polling timer starts,
        /// then the page, hotspot and storage requests fire, and the buffer download is scheduled
        /// last.
        /// </summary>
        protected virtual void ExecuteInitData()
        {
            // Ignores repeated triggers while a load is running or after it has finished, until
            // ClearData resets the flags.
            if (_eLoadData != 0) return;

            var messageNservice = CoreFactory.GetInstance().GetMessangerService();
            messageNservice.GetMessanger().NotifyColleagues("ShowLoading", RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_CourseWareLoading);
            ClearData();

            int i = 0;
            // One-shot 10 ms timer, so the polling loop below runs on a timer thread and not on
            // the thread that started loading.
            var timer = new Timer(10);
            timer.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                // Only the timer captured by this closure may run the loop.
                if (sender != timer) return;
                timer.Stop();

                // With i starting at 0 the loop body runs 8999 times, each waiting up to 30 ms, so
                // polling gives up after roughly 8999 × 30 ms ≈ 270 seconds.
                while (++i < 9000)
                {
                    // Stops when every step flag is set or when the LoadErr flag is set.
                    if (_eLoadData == LoadDataEnum.LoadCompelete || (_eLoadData & LoadDataEnum.LoadErr) == LoadDataEnum.LoadErr)
                    {
                        var messageService = CoreFactory.GetInstance().GetMessangerService();
                        messageService.GetMessanger().NotifyColleagues("ShowPageInfo");
                        messageService.GetMessanger().NotifyColleagues("HideLoading");
                        // The error popup is marshalled through DispatcherUtils.Invoke because
                        // this code runs on the timer thread.
                        if ((_eLoadData & LoadDataEnum.LoadErr) == LoadDataEnum.LoadErr) DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_CourseWareDataError, true));
                        return;
                    }
                    // Joining the current thread with a timeout cannot succeed, so this simply
                    // blocks for up to 30 ms between checks.
                    System.Threading.Thread.CurrentThread.Join(30);
                }
                // On timeout only a log entry is written; HideLoading is not sent from this path.
                Log.Write(Log.LogType.FORC, "获取课件需要的数据超时了");
            };
            timer.AutoReset = false;
            timer.Enabled = true;

            StorageResourceViewModel.OnInitCommand.Execute(null);
            GetBookPageInfo();
            GetSelfHot();
            // IsDownloadingBuf was just cleared by ClearData, so this return is taken only if one
            // of the calls above set it.
            if (IsDownloadingBuf) return;
            GetPageBuf();
        }

        /// <summary>
        /// Waits 3000 ms on a one-shot timer, then marks the buffer download as started and asks
        /// the derived class for buffers from page index 0 of the current book.
        /// </summary>
        private void GetPageBuf()
        {
            var time = new Timer(3000);
            time.Elapsed += delegate(object sender, ElapsedEventArgs args)
            {
                if(time != sender) return;
                time.Stop();
                IsDownloadingBuf = true;
                var bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                GetPageBuf(bookId, 0);
            };
            time.AutoReset = false;
            time.Enabled = true;
        }

        protected abstract void GetPageBuf(string bookId, int indx);

        /// <summary>
        /// Teacher prepare logs get their pages synchronously from BookService; other types use an
        /// asynchronous GetBookAllPage request. Both paths then load the current page image and its
        /// internal hotspots.
        /// </summary>
        protected virtual void GetBookPageInfo()
        {
            var ctx = ContextService.AddInDataCtx;
            string bookId = ctx.CurrentCourseware.bookId;
            var req = new GetBookAllPageReq
                          {
                              bookId = bookId
                          };

            // In this branch PageList is replaced by the list BookService returns, rather than
            // filled in place.
            if(ctx.CurrentCourseware.preparelogType == EnumUtils.EnumToString(PreparelogTypeEnum.Teacher))
            {
                string bookState, strContentkey, catalogId;
                PageList = BookService.GetPages(ctx.CurrentCourseware, ctx, out strContentkey, out catalogId,
                                                out bookState, out catalogId, true);

                this.StrContentkey = strContentkey;
                // LoadBookInfo is set on this path whatever the book state, so a teacher load
                // never raises LoadErr from here.
                _eLoadData |= LoadDataEnum.LoadBookInfo;

                // When the state is "-1" or there are no pages, no current page is chosen;
                // otherwise only the first page's image name is turned into a server URI before it
                // becomes current.
                if (bookState != "-1" && PageList.Count > 0)
                {
                    var curInfo = PageList[0];
                    string serverEpub = curInfo.bookImg;
                    string imgServerUri = ServerUriService.GetServerEpubUri(bookId, serverEpub);
                    curInfo.bookImg = imgServerUri;
                    CurPageInfo = curInfo;
                }

                DownLoadImg();
                GetInternalHot();
            }
            else
            {
                var version = BusinessLaunchCommonFactory.GetInstance();
                var jsonService = version.GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();

                // On failure LoadErr is set so the polling loop ends with an error popup, and
                // nothing else in this callback runs.
                jsonService.GetJsonData(req, delegate(bool isSuccess, GetBookAllPageResp resp, Exception arg3)
                {
                    if (isSuccess == false)
                    {
                        _eLoadData |= LoadDataEnum.LoadErr;
                        if (resp != null && resp.serverResult.resultCode != 0)
                            Log.Write(Log.LogType.FORC, "获取书本页信息出错了!", "GetBookAllPageReq err", resp.serverResult.resultMessage);
                        if (arg3 != null)
                            Log.Write(Log.LogType.FORC, "异常了!", "GetBookAllPageReq err", arg3.ToString());
                        return;
                    }
                    _eLoadData |= LoadDataEnum.LoadBookInfo;

                    StrContentkey = resp.bookCatalog.contentKey;
                    string bookState = resp.bookCatalog.status;
                    // Pages are taken only when the state is not "-1", and only from the catalog
                    // whose id matches the current courseware's catalog.
                    if (bookState != "-1")
                    {
                        // Each page's image name is turned into a full server URI before being
                        // added, so DownLoadImg gets usable addresses.
                        foreach (var catalogInfo in resp.bookCatalog.catalogList.Where(catalogInfo => catalogInfo.catalogId == ctx.CurrentCourseware.catalogId))
                        {
                            if (catalogInfo.pageInfoList != null)
                            {
                                foreach (var page in catalogInfo.pageInfoList)
                                {
                                    string curBookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                                    string serverEpub = page.bookImg;
                                    string imgServerUri = ServerUriService.GetServerEpubUri(curBookId, serverEpub);
                                    page.bookImg = imgServerUri;
                                    PageList.Add(page);
                                }
                            }
                            // Stops after the first matching catalog, so a duplicated catalog id
                            // does not add its pages twice.
                            break;
                        }
                    }
                    // PageList was emptied by ClearData, so the first page of the matched catalog
                    // becomes current.
                    if (PageList.Count > 0) CurPageInfo = PageList[0];
                    DownLoadImg();
                    GetInternalHot();
                }, true);
            }
        }

        
        /// <summary>
        /// With bIsReload false this is part of the initial load and sets LoadHots; with true it
        /// refreshes PrepareHotList after a save and tells the view to redraw and hide the loading
        /// overlay.
        /// </summary>
        protected virtual void GetSelfHot(bool bIsReload = false)
        {
            var req = new GetBookHotListReq();
            var ctx = ContextService.AddInDataCtx;
            req.prepareLogId = ctx.CurrentCourseware.preparelogId;
            req.bookId = ctx.CurrentCourseware.bookId;

            var version = BusinessLaunchCommonFactory.GetInstance();
            var jsonService = version.GetJsonDataService<GetBookHotListReq, GetBookHotListResp>();
            jsonService.GetJsonData(req, delegate(bool isSuccess, GetBookHotListResp resp, Exception arg3)
            {
                if (isSuccess == false)
                {
                    // On failure the courseware service's hotspot list is refreshed with null.
                    var failCourcewareService = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>()
                        .GetCourcewareService();
                    failCourcewareService.RefreshBookHotList(null);

                    // A result code of -1 is not logged and, below, counts as a finished hotspot
                    // step rather than an error; a null response or any other failure sets
                    // LoadErr.
                    if (resp != null && resp.serverResult.resultCode != 0 &&(resp != null && resp.serverResult.resultCode != -1))
                        Log.Write(Log.LogType.FORC, "获取书本页热点出错了!", "GetBookHotListReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.FORC, "异常了!", "GetBookAllPageReq err", arg3.ToString());

                    if (resp != null && resp.serverResult.resultCode == -1)
                        _eLoadData |= LoadDataEnum.LoadHots;
                    else
                        _eLoadData |= LoadDataEnum.LoadErr;

                    return;
                }
                // The initial load relies on ClearData having emptied PrepareHotList; a reload
                // empties it here before refilling.
                if(!bIsReload)
                    _eLoadData |= LoadDataEnum.LoadHots;
                else
                    PrepareHotList.Clear();

                // With no hotspot list the method returns before refreshing the service, and on
                // reload before ShowPageInfo and HideLoading are sent.
                if (resp.bookHotList == null) return;
                // Only hotspots with status 1 are kept; any other status is left out of
                // PrepareHotList.
                foreach (var bookHot in resp.bookHotList.Where(bookHot => bookHot.status == 1))
                {
                    PrepareHotList.Add(bookHot);
                }

                var courcewareService = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>().GetCourcewareService();
                courcewareService.RefreshBookHotList(PrepareHotList);
                
                if (!bIsReload) return;
                var messageService = CoreFactory.GetInstance().GetMessangerService();
                messageService.GetMessanger().NotifyColleagues("ShowPageInfo");
                messageService.GetMessanger().NotifyColleagues("HideLoading");
            }, true);
        }
        #endregion

        /// <summary>
        /// Copies a resource's new name into every hotspot that points at that resource id, and
        /// asks the view to redraw only when at least one title changed.
        /// </summary>
        private void ExecuteEditResource(resource res)
        {
            bool bIsChanged = false;
            
            foreach (var bookHot in PrepareHotList)
            {
                if(bookHot.courseWareId.Equals(res.resourcesId))
                {
                    bookHot.title = res.resourcesName;
                    bIsChanged = true;
                }
            }
            if (!bIsChanged) return;
            var messageService = CoreFactory.GetInstance().GetMessangerService();
            messageService.GetMessanger().NotifyColleagues("ShowPageInfo");
        }

        protected abstract void DownLoadImg();
        protected abstract void GetInternalHot(bool bShowPage = false);

        #region ExecuteUpDown
        /// <summary>
        /// Moving updates CurPageInfo, which refreshes the enable flags, then reloads the page
        /// image and internal hotspots with bShowPage set; the first page is a no-op.
        /// </summary>
        protected virtual void ExecuteUpPage()
        {
            int curIndx = PageList.IndexOf(CurPageInfo);
            if (curIndx == 0) return;
            --curIndx;
            CurPageInfo = PageList[curIndx];
            DownLoadImg();
            GetInternalHot(true);
        }

        /// <summary>
        /// Mirrors ExecuteUpPage; on the last page, where the index equals Count - 1, nothing
        /// happens.
        /// </summary>
        protected virtual void ExecuteDnPage()
        {
            int curIndx = PageList.IndexOf(CurPageInfo);
            if (curIndx == PageList.Count - 1) return;
            ++curIndx;
            CurPageInfo = PageList[curIndx];
            DownLoadImg();
            GetInternalHot(true);
        }
        #endregion

        /// <summary>
        /// When false, saving skips the hotspot upload and NeedSaveRes ignores hotspot changes; a
        /// successful upload and ClearData set it back to false.
        /// </summary>
        public bool IsHotEdit = false;
        #region ExecuteSaveCourseWare
        /// <summary>
        /// Always starts the storage view model's save. If there are no hotspot edits only the
        /// counter is bumped here; otherwise the whole PrepareHotList is mapped and uploaded in one
        /// batch request.
        /// </summary>
        protected virtual void ExecuteSaveCourseWare()
        {
            var messageService = CoreFactory.GetInstance().GetMessangerService();
            messageService.GetMessanger().NotifyColleagues("ShowLoading", RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_CourseWareSaving);

            StorageResourceViewModel.OnSaveCourseWareCommand.Execute(null);
            if(PrepareHotList == null || !IsHotEdit)
            {
                if(++SaveCallBackIndex == 2)
                    StorageResourceViewModel.SaveComplete(true);
            }
            else
            {
                var ctx = ContextService.AddInDataCtx;
                // The request carries every kept hotspot, not just changed ones, with isSyn set to
                // the False enum string and the courseware's prepare log name as the resource
                // name.
                var req = new BatchInsertBookHotReq
                              {
                                  bookId = ctx.CurrentCourseware.bookId,
                                  prepareLogId = ctx.CurrentCourseware.preparelogId,
                                  bookHotList = new List<RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot.BookHot>(),
                                  isSyn = EnumUtils.EnumToString(BooleanEnum.False),
                                  resourcesName = ctx.CurrentCourseware.preparelogName
                              };

                foreach (var bookHot in PrepareHotList.Select(BookHotToModifyHot))
                {
                    req.bookHotList.Add(bookHot);
                }
                SubmitBookHot(req);
            }
        }

        /// <summary>
        /// Sends the batch hotspot request; its callback bumps SaveCallBackIndex once whether the
        /// request succeeds or fails.
        /// </summary>
        protected void SubmitBookHot(BatchInsertBookHotReq req)
        {
            var version = BusinessLaunchCommonFactory.GetInstance();
            var jsonService = version.GetJsonDataService<BatchInsertBookHotReq, BatchInsertBookHotResp>();

            jsonService.GetJsonData(req, delegate (bool isSuccess, BatchInsertBookHotResp resp, Exception arg3)
            {
                ++SaveCallBackIndex;
                if (isSuccess == false)
                {
                    if (SaveCallBackIndex == 2) StorageResourceViewModel.SaveComplete(false);
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.FORC, "新增热点出错了!", "BatchInsertBookHotReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.FORC, "异常了!", "BatchInsertBookHotReq err", arg3.ToString());
                    return;
                }
                // After a successful upload the edit flag is cleared and the hotspots are reloaded
                // on the dispatcher, so PrepareHotList matches the server.
                IsHotEdit = false;
                DispatcherUtils.Invoke(() => GetSelfHot(true));
                // Called without checking the counter; SaveComplete itself ignores calls made
                // before the count reaches 2.
                StorageResourceViewModel.SaveComplete(true);
            }, true);
        }

        /// <summary>
        /// Maps a fetched hotspot to the upload shape: courseWareId becomes contentId, the box
        /// edges become start/end strings, and the current catalog id becomes lessonNum.
        /// </summary>
        protected RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot.BookHot BookHotToModifyHot(RalmeNix.JsonModel.Teach.GetBookHotList.BookHot bookHot)
        {
            var resourceType = string.Empty;
            // The type comes from resourceType if present, else is mapped from subContentType,
            // else stays empty.
            if (!string.IsNullOrEmpty(bookHot.resourceType))
            {
                resourceType = bookHot.resourceType;
            }
            else
            {
                if (!string.IsNullOrEmpty(bookHot.subContentType))
                {
                    resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(bookHot.subContentType);
                }
            }
            // Numbers are written with the invariant culture, so a value 12.5 becomes "12.5" even
            // under a locale that writes "12,5".
            var modifyHot = new RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot.BookHot
                                {
                                    hotId = bookHot.hotId,
                                    title = bookHot.title,
                                    contentId = bookHot.courseWareId,
                                    type = resourceType,
                                    startWidth = bookHot.left.ToString(CultureInfo.InvariantCulture),
                                    startHeight = bookHot.top.ToString(CultureInfo.InvariantCulture),
                                    endWidth = bookHot.right.ToString(CultureInfo.InvariantCulture),
                                    endHeight = bookHot.bottom.ToString(CultureInfo.InvariantCulture),
                                    pageNum = bookHot.pageNum.ToString(CultureInfo.InvariantCulture),
                                    lessonNum = ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                                    format = bookHot.format,
                                    contentKey = bookHot.contentKey,
                                    encryptStates = bookHot.encryptStates,
                                    subContentType = bookHot.subContentType ,
                                    resourceCode = bookHot.resourceCode
                                };
            return modifyHot;
        }

        /// <summary>
        /// Passes the title and the hotspots to the storage view model's save-as.
        /// </summary>
        protected virtual void ExecuteSaveAsCourseWare(string title)
        {
            // ToList hands over a new list, so later changes to PrepareHotList do not alter what
            // save-as received.
            var hots = PrepareHotList.ToList();
            StorageResourceViewModel.ExecuteSaveAsCourseWare(title, hots);
        }


        /// <summary>
        /// Non-creators never need to save; otherwise true when the storage view model reports
        /// unsaved resources (checked only when bCheckResList is true) or hotspots were edited.
        /// </summary>
        public bool NeedSaveRes(bool bCheckResList = true)
        {
            var ctx = ContextService.AddInDataCtx;
            if (ctx.CurrentCourseware.creatorId != ctx.CurrentLoginUser.UserInfo.userAccount) return false;

            bool bHas = false;
            // Passing false limits the check to hotspot edits.
            if (bCheckResList) bHas = StorageResourceViewModel.NeedSaveRes();

            return bHas || IsHotEdit;
        }

        public bool NeedSaveCatalog()
        {
            return StorageResourceViewModel.NeedSaveCatalog();
        }

        #endregion 
        
        #region IEditer
        private System.Windows.Visibility _saveState = Visibility.Visible;
        public Visibility SaveState
        {
            get
            {
                return _saveState;
            }
            set
            {
                _saveState = value;
                RaisePropertyChanged("SaveState");
            }
        }

        /// <summary>
        /// Save is allowed only outside preview and only for the courseware's creator.
        /// </summary>
        public bool CanSaveExecute()
        {
            if (ContextService.AddInDataCtx.CurrentCourseware.IsPreview)
                return false;

            string id = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            string creatorId = ContextService.AddInDataCtx.CurrentCourseware.creatorId;
            if (!id.Equals(creatorId))
                return false;

            return true;
        }

        public void Save()
        {
            OnSaveCourseWareCommand.Execute(null);
        }

        private System.Windows.Visibility _saveAsState = Visibility.Collapsed;
        public Visibility SaveAsState
        {
            get
            {
                return _saveAsState;
            }
            set
            {
                _saveAsState = value;
                RaisePropertyChanged("SaveAsState");
            }
        }

        /// <summary>
        /// The reverse of CanSaveExecute outside preview: save-as is offered only to a user who did
        /// not create the courseware, and never in preview.
        /// </summary>
        public bool CanSaveAsExecute()
        {
            if (ContextService.AddInDataCtx.CurrentCourseware.IsPreview)
                return false;

            string id = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            string creatorId = ContextService.AddInDataCtx.CurrentCourseware.creatorId;
            if (!id.Equals(creatorId))
                return true;

            return false;
        }

        /// <summary>
        /// Only the title is forwarded; the hotspot snapshot is taken inside
        /// ExecuteSaveAsCourseWare.
        /// </summary>
        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            ExecuteSaveAsCourseWare(saveAsTitle);
        }

        /// <summary>
        /// Default save-as name is the current prepare log name with a fixed suffix appended.
        /// </summary>
        public string GetSaveAsDefaultName()
        {
            return ContextService.AddInDataCtx.CurrentCourseware.preparelogName + "-副本";
        }

        public string GetSaveAsDiagTitle()
        {
            return string.Format("{0}-{1}", ContextService.AddInDataCtx.CurrentCourseware.preparelogName, RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart"));
        }

        public int MaxLength { get; private set; }

        #endregion

        #region IResourceViewModel
        /// <summary>
        /// After suppressing finalization, the prepare center's current catalog is updated.
        /// </summary>
        public void Dispose()
        {
                GC.SuppressFinalize(this);
                //重载更新备课目录
                var prepareCenterService = CoreFactory.GetInstance().GetServiceFactory<IPrepareCenterServiceFcatory>().GetPrepareCenterService();
                prepareCenterService.UpdataCurrentCatalog();
        }

        public ResourceInfo ResourceInfo { get; private set; }

        /// <summary>
        /// The order matters: the sync-completed call receives the previous courseware's
        /// preparelogId, read before CurrentCourseware is replaced, and loading starts only after
        /// the new courseware is current.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;

            // The as cast yields null if the reserve object is not a PrepareLogInfo, and that null
            // then becomes the current courseware.
            var prepareLogInfo = resourceInfo.AddInfo.Reserve as PrepareLogInfo;
            var prepareLogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId;
            
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().CoursewareSyncCompleted(prepareLogInfo, prepareLogId);
            ContextService.AddInDataCtx.CurrentCourseware = prepareLogInfo;
            // ExecuteInitData loads only when _eLoadData is zero, so a second call here does
            // nothing until ClearData has run.
            OnInitCommand.Execute(null);
        }

        public bool IsNeedDownload()
        {
            return false;
        }
        #endregion

        #region IResourceClose

        public event CloseEventHandler CloseEvent;
        public bool CloseAuto { get; private set; }

        /// <summary>
        /// Preview windows close without any prompt. Otherwise Yes starts a save and cancels this
        /// close, No lets it close, and Cancel keeps the window open.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            if (ContextService.AddInDataCtx.CurrentCourseware.IsPreview)
            {
                e.Cancel = false;
                return;
            }
            var eNst = CheckDataNeedSave();

            switch (AlertMessage(eNst))
            {
                case MsgResult.Yes:
                    OnSaveCourseWareCommand.Execute(null);
                    // CloseAuto marks this close as deferred behind the save just started;
                    // ClearData resets it.
                    CloseAuto = true;
                    e.Cancel = true;
                    break;
                case MsgResult.No:
                    e.Cancel = false;
                    break;
                case MsgResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }
        #endregion
    }
}
