/*
 * Drives a dialog that builds a lesson package or adds PPT courseware to an existing one. It pages
 * through prepare-log entries that match the grade, subject, term and school section of the
 * current lesson package, and tracks the user's picks in SelectedPPtList. A chosen PPT file goes
 * through a chain of calls: a placeholder row with id "-1", the file upload, a content record, and
 * a reload that moves the new entry to the top and checks it. On confirm, one of three server
 * paths runs, each ending in CloseWin: add a course hour and then refer PPTs, refer PPTs to the
 * package directly, or create a new package. Every server call reports back through a callback,
 * and those callbacks share _lessonPackage, SelectedPPtList, PrepareLogList, _nRemovePPT and
 * _lstUploadPPtId.
 */
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.IO;
using System;
using System.Windows.Forms;
using System.Windows;


using RalmeNix.Core;
using RalmeNix.BusinessCommon.ServerConfig;

using login = RalmeNix.JsonModel.Other.PrepareLogin;
using request = RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using resp = RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.BusinessCommon;

using RalmeNix.PrepareCenter.ViewModel;
using AddinService.Interface.BusinessFramework;
using AddinService;
using AddinService.Enum;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.PrepareCenter.Models;
using RalmeNix.CommonUIControl.UpLoadResourceModel;
using AddinService.Message;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.AddLessonPackage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using AddinService.Model.Pagination;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.AddCourseHourInfo;



namespace RalmeNix.PrepareCenter.ViewModel.PreLesson
{
    /// <summary>
    /// View model for the create or extend lesson package dialog. Whether a package was passed to
    /// the constructor decides both which controls show and which save path
    /// AddLessonPackageCommandExecute takes.
    /// </summary>
    public class CreateLessonPackageViewMode : RalmeNix.LaunchMVVM.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Bound to the confirm button's enabled state. AddLessonPackageCommandExecute sets it
        /// false at once, and each failure path sets it back to true so the user can retry.
        /// </summary>
        public bool BtnSureEnable
        {
            get { return _btnSureEnable; }
            set
            {
                _btnSureEnable = value;
                this.RaisePropertyChanged("BtnSureEnable");
            }
        }
        /// <summary>
        /// Starts true, so the confirm button is usable before any save has begun.
        /// </summary>
        public bool _btnSureEnable = true;
        /// <summary>
        /// Set only in the constructor, when a non-null package is passed in. It turns on the
        /// filtering of PPTs the package already holds and the merge of returned resources in
        /// ReferPPTToLessonCallBack.
        /// </summary>
        private readonly bool IsFromPackage;
        /// <summary>
        /// Set by AddCourseCallBack once a course hour has been added for a package that another
        /// user created. From then on, referring also carries the package's existing resources and
        /// prepare log, and the closing popup uses the save-as text.
        /// </summary>
        private bool IsFromOthers;
        /// <summary>
        /// Sharing value sent as both shareing and shareRange for uploaded content, and as
        /// shareRange for a new lesson package.
        /// </summary>
        public string shareRange = "2";
        /// <summary>
        /// A non-null package puts the dialog in extend mode: the title and plan-choice areas are
        /// hidden. Otherwise _lessonPackage stays null and a save creates a new package. The list
        /// page size is set to "12" to match numPerPage in LoadPrepareLogCommandExecute.
        /// </summary>
        public CreateLessonPackageViewMode(ref LessonPackageInfo lessonPackage)
        {
            _lessonPackage = lessonPackage;
            PaginationDetail.PageSize = "12";
            if (lessonPackage != null)
            {
                IsFromPackage = true;
                TitleVisibility = Visibility.Collapsed;
                ChoosePlanVisibility = Visibility.Hidden;
            }
            // The default title comes from the catalog name of the current package in the global
            // prepare context, not from the package passed in.
            var allName = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogName;
            // Cuts the catalog name to 28 characters before the localized suffix is added. The
            // Title setter only stores values of 32 characters or fewer, so, for example, 28
            // characters plus a 4-character suffix is still accepted.
            if (allName.Length > 28) allName = allName.Substring(0, 28);
            Title = allName + RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_LessonpackageTitle");
        }
        #region 属性
        public Visibility VisibilityType
        {
            get { return _visibilityType; }
            set
            {
                _visibilityType = value;
                this.RaisePropertyChanged("VisibilityType");
            }
        }
        /// <summary>
        /// Starts collapsed; no shown method changes VisibilityType.
        /// </summary>
        private Visibility _visibilityType = Visibility.Collapsed;
        public Visibility SearchNodataVisible
        {
            get { return _searchNodataVisible; }
            set
            {
                _searchNodataVisible = value;
                this.RaisePropertyChanged("SearchNodataVisible");
            }
        }
        /// <summary>
        /// Becomes Visible only after a search that returned no rows; see the end of
        /// GetPackageCallBack.
        /// </summary>
        private Visibility _searchNodataVisible = Visibility.Collapsed;
        public string KeyWords
        {
            get { return _keyWords; }
            set
            {
                _keyWords = value;
                this.RaisePropertyChanged("KeyWords");
            }
        }
        /// <summary>
        /// Keyword text sent with every list query. An empty string means no keyword filter.
        /// </summary>
        private string _keyWords = "";
        /// <summary>
        /// The constructor overwrites this initial instance with its argument, so it is null
        /// whenever no package was passed in. AddLessonPackageCallBack later fills it with the id
        /// of a newly created package.
        /// </summary>
        private LessonPackageInfo _lessonPackage = new LessonPackageInfo();

        /// <summary>
        /// Created on first read. The setter compares against the current field and skips raising a
        /// change when the same collection is assigned again.
        /// </summary>
        public ObservableCollection<BatchResourceData> InsertLocalFiles
        {
            get { return _insertLocalFiles ?? (_insertLocalFiles = new ObservableCollection<BatchResourceData>()); }
            set
            {
                if (_insertLocalFiles.Equals(value)) return;
                _insertLocalFiles = value;
                this.RaisePropertyChanged("InsertLocalFiles");
            }
        }


