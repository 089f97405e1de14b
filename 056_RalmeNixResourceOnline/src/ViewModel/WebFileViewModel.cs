/*
 * Backs a WPF view that searches online resources page by page, shows the hits as selectable rows
 * and imports the selected rows into the user's resource library. A search sends Title, the chosen
 * type and the 1-based page to the search service. The response goes through SearchApiListResult
 * into InsertFiles, the row list that both the grid and the import logic address by index. An
 * import handles one file at a time: FileInput picks the next selected row and downloads network
 * rows when needed. UpLoadRes then either reuses a server copy found by MD5 or hands the file to
 * the upload service, whose completion leads through AddContent and AddContentCallBack to
 * StartNextFileUpLoad, which restarts FileInput or ends the batch. The counters _importingIndex,
 * _importFileCount and _fileCount are shared along this chain, and clearing IsInputing is how
 * every step learns the batch was stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceOnline.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using LogType = MelroRex.LaunchUtils.Log.LogType;
using NorteTra.AiPlayer.AvCore;
using FileInfo = System.IO.FileInfo;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.Utils;
using System.Windows.Controls;
using RalmeNix.JsonModel.Other.PrepareLogin;


namespace RalmeNix.ResourceOnline.ViewModel
{
    public class WebFileViewModel : ViewModelBase
    {
        #region 控件属性

        /// <summary>
        /// Starts collapsed. ShowInfo hides it again whenever a first page of results rebuilds
        /// InsertFiles, and shows it when UpLoadFinish ends a batch.
        /// </summary>
        private Visibility _uploadInfoVisible = Visibility.Collapsed;

        /// <summary>
        ///     是否显示待上传文件
        /// </summary>
        public Visibility UploadInfoVisible
        {
            get { return _uploadInfoVisible; }
            set
            {
                _uploadInfoVisible = value;
                RaisePropertyChanged("UploadInfoVisible");
            }
        }

        private List<CustomComboBoxItem> typeItemList;

        /// <summary>
        ///     获取绑定到WebFileView中CbbType的ItemSource
        /// </summary>
        public List<CustomComboBoxItem> TypeItemList
        {
            get { return typeItemList; }
            set
            {
                typeItemList = value;
                RaisePropertyChanged("TypeItemList");
            }
        }

        private CustomComboBoxItem _typeItem;
        /// <summary>
        ///     选中的选择项（图片等）
        /// </summary>
        public CustomComboBoxItem TypeItem
        {
            get { return _typeItem; }
            set
            {
                if (_typeItem != value)
                {
                    _typeItem = value;
                    RaisePropertyChanged("TypeItem");
                }
            }
        }

        private string _title;

        /// <summary>
        ///     查询词
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                {
                    return;
                }
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Sent as pageSize in every search request. The value only shapes the request and is not
        /// used to size InsertFiles.
        /// </summary>
        private int _pageSize = 20;

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// One-based page number shown to the user. ExecuteSearch resets it to 1 and
        /// OnNextPageCommandExcute raises it. Page 1 means the row list is replaced, any later page
        /// means new rows are appended. Requests send CurPgIndx - 1.
        /// </summary>
        private int _curPgIndx;

        public int CurPgIndx
        {
            get { return _curPgIndx; }
            set
            {
                if (_curPgIndx == value) return;
                _curPgIndx = value;
                RaisePropertyChanged("CurPgIndx");
            }
        }

        /// <summary>
        /// Starts at 1 so paging is not blocked before the first search. ExecuteSearch sets it to
        /// 0, and ShowSearchResponse fills it from the response. OnNextPageCommandExcute reads this
        /// field directly rather than the property.
        /// </summary>
        private int totalNum = 1;

        public int TotalNum
        {
            get
            {
                return totalNum;
            }
            set
            {
                totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        private string _errStr;

        /// <summary>
        ///     错误信息
        /// </summary>
        public string ErrStr
        {
            get { return _errStr; }
            set
            {
                if (_errStr == value)
                {
                    return;
                }
                _errStr = value;
                RaisePropertyChanged("ErrStr");
            }
        }

        private Visibility _loadingVisiable;

        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }

        private Visibility _errorVisiblity;

        public Visibility ErrorVisiblity
        {
            get { return _errorVisiblity; }
            set
            {
                if (_errorVisiblity == value) return;
                _errorVisiblity = value;
                RaisePropertyChanged("ErrorVisiblity");
            }
        }

        /// <summary>
        /// False while a search request is in flight or a batch import runs, and true otherwise.
        /// Every assignment also clears ErrStr, so starting or ending a search or import wipes the
        /// previous error text. ImportCommandCanExec returns false whenever this is false.
        /// </summary>
        private bool _isUnLoadingPress = true;

        /// <summary>
        ///     是否允许导入
        /// </summary>
        public bool IsUnLoadingPress
        {
            get { return _isUnLoadingPress; }
            set
            {
                _isUnLoadingPress = value;
                ErrStr = string.Empty;
                RaisePropertyChanged("IsUnLoadingPress");
            }
        }

        private Visibility _pageVisiblity;
        /// <summary>
        /// 是否显示菜单
        /// </summary>
        public Visibility PageVisiblity
        {
            get
            {
                return _pageVisiblity;
            }
            set
            {
                if (_pageVisiblity == value) return;
                _pageVisiblity = value;
                RaisePropertyChanged("PageVisiblity");
            }
        }

        /// <summary>
        /// Busy indicator flag. SearchStart and ImportCommand_Execute raise it, and the search end
        /// and UpLoadFinish lower it. OpenResource also reads it as a guard, refusing to open a
        /// network item while it is set.
        /// </summary>
        private bool _FlowerIsVisibity;
        public bool FlowerIsVisibity
        {
            get { return _FlowerIsVisibity; }
            set { _FlowerIsVisibity = value; RaisePropertyChanged("FlowerIsVisibity"); }
        }

        /// <summary>
        /// Title of the last music search that succeeded. Together with _queryPageIndex it lets
        /// GetMusicListData skip a request for a title and page already shown.
        /// </summary>
        private string _strSearchApiTitle = "";

        private ObservableCollection<BatchResourceData> _insertFiles;

        public ObservableCollection<BatchResourceData> InsertFiles
        {
            get
            {
                // Created lazily, so the getter never returns null even before the first search.
                return _insertFiles ?? (_insertFiles = new ObservableCollection<BatchResourceData>());
            }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference
                // comparison: assigning the same instance raises no change notification.
                if (_insertFiles.Equals(value))
                {
                    return;
                }
                _insertFiles = value;
                RaisePropertyChanged("InsertFiles");
            }
        }

        private ObservableCollection<SearchApiResp> _searchApiListResult;

        /// <summary>
        ///     查询结果列表，绑定WebFileView.InsertFiles
        /// </summary>
        public ObservableCollection<SearchApiResp> SearchApiListResult
        {
            get { return _searchApiListResult; }
            set
            {
                // The rebuild of InsertFiles below runs only when a new collection instance is
                // assigned; ExecuteSearch clearing the existing collection in place does not
                // trigger it.
                if (_searchApiListResult == value)
                {
                    return;
                }
                _searchApiListResult = value;
                RaisePropertyChanged("SearchApiListResult");
                // Rebuilds the selectable rows from the new result set every time the reference
                // changes, with null arguments because the handler ignores them.
                _searchApiVm_ApiListChangedEvent(null, null);
            }
        }

        /// <summary>
        /// Lowered by FileInput while a batch runs, and raised again when StartNextFileUpLoad sees
        /// the last file done or when the import finds nothing selected.
        /// </summary>
        private bool canClosed = true;
        public bool CanClosed
        {
            get { return canClosed; }
            set { canClosed = value; RaisePropertyChanged("CanClosed"); }
        }

        private bool isInputing;

        /// <summary>
        /// True from the start of a batch until UpLoadFinish. Setting it also flips
        /// IsUnLoadingPress to the opposite value, which disables the import command. Setting it to
        /// false is the cancel signal that OnUpDataComplete, OnUpFileDataProcess and UpLoadRes
        /// check before doing more work.
        /// </summary>
        public bool IsInputing
        {
            get { return isInputing; }
            set
            {
                isInputing = value;
                IsUnLoadingPress = !isInputing;
                RaisePropertyChanged("IsInputing");
            }
        }

        /// <summary>
        /// Fetched once per view model; both the search requests and the network file downloads go
        /// through this instance.
        /// </summary>
        private readonly ISearchApiService _searcher = BusinessFactory.GetInstance().GetSearchApiService();
        #endregion

        #region 界面显示命令(Search,OnNextPage)

        public ICommand ResourceSearchCommand { get; set; }
        /// <summary>
        /// Row indexes into InsertFiles captured when a batch starts: each row that is selected and
        /// not yet FileImported. FileInput walks it in order using _importFileCount as position.
        /// </summary>
        private readonly List<int> _listSelectIndex = new List<int>();
        public ICommand OnNextPageCommand { get; set; }

        #endregion

        #region 文件上传相关

        private string _tbStatus;

        public string TbStatus
        {
            get { return _tbStatus; }
            set
            {
                _tbStatus = value;
                RaisePropertyChanged("TbStatus");
            }
        }

        private string _tbLoadFileStatus;


        public string TbLoadFileStatus
        {
            get { return _tbLoadFileStatus; }
            set
            {
                _tbLoadFileStatus = value;
                RaisePropertyChanged("TbLoadFileStatus");
            }
        }

        private double _totalUpProcess;
        public double TotalUpProcess
        {
            get { return _totalUpProcess; }
            set
            {
                _totalUpProcess = value;
                RaisePropertyChanged("TotalUpProcess");
            }
        }

        private string _tbFileName;

        public string TbFileName
        {
            get { return _tbFileName; }
            set
            {
                _tbFileName = value;
                RaisePropertyChanged("TbFileName");
            }
        }

        private string _fileUpProcessName;
        public string FileUpProcessName
        {
            get { return _fileUpProcessName; }
            set
            {
                _fileUpProcessName = value;
                RaisePropertyChanged("FileUpProcessName");
            }
        }

        /// <summary>
        /// Replaced by FileInput with the row being imported, so the view can bind to the current
        /// file.
        /// </summary>
        private BatchResourceData _CurrentResourceItem = new BatchResourceData();
        public BatchResourceData CurrentResourceItem
        {
            get { return _CurrentResourceItem; }
            set { _CurrentResourceItem = value; RaisePropertyChanged("CurrentResourceItem"); }
        }

        private readonly IUpLoadService _fileUp;
        /// <summary>
        /// _fileCount is how many rows the batch holds and _importFileCount how many have been
        /// started. FileInput raises the latter before uploading, so with 3 files the progress
        /// after the first finishes is Math.Round(1 / 3.0, 2) = 0.33, and the batch ends when both
        /// counters are equal.
        /// </summary>
        private int _fileCount;
        private int _importFileCount;
        private string _importingFilePath;
        /// <summary>
        /// MD5 of the file being imported, sent as fileMd5 in AddContent. For network rows it is
        /// computed after the download because the row's own Md5Hash is empty.
        /// </summary>
        private string _importingFileMd5;
        private int _importingIndex;
        /// <summary>
        /// Filled by UpLoadRes only for audio or video files, and read by AddContent only for those
        /// same kinds of file.
        /// </summary>
        private double _audioOrVideoDuration;
        /// <summary>
        /// Empty until the first import. ImportCommand_Execute then points it at temp\importErr.txt
        /// under the working directory and deletes any old copy, so each batch starts a fresh error
        /// log that OpenError can show.
        /// </summary>
        private string _strErrorLogPath = string.Empty;
        /// <summary>
        /// Parent folder for the compressed copies CheckFileTypeAndLength makes of oversized JPEG
        /// or BMP images.
        /// </summary>
        private static readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + "\\CompressImage";
        private ObservableCollection<PropertyInfoModel> _resOnlineProperties;
        public ObservableCollection<PropertyInfoModel> ResOnlineProperties
        {
            get
            {
                // Built on first read from ContextService.AddInDataCtx via
                // ResourcePropertyControl; SaveProperties later reads the user's choices from this
                // collection.
                if (_resOnlineProperties != null) return _resOnlineProperties;
                _resOnlineProperties = new ObservableCollection<PropertyInfoModel>();
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _resOnlineProperties);
                return _resOnlineProperties;
            }
            set
            {
                if (_resOnlineProperties == value) return;
                _resOnlineProperties = value;
                RaisePropertyChanged("ResOnlineProperties");
            }
        }



        private bool _isSelecteAllChecked;

        /// <summary>
        ///     全选按钮
        /// </summary>
        public bool IsSelecteAllChecked
        {
            get { return _isSelecteAllChecked; }
            set
            {
                _isSelecteAllChecked = value;
                // Checking or unchecking the box applies the change to all unchecked rows; see the
                // _isCheckAllRun gate inside SelectedAll and UnSelectedAll.
                if (_isSelecteAllChecked)
                    SelectedAll();
                else
                    UnSelectedAll();
                RaisePropertyChanged("IsSelecteAllChecked");
            }
        }

        /// <summary>
        /// False until the first search or the first toggle of the select-all box. While false, a
        /// toggle only arms the flag and changes no row, so the initial binding of the checkbox
        /// does not select anything.
        /// </summary>
        private bool _isCheckAllRun = false;
        /// <summary>
        /// Counts progress callbacks over the view model's life. For large files only callbacks
        /// where this count is a multiple of _speedRatio (500) update the row.
        /// </summary>
        private int _refreshTime;
        private const int _speedRatio = 500;

        #endregion
        #region 命令导入

        public ICommand ImportCommand { get; set; }

        #endregion


        #region 界面显示

        /// <summary>
        /// Tolerance used to test whether GetSpeed returned its -1 sentinel.
        /// </summary>
        const double Epsilon = 1e-06;
        /// <summary>
        /// _currentSize1 and _currentSize2 hold the previous and latest uploaded size, and
        /// _currentTime the moment of the last speed measurement; GetSpeed divides their difference
        /// by the elapsed time.
        /// </summary>
        private double _currentSize1;
        private double _currentSize2;
        private DateTime _currentTime;


        /// <summary>
        /// Subscribes to the shared upload service once, so every upload completion and progress
        /// report for this instance arrives in OnUpDataComplete and OnUpFileDataProcess.
        /// ImportCommand is bound to ImportCommandCanExec for its enabled state, and InitData fills
        /// the type list before the view binds.
        /// </summary>
        public WebFileViewModel()
        {
            _fileUp = BusinessFactory.GetInstance().GetUpLoadService();
            _fileUp.OnDataComplete += OnUpDataComplete;
            _fileUp.OnDataProcess += OnUpFileDataProcess;
            ResourceSearchCommand = new RelayCommand(ExecuteSearch);
            OnNextPageCommand = new RelayCommand(OnNextPageCommandExcute);
            ImportCommand = new RelayCommand(ImportCommand_Execute, ImportCommandCanExec);

            InitData();
        }

        /// <summary>
        /// 上传文件完成处理
        /// </summary>
        /// <param name="bResult"></param>
        /// <param name="rsp"></param>
        /// <param name="exception"></param>
        private void OnUpDataComplete(bool bResult, FileUpRsp rsp, Exception exception)
        {
            // Progress is recorded before any other check, so even a cancelled or failed file
            // moves the overall bar.
            TotalUpProcess = Math.Round(_importFileCount / ((double)_fileCount), 2);

            // Name of the row just uploaded, read before the checks so it can be used as the
            // display name that AddContent registers.
            var fileFullName = InsertFiles[_importingIndex].Name;

            // A cleared IsInputing means the user stopped the batch: the worker thread is aborted
            // with a 10 ms wait, the upload service is told to stop, and the batch is closed on
            // the UI thread instead of moving on.
            if (!IsInputing)
            {
                if (_threadInPut != null && _threadInPut.IsAlive)
                {
                    _threadInPut.Abort();
                    _threadInPut.Join(10);
                }
                _fileUp.StopUpFile();

                DispatcherUtils.Invoke(UpLoadFinish);
                return;
            }
            // Every failure branch marks the row failed and still calls StartNextFileUpLoad, so
            // one bad file never halts the rest of the batch. A server result message or an
            // exception is written to the import error log; an empty succFiles list is skipped
            // silently.
            if (!bResult)//上传失败
            {
                InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                if (rsp != null && rsp.serverResult != null)
                {
                    DispatcherUtils.Invoke(delegate
                        {
                            TbStatus = LanguageFactory.GetStringByKey("GlobalLanguage_UpResFailed");
                            WriteError(_strErrorLogPath, rsp.serverResult.resultMessage);
                        });
                    StartNextFileUpLoad();
                    return;
                }
                if (rsp != null && rsp.succFiles != null && rsp.succFiles.Count <= 0)
                {
                    StartNextFileUpLoad();
                    return;
                }
                if (exception != null)
                {
                    WriteError(_strErrorLogPath, exception.Message);
                    Log.Write(LogType.Error, "exception", exception.ToString(), "UpFile error");
                }
                StartNextFileUpLoad();
                return;
            }

            // The service reported success yet returned no file map: the row is marked failed and
            // failReason goes to the error log.
            if (rsp.succFiles == null)
            {
                DispatcherUtils.Invoke(delegate
                    {
                        InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                        InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                        WriteError(_strErrorLogPath, rsp.failReason);
                    });
                StartNextFileUpLoad();
                return;
            }

            // Shows the row as 100 percent before content registration, which can still fail in
            // AddContentCallBack.
            DispatcherUtils.Invoke(SetItemSourceComplete);

            // succFiles is read as a dictionary and only the value of its first entry is used, as
            // the server path handed to AddContent.
            var dict = (IDictionaryEnumerator)rsp.succFiles.GetEnumerator();
            dict.MoveNext();
            var ftpPath = dict.Entry.Value.ToString();
            AddContent(ftpPath, fileFullName);
        }

        private void OnUpFileDataProcess(float dataProcess, long currentSize, long fileSize)
        {

            // Same cancellation handling as OnUpDataComplete, so a stop is noticed even in the
            // middle of a file.
            if (!IsInputing)
            {
                if (_threadInPut != null && _threadInPut.IsAlive)
                {
                    _threadInPut.Abort();
                    _threadInPut.Join(10);
                }
                _fileUp.StopUpFile();

                DispatcherUtils.Invoke(UpLoadFinish);
                return;
            }


            // For files above 2048000 in the size units the service reports, UI updates are
            // throttled: starting from _refreshTime 0 the first call updates, calls 1 to 499 only
            // count, and call 500 updates again. Smaller files update on every call.
            if (fileSize > 2048000 && _refreshTime % _speedRatio != 0)
            {
                _refreshTime++;
                return;
            }

            var speed = GetSpeed(currentSize);

            var curSize = StringUtils.ToDouble(currentSize);
            var flSize = StringUtils.ToDouble(fileSize);
            var rate = curSize / flSize;

            // GetSpeed returns -1 when no time has passed since the last measurement; that call
            // skips the row update but still counts toward the throttle.
            if (Math.Abs(speed + 1) > Epsilon)
            {
                DispatcherUtils.Invoke(delegate
                    {
                        // For example rate 0.25 and speed 51200 give "25%(50KB/S)". The percentage
                        // is not rounded, so the row can show many decimals.
                        InsertFiles[_importingIndex].Rate =
                            string.Format("{0}%({1}KB/S)", rate * 100, speed / 1024);
                        InsertFiles[_importingIndex].UpProcess = rate;
                    });
            }
            _refreshTime++;
        }

        /// <summary>
        /// Returns the upload rate in size units per second between this call and the previous
        /// measured one, or -1 if the clock has not advanced. Example: last size 100000 and now
        /// 300000 after 2 seconds gives 100000 per second. Only a successful measurement resets
        /// _currentTime, so zero-time calls fold into the next interval.
        /// </summary>
        private double GetSpeed(double currentSize)
        {
            var timeSpan = new TimeSpan(DateTime.Now.Ticks - _currentTime.Ticks);
            if (timeSpan.TotalSeconds > 0)
            {
                _currentSize1 = _currentSize2;
                _currentSize2 = currentSize;
                var result = (_currentSize2 - _currentSize1) / timeSpan.TotalSeconds;
                _currentTime = DateTime.Now;
                return result;
            }

            _currentSize2 = currentSize;
            return -1;

        }

        /// <summary>
        /// Fills the type combo with the same four search types, using Chinese display text when
        /// the saved language is zh_CN and English display text otherwise. The values are identical
        /// in both branches, and the first item (images) is preselected.
        /// </summary>
        private void InitData()
        {
            var language = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().ReadLanguage();
            TypeItemList = new List<CustomComboBoxItem>();
            if (language == LanguageType.zh_CN.ToString())
            {
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.IMGTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.IMGTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.DOCTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.DOCTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.PPTTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.PPTTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.PDFTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.PDFTypeValue));
            }
            else
            {
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.IMGTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.IMGTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.DOCTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.DOCTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.PPTTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.PPTTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.PDFTypeDisplay,
                    SearchApiDictionary.SearchApiTypeValue.PDFTypeValue));
            }

            TypeItem = TypeItemList[0];
        }

        /// <summary>
        /// Starts a fresh search from page 1. An empty Title only clears the current results and
        /// sends nothing.
        /// </summary>
        private void ExecuteSearch()
        {
            ErrStr = "";
            if (string.IsNullOrEmpty(Title))
            {
                if (SearchApiListResult != null)
                {
                    SearchApiListResult.Clear();
                }
                return;
            }

            // Arms the select-all gate so the IsSelecteAllChecked = false in
            // GetMultiSearchListData really unselects rows.
            _isCheckAllRun = true;
            LoadingVisiable = Visibility.Visible;
            CurPgIndx = 1;
            TotalNum = 0;
            ErrorVisiblity = Visibility.Collapsed;
            SearchApiListResult?.Clear();
            PageVisiblity = Visibility.Collapsed;
            SearchCount = 0;

            // The music type takes its own request path, with its own repeat-page check and a
            // different cache clearing flag.
            if (TypeItem.Value.Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                _searcher.ClearBufData(false);//清空所有缓存数据
                GetMusicListData();
                return;
            }
            _searcher.ClearBufData(true);//清空文档搜索缓存数据
            GetMultiSearchListData();
        }

        private int SearchCount;
        private int _queryPageIndex;

        /// <summary>
        /// Returns 0 when the text is not a valid int, since TryParse leaves its out value at 0 on
        /// failure.
        /// </summary>
        private int StrConvertInt(string str)
        {
            int result;
            int.TryParse(str, out result);
            return result;
        }

        /// <summary>
        /// Sends a music search unless the same title and page were already loaded. reRequest stays
        /// true only when the title differs from the last successful music title; for example the
        /// same title with CurPgIndx going from 1 to 2 sends a request with reRequest false.
        /// </summary>
        private void GetMusicListData()
        {
            bool reRequest = true;
            if (_strSearchApiTitle.Equals(Title))
            {
                if (_queryPageIndex == CurPgIndx)
                {
                    return;
                }
                reRequest = false;
            }

            SearchStart();
            SearchApiReq reqparams = new SearchApiReq
            {
                key = Title,
                pageSize = _pageSize,
                curPage = CurPgIndx - 1
            };
            _searcher.GetXiamiMusicList(reqparams, reRequest,
                (b, respObj, exception) => ShowSearchResponse(b, respObj, exception, false));

        }

        /// <summary>
        /// Resets the select-all box before loading, then sends a typed multi-search for the
        /// current page. The response arrives in ShowSearchResponse with page buttons enabled.
        /// </summary>
        private void GetMultiSearchListData()
        {
            IsSelecteAllChecked = false;
            SearchStart();
            var reqparams = new SearchApiReq
            {
                key = Title,
                pageSize = _pageSize,
                type = TypeItem.Value.ToString(),
                curPage = CurPgIndx - 1    //API中curPage从0开始
            };
            _searcher.GetMultiSearchList(reqparams, (b, resp, arg3) =>
                ShowSearchResponse(b, resp, arg3, true));

        }

        /// <summary>
        /// Failures are retried up to three times in a row. On the fourth, an error is shown.
        /// SearchCount is reset only by a new search or a success.
        /// </summary>
        private void ShowSearchResponse(bool isSuccess, SearchApiListResp resp, Exception arg3, bool bShowPageBtn = true)
        {
            // Runs first so the busy indicator and command state are restored whether the request
            // succeeded or failed.
            _searchApiVm_SearchEnd();
            if (!isSuccess)
            {
                SearchCount++;
                if (SearchCount <= 3)
                {
                    var type = TypeItem.Value;
                    if (type.Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
                    {
                        _searcher.ClearBufData(false);
                        GetMusicListData();
                        return;//继续查询
                    }
                    _searcher.ClearBufData(true);
                    GetMultiSearchListData();
                    return;
                }
                ErrorVisiblity = Visibility.Visible;
                PageVisiblity = Visibility.Collapsed;
                // A WebException whose message mentions 400 is shown as a no-result message, while
                // any other network failure gets the general network error text.
                if (arg3 is WebException)
                {
                    ErrStr = arg3.Message.Contains("400")
                        ? LanguageFactory.GetStringByKey("GlobalLanguage_NoNetWebResult")
                        : LanguageFactory.GetStringByKey("GlobalLanguage_NetWebError2");
                    Log.Write(LogType.Error, "网络异常!", "GetMultiSearchListData", "");
                    LoadingVisiable = Visibility.Collapsed;
                    return;
                }
                ErrStr = LanguageFactory.GetStringByKey("GlobalLanguage_NetWebError2");
                Log.Write(LogType.Error, "查询不到资源!", "GetMultiSearchListData", "");
                LoadingVisiable = Visibility.Collapsed;
                return;
            }

            SearchCount = 0;
            // Only music searches remember title and page, which GetMusicListData uses to skip
            // repeat requests.
            if (TypeItem.Value.Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                _strSearchApiTitle = Title;
                _queryPageIndex = CurPgIndx;
            }
            // A successful response with no items is shown as an error and leaves the paging
            // controls as ExecuteSearch set them.
            if (resp.list == null || resp.list.Count <= 0)
            {
                ErrorVisiblity = Visibility.Visible;
                ErrStr = LanguageFactory.GetStringByKey("GlobalLanguage_NetWebError2");
                LoadingVisiable = Visibility.Collapsed;
                return;
            }

            // Uses the server's totalnum when present. Otherwise a full page of 20 or more items
            // is treated as 1000 so paging stays open, and a shorter list gives its own count; for
            // example 7 items and no totalnum give 7. int.Parse throws if totalnum is not numeric.
            TotalNum = !string.IsNullOrEmpty(resp.totalnum) ? int.Parse(resp.totalnum) :
                (resp.list != null && resp.list.Count >= 20) ? 1000 : resp.list.Count;

            if (bShowPageBtn)
            {
                PageVisiblity = Visibility.Visible;
            }
            var tempList = new ObservableCollection<SearchApiResp>();
            foreach (var item in resp.list)
            {
                tempList.Add(item);
            }

            // A whitespace-only Title discards the response. Assigning a new collection always
            // fires the setter and so rebuilds InsertFiles.
            SearchApiListResult = Title.Trim().Length == 0 ? new ObservableCollection<SearchApiResp>() : tempList;
            LoadingVisiable = Visibility.Collapsed;
        }
        #region 搜索事件处理

        /// <summary>
        /// Marshals to the UI thread because search callbacks may arrive on another thread; it
        /// re-enables the import command and hides the indicator.
        /// </summary>
        private void _searchApiVm_SearchEnd()
        {
            DispatcherUtils.Invoke((() =>
            {
                IsUnLoadingPress = true;
                FlowerIsVisibity = false;
            }));

        }
        private void SearchStart()
        {

            DispatcherUtils.Invoke((() =>
            {
                // On the first page the row list is replaced before the request goes out, so stale
                // rows vanish while the new search runs.
                if (InsertFiles != null && CurPgIndx == 1)
                {
                    InsertFiles = new ObservableCollection<BatchResourceData>();
                }
                IsUnLoadingPress = false;
                FlowerIsVisibity = true;
            }));

        }
        #endregion
        /// <summary>
        /// Turns the current search results into selectable rows. Page 1 starts from an empty list
        /// and hides the upload summary; later pages append to the existing rows.
        /// </summary>
        private void _searchApiVm_ApiListChangedEvent(object sender, EventArgs e)
        {

            if (CurPgIndx == 1)
            {
                InsertFiles = new ObservableCollection<BatchResourceData>();
                ShowInfo(false);
            }

            if (SearchApiListResult == null || SearchApiListResult.Count == 0)
            {
                return;
            }

            foreach (var api in SearchApiListResult)
            {
                // Network rows start Unchecked with an empty Md5Hash and FullName set to the
                // thumbnail address. A missing FileSize becomes -1. format comes from the part of
                // twType after the first '/', so twType must contain a '/'.
                var file = new BatchResourceData
                {
                    IsSelected = false,
                    Name = api.twTitle,
                    FullName = api.thumbImg,
                    DirectoryName = "",
                    Md5Hash = "",
                    FileSize = string.IsNullOrEmpty(api.FileSize) ? (-1) : int.Parse(api.FileSize),
                    FileModifyDateTime = DateTime.Now,
                    format = FileHelper.GetFileExtNonePoint(api.twType.Split('/')[1]),
                    Status = FileStatusEnum.Unchecked,
                    NetSourceItem = api,
                    IsNetSource = true
                };
                // Later pages skip any hit whose name, author and server path match a row already
                // present, so overlapping pages do not create duplicates.
                if (CurPgIndx != 1)
                {
                    //重复性验证
                    if (!InsertFiles.Any(p => p.Name == file.Name && p.NetSourceItem.author == file.NetSourceItem.author
                                      && p.NetSourceItem.ServerPath == file.NetSourceItem.ServerPath))
                    {
                        DispatcherUtils.Invoke(() => InsertFiles.Add(file));
                    }

                }
                else
                    DispatcherUtils.Invoke(() => InsertFiles.Add(file));

            }
            // Raised once after the loop so bindings on the collection property itself refresh.
            RaisePropertyChanged("InsertFiles");
        }


        /// <summary>
        /// 是否显示上传文件
        /// </summary>
        /// <param name="isShow"></param>
        private void ShowInfo(bool isShow)
        {
            // Raises the InsertFiles notification as well, so the list binding refreshes together
            // with the panel visibility.
            RaisePropertyChanged("InsertFiles");
            UploadInfoVisible = isShow ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 查询结果全选操作
        /// </summary>
        private void SelectedAll()
        {
            // Only Unchecked rows change; imported, failed or rejected rows keep their selection
            // state.
            if (_isCheckAllRun)
            {
                foreach (var file in InsertFiles.Where(
                        file => file.Status == FileStatusEnum.Unchecked))
                {
                    file.IsSelected = true;
                }
            }
            else
            {
                _isCheckAllRun = true;
            }
        }

        /// <summary>
        /// 查询结果反选操作
        /// </summary>
        private void UnSelectedAll()
        {
            if (_isCheckAllRun)
            {
                foreach (var file in InsertFiles.Where(file => file.Status == FileStatusEnum.Unchecked))
                {
                    file.IsSelected = false;
                }
            }
            else
            {
                _isCheckAllRun = true;
            }
        }

        /// <summary>
        /// 召唤下一页命令操作
        /// </summary>
        private void OnNextPageCommandExcute()
        {
            // Does nothing without results. The page only advances when at least 20 results are
            // known; with fewer the same page is requested again.
            if (SearchApiListResult == null || SearchApiListResult.Count <= 0)
                return;
            if (totalNum >= 20)
                CurPgIndx += 1;
            ErrorVisiblity = Visibility.Collapsed;
            if (TypeItem.Value.Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                GetMusicListData();
                return;
            }
            GetMultiSearchListData();
        }

        #endregion
        #region 上传命令

        /// <summary>
        /// 导入资源
        /// </summary>
        private void ImportCommand_Execute()
        {
            // While a batch runs, the import command acts as Stop: it clears IsInputing, stops the
            // upload service and finishes at once. Callbacks still in flight see the cleared flag
            // and stop themselves.
            if (IsInputing)
            {
                IsInputing = false;
                if (IsInputing && _threadInPut != null && _threadInPut.IsAlive)
                {
                    _threadInPut.Abort();
                    _threadInPut.Join(10);
                }
                _fileUp.StopUpFile();
                UpLoadFinish();
                return;
            }
            FlowerIsVisibity = true;
            TotalUpProcess = 0;
            var workdirectory = SystemConstValue.CURRENT_PATH;
            // The error log for this batch lives under the working directory; any copy from an
            // earlier batch is deleted first.
            _strErrorLogPath = workdirectory + "temp\\importErr.txt";
            if (!string.IsNullOrEmpty(_strErrorLogPath))
            {
                FileInfo fi = new FileInfo(_strErrorLogPath);
                if (fi.Exists)
                {
                    fi.Delete();
                }
            }

            // Counters and the selection list are reset before rows are scanned, so a batch never
            // resumes the previous one's position.
            _fileCount = 0;
            _importFileCount = 0;
            _importingFilePath = string.Empty;
            _importingIndex = 0;
            _listSelectIndex.Clear();
            if (InsertFiles == null)
                return;
            // Rows already FileImported are left out even if still selected, so rerunning an
            // import only retries the others.
            for (var i = 0; i < InsertFiles.Count; i++)
            {
                if (InsertFiles[i].IsSelected && InsertFiles[i].Status != FileStatusEnum.FileImported)  //排除已经上传成功的文件
                {
                    _listSelectIndex.Add(i);
                }
            }
            _fileCount = _listSelectIndex.Count;

            // With nothing eligible the user is told to select resources and the indicator is
            // hidden; no thread is started.
            if (_fileCount == 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SelectUploadRes"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                CanClosed = true;
                FlowerIsVisibity = false;
                return;
            }
            IsInputing = true;

            // Only the first file starts on this background thread. Later files are started from
            // the completion callbacks through StartNextFileUpLoad.
            _threadInPut = new Thread(FileInput) { Name = "InputFile" };
            _threadInPut.Start();
        }

        /// <summary>
        /// 导入按钮是否可用
        /// </summary>
        /// <returns></returns>
        private bool ImportCommandCanExec()
        {
            // Enabled only when no search or import is running and at least one selected row is
            // not yet imported.
            if (IsUnLoadingPress)
            {
                return InsertFiles.Any(o => o.IsSelected && o.Status != FileStatusEnum.FileImported);
            }
            return false;
        }

        /// <summary>
        /// 打开资源
        /// </summary>
        /// <param name="data"></param>
        public void OpenResource(BatchResourceData data)
        {
            string fullName;

            // A network row is opened from its downloaded local copy; if that copy is missing it
            // is downloaded first and opened in the callback. The busy checks stop a second click
            // from starting a parallel download.
            if (data.IsNetSource)
            {
                if (FlowerIsVisibity || IsInputing) return;//防止多次点击
                var sItem = data.NetSourceItem;
                fullName = sItem.twLocalPath;
                if (string.IsNullOrEmpty(sItem.twLocalPath) || !File.Exists(fullName))
                {
                    FlowerIsVisibity = true;
                    DownLoadBrowser(sItem, (b, s, ex) =>
                    {
                        FlowerIsVisibity = false;
                        if (b)
                        {
                            // The download reported success but no file is at the recorded path:
                            // the path is copied to every network row with the same server path,
                            // and a download failure is shown.
                            if (!File.Exists(sItem.twLocalPath))
                            {
                                foreach (var item in InsertFiles.Where(item => item.IsNetSource && item.NetSourceItem.ServerPath == sItem.ServerPath))
                                {                                  
                                    item.NetSourceItem.twLocalPath = sItem.twLocalPath;
                                }
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                                Log.Write(LogType.Error, "exception", "Local File Not Exists!", "Net resource open error");
                                return;
                            }
                            OpenFile(sItem.twLocalPath);
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                            var strEx = ex == null ? "Download Failed" : ex.ToString();
                            Log.Write(LogType.Error, "exception", strEx, "Net resource download failed!");
                        }
                    });
                    return;
                }
            }
            else
            {
                fullName = data.FullName;
            }

            // A local row, or a network row whose copy already exists, is opened directly; a
            // missing file is ignored without a message.
            if (!File.Exists(fullName)) return;
            OpenFile(fullName);
        }

        /// <summary>
        /// 打开错误文件日志txt
        /// </summary>
        public void OpenError()
        {
            // Nothing happens if no batch has run yet or the batch wrote no errors, since the log
            // file is only created by WriteError.
            if (string.IsNullOrEmpty(_strErrorLogPath))
            {
                return;
            }
            var fileInfo = new FileInfo(_strErrorLogPath);
            if (!fileInfo.Exists) return;
            var info = new ProcessStartInfo(_strErrorLogPath);
            Process.Start(info);
        }

        /// <summary>
        /// 打开资源文件
        /// </summary>
        /// <param name="fullName"></param>
        private static void OpenFile(string fullName)
        {
            // Opens the file with the shell's associated program; a Win32Exception, such as no
            // program being registered, becomes a not-found message instead of propagating.
            try
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo(fullName));
            }
            catch (Win32Exception)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoFindFile"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            }

        }

        /// <summary>
        ///     下载网络文件
        /// </summary>
        /// <param name="tagValue">资源列子</param>
        /// <param name="callback"></param>
        public void DownLoadBrowser(object tagValue, Action<bool, string, Exception> callback)
        {
            // Anything other than a SearchApiResp returns without calling the callback, so callers
            // waiting on it receive nothing.
            if (tagValue == null) return;
            var resObj = tagValue as SearchApiResp;
            if (resObj == null)
                return;

            // With no local copy recorded, the file is downloaded to the temp folder under a new
            // GUID name plus the extension Common.TryGetFileExtern gives, and twLocalPath is set
            // only after success. A recorded path is reported as success at once, without checking
            // that the file still exists.
            if (string.IsNullOrEmpty(resObj.twLocalPath))
            {
                var downName = Guid.NewGuid() + Common.TryGetFileExtern(resObj);
                var fPath = SystemConstValue.CURRENT_PATH + "temp\\" + downName;
                _searcher.DownWebFile(resObj.ServerPath, fPath, (b, s, arg3) =>
                {
                    if (!b)
                    {
                        // A failure whose message equals the stop-connection text is not logged;
                        // any other failure is. The callback runs in both cases.
                        if (s != LanguageFactory.GetStringByKey("GlobalLanguage_StopHttpConnect"))
                        {
                            Log.Write(LogType.Error, "网络不允许下载该资源!",
                                "OnResourceBrowserCommand", "");

                        }
                    }
                    else
                    {
                        resObj.twLocalPath = fPath;
                    }
                    if (callback != null)
                        callback(b, s, arg3);
                });
            }
            else
            {
                if (callback != null)
                    callback(true, resObj.twLocalPath, null);
            }
        }


        #endregion
        #region 上传处理
        /// <summary>
        /// Background thread that runs the first FileInput of a batch; the cancel paths abort it if
        /// it is still alive.
        /// </summary>
        private Thread _threadInPut;

        /// <summary>
        /// Starts the next file of the batch. It takes the row at
        /// _listSelectIndex[_importFileCount] and advances the counter, then either downloads a
        /// network row, uploads a network row that already has a local copy, or uploads a local
        /// row. Exceptions are only logged, so a throw here can leave the batch without a next
        /// step.
        /// </summary>
        private void FileInput()
        {
            try
            {
                var uploading = LanguageFactory.GetStringByKey("GlobalLanguage_FileUploading");
                CanClosed = false;
                DispatcherUtils.Invoke(() => { TbStatus = LanguageFactory.GetStringByKey("GlobalLanguage_FileImporting"); });
                if (InsertFiles != null && _listSelectIndex != null)
                {
                    // _importFileCount indexes _listSelectIndex before it is raised, so the first
                    // call uses position 0 and StartNextFileUpLoad only calls back in while the
                    // counter is below _fileCount.
                    _importingIndex = _listSelectIndex[_importFileCount];

                    _importingFilePath = InsertFiles[_importingIndex].FullName;
                    _importingFileMd5 = InsertFiles[_importingIndex].Md5Hash;
                    _importFileCount++;
                    CurrentResourceItem = InsertFiles[_importingIndex];
                    if (InsertFiles[_importingIndex].IsNetSource) //网络资源
                    {
                        var sItem = InsertFiles[_importingIndex].NetSourceItem;
                        // A network row with no local copy must be downloaded before its type,
                        // size and MD5 can be checked.
                        if (string.IsNullOrEmpty(sItem.twLocalPath)) //网络资源需要先下载
                        {
                            DispatcherUtils.Invoke((() =>
                            {
                                TbFileName = InsertFiles[_importingIndex].Name + "." +
                                                InsertFiles[_importingIndex].format;
                                FileUpProcessName = LanguageFactory.GetStringByKey("GlobalLanguage_FileDownloading");
                            }));
                            DownLoadBrowser(sItem,
                                (b, s, ex) =>
                                {
                                    if (b)
                                    {
                                        // The MD5 and size are taken from the downloaded file and
                                        // the row's format is replaced by the real file extension.
                                        var md5 = FileUtils.GetMd5HashFromFile(sItem.twLocalPath);
                                        _importingFileMd5 = md5;
                                        var fi = new FileInfo(sItem.twLocalPath);
                                        DispatcherUtils.Invoke((() =>
                                        {
                                            InsertFiles[_importingIndex].format =
                                                FileHelper.GetFileExtNonePoint(sItem.twLocalPath);
                                            TbFileName = InsertFiles[_importingIndex].Name + "." +
                                                            InsertFiles[_importingIndex].format;
                                            InsertFiles[_importingIndex].FileSize = fi.Length;
                                        }));
                                        // An empty MD5 is treated as a file that could not be
                                        // read, and the row is failed with the occupied-file
                                        // message.
                                        if (md5 != "")
                                        {
                                            var newPath = string.Empty;
                                            // CheckFile may compress an oversized image; when it
                                            // does, the compressed copy's path replaces
                                            // twLocalPath and is what gets uploaded.
                                            InsertFiles[_importingIndex].Status = CheckFile(fi.FullName, out newPath);
                                            if (!string.IsNullOrEmpty(newPath))
                                            {
                                                sItem.twLocalPath = newPath;
                                            }
                                            //根据状态给结果赋值
                                            if (InsertFiles[_importingIndex].Status ==FileStatusEnum.SizeError)
                                            { 
                                                InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                                            }
                                            else if(InsertFiles[_importingIndex].Status == FileStatusEnum.TypeError)
                                            {
                                                InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                                            }

                                            // Only a file that passed every check is uploaded. Any
                                            // other status, including CanNotRead which sets no
                                            // Result text here, is converted to UploadFailed and
                                            // the batch moves on.
                                            if (InsertFiles[_importingIndex].Status == FileStatusEnum.Unchecked)
                                            {
                                                _importingFilePath = sItem.twLocalPath;
                                                
                                                FileUpProcessName = uploading;
                                                UpLoadRes(sItem.twLocalPath, InsertFiles[_importingIndex].Name);
                                            }
                                            else
                                            {
                                                InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                                                TotalUpProcess = Math.Round(_importFileCount/((double) _fileCount), 2);
                                                StartNextFileUpLoad();
                                            }
                                        }
                                        else
                                        {
                                            InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                                            InsertFiles[_importingIndex].Result =
                                                LanguageFactory.GetStringByKey("GlobalLanguage_FileStatusOccupyErr");
                                            TotalUpProcess = Math.Round(_importFileCount/((double) _fileCount), 2);
                                            StartNextFileUpLoad();
                                        }
                                    }
                                    else
                                    {
                                        InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                                        InsertFiles[_importingIndex].Result =
                                            LanguageFactory.GetStringByKey(
                                                "GlobalLanguage_InternetResourceOpenError");
                                        TotalUpProcess = Math.Round(_importFileCount/((double) _fileCount), 2);
                                        StartNextFileUpLoad();
                                    }
                                });
                        }
                        else
                        {
                            // A network row with an existing local copy skips CheckFile and goes
                            // straight to upload, computing the MD5 only if none is known yet.
                            FileUpProcessName = uploading;
                            _importingFilePath = sItem.twLocalPath;
                            if (string.IsNullOrEmpty(_importingFileMd5))
                            {
                                _importingFileMd5 = FileUtils.GetMd5HashFromFile(sItem.twLocalPath);
                            }
                            UpLoadRes(sItem.twLocalPath, InsertFiles[_importingIndex].Name);
                        }
                    }
                    else //本地资源
                    {
                        // Local rows are uploaded from their FullName without the type and size
                        // checks that downloaded files get.
                        FileUpProcessName = uploading;
                        UpLoadRes(_importingFilePath, InsertFiles[_importingIndex].Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "exception", ex.ToString(), "UpFile error");
            }
        }

        /// <summary>
        /// Ends a batch, whether it completed or was stopped. It clears the status text, lowers
        /// IsInputing, shows the upload summary and re-evaluates command states. The indicator is
        /// hidden and a resource refresh message is broadcast asynchronously on the dispatcher.
        /// </summary>
        private void UpLoadFinish()
        {
            TbStatus = string.Empty;
            TbFileName = string.Empty;
            IsInputing = false;
            ShowInfo(true);
            CommandManager.InvalidateRequerySuggested();
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke((() =>
                {
                    FlowerIsVisibity = false;
                    iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                }));
            }
            catch (Exception exc)
            {
                Log.Write(LogType.Error, exc.StackTrace, "无法刷新资源列表", "");
            }
        }

        /// <summary>
        /// Called after every file outcome. When all selected files have been started it closes the
        /// batch on the UI thread, otherwise it starts the next file on the current thread.
        /// </summary>
        private void StartNextFileUpLoad()
        {
            if (_fileCount == _importFileCount)
            {
                CanClosed = true;
                DispatcherUtils.Invoke(UpLoadFinish);
            }
            else
            {
                FileInput();

            }
        }

        /// <summary>
        /// Uploads one file or reuses an existing server copy. Missing and unreadable files are
        /// logged, counted in progress and skipped to the next file.
        /// </summary>
        private void UpLoadRes(string filepath, string fileViewName = "")
        {
            if (!IsInputing)
            {
                if (_threadInPut != null && _threadInPut.IsAlive)
                {
                    _threadInPut.Abort();
                    _threadInPut.Join(10);
                }
                DispatcherUtils.Invoke(UpLoadFinish);
                return;
            }
            if (!File.Exists(filepath))
            {
                DispatcherUtils.Invoke((() =>
                {
                    InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                    TbStatus = LanguageFactory.GetStringByKey("GlobalLanguage_UpResFailed");
                    WriteError(_strErrorLogPath, LanguageFactory.GetStringByKey("ResourceOnline_FileNotExist"));
                }));
                TotalUpProcess = Math.Round(_importFileCount / ((double)_fileCount), 2);
                StartNextFileUpLoad();
                return;
            }

            if (!FileUtils.IsCanRead(filepath))
            {
                DispatcherUtils.Invoke((() =>
                {
                    InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                    WriteError(_strErrorLogPath, LanguageFactory.GetStringByKey("GlobalLanguage_FileOccupied"));
                }));
                TotalUpProcess = Math.Round(_importFileCount / ((double)_fileCount), 2);
                StartNextFileUpLoad();
                return;
            }

            // Upload address read from the server configuration for each file.
            var uploadFilePath = ServerUriService.HttpUploadPath;

            // Resets the speed clock so GetSpeed measures this file's progress from the moment the
            // upload starts.
            _currentTime = DateTime.Now;

            // Audio and video files are opened only to read their duration for AddContent, then
            // closed again.
            if (FileUtils.IsAudio(filepath) || FileUtils.IsVideo(filepath))
            {
                var avImpl = new AvImpl();
                avImpl.Open(filepath, 0, 0);
                _audioOrVideoDuration = avImpl.GetDuration();  //获取音视频长度
                avImpl.Close(1);

            }

            var fileHashNo = FileUtils.GetMd5HashFromFile(filepath);
            var fileName = FileUtils.GetFileName(filepath);//获取名称+扩展名

            var ftpPath = "";
            // A match is found by MD5, first among the current rows and then on the server. A
            // match means the file needs no transfer and its known server path is reused.
            var isRepeat = CheckIsRepeat(fileHashNo, fileName, out ftpPath);  //判断md5/文件名/路径等是否有重复
            DispatcherUtils.Invoke((() =>
            {
                var ext = FileHelper.GetFileExt(_importingFilePath);   //扩展名
                if (string.IsNullOrEmpty(fileViewName))
                {
                    TbFileName = FileHelper.GetFileName(_importingFilePath);  //文件名+扩展名
                    return;
                }
                // The label shows the row's display name plus the extension FileHelper.GetFileExt
                // gives for the path being imported; with no display name the file name from that
                // path is shown instead.
                TbFileName = fileViewName + ext;

            }));
            // A repeat skips the transfer: the row is shown complete and the content is registered
            // directly with the reused server path, which is empty when the match came from the
            // current rows.
            if (isRepeat)
            {
                DispatcherUtils.Invoke(SetItemSourceComplete);
                TotalUpProcess = Math.Round(_importFileCount / ((double)_fileCount), 2);
                AddContent(ftpPath, fileViewName);
            }
            else
            {
                var forceOverwrite = false;//强制上传(覆盖模式)
                var continueUpLoad = false;//断点续传
                // Starts the transfer without overwrite or resume. The result arrives in
                // OnUpDataComplete, progress in OnUpFileDataProcess.
                _fileUp.UpFile(uploadFilePath, filepath, forceOverwrite, continueUpLoad);
            }

        }
        #region 解析转换

        /// <summary>
        /// Copies the book and catalog of the open courseware, unless isUpdate is true, and then
        /// the sharing, section, grade, term and subject that ResourcePropertyControl reads from
        /// ResOnlineProperties. The values are written only if GetProperty invokes the callback.
        /// </summary>
        private void SaveProperties(Content localContent, bool isUpdate = false)
        {
            if (!isUpdate  && ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                localContent.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                localContent.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }

            ResourcePropertyControl.GetProperty(ResOnlineProperties, (string shareRange,
                string strSection, string strGrade, string strTerm, string strSubject) =>
            {
                localContent.shareing = shareRange;
                localContent.shareRange = shareRange;
                localContent.schoolSection = strSection;
                localContent.gradeId = strGrade;
                localContent.termId = strTerm;
                localContent.subjectId = strSubject;
            });
        }

        /// <summary>
        /// 根据后缀确定类型、大小、格式信息
        /// </summary>
        /// <param name="fileformat"></param>
        /// <param name="contentType"></param>
        /// <param name="mediaformat"></param>
        /// <param name="subContentType"></param>
        /// <param name="subMediaFormat"></param>
        public static void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            // Maps a file extension to four codes sent with the content record. The match ignores
            // case, so "PPTX" gives contentType "2", subContentType "20001", subMediaFormat "8"
            // and mediaformat "APPLICATION", the same as xls, xlsx, zip and pdf. A null, empty or
            // unknown extension gives contentType "4" and empty strings for the other three.
            if (!string.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "txt":
                    case "doc":
                    case "docx":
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
                        subContentType = string.Empty;
                        subMediaFormat = string.Empty;
                        mediaformat = string.Empty;
                        break;
                }
            }
            else
            {
                contentType = "4";
                subContentType = string.Empty;
                subMediaFormat = string.Empty;
                mediaformat = string.Empty;
            }
        }
        #endregion
        #region 添加资源内容

        /// <summary>
        /// Completes one file's registration. On success in the resource library the row is marked
        /// imported at once; in other run modes the file is first cached locally, and a failed
        /// cache marks the row failed. Every path ends in StartNextFileUpLoad.
        /// </summary>
        private void AddContentCallBack(bool bOk, AddAndModifyContentResp resp, Exception ex, string subContentType)
        {
            if (bOk)
            {
                var obj = LanguageFactory.GetStringByKey("GlobalLanguage_FileImportSucceed");
                if (ContextService.AddInDataCtx.RunType == RunType.ResourceLibrary)
                {
                    DispatcherUtils.Invoke((() =>
                    {
                        InsertFiles[_importingIndex].Result = obj;
                        InsertFiles[_importingIndex].Status = FileStatusEnum.FileImported;
                    }));
                    StartNextFileUpLoad();

                }
                else
                {
                    // The cache callback decides the row's final status, and the next file starts
                    // only after that callback runs.
                    BusinessFactory.GetInstance().GetUpLoadResourceService().CacheLocalResource(resp.contentId,
                        subContentType, _importingFilePath, (result, msg) =>
                        {
                            if (result)
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    InsertFiles[_importingIndex].Result = obj;
                                    InsertFiles[_importingIndex].Status = FileStatusEnum.FileImported;
                                });
                            }
                            else
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    WriteError(_strErrorLogPath, msg);
                                    InsertFiles[_importingIndex].Result =
                                        LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                                    InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                                });
                            }
                            StartNextFileUpLoad();
                        });

                }
            }
            else
            {
                // A failed registration logs the server's result message and marks the row failed.
                DispatcherUtils.Invoke((() =>
                {
                    WriteError(_strErrorLogPath, resp.serverResult.resultMessage);
                    InsertFiles[_importingIndex].Result =
                        LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                    InsertFiles[_importingIndex].Status = FileStatusEnum.UploadFailed;
                }));
                StartNextFileUpLoad();
            }
        }

        /// <summary>
        /// Builds the content record for the uploaded file and sends it to the server;
        /// AddContentCallBack receives the reply. Any exception is logged, the row gets a failure
        /// text, and the batch continues with the next file.
        /// </summary>
        private void AddContent(string ftpPath, string fileviewName = "")
        {
            try
            {
                var request = new ResourceRequest();

                var req = new AddAndModifyContentReq();
                var workItem = InsertFiles[_importingIndex];

                var item = ContextService.AddInDataCtx.CurrentLoginUser;
                // Network rows take their format from the server path, because their FullName
                // holds the thumbnail address; local rows use their own file path.
                var fileformat = workItem.IsNetSource
                    ? FileUtils.GetFileExtNonePoint(ftpPath)
                    : FileUtils.GetFileExtNonePoint(workItem.FullName);


                string contentType;
                string mediaformat;
                string subContentType;
                string subMediaFormat;
                // The codes chosen by extension go into the content record unchanged.
                CheckContentType(fileformat, out contentType, out mediaformat, out subContentType, out subMediaFormat);

                var localContent = new Content
                {
                    encryptStatus = "1",
                    status = "1",
                    format = fileformat,
                    name = string.IsNullOrEmpty(fileviewName) ? FileUtils.GetFileNameNoneExt(_importingFilePath) : fileviewName,
                    contentType = contentType,
                    subContentType = subContentType,
                    subMediaFormat = subMediaFormat,
                    mediaformat = mediaformat,
                    shareing = "2",
                    description = string.Empty,
                    createUserId = item.loginId,
                    createUserName = item.UserInfo.userName,
                    author = item.UserInfo.userName,
                    authorCompany = item.UserInfo.schoolName,
                    localPath = ftpPath,
                    fileList = new List<ContentFile>(),
                };
                // When a courseware is open, both the request and the content carry its book and
                // catalog, so the resource is filed under the current lesson.
                if (ContextService.AddInDataCtx.CurrentCourseware != null)
                {
                    req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId; 
                    req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                    localContent.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                    localContent.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                }
                // Runs after the fixed fields are set, so the user's sharing choice can overwrite
                // the initial shareing value of "2".
                SaveProperties(localContent, false);
                req.content = localContent;
                var file = new ContentFile
                {
                    fileName = string.IsNullOrEmpty(fileviewName)
                        ? FileUtils.GetFileName(workItem.FullName)
                        : fileviewName,
                    localPath = ftpPath,
                    type = "1",
                    format = fileformat,
                    fileMd5 = _importingFileMd5,
                    size = workItem.FileSize.ToString(),
                };


                // The audio or video test uses the row's FullName, while the duration was read in
                // UpLoadRes from the path actually uploaded.
                if (FileUtils.IsAudio(workItem.FullName) || FileUtils.IsVideo(workItem.FullName))  //视频音频
                {
                    // The duration is truncated to whole units and parsed back to an int; for
                    // example 125.9 becomes 125. Text TryParse rejects becomes 0, and negative
                    // values are raised to 0.
                    var duration = StrConvertInt(Math.Truncate(_audioOrVideoDuration).ToString());
                    duration = duration < 0 ? 0 : duration;
                    file.duration = duration.ToString();
                }

                req.content.fileList.Add(file);


                request.AddMyContent(req, AddContentCallBack);

            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "AddContentError", ex.ToString(), "AddMyContent");
                WriteError(_strErrorLogPath, ex.Message);
                InsertFiles[_importingIndex].Result = LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed");
                StartNextFileUpLoad();
            }
        }



        /// <summary>
        /// Shows a row as finished: "100%(0KB/S)", a full progress value and a one-stop gradient
        /// background. Callers run it through DispatcherUtils.Invoke because the brush is created
        /// here.
        /// </summary>
        private void SetItemSourceComplete()
        {
            InsertFiles[_importingIndex].Rate = string.Format("{0}%({1}KB/S)", 100, 0);
            var brush = new LinearGradientBrush();
            var gradientStop = new GradientStop
            {
                Offset = 1,
                Color = (Color)ColorConverter.ConvertFromString("#F3EDD5")
            };
            brush.GradientStops.Add(gradientStop);
            InsertFiles[_importingIndex].BackColor = brush;
            InsertFiles[_importingIndex].UpProcess = 1;

        }
        #region 验证文件是否重复

        /// <summary>
        /// 检测文件md5和路径是否重复
        /// </summary>
        /// <param name="md5Hash"></param>
        /// <param name="fileName"></param>
        /// <param name="ftpPath"></param>
        /// <returns></returns>
        private bool CheckIsRepeat(string md5Hash, string fileName, out string ftpPath)
        {
            // Returns true with the reused server path when the MD5 is already known. It checks
            // the current rows first, which yields an empty path, then asks the server, where the
            // first listed entry's localpath wins. Any exception is logged and reported as no
            // repeat, so the file is uploaded normally.
            try
            {
                if (InsertFiles != null && InsertFiles.Any(file => file.Md5Hash == md5Hash))  //检测md5
                {
                    ftpPath = string.Empty;
                    return true;
                }
                var request = new ResourceRequest();
                var req = new GetFileInfoByMd5ListReq
                {
                    fileMd5List = new List<string> { md5Hash },
                    fileType = string.Empty
                };
                GetFileInfoByMd5ListRsp rsp;
                // A failed request or an empty list means the server has no copy, and the file is
                // treated as new.
                if (request.GetFileInfoByMd5List(req, out rsp))
                {
                    if (rsp.fileInfoList != null && rsp.fileInfoList.Count != 0)
                    {
                        foreach (var list in rsp.fileInfoList)
                        {
                            ftpPath = list.localpath;
                            return true;
                        }
                    }
                }
                ftpPath = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "exception", ex.ToString(), "GetFileInfoByMd5List");
                ftpPath = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// 验证文件格式 大小 磁盘占用
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        private FileStatusEnum CheckFile(string filepath, out string newPath)
        {
            // Runs the type and size check first and the read check only if that passes, so a file
            // with both problems reports the type or size error. An empty path returns Unchecked
            // with no new path.
            newPath = string.Empty;
            if (!string.IsNullOrEmpty(filepath))
            {
                var agentStatus = CheckFileTypeAndLength(filepath, out newPath);
                if (agentStatus == FileStatusEnum.Unchecked)  
                {
                    agentStatus = FileUtils.IsCanRead(filepath) ? FileStatusEnum.Unchecked : FileStatusEnum.CanNotRead;  
                    return agentStatus;
                }
                return agentStatus;
            }
            return FileStatusEnum.Unchecked;
        }


        /// <summary>
        /// 检测文件长度和类型
        /// </summary>
        /// <param name="filepath"></param>
        private FileStatusEnum CheckFileTypeAndLength(string filepath, out string newPath)
        {
            // Returns Unchecked when the file may be uploaded as is or after compression, and sets
            // newPath to the compressed copy in the latter case.
            newPath = string.Empty;
            var ext = FileUtils.GetFileExtNonePoint(filepath).ToLower();
            var compareType = Common.SuppotFileTypes.Contains(ext)
                ? FileStatusEnum.Unchecked
                : FileStatusEnum.TypeError;

            if (compareType != FileStatusEnum.Unchecked)
                return compareType;

            //上传文件大小需大于0k
            if (FileUtils.GetFileSizeByKb(filepath) <= 0)
                return FileStatusEnum.SizeError;

            #region 获取文件大小控制
            // PNG files skip the size limit completely and are accepted at any size above zero.
            if (ImageCompressUtils.GetImageType(ext) == ImageCompressUtils.ImageType.Png)
            {
                return FileStatusEnum.Unchecked;  //png文件不压缩,默认返回上传
            }

            // The limit comes from the upload size configuration for this extension and is
            // compared in megabytes; a file exactly at the limit counts as too large.
            var maxSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(FileUtils.GetFileExtNonePoint(filepath).ToLower(), false);

            if (FileUtils.GetFileSizeByMb(filepath) < maxSize)
            {
                return FileStatusEnum.Unchecked;
            }


            // Above the limit, only JPEG and BMP images are compressed; every other type is
            // rejected with SizeError.
            var imageType = ImageCompressUtils.GetImageType(ext); //支持的图片格式 判断为bmp、jpg、png则压缩，否则提示报错

            if (imageType != ImageCompressUtils.ImageType.jpeg && imageType != ImageCompressUtils.ImageType.Bmp)
                return FileStatusEnum.SizeError;  //文件类型非bmp或者jpg则原图不压缩


            var quality = 0;
            var size = 0;
            var compressWidth = false;
            // Ratio of file size to limit, both in kilobytes. Example with a 2 MB limit: 5120 KB
            // gives 2.5, so quality is 3; 3072 KB gives 1.5, so size is 1. A ratio of 1 or less
            // sets compressWidth, with size 2 from 0.5 upward and 1 below.
            var number = FileUtils.GetFileSizeByKb(filepath) / (maxSize * 1024);
            if(number >= 2)
            {
                quality = (int)number + 1;
            }
            else if (number > 1)
            {
                size = 1;
            }
            else
            {
                size = number >= 0.5 ? 2 : 1;
                compressWidth = true;
            }
            string pathOut;
            // Each compression writes into a new subfolder of CompressFileDir named by the current
            // time in the yyyyMMddmmss pattern.
            var compressPath = CompressFileDir + DateTime.Now.ToString(@"\yyyyMMddmmss");

            // The compressed copy is accepted only if it is below the limit; a failed compression
            // or a result still too large both give SizeError.
            if (ImageCompressUtils.CompressImage(filepath, imageType, quality, compressWidth, size, compressPath,out pathOut))
            {
                if (FileUtils.GetFileSizeByMb(pathOut) < maxSize)
                {
                    newPath = pathOut;
                    return FileStatusEnum.Unchecked;

                }
                else
                {
                    return FileStatusEnum.SizeError;
                }
            }
            return FileStatusEnum.SizeError;

            #endregion
        }


        /// <summary>
        /// 获取文件操作日志
        /// </summary>
        /// <param name="fileFullname"></param>
        /// <param name="cause"></param>
        private void WriteError(string fileFullname, string cause)
        {
            // Appends the current file path, the cause and the time to the batch error log,
            // creating the file on first use. A null path or cause writes nothing, and an
            // exception while writing is only logged.
            try
            {
                if (cause != null && fileFullname != null)
                {
                    var fileInfo = new FileInfo(fileFullname);
                    if (!fileInfo.Exists)
                    {
                        using (var sw = fileInfo.CreateText())
                        {
                            sw.WriteLine(_importingFilePath + ":\n" + cause + ":\n" + DateTime.Now);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                    else
                    {
                        using (var sw = fileInfo.AppendText())
                        {
                            sw.WriteLine(_importingFilePath + ":\n" + cause + "\n" + DateTime.Now);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogType.Error, "exception", ex.ToString(), "UpLoad Error");
            }
        }
        #endregion
        #endregion
        #endregion

    }
}
