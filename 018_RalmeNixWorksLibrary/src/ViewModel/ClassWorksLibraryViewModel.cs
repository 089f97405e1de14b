/*
 * Loads one class's works and folders for a single catalog from JSON services, pages them, and
 * exposes commands for evaluating, pushing, ranking, sorting, liking and recommending works. There
 * are two list pipelines. SearchResource fills ClassWorksTList straight from GetPicAndCatalog
 * responses, placing up to 50 folders ahead of the works and queueing any extra folders. The two
 * SearchResouceCallBack overloads merge class-picture responses into the inherited WorksList, and
 * LoadMoreWorks then copies one page of that list into ClassWorksList. PagEndAction drives
 * incremental paging of the first pipeline, while folder navigation, sort changes, recommendation
 * changes and the refresh message restart or reload it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.JsonModel.WorksLibrary.getClassPictures;
using RalmeNix.JsonModel.WorksLibrary.getClassRootPictures;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Enums;
using RalmeNix.WorksLibrary.Enums;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;
using AddinService.Message;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using AddinService.Model.WorksLibrary;
using AddinService.Model.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.WorksLibrary.ViewModel
{
    internal class ClassWorksLibraryViewModel : WorksLibraryViewModelBase
    {
        /// <summary>
        /// Static, so the two callback overloads are serialized across every instance of this view
        /// model, not just within one.
        /// </summary>
        private static readonly object OLoadDataLock = new object();

        /// <summary>
        /// Server-side total of works (not folders) for the current catalog, taken from
        /// totalPicNum; PagEndAction and the evaluate page count both depend on it.
        /// </summary>
        private int _totalNum;

        /// <summary>
        /// 一次性最多可以放入50个文件夹
        /// </summary>
        private const int catalogSize = 50;

        /// <summary>
        /// Number of folders already moved into ClassWorksTList; it is also the insert position for
        /// further folders, so they stay grouped before the works.
        /// </summary>
        private int catalogIndex = 0;

        private ObservableCollection<ClassWorkItem> _classWorksTList;

        private string _catalogName;

        /// <summary>
        /// Recorded by the root callback from the catalog whose parentCatalogId is "0"; CatalogId
        /// falls back to it when no explicit catalog is set.
        /// </summary>
        private string _rootCatalogId;

        /// <summary>
        /// Folders received but not yet shown because the 50-folder batch limit was reached;
        /// PagEndAction drains it a batch at a time.
        /// </summary>
        private readonly ObservableCollection<ClassWorkItem>
            tempMyCatalogList = new ObservableCollection<ClassWorkItem>();


        public int TotalNum
        {
            get { return _totalNum; }
            set
            {
                this._totalNum = value;
                this.RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// Created lazily, so bindings and the search code never see null before the first load.
        /// </summary>
        public ObservableCollection<ClassWorkItem> ClassWorksTList
        {
            get { return _classWorksTList ?? (_classWorksTList = new ObservableCollection<ClassWorkItem>()); }
            set
            {
                _classWorksTList = value;
                RaisePropertyChanged("ClassWorksTList");
            }
        }

        //当点击删除或者反馈时，刷新界面
        public void Register()
        {
            // Unregistering first keeps repeated Register calls from attaching the refresh handler
            // twice, which would trigger two reloads per message.
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
            // A refresh reloads with more set to true, so every page loaded so far is fetched
            // again in one request and the scroll position's worth of data is kept.
            messanger.Register(WorksLibraryMsg.MSG_RefleshMsg, () => SearchResource(false, true), this);
        }

        public void UnRegister()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
        }

        public Visibility SortVisibility
        {
            get { return _sortVisibility; }
            set
            {
                _sortVisibility = value;
                RaisePropertyChanged("SortVisibility");
            }
        }

        public string CatalogId
        {
            // An empty explicit id falls back to the root id. Example: the default constructor
            // argument "" sets _catalogId to "", so the getter returns _rootCatalogId, which is
            // null until the root callback runs, and SearchResource then queries id "0".
            get { return String.IsNullOrEmpty(_catalogId) ? _rootCatalogId : _catalogId; }
            set
            {
                _catalogId = value;
                this.RaisePropertyChanged("CatalogId");
            }
        }

        public string catalogName
        {
            get { return _catalogName; }
        }

        /// <summary>
        /// Set once in the constructor: true only in the resource-manage environment when
        /// IsAnweModel is false.
        /// </summary>
        public bool IsTeacherMode { get; set; }


        //文件夹层次
        public List<string> _parentCatalogId = new List<string>();

        /// <summary>
        /// The starting catalog id is also recorded as the first entry of the _parentCatalogId
        /// trail.
        /// </summary>
        public ClassWorksLibraryViewModel(string catalogId = "", string catalogName = "")
        {
            CatalogId = catalogId;
            _parentCatalogId.Add(catalogId);
            _catalogName = catalogName;
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ResourceManage
                            && ContextService.AddInDataCtx.IsAnweModel == false;
        }

        private string _catalogId = "0";
        private ObservableCollection<IWorksModelBase> _classWorksList;
        private ICommand _worksEvaluateCommand;
        private ICommand _pushworksCommand;

        public ObservableCollection<IWorksModelBase> ClassWorksList
        {
            get { return _classWorksList ?? (_classWorksList = new ObservableCollection<IWorksModelBase>()); }
            set
            {
                _classWorksList = value;
                RaisePropertyChanged("ClassWorksList");
            }
        }

        /// <summary>
        /// The class id is only sent in the resource-manage environment; elsewhere requests carry
        /// an empty class id.
        /// </summary>
        private string GetClassId()
        {
            if (ContextService.AddInDataCtx != null
                && ContextService.AddInDataCtx.Environment
                == ResourceEnvironment.ResourceManage)
            {
                return ContextService.AddInDataCtx.VncInfo.classId;
            }
            else
            {
                return string.Empty;
            }
           
        }

        //作品评价
        public ICommand WorksEvaluateCommand
        {
            get
            {
                return _worksEvaluateCommand ??
                       (_worksEvaluateCommand =
                        new RelayCommand<ClassWorkItem>(WorksEvaluateCommandExcule));
            }
        }

        public ICommand PushworksCommand
        {
            get
            {
                return _pushworksCommand ??
                       (_pushworksCommand = new RelayCommand<ClassWorkItem>(PushworksCommandExcule));
            }
        }

        private Visibility _sortVisibility = Visibility.Visible;

        public void SetSortVisibility(Visibility collapsed)
        {
            SortVisibility = collapsed;
        }

        ///<summary>
        ///显示信息
        /// </summary>
        private void ShowMsg(string msg)
        {
            // Runs asynchronously on the dispatcher, so callers on any thread can raise a message
            // without blocking; the box uses preview mode in the review environment and edit mode
            // otherwise.
            this.DispatcherBeginInvoke(() =>
            {
                ShowModes tempMode = (BusinessLaunchCommonFactory.GetInstance().GetContextManager().
                   GetCurrentContext.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.ResourceReview) ? ShowModes.ResPv : ShowModes.ResEdit;
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(msg, MsgButton.OK,
                    RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, tempMode);
            }
            );
        }

        private void WorksEvaluateCommandExcule(ClassWorkItem obj)
        {
            // Nothing is opened unless the helper approves showing the work.
            bool result = CommonHelper.OpenWorkShowView(obj);
            if (result)
            {
                //查询作品在作品的库的第几页第几个
                int index = CommonHelper.CalcWorkInWorksIndex(
                    ClassWorksTList, obj, ResourcePaperInfo.PageSize);
                // Ceiling division of TotalNum by the page size. Example: TotalNum 45 and page
                // size 20 give 45 % 20 = 5, so 45 / 20 + 1 = 3 pages; TotalNum 40 gives exactly 2.
                int allPage = TotalNum % StringUtils.ToInt(ResourcePaperInfo.PageSize) == 0
                                  ? TotalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize)
                                  : TotalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) + 1;//总页数

                // Tells the detail window where the work sits: its page and position, the page
                // count, the catalog and sort order, and the number of non-folder items currently
                // loaded.
                var param = new WorkDetailParam
                {
                    DateRange = "0",
                    CatalogType = "3",
                    PageSize = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                    PageIndex = index,
                    AllPage = allPage,
                    CatalogId = CatalogId,
                    PicId = obj.Id,
                    FileSortOrder = ((int)SortOrder).ToString(),
                    ViewTypeDetail = "list",
                    WorksCount = ClassWorksTList.Count(e => e.ResourceType != WorksFileTypes.WorksCatalog).ToString(),//文件（图片，视频，AIMAP）数量
                    StartTime = "",
                    EndTime = "",
                    ClassId = GetClassId(),
                    IsNotMySelf = "0",
                    ResxTypes = "",
                };

                var resourceinfo = new ResourceInfo
                {
                    AddInfo = new ResourceAddInfo()
                };
                // The parameters travel to the detail window through the resource's Reserve slot
                // rather than through a constructor argument.
                resourceinfo.AddInfo.Reserve = param;
                var window = new WorkEvaluateDetail(resourceinfo);

                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(window, null,
                                                                                             ResourceJoint.Sub,
                                                                                             RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey
                                                                                                 ("WorksLibrary_WorksDetail"),
                                                                                             ResourceLevel.Normal);
            }
        }

        private ICommand _showWorksRankingCommand;

        public ICommand ShowWorksRankingCommand
        {
            get
            {
                return _showWorksRankingCommand ??
                       (_showWorksRankingCommand = new RelayCommand<object>(ShowWorksRankingCommandExcule));
            }
        }

        /// <summary>
        /// The command parameter is expected to be a view model of this type; any other parameter
        /// leaves the command doing nothing.
        /// </summary>
        public void ShowWorksRankingCommandExcule(Object obj)
        {
            ClassWorksLibraryViewModel model = obj as ClassWorksLibraryViewModel;
            if (model != null)
            {
                var resData = new ResourceMetaType()
                {
                    TypeHot = HotType.ClassWorkAwardRank,
                    UageEnvironment = ResourceEnvironment.ResourceManage,
                    ShowType = ResourceShowType.ShowWindow
                };

                // The ranking needs a catalog; since CatalogId already falls back to the root id,
                // this message appears only when both ids are empty.
                if (String.IsNullOrEmpty(model.CatalogId))
                {
                    ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_CantStatistics"));
                    return;
                }
                else
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resData, model,
                                                                                                 ResourceJoint.Modal, ResourceLevel.Normal);
                }
            }
        }

        /// <summary>
        /// Merges a class-picture response into WorksList, skipping ids already present, then
        /// rebuilds ClassWorksList from the current page; the work runs synchronously on the
        /// dispatcher while the shared lock is held.
        /// </summary>
        private void SearchResouceCallBack(bool result, GetClassPicturesResp obj, Exception ex)
        {
            lock (OLoadDataLock)
            {
                try
                {
                    // A failed request leaves both lists unchanged.
                    if (!result) return;
                    this.DispatcherInvoke(() =>
                    {
                        if (obj.pictureInfoList != null)
                        {
                            foreach (var pictureInfo in obj.pictureInfoList)
                            {
                                if (!WorksList.Any(o => o.Id.Equals(pictureInfo.Id)))
                                {
                                    pictureInfo.IsClassWorks = true;
                                    WorksList.Add(pictureInfo);
                                }
                            }
                        }

                        // TotalNum here counts merged items in WorksList, not the server total,
                        // and drives LoadMoreWorks paging.
                        ResourcePaperInfo.IsReLoad = true;
                        ResourcePaperInfo.TotalNum = WorksList.Count;

                        // Clearing first means LoadMoreWorks adds only the current page instead of
                        // appending to what was shown.
                        ClassWorksList.Clear();
                        LoadMoreWorks();
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Root-level variant of the merge: besides pictures it handles catalogs, and it records
        /// the root catalog id that CatalogId falls back to.
        /// </summary>
        private void SearchResouceCallBack(bool result, GetClassRootPicturesResp obj, Exception ex)
        {
            lock (OLoadDataLock)
            {
                try
                {
                    if (!result) return;
                    this.DispatcherInvoke(() =>
                    {
                        // The sort order decides whether works or folders come first in WorksList:
                        // creator-descending and last-modified-ascending put pictures first, and
                        // any other order puts catalogs first.
                        if (SortOrder == SortOrderEnums.CreatorDesc
                            || SortOrder == SortOrderEnums.LastModifyTimeAsc)
                        {
                            if (obj.pictureInfoList != null)
                            {
                                foreach (var pictureInfo in obj.pictureInfoList)
                                {
                                    if (!WorksList.Any(o => o.Id.Equals(pictureInfo.Id)))
                                    {
                                        pictureInfo.IsClassWorks = true;
                                        WorksList.Add(pictureInfo);
                                    }
                                }
                            }

                            if (obj.classPictureCatalogList != null)
                            {
                                foreach (var classPictureCatalog in obj.classPictureCatalogList)
                                {
                                    // In this branch the root catalog only supplies _rootCatalogId
                                    // and is skipped, not added to the list.
                                    if (classPictureCatalog.parentCatalogId == "0")
                                    {
                                        _rootCatalogId = classPictureCatalog.catalogId;
                                        continue;
                                    }

                                    if (!WorksList.Any(o => o.Id.Equals(classPictureCatalog.Id)))
                                    {
                                        WorksList.Add(classPictureCatalog);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (obj.classPictureCatalogList != null)
                            {
                                foreach (var classPictureCatalog in obj.classPictureCatalogList)
                                {
                                    // In this branch the root catalog's id is recorded and the
                                    // catalog is then also added to WorksList like any other.
                                    if (classPictureCatalog.parentCatalogId == "0")
                                    {
                                        _rootCatalogId = classPictureCatalog.catalogId;
                                    }
                                    if (!WorksList.Any(o => o.Id.Equals(classPictureCatalog.Id)))
                                    {
                                        WorksList.Add(classPictureCatalog);
                                    }
                                }
                            }

                            if (obj.pictureInfoList != null)
                            {
                                foreach (var pictureInfo in obj.pictureInfoList)
                                {
                                    if (!WorksList.Any(o => o.Id.Equals(pictureInfo.Id)))
                                    {
                                        pictureInfo.IsClassWorks = true;
                                        WorksList.Add(pictureInfo);
                                    }
                                }
                            }
                        }

                        ResourcePaperInfo.IsReLoad = true;
                        ResourcePaperInfo.TotalNum = WorksList.Count;

                        ClassWorksList.Clear();
                        LoadMoreWorks();
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        //加载更多
        public void LoadMoreWorks()
        {
            int pageSize;
            // An unparsable PageSize adds nothing. Example: PageSize "20", PageIndex 2 and 35
            // items give startIndex 20 and maxIndex min(40, 35) = 35, so items 20 to 34 are added.
            if (int.TryParse(ResourcePaperInfo.PageSize, out pageSize))
            {
                int startIndex = pageSize * (ResourcePaperInfo.PageIndex - 1);
                int maxIndex = pageSize * ResourcePaperInfo.PageIndex < WorksList.Count
                                   ? pageSize * ResourcePaperInfo.PageIndex
                                   : WorksList.Count;
                for (int i = startIndex; i < maxIndex; i++)
                {
                    ClassWorksList.Add(WorksList[i]);
                }
                RaisePropertyChanged("ClassWorksList");
            }
        }

        private SortOrderEnums _sortOrder = SortOrderEnums.LastModifyTimeDesc;

        public SortOrderEnums SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                RaisePropertyChanged("SortOrder");
            }
        }

        /// <summary>
        /// Opens a nested catalog in a new modal library view; its title is the localized library
        /// name followed by the catalog name.
        /// </summary>
        protected override void OpenCatalog(ClassPictureCatalog classPictureCatalog)
        {
            var window = new ClassWorksLibraryView(classPictureCatalog.catalogId,
                                                       classPictureCatalog.Name,
                                                       classPictureCatalog.GetPictureCount());
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(window, null,
                                                                                         ResourceJoint.Modal,
                                                                                         RalmeNix.WorksLibrary.Language.LanguageFactory.
                                                                                             GetStringByKey(
                                                                                                 "GlobalLanguage_WorksLibrary") +
                                                                                         classPictureCatalog.Name,
                                                                                         ResourceLevel.Normal);
        }

        private ICommand _sortOrderCommand;

        public ICommand SortOrderCommand
        {
            get
            {
                return _sortOrderCommand ?? (_sortOrderCommand = new RelayCommand<object>(SortOrderExcuted));
            }
        }

        /// <summary>
        /// The command does not change SortOrder itself; it clears both lists and reloads page one
        /// using whatever value SortOrder holds.
        /// </summary>
        private void SortOrderExcuted(object obj)
        {
            ClassWorksList.Clear();
            ClassWorksTList.Clear();
            ResourcePaperInfo.PageIndex = 1;
            SearchResource(false, false);
        }

        /// <summary>
        /// isAdd false starts over: folder state and ClassWorksTList are reset, and folders from
        /// the response are queued. isAdd true only appends the response's works. The request is
        /// synchronous; list updates are made on the dispatcher.
        /// </summary>
        public void SearchResource(bool isAdd = false, bool more = false)
        {
            GetPicAndCatalogResp resp;
            string msg;

            string id = "0";
            var request = new GetPicAndCatalogReq();
            if (!isAdd)
            {
                catalogIndex = 0;
                tempMyCatalogList.Clear();
                ClassWorksTList.Clear();
            }
            // A null or empty CatalogId queries the root, id "0".
            if (!String.IsNullOrEmpty(CatalogId)) id = CatalogId;

            request.catalogId = id;
            request.catalogType = "1,3";
            request.resourceType = null;
            request.name = "";
            request.dateRange = "0";
            // With more, everything loaded so far comes back in one request. Example: PageIndex 3
            // and PageSize 20 give pageNum 1 and numPerPage 60.
            if (more)
            {
                request.pageNum = "1";
                request.numPerPage = (ResourcePaperInfo.PageIndex * StringUtils.ToInt(ResourcePaperInfo.PageSize)).ToString();
            }
            else
            {
                request.pageNum = ResourcePaperInfo.PageIndex.ToString();
                request.numPerPage = ResourcePaperInfo.PageSize;
            }
            request.classId = GetClassId();
            request.sortOrder = ((int)SortOrder).ToString();
            IService<GetPicAndCatalogReq, GetPicAndCatalogResp> GetPicAndCatalogService =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<
                     GetPicAndCatalogReq, GetPicAndCatalogResp>();
            // On failure nothing is changed, and the returned message is not shown.
            if (GetPicAndCatalogService.GetJsonData(request, out resp, out msg, true))
            {
                this.DispatcherInvoke(() =>
                {
                    if (!isAdd)
                    {
                        //最开始的文件夹都显示在第一页文件夹展示的第一个位置
                        if (resp.pictureCatalogList != null)
                        {
                            foreach (var catalog in resp.pictureCatalogList)
                            {
                                // Only direct children of the queried catalog are queued; the
                                // duplicate check looks in ClassWorksList.
                                if ((ClassWorksList.Count < 1 || !ClassWorksList.Any(o => o.Id.Equals(catalog.catalogId))) && catalog.parentCatalogId == id)
                                {
                                    ClassWorkItem item = CommonHelper.DataDeal(null, id, true, catalog);
                                    tempMyCatalogList.Add(item);
                                }
                            }
                        }

                        // At most catalogSize folders are shown in the first batch; the remainder
                        // stay queued for PagEndAction.
                        while (catalogIndex < catalogSize)
                        {
                            if (tempMyCatalogList.Count <= 0)
                            {
                                break;
                            }
                            ClassWorksTList.Add(tempMyCatalogList[0]);
                            tempMyCatalogList.RemoveAt(0);
                            catalogIndex++;
                        }
                    }

                    if (resp.pictureInfoList != null)
                    {
                        foreach (var pictureInfo in resp.pictureInfoList)
                        {
                            // Works are appended after the folders; the duplicate check compares
                            // picId against ClassWorksList.
                            if (ClassWorksList.Count < 1 || !ClassWorksList.Any(o => o.Id.Equals(pictureInfo.picId)))
                            {
                                var isRoot = id == "0" ? true : false; //进入该页面，默认为根目录，不确信一定为根目录
                                ClassWorkItem item = CommonHelper.DataDeal(pictureInfo, id, isRoot, null);
                                ClassWorksTList.Add(item);
                            }
                        }
                        // TotalNum is only updated when the response carries a picture list.
                        TotalNum = StringUtils.ToInt(resp.totalPicNum);
                    }

                    // Reassigning the same collection calls the setter solely to raise a change
                    // notification for ClassWorksTList.
                    ClassWorksTList = ClassWorksTList;
                });
            }

        }

        /// <summary>
        /// Called when the view reaches the end of the list: it first shows the next batch of
        /// queued folders, then requests the next page of works unless every work is already
        /// loaded.
        /// </summary>
        public void PagEndAction()
        {
            int num;
            // An unparsable PageSize leaves num at 0, so result is 0 and TotalNum < result can
            // never hold; only the count check can then stop paging.
            int.TryParse(ResourcePaperInfo.PageSize, out num);
            int result = ResourcePaperInfo.PageIndex * num;

            //有更多文件夹则添加进文件中
            if (tempMyCatalogList.Count > 0)
            {
                // Up to catalogSize more folders are inserted at catalogIndex, directly after the
                // folders already shown and before the works.
                var i = 0;
                while (i < catalogSize)
                {
                    if (tempMyCatalogList.Count <= 0)
                    {
                        break;
                    }
                    // 将文件夹添加进vm的列表中
                    _classWorksTList.Insert(catalogIndex, tempMyCatalogList[0]);
                    tempMyCatalogList.RemoveAt(0);
                    catalogIndex++;
                    i++;
                }
                this.RaisePropertyChanged("ClassWorksTList");
            }

            // Paging stops here. Say the page size is 20 and PageIndex is 3, so result is 60. If
            // the server reports 45 works, 45 < 60 and no further page is requested. Paging also
            // stops once the list holds at least TotalNum works. Folders are not counted, as
            // TotalNum is the server's works total.
            if (ClassWorksTList.Count(e => e.ResourceType != WorksFileTypes.WorksCatalog) >= TotalNum || TotalNum < result)
                return; //当本窗口的数据已大于等于服务器的数据或者窗口数据中的文件已大于等于文件总数

            //其他情况则加载下一页
            ResourcePaperInfo.PageIndex++;
            // isAdd true appends the next page of works without resetting the folder queue.
            SearchResource(true);
        }

        //窗体绑定打开文件夹操作
        internal void OpenFolder(ClassWorkItem wModel)
        {
            // Navigating resets paging to page one and records the opened catalog in the
            // _parentCatalogId trail before the fresh search.
            ClassGalleryLevelInfo catalog = CommonHelper.ClassWorkToCatalog(wModel);
            ResourcePaperInfo.PageIndex = 1;
            CatalogId = catalog.Id;
            _parentCatalogId.Add(catalog.Id);
            SearchResource(false, false);
        }

        /// <summary>
        /// 应该查询数据库再进行下一步操作，因为在其他页面对作品点赞后，会造成内存的不一致。
        /// </summary>
        /// <param name="workItem"></param>
        public void SelfLikeClickStatusChange(ClassWorkItem workItem)
        {
            if (workItem == null) return;

            // A non-empty commentId marks a work the user has already liked, so the click removes
            // the like instead of adding one.
            bool isCancel = false;
            if (String.IsNullOrEmpty(workItem.commentId) == false)
            {
                isCancel = true;
            }
            pictureCommentResp resp;

            // The server call decides the outcome; the local like count and commentId change only
            // after it succeeds.
            var result = CommonHelper.CancelOrAddComment(workItem.Id, workItem.commentId, out resp, isCancel);

            if (result)
            {
                //在其他地方删除后产生的数据问题
                if (resp.isDelete == "0")
                {
                    MsgBoxService.ShowMsg(RalmeNix.WorksLibrary.Language.LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork,
                        "", ShowModes.ResPv);
                }
                else
                {
                    var likeCount = 0;
                    // An unparsable likeCount is treated as 0. Example: "3" becomes "2" on cancel
                    // and "4" on like; "0" stays "0" on cancel while commentId is still cleared.
                    int.TryParse(workItem.likeCount, out likeCount);
                    if (isCancel)
                    {
                        if (likeCount > 0)
                        {
                            workItem.likeCount = (likeCount - 1).ToString();
                        }
                        workItem.commentId = "";
                    }
                    else
                    {
                        workItem.likeCount = (likeCount + 1).ToString();
                        workItem.commentId = resp.commentId;
                    }
                }
            }
            else
            {
                // 101036表示作品已经被删除或者取消推荐，找不到作品
                if (resp.serverResult.resultCode == 101036)
                {
                    return;
                }
                // Any other failure shows the server's message.
                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "", ShowModes.ResPv);
            }
        }

        public void SetPictureRecommend(ClassWorkItem workItem)
        {
            if (workItem == null) return;

            var isRecommend = "1";
            var notRecommend = "0";
            bool isCancel = false;
            // Toggles between "1" and "0": a recommended work is un-recommended, and any other
            // value, including null, becomes recommended.
            if (workItem.isRecommend == isRecommend)
            {
                //用户取消推荐该作品
                isCancel = true;
            }

            var newRecommend = isCancel ? notRecommend : isRecommend;

            string msg;
            // The resource type is sent as a string alongside the new flag.
            var result = CommonHelper.ModifyPictureRecommend(
                workItem.Id, newRecommend, out msg, EnumUtils.EnumToString(workItem.ResourceType));
            if (result)
            {
                workItem.isRecommend = isCancel ? notRecommend : isRecommend;
                // After a successful change the list is reloaded from page one, so the shown order
                // and contents match the server.
                ClassWorksTList.Clear();
                ResourcePaperInfo.PageIndex = 1;
                SearchResource();
            }
            else if (!string.IsNullOrEmpty(msg))
            {
                // A failure with no message is silent.
                MsgBoxService.ShowMsg(msg, "", ShowModes.ResPv);
            }
        }

        private void PushworksCommandExcule(ClassWorkItem obj)
        {
            if (obj != null)
            {
                var window = this.OwnWindowService.GetOwnWindow();
                ClassWorkItem item = obj;
                // The push route depends on the resource type; folders and any type not listed
                // here are not pushed.
                switch (obj.ResourceType)
                {
                    case WorksFileTypes.PicturesFile:
                    case WorksFileTypes.Aiwb:
                    case WorksFileTypes.Document:
                        CommonHelper.PushWorks(item, window);
                        break;
                    case WorksFileTypes.Aimap:
                        CommonHelper.PushMindMap(item, window);
                        break;
                    case WorksFileTypes.MicroVideoFile:
                        CommonHelper.PushMicroVideo(item, window);
                        break;
                }
            }
        }
    }
}
