/*
 * Backs a class works gallery: it loads the teacher's classes, builds a catalog tree for the
 * selected class, and pages a mixed list of catalogs and works from the server into
 * ClassWorksList. The constructor calls InitClass, whose ClassInfos setter picks the first class.
 * A later switch to a different class runs InitClassData, which refreshes the search condition,
 * rebuilds the tree and loads the first page. ReloadClassWorks, the search commands and the
 * messenger callbacks all rebuild _loadMsg through RefreshSearchConditon before AsyncLoadWorks
 * reads it. AsyncLoadWorks and PagEndAction share _classWorksList, tempMyCatalogList, catalogIndex
 * and totalNum to keep catalogs ahead of works while pages are appended. Messenger refreshes
 * arrive only between Register and UnRegister.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using AddinService.Model.WorksLibrary;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.deleteClassPicture;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.JsonModel.WorksLibrary.getClassPictures;
using RalmeNix.JsonModel.WorksLibrary.getClassRootPictures;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.JsonModel.WorksLibrary.removePictureFromClassCatalog;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using RalmeNix.WorksLibrary.Controls;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.WorksLibrary.Enums;

namespace RalmeNix.WorksLibrary.ViewModel
{
    public class ClassWorksViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so the two callbacks RootPicCallBack and PicCallBack take turns across every
        /// instance of this view model, not just this one.
        /// </summary>
        private static readonly object OLoadDataLock = new object();
        /// <summary>
        /// Index in _classWorksList where the next batch of buffered catalogs goes. AsyncLoadWorks
        /// resets it on a first page, and both batch loops advance it, so catalogs stay in one
        /// block ahead of the works.
        /// </summary>
        private int catalogIndex = 0;
        /// <summary>
        /// Set from totalPicNum in AsyncLoadWorks or totalRecord in PicCallBack, and becomes 0 when
        /// that text does not parse. PagEndAction and the page count for the detail view both read
        /// it.
        /// </summary>
        private int totalNum = 0; // 表示数据总数
        /// <summary>
        /// Upper bound on how many buffered catalogs one pass of AsyncLoadWorks or PagEndAction
        /// moves into the visible list.
        /// </summary>
        const int catalogSize = 50;

        /// <summary>
        /// Date filter whose Value RefreshSearchConditon parses as an integer. While it is null the
        /// previous dateRange and StartTime in _loadMsg are kept.
        /// </summary>
        private CommboDataModel selectedDate;

        /// <summary>
        /// Only RootPicCallBack sets this. The CatalogId getter falls back to it while _catalogId
        /// is empty.
        /// </summary>
        string _rootCatalogId;
        string _catalogId;
        string _catalogName;
        ClassGalleryLevelInfo _selectCatalog;
        bool _onSelectMode;
        PaginationInfo _resourcePaperInfo;
        TeachClassInfo _currentClass;
        List<TeachClassInfo> _classInfos;
        /// <summary>
        /// Provides "now" for EndTime in RefreshSearchConditon and for the start times in
        /// GetDataTypeStartTimes.
        /// </summary>
        readonly ISystemTimeService timeService = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();
        MenuSearchViewModel _myMenuSearchViewModel;
        /// <summary>
        /// The one search condition, rebuilt in place by RefreshSearchConditon. AsyncLoadWorks
        /// reads its fields directly and GetClassCatalog reads its ClassId, so it must be refreshed
        /// for the current class before either runs.
        /// </summary>
        readonly SearchCondition _loadMsg = new SearchCondition();
        /// <summary>
        /// True while the select-all action is offered. SelectAllWorksCommandExcule sets it false,
        /// and both the cancel command and a clearing reload set it back to true.
        /// </summary>
        bool _btnSelectAll = true;
        ObservableCollection<ClassWorkItem> _classWorksList;
        ObservableCollection<ClassGalleryLevelInfo> classGalleryLevelInfoList;
        /// <summary>
        /// Catalogs from the last first-page response that did not fit in the first batch of
        /// catalogSize. PagEndAction drains it.
        /// </summary>
        ObservableCollection<ClassWorkItem> tempMyCatalogList = new ObservableCollection<ClassWorkItem>();

        /// <summary>
        /// The only assignment shown is Collapsed, made when selection is cancelled.
        /// </summary>
        Visibility _deleteVisiable;

        SortOrderEnums _sortOrder = SortOrderEnums.LastModifyTimeDesc;

        public ClassWorksViewModel(CommboDataModel data = null)
        {
            //根目录选中
            this.IsRootCatalog = true;
            // InitClass reaches the CurrentClass setter with no previous class, so no data is
            // loaded here. The first load needs InitClassData, ReloadClassWorks or a search
            // change.
            InitClass();
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
            // The date list must hold an entry whose Label equals the name of 最近7天, because the
            // FirstOrDefault result is used without a null check.
            MyMenuSearchViewModel.DateTypeList.FirstOrDefault(p => p.Label == GetDataDateType.最近7天.ToString()).IsChecked = true;
            // Any change in the search panel reloads from page 1 through ReloadClassWorks.
            MyMenuSearchViewModel.SearchConditonChanged += MyMenuSearchViewModel_SearchConditonChanged;
            // Stored after the subscriptions and with no reload. The first RefreshSearchConditon,
            // whenever it runs, picks this up.
            this.selectedDate = data;
        }

        private void DateTypeChangedCallback(CommboDataModel obj)
        {
            // The date is stored before the reload so that RefreshSearchConditon, called inside
            // ReloadClassWorks, builds StartTime and dateRange from the new value.
            this.selectedDate = obj;
            ReloadClassWorks();
        }

        public void Register()
        {
            // Each message is unregistered for this instance before it is registered again.
            // UnRegister removes the same two messages, so the pair brackets the time the view
            // model reacts to outside refreshes.
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(AddinService.Message.WorksLibraryMsg.MSG_REFRESHDATETYPECLASS, this);
            messanger.Register(AddinService.Message.WorksLibraryMsg.MSG_REFRESHDATETYPECLASS, (CommboDataModel d) => DateTypeChangedCallback(d), this);

            messanger.UnRegister(AddinService.Message.WorksLibraryMsg.MSG_RefleshMsg, this);
            // The refresh message takes ReloadClassWorksBackNow. That path keeps the current page
            // depth instead of going back to page 1.
            messanger.Register(AddinService.Message.WorksLibraryMsg.MSG_RefleshMsg, () => ReloadClassWorksBackNow(), this);
        }
        public void UnRegister()
        {
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(AddinService.Message.WorksLibraryMsg.MSG_REFRESHDATETYPECLASS, this);
            messanger.UnRegister(AddinService.Message.WorksLibraryMsg.MSG_RefleshMsg, this);
        }

        private void MyMenuSearchViewModel_SearchConditonChanged()
        {
            ReloadClassWorks();
        }

        bool _isTeacherMode;
        public bool IsTeacherMode
        {
            get { return _isTeacherMode; }
            set { _isTeacherMode = value; }
        }

        public bool _isRootCatalog { get; set; }
        public bool IsRootCatalog
        {
            get { return _isRootCatalog; }
            set
            {
                _isRootCatalog = value;
                this.RaisePropertyChanged("IsRootCatalog");
            }
        }


        public string CatalogId
        {
            // Falls back to the root id when no catalog id is set. For example, _catalogId "" and
            // _rootCatalogId "r1" gives "r1", and _catalogId "c5" gives "c5".
            get { return string.IsNullOrEmpty(_catalogId) ? _rootCatalogId : _catalogId; }
            set
            {
                _catalogId = value;
                this.RaisePropertyChanged("CatalogId");
            }
        }


        public string catalogName
        {
            get { return _catalogName; }
            set
            {
                _catalogName = value;
                this.RaisePropertyChanged("catalogName");
            }
        }



        // select catalog
        public ClassGalleryLevelInfo SelectCatalog
        {
            get { return _selectCatalog; }
            set
            {
                _selectCatalog = value;
                // Choosing any catalog, including null, always leaves multi-select mode.
                OnSelectMode = false;
                this.RaisePropertyChanged("SelectCatalog");
            }
        }

        public bool OnSelectMode
        {
            get { return _onSelectMode; }
            set
            {
                _onSelectMode = value;
                this.RaisePropertyChanged("OnSelectMode");
            }
        }
        public bool BtnSelectAll
        {
            get { return _btnSelectAll; }
            set
            {
                _btnSelectAll = value;
                this.RaisePropertyChanged("BtnSelectAll");
            }
        }

        public PaginationInfo ResourcePaperInfo
        {
            // Created lazily, so PageIndex and PageSize can be read before anything assigns this
            // property.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                this.RaisePropertyChanged("ResourcePaperInfo");
            }
        }


        public TeachClassInfo CurrentClass
        {
            get { return _currentClass; }
            set
            {
                // Compares class ids, not instances. The first assignment has no previous id and
                // only raises the change, while a switch from class A to class B clears the tree,
                // the list and the selection, then reloads through InitClassData.
                var preClassId = _currentClass == null ? string.Empty : _currentClass.classId;
                _currentClass = value;
                if (!string.IsNullOrEmpty(preClassId) && preClassId != _currentClass.classId)
                {
                    SelectCatalog = null;
                    // Clearing through the properties also creates the backing fields.
                    // GetClassCatalog and AsyncLoadWorks later write to those fields directly.
                    ClassGalleryLevelInfoList.Clear();
                    ClassWorksList.Clear();
                    InitClassData();
                }
                this.RaisePropertyChanged("CurrentClass");
            }
        }


        public List<TeachClassInfo> ClassInfos
        {
            get { return _classInfos; }
            set
            {
                _classInfos = value;
                // A non-empty list always selects its first class, which runs the CurrentClass
                // rules above. A null or empty list leaves CurrentClass unchanged.
                if (_classInfos != null && _classInfos.Count > 0)
                {
                    CurrentClass = ClassInfos[0];
                }
                this.RaisePropertyChanged("ClassInfos");
            }
        }


        public MenuSearchViewModel MyMenuSearchViewModel
        {
            get { return _myMenuSearchViewModel ?? (_myMenuSearchViewModel = new MenuSearchViewModel()); }
            set
            {
                _myMenuSearchViewModel = value;
                this.RaisePropertyChanged("MyMenuSearchViewModel");
            }
        }

        private ICommand _searchCmd;
        public ICommand SearchCmd
        {
            // The key parameter is not used. The search text comes from
            // MyMenuSearchViewModel.KeyWord when RefreshSearchConditon runs.
            get { return _searchCmd ?? (_searchCmd = new RelayCommand<string>(key => ReloadClassWorks())); }
        }

        private ICommand _checkedCommand;
        public ICommand CheckedCommand
        {
            get { return _checkedCommand ?? (_checkedCommand = new RelayCommand<object>(CheckedCommand_Excuse)); }
        }

        private ICommand _cancelSelectCommond;
        public ICommand CanceLSelectCommond
        {
            get { return _cancelSelectCommond ?? (_cancelSelectCommond = new RelayCommand(CancelSelect_Excuse)); }
        }


        public ObservableCollection<ClassWorkItem> ClassWorksList
        {
            get { return _classWorksList ?? (_classWorksList = new ObservableCollection<ClassWorkItem>()); }
            set
            {
                _classWorksList = value;
                this.RaisePropertyChanged("ClassWorksList");
            }
        }

        public ObservableCollection<ClassGalleryLevelInfo> ClassGalleryLevelInfoList
        {
            get { return classGalleryLevelInfoList ?? (classGalleryLevelInfoList = new ObservableCollection<ClassGalleryLevelInfo>()); }
            set
            {
                classGalleryLevelInfoList = value;
                this.RaisePropertyChanged("ClassGalleryLevelInfoList");
            }
        }

        public SortOrderEnums SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                this.RaisePropertyChanged("SortOrder");
            }
        }

        #region 删除和移动

        /// <summary>
        /// 删除
        /// </summary>
        public Visibility DeleteVisiable
        {
            get { return _deleteVisiable; }
            set
            {
                _deleteVisiable = value;
                this.RaisePropertyChanged("DeleteVisiable");
            }
        }

        private ICommand _pushworksCommand;
        public ICommand PushworksCommand
        {
            get { return _pushworksCommand ?? (_pushworksCommand = new RelayCommand<ClassWorkItem>(PushworksCommandExcule)); }
        }

        private ICommand _selectAllWorksCommand;
        public ICommand SelectAllWorksCommand
        {
            get { return _selectAllWorksCommand ?? (_selectAllWorksCommand = new RelayCommand(SelectAllWorksCommandExcule)); }
        }
        private ICommand _cancelSelectAllWorksCommand;
        public ICommand CancelSelectAllWorksCommand
        {
            get { return _cancelSelectAllWorksCommand ?? (_cancelSelectAllWorksCommand = new RelayCommand(CancelSelectAllWorksCommandExcule)); }
        }

        private ICommand _deleteWorksCommand;
        public ICommand DeleteWorksCommand
        {
            // Delete is enabled while any item is selected. Move uses a stricter rule.
            get { return _deleteWorksCommand ?? (_deleteWorksCommand = new RelayCommand(DeleteWorksCommandExcule, CanDeleteWorksCommandCanExec)); }
        }

        private ICommand _moveWorksCommand;
        public ICommand MoveWorksCommand
        {
            get { return _moveWorksCommand ?? (_moveWorksCommand = new RelayCommand(MoveWorksCommandExcule, CanMoveWorksCommandCanExec)); }
        }


        /// <summary>
        /// 选择移动目录命令
        /// </summary>
        private bool CanMoveWorksCommandCanExec()
        {
            // Move is enabled only when at least one work is selected and no catalog is. For
            // example, two works give true, while two works plus one folder give false.
            return ClassWorksList.Any(o => o.IsSelected && !o.IsCatalog) && !ClassWorksList.Any(o => o.IsSelected && o.IsCatalog);
            //  只允许选择作品，且只选择作品才可见
        }

        /// <summary>
        /// 选择移动目录命令
        /// </summary>
        private void MoveWorksCommandExcule()
        {
            // Only selected works are handed to the picker, together with the current catalog and
            // the class id from _loadMsg.
            ObservableCollection<ClassWorkItem> toMoveList = ClassWorksList.Where(o => o.IsSelected && !o.IsCatalog).ToObservableCollection();
            SelectMoveCatalog SelectCatalogUI = new SelectMoveCatalog(toMoveList, SelectCatalog, _loadMsg.ClassId);
            Window ownerWindow = null;

            // With no window service the popup is shown with a null owner.
            if (OwnWindowService != null)
            {
                ownerWindow = OwnWindowService.GetOwnWindow();
            }
            // 打开选择目录
            UIResources.Controls.AiPopupWin.Show(ownerWindow, SelectCatalogUI, new Thickness(0), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SelectMoveCatalog);

            // The outcome is read from the picker's DataContext after Show returns. The list
            // reloads only when that model exists and reports isSuccess.
            SelectMoveCatalogModel selectCatalogModel = SelectCatalogUI.DataContext as SelectMoveCatalogModel;
            if (selectCatalogModel != null && selectCatalogModel.isSuccess)
            {//移动成功 刷新界面
                ReloadClassWorks();
            }
        }


        /// <summary>
        ///删除命令
        /// </summary>
        private void DeleteWorksCommandExcule()
        {
            // Selected items are split over two requests. Catalogs, and works whose isShared is
            // not "1", go to DeleteClassPictureReq. Works with isShared "1" go to
            // RemovePictureFromClassCatalogReq instead.
            RemovePictureFromClassCatalogReq reqUnDeleteFromClass = new RemovePictureFromClassCatalogReq();
            reqUnDeleteFromClass.catalog2PictureList = new List<Catalog2Picture>();

            DeleteClassPictureReq reqDeleteFromClass = new DeleteClassPictureReq();
            reqDeleteFromClass.catalogIdList = new List<string>();
            reqDeleteFromClass.catalog2PictureList = new List<Catalog2Picture>();

            if (ClassWorksList != null)
            {
                foreach (ClassWorkItem item in ClassWorksList)
                {
                    if (item.IsSelected)
                    {
                        if (item.IsCatalog)
                        {
                            // 目录删除
                            reqDeleteFromClass.catalogIdList.Add(item.CatalogId);
                        }
                        else
                        {
                            //作品删除
                            Catalog2Picture deletePic = CommonHelper.ClassWorkItemToCatalog2Picture(item);

                            if (!item.isShared.Equals("1"))
                                reqDeleteFromClass.catalog2PictureList.Add(deletePic);
                            else
                                reqUnDeleteFromClass.catalog2PictureList.Add(deletePic);
                        }
                    }
                }
            }

            string promptText = "确认删除？";
            // The extra warning is added only when at least one catalog is in the delete request.
            if (reqDeleteFromClass.catalogIdList.Count > 0)
                promptText += "\n\n删除作品集将会删除他的作品集和作品。";
            MsgResult msgResult = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(promptText, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (msgResult == MsgResult.Cancel) return;

            bool re = false;
            bool re1 = false;
            string errmsg = "";
            string errmsg1 = "";

            // Each request is sent only when it has content, so deleting only shared works never
            // calls the delete service, and both services are called when both kinds are selected.
            if (reqDeleteFromClass.catalogIdList.Count > 0 || reqDeleteFromClass.catalog2PictureList.Count > 0)
            {
                DeleteClassPictureResp respDeleteFromClass;
                IService<DeleteClassPictureReq, DeleteClassPictureResp> service = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteClassPictureReq, DeleteClassPictureResp>();
                re = service.GetJsonData(reqDeleteFromClass, out respDeleteFromClass, out errmsg, true);
            }
            if (reqUnDeleteFromClass.catalog2PictureList.Count > 0)
            {
                RemovePictureFromClassCatalogResp respUnDeleteFromClass;
                IService<RemovePictureFromClassCatalogReq, RemovePictureFromClassCatalogResp> service1 = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RemovePictureFromClassCatalogReq, RemovePictureFromClassCatalogResp>();
                re1 = service1.GetJsonData(reqUnDeleteFromClass, out respUnDeleteFromClass, out errmsg1, true);
            }
            // Non-short-circuit OR: the view refreshes if either call succeeded. For example, re
            // true and re1 false refreshes and shows the success popup, and the error text from
            // the second call is not shown. Errors are shown only when neither call succeeded.
            if (re | re1)
            {
                // The selection is saved because the tree is rebuilt with new node objects. It is
                // then put back and passed to ReloadClassWorks, which matches nodes by Id to
                // highlight and expand the same catalog again.
                ClassGalleryLevelInfo selectCatalog = SelectCatalog;
                ClassGalleryLevelInfoList.Clear();
                GetClassCatalog();
                SelectCatalog = selectCatalog;
                ReloadClassWorks(SelectCatalog);
                ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_DeleteSuccess"));
            }
            else
            {
                if (!re && errmsg != "")
                {
                    ShowMsg(errmsg);
                }
                if (!re1 && errmsg1 != "")
                {
                    ShowMsg(errmsg1);
                }
            }
        }

        private bool CanDeleteWorksCommandCanExec()
        {
            // True when at least one item of any kind is selected.
            return ClassWorksList.Any(o => o.IsSelected);
        }


        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAllWorksCommandExcule()
        {
            if (ClassWorksList != null)
            {
                foreach (ClassWorkItem item in ClassWorksList)
                {
                    // An item is selectable when isDefault is null, or when isDefault is "0" and
                    // CatalogType is not "3". For example, isDefault "1" stays unselected.
                    if (item.isDefault == null || (item.isDefault.Equals("0") && !item.CatalogType.Equals("3")))//默认目录和素材文件夹无法选择删除、移动操作
                        item.IsSelected = true;
                }
            }
            // Switches the button to its cancel state. The cancel command applies the same filter
            // in reverse and sets the flag back.
            BtnSelectAll = false;
        }

        /// <summary>
        /// 取消全选
        /// </summary>
        private void CancelSelectAllWorksCommandExcule()
        {
            if (ClassWorksList != null)
            {
                foreach (ClassWorkItem item in ClassWorksList)
                {
                    if (item.isDefault == null || (item.isDefault.Equals("0") && !item.CatalogType.Equals("3")))//默认目录和素材文件夹无法选择删除、移动操作
                        item.IsSelected = false;
                }
            }
            BtnSelectAll = true;
        }
        #endregion

        #region 班级作品排行


        private ICommand _showWorksRankingCommand;
        public ICommand ShowWorksRankingCommand
        {
            get { return _showWorksRankingCommand ?? (_showWorksRankingCommand = new RelayCommand<object>(ShowWorksRankingCommandExcule)); }
        }
        private void ShowWorksRankingCommandExcule(object obj)
        {
            // A class is required because the ranking view model is built from its id.
            if (CurrentClass == null)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_TeachClassNotExist"), GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            ClassWorkRankView uc = new ClassWorkRankView();
            ClassWorkRankViewModel vm = new ClassWorkRankViewModel(CurrentClass.classId);
            // Passes CatalogId, so the ranking uses the open folder or the root fallback.
            vm.Init(CatalogId);
            uc.DataContext = vm;
            IResourcePlayerService _resPlayerService = PlayerFactory.GetResourceLoader(uc, ResourceEnvironment.Library, GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_WorksRankList"));
            // This dialog is owned by the application's main window, not by OwnWindowService.
            _resPlayerService.ShowAsDialog(System.Windows.Application.Current.MainWindow, AddinService.Enum.ResourcePlayer.ResourceJoint.LibCast);
        }
        #endregion

        #region 评价

        private ICommand _worksEvaluateCommand;
        public ICommand WorksEvaluateCommand
        {
            get { return _worksEvaluateCommand ?? (_worksEvaluateCommand = new RelayCommand<ClassWorkItem>(WorksEvaluateCommandExcule)); }
        }

        /// <summary>
        /// 评价
        /// </summary>
        /// <param name="obj"></param>
        private void WorksEvaluateCommandExcule(ClassWorkItem obj)
        {
            ClassWorkItem wModel = obj;
            // The detail dialog opens only when OpenWorkShowView reports true.
            bool isOpened = CommonHelper.OpenWorkShowView(wModel);

            if (isOpened)
            {
                int workIndex = CommonHelper.CalcWorkInWorksIndex(ClassWorksList, wModel, ResourcePaperInfo.PageSize);
                // Ceiling division of the server total by page size. For example, totalNum 45 and
                // PageSize "20" give 45 % 20 = 5, so 45 / 20 + 1 = 3 pages, and totalNum 40 gives
                // exactly 2.
                int allpage = totalNum % StringUtils.ToInt(ResourcePaperInfo.PageSize) == 0 ? totalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) : totalNum / StringUtils.ToInt(ResourcePaperInfo.PageSize) + 1;
                //界面打包信息
                WorkDetailParam workDetailParams = new WorkDetailParam
                {
                    DateRange = _loadMsg.dateRange,
                    CatalogType = "3",//只查询作品 0全部 1目录 2素材 3作品
                    PageSize = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                    PageIndex = workIndex,
                    AllPage = allpage,
                    //查询范围
                    CatalogId = CatalogId,
                    PicId = wModel.Id,
                    FileSortOrder = ((int)SortOrder).ToString(),
                    ViewTypeDetail = "list",
                    WorksCount = ClassWorksList.Count(e => e.ResourceType != default(WorksFileTypes)).ToString(),
                    StartTime = _loadMsg.StartTime,
                    EndTime = _loadMsg.EndTime,
                    ClassId = CurrentClass.classId,//获取评价信息
                    IsNotMySelf = "0",
                    ResxTypes = _loadMsg.ResxTypes,
                };
                var resItem = new ResourceInfo
                {
                    AddInfo = new ResourceAddInfo()
                };
                // The detail control receives its parameters through the Reserve slot of
                // ResourceInfo.AddInfo.
                resItem.AddInfo.Reserve = workDetailParams;

                var uc = new WorkEvaluateDetail(resItem);

                var _resPlayerService = PlayerFactory.GetResourceLoader(uc, ResourceEnvironment.Library, GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_WorksDetail"), null, false);
                _resPlayerService.ShowAsDialog(OwnWindowService.GetOwnWindow(), AddinService.Enum.ResourcePlayer.ResourceJoint.LibCast);
            }
        }

        private void OwnPageChanged(ClassWorkItem res)
        {
            // Any page change restarts from page 1 with a refreshed condition.
            ReloadClassWorks();
        }
        #endregion

        private void RefreshSearchConditon()
        {
            // Without a class, _loadMsg keeps its old values, and later loads use them.
            if (this.CurrentClass == null)
                return;
            _loadMsg.ClassId = this.CurrentClass.classId;
            // An empty keyword becomes null. ResxTypes joins the selected type ids with commas, so
            // ids 1 and 3 give "1,3", and none gives "".
            _loadMsg.KeyWord = String.IsNullOrEmpty(MyMenuSearchViewModel.KeyWord) ? null : MyMenuSearchViewModel.KeyWord;
            _loadMsg.ResxTypes = string.Join(",", MyMenuSearchViewModel.SelectedWorkTypeId.ToArray());

            if (selectedDate != null)
            {
                // int.Parse throws when Value is not an integer. A Value of 6 yields dateRange "3"
                // and any other integer yields "4". StartTime comes from CommonHelper, not from
                // the method below.
                _loadMsg.dateRange = int.Parse(selectedDate.Value) == 6 ? "3" : "4"; // 不指定 3    指定4
                _loadMsg.StartTime = CommonHelper.GetDataTypeStartTimes((GetDataDateType)int.Parse(selectedDate.Value));
            }
            // The end bound is always the end of today from the system time service, whatever date
            // filter is chosen.
            _loadMsg.EndTime = timeService.GetNow().ToString("yyyy-MM-dd 23:59:59");
            _loadMsg.SortOrder = EnumUtils.EnumToString(SortOrder);
            // Read through the property, so an empty _catalogId falls back to the root id.
            _loadMsg.CatalogId = CatalogId;
        }
        /// <summary>
        /// Returns a lower time bound as text. It returns "" when there is no time service, for 全部,
        /// for unlisted values or when an exception occurs.
        /// </summary>
        private string GetDataTypeStartTimes(GetDataDateType dateType)
        {
            // 当前时间 
            string sT = "";
            if (timeService == null)
            {
                return string.Empty;
            }
            try
            {
                DateTime systemTime = timeService.GetNow().Date;
                switch (dateType)
                {
                    case GetDataDateType.最近7天:
                        // Today minus six days at midnight, so the range covers seven calendar
                        // days including today.
                        sT = systemTime.AddDays(-6).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.今天:
                        // Yesterday at 23:59:59, a bound just before today starts.
                        sT = systemTime.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                        break;
                    case GetDataDateType.一月内:
                        sT = systemTime.AddMonths(-1).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.本周内:
                        DayOfWeek week = systemTime.DayOfWeek;
                        // Weeks start on Monday. For example, Sunday steps back 6 days, Wednesday
                        // steps back 3 − 1 = 2 days and Monday steps back 0.
                        int result = week == DayOfWeek.Sunday ? 6 : (int)week - (int)DayOfWeek.Monday;
                        sT = systemTime.AddDays(-result).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.本月内:
                        // Steps back Day − 1 days to the first of the month. For example, the 15th
                        // steps back 14 days.
                        sT = systemTime.AddDays(-(systemTime.Day - 1)).ToString("yyyy-MM-dd") + " 00:00:00";
                        break;
                    case GetDataDateType.全部:
                        sT = "";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                sT = "";
            }
            return sT;
        }

        public void SetData(CommboDataModel Date)
        {
            // Only stores the date. Nothing reloads until the next ReloadClassWorks or
            // InitClassData.
            selectedDate = Date;
        }


        public void ClearCondition()
        {

            // Resets the keyword and unchecks every work type but does not reload or touch the
            // date list.
            MyMenuSearchViewModel.KeyWord = "";
            foreach (var item in MyMenuSearchViewModel.WorkTypeList)
                item.IsChecked = false;
        }
        private void CheckedCommand_Excuse(object obj)
        {
        }

        private void CancelSelect_Excuse()
        {
            // Only the items that are selected right now are cleared. The delete button is then
            // hidden and select mode ends.
            List<ClassWorkItem> selectedList = ClassWorksList.Where(o => o.IsSelected).ToList();
            foreach (ClassWorkItem item in selectedList)
            {
                item.IsSelected = false;
            }
            DeleteVisiable = Visibility.Collapsed;
            OnSelectMode = false;
        }

        private void InitClass()
        {

            // Requests the teacher's classes. When the call fails, only a log entry is written and
            // ClassInfos stays unset.
            GetTeacherClassReq _req = new GetTeacherClassReq();
            _req.isCharge = "3";
            IService<GetTeacherClassReq, GetTeacherClassListRsp> service = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeacherClassReq, GetTeacherClassListRsp>();
            GetTeacherClassListRsp _rsq;
            if (service.GetJsonData(_req, out _rsq, true))
            {
                if (_rsq != null && _rsq.classInfoList != null)
                {
                    // Keeps the first entry for each classId, then orders by className descending.
                    // For example, ids [A, B, A] keep the first A and B, and the ClassInfos setter
                    // then selects whichever name sorts last.
                    var ds = _rsq.classInfoList.GroupBy(t => t.classId)
                        .Select(g => g.First())
                        .OrderByDescending(t => t.className).ToList();
                    ClassInfos = ds;
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, "获取任教班级失败");
            }
        }

        /// <summary>
        /// 加载（重新加载）班级列表 并 新增条件的 初始化班级作品目录
        /// 查询时带入条件
        /// </summary>
        public void ReloadClassWorks(ClassGalleryLevelInfo catalog = null, bool clear = true)
        {
            // 如果是查询的话 就清空列表
            if (clear)
            {
                // A clearing reload also puts the select-all button back, because
                // SelectAllWorksCommandExcule may have set it false.
                ClassWorksList.Clear();
                // 新增改为false 这里需要还原
                BtnSelectAll = true;
            }
            if (catalog != null)
            {
                // The catalog is applied before RefreshSearchConditon so that _loadMsg.CatalogId
                // reflects it. The SelectCatalog setter also ends select mode.
                SelectCatalog = catalog;
                CatalogId = catalog.Id;
                catalogName = catalog.Name;
            }
            // Every reload restarts paging, so PagEndAction counts from page 1 again.
            ResourcePaperInfo.PageIndex = 1;
            RefreshSearchConditon();

            // The tree is fetched only while it is empty. Otherwise the existing nodes are reused
            // and the selected catalog is highlighted, with its ancestors expanded.
            if (!ClassGalleryLevelInfoList.Any())
            {
                GetClassCatalog();
            }
            else
            {
                if (this.SelectCatalog != null)
                {
                    SetSelectAndExpanded(ClassGalleryLevelInfoList, SelectCatalog);
                }
            }
            SearchResource();

        }

        /// <summary>
        /// 增加、删除、移动、修改后 重新加载目录便立刻重加载目录
        /// </summary>
        private void ReloadClassWorksBackNow()
        {
            // Reloads without resetting PageIndex or refreshing _loadMsg. With more set, one
            // request fetches PageIndex × PageSize rows from page 1, so page 3 at size 20
            // refetches 60 rows and the user keeps the depth already scrolled.
            ClassWorksList.Clear();
            AsyncLoadWorks(_loadMsg, CatalogId, false, true);
        }

        public void InitClassData()
        {
            // Order matters: the condition sets _loadMsg.ClassId, which GetClassCatalog and
            // AsyncLoadWorks read.
            if (CurrentClass == null)
                return;
            RefreshSearchConditon();
            GetClassCatalog();
            SearchResource();
        }

        public void SearchResource()
        {
            if (CurrentClass == null)
                return;

            // Always a first-page style load (flag false), so catalogs are rebuilt as well as
            // works.
            AsyncLoadWorks(_loadMsg, CatalogId);
        }

        public void AsyncLoadWorks(SearchCondition condition, string catalogId, bool flag = false, bool more = false)
        {
            // The request is sent with GetJsonData on the calling thread. Only the list changes
            // are marshalled through DispatcherInvoke.
            GetPicAndCatalogReq reqGetClassPictures = new GetPicAndCatalogReq();
            // The queried catalog comes from SelectCatalog, not from the catalogId parameter. With
            // no selection the root "0" is queried, and CatalogId and the title are reset to
            // match.
            string selectcatalogId = "0";
            if (SelectCatalog != null)
                selectcatalogId = SelectCatalog.Id;
            else
            {
                CatalogId = "0";
                catalogName = "班级作品";
            }
            reqGetClassPictures.catalogId = selectcatalogId;
            // Asks for entries of types 1 and 3, which the code's own mapping names as catalogs
            // and works.
            reqGetClassPictures.catalogType = "1,3";
            reqGetClassPictures.resourceType = _loadMsg.ResxTypes;
            reqGetClassPictures.name = _loadMsg.KeyWord;
            reqGetClassPictures.endTime = _loadMsg.EndTime;
            reqGetClassPictures.startTime = _loadMsg.StartTime;
            reqGetClassPictures.dateRange = _loadMsg.dateRange;
            // With more, the page size grows to cover every page loaded so far. Otherwise only
            // PageIndex is fetched at the normal size.
            if (more)
            {
                reqGetClassPictures.pageNum = "1";
                reqGetClassPictures.numPerPage = (ResourcePaperInfo.PageIndex * StringUtils.ToInt(ResourcePaperInfo.PageSize)).ToString();
            }
            else
            {
                reqGetClassPictures.pageNum = ResourcePaperInfo.PageIndex.ToString();
                reqGetClassPictures.numPerPage = ResourcePaperInfo.PageSize;
            }
            reqGetClassPictures.classId = _loadMsg.ClassId;
            reqGetClassPictures.sortOrder = _loadMsg.SortOrder;
            IService<GetPicAndCatalogReq, GetPicAndCatalogResp> service = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            GetPicAndCatalogResp responseGetClassPictures;
            string errmsg;
            bool re = service.GetJsonData(reqGetClassPictures, out responseGetClassPictures, out errmsg, true);
            if (re)
            {
                DispatcherInvoke(() =>
                {
                    // Pages appended by PagEndAction pass flag true and skip this block, so
                    // catalogs are built only from a first-page response.
                    if (!flag)
                    {
                        catalogIndex = 0;
                        tempMyCatalogList.Clear();
                        if (responseGetClassPictures.pictureCatalogList != null)
                        {
                            foreach (var catalog in responseGetClassPictures.pictureCatalogList)
                            {
                                // A catalog is buffered only if it is a direct child of the
                                // queried catalog and its id is not already listed.
                                if ((ClassWorksList.Count < 1 || !ClassWorksList.Any(o => o.Id.Equals(catalog.catalogId))) && catalog.parentCatalogId == selectcatalogId)
                                {
                                    ClassWorkItem item = CommonHelper.DataDeal(null, _loadMsg.CatalogId, true, catalog);
                                    tempMyCatalogList.Add(item);
                                }
                            }
                        }
                        // Moves at most catalogSize catalogs into view. For example, 70 buffered
                        // catalogs show 50 now and leave 20 for PagEndAction.
                        while (catalogIndex < catalogSize)
                        {
                            if (!(tempMyCatalogList.Count > 0))
                            {
                                break;
                            }
                            _classWorksList.Add(tempMyCatalogList[0]);
                            tempMyCatalogList.RemoveAt(0);
                            catalogIndex++;
                        }
                    }
                    if (responseGetClassPictures.pictureInfoList != null)
                    {
                        foreach (PictureInfo pictureInfo in responseGetClassPictures.pictureInfoList)
                        {
                            // Works already in the list by Id are skipped, so a refetch that
                            // overlaps loaded rows adds no duplicates.
                            if (ClassWorksList.Count < 1 || !ClassWorksList.Any(o => o.Id.Equals(pictureInfo.picId)))
                            {
                                ClassWorkItem item = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                _classWorksList.Add(item);
                            }
                        }
                        // totalNum is updated only when a work list came back. A non-numeric total
                        // sets it to 0.
                        int.TryParse(responseGetClassPictures.totalPicNum, out totalNum);
                    }
                    // Assigning the same instance raises the change notification so bindings
                    // refresh after the in-place adds.
                    ClassWorksList = _classWorksList;
                });
            }
        }

        public void PagEndAction()
        {
            // A PageSize that does not parse counts as 0, which makes picCount 0.
            int size;
            int.TryParse(ResourcePaperInfo.PageSize, out size);
            // 图片总数目
            int picCount = ResourcePaperInfo.PageIndex * size;
            // Buffered catalogs are shown first, up to catalogSize per call, before any further
            // works are fetched.
            if (tempMyCatalogList.Count > 0)
            {
                for (int i = 0; i < catalogSize; i++)
                {
                    if (!(tempMyCatalogList.Count > 0))
                    {
                        break;
                    }
                    // Inserting at catalogIndex keeps catalogs in one block ahead of the works.
                    // For example, with index 50 and 20 buffered, they fill positions 50 to 69.
                    _classWorksList.Insert(catalogIndex, tempMyCatalogList[0]);
                    tempMyCatalogList.RemoveAt(0);
                    catalogIndex++;
                }
                this.RaisePropertyChanged("ClassWorksList");
            }
            // The next page is fetched only when fewer works are shown than the server total and
            // the total reaches the pages already requested. For example, with size 20, page 2 and
            // total 45, 45 >= 40, so page 3 loads. With total 35, 35 < 40 and nothing more is
            // fetched.
            if (ClassWorksList.Count(o => !o.IsCatalog) < totalNum && totalNum >= picCount)
            {
                // picCount was computed before this increment, so the test used the pages already
                // requested.
                ResourcePaperInfo.PageIndex++;
                // The condition is rebuilt so the next page uses the current filters and EndTime.
                RefreshSearchConditon();
                // flag true appends only works. The catalog buffer and catalogIndex stay as they
                // are.
                AsyncLoadWorks(_loadMsg, CatalogId, true);
            }
        }

        /// <summary>
        /// Merges a root listing into the list under the shared lock. Both branches record as
        /// _rootCatalogId the id of a catalog whose parent is "0", the last such one when several
        /// exist. The sort order only decides whether works are added before or after that id is
        /// recorded.
        /// </summary>
        private void RootPicCallBack(bool result, GetClassRootPicturesResp obj, System.Exception ex)
        {
            lock (OLoadDataLock)
            {
                try
                {
                    if (result)
                    {
                        int validData = 0;
                        DispatcherInvoke(() =>
                        {
                            if (SortOrder == SortOrderEnums.CreatorDesc || SortOrder == SortOrderEnums.LastModifyTimeAsc)
                            {
                                if (obj.pictureInfoList != null)
                                {
                                    foreach (PictureInfo pictureInfo in obj.pictureInfoList)
                                    {
                                        // Works already listed by Id are skipped. Each new one is
                                        // flagged IsClassWorks before conversion.
                                        if (!ClassWorksList.Any(o => o.Id.Equals(pictureInfo.picId)))
                                        {
                                            pictureInfo.IsClassWorks = true;
                                            ClassWorkItem item = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                            _classWorksList.Add(item);
                                            validData++;
                                        }
                                    }
                                    ClassWorksList = _classWorksList;
                                }
                                if (obj.classPictureCatalogList != null)
                                {
                                    foreach (ClassPictureCatalog catalog in obj.classPictureCatalogList)
                                    {

                                        if (catalog.parentCatalogId == "0")
                                        {
                                            _rootCatalogId = catalog.catalogId;
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (obj.classPictureCatalogList != null)
                                {
                                    foreach (ClassPictureCatalog catalog in obj.classPictureCatalogList)
                                    {

                                        if (catalog.parentCatalogId == "0")
                                        {
                                            _rootCatalogId = catalog.catalogId;
                                        }
                                        else
                                        {
                                        }
                                    }
                                }
                                if (obj.pictureInfoList != null)
                                {
                                    foreach (PictureInfo pictureInfo in obj.pictureInfoList)
                                    {
                                        // This branch compares with object.Equals, so a null Id on
                                        // either side does not throw.
                                        if (!ClassWorksList.Any(o => object.Equals(pictureInfo.picId, o.Id)))
                                        {
                                            pictureInfo.IsClassWorks = true;
                                            ClassWorkItem item = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                            _classWorksList.Add(item);
                                            validData++;
                                        }
                                    }
                                    ClassWorksList = _classWorksList;
                                }
                            }


                        });
                    }
                }
                catch (Exception)
                {

                    // Rethrows the original exception unchanged after the lock is released.
                    throw;
                }
            }
        }

        /// <summary>
        /// Appends a page of class works under the shared lock, skipping ids already listed.
        /// totalNum comes from totalRecord, and only when a work list came back.
        /// </summary>
        private void PicCallBack(bool result, GetClassPicturesResp obj, System.Exception ex)
        {
            lock (OLoadDataLock)
            {
                try
                {
                    if (result)
                    {
                        int validData = 0;
                        DispatcherInvoke(() =>
                        {
                            if (obj.pictureInfoList != null)
                            {
                                foreach (PictureInfo pictureInfo in obj.pictureInfoList)
                                {
                                    if (ClassWorksList.Count < 1 || !ClassWorksList.Any(o => o.Id.Equals(pictureInfo.picId)))
                                    {
                                        pictureInfo.IsClassWorks = true;
                                        ClassWorkItem item = CommonHelper.DataDeal(pictureInfo, _loadMsg.CatalogId, IsRootCatalog);
                                        _classWorksList.Add(item);
                                        validData++;
                                    }
                                }
                                ClassWorksList = _classWorksList;
                                int.TryParse(obj.totalRecord, out totalNum);
                            }
                        });
                    }
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        // 点赞
        public void SelfLikeClickStatusChange(ClassWorkItem workItem)
        {
            // A non-empty commentId marks the work as already liked, so the request removes the
            // like. Otherwise it adds one.
            if (workItem == null)
                return;
            bool isLike = false;
            if (!string.IsNullOrEmpty(workItem.commentId))
            {
                isLike = true;
            }
            pictureCommentResp resp;
            bool isSuccess = CommonHelper.CancelOrAddComment(workItem.Id, workItem.commentId, out resp, isLike);

            if (isSuccess)
            {
                // isDelete "0" shows the message and leaves the like state unchanged.
                if (resp.isDelete == "0")
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork, "");
                }
                else
                {
                    int tempCount = 0;
                    int.TryParse(workItem.likeCount, out tempCount);
                    if (isLike)
                    {
                        // Liked: the count drops by one but never below 0, and commentId is
                        // cleared. For example, "3" becomes "2", while an unparseable count reads
                        // as 0 and stays unchanged.
                        if (tempCount > 0)
                        {
                            workItem.likeCount = (tempCount - 1).ToString();
                        }
                        workItem.commentId = "";
                    }
                    else
                    {
                        // Not liked: the count rises by one, so an unparseable count becomes "1".
                        // The returned commentId is stored so the next click removes the like.
                        workItem.likeCount = (tempCount + 1).ToString();
                        workItem.commentId = resp.commentId;
                    }
                }
            }
            else
            {
                // On failure, result code 101036 returns with no message. Any other code shows the
                // server's message.
                if (resp.serverResult.resultCode == 101036)
                {
                    return;
                }
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "");

            }
        }

        //更新图片推荐状态
        public void SetPictureRecommend(ClassWorkItem workItem)
        {
            if (workItem == null)
                return;
            string value = "1";
            string defaultValue = "0";
            // Only "1" counts as recommended, so any other value, including null, is toggled to
            // "1", and "1" is toggled to "0".
            bool isRecommend = workItem.isRecommend == value;
            string pictureRecommend = isRecommend ? defaultValue : value;
            string errMsg;
            bool isSuccess = CommonHelper.ModifyPictureRecommend(workItem.Id, pictureRecommend, out errMsg, EnumUtils.EnumToString(workItem.ResourceType));
            if (isSuccess)
            {
                workItem.isRecommend = isRecommend ? defaultValue : value;
                //更新了缩略图视图中的未标记推荐的作品应该消失。但是列表图视图中的不会消失，所以先这样处理。
                ClassWorksList.Clear();
                // Goes through SearchResource rather than ReloadClassWorks, so _loadMsg and the
                // catalog tree stay as they are and only the list restarts at page 1.
                ResourcePaperInfo.PageIndex = 1;
                SearchResource();
            }
            else
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    MsgBoxService.ShowMsg(errMsg, "");
                }
            }
        }

        private void PushworksCommandExcule(ClassWorkItem obj)
        {
            if (obj != null)
            {
                Window owner = OwnWindowService.GetOwnWindow();
                ClassWorkItem work = obj;
                // Exercises and teaching plans share one push routine. Mind maps and micro videos
                // each have their own, and any other type is ignored.
                switch (obj.ResourceType)
                {
                    case WorksFileTypes.互动习题:
                    case WorksFileTypes.电子教案:
                        CommonHelper.PushWorks(work, owner);
                        break;
                    case WorksFileTypes.MindMapFile:
                        CommonHelper.PushMindMap(work, owner);
                        break;
                    case WorksFileTypes.MicroVideoFile:
                        CommonHelper.PushMicroVideo(work, owner);
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// 获取班级目录
        /// </summary>
        public void GetClassCatalog()
        {
            // Uses _loadMsg.ClassId, so RefreshSearchConditon must already have run for the
            // current class. New nodes are appended to the existing tree, so callers clear it
            // first.
            if (CurrentClass == null)
                return;
            GetPicAndCatalogReq req = new GetPicAndCatalogReq();
            req.catalogType = "1,3";
            req.classId = _loadMsg.ClassId;
            GetPicAndCatalogResp resp;
            IService<GetPicAndCatalogReq, GetPicAndCatalogResp> service = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPicAndCatalogReq, GetPicAndCatalogResp>();
            string errmsg;
            bool isSuccess = service.GetJsonData(req, out resp, out errmsg, true);
            if (isSuccess)
            {
                List<ClassPictureCatalog> pictureCatalogList = resp.pictureCatalogList;
                if (pictureCatalogList != null)
                {
                    // Works catalogs (catalogType "3") and all others are split. Each group is
                    // linked by a separate Bind call, so a child whose parent sits in the other
                    // group has no parent found and is left out of the tree.
                    List<ClassPictureCatalog> filterWorksCatalog = pictureCatalogList.Where(p => p.catalogType == "3").ToList();
                    List<ClassPictureCatalog> filterMaterialCatalog = pictureCatalogList.Where(p => p.catalogType != "3").ToList();
                    if (filterWorksCatalog != null)
                    {
                        ObservableCollection<ClassGalleryLevelInfo> obsListWorksCatalog = new ObservableCollection<ClassGalleryLevelInfo>();
                        foreach (ClassPictureCatalog catalog in filterWorksCatalog)
                        {

                            ClassGalleryLevelInfo catalogget = new ClassGalleryLevelInfo();
                            catalogget.Name = catalog.Name;
                            catalogget.ParentCatalogid = catalog.parentCatalogId;
                            catalogget.Id = catalog.catalogId;
                            catalogget.CatalogType = "3";//0全部 1目录 2素材 3作品
                            catalogget.catalogPicCount = catalog.PictureCount;
                            // Every node starts as a leaf. Bind clears isLeaf on each node that
                            // receives a child.
                            catalogget.isLeaf = true;
                            catalogget.isDefault = catalog.isDefault;
                            obsListWorksCatalog.Add(catalogget);
                        }
                        classGalleryLevelInfoList.AddRange(Bind(obsListWorksCatalog));
                    }
                    if (filterMaterialCatalog != null)
                    {
                        ObservableCollection<ClassGalleryLevelInfo> obsListMaterialCatalog = new ObservableCollection<ClassGalleryLevelInfo>();
                        foreach (ClassPictureCatalog catalog in filterMaterialCatalog)
                        {

                            ClassGalleryLevelInfo catalogget = new ClassGalleryLevelInfo();
                            catalogget.Name = catalog.Name;
                            catalogget.ParentCatalogid = catalog.parentCatalogId;
                            catalogget.Id = catalog.catalogId;
                            catalogget.CatalogType = "1";//0全部 1目录 2素材 3作品
                            catalogget.catalogPicCount = catalog.PictureCount;
                            catalogget.isLeaf = true;
                            catalogget.isDefault = catalog.isDefault;
                            obsListMaterialCatalog.Add(catalogget);
                        }
                        classGalleryLevelInfoList.AddRange(Bind(obsListMaterialCatalog));
                    }
                }
            }
        }

        /// <summary>
        /// 绑定 catalog 关系
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        ////递归实现 TreeView 节点绑定
        List<ClassGalleryLevelInfo> Bind(ObservableCollection<ClassGalleryLevelInfo> nodeList)
        {
            // One pass over a flat list: nodes whose parent is empty or "0" become roots, and
            // every other node is attached to its parent. Because the parent is looked up across
            // the whole list, input order does not matter. For example, A (parent 0), B (parent A)
            // and C (parent B) give the chain A→B→C in any order, and a node with a parent id
            // missing from the list is left out.
            List<ClassGalleryLevelInfo> tmpNodeList = new List<ClassGalleryLevelInfo>();
            for (var ix = 0; ix < nodeList.Count; ix++)
            {
                if (string.IsNullOrEmpty(nodeList[ix].ParentCatalogid) || nodeList[ix].ParentCatalogid.Equals("0"))
                {
                    tmpNodeList.Add(nodeList[ix]);
                }
                else
                {
                    ClassGalleryLevelInfo elementParent = FindDownward(nodeList, nodeList[ix].ParentCatalogid);
                    if (elementParent != null)
                    {
                        if (elementParent.ChildLevelList == null)
                            elementParent.ChildLevelList = new ObservableCollection<ClassGalleryLevelInfo>();
                        elementParent.ChildLevelList.Add(nodeList[ix]);
                        elementParent.isLeaf = false;
                    }

                }
            }

            return tmpNodeList;
        }

        /// <summary>
        /// Depth-first search by Id that returns the first match, or null for a null list or no
        /// match.
        /// </summary>
        private ClassGalleryLevelInfo FindDownward(ObservableCollection<ClassGalleryLevelInfo> nodeList, string parentCatalogid)
        {
            if (nodeList == null)
                return null;
            for (var ix = 0; ix < nodeList.Count; ix++)
            {
                if (nodeList[ix].Id == parentCatalogid)
                    return nodeList[ix];
                ClassGalleryLevelInfo element = FindDownward(nodeList[ix].ChildLevelList, parentCatalogid);
                if (element != null)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// 选择当前catalog 展开父catalog
        /// </summary>
        /// <param name="catalogList"></param>
        /// <param name="selectCatalog"></param>
        bool SetSelectAndExpanded(ObservableCollection<ClassGalleryLevelInfo> catalogList, ClassGalleryLevelInfo selectCatalog)
        {
            // Marks the node with the same Id as selected and expanded, then expands each ancestor
            // as the recursion unwinds. It returns true when found. Matching by Id lets it work on
            // rebuilt nodes, and it does not clear earlier selections.
            foreach (ClassGalleryLevelInfo catalog in catalogList)
            {

                if (catalog.Id == selectCatalog.Id)
                {
                    catalog.IsSelected = true;
                    catalog.IsExpanded = true;
                    return true;
                }
                else
                {
                    if (catalog.ChildLevelList != null && catalog.ChildLevelList.Count > 0)
                    {
                        if (SetSelectAndExpanded(catalog.ChildLevelList, selectCatalog))
                        {
                            catalog.IsExpanded = true;
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        public bool SetSelectAndGathered(ObservableCollection<ClassGalleryLevelInfo> catalogList, ClassGalleryLevelInfo selectCatalog)
        {
            // Reverse of SetSelectAndExpanded: deselects and collapses the matching node, then
            // collapses each ancestor on the way back.
            foreach (ClassGalleryLevelInfo catalog in catalogList)
            {

                if (catalog.Id == selectCatalog.Id)
                {
                    catalog.IsSelected = false;
                    catalog.IsExpanded = false;
                    return true;
                }
                else
                {
                    if (catalog.ChildLevelList != null && catalog.ChildLevelList.Count > 0)
                    {
                        if (SetSelectAndGathered(catalog.ChildLevelList, selectCatalog))
                        {
                            catalog.IsExpanded = false;
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        public ClassGalleryLevelInfo FindParentCatalog(ObservableCollection<ClassGalleryLevelInfo> catalogList)
        {
            // Finds the node whose Id equals SelectCatalog.ParentCatalogid, depth-first.
            // SelectCatalog must be set, and a top-level catalog with parent "0" yields null
            // unless some node has Id "0".
            foreach (ClassGalleryLevelInfo catalog in catalogList)
            {
                if (catalog.Id == SelectCatalog.ParentCatalogid)
                {
                    return catalog;
                }
                else
                {
                    if (catalog.ChildLevelList != null && catalog.ChildLevelList.Count > 0)
                    {
                        ClassGalleryLevelInfo element = FindParentCatalog(catalog.ChildLevelList);
                        if (element != null)
                            return element;
                    }
                }

            }
            return null;
        }

        #region 测试
        public void ShowMsg(string msg)
        {
            // Shows a popup message rather than a modal box with buttons.
            BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(msg,true);
        }

        internal void OpenFolder(ClassWorkItem wModel)
        {
            // Opening a folder means reloading with it as the catalog, which selects it, sets
            // CatalogId and the title, and loads its contents from page 1.
            ClassGalleryLevelInfo folder = CommonHelper.ClassWorkToCatalog(wModel);
            ReloadClassWorks(folder);
        }

        #endregion
    }
}
