/*
 * Backs a resource-list tab: it turns the current screening selections into a paged search
 * request, sends it asynchronously and fills ResourceList from the callback. It also runs per-item
 * actions: open, favorite, local download, cloud sync and delete, plus dialogs that create
 * resources or papers. A static sequence number is shared by every instance, and each search
 * callback is checked against it so that only the latest request updates the list. Opening or
 * syncing a resource may first request a cloud download. A one-shot 15-second timer and its
 * callback then poll the server until each queued resource reports it is on disk or gives up.
 * Virtual hooks such as ModifyReq, GetSceneValue, GetFileType, ModifyResourceType and the command
 * Execute methods let derived view models change the request and the actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.ResourceCenter.Controls;
using RalmeNix.ResourceCenter.ResourceConverter;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Exception=System.Exception;

namespace RalmeNix.ResourceCenter.ViewModel
{
    /// <summary>
    /// Also implements ITableItemViewModel, whose ItemSelected entry point (at the end of the
    /// class) records which tab item this view model serves and starts a search.
    /// </summary>
    public class NewResourceViewModel :ResourceViewModelBase
        ,ITableItemViewModel
    {
        #region New Datas

        /// <summary>
        /// Holds the most recent search request; each new search replaces it rather than reusing
        /// it.
        /// </summary>
        private GetResourceListReq _getResourceListReq;

        /// <summary>
        /// Tab item number given by ItemSelected; searches only run while it equals the context's
        /// selected tab item, and the value "1" also triggers a list refresh when a favorite is
        /// removed.
        /// </summary>
        protected string itemNo = "";
      
        private ICommand _searchCommand;
        /// <summary>
        /// Free-text search term copied into the request's searchKey when the request is built.
        /// </summary>
        public string KeyWords { get; set; }
        public ICommand SearchCommand
        {
            // Lazily created so the same command instance is handed to every binding.
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(FirstSearchCommandExecute)); }
        }

        /// <summary>
        /// Search entry point used for new queries: it marks the paging info for a reload before
        /// searching, which LoadMoreCommand does not do.
        /// </summary>
        private void FirstSearchCommandExecute()
        {
            ResourcePaperInfo.IsReLoad = true;
            SearchCommandExecute();
        }

        /// <summary>
        /// Load-more runs the same search without setting IsReLoad, so the current
        /// ResourcePaperInfo page settings are sent unchanged.
        /// </summary>
        private ICommand _loadMoreCommand;
        public ICommand LoadMoreCommand
        {
            get { return _loadMoreCommand ?? (_loadMoreCommand = new RelayCommand(SearchCommandExecute)); }
        }

        /// <summary>
        /// Static, so one lock guards the sequence counter across every instance of this view
        /// model.
        /// </summary>
        private static readonly object SequeNumberDataLock = new object();

        /// <summary>
        /// Static counter of issued searches; SearchResourceCallBack compares against it to discard
        /// responses from superseded requests.
        /// </summary>
        private static int _searchResourceSequeNumber = 0;

        /// <summary>
        /// Increments under the lock and returns the new value as text, e.g. 4 becomes 5 and "5" is
        /// sent as the request's sequence id.
        /// </summary>
        private string GetNewSearchResourceSequeNumber()
        {
            lock (SequeNumberDataLock)
            {
                _searchResourceSequeNumber++;
                return _searchResourceSequeNumber.ToString();
            }
        }
        /// <summary>
        /// Builds a request from the screening state and paging info, then issues it
        /// asynchronously, tagged with a fresh sequence number.
        /// </summary>
        private void SearchCommandExecute()
        {
            // The "querying" notice goes out before the tab check, so it is also broadcast when
            // this tab is not the selected one.
            SendSearchingMsg(LanguageFactory.GetStringByKey("ResourceCenter_Querying"));

            // Only the view model whose itemNo matches the selected tab item sends a request;
            // others stop here.
            if (!ContextService.AddInDataCtx._selectTabItem.Equals(itemNo))
            {
                return;
            }
            _getResourceListReq = new GetResourceListReq();

            // Fills filters, sort order and keywords first; pagination is added afterwards.
            InitSerchResourceCondition(_getResourceListReq);
            // Page number is sent as invariant-culture text, so page 3 is always sent as "3".
            _getResourceListReq.pagination = new Pagination()
            {
                numPerPage = ResourcePaperInfo.PageSize,
                pageNo = ResourcePaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture),
            };

            // Each call takes a new sequence number, which makes every earlier in-flight search
            // stale.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetResourceListReq, GetResourceListResp>()
                .GetJsonData(_getResourceListReq, GetNewSearchResourceSequeNumber(), SearchResourceCallBack,
                             true);
        }

        /// <summary>
        /// Static lock that serializes callbacks from all instances, so result handling never
        /// overlaps.
        /// </summary>
        private static readonly object OLoadDataLock = new object();

      /// <summary>
      /// Handles search results: drops stale responses, clears the list on page 1, appends new
      /// items on the dispatcher and updates the empty-result tip and total count.
      /// </summary>
      private  void SearchResourceCallBack(bool result, GetResourceListResp getResourceListResp, Exception exception,
                                     string sqno)
        {
            lock (OLoadDataLock)
            {
                try
                {
                    //不是同一次搜索请求
                    if (!_searchResourceSequeNumber.ToString().Equals(sqno))
                    {
                        // Stale response: this return happens inside try, so SendSearchedMsg below
                        // is skipped too.
                        return;
                    }

                    // Page 1 is a fresh result set, so existing items are cleared before anything
                    // is appended; later pages append to what is already there.
                    if (ResourcePaperInfo.PageIndex == 1)
                    {
                        DispatcherInvoke(new Action(
                                             () =>
                                             {
                                                 if (ResourceList.Count > 0)
                                                 {
                                                     ResourceList.Clear();
                                                 }
                                             }));
                    }

                    if (result)
                    {
                        DispatcherInvoke(new Action(
                                             () =>
                                             {
                                                 // A successful response with a null resourceList
                                                 // adds nothing but still updates the tip and total
                                                 // below.
                                                 if (getResourceListResp.resourceList != null)
                                                 {
                                                     foreach (resource content in getResourceListResp.resourceList)
                                                     {
                                                         // Each item is prepared before it is shown: its
                                                         // allowed-use state is set and its name is passed
                                                         // through SignReplaceBack.
                                                         SetResourceAllowUsed(content);

                                                         content.resourcesName =
                                                             StringUtils.SpecialSignConvert.SignReplaceBack(content.resourcesName);
                                                         ResourceList.Add(content);
                                                     }
                                                 }
                                                 // The "no data" tip depends on totalCount, not on
                                                 // how many items this page returned.
                                                 SearchDataIsNullToolTip = getResourceListResp.totalCount == 0
                                                                               ? Visibility.Visible
                                                                               : Visibility.Collapsed;
                                                 ResourcePaperInfo.TotalNum = getResourceListResp.totalCount;
                                             }));
                    }
                    else
                    {
                        // On failure the tip and total are set directly on the callback's thread,
                        // not through the dispatcher.
                        SearchDataIsNullToolTip = Visibility.Visible;
                        ResourcePaperInfo.TotalNum = 0;
                        // The server message is only logged when present; nothing is shown to the
                        // user here.
                        if (getResourceListResp != null && getResourceListResp.serverResult != null
                            && !string.IsNullOrEmpty(
                                                          getResourceListResp.serverResult.resultMessage))
                        {
                            Log.Write(Log.LogType.Debug, getResourceListResp.serverResult.resultMessage, "资源查询失败",
                                      "getResourceListResp");
                        }
                    }

                    // For page 1, a ResourceList change notification is raised after the items are
                    // queued on the dispatcher.
                    if (ResourcePaperInfo.PageIndex == 1)
                    {
                        //搜索请求返回后才可以加载数据
                        DispatcherInvoke(new Action(() => RaisePropertyChanged("ResourceList")));

                    }



                }
                catch (Exception ex)
                {
                    // Any exception during handling shows the empty-result tip and logs the stack
                    // trace.
                    SearchDataIsNullToolTip = Visibility.Visible;
                    Log.Write(Log.LogType.Error, ex.StackTrace, "资源搜索异常");
                }
                // Reached for both success and failure, but not for stale responses, which return
                // earlier.
                SendSearchedMsg();
            }
        }

        private ICommand _reLoadResult;
        public ICommand ReLoadResult
        {
            get { return _reLoadResult ?? (_reLoadResult = new RelayCommand(ReLoadResultExecute)); }
        }

        /// <summary>
        /// Hands the last applied ScreenResult back to ScreenControlModel.InitSelected so the
        /// screening control is re-synced with the filters actually in use.
        /// </summary>
        private void ReLoadResultExecute()
        {
            ResultModel result = ScreenResult;
            ScreenControlModel.InitSelected(result);
        }

        private ICommand _submitScreenModify;
        public ICommand SubmitScreenModify
        {
            get
            {
                return _submitScreenModify ??
                       (_submitScreenModify = new RelayCommand(SubmitScreenModifyExecute));
            }
        }

        /// <summary>
        /// Captures the current screening selections as the applied filter, then starts a new
        /// search with IsReLoad set.
        /// </summary>
        private void SubmitScreenModifyExecute()
        {
            ScreenResult = GetSelectResult();
            FirstSearchCommandExecute();
        }

        private ICommand _refushreCatalogCommand;

        public ICommand RefushreCatalogCommand
        {
            get { return _refushreCatalogCommand ?? (_refushreCatalogCommand = new RelayCommand(RefushreCatalogCommandExecute)); }
        }

        /// <summary>
        /// Captures the selections into ScreenResult, which also refreshes ShowScrenReult, but does
        /// not start a search.
        /// </summary>
        private void RefushreCatalogCommandExecute()
        {
            ScreenResult = GetSelectResult();
        }


        /// <summary>
        /// Maps ScreenResult and the current courseware onto the request, then calls ModifyReq last
        /// so derived classes can override any field.
        /// </summary>
        protected void InitSerchResourceCondition(ISearchResourcesBase req)
        {

            if (req == null)
            {
                req = new GetResourceListReq();
            }
            // visitFlag is always sent as "0".
            req.visitFlag = "0";

            // Existing conditions on the request are kept, and new conditions are appended to
            // them.
            if (req.searchConditionList == null)
            {
                req.searchConditionList = new List<SearchCondition>();
            }
            List<SearchCondition> searchConditionList = req.searchConditionList;

            // The share-range value "1" is not sent in shareRange but sets myResource instead;
            // only the remaining values are joined.
            if (ScreenResult.ShareRangeValueList.Any(o => o.Equals("1")))
            {
                req.myResource = "1";

                // Example: selections ["1","9"] give myResource "1" and shareRange "9,3,4";
                // selections ["1"] alone leave shareRange unset.
                IEnumerable<string> collection = ScreenResult.ShareRangeValueList.Where(o => !o.Equals("1"));
                if (collection.Count() > 0)
                {
                    // ToList makes a separate list, so the additions below do not touch
                    // ScreenResult.
                    List<string> shareRangeValueList = collection.ToList();
                    // When "9" is selected, "3" and "4" are also requested if not already present.
                    if (shareRangeValueList.Contains("9"))
                    {
                        if (!shareRangeValueList.Contains("3"))
                        {
                            shareRangeValueList.Add("3");
                        }

                        if (!shareRangeValueList.Contains("4"))
                        {
                            shareRangeValueList.Add("4");
                        }
                    }
                    req.shareRange = string.Join(",", shareRangeValueList.ToArray());
                }
            }
            else
            {
                // Without "1", every selected value is sent, e.g. ["2","9"] becomes "2,9,3,4".
                List<string> shareRangeValueList = ScreenResult.ShareRangeValueList;
                if (shareRangeValueList.Contains("9"))
                {
                    if (!shareRangeValueList.Contains("3"))
                    {
                        shareRangeValueList.Add("3");
                    }

                    if (!shareRangeValueList.Contains("4"))
                    {
                        shareRangeValueList.Add("4");
                    }
                }

                // Values are joined with commas in list order, with the added values at the end.
                req.shareRange = string.Join(",", shareRangeValueList.ToArray());


            }

            req.chapterId
                    = ScreenResult.ChapterId;

            // When the first scene value is non-empty, the listed scenes are matched with Equal.
            if (ScreenResult.SceneValueList.Count > 0 && !ScreenResult.SceneValueList[0].IsEmpty())
            {
                searchConditionList.Add(new SearchCondition()
                {
                    key = "scenarioType",
                    value = string.Join(",", ScreenResult.SceneValueList.ToArray()),
                    @operator =
                        EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                });
            }
            //不限
            else if (ScreenResult.SceneValueList.Count > 0 && ScreenResult.SceneValueList[0].IsEmpty())
            {
                // When the first scene value is empty, the request instead excludes
                // AllSceneValueList with NotEqual; an empty SceneValueList adds no scene condition
                // at all.
                searchConditionList.Add(new SearchCondition()
                {
                    key = "scenarioType",
                    value = string.Join(",", ScreenResult.AllSceneValueList.ToArray()),
                    @operator =
                        EnumUtils.EnumToString(SearchCondition.OperatorEnum.NotEqual)
                });
            }

            // School section and subject come from the current courseware only when no chapter is
            // selected, so a chapter filter takes precedence over them.
            if ( string.IsNullOrEmpty(req.chapterId) && ContextService.AddInDataCtx != null&& ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                searchConditionList.Add(new SearchCondition()
                                            {
                                                key = "schoolSection",
                                                value = ContextService.AddInDataCtx.CurrentCourseware.schoolSection,
                                                @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                                            });
                searchConditionList.Add(new SearchCondition()
                {
                    key = "subjectId",
                    value = ContextService.AddInDataCtx.CurrentCourseware.subjectId,
                    @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
                });
            }
            // File types are copied into a new observable collection for the request.
            req.resourceTypeList = ScreenResult.FileTypeValueList.ToObservableCollection();

            req.searchConditionList = searchConditionList;

            // Only one sort order is sent, built from the screening sort field and method.
            var orderMethodList = new List<OrderMethod>();
            orderMethodList.Add(new OrderMethod()
                                    {
                                        field = ScreenResult.SortValue,
                                        Method = ScreenResult.SortMethod,
                                    });
            req.orderMethodList = orderMethodList;

            // KeyWords may be null or empty; it is passed through unchanged.
            req.searchKey = KeyWords;

            ModifyReq(req);
        }

        /// <summary>
        /// Empty hook called at the end of InitSerchResourceCondition; overrides can adjust any
        /// part of the request.
        /// </summary>
        protected virtual void ModifyReq(ISearchResourcesBase req)
        {
        }

        ICommand _openResourceCommand;
        public ICommand OpenResourceCommand
        {
            get { return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommandExecute)); }
        }

        /// <summary>
        /// Opens a resource in the player dialog, but only when DownLoadFile reports that it is
        /// ready to open.
        /// </summary>
        protected virtual  void OpenResourceCommandExecute(object obj)
        {
            // A non-resource argument gives null, which is passed straight to DownLoadFile.
            var resource = obj as resource;
            // A false result means a download was requested or is already running, so nothing is
            // opened yet.
            if (!DownLoadFile(resource))
            {
                return;
            }
            // Without an OwnWindowService, the dialog is shown with a null owner.
            Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }

            // Opens as an online resource on one screen at level 1, modally.
            PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.MasterViceDesk,
                                            ResourceShowType.Default, null, ResourceFlowEnum.OpenOnLineResource).ShowAsDialog(
                                                ownWindow, ResourceJoint.OneScreen, ResourceLevel.Lv1);
        }

        private ICommand _collectionResourceCommand;
        public ICommand CollectionResourceCommand
        {
            get { return _collectionResourceCommand ?? (_collectionResourceCommand = new RelayCommand<object>(CollectionResourceCommandExecute)); }
        }

        /// <summary>
        /// Success text for adding a favorite; derived classes can override it.
        /// </summary>
        protected virtual string GetFavoriteTipMsg()
        {
            return LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess");
        }

        /// <summary>
        /// Toggles a resource's favorite state on the server and updates the local flag only after
        /// the call succeeds.
        /// </summary>
        protected virtual void CollectionResourceCommandExecute(object obj)
        {
            var content = obj as resource;

            if (content == null)
            {
                return;
            }
            // directoryId is always "-1" for the single item sent.
            var req = new AddFavoriteItemReq();
            req.favoriteitemlist.Add(new Favoriteitem()
                                         {
                                             objectcode = content.resourceCode,
                                             objecttype = content.resourcesType,
                                             subContentType = content.subContentType,
                                             directoryId = "-1"
                                         });
            AddFavoriteItemResp resp;
            string tipMsg;
            // An empty or "0" flag counts as not favorited, so the request adds it; any other
            // value removes it.
            if (content.isFavorite.IsEmpty() || content.isFavorite.Equals("0"))
            {
                req.isFavorite = "1";
                tipMsg = GetFavoriteTipMsg();
            }
            else
            {
                req.isFavorite = "0";
                tipMsg = LanguageFactory.GetStringByKey("ResourceCenter_UndoFavorites");
            }
            // The chapter of the resource is sent with the request.
            req.chapterId = content.chapterId;
            string msg;
            // Synchronous call; on failure the returned message is shown as a popup and
            // content.isFavorite is left as it was.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>()
                .GetJsonData(req, out resp, out msg, true))
            {
                if (content.isFavorite.IsEmpty() || content.isFavorite.Equals("0"))
                {
                    content.isFavorite = "1";
                }
                else
                {
                    // Example: a flag of "1" becomes "0"; the extra refresh notice is only sent
                    // when itemNo is "1".
                    content.isFavorite = "0";
                    //收藏文件夹里取消收藏则需要刷新
                    if (itemNo.Equals("1"))
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                    }
                }
                // After a successful toggle, the tip is broadcast and the cloud disk is told to
                // refresh.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    SystemMsg.MSG_RESOURCENOTICE, tipMsg);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                    CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(msg, msg);
            }
        }

        private ICommand _downResourceCommand;
        public ICommand DownResourceCommand
        {
            get { return _downResourceCommand ?? (_downResourceCommand = new RelayCommand<object>(DownResourceCommandExecute)); }
        }


        /// <summary>
        /// Converts the resource into a ResourceInfo and queues it as a local download task through
        /// the messenger.
        /// </summary>
        protected virtual void DownResourceCommandExecute(object obj)
        {
            var content = obj as resource;

            // The argument is not null-checked, so content is used directly.
            var resourceConverter = new ResourceConverter.ResourceConverter();

            ResourceInfo resourceInfo = resourceConverter.Convert(content);

            // For resourcesType "2", the download points at wordPath, or at fileId through the
            // server URI service, and the type info comes from wordPath's extension.
            if ("2".Equals(content.resourcesType))
            {
                var resourceTypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = FileUtils.GetFileExt(content.wordPath),
                    TypeFile =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(
                            FileUtils.GetFileExt(content.wordPath))
                };

                // Uri and RemoteUri receive the same server address.
                resourceInfo.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(content.wordPath, content.fileId);
                resourceInfo.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(content.wordPath, content.fileId);
                resourceInfo.TypeInfo = resourceTypeInfo;
            }

            // The download is not started here; listeners for MSG_ADDLOCALDOWNLOADTASK receive the
            // ResourceInfo.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, resourceInfo);
        }

        private ICommand _syncResourceCommand;
        public ICommand SyncResourceCommand
        {
            get { return _syncResourceCommand ?? (_syncResourceCommand = new RelayCommand<object>(SyncResourceCommandExecute)); }
        }

        /// <summary>
        /// Requests a cloud download for the resource without opening it; the true/false result is
        /// ignored.
        /// </summary>
        protected virtual void SyncResourceCommandExecute(object obj)
        {
            var content = obj as resource;
            if (content == null)
            {
                return;
            }
            DownLoadFile(content);
        }

        /// <summary>
        /// One-shot timer, AutoReset off, that drives download-status polling; it is restarted from
        /// the status callback or from AddResourceDown.
        /// </summary>
        Timer _refushDownStatusTimer;
        /// <summary>
        /// True while a polling round is scheduled or running; AddResourceDown restarts the timer
        /// only when this is false.
        /// </summary>
        bool _isStartRefush;

        /// <summary>
        /// 资源下载状态刷新队列
        /// </summary>
        ObservableCollection<resource> _downLoadResourceList;

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="selResource"></param>
        public bool DownLoadFile(resource selResource)
        {
            // Returns true when the resource may be opened now. That is the case when isDownloaded
            // is null, when shareRange is not PersonalMust, or when isDownloaded is "1".
            if (selResource.isDownloaded != null)
            {
                if (selResource.shareRange != EnumUtils.EnumToString(AddResourceShareingEnum.PersonalMust) ||
                    selResource.isDownloaded.Equals("1"))
                {
                    return true;
                }

                // PersonalMust with "2" means a download is already running, so the user is warned
                // and nothing new is sent.
                if (selResource.shareRange == EnumUtils.EnumToString(AddResourceShareingEnum.PersonalMust) &&
                    selResource.isDownloaded.Equals("2"))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceIsDownloding"),
                                  MsgButton.Warning, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                  ShowModes.StayOnWindow);
                    return false;
                }
            }
            else
            {
                return true;
            }
            try
            {
                // Any other PersonalMust state reaches here and requests a cloud download; the
                // method then returns false even if the request succeeds.
                string url = selResource.respackagepath;

                // 完全路径
                if (!string.IsNullOrEmpty(url) && !new Uri(selResource.respackagepath, UriKind.RelativeOrAbsolute).IsAbsoluteUri)
                {
                    // A relative package path is joined to EcpDlsUrl with exactly one slash, e.g.
                    // base "B/" and path "/p" give "B/p"; absolute paths are left as they are.
                    url = ServerUriService.EcpDlsUrl.TrimEnd('/') + "/" + url.TrimStart('/');
                }

                // An empty branch number is sent as null rather than as an empty string.
                string branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(
                    ConfigKeyEnum.BranchNumber, false);

                DownloadCloudResReq req = new DownloadCloudResReq()
                {
                    fileUrl = url,
                    resourcesId = selResource.resourcesId,
                    resourcesType = selResource.resourcesType,
                    contentNo = selResource.contentNo,
                    branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode
                };
                DownloadCloudResRsp resp;
                bool result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<
                    DownloadCloudResReq, DownloadCloudResRsp>()
                    .GetJsonData(req, out resp, true);

                // The resource is queued for status polling whether or not the request succeeded.
                AddResourceDown(selResource);

                // On failure, the server's message, when present, is appended to the localized
                // download-failed text.
                if (!result)
                {
                    string str = LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile");
                    if (resp.serverResult != null && (resp.serverResult.resultMessage != null))
                    {
                        str +=
                            resp.serverResult.resultMessage;
                    }
                    MsgBoxService.ShowMsg(str,
                                          MsgButton.Warning, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                          ShowModes.StayOnWindow);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from building or sending the request are logged and shown as a
                // generic download-failed warning.
                Log.Write(Log.LogType.Error, ex.StackTrace, "资源下载异常");
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile"),
                                      MsgButton.Warning, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                      ShowModes.StayOnWindow);
            }


            return false;
        }


        /// <summary>
        /// Marks the resource as downloading ("2") and adds it to the polling queue, creating and
        /// starting the timer on first use.
        /// </summary>
        private void AddResourceDown(resource addResource)
        {
            addResource.isDownloaded = "2";
            #region 正在下载
            // First call: creates the 15-second one-shot timer and starts it immediately.
            if (_refushDownStatusTimer == null)
            {

                _refushDownStatusTimer = new Timer()
                {
                    Interval = 15000,
                    AutoReset = false
                };
                _refushDownStatusTimer.Elapsed += RefushDownStatusTimerOnElapsed;
                _refushDownStatusTimer.Start();
                _isStartRefush = true;
            }
            if (_downLoadResourceList == null)
            {
                _downLoadResourceList = new ObservableCollection<resource>();
            }
            // Resources are matched by resourcesId, so a duplicate is not queued twice and its
            // attempt counter is not reset.
            if (!_downLoadResourceList.Any(o => o.resourcesId == addResource.resourcesId))
            {
                addResource.ReqDownStatusTime = 0;
                _downLoadResourceList.Add(addResource);
            }
            // Restarts polling only if the previous round stopped; a round that is still running
            // continues from its own callback.
            if (!_isStartRefush)
            {
                _refushDownStatusTimer.Start();
            }
            #endregion

        }

        /// <summary>
        /// Timer tick: stops polling when the queue is empty or the current share-range filter
        /// needs no check, ages out stale entries, then asks the server for the rest.
        /// </summary>
        private void RefushDownStatusTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Stopping here leaves the timer unstarted until AddResourceDown queues something new.
            if (_downLoadResourceList.Count == 0)
            {
                _isStartRefush = false;
                _downLoadResourceList.Clear();
                return;
            }
            // Polling continues only while the filter includes PersonalMust or None; otherwise the
            // queue is discarded.
            bool needCheck = false;
            foreach (string shareRange in ScreenResult.ShareRangeValueList)
            {
                if (shareRange == EnumUtils.EnumToString(AddResourceShareingEnum.PersonalMust))
                {
                    needCheck = true;
                    break;
                }
                if (shareRange == EnumUtils.EnumToString(AddResourceShareingEnum.None))
                {
                    needCheck = true;
                    break;
                }
            }
            if (!needCheck)
            {
                _isStartRefush = false;
                _downLoadResourceList.Clear();
                return;
            }
            //超过20次查询假设已经取消下载
            for (int i = _downLoadResourceList.Count - 1; i >= 0; i--)
            {
                // Iterates backwards so RemoveAt does not skip items. A counter starting at 0 is
                // incremented on 21 ticks and removed on the 22nd tick, roughly 330 seconds at 15
                // s each.
                if (_downLoadResourceList[i].ReqDownStatusTime > 20)
                {
                    _downLoadResourceList[i].ReqDownStatusTime = 0;
                    // Timed-out entries are marked "3" and reset to 0 before removal.
                    _downLoadResourceList[i].isDownloaded = "3";
                    _downLoadResourceList.RemoveAt(i);
                }
                else
                {
                    _downLoadResourceList[i].ReqDownStatusTime++;
                }
            }

            // Only resourcesId and resourcesType of each queued resource are sent.
            List<RefushResourceInfo> resourceList = _downLoadResourceList.Select(
                resource => new RefushResourceInfo() { resourcesId = resource.resourcesId, resourcesType = resource.resourcesType }).ToList();


            RefreshDownloadStatusReq req = new RefreshDownloadStatusReq()
            {
                resourceList = resourceList
            };
            // Asynchronous call; RefreshDownLoadCallback decides whether the timer is started
            // again.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RefreshDownloadStatusReq, RefreshDownloadStatusResp>()
                .GetJsonData(req, RefreshDownLoadCallback, true);
        }

        /// <summary>
        /// Applies server download states: resources now on the user's disk are marked in
        /// ResourceList and dropped from the queue, and the timer is re-armed while any remain.
        /// </summary>
        private void RefreshDownLoadCallback(bool isSuccess, RefreshDownloadStatusResp resp, Exception exception)
        {
            // A failed call, or an empty or missing list, stops polling; items left in the queue
            // wait until AddResourceDown restarts the timer.
            if (isSuccess && resp != null && resp.resourceList != null && resp.resourceList.Count > 0)
            {
                for (int i = resp.resourceList.Count - 1; i > -1; i--)
                {
                    ResourceDownInfo resource = resp.resourceList[i];
                    // Only the OnSelfDisk state is acted on; other states leave the entry queued.
                    if (resource.isDownloaded == EnumUtils.EnumToString(ResourceDownEnum.OnSelfDisk))
                    {
                        // Matches the visible item by resourcesId; if none is found, Remove gets
                        // null and the queue is unchanged.
                        resource finResource = ResourceList.FirstOrDefault(o => o.resourcesId == resource.resourcesId);
                        if (finResource != null)
                        {
                            finResource.isDownloaded = EnumUtils.EnumToString(ResourceDownEnum.OnSelfDisk);
                        }
                        _downLoadResourceList.Remove(finResource);
                    }
                }
                // Re-arms the one-shot timer for another 15-second round while anything is still
                // pending.
                if (_downLoadResourceList.Count > 0)
                {
                    _refushDownStatusTimer.Start();
                    _isStartRefush = true;
                }
                else
                {
                    _isStartRefush = false;
                }
            }
            else
            {
                _isStartRefush = false;
            }
        }




        private ICommand _delResourceCommand;
        public ICommand DelResourceCommand
        {
            get { return _delResourceCommand ?? (_delResourceCommand = new RelayCommand<object>(DelResourceCommandExecute)); }
        }

        /// <summary>
        /// Asks for confirmation, deletes the resource on the server and, on result code 0, removes
        /// it from the list and broadcasts the deletion.
        /// </summary>
        protected virtual  void DelResourceCommandExecute(object obj)
        {
            var content = obj as resource;

            if (content == null)
            {
                return;
            }
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_IsDeleteResource"),
                           MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                           ShowModes.StayOnWindow) == MsgResult.Cancel)
            {
                return;
            }

            // If subContentType does not parse as SubContentTypeEnum, a value is derived from
            // resourcesType through the resource type service.
            SubContentTypeEnum subContentTypeType = default(SubContentTypeEnum);
            string subContentType = content.subContentType;
            if (!EnumUtils.StringToEnum(content.subContentType, ref subContentTypeType))
            {
                subContentType = BusinessFactory.GetInstance().GetResourceTypeService().ResourcesTypeToSubContentType(
                    content.resourcesType, content.subContentType);
            }

            // resourcesId is sent as the contentNo of the content to delete.
            var req = new DeleteMyContentReq()
                          {
                              content = new content()
                                            {
                                                contentNo = content.resourcesId,
                                                subContentType = subContentType,
                                                shareRange = content.shareRange,
                                                resourcesName = content.resourcesName
                                            }
                          };

            DeleteMyContentResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>()
                .GetJsonData(req, out resp, true))
            {

                if (resp != null)
                {
                    // A non-zero result code ends the method with no message shown.
                    if (resp.serverResult.resultCode.Equals(0))
                    {
                        // List changes and the success popup run on the dispatcher, since
                        // ResourceList is bound to the UI.
                        DispatcherInvoke(new Action(() =>
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DelSuccess"),
                                     true);
                            var item = ResourceList.FirstOrDefault(item1 => item1.resourcesId.Equals(content.resourcesId));
                            if (item != null)
                            {
                                ResourceList.Remove(item);
                                // The deletion notice carries a new resource with only contentNo
                                // and subContentType copied.
                                var deletedResource = new resource();
                                deletedResource.contentNo = item.contentNo;
                                deletedResource.subContentType = item.subContentType;

                                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                                    SystemMsg.MSG_RESOURCEDELETE, deletedResource);
                                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                                    CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
                            }
                        }));
                        return;
                    }
                }

            }
            else if (resp.serverResult != null)
            {
                MsgBoxService.ShowMsg(resp.serverResult.resultMessage,
                                      MsgButton.Warning, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                      ShowModes.StayOnWindow);
           }
        }

        /// <summary>
        /// Applied filter; built on first read and replaced on submit or on catalog refresh.
        /// </summary>
        private ResultModel _screenResult;

        public ResultModel ScreenResult
        {
            get
            {
                // The first read builds the value from the screening control, which also updates
                // ShowScrenReult.
                return _screenResult ?? (_screenResult = GetSelectResult());
            }
            set
            {
                _screenResult = value;
                RaisePropertyChanged("ScreenResult");
            }
        }

        /// <summary>
        /// Asks ScreenControlModel for a result using the two hook flags, lets ModifyResourceType
        /// adjust it and publishes its text to ShowScrenReult.
        /// </summary>
        public ResultModel GetSelectResult()
        {
            ResultModel resultModel = ScreenControlModel.GetResult(
                GetSceneValue(),
                GetFileType()
                );
            ModifyResourceType(resultModel);
            ShowScrenReult = resultModel.ResultText;
            return resultModel;

        }
        private string _showScrenReult;
        public string ShowScrenReult
        {
            get { return _showScrenReult; }
            set
            {
                _showScrenReult = value;
                RaisePropertyChanged("ShowScrenReult");
            }
        }

        /// <summary>
        /// Hook whose value is passed as the first argument to ScreenControlModel.GetResult; false
        /// unless overridden.
        /// </summary>
        protected virtual bool GetSceneValue()
        {
            return false;
        }
        /// <summary>
        /// Hook whose value is passed as the second argument to ScreenControlModel.GetResult; false
        /// unless overridden.
        /// </summary>
        protected virtual bool GetFileType()
        {
            return false;
        }

        /// <summary>
        /// Empty hook that may adjust the result before its text is published.
        /// </summary>
        protected virtual void ModifyResourceType(ResultModel resultModel)
        {

        }


        protected ScreenControlModel _screenControlModel;
        /// <summary>
        /// Virtual so derived classes can supply a different screening model; the default is
        /// created lazily.
        /// </summary>
        public virtual ScreenControlModel ScreenControlModel
        {
            get
            {
                return _screenControlModel ?? (_screenControlModel = new ScreenControlModel());
            }
            set
            {
                _screenControlModel = value;
                RaisePropertyChanged("ScreenControlModel");
            }
        }

        #endregion

        #region Resource Commond

        private ObservableCollection<resource> _resourceList;

        /// <summary>
        /// Never returns null: the first read creates an empty collection, and the setter raises a
        /// change notification.
        /// </summary>
        public ObservableCollection<resource> ResourceList
        {
            get { return _resourceList ?? (_resourceList = new ObservableCollection<resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
            }
        }
        private ICommand _createNewResourceCommand;
        public ICommand CreateNewResourceCommand
        {
            get { return _createNewResourceCommand ?? (_createNewResourceCommand = new RelayCommand(CreateNewResourceCommandExecute)); }
        }


        /// <summary>
        /// Empty default; derived classes decide what creating a resource does.
        /// </summary>
        protected virtual void CreateNewResourceCommandExecute()
        {


        }

        private ICommand _smartOrganizePapersCommand;
        public ICommand SmartOrganizePapersCommand
        {
            get { return _smartOrganizePapersCommand ?? (_smartOrganizePapersCommand = new RelayCommand(SmartOrganizePapersCommandExecute)); }
        }


        /// <summary>
        /// Empty default; derived classes may call SmartOrganizePapers.
        /// </summary>
        protected virtual void SmartOrganizePapersCommandExecute()
        {


        }

        /// <summary>
        /// Opens a modal creation dialog for the given hot type in the MasterViceDesk environment,
        /// with no extra argument.
        /// </summary>
        protected void CreateResource(HotType hotType)
        {
            var resourceMetaType = new ResourceMetaType()
                                 {
                                     TypeHot = hotType
                                     ,
                                     UageEnvironment = ResourceEnvironment.MasterViceDesk
                                     ,
                                     ShowType = ResourceShowType.Default
                                 };
            Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            // Without an OwnWindowService, the owner passed to ShowAsDialog is null.
            PlayerFactory.GetResourceLoader(resourceMetaType, null).ShowAsDialog(
              ownWindow, ResourceJoint.OneScreen,
               ResourceLevel.Lv1);
        }

        // 创建习题: 058's paper panel, whose new-paper branch tells a game exercise by the reserve
        protected void CreateResource(String exercise)
        {
            // Opens the test-paper editor in the Paper environment, passing exercise as the
            // loader's second argument.
            var resourceMetaType = new ResourceMetaType()
            {
                TypeHot = HotType.CreateTestPaper
                , UageEnvironment = ResourceEnvironment.Paper
                , ShowType = ResourceShowType.Edit
            };
            Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            PlayerFactory.GetResourceLoader(resourceMetaType, exercise).ShowAsDialog(
             ownWindow, ResourceJoint.OneScreen,
              ResourceLevel.Lv1);
        }

        // 创建统一试卷
        protected void SmartOrganizePapers()
        {
            // Opens the smart-paper editor in the Paper environment with a null second argument.
            var resourceMetaType = new ResourceMetaType()
            {
                TypeHot = HotType.SmartPaper
                ,
                UageEnvironment = ResourceEnvironment.Paper
                ,
                ShowType = ResourceShowType.Edit
            };
            Window ownWindow = null;
            if (OwnWindowService != null)
            {
                ownWindow = OwnWindowService.GetOwnWindow();
            }
            PlayerFactory.GetResourceLoader(resourceMetaType, null).ShowAsDialog(
                        ownWindow, ResourceJoint.OneScreen,
                         ResourceLevel.Lv1);
        }
        #endregion

        #region 回调通知 文件夹

        /// <summary>
        /// Broadcasts the "searching" text to listeners of MSG_SEARCHINGRESOURCE.
        /// </summary>
        private void SendSearchingMsg(string showText)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                CloudDiskMsg.MSG_SEARCHINGRESOURCE, showText);
        }

        /// <summary>
        /// Broadcasts search completion; SearchResourceCallBack calls it except for stale
        /// responses.
        /// </summary>
        private void SendSearchedMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                CloudDiskMsg.MSG_SEARCHEDRESOURCE);
        }
        #endregion
        /// <summary>
        /// Records this view model's tab item, then runs a search; IsReLoad is not set on this
        /// path.
        /// </summary>
        public void ItemSelected(string itemNo)
        {
            this.itemNo = itemNo;
            // Runs SearchCommandExecute, which only proceeds when this itemNo matches the selected
            // tab item.
            SearchCommand.Execute(null);
        }

    }
}
