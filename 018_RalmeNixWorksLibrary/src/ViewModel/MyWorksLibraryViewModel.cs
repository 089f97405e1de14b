/*
 * Loads one folder's subfolders and works into MyWorksTList page by page, and opens folders and
 * work details. WorkerOnDoWork sends one request for the folder in CatalogId and, on the
 * dispatcher, buffers matching subfolders in tempMyCatalogList and releases them into the list
 * until catalogIndex reaches catalogSize; it then appends works that are not yet listed and
 * updates TotalNum. SearchResource starts a fresh load or appends the next page, PagEndAction
 * releases more buffered folders and asks for another page, and the refresh message refetches
 * every page seen so far in one request. OpenFolder records the new folder in _parentCatalogId and
 * reloads this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.WorksLibrary.ViewModel;
using AddinService.Model.Pagination;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.JsonModel.WorksLibrary.privateGetPicCatalog;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;
using RalmeNix.WorksLibrary.Helper;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.TeachCenter;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.WorksLibrary.Service;
using System.ComponentModel;
using RalmeNix.Core;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.GlobalLanguage;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.WorksLibrary;
using RalmeNix.WorksLibrary.View;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 我的作品列表
    /// </summary>
    public class MyWorksLibraryViewModel : WorksLibraryViewModelBase
    {
        private int _totalNum;
        /// <summary>
        /// Gets or sets the total num.
        /// </summary>
        /// <value>The total num.</value>
        public int TotalNum
        {
            get
            {
                return _totalNum;
            }
            set
            {
                _totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// 文件夹临时存储(已经展示过的文件夹，用以作为文件夹展示加载数据)
        /// </summary>
        private ObservableCollection<ClassWorkItem> tempMyCatalogList = new ObservableCollection<ClassWorkItem>();
        /// <summary>
        /// Limits how many buffered folders the first load after a reset shows, because
        /// catalogIndex counts from zero, and how many each PagEndAction call releases.
        /// </summary>
        const int catalogSize = 50;//制定一下初始文件夹的数量(文件夹数量小)
        /// <summary>
        /// Number of folders moved into MyWorksTList since the last reset; because folders sit at
        /// the front of the list, it is also the insert position for the next released folder.
        /// </summary>
        private int catalogIndex = 0;//文件夹显示位置
        /// <summary>
        /// 文件夹与作品集
        /// </summary>
        private ObservableCollection<ClassWorkItem> _myWorksTList;
        /// <summary>
        /// wy:0628_文件夹与作品集集合，新建文件夹
        /// </summary>
        public ObservableCollection<ClassWorkItem> MyWorksTList
        {
            get
            {
                return _myWorksTList ?? (_myWorksTList = new ObservableCollection<ClassWorkItem>());
            }
            set
            {
                _myWorksTList = value;
                RaisePropertyChanged("MyWorksTList");
            }
        }

        /// <summary>
        /// 首次进入，父文件夹ID为0
        /// </summary>
        public List<string> _parentCatalogId = new List<string>();

        /// <summary>
        /// 初始化
        /// </summary>
        public MyWorksLibraryViewModel()
        {
            // The root id "0" starts the folder path; OpenFolder appends each folder it opens.
            _parentCatalogId.Add("0");
            // Teacher mode holds only in the TEA environment with IsAnweModel false, and it is
            // fixed at construction.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TEA && !ContextService.AddInDataCtx.IsAnweModel;
        }
        
        /// <summary>
        /// 初始化
        /// </summary>
        public MyWorksLibraryViewModel(string catalogId)
        {
            CatalogId = catalogId;
            // The given folder is both the current folder and the first entry of the path.
            _parentCatalogId.Add(catalogId);
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TEA && !ContextService.AddInDataCtx.IsAnweModel;
        }

        #region 方法
        public void Register()
        {
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Removing the subscription first keeps repeated Register calls from attaching
            // duplicate handlers.
            msg.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
            // A refresh message reloads with more set, so all pages loaded so far are fetched
            // again in a single request.
            msg.Register(WorksLibraryMsg.MSG_RefleshMsg, () => SearchResourceBackNow(), this);
        }

        public void UnRegister()
        {
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
        }

        ObservableCollection<IWorksModelBase> _myWorksList = null;
        /// <summary>
        /// wy:0628_作品集列表(仅展示作品非文件夹)（垂直滚动）
        /// </summary>
        public ObservableCollection<IWorksModelBase> MyWorksList
        {
            get
            {
                return _myWorksList ?? (_myWorksList = new ObservableCollection<IWorksModelBase>());
            }
            set
            {
                _myWorksList = value;
                RaisePropertyChanged("MyWorksList");
            }
        }

        public string _CatalogId = "0";
        /// <summary>
        /// 当前文件夹Json数据条件
        /// </summary>
        public string CatalogId
        {
            get
            {
                return _CatalogId;
            }
            set
            {
                _CatalogId = value;
                RaisePropertyChanged("CatalogId");
            }
        }

        /// <summary>
        /// 是否老师操作模式（有老师模式，则打开作品详情界面支持评价功能）
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 初始化文件夹与作品集,获取初始化文件夹ID,1.Json数据
        /// </summary>
        /// <returns>初始化成功后返回文件夹ID</returns>
        private string InitPicCatalog()
        {
            // Sends a request that carries the localized default folder name and returns the
            // catalogId from the response, or an empty string when the call fails.
            string resultMsg;
            PrivateInitPicCatalogReq initCatalogReq = new PrivateInitPicCatalogReq();
            PrivateInitPicCatalogResp initCatalogResp = new PrivateInitPicCatalogResp();
            initCatalogReq.catalogName = LanguageFactory.GetStringByKey("GlobalLanguage_Default");//"默认";
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PrivateInitPicCatalogReq, PrivateInitPicCatalogResp>();
            if (service.GetJsonData(initCatalogReq, out initCatalogResp, out resultMsg, true))
            {
                return initCatalogResp.catalogId;
            }
            else
                return "";
        }

        readonly BackgroundWorker _worker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };//加载异步线程

        /// <summary>
        /// Gets the resource list data.
        /// </summary>
        /// <param name="isAdd"></param>
        public void SearchResource(bool isAdd = false)
        {
            // A fresh search resets the folder counter, the buffer and the list; with isAdd the
            // existing items stay, and WorkerOnDoWork appends only the next page's works and skips
            // folders.
            if (!isAdd)
            {
                catalogIndex = 0;
                tempMyCatalogList.Clear();
                MyWorksTList.Clear();
            }

            WorkerOnDoWork(isAdd, false);
        }

        /// <summary>
        /// Gets the resource list data.
        /// </summary>
        private void SearchResourceBackNow()
        {
            // Clears like a fresh search but requests every page up to PageIndex at once, so the
            // list regains its length after a refresh.
            catalogIndex = 0;
            tempMyCatalogList.Clear();
            MyWorksTList.Clear();
            WorkerOnDoWork(false, true);
        }

        private void WorkerOnDoWork(bool isAdd = false, bool more = false)
        {
            string resultMsg;
            GetPicAndCatalogResp getPicResp;
            GetPicAndCatalogReq getPicReq = new GetPicAndCatalogReq();
            // The id is read into a local once, so the dispatcher code matches the response
            // against the folder that was requested, even if CatalogId changes in between.
            string id = "0";
            id = CatalogId;
            getPicReq.catalogId = id;
            getPicReq.catalogType = "2";
            getPicReq.resourceType = null;
            getPicReq.name = "";
            getPicReq.dateRange = "0";
            // With more set, one large page is requested: PageIndex 3 and PageSize "20" send
            // pageNum "1" and numPerPage "60".
            if (more)
            {
                getPicReq.pageNum = "1";
                getPicReq.numPerPage = (ResourcePaperInfo.PageIndex * StringUtils.ToInt(ResourcePaperInfo.PageSize)).ToString();
            }
            else
            {
                getPicReq.pageNum = ResourcePaperInfo.PageIndex.ToString();
                getPicReq.numPerPage = ResourcePaperInfo.PageSize;
            }
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            // A failed call changes nothing and shows no message.
            if (service.GetJsonData(getPicReq, out getPicResp, out resultMsg, true))
            {
                DispatcherInvoke(() =>
                {
                    if (!isAdd)
                    {
                        if (getPicResp.pictureCatalogList != null)
                        {
                            foreach (var catalog in getPicResp.pictureCatalogList)
                            {
                                // Only folders whose parent is the requested folder and that are
                                // not already in MyWorksTList are buffered; the duplicate check
                                // does not look at the buffer itself.
                                if (catalog.parentCatalogId == id && !MyWorksTList.Any(o => o.Id.Equals(catalog.catalogId)))
                                {
                                    var w = CommonHelper.DataDeal(null, id, true, catalog);
                                    tempMyCatalogList.Add(w);//文件夹进行存储
                                }
                            }
                        }

                        // Buffered folders move to the end of the list until catalogIndex reaches
                        // catalogSize; with 70 buffered after a reset, 50 are shown and 20 wait
                        // for PagEndAction.
                        while (catalogIndex < catalogSize)
                        {
                            if (!(tempMyCatalogList.Count > 0))
                                break;

                            MyWorksTList.Add(tempMyCatalogList[0]);
                            tempMyCatalogList.RemoveAt(0);
                            catalogIndex++;
                        }
                    }

                    if (getPicResp.pictureInfoList != null)
                    {
                        foreach (var pictureInfo in getPicResp.pictureInfoList)
                        {
                            // Works already listed under the same Id are skipped, so refetching
                            // overlapping pages adds no duplicates.
                            if (!MyWorksTList.Any(o => o.Id.Equals(pictureInfo.picId)))
                            {
                                // Works are marked as being in the root folder only when the
                                // requested id is "0".
                                bool isMyFolder = id == "0" ? true : false;
                                var wPic = CommonHelper.DataDeal(pictureInfo, id, isMyFolder, null);
                                MyWorksTList.Add(wPic);
                            }
                        }

                        // TotalNum comes from totalPicNum and is updated only when pictureInfoList
                        // is present.
                        TotalNum = StringUtils.ToInt(getPicResp.totalPicNum);
                    }

                    // Assigning the same instance again raises MyWorksTList's change notification.
                    MyWorksTList = MyWorksTList;

                });
            }
        }

        /// <summary>
        /// 打开文件夹
        /// </summary>
        /// <param name="wModel"></param>
        internal void OpenFolder(ClassWorkItem wModel)
        {
            ClassGalleryLevelInfo classGalleryLevelInfo = CommonHelper.ClassWorkToCatalog(wModel);

            // Resetting to page one and switching CatalogId before the reload make the list show
            // the opened folder's content instead of the parent's.
            ResourcePaperInfo.PageIndex = 1;
            CatalogId = classGalleryLevelInfo.Id;
            _parentCatalogId.Add(classGalleryLevelInfo.Id);

            SearchResource(false);
        }

        /// <summary>
        /// 根据传进来的参数及当前的资源类型参数组合成所打开作品的参数
        /// </summary>
        /// <param name="obj"></param>
        internal void OpenWorks(ClassWorkItem obj)
        {
            ClassWorkItem wModel = obj as ClassWorkItem;
            // Nothing further happens unless OpenWorkShowView reports that the work should open.
            bool isOpen = CommonHelper.OpenWorkShowView(wModel);
            if (isOpen)
            {
                int Index = CommonHelper.CalcWorkInWorksIndex(MyWorksTList, wModel, ResourcePaperInfo.PageSize);
                // Page count rounded up: TotalNum 45 with PageSize "20" leaves remainder 5, so
                // lastPage is 2 + 1 = 3, while TotalNum 40 gives exactly 2.
                int lastPage = TotalNum % StringUtils.ToInt(ResourcePaperInfo.PageSize) == 0 ? TotalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) : TotalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) + 1;
   
                // WorksCount is the number of listed items that are not folders; the date bounds
                // are empty because this list sends dateRange "0".
                WorkDetailParam param = new WorkDetailParam()
                {
                    DateRange = "0",//日期范围
                    CatalogType = "2",
                    PageSize = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                    PageIndex = Index,
                    AllPage = lastPage,
                    CatalogId = CatalogId,
                    PicId = wModel.Id,
                    FileSortOrder = "4",//作品集--按照最新排序 
                    ViewTypeDetail = "list",//传入列表页或者详情，是否加载详情界面局部刷新（除删除命令）
                    WorksCount = MyWorksTList.Count(e => e.ResourceType != RalmeNix.JsonModel.WorksLibrary.WorksFileTypes.WorksCatalog).ToString(),
                    StartTime = "",
                    EndTime = "",
                    IsNotMySelf = "1",
                    ResxTypes = ""
                };

                ResourceInfo info = new ResourceInfo() { AddInfo = new ResourceAddInfo() };
                info.AddInfo.Reserve = param;
                WorkEvaluateDetail workEvaluateDetail = new WorkEvaluateDetail(info);
                // The detail view is opened through the teach center service's LoadMedia at low
                // level.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(workEvaluateDetail,
                    null,
                    ResourceJoint.MEDC,
                    LanguageFactory.GetStringByKey("WorksLibrary_WorksDetail"), 
                    ResourceLevel.Low);
            }
        }

        /// <summary>
        /// 滚动到底部
        /// </summary>
        public void PagEndAction()
        {
            int pageSize;
            // A PageSize that does not parse leaves pageSize at 0, so results is 0.
            int.TryParse(ResourcePaperInfo.PageSize, out pageSize);
            // Number of works the loaded pages can hold: PageIndex 2 with PageSize "20" gives 40.
            int results = ResourcePaperInfo.PageIndex * pageSize;
            if (tempMyCatalogList.Count > 0)
            {
                for (int i = 0; i < catalogSize; i++)
                {
                    if (!(tempMyCatalogList.Count > 0))
                        break;

                    // Buffered folders go in at catalogIndex, after the folders already shown and
                    // before the works, at most catalogSize per call.
                    _myWorksTList.Insert(catalogIndex, tempMyCatalogList[0]);
                    tempMyCatalogList.RemoveAt(0);
                    catalogIndex++;
                }
                RaisePropertyChanged("MyWorksTList");
            }

            // Stops when every work is already listed, or when TotalNum is below what the loaded
            // pages can hold: TotalNum 35 with PageIndex 2 and PageSize 20 gives results 40, so no
            // further page is requested.
            if (MyWorksTList.Count(e => e.ResourceType != RalmeNix.JsonModel.WorksLibrary.WorksFileTypes.WorksCatalog) >= TotalNum || TotalNum < results)
                return;
            // Otherwise the next page is fetched and its works are appended without clearing.
            ResourcePaperInfo.PageIndex++;
            SearchResource(true);
        }

        /// <summary>
        /// 每页20根据已获取的DB的总数据进行显示
        /// </summary>
        public void LoadMoreWorks(bool haveExculeSearchResource = true)
        {
            int pageSize;
            if (int.TryParse(ResourcePaperInfo.PageSize, out pageSize))
            {
                // The slice covers pageSize × (PageIndex − 1) up to pageSize × PageIndex, capped
                // at WorksList.Count; PageIndex 2, PageSize 20 and 30 items copy indexes 20
                // through 29.
                int startNum = pageSize * (ResourcePaperInfo.PageIndex - 1);
                int endNum = pageSize * ResourcePaperInfo.PageIndex < WorksList.Count ? pageSize * ResourcePaperInfo.PageIndex : WorksList.Count;
                DispatcherInvoke(() =>
                    {
                        for (int i = startNum; i < endNum; i++)
                        {
                            MyWorksList.Add(WorksList[i]);
                        }

                        // OrderBy is stable, so items with the same ResourceType keep their order,
                        // and a new collection replaces MyWorksList.
                        var orderInfo = MyWorksList.OrderBy(o => o.ResourceType);
                        var list = new List<IWorksModelBase>();

                        foreach (var item in orderInfo)
                        {
                            list.Add(item);
                        }

                        MyWorksList = new ObservableCollection<IWorksModelBase>(list);
                        RaisePropertyChanged("MyWorksList");
                    });

                // When fewer than a page of items lies beyond the slice, SearchResource(false)
                // resets and reloads MyWorksTList; with 30 items and endNum 30, nothing remains,
                // so it runs.
                if (haveExculeSearchResource && WorksList.Count - endNum < pageSize)
                {
                    SearchResource(false);
                }
            }
        }

        /// <summary>
        /// 文件夹
        /// </summary>
        protected override void OpenCatalog(ClassPictureCatalog classPictureCatalog)
        {
            // The subfolder opens as a new MyWorksLibraryView for its catalogId, titled with the
            // localized library name plus the folder name, instead of reloading this instance as
            // OpenFolder does.
            var view = new MyWorksLibraryView(classPictureCatalog.catalogId);
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(view, null, ResourceJoint.ANWE, Language.LanguageFactory.GetStringByKey("GlobalLanguage_WorksLibrary") + classPictureCatalog.Name, ResourceLevel.Low);

        }

        #endregion


    }
}