        /// <summary>
        /// Extensions in lower case without a dot. The shown upload path checks file types through
        /// FileUtils.CanSupportFileType instead of this list.
        /// </summary>
        public readonly List<string> SuppotFileTypes = new List<string>()//支持的文件类型
        {
            "txt", "doc", "docx",
            "ppt", "pptx", "xls",
            "xlsx", "swf", "mp3",
            "mp4", "flv", "mov",
            "zip", "jpg", "png", 
            "pdf","gif","zhtml"
        };
        /// <summary>
        /// Initialized true and never changed in this class, so a successful package creation
        /// closes the window without referring any PPTs to the new package.
        /// </summary>
        private bool bStepOver = true;
        /// <summary>
        /// The PPT ids the user has picked. The same list object is sent as pptList in
        /// ReferPPTToLessonPackageCommandExecute, and a pending upload sits in it as an entry with
        /// pptId "-1" until AddContent swaps in the real id.
        /// </summary>
        public System.Collections.Generic.List<RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage.PPTInfo> SelectedPPtList = new System.Collections.Generic.List<RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage.PPTInfo>();

        /// <summary>
        /// Content id of the most recent upload. GetPackageCallBack uses it to move that entry to
        /// the top of the list and then clears it.
        /// </summary>
        private string _lstUploadPPtId;

        /// <summary>
        /// Counts how many already-packaged PPTs have been removed from fetched pages. Filtering
        /// stops once it reaches the package's resource count. A new search or upload resets it to
        /// 0.
        /// </summary>
        private int _nRemovePPT = 0;
        private ObservableCollection<BatchResourceData> _insertLocalFiles;

