/*
 * Drives the personal works library screen: a catalog tree on one side and a paged, filterable
 * list of sub-catalogs and works for the selected catalog. Filters from the search menu and the
 * date selector are copied into one shared search condition, which every list request reads. That
 * condition must be refreshed before each request. Reloads start at page 1 and fetch
 * asynchronously. Scrolling to the end reveals held-back catalogs in batches of 50 and then
 * requests the next page. Works can be selected in bulk and then moved, shared or deleted through
 * popups or service calls, and a successful change reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using AddinService.Model.WorksLibrary;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Utils;
using RalmeNix.WorksLibrary.Controls;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.WorksLibrary.deleteClassPicture;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.JsonModel.WorksLibrary.privateGetPicCatalog;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// Fields below carry the paging state shared by the initial search, page-end loading and full
    /// reloads, so they must stay consistent across those calls.
    /// </summary>
    public class PersonalWorksViewModel : ViewModelBase
    {
        /// <summary>
        /// Position in the works list where the next batch of held-back catalogs is inserted. It
        /// equals the number of catalogs already shown, so catalogs stay ahead of the works that
        /// follow them.
        /// </summary>
        private int catalogIndex = 0;
        /// <summary>
        /// Sub-catalogs returned by the server but not yet shown. At most catalogSize of them are
        /// moved into the list per load or page end.
        /// </summary>
        private ObservableCollection<ClassWorkItem> tempMyCatalogList = new ObservableCollection<ClassWorkItem>();
        /// <summary>
        /// Total number of works reported by the server, parsed from totalPicNum. It becomes 0 if
        /// parsing fails. It is used to stop paging and to compute the page count.
        /// </summary>
        private int totalNum;
        /// <summary>
        /// Batch size for showing catalogs. For example, 120 returned catalogs show 50 at first,
        /// then 50 and 20 on the next two page ends.
        /// </summary>
        private const int catalogSize = 50;
        private readonly ISystemTimeService timeService = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();
        /// <summary>
        /// Date filter in use. It is read by RefreshSearchConditon; while it is null, the date
        /// fields of the condition keep their previous values.
        /// </summary>
        private RalmeNix.CommonUIControl.QueryControl.CommboDataModel selectedDate;
        /// <summary>
        /// Catalog id of the last SearchResource request. The callback uses it to keep only
        /// catalogs whose parent is that catalog.
        /// </summary>
        private string id = "0";
        /// <summary>
        /// True while the "select all" button should be offered; the select-all and cancel commands
        /// flip it.
        /// </summary>
        private bool _btnSelectAll = true;
        public bool BtnSelectAll
        {
            get
            {
                return _btnSelectAll;
            }
            set
            {
                _btnSelectAll = value;
                RaisePropertyChanged("BtnSelectAll");
            }
        }
        private bool _onSelectMode = false;
        /// <summary>
        /// Whether the list is in multi-select mode. Changing SelectCatalog always resets it to
        /// false.
        /// </summary>
        public bool OnSelectMode
        {
            get
            {
                return _onSelectMode;
            }
            set
            {
                this._onSelectMode = value;
                RaisePropertyChanged("OnSelectMode");
            }
        }

        /// <summary>
        /// Single search condition shared by every request in this class; RefreshSearchConditon
        /// overwrites its fields before loads.
        /// </summary>
        private readonly SearchCondition _loadMsg = new SearchCondition();
        public bool _isRootCatalog { get; set; }
        public bool IsRootCatalog
        {
            get { return _isRootCatalog; }
            set
            {
                _isRootCatalog = value;
                RaisePropertyChanged("IsRootCatalog");
            }
        }

        private string _catalogId;
        public string catalogId
        {
            get { return _catalogId; }
            set
            {
                _catalogId = value;
                RaisePropertyChanged("catalogId");
            }
        }

        private string _catalogName;
        public string catalogName
        {
            get { return _catalogName; }
            set
            {
                _catalogName = value;
                RaisePropertyChanged("catalogName");
            }
        }

        private ClassGalleryLevelInfo _selectCatalog;
        /// <summary>
        /// Setting a catalog also leaves select mode, so selections from one catalog are not
        /// carried into another.
        /// </summary>
        public ClassGalleryLevelInfo SelectCatalog
        {
            get { return _selectCatalog; }
            set
            {
                _selectCatalog = value;
                OnSelectMode = false;
                RaisePropertyChanged("SelectCatalog");
            }
        }

        private ObservableCollection<ClassGalleryLevelInfo> personalGalleryLevelInfoList = new ObservableCollection<ClassGalleryLevelInfo>();
        public ObservableCollection<ClassGalleryLevelInfo> PersonalGalleryLevelInfoList
        {
            get
            {
                // Recreates the collection if it was set to null, so callers can always add to or
                // enumerate it.
                return personalGalleryLevelInfoList ?? (personalGalleryLevelInfoList = new ObservableCollection<ClassGalleryLevelInfo>());
            }
            set
            {
                personalGalleryLevelInfoList = value;
                RaisePropertyChanged("PersonalGalleryLevelInfoList");
            }
        }

        private PaginationInfo _resourcePaperInfo;
        public PaginationInfo ResourcePaperInfo
        {
            // Created lazily, so PageIndex and PageSize can be read before any paging info is
            // assigned.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }

        private ObservableCollection<ClassWorkItem> _myWorksList;
        public ObservableCollection<ClassWorkItem> MyWorksList
        {
            // Lazily created. Loaders add to the backing field and then reassign this property, so
            // bindings see the change notification.
            get { return _myWorksList ?? (_myWorksList = new ObservableCollection<ClassWorkItem>()); }
            set
            {
                _myWorksList = value;
                RaisePropertyChanged("MyWorksList");
            }
        }

        private MenuSearchViewModel _myMenuSearchViewModel;
        public MenuSearchViewModel MyMenuSearchViewModel
        {
            get
            {
                return _myMenuSearchViewModel ?? (_myMenuSearchViewModel = new MenuSearchViewModel());
            }
            set
            {
                _myMenuSearchViewModel = value;
                RaisePropertyChanged("MyMenuSearchViewModel");
            }
        }

        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// The optional date model becomes the initial date filter; it is only applied at the next
        /// RefreshSearchConditon.
        /// </summary>
        public PersonalWorksViewModel(CommboDataModel data = null)
        {
            // Checks the date-type entry whose label equals the name of enum value 2.
            // FirstOrDefault returning null would throw here, so the menu must contain such an
            // entry.
            MyMenuSearchViewModel.DateTypeList.Where(p => p.Label == ((RalmeNix.CommonUIControl.QueryControl.GetDataDateType)2).ToString()).FirstOrDefault().IsChecked = true;
            // Any change of keyword or type filters in the search menu triggers a full reload from
            // page 1.
            MyMenuSearchViewModel.SearchConditonChanged += MyMenuSearchViewModel_SearchConditonChanged;
            this.IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom && !ContextService.AddInDataCtx.IsAnweModel;
            selectedDate = data;
        }

        public void Register()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each registration is preceded by an unregister, so calling Register more than once
            // does not attach duplicate handlers.
            messanger.UnRegister(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, this);
            messanger.Register<CommboDataModel>(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, new Action<CommboDataModel>(DateTypeChangedCallback), this);
            messanger.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
            // A refresh message rebuilds the list for all pages loaded so far, not just the first.
            messanger.Register(WorksLibraryMsg.MSG_RefleshMsg, new Action(() => ReloadClassWorksBackNow()), this);
        }

        /// <summary>
        /// Removes both message handlers registered in Register for this instance.
        /// </summary>
        public void UnRegister()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(WorksLibraryMsg.MSG_REFRESHDATETYPEPERSONL, this);
            messanger.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
        }

        /// <summary>
        /// Only stores the date; nothing is reloaded until a later load refreshes the search
        /// condition.
        /// </summary>
        public void SetData(CommboDataModel Date)
        {
            selectedDate = Date;
        }

        /// <summary>
        /// 获取个人作品目录
        /// </summary>
        public void GetPersonalCatalog()
        {
            // Requests the catalog list for catalog type "2", turns it into a tree and appends it
            // to the tree collection.
            var reqData = new GetPicAndCatalogReq();
            reqData.catalogType = "2";
            GetPicAndCatalogResp resp;
            var jsonService =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            string errMsg;
            // Synchronous call: the result arrives through the out parameters, with true meaning
            // success.
            var result = jsonService.GetJsonData(reqData, out resp, out errMsg, true);
            if (result)
            {
                var nodeList = new ObservableCollection<ClassGalleryLevelInfo>();
                // Entries with catalogType "3" are skipped, so they never appear in the tree.
                foreach (var catalog in resp.pictureCatalogList)
                {
                    if (catalog.catalogType != "3")
                    {
                        var levelInfo = new ClassGalleryLevelInfo((ClassGalleryLevelInfo)null);
                        levelInfo.Name = catalog.Name;
                        levelInfo.ParentCatalogid = catalog.parentCatalogId;
                        levelInfo.Id = catalog.catalogId;
                        levelInfo.CatalogType = "2";
                        levelInfo.catalogPicCount = catalog.PictureCount;
                        // Every node starts as a leaf; Bind clears the flag on nodes that receive
                        // children.
                        levelInfo.isLeaf = true;
                        levelInfo.isDefault = catalog.isDefault;
                        nodeList.Add(levelInfo);
                    }
                }
                // Appends rather than replaces. Callers clear the collection first, or call only
                // when it is empty, to avoid duplicate roots.
                personalGalleryLevelInfoList.AddRange(Bind(nodeList));
            }
            // The share catalog is appended after the server catalogs even when the request fails,
            // so the tree always has at least this node.
            var shareCatalog = new ClassGalleryLevelInfo((ClassGalleryLevelInfo)null);
            shareCatalog.Id = "myShare";
            shareCatalog.Name = "我的共享";
            shareCatalog.isDefault = "2";
            shareCatalog.isLeaf = true;
            personalGalleryLevelInfoList.Add(shareCatalog);
            // Reassigning the same instance is done only to raise the change notification for the
            // tree binding.
            PersonalGalleryLevelInfoList = personalGalleryLevelInfoList;
        }

        #region 界面数据绑定

        private RelayCommand<string> _searchCmd;
        public ICommand SearchCmd
        {
            get
            {
                // The search text argument is ignored; the keyword is read from the search menu
                // during the reload.
                return _searchCmd ?? (_searchCmd = new RelayCommand<string>(key => ReloadClassWorks()));
            }
        }


        private RelayCommand<ClassWorkItem> _worksEvaluateCommand;
        public ICommand WorksEvaluateCommand
        {
            get
            {
                return _worksEvaluateCommand ?? (_worksEvaluateCommand = new RelayCommand<ClassWorkItem>(WorksEvaluateCommandExcule));
            }
        }

        private RelayCommand<ClassWorkItem> _pushworksCommand;
        public ICommand PushworksCommand
        {
            get
            {
                return _pushworksCommand ?? (_pushworksCommand = new RelayCommand<ClassWorkItem>(PushworksCommandExcule));
            }
        }

        private ICommand _shareWorksCommand;
        public ICommand ShareWorksCommand
        {
            get
            {
                // Share, delete and move are enabled through their can-execute checks, which
                // depend on what is selected in the works list.
                return _shareWorksCommand ?? (_shareWorksCommand = new RelayCommand(ShareWorksCommandExcule, CanShareWorksCommandCanExec));
            }
        }

        private RelayCommand _deleteWorksCommand;
        public ICommand DeleteWorksCommand
        {
            get
            {
                return _deleteWorksCommand ?? (_deleteWorksCommand = new RelayCommand(DeleteWorksCommandExcule, CanDeleteWorksCommandCanExec));
            }
        }

        private RelayCommand _moveWorksCommand;
        public ICommand MoveWorksCommand
        {
            get
            {
                return _moveWorksCommand ?? (_moveWorksCommand = new RelayCommand(MoveWorksCommandExcule, CanMoveWorksCommandCanExec));
            }
        }

        private RelayCommand _selectAllWorksCommand;
        public ICommand SelectAllWorksCommand
        {
            get
            {
                return _selectAllWorksCommand ?? (_selectAllWorksCommand = new RelayCommand(SelectAllWorksCommandExcule));
            }
        }

        private RelayCommand _cancelSelectAllWorksCommand;
        public ICommand CancelSelectAllWorksCommand
        {
            get
            {
                return _cancelSelectAllWorksCommand ?? (_cancelSelectAllWorksCommand = new RelayCommand(CancelSelectAllWorksCommandExcule));
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAllWorksCommandExcule()
        {
            // Only items with no isDefault value, or with isDefault "0" and a CatalogType other
            // than "3", are selected. Default and share entries such as isDefault "2" stay
            // unselected.
            if (MyWorksList != null)
            {
                foreach (var item in MyWorksList)
                {
                    if (item.isDefault == null || (item.isDefault.Equals("0") && !item.CatalogType.Equals("3")))
                        item.IsSelected = true;
                }
            }
            // Switches the toolbar to offer "cancel select all" next.
            BtnSelectAll = false;
        }


        /// <summary>
        /// 全不选
        /// </summary>
        private void CancelSelectAllWorksCommandExcule()
        {
            if (MyWorksList != null)
            {
                foreach (var item in MyWorksList)
                {
                    // Uses the same eligibility rule as select all, so exactly the items it
                    // selected are cleared.
                    if (item.isDefault == null || (item.isDefault.Equals("0") && !item.CatalogType.Equals("3")))
                        item.IsSelected = false;
                }
            }
            BtnSelectAll = true;
        }


        /// <summary>
        /// 移动命令执行
        /// </summary>
        private void MoveWorksCommandExcule()
        {
            // Only selected works are moved; catalogs are excluded, and the can-execute check
            // already forbids any selected catalog.
            var selectWorksList = MyWorksList.Where(o => o.IsSelected && !o.IsCatalog).ToObservableCollection();
            var selectMoveCatalog = new SelectMoveCatalog(selectWorksList, SelectCatalog, _loadMsg.ClassId);
            Window ownWindow = null;
            if (this.OwnWindowService != null)
            {
                ownWindow = this.OwnWindowService.GetOwnWindow();
            }
            // The target-catalog popup is shown; its view model is read after Show returns to see
            // whether the move succeeded.
            AiPopupWin.Show(ownWindow, selectMoveCatalog, new Thickness(0), LanguageFactory.LanguageKeys.GlobalLanguage_SelectMoveCatalog, ModelStatus.Yes, true, false, false,
               false);
            SelectMoveCatalogModel dataContext = selectMoveCatalog.DataContext as SelectMoveCatalogModel;
            if (dataContext != null && dataContext.isSuccess)
            {
                // The list is reloaded only after a successful move, because the moved works leave
                // the current catalog.
                ReloadClassWorks();
            }
        }

        private bool CanMoveWorksCommandCanExec()
        {
            // Enabled when at least one work is selected and no catalog is selected; a mixed
            // selection disables it.
            return MyWorksList.Any(o => o.IsSelected && !o.IsCatalog) && !MyWorksList.Any(o => o.IsSelected && o.IsCatalog);
        }

        /// <summary>
        /// 作品评价命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void WorksEvaluateCommandExcule(ClassWorkItem obj)
        {
            var workItem = obj;
            // Nothing else happens unless the work view opened successfully.
            bool result = CommonHelper.OpenWorkShowView(workItem);
            if (result)//打开成功
            {
                //获取当前作品所在序号
                var pageIndex = CommonHelper.CalcWorkInWorksIndex(MyWorksList, workItem, ResourcePaperInfo.PageSize);
                //获取总页数
                var allPage = totalNum % StringUtils.ToInt(ResourcePaperInfo.PageSize) == 0
                                 ? totalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize)
                                 : totalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) + 1;
                // Passes the current filters, catalog and paging to the detail view, so it can
                // load and step through the same result set.
                var workParam = new WorkDetailParam
                {
                    DateRange = _loadMsg.dateRange,
                    CatalogType = "2",
                    PageSize = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                    PageIndex = pageIndex,
                    AllPage = allPage,
                    CatalogId = catalogId,
                    PicId = workItem.Id,
                    FileSortOrder = "4",
                    ViewTypeDetail = "list",
                    WorksCount = MyWorksList.Count(e => e.ResourceType != WorksFileTypes.WorksCatalog).ToString(),
                    StartTime = _loadMsg.StartTime,
                    EndTime = _loadMsg.EndTime,
                    IsNotMySelf = "1",
                    ResxTypes = _loadMsg.ResxTypes
                };
                var info = new ResourceInfo { AddInfo = new ResourceAddInfo { Reserve = workParam } };
                var bookDisplayView = new WorkEvaluateDetail(info);
                // Shown as a dialog owned by this view's window; OwnWindowService must be set
                // here, unlike the null-checked popups.
                CoreService.PlayerFactory.GetResourceLoader(
                    bookDisplayView,
                    ResourceEnvironment.Anwe,
                    LanguageFactory.GetStringByKey("WorksLibrary_WorksDetail")).ShowAsDialog(this.OwnWindowService.GetOwnWindow());
            }
        }

        /// <summary>
        /// 推送命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void PushworksCommandExcule(ClassWorkItem obj)
        {
            // A null item is ignored. Resource types other than the four listed below are also
            // ignored without a message.
            if (obj != null)
            {
                var ownWindow = this.OwnWindowService.GetOwnWindow();
                var workItem = obj;
                switch (obj.ResourceType)
                {
                    case WorksFileTypes.Works:
                    case WorksFileTypes.CourseWare:
                        CommonHelper.PushWorks(workItem, ownWindow);
                        break;
                    case WorksFileTypes.MindMapFile:
                        CommonHelper.PushMindMap(workItem, ownWindow);
                        break;
                    case WorksFileTypes.MicroVideoFile:
                        CommonHelper.PushMicroVideo(workItem, ownWindow);
                        break;

                }
            }
        }
        /// <summary>
        /// 分享命令执行
        /// </summary>
        private void ShareWorksCommandExcule()
        {
            // Shares only selected non-catalog works, matching CanShareWorksCommandCanExec.
            var selectWorksList = MyWorksList.Where(o => o.IsSelected && !o.IsCatalog).ToObservableCollection();
            var shareCatalog = new SelectShareCatalog(selectWorksList);
            Window ownWindow = null;
            if (this.OwnWindowService != null)
            {
                ownWindow = this.OwnWindowService.GetOwnWindow();
            }
            AiPopupWin.Show(ownWindow, shareCatalog, new Thickness(0), LanguageFactory.LanguageKeys.GlobalLanguage_SelectShareCatalog, ModelStatus.Yes, true, false, false,
               false);
            var dataContext = shareCatalog.DataContext as SelectShareCatalogModel;
            // The list is reloaded only when the share popup reports success.
            if (dataContext != null && dataContext.isSuccess)
            {
                ReloadClassWorks();
            }

        }

        private bool CanShareWorksCommandCanExec()
        {
            return MyWorksList.Any(o => o.IsSelected && !o.IsCatalog) && !MyWorksList.Any(o => o.IsSelected && o.IsCatalog);
        }

        /// <summary>
        /// 删除命令执行
        /// </summary>
        private void DeleteWorksCommandExcule()
        {
            // Selected catalogs go into catalogIdList and selected works into catalog2PictureList,
            // so one request deletes both kinds.
            var reqData = new DeleteClassPictureReq();
            reqData.catalogIdList = new List<string>();
            reqData.catalog2PictureList = new List<Catalog2Picture>();
            bool hasSharedWorks = false;
            if (MyWorksList != null)
            {
                foreach (var workItem in MyWorksList)
                {
                    if (workItem.IsSelected)
                    {
                        if (workItem.IsCatalog)
                            reqData.catalogIdList.Add(workItem.CatalogId);
                        else
                        {
                            var cataArray = new Catalog2Picture();
                            cataArray.picId = workItem.RemoteId;
                            cataArray.resourceType = workItem.resourceType;
                            reqData.catalog2PictureList.Add(cataArray);
                        }

                        // Any selected shared item with isShared "1" adds a warning to the
                        // confirmation text. isShared must not be null here, or Equals throws.
                        if (workItem.isShared.Equals("1"))
                        {
                            hasSharedWorks = true;
                        }
                    }
                }
            }
            var confirmMsg = "确认删除？";
            // The extra warnings are added only when they apply: one when a catalog is selected,
            // one when a shared work is selected.
            if (reqData.catalogIdList.Count > 0)
                confirmMsg += "\n\n删除作品集将会删除它的子作品集和作品。";
            if (hasSharedWorks)
            {
                confirmMsg += "\n\n删除共享作品后，本作品在班级作品库将同步删除。";
            }
            var messageResult = MsgBoxService.ShowMsg(confirmMsg, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            // Cancel leaves everything untouched and sends no request.
            if (messageResult == MsgResult.Cancel)
                return;

            var serviceProxy = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<DeleteClassPictureReq, DeleteClassPictureResp>();
            string errMsg;
            DeleteClassPictureResp resp;
            var result = serviceProxy.GetJsonData(reqData, out resp, out errMsg, true);
            if (result)
            {
                // The tree is rebuilt because deleted catalogs must disappear from it. The old
                // selection is then put back and the list is reloaded for it. The reload also
                // restores catalogId and catalogName, which Bind overwrote during the rebuild, and
                // SetSelectAndExpanded matches the new tree by Id.
                var currentCatalog = SelectCatalog;
                PersonalGalleryLevelInfoList.Clear();
                GetPersonalCatalog();
                SelectCatalog = currentCatalog;
                ReloadClassWorks(SelectCatalog);
                // On failure, the service's error text is shown instead.
                ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccess"));
            }
            else
            {
                ShowMsg(errMsg);
            }

        }

        private bool CanDeleteWorksCommandCanExec()
        {
            // Unlike move and share, delete accepts any selection, catalogs included.
            return MyWorksList.Any(o => o.IsSelected);
        }
        #endregion

        /// <summary>
        /// Called when the list is scrolled to its end. It first reveals up to 50 held-back
        /// catalogs, then requests the next page of works if more remain.
        /// </summary>
        public void PagEndAction()
        {
            // A page size that is not a number parses to 0, which makes topNum 0.
            int.TryParse(ResourcePaperInfo.PageSize, out var pageSize);
            var topNum = ResourcePaperInfo.PageIndex * pageSize;
            switch (tempMyCatalogList.Count)
            {
                case 0:
                    break;
                default:
                    {
                        for (var i = 0; i < catalogSize; i++)
                        {
                            if (!(tempMyCatalogList.Count > 0))
                            {
                                break;
                            }
                            // Inserting at catalogIndex, rather than adding, places the new
                            // catalogs after the catalogs already shown and before the works.
                            _myWorksList.Insert(catalogIndex, tempMyCatalogList[0]);
                            tempMyCatalogList.RemoveAt(0);
                            catalogIndex++;
                        }
                        RaisePropertyChanged("MyWorksList");
                        break;
                    }
            }

            // Paging stops once the loaded works reach totalNum, or once totalNum is below
            // PageIndex times page size. For example, size 20 and page 3 give topNum 60; a total
            // of 55 stops, while a total of 100 with 40 loaded moves on to page 4.
            if (MyWorksList.Count(e => e.ResourceType != WorksFileTypes.WorksCatalog) >= totalNum || (totalNum < topNum)) return;
            ResourcePaperInfo.PageIndex++;
            // The condition is refreshed so the next page uses the current filters.
            RefreshSearchConditon();
            AsyncLoadWorks(_loadMsg, catalogId);
        }
        /// <summary>
        /// Synchronously loads works for the selected catalog and merges them into the list on the
        /// dispatcher. NotCatalog false also loads sub-catalogs. more true fetches all pages up to
        /// PageIndex in one request.
        /// </summary>
        public void AsyncLoadWorks(SearchCondition condition, string catalogId, bool NotCatalog = true, bool more = false)
        {
            GetPicAndCatalogResp resp;
            var errMsg = "";
            var reqData = new GetPicAndCatalogReq();
            // The catalog sent is the selected one, or "0" for the root when nothing is selected.
            var id = "0";
            if (SelectCatalog != null)
                id = SelectCatalog.Id;
            else
            {
                catalogId = "0";
                catalogName = "个人作品";
            }
            reqData.catalogId = id;
            reqData.catalogType = "2";
            reqData.resourceType = _loadMsg.ResxTypes;//类型
            reqData.name = _loadMsg.KeyWord;//关键字
            reqData.endTime = _loadMsg.EndTime;//结束时间
            reqData.startTime = _loadMsg.StartTime;
            reqData.dateRange = _loadMsg.dateRange;

            // With more set, one request asks for page 1 holding PageIndex times PageSize items.
            // For example, page 3 at size 20 fetches 60 items, rebuilding everything scrolled so
            // far.
            if (more)
            {
                reqData.pageNum = "1";
                reqData.numPerPage = (ResourcePaperInfo.PageIndex * StringUtils.ToInt(ResourcePaperInfo.PageSize)).ToString();
            }
            else
            {
                reqData.pageNum = ResourcePaperInfo.PageIndex.ToString();
                reqData.numPerPage = ResourcePaperInfo.PageSize;
            }


            var jsonService =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            var result = jsonService.GetJsonData(reqData, out resp, out errMsg, true);
            if (result)
            {
                // List changes run on the dispatcher because the collection is bound to the view.
                DispatcherInvoke(new Action(() =>
                {
                    if (!NotCatalog)
                    {
                        // The catalog batch state is reset, so catalogs are collected fresh for
                        // this load.
                        catalogIndex = 0;
                        tempMyCatalogList.Clear();
                        if (resp.pictureCatalogList != null)
                        {
                            foreach (var catalog in resp.pictureCatalogList)
                            {
                                // Only direct children of the requested catalog are kept, and an
                                // Id already in the list is skipped to avoid duplicates.
                                if ((MyWorksList.Count < 1 || !MyWorksList.Any(o => o.Id.Equals(catalog.catalogId))) &&
                                    catalog.parentCatalogId == id)
                                {
                                    var classWorkItem = CommonHelper.DataDeal(null, _loadMsg.CatalogId, true, catalog);
                                    tempMyCatalogList.Add(classWorkItem);
                                }

                            }
                        }
                        for (int i = 0; i < catalogSize; i++)
                        {
                            if (!(tempMyCatalogList.Count > 0))
                            {
                                break;
                            }
                            _myWorksList.Add(tempMyCatalogList[0]);
                            tempMyCatalogList.RemoveAt(0);
                            catalogIndex++;
                        }
                    }
                    if (resp.pictureInfoList != null)
                    {
                        foreach (PictureInfo pictureInfo in resp.pictureInfoList)
                        {
                            // Works whose Id is already listed are skipped, so overlapping pages
                            // do not add duplicates.
                            if ((MyWorksList.Count < 1 || !MyWorksList.Any(o => o.Id.Equals(pictureInfo.picId))))
                            {
                                ClassWorkItem picInfo = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                _myWorksList.Add(picInfo);
                            }
                        }
                        // totalNum is updated only when the response contains a works list.
                        int.TryParse(resp.totalPicNum, out totalNum);
                    }
                    // Reassigns the same collection so the property-changed event fires for the
                    // bound view.
                    MyWorksList = _myWorksList;
                }));

            }

        }

        /// <summary>
        /// Resets the keyword and unchecks every work type in the menu; it does not reload by
        /// itself.
        /// </summary>
        public void ClearCondition()
        {
            MyMenuSearchViewModel.KeyWord = "";
            foreach (var workType in MyMenuSearchViewModel.WorkTypeList)
                workType.IsChecked = false;
        }

        /// <summary>
        /// Clears the list and reloads catalogs plus all pages loaded so far, so scroll depth is
        /// kept after an external refresh.
        /// </summary>
        private void ReloadClassWorksBackNow()
        {
            MyWorksList.Clear();
            AsyncLoadWorks(_loadMsg, catalogId, false, true);
        }

        /// <summary>
        /// 此为重载刷新 
        /// </summary>
        /// <param name="catalog">目录对象</param>
        /// <param name="clear">是否清空当前列表</param>
        public void ReloadClassWorks(ClassGalleryLevelInfo catalog = null, bool clear = true)
        {
            // Clearing is marshalled to the dispatcher and also resets the select-all button.
            if (clear)
            {
                DispatcherInvoke(() =>
                {
                    MyWorksList.Clear();
                    BtnSelectAll = true;
                });
            }

            // A given catalog becomes the selection and sets catalogId and catalogName, which the
            // search condition and detail view read.
            if (catalog != null)
            {
                SelectCatalog = catalog;
                catalogId = catalog.Id;
                catalogName = catalog.Name;
            }
            // Every reload starts again at page 1.
            ResourcePaperInfo.PageIndex = 1;

            RefreshSearchConditon();
            // An empty tree is fetched first. Otherwise the selected catalog is highlighted and
            // its ancestors are expanded in the existing tree.
            if (!PersonalGalleryLevelInfoList.Any())
            {
                GetPersonalCatalog();
            }
            else if (SelectCatalog != null)
            {
                SetSelectAndExpanded(PersonalGalleryLevelInfoList, SelectCatalog);
            }
            // The list request is asynchronous; results arrive in SearchResouceCallBack.
            SearchResource();
        }

        /// <summary>
        /// 初始化班级作品库数据
        ///</summary>
        public void InitClassData()
        {
            RefreshSearchConditon();
            GetPersonalCatalog();
            SearchResource();
        }


        /// <summary>
        /// Sends an asynchronous list request for the current page. It stores the catalog id in the
        /// field so the callback can filter catalogs against it.
        /// </summary>
        public void SearchResource()
        {
            GetPicAndCatalogReq reqData = new GetPicAndCatalogReq();
            id = "0";
            if (SelectCatalog != null)
                id = SelectCatalog.Id;
            else
            {
                catalogId = "0";
                catalogName = "个人作品";
            }
            reqData.catalogId = id;
            reqData.catalogType = "2";
            reqData.resourceType = _loadMsg.ResxTypes;//类型
            reqData.name = _loadMsg.KeyWord;//关键字
            reqData.endTime = _loadMsg.EndTime;//结束时间
            reqData.startTime = _loadMsg.StartTime;
            reqData.dateRange = _loadMsg.dateRange;
            reqData.pageNum = ResourcePaperInfo.PageIndex.ToString();
            reqData.numPerPage = ResourcePaperInfo.PageSize;
            var jsonService =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            // Unlike AsyncLoadWorks, this overload returns immediately and passes the result to
            // the callback.
            jsonService.GetJsonData(reqData, new Action<bool, GetPicAndCatalogResp, Exception>(SearchResouceCallBack), true);

        }
        /// <summary>
        /// Handles the list response. It holds back sub-catalogs beyond 50, appends new works and,
        /// at the root, appends the share folder. A failed result leaves the list unchanged.
        /// </summary>
        private void SearchResouceCallBack(bool result, GetPicAndCatalogResp resp, Exception ex)
        {
            if (result)
            {
                // Reset outside the dispatcher call, before the catalogs of this response are
                // collected.
                catalogIndex = 0;
                tempMyCatalogList.Clear();
                this.DispatcherInvoke(() =>
                {
                    if (resp.pictureCatalogList != null)
                    {
                        foreach (var catalog in resp.pictureCatalogList)
                        {
                            if ((MyWorksList.Count < 1 || !MyWorksList.Any(o => o.Id.Equals(catalog.catalogId))) &&
                                catalog.parentCatalogId == id)
                            {
                                var classWorkItem = CommonHelper.DataDeal(null, _loadMsg.CatalogId, true, catalog);
                                tempMyCatalogList.Add(classWorkItem);
                            }
                        }
                    }
                    // Shows up to 50 catalogs; the rest stay in tempMyCatalogList for
                    // PagEndAction.
                    for (int i = 0; i < catalogSize; i++)
                    {
                        if (!(tempMyCatalogList.Count > 0))
                        {
                            break;
                        }
                        _myWorksList.Add(tempMyCatalogList[0]);
                        tempMyCatalogList.RemoveAt(0);
                        catalogIndex++;
                    }

                    if (resp.pictureInfoList != null)
                    {
                        foreach (PictureInfo pictureInfo in resp.pictureInfoList)
                        {
                            if ((MyWorksList.Count < 1 || !MyWorksList.Any(o => o.Id.Equals(pictureInfo.picId))))
                            {
                                ClassWorkItem picInfo = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                _myWorksList.Add(picInfo);
                            }
                        }
                        int.TryParse(resp.totalPicNum, out totalNum);
                    }

                    // Only the root view, with no catalog selected, gets the share folder entry at
                    // the end of the list.
                    if (SelectCatalog == null)
                    {
                        var shareFolderData = new ClassWorkItem
                        {
                            Id = "myShare",
                            CatalogId = "myShare",
                            Name = "我的共享",
                            ParentCatalogId = "0",
                            CatalogName = "我的共享",
                            isDefault = "2",
                            IsCatalog = true,
                            ResourceType = WorksFileTypes.WorksCatalog
                        };
                        _myWorksList.Add(shareFolderData);
                    }
                    MyWorksList = _myWorksList;
                });

            }
        }
        /// <summary>
        /// 找到父级目录
        /// </summary>
        /// <param name="catalogList">树形菜单数据</param>
        /// <returns></returns>
        public ClassGalleryLevelInfo FindParentCatalog(ObservableCollection<ClassGalleryLevelInfo> catalogList)
        {
            foreach (var gLevelInfo in catalogList)
            {
                if (gLevelInfo.Id == SelectCatalog.ParentCatalogid)
                {
                    return gLevelInfo;
                }
                if (gLevelInfo.ChildLevelList != null && gLevelInfo.ChildLevelList.Count > 0)
                {
                    ClassGalleryLevelInfo catalogInfo = FindParentCatalog(gLevelInfo.ChildLevelList);
                    if (catalogInfo != null)
                        return catalogInfo;
                }
            }
            return null;
        }


        /// <summary>
        /// 时间过滤器发生改变回调
        /// </summary>
        /// <param name="obj"></param>
        private void DateTypeChangedCallback(CommboDataModel obj)
        {
            // The new date replaces the stored filter before the reload, so RefreshSearchConditon
            // picks it up.
            selectedDate = obj;
            ReloadClassWorks();
        }

        private void MyMenuSearchViewModel_SearchConditonChanged()
        {
            ReloadClassWorks();
        }

        /// <summary>
        /// Asks the server to create a catalog with the localized default name. On success it marks
        /// the view as root and returns the new id; on failure it returns an empty string.
        /// </summary>
        private string InitPicCatalog()
        {
            string errMsg;
            PrivateInitPicCatalogReq reqData = new PrivateInitPicCatalogReq();
            PrivateInitPicCatalogResp resp = new PrivateInitPicCatalogResp();
            reqData.catalogName = LanguageFactory.GetStringByKey("GlobalLanguage_Default");
            var jsonService =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<PrivateInitPicCatalogReq, PrivateInitPicCatalogResp>();
            var result = jsonService.GetJsonData(reqData, out resp, out errMsg, true);
            if (result)
            {
                IsRootCatalog = true;
                return resp.catalogId;
            }
            return "";
        }

        /// <summary>
        /// 树形菜单数据绑定
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private List<ClassGalleryLevelInfo> Bind(ObservableCollection<ClassGalleryLevelInfo> nodeList)
        {
            var treemenu = new List<ClassGalleryLevelInfo>();
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (string.IsNullOrEmpty(nodeList[i].ParentCatalogid) || nodeList[i].ParentCatalogid.Equals("0"))
                {
                    // Each root overwrites catalogId and catalogName, so the last root in the list
                    // wins.
                    catalogId = nodeList[i].Id;
                    catalogName = nodeList[i].Name;
                    treemenu.Add(nodeList[i]);
                }
                else
                {
                    var nodeInfo = FindDownward(nodeList, nodeList[i].ParentCatalogid);
                    if (nodeInfo != null)
                    {
                        if (nodeInfo.ChildLevelList == null)
                            nodeInfo.ChildLevelList = new ObservableCollection<ClassGalleryLevelInfo>();
                        nodeInfo.ChildLevelList.Add(nodeList[i]);
                        // A node that receives a child is no longer a leaf, so the tree can show
                        // it as expandable.
                        nodeInfo.isLeaf = false;
                    }
                }
            }
            return treemenu;
        }

        /// <summary>
        /// Depth-first search by Id through the given nodes and their children. It returns the
        /// first match, or null for a null list or no match.
        /// </summary>
        private ClassGalleryLevelInfo FindDownward(ObservableCollection<ClassGalleryLevelInfo> nodeList,
                                                  string parentCatalogid)
        {
            if (nodeList == null)
                return null;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Id == parentCatalogid) return nodeList[i];
                ClassGalleryLevelInfo nodeInfo = FindDownward(nodeList[i].ChildLevelList, parentCatalogid);
                if (nodeInfo != null)
                    return nodeInfo;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search by Id. It selects and expands the match, then expands each ancestor
        /// as the recursion unwinds, so the match is visible. It returns whether a match was found.
        /// </summary>
        private bool SetSelectAndExpanded(ObservableCollection<ClassGalleryLevelInfo> catalogList, ClassGalleryLevelInfo selectCatalog)
        {
            foreach (var gLevel in catalogList)
            {
                if (gLevel.Id == selectCatalog.Id)
                {
                    gLevel.IsSelected = true;
                    gLevel.IsExpanded = true;
                    return true;
                }

                if (gLevel.ChildLevelList != null && gLevel.ChildLevelList.Count > 0)
                {
                    bool result = SetSelectAndExpanded(gLevel.ChildLevelList, selectCatalog);
                    if (result)
                    {
                        gLevel.IsExpanded = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as SetSelectAndExpanded, but it only deselects and collapses the matched
        /// node and leaves its ancestors expanded.
        /// </summary>
        public bool SetSelectAndGathered(ObservableCollection<ClassGalleryLevelInfo> catalogList, ClassGalleryLevelInfo selectCatalog)
        {
            foreach (var gLevel in catalogList)
            {
                if (gLevel.Id == selectCatalog.Id)
                {
                    gLevel.IsSelected = false;
                    gLevel.IsExpanded = false;
                    return true;
                }
                else
                {
                    if (gLevel.ChildLevelList != null && gLevel.ChildLevelList.Count > 0)
                    {
                        bool result = SetSelectAndGathered(gLevel.ChildLevelList, selectCatalog);
                        if (result)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the menu filters, the date filter and the current catalog into the shared search
        /// condition. Every load calls it before building its request.
        /// </summary>
        private void RefreshSearchConditon()
        {
            _loadMsg.KeyWord = MyMenuSearchViewModel.KeyWord;
            // Selected type ids are joined with commas; for example, ids 1 and 3 become "1,3", and
            // no selection gives an empty string.
            _loadMsg.ResxTypes = string.Join(",", MyMenuSearchViewModel.SelectedWorkTypeId.ToArray());

            if (selectedDate != null)
            {
                // Date value 6 maps to dateRange "3" and every other value to "4". int.Parse
                // throws if the value is not numeric.
                if (int.Parse(selectedDate.Value) == 6)
                    _loadMsg.dateRange = "3";
                else
                    _loadMsg.dateRange = "4";
                _loadMsg.StartTime = CommonHelper.GetDataTypeStartTimes((RalmeNix.CommonUIControl.QueryControl.GetDataDateType)int.Parse(selectedDate.Value));
            }
            // The end time is always the end of the current day from the system time service, for
            // example 23:59:59 of today.
            _loadMsg.EndTime = timeService.GetNow().ToString("yyyy-MM-dd 23:59:59");
            _loadMsg.CatalogId = catalogId;
            _loadMsg.ClassId = "";
        }

        public void ShowMsg(string msg)
        {
            MsgBoxService.ShowPopupMsg(msg, true);
        }

        /// <summary>
        /// 进入文件夹层级
        /// </summary>
        /// <param name="wModel"></param>
        internal void OpenFolder(ClassWorkItem wModel)
        {
            // Converts a catalog row from the list into a tree catalog and reloads with it, so
            // opening a folder behaves like selecting it in the tree.
            var cGmodel = CommonHelper.ClassWorkToCatalog(wModel);
            ReloadClassWorks(cGmodel);
        }

    }
}
