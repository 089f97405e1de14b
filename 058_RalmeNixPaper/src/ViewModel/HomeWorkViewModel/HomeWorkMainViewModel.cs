/*
 * Backs a WPF panel that lists the homework in the current courseware chapter: papers (resource
 * type "2") and game exercises (type "19"). It pages through that list and acts on the item the
 * view has selected. List and record loads use the JSON data service with callbacks that run on
 * the UI dispatcher. Those callbacks then clear the one-shot flags IsSearch, IsGetMore and
 * IsGetRecordMore, so the view sets the flags and page indexes before it calls a loader. Delete,
 * publish and collect call the service synchronously, then reload the list or broadcast a refresh
 * message. A one-shot timer polls the server for the download status of queued items until each
 * one is reported finished or is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.JsonModel.Game.PublishGame;
using RalmeNix.JsonModel.Paper.AssignPaper;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.deleteTaskRecord;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.Paper.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.PublicBaseClass;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources;
using System.Timers;
using Timer = System.Timers.Timer;


namespace RalmeNix.Paper.ViewModel.HomeWorkViewModel
{
    /// <summary>
    /// The constructor does nothing, so every list, command and timer is created on first use. Most
    /// actions read SelectActivitieResourceInfo, which the view must set before it invokes them.
    /// </summary>
    public class HomeWorkMainViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Backing store for the bound list. A fresh load replaces this collection with a new
        /// instance; a load-more appends to the existing one.
        /// </summary>
        private ObservableCollection<ActivitieResourceInfo> _homeWorkList;

        /// <summary>
        /// The setter raises a change only when a different instance is assigned. Because of this,
        /// the callback assigns a new collection instead of clearing the old one, which makes the
        /// binding rebind.
        /// </summary>
        public ObservableCollection<ActivitieResourceInfo> HomeWorkList
        {
            get { return _homeWorkList; }
            set
            {
                if (_homeWorkList != value)
                {
                    _homeWorkList = value;
                    RaisePropertyChanged("HomeWorkList");
                }
            }
        }

        /// <summary>
        /// The item the view is acting on. Record loading, record deletion and both publish
        /// builders read it without a null check, so it must be set before those paths run.
        /// </summary>
        public ActivitieResourceInfo SelectActivitieResourceInfo { get; set; }
        
        /// <summary>
        /// Set by the view before ShowRecordDetail or DeleteRecord. ShowRecordDetail returns early
        /// when it is null; DeleteRecord reads its fields directly.
        /// </summary>
        public OutdatedCourseRecord SelectOutdatedCourseRecord { get; set; }
        
        public ObservableCollection<OutdatedCourseRecord> OutdatedCourseRecordList { get; set; }


        /// <summary>
        /// 是否查看共享列表
        /// </summary>
        private bool _isSelectShareHomeWork;

        /// <summary>
        /// Selects the shared tab when true and the personal tab when false. It decides the
        /// shareRange and searchKey sent, which page index is used, and which total count the
        /// callback updates. Its setter raises no change notification.
        /// </summary>
        public bool IsSelectShareHomeWork
        {
            get { return _isSelectShareHomeWork; }
            set { _isSelectShareHomeWork = value; }
        }


        /// <summary>
        /// 是否是搜索
        /// </summary>
        public bool IsSearch { get; set; }

        /// <summary>
        /// Empty-list panel for the normal list. The callback sets it together with
        /// SearchNodataVisible, and then collapses whichever one does not match IsSearch.
        /// </summary>
        private Visibility _nodataVisible = Visibility.Collapsed;

        /// <summary>
        /// 是否显示nodata view
        /// </summary>
        public Visibility NodataVisible
        {
            get { return _nodataVisible; }
            set
            {
                _nodataVisible = value;
                RaisePropertyChanged("NodataVisible");
            }
        }

        /// <summary>
        /// Empty-list panel shown only for a search that returned nothing.
        /// </summary>
        private Visibility _searchNodataVisible = Visibility.Collapsed;

        /// <summary>
        /// 搜索时是否显示无数据界面
        /// </summary>
        public Visibility SearchNodataVisible
        {
            get { return _searchNodataVisible; }
            set
            {
                _searchNodataVisible = value;
                RaisePropertyChanged("SearchNodataVisible");
            }
        }


        /// <summary>
        /// Text typed into the search box.
        /// </summary>
        private string _searchKey;

        /// <summary>
        /// Sent to the server only when IsSelectShareHomeWork is true. A search on the personal tab
        /// sends no key and just reloads the list.
        /// </summary>
        public string SearchKey
        {
            get { return _searchKey; }
            set
            {
                _searchKey = value;
                RaisePropertyChanged("SearchKey");
            }
        }

        /// <summary>
        /// 是否是滚屏加载
        /// </summary>
        public bool IsGetMore { get; set; }

        /// <summary>
        /// 是否是滚屏加载记录
        /// </summary>
        public bool IsGetRecordMore { get; set; }

        /// <summary>
        /// One-based page number of the personal list. GetHomeWorkList resets it to 1 on every
        /// non-paging load and sends it as it stands when IsGetMore is true, so the view must
        /// increment it before asking for more.
        /// </summary>
        private int _myHomeWorkpageIndex = 1;
        public int MyHomeWorkpageIndex
        {
            get { return _myHomeWorkpageIndex; }
            set
            {
                _myHomeWorkpageIndex = value;
                RaisePropertyChanged("MyHomeWorkpageIndex");
            }
        }

        /// <summary>
        /// One-based page number of the shared list, handled the same way as MyHomeWorkpageIndex.
        /// </summary>
        private int _shareHomeWorkpageIndex = 1;

        public int ShareHomeWorkpageIndex
        {
            get { return _shareHomeWorkpageIndex; }
            set
            {
                _shareHomeWorkpageIndex = value;
                RaisePropertyChanged("ShareHomeWorkpageIndex");
            }
        }

        /// <summary>
        /// Sent as the start value of a record request when IsGetRecordMore is true.
        /// DeleteTaskRecordCallBack resets it to 1, and the record callback copies it onto the
        /// selected item.
        /// </summary>
        private int _homeWorkRecordPageIndex = 1;

        public int HomeWorkRecordPageIndex
        {
            get { return _homeWorkRecordPageIndex; }
            set
            {
                _homeWorkRecordPageIndex = value;
                RaisePropertyChanged("HomeWorkRecordPageIndex");
            }
        }

        /// <summary>
        /// Filled from the server's totalCount string. The value is not paging state; the view can
        /// compare it with the loaded count to decide whether more pages exist.
        /// </summary>
        private int _myHomeWorkTotalNum;

        /// <summary>
        /// 私有作业总条数
        /// </summary>
        public int MyHomeWorkTotalNum
        {
            get { return _myHomeWorkTotalNum; }
            set
            {
                _myHomeWorkTotalNum = value;
                RaisePropertyChanged("MyHomeWorkTotalNum");
            }
        }

        /// <summary>
        /// Same as MyHomeWorkTotalNum, but updated only while the shared tab is selected.
        /// </summary>
        private int _shareHomeWorkTotalNum;

        /// <summary>
        /// 共享作业总条数
        /// </summary>
        public int ShareHomeWorkTotalNum
        {
            get { return _shareHomeWorkTotalNum; }
            set
            {
                _shareHomeWorkTotalNum = value;
                RaisePropertyChanged("ShareHomeWorkTotalNum");
            }
        }

        private int _homeWorkRecordTotalNum;

        /// <summary>
        /// 作业记录总条数
        /// </summary>
        public int HomeWorkRecordTotalNum
        {
            get { return _homeWorkRecordTotalNum; }
            set
            {
                _homeWorkRecordTotalNum = value;
                RaisePropertyChanged("HomeWorkRecordTotalNum");
            }
        }

        #endregion

        #region  命令

        /// <summary>
        /// Created on first read and reused after that, like the other two commands.
        /// </summary>
        private ICommand _searchCommand;

        /// <summary>
        /// Runs SearchHomeWork, which sets IsSearch and reloads the list with the current
        /// SearchKey.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new RelayCommand(SearchHomeWork));
            }
        }

        private ICommand _addExerciseCommand;

        /// <summary>
        /// Opens the new-paper editor through ExecuteExercise.
        /// </summary>
        public ICommand AddExerciseCommand
        {
            get { return _addExerciseCommand ?? (_addExerciseCommand = new RelayCommand(ExecuteExercise)); }
        }

        private ICommand _addGameExerciseCommand;

        /// <summary>
        /// Opens the game exercise editor through ExecuteGameExercise.
        /// </summary>
        public ICommand AddGameExerciseCommand
        {
            get { return _addGameExerciseCommand ?? (_addGameExerciseCommand = new RelayCommand(ExecuteGameExercise)); }
        }
        #endregion

        #region consutor 构造方法

        /// <summary>
        /// Nothing loads here. The view must call GetHomeWorkList, for example after it has chosen
        /// a tab.
        /// </summary>
        public HomeWorkMainViewModel()
        {

        }

        #endregion

       #region 搜索作业
        /// <summary>
        /// 搜索
        /// </summary>
        public void SearchHomeWork()
        {
            // In offline mode the method shows a prompt and returns without touching IsSearch or
            // the list.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线版不能使用此功能
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
                return;
            }
            // The callback reads this flag to decide which empty panel to show, then clears it.
            IsSearch = true;
            GetHomeWorkList();
        }

        /// <summary>
        /// 获取产品作业信息请求定义
        /// </summary>
        public void GetHomeWorkList()
        {
            // With no courseware open, no request is sent. IsSearch and IsGetMore keep their
            // values until some later callback clears them.
            if (ContextService.AddInDataCtx.CurrentCourseware == null)
                return;
            var getActivitieResourceListReq = new GetActivitieResourceListReq();
            getActivitieResourceListReq.chapterId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            // Defaults to the personal list and is overwritten below when the shared tab is
            // selected.
            getActivitieResourceListReq.shareRange = "1";//个人创建的
            getActivitieResourceListReq.visitFlag = "0";//非访客模式
            getActivitieResourceListReq.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
            // Only the shared query is filtered by keyword and widened to shareRange "2,9".
            if (IsSelectShareHomeWork)
            {
                getActivitieResourceListReq.searchKey = SearchKey;
                getActivitieResourceListReq.shareRange = "2,9";//查询共享作业
            }
            // Newest items come first, sorted by lastUpdateTime in descending order, so a page
            // number always refers to a position in that order.
            var orderMethodList = new List<OrderMethod>();
            orderMethodList.Add(new OrderMethod(){field = "lastUpdateTime",Method = "DESC"});
            getActivitieResourceListReq.orderMethodList = orderMethodList;
            var searchConditionList = new List<SearchCondition>();
            // Only resource types 2 (paper) and 19 (game exercise) are requested. The same two
            // codes pick the branches in Push, Delete, Browser and Collect.
            searchConditionList.Add(new SearchCondition()
            {
                key = "resourcesType",
                value = "2,19",
                @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In)
            });
            getActivitieResourceListReq.searchConditionList = searchConditionList;
            // Five items per page. pageNo stays "1" unless IsGetMore is set.
            getActivitieResourceListReq.pagination = new Pagination(){numPerPage = "5",pageNo = "1"};
            // A fresh load resets only the current tab's index. For example, with the shared tab
            // at page 3, a search sets ShareHomeWorkpageIndex to 1, requests page 1, and leaves
            // MyHomeWorkpageIndex as it was.
            if (!IsGetMore)
            {
                if (IsSelectShareHomeWork)
                {
                    ShareHomeWorkpageIndex = 1;
                }
                else
                {
                    MyHomeWorkpageIndex = 1;
                }
            }
            // The personal index is written first and then replaced by the shared index when that
            // tab is selected. For example, with the shared tab selected, MyHomeWorkpageIndex 2
            // and ShareHomeWorkpageIndex 4, the request asks for page "4".
            if (IsGetMore)
            {
                getActivitieResourceListReq.pagination.pageNo = MyHomeWorkpageIndex.ToString();
                if (IsSelectShareHomeWork)
                {
                    getActivitieResourceListReq.pagination.pageNo = ShareHomeWorkpageIndex.ToString();
                }
            }
            // Asynchronous: this returns at once, and GetHomeWorkListCallBack applies the result
            // later.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetActivitieResourceListReq, GetActivitieResourceListResp>().GetJsonData(getActivitieResourceListReq,GetHomeWorkListCallBack);
        }

        /// <summary>
        /// Applies a list page. On a fresh load the list is rebuilt; on a load-more the page is
        /// appended. The empty panels and totals are updated along the way.
        /// </summary>
        private void GetHomeWorkListCallBack(bool result, GetActivitieResourceListResp obj, Exception ex)
        {
            // The list is bound to the UI, so every change is made on the dispatcher thread.
            DispatcherUtils.Invoke(() =>
            {
                // The first callback may find no collection yet; this guarantees one exists before
                // the append loop runs.
                if (HomeWorkList == null)
                {
                    HomeWorkList =new ObservableCollection<ActivitieResourceInfo>();
                }
                // For a fresh load, the collection is dropped and a new one is assigned. This
                // raises two change notifications, and the final one carries an empty collection
                // that the loop fills.
                if (!IsGetMore)
                {
                    if (HomeWorkList != null)
                    {
                        HomeWorkList = null;
                        HomeWorkList = new ObservableCollection<ActivitieResourceInfo>();
                    }
                }
                // Both panels use the same test, so a failed call (obj null) counts as empty. On a
                // load-more that returns nothing, a panel is shown even though earlier pages stay
                // in the list.
                NodataVisible = obj == null || obj.resourceList == null || obj.resourceList.Count < 1 ? Visibility.Visible : Visibility.Collapsed;
                SearchNodataVisible = obj == null || obj.resourceList == null || obj.resourceList.Count < 1 ? Visibility.Visible : Visibility.Collapsed;
                // For example, a search that returns no rows leaves SearchNodataVisible Visible
                // and NodataVisible Collapsed; a normal load with no rows does the reverse.
                if (IsSearch)
                {
                    NodataVisible = Visibility.Collapsed;
                }
                else
                {
                    SearchNodataVisible = Visibility.Collapsed;
                }
                // Both flags are cleared whatever the result, so each paging or search request
                // needs its flag set again.
                IsSearch = false;
                IsGetMore = false;
                // On failure the list stays empty after a fresh load, or unchanged after a
                // load-more.
                if (result)
                {
                    if (obj != null && obj.resourceList != null)
                    {
                        int num;
                        // totalCount arrives as a string. If it cannot be parsed, the previous
                        // total is kept.
                        var isOk = int.TryParse(obj.totalCount, out num);
                        if (IsSelectShareHomeWork)
                        {
                            if (isOk)
                            {
                                // The setter raises on every assignment, so listeners see the
                                // value go to 0 and then to the parsed count.
                                ShareHomeWorkTotalNum = 0;
                                ShareHomeWorkTotalNum = num;
                            }
                        }
                        else
                        {
                            if (isOk)
                            {
                                MyHomeWorkTotalNum =0;
                                MyHomeWorkTotalNum = num;
                            }
                        }
                        // Items are appended in server order, which keeps the lastUpdateTime DESC
                        // order across pages.
                        foreach (var resource in obj.resourceList)
                        {
                            HomeWorkList.Add(resource);
                        }
                    }
                }
            });
        }
        #endregion

        #region 获取教学活动记录
        /// <summary>
        /// 获取教学记录列表
        /// </summary>
        public void GetRecordOfTeachingActivityList()
        {
            // Offline mode shows the same prompt as the other network actions and sends nothing.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
                return;
            }
            var req = new GetRecordOfTeachingActivityReq();
            // Only current records are requested; courseRecordType "2" is for a paper and becomes
            // "3" for a game exercise.
            req.isHistory = "0";
            req.courseRecordType = "2";//试卷
            // Dereferences the selected item without a check, so a selection is required.
            if (SelectActivitieResourceInfo.resourcesType == "19")
            {
                req.courseRecordType = "3";//游戏练习
            }
            // Three records per call. start is "1" unless IsGetRecordMore is set, in which case
            // HomeWorkRecordPageIndex is sent unchanged.
            req.count = "3";//默认每次取3条记录
            req.start = "1";//取的序号数，默认从1开始
            if (IsGetRecordMore)
            {
                req.start = HomeWorkRecordPageIndex.ToString();
            }
            // Records are looked up by the selected item's resourcesId.
            req.contentId = SelectActivitieResourceInfo.resourcesId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRecordOfTeachingActivityReq, GetRecordOfTeachingActivityResp>().GetJsonData(req, GetRecordOfTeachingActivityListCallBack);
        }

        /// <summary>
        /// Stores the records on the selected item itself, not on this view model. Because
        /// SelectActivitieResourceInfo is read when the callback runs, the records land on
        /// whichever item is selected at that moment.
        /// </summary>
        private void GetRecordOfTeachingActivityListCallBack(bool result,
            GetRecordOfTeachingActivityResp obj, Exception ex)
        {
            // The record list is bound from the item template, so it is changed on the dispatcher
            // thread.
            DispatcherUtils.Invoke(() =>
            {
                if (SelectActivitieResourceInfo.courseRecordOfTeacherList == null)
                {
                    SelectActivitieResourceInfo.courseRecordOfTeacherList = new ObservableCollection<OutdatedCourseRecord>();
                }
                // Like the homework list, a non-paging load assigns a fresh collection, and a
                // paging load appends to the existing one.
                if (!IsGetRecordMore)
                {
                    if (SelectActivitieResourceInfo.courseRecordOfTeacherList != null)
                    {
                        SelectActivitieResourceInfo.courseRecordOfTeacherList=null;
                        SelectActivitieResourceInfo.courseRecordOfTeacherList= new ObservableCollection<OutdatedCourseRecord>();
                    }
                }
                // Clears IsSearch as well as IsGetRecordMore, so a search flag left pending by an
                // earlier step does not survive a record load.
                IsSearch = false;
                IsGetRecordMore = false;
                if (result)
                {
                    if (obj != null && obj.courseRecordOfTeacherList != null)
                    {
                        // Setting 0 first makes the item raise a change even when the total has
                        // not changed.
                        SelectActivitieResourceInfo.RecordTotalNum = 0;
                        SelectActivitieResourceInfo.RecordTotalNum = obj.totalRecord;
                        // Copies the page index the view asked for, so the item carries its own
                        // paging position.
                        SelectActivitieResourceInfo.RecordPageIndex = HomeWorkRecordPageIndex;
                        foreach (var resource in obj.courseRecordOfTeacherList)
                        {
                            SelectActivitieResourceInfo.courseRecordOfTeacherList.Add(resource);
                        }
                        // An item counts as published ("1") once it has at least one record
                        // loaded, and "0" otherwise. This runs only when the response contained a
                        // record list.
                        SelectActivitieResourceInfo.publishStatus = SelectActivitieResourceInfo.courseRecordOfTeacherList.Count > 0 ? "1" : "0";
                    }
                }
            });
        }
        #endregion

        #region 教学活动动作
        /// <summary>
        /// 新增作业
        /// </summary>
        public void  ExecuteExercise()
        {
            // Offline mode blocks creating a paper; online, the editor opens as a modal dialog.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            { 
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
                return;
            }
            // Describes an empty paper to be created in edit mode in the paper environment, with
            // no existing resource.
            var data = new ResourceMetaType();
            data.TypeHot = HotType.CreateTestPaper; //作业编辑
            data.UageEnvironment = ResourceEnvironment.Paper;
            data.ShowType = ResourceShowType.Edit;

            // Dialogs are parented to the window supplied by OwnWindowService, or to the
            // application's main window when no service is set. The same choice is repeated in
            // each action below.
            Window owner = null;
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            else
            {
                owner = Application.Current.MainWindow;
            }
            // The "HomeWork" loader key selects the paper editor, as opposed to
            // "HomeWorkGameExercise" in ExecuteGameExercise.
            PlayerFactory.GetResourceLoader(data, "HomeWork").ShowAsDialog(owner, ResourceJoint.Fill, ResourceLevel.Validate, true);
        }

        /// <summary>
        /// 新增游戏练习
        /// </summary>
        public void ExecuteGameExercise()
        {
            // Same offline block as ExecuteExercise.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线版不能使用此功能
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
                return;
            }

            var data = new ResourceMetaType();
            data.TypeHot = HotType.CreateTestPaper;//游戏练习
            data.UageEnvironment = ResourceEnvironment.Paper;
            data.ShowType = ResourceShowType.Edit;
            var loaderKey = "HomeWorkGameExercise";

            Window owner = null;
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            else
            {
                owner = Application.Current.MainWindow;
            }
            // The paper and the game exercise share HotType.CreateTestPaper (the paper panel's new-paper branch); only the loader key
            // "HomeWorkGameExercise" tells the game editor apart.
            PlayerFactory.GetResourceLoader(data, loaderKey).ShowAsDialog(owner, ResourceJoint.Fill, ResourceLevel.Validate, true);
        }

        /// <summary>
        /// 查看作业记录
        /// </summary>
        public void ShowRecordDetail()
        {
            // Does nothing without a selected record. Otherwise it opens that record read-only in
            // browse mode through the OutdatedRecord flow.
            if (SelectOutdatedCourseRecord == null)
                return;

            // HtPaperCopyOrHomeWork tells the loader to treat this as a homework record rather
            // than a paper.
            var data = new ResourceInfo();
            data.TypeInfo = new ResourceTypeInfo()
            {
                TypeHot = HotType.HtPaperCopyOrHomeWork,
                FileExtension = "",
                TypeFile = FormatType.Custom
            };
            // Passes the whole record object through Reserve for the loader to read.
            data.AddInfo = new ResourceAddInfo()
            {
                Reserve = SelectOutdatedCourseRecord,

            };

            // Records are opened as not needing decryption, with an empty content key.
            data.EncryptInfo = new ResourceEncryptInfo()
            {
                EncryptState = ResourceEncryptStatus.GetNotDecryption(),
                ContentKey = "",
            };

            data.UriInfo = new ResourceUriInfo()
            {
                IsStream = false,
            };
            // Both Id and No are the record's contentId.
            data.Id = SelectOutdatedCourseRecord.contentId;
            data.No = SelectOutdatedCourseRecord.contentId;
            data.Title = SelectOutdatedCourseRecord.courseRecordName;
            Window owner = null;
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            else
            {
                owner = Application.Current.MainWindow;
            }
            // ResourceJoint.None with Browse differs from Browser, which uses Exercise with Edit.
            PlayerFactory.GetResourceLoader(data,ResourceEnvironment.Paper, ResourceShowType.Browse, null, ResourceFlowEnum.OutdatedRecord).ShowAsDialog(owner, ResourceJoint.None, ResourceLevel.Validate, true);
        }

        /// <summary>
        /// 删除作业记录
        /// </summary>
        public void DeleteRecord()
        {
            // Requires SelectOutdatedCourseRecord, which is read without a null check. The request
            // is sent asynchronously, and DeleteTaskRecordCallBack handles the result.
            var req = new DeleteTaskRecordReq();
            req.courseRecordId = SelectOutdatedCourseRecord.courseRecordId;
            req.courseRecordType = SelectOutdatedCourseRecord.courseRecordType;
            req.classId = SelectOutdatedCourseRecord.classId;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteTaskRecordReq, DeleteTaskRecordResp>().GetJsonData(req, DeleteTaskRecordCallBack);
        }

        /// <summary>
        /// On success, shows a message and reloads the selected item's records from the start. On
        /// failure, shows the server's message and logs the exception; both can happen for one
        /// call.
        /// </summary>
        private void DeleteTaskRecordCallBack(bool isSucceed, DeleteTaskRecordResp resp, Exception exception)
        {
            if (isSucceed)
            {
                // The dialog title is passed as LanguageKeys.GlobalLanguage_Warning directly
                // instead of through GetStringByKey.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_RecordDeleteSuccess"), LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModes.OKModel);
                // Both the view model and the item are reset to page 1. IsGetRecordMore is
                // normally false here, so the reload replaces the record list instead of appending
                // to it.
                HomeWorkRecordPageIndex = 1;
                SelectActivitieResourceInfo.RecordPageIndex = 1;
                //重加载作业记录
                GetRecordOfTeachingActivityList();
            }
            else
            {
                // A failed call with a response shows its resultMessage unless that message is the
                // text "0". The failure is also logged.
                if (resp != null && resp.serverResult.resultMessage != "0")
                {
                    Log.Write(Log.LogType.Error, "删除任务记录错误", resp.serverResult.resultMessage, "");
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModes.OKModel);

                }
                // The exception is only logged, so a transport failure with no response gives the
                // user no message.
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString(), "");
                }
            }
        }

        /// <summary>
        /// 浏览
        /// </summary>
        public void Browser()
        {
            // Does nothing without a selected item. Otherwise it opens the item in edit mode, as a
            // paper or, for type "19", as a game.
            if (SelectActivitieResourceInfo == null)
                return;
            var data = new ResourceInfo();
            data.AddInfo = new ResourceAddInfo();
            // Starts as TestPaper and is switched to Game below for type "19".
            data.TypeInfo = new ResourceTypeInfo()
            {
                FileExtension = "",
                TypeFile =  FormatType.Custom,
                TypeHot = HotType.TestPaper
            };
            data.ShowType = ResourceShowType.Edit;
            // The item's isEncrypt and contentKey are passed on, so the loader can decrypt
            // encrypted content.
            data.EncryptInfo = new ResourceEncryptInfo()
            {
                EncryptState = ResourceEncryptStatus.GetANewStatus(SelectActivitieResourceInfo.isEncrypt),
                ContentKey = SelectActivitieResourceInfo.contentKey,
            };

            data.UriInfo = new ResourceUriInfo()
            {
                IsStream = false,
            };
            // No is set from contentNo, while Id is resourcesId, so the loader gets both
            // identifiers.
            data.AuthorId = SelectActivitieResourceInfo.creator;
            data.Id = SelectActivitieResourceInfo.resourcesId;
            data.No = SelectActivitieResourceInfo.contentNo;
            data.Title = SelectActivitieResourceInfo.resourcesName;
            if (SelectActivitieResourceInfo.resourcesType == "19")
            {
                data.TypeInfo.TypeHot = HotType.Game;//游戏练习
            }
            Window owner;

            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            else
            {
                owner = Application.Current.MainWindow;
            }
            // ResourceJoint.Exercise with the OutdatedRecord flow and Edit show type.
            PlayerFactory.GetResourceLoader(data, ResourceEnvironment.Paper, ResourceShowType.Edit, null, ResourceFlowEnum.OutdatedRecord).ShowAsDialog(owner, ResourceJoint.Exercise, ResourceLevel.Validate, true);
        }

        /// <summary>
        /// 删除作业(试卷和练习)
        /// </summary>
        public void Delete()
        {
            // Nothing happens without a selection or if the user answers No. The confirmation text
            // differs for game exercises (type "19").
            if (SelectActivitieResourceInfo == null)
                return;
            var materialContent = LanguageFactory.GetStringByKey("Paper_AlertMsg133");
            if (SelectActivitieResourceInfo.resourcesType == "19")
            {
                materialContent = LanguageFactory.GetStringByKey("Paper_AlertMsg110");
            }
            if (
                MsgBoxService.ShowMsg(materialContent, MsgButton.OKNo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel) ==MsgResult.No)
                return;


            // If subContentType already parses as a SubContentTypeEnum, it is sent unchanged.
            // Otherwise the resource type service converts it, using resourcesType and the raw
            // value.
            SubContentTypeEnum enumsubContentType = default(SubContentTypeEnum);
            var subcontentType = SelectActivitieResourceInfo.subContentType;
            if (!EnumUtils.StringToEnum(SelectActivitieResourceInfo.subContentType,ref enumsubContentType))
            {
                subcontentType =
                    BusinessFactory.GetInstance().GetResourceTypeService().ResourcesTypeToSubContentType(
                        SelectActivitieResourceInfo.resourcesType, SelectActivitieResourceInfo.subContentType);
            }

            var req = new DeleteMyContentReq();
            
            // The item is deleted by resourcesId, sent as contentNo. Collect, by contrast, sends
            // the item's contentNo field.
            req.content = new content(){contentNo = SelectActivitieResourceInfo.resourcesId,subContentType = subcontentType,shareRange = SelectActivitieResourceInfo.shareRange,resourcesName = SelectActivitieResourceInfo.resourcesName};

            DeleteMyContentResp resp;
            // Synchronous call. A true return with resultCode 0 is the only success path. A
            // response with any other code shows nothing and leaves the list as it is.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>().GetJsonData(req, out resp))
            {
                if (resp != null)
                {
                    if (resp.serverResult.resultCode.Equals(0))
                    {
                        var materialAlertContent = LanguageFactory.GetStringByKey("Paper_PaperDeleteSuccess");
                        if (SelectActivitieResourceInfo.resourcesType == "19")
                        {
                            materialAlertContent = LanguageFactory.GetStringByKey("GlobalLanguage_GameExerciseDeleteSuccess");
                        }
                        MsgBoxService.ShowMsg(materialAlertContent, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
                        // Stamps the open courseware with the current system time in "yyyy-MM-dd
                        // HH:mm:ss" form, because its content changed.
                        ContextService.AddInDataCtx.CurrentCourseware.lastUpdateTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss");
                        // Reloads the list. IsGetMore is normally false here, so the current tab
                        // goes back to page 1.
                        GetHomeWorkList();
                    }
                }
            }
            else if (resp.serverResult != null)
            {
                MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK,
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OKModel);
            }
        }
        
        /// <summary>
        /// 推送给学生
        /// </summary>
        public void Push()
        {
            // Chooses the publish flow by resource type: "2" goes to the paper flow and "19" to
            // the game flow. Any other type, or no selection, does nothing.
            if (SelectActivitieResourceInfo == null)
                return;
            if (SelectActivitieResourceInfo.resourcesType == "2")
            {
                ReleasePaper();
                return;
            }
            if (SelectActivitieResourceInfo.resourcesType == "19")
            {
                ReleaseGameExercise();
            }
        }
        #region 推送试卷

        /// <summary>
        /// 发布试卷
        /// </summary>
        public void ReleasePaper()
        {
            // Publishing is blocked offline, with a Confirm button instead of OK.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                return;
            }
            Release();
        }

        #region 自动分组改造

        /// <summary>
        /// 推送方法
        /// </summary>
        public void Release()
        {
            // Opens the class and group picker for a paper. The actual request is built and sent
            // in group_SubmitEvent when the user submits.
            Window owner = Application.Current.MainWindow;
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            // The auto-group setting is read once here and is also written into each request in
            // AssignPaperReqSet, so the dialog and the request agree.
            var isLayeredSet = GetSettingAutoGroup();
            // SetCfgHandle seeds the dialog's system config: layered grouping follows the
            // auto-group setting, and wrong-question collection is always enabled.
            var service = new PublicService(ContextService.AddInDataCtx, HotType.TestPaper, LanguageFactory.GetStringByKey("Paper_Publish"))
            {
                SetCfgHandle = (send, e) =>
                {
                    e.SystemCfg.IsLayeredSetEnable = isLayeredSet;
                    e.SystemCfg.ErrQueCollectNowEnable = true;
                },
                SubmitHandle = group_SubmitEvent,
                CloseAction = group_Close,
            };
            // Opens the picker; from here on control returns through SubmitHandle and CloseAction.
            service.PrepareCenterNormalPush(owner, null);
        }

        /// <summary>
        /// 创建试卷发布任务报文
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="SubmitArgs"/> instance containing the event data.</param>
        private void group_SubmitEvent(object sender, SubmitArgs args)
        {

            // Builds a publish request for the class the dialog submitted and refuses time-limited
            // publishes that cannot be finished in time. Otherwise it sends the request
            // synchronously and reports the result.
            var req = new GetAssignPaperReq();
            AssignPaperReqSet(args.CurrentClass,req);
            var isTimeFinish = false;
            // A time-limited class is blocked when its finish time is in the future but closer
            // than answerDuration minutes. For example, a finish in 30 minutes with answerDuration
            // 45 gives 0 < 30 < 45 and is blocked. A finish time already in the past passes this
            // check.
            foreach (var aPublishClassInfo in req.publishClassInfoList)
            {
                if (aPublishClassInfo.isTimeLimit == "1" && !String.IsNullOrEmpty(aPublishClassInfo.finishTime))
                {
                    // finishTime is parsed with Convert.ToDateTime, which throws on text it cannot
                    // parse.
                    var timeSin = Convert.ToDateTime(aPublishClassInfo.finishTime) - BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    if (timeSin.TotalMinutes > 0 && timeSin.TotalMinutes < aPublishClassInfo.answerDuration)
                    {
                        isTimeFinish = true;
                        break;
                    }
                }
            }

            if (isTimeFinish)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CompletionTimeCreate,MsgButton.Confirm,LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.OKModel);
                // Setting IsCancer on the args is how this handler reports the block back to the
                // dialog. The server-failure paths below return without setting it.
                args.IsCancer = true;
                return;
            }
            GetAssignPaperResp resp;
            // Synchronous call. A false return is treated as failure, and resp.serverResult is
            // read to choose the message.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAssignPaperReq, GetAssignPaperResp>().
                GetJsonData(req, out resp))
            {
                // "Student has no seat" and result code -1 show the server's own message. Every
                // other failure shows the generic publish-failed text.
                if (resp.serverResult.resultCode == ResultCodeEnum.StudentHasNoSeat)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                    return;
                }
                if (resp.serverResult.resultCode == -1)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                    return;
                }
                //推送失败
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedFailed, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                return;
            }

            // On success, a popup is shown. The paperId is then broadcast with
            // MSG_REFRESHRECORDLIST so listeners reload records for that paper.
            MsgBoxService.ShowPopupMsg(PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedSuccessfully, PaperLanguageFactory.LanguageKeys.Paper_PaperReleasedSuccessfully, MessageImage.Success);
            //刷新作业记录
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHRECORDLIST, req.paperId);
        }

        /// <summary>
        /// 发布任务赋值
        /// </summary>
        /// <param name="releaseClass">The release class.</param>
        /// <param name="rootObj">The root obj.</param>
        public void AssignPaperReqSet(ReleaseClass releaseClass, GetAssignPaperReq rootObj)
        {
            // Fills the paper publish request for one class: fixed flags, course and teacher from
            // the context when they are available, and a single PublishClassInfo.
            rootObj.paperId = SelectActivitieResourceInfo.resourcesId;
            rootObj.isInClass = "0";//是否是课堂发布  暂时为0
            rootObj.publishType = "2";//试卷
            rootObj.canExit = "1";//不允许学生退出暂时为1
            rootObj.showNote = "0";//是否显示解析暂时为0
            // Reads the auto-group setting again, so it matches the value Release put into the
            // dialog config unless the setting changed in between.
            rootObj.isAutoGroup = GetSettingAutoGroup() ? "1" : "0";

            // courseId and teacherId are left unset when the context, courseware or login user is
            // missing.
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                rootObj.courseId = ContextService.AddInDataCtx.CurrentCourseware.courseHourId;
            }
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                rootObj.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            }

            rootObj.publishClassInfoList = new List<PublishClassInfo>();

            var publishClassInfo = new PublishClassInfo();
            publishClassInfo.classId = releaseClass.classId;

            // Each optional feature starts as "0" with an empty value and is switched to "1" only
            // when the dialog enabled it.
            publishClassInfo.isTimeLimit = "0";//是否限制答题时间 为空默认为0
            publishClassInfo.finishTime = "";//完成时间
            if (releaseClass.FinishedTimeEnable)
            {
                publishClassInfo.isTimeLimit = "1";
                publishClassInfo.finishTime = releaseClass.FinishedTime; //完成时间
            }

            publishClassInfo.isTimeRelease = "0"; //是否定时发布 为空默认为0
            publishClassInfo.timeReleaseTime = "";
            if (releaseClass.ReleaseTimeEnable)
            {
                publishClassInfo.isTimeRelease = "1"; 
                publishClassInfo.timeReleaseTime = releaseClass.ReleaseTime;
            }


            publishClassInfo.canReSubmit = "0";//是否允许学生重做  0不允许 1允许 默认为空 0不允许
            if (releaseClass.AllowRepeatSumbit)
            {
                publishClassInfo.canReSubmit = "1";
            }
            publishClassInfo.isAllowEval = "0";//是否显示排名 默认为0，不允许学生查看班级试卷排名
            if (releaseClass.AllowRank)
            {
                publishClassInfo.isAllowEval = "1";
            }
            // Wrong-question collection is sent per class from the dialog's ErrQueCollectNow
            // choice.
            publishClassInfo.errorCollectionFlag = releaseClass.ErrQueCollectNow ? "1" : "0";

            // With grouping, only checked groups that have students count, and within them only
            // checked students. groupIds is joined with commas and the trailing comma is trimmed;
            // for example, groups g1 and g2 give "g1,g2," then "g1,g2". With no qualifying group,
            // studentIdList stays empty and groupIds is left unset.
            if (releaseClass.AllowGroup)
            {
                publishClassInfo.studentIdList = new List<String>();
                if (releaseClass.Groups != null)
                {

                    var groups = releaseClass.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0)
                          .ToList();

                    if (groups.Count > 0)
                    {
                        foreach (var aReleaseGroup in groups)
                        {
                            foreach (var student in aReleaseGroup.Students.Where(o => o.IsChecked).ToList())
                            {
                                publishClassInfo.studentIdList.Add(student.studentId);
                            }
                            publishClassInfo.groupIds = publishClassInfo.groupIds + aReleaseGroup.groupId + ",";
                        }
                        if (!String.IsNullOrEmpty(publishClassInfo.groupIds))
                        {
                            publishClassInfo.groupIds = publishClassInfo.groupIds.Substring(0, publishClassInfo.groupIds.Length - 1);
                        }
                    }
                }
            }
            else
            {
                // Without grouping, checked students are collected from every group and no
                // groupIds are sent.
                publishClassInfo.studentIdList = new List<String>();
                if (releaseClass.Groups != null)
                {
                    foreach (var aReleaseGroup in releaseClass.Groups)
                    {
                        if (aReleaseGroup.Students != null && aReleaseGroup.Students.Count > 0)
                        {
                            foreach (var student in aReleaseGroup.Students)
                            {
                                if (student.IsChecked)
                                {
                                    publishClassInfo.studentIdList.Add(student.studentId);
                                }
                            }
                        }
                    }
                }
            }
            // The entry is added before answerDuration is set. Because the list holds the same
            // object, the duration still reaches the request.
            rootObj.publishClassInfoList.Add(publishClassInfo);

            // answerDuration is set only when a minute limit is enabled. group_SubmitEvent
            // compares finish times against this value.
            if (releaseClass.LimitMinEnable)
            {
                publishClassInfo.answerDuration = releaseClass.LimitMin;
            }
        }

        /// <summary>
        /// 获取分组类型值
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public bool GetSettingAutoGroup()
        {
            // Returns true only when the lesson-preparation module settings contain a GroupSet
            // function entry that is non-null and has IsLoad set. A null module entry or missing
            // function map gives false.
            var setResult = false;
            var commonSetting = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.P_PrepareLesson];
            if (commonSetting != null && commonSetting.FunctionSettings != null && commonSetting.FunctionSettings.ContainsKey(FunctionKey.GroupSet))
            {
                var model = commonSetting.FunctionSettings[FunctionKey.GroupSet];
                setResult = model != null && model.IsLoad;
            }

            return setResult;
        }



        /// <summary>
        /// Closing the paper picker needs no cleanup.
        /// </summary>
        private void group_Close(object sender, EventArgs e)
        {
        }

        #endregion

        #endregion

        #region 推送游戏练习

        /// <summary>
        /// 发布游戏练习
        /// </summary>
        public void ReleaseGameExercise()
        {
            // Same offline block as ReleasePaper. Unlike Release, no SetCfgHandle is supplied, so
            // the dialog keeps its default config.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                return;
            }
            Window owner = Application.Current.MainWindow;
            if (OwnWindowService != null)
            {
                owner = OwnWindowService.GetOwnWindow();
            }
            var service = new PublicService(ContextService.AddInDataCtx, HotType.Game, PaperLanguageFactory.LanguageKeys.Paper_GameExercisePush)
            {
                SubmitHandle = groupGameExercise_SubmitEvent,
                CloseAction = group_CloseGameExercise,
            };
            service.PrepareCenterNormalPush(owner, null);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void group_CloseGameExercise(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 创建游戏练习发布任务报文
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="SubmitArgs"/> instance containing the event data.</param>
        private void groupGameExercise_SubmitEvent(object sender, SubmitArgs args)
        {

            // Builds and sends the game publish request. Unlike papers, there is no finish-time
            // check, and an "already released" code gets its own message.
            var req = new PublishGameReq();
            req.gameId = SelectActivitieResourceInfo.resourcesId;
            AssaignGameExerciseReqSet( args.CurrentClass, req);
            PublishGameResp resp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishGameReq, PublishGameResp>().
                GetJsonData(req, out resp))
            {
                // The server's message is shown for "already released", "no seat" and code -1. Any
                // other failure shows the generic game-publish-failed text.
                if (resp.serverResult.resultCode == ResultCodeEnum.GameAlreadReleased)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                    return;
                }
                if (resp.serverResult.resultCode == ResultCodeEnum.StudentHasNoSeat)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                    return;
                }
                if (resp.serverResult.resultCode == -1)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                    return;
                }
                //推送失败
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_GameExerciseReleasedFailed, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKModel);
                return;
            }

            MsgBoxService.ShowPopupMsg(PaperLanguageFactory.LanguageKeys.Paper_GameExercisePushSuccessFully, PaperLanguageFactory.LanguageKeys.Paper_GameExercisePushSuccessFully, MessageImage.Success);
            // On success, listeners are told to refresh records for this gameId.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHRECORDLIST, req.gameId);
        }

        /// <summary>
        /// 赋值游戏练习发布报文数据
        /// </summary>
        /// <param name="currentClassGroup"></param>
        /// <param name="rootObj">The root obj.</param>
        public void AssaignGameExerciseReqSet(ReleaseClass currentClassGroup, PublishGameReq rootObj)
        {
            // Fills one game class entry with the class id, optional timed release, and the chosen
            // students and groups. There are no time-limit, resubmit or ranking flags.
            var gameclass = new Gameclass();

            gameclass.classId = currentClassGroup.classId;
            rootObj.gameClassList = new List<Gameclass>();
            gameclass.isTimeRelease = "0";
            gameclass.timeReleaseTime = "";
            if (currentClassGroup.ReleaseTimeEnable)
            {
                gameclass.isTimeRelease = "1";
                gameclass.timeReleaseTime = currentClassGroup.ReleaseTime;
            }
            // Same group rules as the paper builder, except that studentIdList is created only
            // when Groups is not null, so a grouped publish with no groups leaves it unset.
            if (currentClassGroup.AllowGroup)
            {
                if (currentClassGroup.Groups != null)
                {
                    gameclass.studentIdList = new List<String>();
                    var groups = currentClassGroup.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0)
                          .ToList();

                    if (groups.Count > 0)
                    {
                        foreach (var aReleaseGroup in groups)
                        {
                            foreach (var student in aReleaseGroup.Students.Where(o => o.IsChecked).ToList())
                            {
                                gameclass.studentIdList.Add(student.studentId);
                            }
                            gameclass.groupIds = gameclass.groupIds + aReleaseGroup.groupId + ",";
                        }
                        if (!String.IsNullOrEmpty(gameclass.groupIds))
                        {
                            gameclass.groupIds = gameclass.groupIds.Substring(0, gameclass.groupIds.Length - 1);
                        }
                    }
                }
            }
            else
            {
                // Without grouping, checked students from every group are sent and no groupIds.
                gameclass.studentIdList = new List<String>();
                if (currentClassGroup.Groups != null)
                {
                    foreach (var aReleaseGroup in currentClassGroup.Groups)
                    {
                        if (aReleaseGroup.Students != null && aReleaseGroup.Students.Count > 0)
                        {
                            foreach (var student in aReleaseGroup.Students)
                            {
                                if (student.IsChecked)
                                {
                                    gameclass.studentIdList.Add(student.studentId);
                                }
                            }
                        }
                    }
                }
            }
            rootObj.gameClassList.Add(gameclass);
        }
        #endregion

        #endregion
        /// <summary>
        /// 收藏
        /// </summary>
        public void Collect()
        {
            // Toggles the selected item's favorite state on the server, updates the local flag,
            // and broadcasts a homework-list refresh. A failure shows the service's help message.
            if (SelectActivitieResourceInfo == null)
                return;
            string helpMsg;
            var req = new AddFavoriteItemReq();
            var resp = new AddFavoriteItemResp();
            // The item goes into the default directory ("-1") by contentNo, resourcesType and
            // subContentType.
            req.favoriteitemlist.Add(new Favoriteitem(){objectcode = SelectActivitieResourceInfo.contentNo,objecttype = SelectActivitieResourceInfo.resourcesType,subContentType = SelectActivitieResourceInfo.subContentType,directoryId = "-1"});
            // Sends the opposite of the current state. For example, isFavorite "1" sends "0" to
            // remove the favorite, and any other value sends "1".
            req.isFavorite = SelectActivitieResourceInfo.isFavorite == "1" ? "0" : "1";
            req.chapterId = SelectActivitieResourceInfo.CatalogId;
            if (
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>()
                    .GetJsonData(req, out resp, out helpMsg))
            {
                //收藏试卷成功
                var strhelpMsg = LanguageFactory.GetStringByKey("Paper_PaperFavSuccess");
                // The message and the new local flag follow the direction that was sent, with
                // game-specific texts for type "19".
                if (req.isFavorite == "1")
                {
                    if (SelectActivitieResourceInfo.resourcesType == "19")
                    {
                        strhelpMsg = LanguageFactory.GetStringByKey("GlobalLanguage_GameExerciseCollectionSuccess");
                    }
                    MsgBoxService.ShowPopupMsg(strhelpMsg, LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess"),
                        MessageImage.Success);
                    SelectActivitieResourceInfo.isFavorite = "1";
                }
                else
                {
                    //取消收藏试卷成功
                    strhelpMsg = LanguageFactory.GetStringByKey("Paper_PaperCancelFavSuccess");
                    if (SelectActivitieResourceInfo.resourcesType == "19")
                    {
                        strhelpMsg = LanguageFactory.GetStringByKey("GlobalLanguage_GameExerciseUnCollectionSuccess");
                    }
                    MsgBoxService.ShowPopupMsg(strhelpMsg, LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavoritesSuccessfully"),
                        MessageImage.Success);
                    SelectActivitieResourceInfo.isFavorite = "0";
                }

                // Other views listening for MSG_REFRESHHOMEWORKLIST reload so the new favorite
                // state shows there too.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHHOMEWORKLIST);
            }
            else
            {
                // helpMsg is filled by the service call and is used as both the text and the
                // title.
                MsgBoxService.ShowPopupMsg(helpMsg, helpMsg, MessageImage.Success);
            }
        }

        /// <summary>
        /// 是否正在刷新下载状态
        /// </summary>
        private bool _isStartRefush;

        /// <summary>
        /// A System.Timers.Timer with AutoReset off fires once per Start on a thread-pool thread.
        /// It is restarted from AddResourceDown or from RefreshDownLoadCallback.
        /// </summary>
        private Timer _refushDownStatusTimer;

        /// <summary>
        /// 正在下载的作业列表
        /// </summary>
        private ObservableCollection<ActivitieResourceInfo> _downLoadResourceList;

        /// <summary>
        /// 增加到下载列表中
        /// </summary>
        /// <param name="addResource">The add resource.</param>
        public void AddResourceDown(ActivitieResourceInfo addResource)
        {
            // Queues an item for download-status polling. The item is marked "2" and the timer is
            // started. A resourcesId already queued is not added twice, but it is still marked.
            addResource.isDownloaded = "2";
            _isStartRefush = true;
            // The first call creates the 15-second timer and wires its handler once. Later calls
            // reuse that timer.
            if (_refushDownStatusTimer == null)
            {
                _refushDownStatusTimer = new Timer() { Interval = 15000, AutoReset = false };
                _refushDownStatusTimer.Elapsed += RefushDownStatusTimerOnElapsed;
                _refushDownStatusTimer.Start();
            }
            // Because the flag was set just above, this Start runs on every call and keeps polling
            // alive.
            if (_isStartRefush)
            {
                _refushDownStatusTimer.Start();
            }
            if (_downLoadResourceList == null)
            {
                _downLoadResourceList = new ObservableCollection<ActivitieResourceInfo>();
            }
            // New entries start with their poll counter at 0. A duplicate keeps its existing
            // counter.
            if (!_downLoadResourceList.Any(o => o.resourcesId == addResource.resourcesId))
            {
                addResource.ReqDownStatusTime = 0;
                _downLoadResourceList.Add(addResource);
            }
        }

        /// <summary>
        /// 检查作业是否已经完全下载下来
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="elapsedEventArgs">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void RefushDownStatusTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // With nothing queued, polling stops and the flag is cleared until the next
            // AddResourceDown.
            if (_downLoadResourceList.Count == 0)
            {
                _isStartRefush = false;
                _downLoadResourceList.Clear();
                _refushDownStatusTimer.Stop();
                return;
            }

            // The list is walked backwards so RemoveAt does not skip entries. Each tick increments
            // a counter, and an entry is dropped and marked "3" once its counter exceeds 20.
            // Starting at 0, that is the 22nd tick, about 22 × 15 = 330 seconds if every tick is
            // restarted.
            for (int i = _downLoadResourceList.Count - 1; i >= 0; i--)
            {
                if (_downLoadResourceList[i].ReqDownStatusTime > 20)
                {
                    _downLoadResourceList[i].ReqDownStatusTime = 0;
                    _downLoadResourceList[i].isDownloaded = "3";
                    _downLoadResourceList.RemoveAt(i);
                }
                else
                {
                    _downLoadResourceList[i].ReqDownStatusTime++;
                }
            }
            // Only id and type are sent. If every entry was just dropped, the request goes out
            // with an empty list.
            var resourceList =
               _downLoadResourceList.Select(
                   resource =>
                       new RefushResourceInfo()
                       {
                           resourcesId = resource.resourcesId,
                           resourcesType = resource.resourcesType
                       }).
                   ToList();
            var req = new RefreshDownloadStatusReq()
            {
                resourceList = resourceList,
            };
            // Asynchronous: RefreshDownLoadCallback decides whether the timer runs again.
            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<RefreshDownloadStatusReq, RefreshDownloadStatusResp>()
                .GetJsonData(req, RefreshDownLoadCallback);
        }

        /// <summary>
        /// 刷新下载状态回调
        /// </summary>
        /// <param name="isSuccess">if set to <c>true</c> [is success].</param>
        /// <param name="resp">The resp.</param>
        /// <param name="arg3">The arg3.</param>
        private void RefreshDownLoadCallback(bool isSuccess, RefreshDownloadStatusResp resp, Exception arg3)
        {
            // Only a successful, non-empty response is processed. Otherwise the flag is cleared
            // and the timer is not restarted here, so polling resumes only on the next
            // AddResourceDown.
            if (isSuccess && resp != null && resp.resourceList != null && resp.resourceList.Count > 0)
            {
                for (int i = resp.resourceList.Count - 1; i > -1; i--)
                {
                    var resource = resp.resourceList[i];
                    // Only entries the server reports as Downed are changed. The matching item in
                    // HomeWorkList gets the Downed status and leaves the polling queue.
                    if (resource.isDownloaded == EnumUtils.EnumToString(ResourceDownEnum.Downed))
                    {
                        var addResource = HomeWorkList.FirstOrDefault(o => o.resourcesId == resource.resourcesId);
                        if (addResource != null)
                        {
                            addResource.isDownloaded = EnumUtils.EnumToString(ResourceDownEnum.Downed);
                        }
                        _downLoadResourceList.Remove(addResource);
                    }
                }
                // Polling continues while anything is still queued; otherwise the flag is cleared
                // below and the timer stays stopped.
                if (_downLoadResourceList.Count > 0)
                {
                    _refushDownStatusTimer.Start();
                    _isStartRefush = true;
                    return;
                }
            }
            _isStartRefush = false;
        }
    }
}