        /// <summary>
        /// Never returns null: a null backing field is replaced with an empty string on read.
        /// </summary>
        public string Title
        {
            get { return _title ?? (_title = ""); }
            set
            {
                // Values longer than 32 characters are dropped without notice, yet a change is
                // still raised, so the bound text box falls back to the last accepted title.
                if (value.Length <= 32)
                {
                    _title = value;
                }
                this.RaisePropertyChanged("Title");
            }
        }
        private string _title = "";
        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set
            {
                _titleVisibility = value;
                this.RaisePropertyChanged("TitleVisibility");
            }
        }
        /// <summary>
        /// Collapsed means extend mode. AddLessonPackageCommandExecute reads this to require at
        /// least one selected PPT.
        /// </summary>
        private Visibility _titleVisibility;
        public Visibility ChoosePlanVisibility
        {
            get { return _choosePlanVisibility; }
            set
            {
                _choosePlanVisibility = value;
                this.RaisePropertyChanged("ChoosePlanVisibility");
            }
        }
        private Visibility _choosePlanVisibility;
        /// <summary>
        /// 加载中是否可见
        /// </summary>
        public bool FlowerIsVisibity
        {
            get { return _flowerIsVisibity; }
            set
            {
                _flowerIsVisibity = value;
                this.RaisePropertyChanged("FlowerIsVisibity");
            }
        }

        /// <summary>
        /// Bound to the loading overlay. It is set true before each upload or list request and
        /// false in the matching callbacks.
        /// </summary>
        private bool _flowerIsVisibity;
        /// <summary>
        /// 分页策略
        /// </summary>
        public PaginationInfo PaginationDetail
        {
            // Created on first read, so the constructor can set PageSize before anything else
            // touches pagination.
            get { return _paginationDetail ?? (_paginationDetail = new PaginationInfo()); }
            set
            {
                _paginationDetail = value;
                this.RaisePropertyChanged("PaginationDetail");
            }
        }

        private AddinService.Model.Pagination.PaginationInfo _paginationDetail;

        /// <summary>
        /// Rows shown in the picker. Created empty on first read; GetPackageCallBack replaces it
        /// for page 1 and appends to it for later pages.
        /// </summary>
        public ObservableCollection<PrepareLogInfo> PrepareLogList
        {
            get
            {
                if (_prepareLogList == null)
                {
                    _prepareLogList = new ObservableCollection<PrepareLogInfo>();
                }
                return _prepareLogList;
            }
            set
            {
                _prepareLogList = value;
                this.RaisePropertyChanged("PrepareLogList");
            }
        }
        private ObservableCollection<PrepareLogInfo> _prepareLogList;
        #endregion

        #region 命令
        /// <summary>
        /// 选择教案
        /// </summary>
        public ICommand ChooseTeachPlanCommand
        {
            get
            {
                // Each command is built lazily on first read and then cached, so the view always
                // binds to the same instance.
                return _chooseTeachPlanCommand ?? (_chooseTeachPlanCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(ChooseTeachPlanCommandExecute));
            }
        }

        private ICommand _chooseTeachPlanCommand;

        /// <summary>
        /// Set by TeachPlanSelectedCompleted. When non-null, its id is sent as teachingPlanId on
        /// package creation.
        /// </summary>
        private TeachingPlanInfo selectedTeachPlan;

        //获取备课记录列表

        public ICommand LoadPrepareLogCommand
        {
            get
            {
                // Generic over int, so the view passes the page index to load.
                return _loadPrepareLogCommand ?? (_loadPrepareLogCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand<int>(LoadPrepareLogCommandExecute));
            }
        }

        private ICommand _loadPrepareLogCommand;


        //搜索备课列表
        public ICommand SearchPrepareLogCommand
        {
            get
            {
                return _searchPrepareLogCommand ?? (_searchPrepareLogCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(SearchPrepareLogCommandExecute));
            }
        }

        private ICommand _searchPrepareLogCommand;



        /// <summary>
        /// 添加课例包
        /// </summary>
        public ICommand AddLessonPackageCommand
        {
            get
            {
                return _addLessonPackageCommand ?? (_addLessonPackageCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(AddLessonPackageCommandExecute));
            }
        }

        private ICommand _addLessonPackageCommand;

        /// <summary>
        /// 引用课件
        /// </summary>
        public ICommand ReferPPTToLessonPackageCommand
        {
            get
            {
                // Takes the lesson package id that the selected PPTs are referred to.
                return _referPPTToLessonPackageCommand ?? (_referPPTToLessonPackageCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand<string>(ReferPPTToLessonPackageCommandExecute));
            }
        }

        private ICommand _referPPTToLessonPackageCommand;
        public ICommand OnAddNullPPTCommand
        {
            get
            {
                return _onAddNullPPTCommand ?? (_onAddNullPPTCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(OnAddNullPPTCommandExecute));
            }
        }

        private ICommand _onAddNullPPTCommand;


        /// <summary>
        /// 取消
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RalmeNix.LaunchMVVM.Command.RelayCommand(CancelCommand_Execute));
            }
        }

        private ICommand _cancelCommand;

        /// <summary>
        /// Set by SearchPrepareLogCommandExecute. It lets the empty-result hint appear only after
        /// an explicit search, not after the first load.
        /// </summary>
        private bool _isSearch;
        #endregion

        #region pubilc

        /// <summary>
        /// Returns the package passed in, a new package holding only the id the server returned, or
        /// null if nothing was created.
        /// </summary>
        public LessonPackageInfo GetCreatedLessonpackage()
        {
            return _lessonPackage;
        }

        /// <summary>
        /// Builds the list query for one page and sends it. The result arrives in
        /// GetPackageCallBack, which tells first-page replacement from appending by
        /// PaginationDetail.PageIndex, so that value must be set before the request.
        /// </summary>
        public void LoadPrepareLogCommandExecute(int pageindex = 1)
        {
            PaginationDetail.PageIndex = pageindex;
            request.QueryPrepareLogListReq req = new request.QueryPrepareLogListReq();
            // Sorts newest first and breaks ties by reference count, both descending.
            req.orderMethodList = new List<OrderMethod>
                                      {
                                          new OrderMethod {Method = "DESC", field = "createdate"},
                                          new OrderMethod {Method = "DESC", field = "refertimes"}
                                      };
            // numPerPage is fixed at "12" and does not follow PaginationDetail.PageSize.
            req.pagination = new RalmeNix.JsonModel.Public.Pagination() { pageNo = PaginationDetail.PageIndex.ToString(), numPerPage = "12" };
            req.searchType = "5";
            // Restricts results to the grade, subject, term and school section of the current
            // package in the global prepare context.
            req.searchConditionList = new List<SearchCondition>
                                          {
                                              new SearchCondition{key ="gradeId",@operator ="EQUAL",value =PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.gradeId},
                                              new SearchCondition{key ="subjectId",@operator ="EQUAL",value =PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.subjectId},
                                              new SearchCondition{key ="termId",@operator ="EQUAL",value =PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.termId},
                                              new SearchCondition{key ="schoolSection",@operator ="EQUAL",value =PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.schoolSection}
                                          };
            req.keyword = KeyWords;
            GetPackageData(req);
        }
        #endregion

        #region private
        /// <summary>
        /// Converts the page index into a 1-based offset of the first record. For example,
        /// PageIndex 3 with PageSize "12" gives (3 - 1) * 12 + 1 = 25. An index of 0 or below gives
        /// 1.
        /// </summary>
        private string GetStartIndex()
        {
            int startIndex = 1;
            if (PaginationDetail.PageIndex > 0)
            {
                startIndex = (PaginationDetail.PageIndex - 1) * Convert.ToInt32(PaginationDetail.PageSize) + 1;
            }
            return startIndex.ToString();
        }
        /// <summary>
        /// Shows the loading overlay, then sends the request through the shared JSON data service.
        /// GetPackageCallBack handles the reply.
        /// </summary>
        private void GetPackageData(request.QueryPrepareLogListReq req)
        {
            DispatcherUtils.BeginInvoke(() => { FlowerIsVisibity = true; });
            BusinessLaunchCommonFactory.GetInstance()
                                        .GetJsonDataService<request.QueryPrepareLogListReq, resp.QueryPrepareLogListResp>()
                                        .GetJsonData(req, GetPackageCallBack);
        }

        /// <summary>
        /// Handles one page of list results. On failure it logs the server message or exception and
        /// leaves the list as it is. On success it fills or extends PrepareLogList, moves a freshly
        /// uploaded entry to the top, re-checks selected rows, and sets the empty-search hint.
        /// </summary>
        private void GetPackageCallBack(bool isSuccess, resp.QueryPrepareLogListResp resp, Exception exception)
        {
            DispatcherUtils.BeginInvoke(() => { FlowerIsVisibity = false; });

            // Hides the overlay first, so failures that return early do not leave it showing.
            if (!isSuccess)
            {
                //异常出错
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    Log.Write(Log.LogType.Error, "获取课件包列表错误", resp.serverResult.resultMessage);
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
                return;
            }

            // An empty or missing page sets TotalNum to 0 and leaves the current rows in place.
            if (resp.prepareLogList != null && resp.prepareLogList.Count > 0)
            {
                // Page 1 replaces the whole collection; any later page is appended to the rows
                // already shown.
                if (PaginationDetail.PageIndex == 1)
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        AddImageForPrepaLog(ref resp);
                        // Filtering runs only in extend mode and only while fewer rows have been
                        // removed than the package holds. After that, later pages skip the removal
                        // scan.
                        if (IsFromPackage && _lessonPackage.resourceList != null && _nRemovePPT < _lessonPackage.resourceList.Count)
                        {
                            RemoveTheSelectedPPTInPackage(ref resp);
                        }
                        // A new collection is assigned here, so the view gets a change
                        // notification for the whole list.
                        PrepareLogList = new ObservableCollection<PrepareLogInfo>(resp.prepareLogList);
                        PaginationDetail.TotalNum = resp.totalNum;
                        if (IsFromPackage && _lessonPackage != null && _lessonPackage.resourceList != null && _nRemovePPT < _lessonPackage.resourceList.Count)
                        {
                            PaginationDetail.PageSize = "12";
                        }
                    });

                }
                else
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        if (IsFromPackage && _lessonPackage.resourceList != null && _nRemovePPT < _lessonPackage.resourceList.Count)
                        {
                            RemoveTheSelectedPPTInPackage(ref resp);
                        }
                        AddImageForPrepaLog(ref resp);
                        PrepareLogList.AddRange(resp.prepareLogList);
                        PaginationDetail.TotalNum = resp.totalNum;
                        if (IsFromPackage && _lessonPackage.resourceList != null && _nRemovePPT < _lessonPackage.resourceList.Count)
                        {
                            PaginationDetail.PageSize = "12";
                        }
                    });
                }

                // Set only after an upload. The entry with that id is moved to index 0 so the new
                // courseware appears first. If no row matches, position stays 0 and the list keeps
                // its order.
                if (!string.IsNullOrEmpty(_lstUploadPPtId))
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {

                        int position = 0;
                        for (int k = 0; k < PrepareLogList.Count; k++)
                        {
                            if (PrepareLogList[k].preparelogId == _lstUploadPPtId)
                            {
                                position = k;
                                break;
                            }
                        }
                        if (position < PrepareLogList.Count)
                        {
                            PrepareLogList.Move(position, 0);
                        }
                    });
                    _lstUploadPPtId = "";
                }
                // Each row's IsCheck comes back from the server unset, so selections are
                // re-applied by matching pptId against preparelogId after every page load.
                DispatcherUtils.BeginInvoke(() =>
                {
                    if (SelectedPPtList != null && SelectedPPtList.Count > 0)
                    {
                        for (int k = 0; k < SelectedPPtList.Count; k++)
                        {
                            for (int j = 0; j < PrepareLogList.Count; j++)
                            {
                                if (SelectedPPtList[k].pptId == PrepareLogList[j].preparelogId)
                                {
                                    PrepareLogList[j].IsCheck = true;
                                }
                            }
                        }
                    }
                });
            }

            else
            {
                DispatcherInvoke(() => { PaginationDetail.TotalNum = 0; });
            }

            //搜素为空
            DispatcherUtils.BeginInvoke(() =>
                                            {
                                                // The hint shows only when a search was run and no
                                                // rows are left, for example a keyword that matched
                                                // nothing.
                                                SearchNodataVisible = (_isSearch && (PrepareLogList == null || PrepareLogList.Count < 1)) ? Visibility.Visible : Visibility.Collapsed;

                                                //隐藏遮罩图层
                                                FlowerIsVisibity = false;
                                            }
                                            );
        }

        /// <summary>
        /// Gives each fetched entry a usable cover. A null coverPath becomes the string form of the
        /// N_ImageDefault resource, looked up through a throwaway FrameworkElement. Any other value
        /// is resolved by ServerUriService into a full server address.
        /// </summary>
        private void AddImageForPrepaLog(ref request.QueryPrepareLogListResp resp)
        {
            //增加封面图
            if (resp.prepareLogList != null && resp.prepareLogList.Count > 0)
            {
                foreach (request.PrepareLogInfo preparelog in resp.prepareLogList)
                {
                    if (preparelog.coverPath == null)
                    {
                        object defaultImagePath = (new FrameworkElement()).TryFindResource("N_ImageDefault");
                        preparelog.coverPath = defaultImagePath.ToString();
                    }
                    else
                    {
                        preparelog.coverPath = ServerUriService.GetServerUriByRelativePathOrFileId(preparelog.coverPath);
                    }
                }

            }
        }

        /// <summary>
        /// Drops from the fetched page every entry whose id is already among the package's
        /// resources, so a PPT cannot be picked twice. Each removal increments _nRemovePPT.
        /// </summary>
        private void RemoveTheSelectedPPTInPackage(ref request.QueryPrepareLogListResp resp)
        {
            //已被选择过的PPT不能在显示
            for (int i = 0; i < _lessonPackage.resourceList.Count; i++)
            {
                for (int j = 0; j < resp.prepareLogList.Count; j++)
                {
                    if (resp.prepareLogList[j].preparelogId == _lessonPackage.resourceList[i].resourceId)
                    {
                        _nRemovePPT++;
                        int pageSize = Convert.ToInt32(PaginationDetail.PageSize);
                        resp.prepareLogList.RemoveAt(j);

                    }
                }
            }
        }

        //搜索备课记录
        public void SearchPrepareLogCommandExecute()
        {
            // A search always starts from page 1 with nothing selected. _nRemovePPT is reset so
            // that already-packaged PPTs are filtered out of the new results again.
            PaginationDetail.PageIndex = 1;
            SelectedPPtList.Clear();
           
            _isSearch = true;
            _nRemovePPT = 0;
            if (PrepareLogList != null)
            {
                PrepareLogList.Clear();
            }
            LoadPrepareLogCommandExecute(1);
            // Set after the load call, which asks the pagination control to reset its state for
            // the new result set.
            PaginationDetail.IsReLoad = true;
        }
        //选择教案
        private void ChooseTeachPlanCommandExecute()
        {
        }

        //选中教案之后
        private void TeachPlanSelectedCompleted(object obj)
        {
            // Anything that is not a TeachingPlanInfo is ignored and leaves the previous choice in
            // place.
            TeachingPlanInfo plan = obj as TeachingPlanInfo;
            if (plan == null) return;
            selectedTeachPlan = plan;
        }
        /// <summary>
        /// 新增ppt课件
        /// </summary>
        private void OnAddNullPPTCommandExecute()
        {
            #region 选择文件

            // Uploading needs the server, so the offline client shows a message and stops before
            // any dialog opens.
            if (ContextService.AddInDataCtx.RunType == RunType.OfflineClient)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                return;
            }
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = LanguageFactory.GetStringByKey("PrepareCenter_UploadPPTCourseware"),
                RestoreDirectory = true,
                Multiselect = false,
                InitialDirectory = Environment.SpecialFolder.Desktop.ToString()
            };
            // Limits the picker to .ppt and .pptx files.
            openFileDialog.Filter = "(*.ppt; *.pptx)| *.ppt; *.pptx";
            bool? dialog = openFileDialog.ShowDialog();
            // Only an explicit cancel stops here; a null dialog result goes on to the file checks.
            if (dialog.HasValue && !dialog.Value)
            {
                return;
            }
            string fileName = openFileDialog.FileName;
            if (!CheckSelectedFile(fileName))
            {
                return;
            }
            #endregion

            //改成上传，返回课件id
            DispatcherUtils.BeginInvoke(() =>
            {
                FlowerIsVisibity = true;
            });
            // Resets _nRemovePPT so the reload after the upload filters already-packaged PPTs from
            // the start again.
            _nRemovePPT = 0;
            login.UserInfo uInfo = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo;
            // A placeholder row with id "-1" and IsShowProcess set. UploadPpt writes progress into
            // PrepareLogList[0], and the failure paths look for "-1" at index 0 to remove it.
            JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo prepareLogInfo = new JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo() {IsShowProcess = true,preparelogId = "-1", preparelogName = openFileDialog.SafeFileName, createUserName = uInfo.userName};
            PrepareLogList.Insert(0, prepareLogInfo);
            // Counts the placeholder right away, before the server knows about the file.
            PaginationDetail.TotalNum += 1;
            _lstUploadPPtId = "";
            // The pending upload is selected in advance under the "-1" id. AddContent replaces
            // that id once the content record exists.
            SelectedPPtList.Add(new PPTInfo(){pptId = "-1" });
            // Keeps at most three selections by dropping the oldest. For example, if three PPTs
            // are selected and a fourth upload starts, the first one picked is removed.
            if (SelectedPPtList.Count > 3)
            {
                SelectedPPtList.RemoveAt(0);
            }
            UploadPpt(fileName, openFileDialog.SafeFileName);
        }
        /// <summary>
        /// 上传课件
        /// </summary>
        /// <param name="strDnLocalPath"></param>
        /// <param name="prepareName"></param>
        private void UploadPpt(string strDnLocalPath, string prepareName)
        {

            // Uploads the file, then hands the server path and MD5 to AddContent. Progress and
            // completion come back through callbacks set before UpFile is called.
            IUpLoadService uploadService;
            uploadService = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetUpLoadService();
            // Progress always goes to row 0, which holds the placeholder inserted just before the
            // upload.
            uploadService.OnDataProcess = (dataProcess, currentSize, fileSize) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    PrepareLogList[0].Process = dataProcess;
                });
            };
            // On failure the placeholder row and the trailing "-1" selection are removed, the
            // overlay is hidden and an error is logged. On success the first entry of succFiles
            // supplies the server path of the uploaded file.
            uploadService.OnDataComplete = (bRetVal, oRetVal, exception) =>
            {
                try
                {
                    if (!bRetVal)
                    {
                        // Removes the placeholder only if it is still first and still has the "-1"
                        // id, so real rows are never removed.
                        if (PrepareLogList != null && PrepareLogList.Count > 0 && PrepareLogList[0].preparelogId == "-1")
                        {
                            PrepareLogList.RemoveAt(0);
                        }
                        //删除-1，增加id
                        if (SelectedPPtList != null && SelectedPPtList.Count > 0 && SelectedPPtList[SelectedPPtList.Count - 1].pptId == "-1")
                        {
                            SelectedPPtList.RemoveAt(SelectedPPtList.Count - 1);
                        }

                        // Both branches take the same UI and logging steps; this one covers a
                        // result object whose succFiles list is empty.
                        if (oRetVal != null && oRetVal.succFiles != null && oRetVal.succFiles.Count <= 0)
                        {
                            DispatcherUtils.BeginInvoke(() =>
                                                    {
                                                        FlowerIsVisibity = false;
                                                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                                                    });
                            Log.Write(Log.LogType.Error, "上传ppt文件出错");
                            return;
                        }
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            FlowerIsVisibity = false;
                            MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                        });
                        Log.Write(Log.LogType.Error, "上传ppt文件出错");
                        return;
                    }
                    // succFiles is read as a dictionary, and only its first entry is used, since
                    // the dialog allows one file.
                    IDictionaryEnumerator enumerator = (IDictionaryEnumerator)oRetVal.succFiles.GetEnumerator();
                    enumerator.MoveNext();
                    string pptServerPath = enumerator.Entry.Value.ToString();
                    AddContent(strDnLocalPath, prepareName, oRetVal.fileMd5, pptServerPath);
                }
                catch (Exception ex)
                {
                    // Any exception in the completion handler hides the overlay and is logged. The
                    // placeholder row is not removed on this path.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        FlowerIsVisibity = false;
                    });
                    Log.Write(Log.LogType.Error, "上传ppt文件出错");
                }

            };
            // Starts the upload to the configured HTTP upload path. The two flags are passed as
            // given.
            uploadService.UpFile(ServerUriService.HttpUploadPath, strDnLocalPath, true, false);
        }

        //检查所选择的ppt课件
        private bool CheckSelectedFile(string FilePath)
        {
            // Runs checks in order and stops at the first failure with a prompt: file name over 50
            // characters, zero size, unsupported type, size over the per-extension limit in MB,
            // and a file that cannot be read.
            string fileExt = FileUtils.GetFileExtNonePoint(FilePath).ToLower();
            if (FileUtils.GetFileName(FilePath).Length > 50)
            {
                MsgBoxService.ShowMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_NameLength,RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                return false;
            }
            if (FileUtils.GetFileSizeByKb(FilePath) <= 0)
            {
                MsgBoxService.ShowMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_EmptyFile,RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                return false;
            }
            if (!FileUtils.CanSupportFileType(FilePath))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourcePush_PushMeterialMsg3"), RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                return false;
            }
            // The size limit depends on the lower-cased extension and comes from the upload size
            // configuration service.
            int limitedSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(fileExt, false);
            if (FileUtils.GetFileSizeByMb(FilePath) > limitedSize)
            {
                MsgBoxService.ShowMsg(string.Format(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_UpLoadFileLimit, limitedSize), RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                return false;
            }
            if (!FileUtils.IsCanRead(new FileInfo(FilePath).FullName))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileOccupied"), RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 增加新课件
        /// </summary>
        /// <param name="localfile"></param>
        /// <param name="preparelogName"></param>
        /// <param name="filemd5"></param>
        private void AddContent(string localfile, string preparelogName, string filemd5, string pptServerPath)
        {
            try
            {
                // Registers the uploaded file as a content record. Its callback turns the pending
                // "-1" selection into the real content id and reloads page 1, so the new entry
                // shows first and checked.
                AddAndModifyContentReq req = new AddAndModifyContentReq();
                //文件路径

                FileInfo f = new FileInfo(localfile);

                login.LoginResp login = ContextService.AddInDataCtx.CurrentLoginUser;
                // This uses the AddIn context's current package, which is a different source from
                // PrepareCenterBootstrapper.PrepareContext used elsewhere in this class.
                LessonPackageInfo package = ContextService.AddInDataCtx.CurrentLessonPackage;
                req.content = new RalmeNix.JsonModel.ResourceOperate.Content();
                //说明是从课件包创建

                if (package != null)
                {
                    // With a current package, the record is tied to its catalog, book, package and
                    // teaching attributes. Otherwise it falls back to the user's teaching info
                    // with an empty school section. With neither, those fields stay unset.
                    req.catalogId = package.catalogId;
                    req.bookId = package.bookId;
                    req.lessonPackageId = package.lessonPackageId;
                    req.content.subjectId = package.subjectId;
                    req.content.term = package.termId;
                    req.content.schoolSection = package.schoolSection;
                    req.content.grade = package.gradeId;
                }
                else if (ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
                {
                    req.content.subjectId = ContextService.AddInDataCtx.UserTeachingInfo.subjectid;
                    req.content.term = ContextService.AddInDataCtx.UserTeachingInfo.term;
                    req.content.schoolSection = string.Empty;
                    req.content.grade = ContextService.AddInDataCtx.UserTeachingInfo.grade;
                }
                string fileFormat = FileUtils.GetFileExtNonePoint(f.FullName);
                string contentType, mediaformat, subContentType, subMediaFormat;
                // Derives the content and media type codes from the extension. For example, "pptx"
                // yields contentType "2", subContentType "20001", subMediaFormat "8" and
                // mediaformat "APPLICATION".
                CheckContentType(fileFormat, out contentType, out mediaformat, out subContentType, out subMediaFormat);
                req.content.format = fileFormat;
                req.content.contentType = contentType;
                req.content.subContentType = subContentType;
                req.content.subMediaFormat = subMediaFormat;
                req.content.mediaformat = mediaformat;
                req.content.encryptStatus = "1";
                // Uses the same shareRange value for both sharing fields.
                req.content.shareing = shareRange;
                req.content.shareRange = shareRange;
                req.content.status = "1";
                req.content.description = string.Empty;
                req.content.name = preparelogName;
                req.content.createUserId = login.loginId;
                req.content.createUserName = login.UserInfo.userName;
                // A single file entry. Its localPath is the server path returned by the upload,
                // not the file's path on disk; size and format come from the local file.
                req.content.fileList = new List<ContentFile>();
                req.content.author = login.UserInfo.userName;
                req.content.authorCompany = login.UserInfo.schoolName;
                var item = new ContentFile();
                item.fileName = FileUtils.GetFileName(f.FullName);
                item.localPath = pptServerPath;
                item.type = "1";
                item.fileMd5 = filemd5;
                item.size = FileUtils.GetFileSize(f.FullName).ToString();
                item.format = fileFormat;
                req.content.fileList.Add(item);

                // The content-level localPath is also set to the server path.
                req.content.localPath = pptServerPath;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(req, (bool isSuccess, AddAndModifyContentResp resp, Exception arg3) =>
                {
                    // Hides the overlay as soon as the reply arrives, whatever the outcome.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        FlowerIsVisibity = false;
                    });
                    try
                    {
                        if (!isSuccess)
                        {
                            // Failure removes the placeholder row and the trailing "-1" selection.
                            // It stops early when the server returned an error code or an
                            // exception came back; otherwise it goes on to the reload below.
                            if (PrepareLogList != null && PrepareLogList.Count > 0 && PrepareLogList[0].preparelogId == "-1")
                            {
                                PrepareLogList.RemoveAt(0);
                            }
                            //删除-1，增加id
                            if (SelectedPPtList != null && SelectedPPtList.Count > 0 && SelectedPPtList[SelectedPPtList.Count - 1].pptId == "-1")
                            {
                                SelectedPPtList.RemoveAt(SelectedPPtList.Count - 1);
                            }
                            if (resp != null && resp.serverResult.resultCode != 0)
                            {
                                return;
                            }
                            if (arg3 != null)
                            {
                                Log.Write(Log.LogType.Error, "新增ppt课件，添加课件资源出错");
                                return;
                            }
                        }
                        try
                        {
                            // Joining the current thread on itself simply waits out the 1500 ms
                            // timeout before the list is reloaded.
                            System.Threading.Thread.CurrentThread.Join(1500);
                            if (resp != null)
                            {
                                // Stores the new id so GetPackageCallBack moves this entry to the
                                // top. Only the first "-1" selection is replaced.
                                _lstUploadPPtId = resp.contentId;
                                foreach (RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage.PPTInfo p in SelectedPPtList)
                                {
                                    if (p.pptId == "-1")
                                    {
                                        p.pptId = resp.contentId;
                                        break;
                                    }

                                }
                            }
                            // Reloads page 1; GetPackageCallBack then moves the new entry to the
                            // top and checks it.
                            LoadPrepareLogCommandExecute(1);
                        }
                        catch (Exception ex)
                        {
                            // A failure during the reload clears the pending id, so a later load
                            // does not reorder rows.
                            _lstUploadPPtId = "";
                            Log.Write(Log.LogType.Error, "新增ppt课件，添加课件资源后刷新Ppt列表出错", "AddPrepareLog");
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Write(Log.LogType.Error, e.Message + "新增ppt课件，添加课件资源出错", "AddPrepareLog");
                    }
                }, true);

            }
            catch (Exception ex)
            {
                //处理异常
                Log.Write(Log.LogType.Error, "AddContentError", ex.ToString(), "AddMyContent");
            }
        }

        /// <summary>
        /// Maps a file extension, in any case, to four type codes sent with a content record. An
        /// empty or null format, or an extension not listed, gives contentType "4" and empty
        /// strings for the other three. For example, "MP4" is lowercased and yields "4", "40012",
        /// "6" and "VIDEO".
        /// </summary>
        public static void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            if (!String.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "txt"://文本
                    case "doc"://文本
                    case "docx"://文本
                        contentType = "4";
                        subContentType = "40001";
                        subMediaFormat = "2";
                        mediaformat = "TEXT";
                        break;
                    case "jpg":
                    case "png":
                    case "gif":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        break;
                    // PPT files share the same codes as xls, xlsx, zip and pdf below.
                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    case "swf":
                    case "zhtml":
                        contentType = "4";
                        subContentType = "40008";
                        subMediaFormat = "4";
                        mediaformat = "ANIMATION";
                        break;
                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        break;
                    case "mp4":
                    case "mov":
                    case "flv":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        break;
                    case "xls":
                    case "xlsx":
                    case "zip":
                    case "pdf":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;

                    default:
                        contentType = "4";
                        subContentType = String.Empty;
                        subMediaFormat = String.Empty;
                        mediaformat = String.Empty;
                        break;
                }
            }
            else
            {
                contentType = "4";
                subContentType = String.Empty;
                subMediaFormat = String.Empty;
                mediaformat = String.Empty;
            }
        }



        /// <summary>
        /// 保存添加课例包
        /// </summary>
        private void AddLessonPackageCommandExecute()
        {
            // Disabled before validation; each early return below turns it back on.
            BtnSureEnable = false;
            // In extend mode (title hidden) at least one PPT must be picked before saving.
            if (TitleVisibility == Visibility.Collapsed &&  SelectedPPtList != null && SelectedPPtList.Count == 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_SelectPPTCourseware"), RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                BtnSureEnable = true;
                return;
            }
            // The name is checked after trimming, so a title of only spaces counts as empty.
            if (string.IsNullOrEmpty(Title.Trim()))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_LessonpackageNameEmpty"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                BtnSureEnable = true;
                return;
            }
            // A package created by another account is not changed directly. A course hour is added
            // first, and AddCourseCallBack then refers the PPTs to the new course hour id. This
            // compares createUserId with the current userAccount, and the comparison throws if
            // createUserId is null.
            if (_lessonPackage != null && !_lessonPackage.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
            {
                // The course hour takes the existing package's name. Book, catalog and teaching
                // fields come from the global prepare context.
                AddCourseHourInfoReq req = new AddCourseHourInfoReq();
                var hour = new RalmeNix.JsonModel.LessonPackage.AddCourseHourInfo.CourseHour();
                hour.bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId;
                hour.catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId;
                hour.courseHourName = _lessonPackage.lessonPackageName;
                hour.gradeId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.gradeId;
                hour.sectionId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.schoolSection;
                hour.termId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.termId;
                hour.subjectId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.subjectId;
                req.courseHour = hour;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddCourseHourInfoReq, AddCourseHourInfoResp>().GetJsonData(req, AddCourseCallBack);

                return;
            }
            // The user's own package: selected PPTs are referred to it directly, and no new
            // package is made.
            if (_lessonPackage != null)
            {
                ReferPPTToLessonPackageCommandExecute(_lessonPackage.lessonPackageId);
                return;
            }

            // No package was passed in, so a new one is created from the global context's current
            // package and courseware, with Title as its name.
            AddLessonPackageReq request = new AddLessonPackageReq
            {
                preparelogType = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.preparelogType,
                bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId,
                catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId,
                gradeId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.gradeId,
                shareRange = shareRange,
                subjectId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.subjectId,
                termId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.termId,
                lessonPackageName = Title,
                schoolSection = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.schoolSection
            };
            if (selectedTeachPlan != null)
            {
                request.teachingPlanId = selectedTeachPlan.teachingPlanId;
            }
            BusinessLaunchCommonFactory.GetInstance()
                   .GetJsonDataService<AddLessonPackageReq, AddLessonPackageResp>()
                   .GetJsonData(request, AddLessonPackageCallBack);
        }

        /// <summary>
        /// A failure shows the server message as a prompt for NetError or as a warning for
        /// LocalFailed, logs it, and re-enables the button. On success the new id is kept for
        /// GetCreatedLessonpackage and the window closes.
        /// </summary>
        private void AddLessonPackageCallBack(bool isSuccess, AddLessonPackageResp resp, Exception exception)
        {
            if (!isSuccess)
            {
                //异常出错
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    Log.Write(Log.LogType.Error, "新增课例包列表错误", resp.serverResult.resultMessage);
                    if (resp.serverResult.resultCode == ResultCodeEnum.NetError)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                    else if (resp.serverResult.resultCode == ResultCodeEnum.LocalFailed)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
                DispatcherUtils.BeginInvoke(() =>
                              {
                                  BtnSureEnable = true;
                                  FlowerIsVisibity = false;
                              });

                return;
            }

            // Records the new package id so the caller can read it after the dialog closes.
            if (_lessonPackage == null)
            {
                _lessonPackage = new LessonPackageInfo() { lessonPackageId = resp.lessonPackageId };
            }
            //引用课件
            if (bStepOver)
            {
                // With bStepOver true, the window closes here with changed false, so no refresh
                // message or popup is sent.
                DispatcherUtils.BeginInvoke(() =>
                              {
                                  CloseWin();
                              });
                return;
            }
            ReferPPTToLessonPackageCommandExecute(resp.lessonPackageId);
        }

        /// <summary>
        /// Handles the course-hour reply for a package owned by another user. Failure is handled
        /// the same way as in AddLessonPackageCallBack; success goes on to the reference step.
        /// </summary>
        private void AddCourseCallBack(bool isSuccess, AddCourseHourInfoResp resp, Exception exception)
        {
            if (!isSuccess)
            {
                //异常出错
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    Log.Write(Log.LogType.Error, "新增课时错误", resp.serverResult.resultMessage);
                    if (resp.serverResult.resultCode == ResultCodeEnum.NetError)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                    else if (resp.serverResult.resultCode == ResultCodeEnum.LocalFailed)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
                DispatcherUtils.BeginInvoke(() =>
                {
                    BtnSureEnable = true;
                    FlowerIsVisibity = false;
                });

                return;
            }
            // Must be set before referring, because ReferPPTToLessonPackageCommandExecute reads it
            // to copy the existing package's contents.
            IsFromOthers = true;
            //课时添加成功,创建课例包
            ReferPPTToLessonPackageCommandExecute(resp.courseHourId);
        }

        //将课件引用到课例包
        private void ReferPPTToLessonPackageCommandExecute(string lessonPackageId)
        {
            // pptList is the SelectedPPtList object itself, so entries added below also end up in
            // SelectedPPtList.
            ReferPPTToLessonPackageReq req = new ReferPPTToLessonPackageReq { lessonPackageId = lessonPackageId, pptList = SelectedPPtList };
            // When saving a copy of another user's package, the new course hour also gets the
            // package's resources as refType "4" and its prepare log as refType "2", next to the
            // user's picks.
            if (IsFromOthers)
            {
                if (_lessonPackage != null && _lessonPackage.resourceList != null && _lessonPackage.resourceList.Count > 0)
                {
                    foreach (LessonResourceInfo resourceInfo in _lessonPackage.resourceList)
                    {
                        req.pptList.Add(new PPTInfo() { pptId = resourceInfo.resourceId, refType = "4" });
                    }
                }
                if (_lessonPackage != null && _lessonPackage.prepareLog != null && !string.IsNullOrEmpty(_lessonPackage.prepareLog.preparelogId))
                {
                    req.pptList.Add(new PPTInfo() { pptId = _lessonPackage.prepareLog.preparelogId, refType = "2" });
                }
            }
            BusinessLaunchCommonFactory.GetInstance()
                                            .GetJsonDataService<ReferPPTToLessonPackageReq, ReferPPTToLessonPackageResp>()
                                            .GetJsonData(req, ReferPPTToLessonCallBack);
        }

        /// <summary>
        /// Finishes every referring path. On failure it logs and re-enables the button. On success
        /// it merges the returned resources into the passed-in package and closes the window,
        /// flagged as changed when resources came back in extend mode.
        /// </summary>
        private void ReferPPTToLessonCallBack(bool isSuccess, ReferPPTToLessonPackageResp resp, Exception exception)
        {
            if (!isSuccess)
            {
                //异常出错
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    Log.Write(Log.LogType.Error, "把ppt课件和课例包关联", resp.serverResult.resultMessage);
                    if (resp.serverResult.resultCode == ResultCodeEnum.NetError)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                    else if (resp.serverResult.resultCode == ResultCodeEnum.LocalFailed)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), RalmeNix.UIResources.Enums.ShowModes.Screen);
                    }
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                }
                // This failure path re-enables the button but does not hide the overlay.
                BtnSureEnable = true;
                return;

            }
            // Only the user's own package gets the returned resources appended. A copy made for
            // another user's package leaves _lessonPackage as it was.
            if (IsFromPackage && resp.resourceList != null && resp.resourceList.Count > 0 && !IsFromOthers)
            {
                if (_lessonPackage.resourceList == null)
                {
                    // Creates the list when the package had none, so AddRange has a target.
                    _lessonPackage.resourceList = new List<LessonResourceInfo>();
                }
                _lessonPackage.resourceList.AddRange(resp.resourceList);
            }
            DispatcherUtils.Invoke(() =>
                                       {
                                           // changed is true only in extend mode with returned
                                           // resources, and that triggers the catalog refresh and
                                           // the success popup in CloseWin.
                                           bool changed = IsFromPackage && resp.resourceList != null && resp.resourceList.Count > 0;
                                           CloseWin(changed);
                                       });
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void CancelCommand_Execute()
        {
            // Closes without changes, so no refresh message or popup is sent.
            CloseWin();
        }

        //关闭界面
        private void CloseWin(bool changed = false)
        {
            // Does nothing if the owning window cannot be found; even with changed set, no refresh
            // message or popup is sent then.
            Window win = OwnWindowService.GetOwnWindow();
            if (win == null)
            {
                return;
            }
            // A change broadcasts MSG_REFUSHRECATALOG so other views can refresh, and shows a
            // popup. The save-as text replaces the new-courseware text when IsFromOthers is set.
            if (changed)
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                    string msg = LanguageFactory.GetStringByKey("GlobalLanguage_NewPPTCoursewareSuccess");
                    if (IsFromOthers)
                    {
                        msg = LanguageFactory.GetStringByKey("GlobalLanguage_SuccessSaveAs");
                    }
                    MsgBoxService.ShowPopupMsg(msg, true);
                });
            }
            // Closes the window in every case that reaches here; the notification and popup above
            // are only queued.
            win.Close();
        }
        #endregion
    }
}
