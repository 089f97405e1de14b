/*
 * Runs the cloud-disk panel of the resource center. It builds a catalog tree with two roots, lists
 * and searches files through JSON services, and lets the user browse or reference a file. Loading,
 * searching and referencing each run on their own Thread, and the service callbacks update bound
 * properties and send messenger notifications. Referencing a file that has no server content
 * record starts a chain: download, then on a BackgroundWorker check type and size, probe and
 * convert media, upload, register the content, and finally broadcast MSG_REFCLOUDDISKFILE.
 * StopHttp sets _isCanel to cut that chain short. _convertLock guards the native converter context
 * that ProgressConvert and StopHttp share.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.CloudFile.getCatalogList;
using NetOffice.ExcelApi.Enums;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ResourceCenter.Language;
using System.Windows;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.Command;
using System.Windows.Input;
using System.Threading;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Interface.BusinessCommon;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req;
using NetOffice.ExcelApi;
using RalmeNix.Utils;
using RalmeNix.JsonModel.FileUpload;
using System.IO;
using AddinService.Interface.BusinessFramework;
using AddinService.Enum.ResourceUpload;
using RalmeNix.ResourceCenter.Service;
using MelroRex.LaunchUtils;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using System.Windows.Documents;
using System.Runtime.InteropServices;
using Log = MelroRex.LaunchUtils.Log;
using static AddinService.Interface.CoreService;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceFlow;
using AddinService.Message;
using AddinService.Model.BusinessFramework;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.Public.Enum;
using FileStatusEnum = RalmeNix.JsonModel.Public.Enum.FileStatusEnum;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using ListBox = System.Windows.Controls.ListBox;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using ResourceLanguageFactory = RalmeNix.ResourceCenter.Language.LanguageFactory;
#endregion

namespace RalmeNix.ResourceCenter.ViewModel.CloudFile
{
    /// <summary>
    ///     云盘ViewModel
    /// </summary>
    public class CloudFileViewModel : ViewModelBase, ITableItemViewModel
    {
        #region 字段

        /// <summary>
        /// Thread started by StartLoading to run InitData. StartLoading and CloseCommand_Execute
        /// abort it and wait up to 10 ms before it is replaced.
        /// </summary>
        private Thread _threadLoading;
        /// <summary>
        /// Thread started by SearchCommand_Execute to run SearchFile. Only one runs at a time
        /// because a live one is aborted before a new one starts.
        /// </summary>
        private Thread _threadSearch;
        private readonly string _resourceCenter_CloudRoot;
        private readonly string _resourceCenter_MyShare;
        /// <summary>
        /// Set true by SearchCommand_Execute and cleared only in GetFileListCallBack. While true,
        /// further searches and FlashFileList return at once.
        /// </summary>
        private bool _isSearching;
        /// <summary>
        /// Thread created in RefCloudDiskFile to run StartRef. Both RefCloudDiskFile and StopHttp
        /// abort it.
        /// </summary>
        private Thread _threadResource;
        /// <summary>
        /// Duration read from the local media file in UpLoadRes. AddContentLog later sends it,
        /// rounded and clamped at zero, as the file duration.
        /// </summary>
        private double _audioOrVideoDuration;
        /// <summary>
        /// Cancel flag. DoRef and BrowseFile clear it, and StopHttp sets it. Download, conversion
        /// and content callbacks check it so they drop their results and skip message boxes.
        /// </summary>
        private bool _isCanel;
        /// <summary>
        /// Snapshot of tree nodes that were expanded before a reload. SetExpandedCatalogs uses it
        /// to find matching nodes in the rebuilt tree.
        /// </summary>
        private List<CloudCatalogInfo> _expandedCatalogs;
        private ObservableCollection<CloudCatalogInfo> _cloudFileInfos;
        private ObservableCollection<CloudCatalogInfo> _searchFileInfos;
        private Catalog _selectedCatalog;
        private CloudFileInfo _selectedSearchFile;
        private Visibility _loadingVisiable;
        private Visibility _allFilesVisiable;
        private Visibility _searchFilesVisiable;
        private string _keyWord;
        private string _loadingTip;
        private ICommand _closeCommand;
        private ICommand _searchCommand;
        private ICommand _treeQuoteCommand;
        private ICommand _treeBrowseCommand;
        private ICommand _listQuoteCommand;
        private ICommand _listBrowseCommand;

        #endregion

        #region 属性

       /// <summary>
       /// Shown by GetFileListCallBack when a successful query returns no files, and collapsed
       /// again when files are returned.
       /// </summary>
       public Visibility SearchDataIsNullToolTip
        {
            get { return _searchDataIsNullToolTip; }
            set
            {
                _searchDataIsNullToolTip = value;
                RaisePropertyChanged("SearchDataIsNullToolTip");
            }
        }
       /// <summary>
       ///     查询数据提示语设置为不可见
       /// </summary>
       private Visibility _searchDataIsNullToolTip = Visibility.Collapsed;
        /// <summary>
        ///     云盘信息集合
        /// </summary>
        public ObservableCollection<CloudCatalogInfo> CloudFileInfos
        {
            // Created on first read, so callers such as StartLoading can Clear and Add without a
            // null check.
            get { return _cloudFileInfos ?? (_cloudFileInfos = new ObservableCollection<CloudCatalogInfo>()); }
            set
            {
                _cloudFileInfos = value;
                RaisePropertyChanged("CloudFileInfos");
            }
        }

        /// <summary>
        ///     搜索资源信息集合
        /// </summary>
        public ObservableCollection<CloudCatalogInfo> SearchFileInfos
        {
            // Created lazily like CloudFileInfos. SearchCommand_Execute clears it before each
            // search.
            get { return _searchFileInfos ?? (_searchFileInfos = new ObservableCollection<CloudCatalogInfo>()); }
            set
            {
                _searchFileInfos = value;
                RaisePropertyChanged("SearchFileInfos");
            }
        }

        /// <summary>
        ///     选中的栏目
        /// </summary>
        public Catalog SelectedCatalog
        {
            // Catalog used by SearchFile and GetFileList. InitTreeRoot sets it to the cloud root.
            // Searching is refused while it is null.
            get { return _selectedCatalog; }
            set
            {
                _selectedCatalog = value;
                RaisePropertyChanged("SelectedCatalog");
            }
        }

        /// <summary>
        ///     选中的搜索文件
        /// </summary>
        public CloudFileInfo SelectedSearchFile
        {
            get { return _selectedSearchFile; }
            set
            {
                _selectedSearchFile = value;
                RaisePropertyChanged("SelectedSearchFile");
            }
        }

        /// <summary>
        ///     加载中可见
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }

        /// <summary>
        ///     所有资源可见
        /// </summary>
        public Visibility AllFilesVisiable
        {
            get { return _allFilesVisiable; }
            set
            {
                _allFilesVisiable = value;
                RaisePropertyChanged("AllFilesVisiable");
            }
        }

        /// <summary>
        ///     搜索资源可见
        /// </summary>
        public Visibility SearchFilesVisiable
        {
            get { return _searchFilesVisiable; }
            set
            {
                _searchFilesVisiable = value;
                RaisePropertyChanged("SearchFilesVisiable");
            }
        }

        /// <summary>
        ///     搜索关键字
        /// </summary>
        public string KeyWord
        {
            get { return _keyWord; }
            set
            {
                _keyWord = value;
                RaisePropertyChanged("KeyWord");
            }
        }

        /// <summary>
        ///     加载中提示
        /// </summary>
        public string LoadingTip
        {
            get { return _loadingTip; }
            set
            {
                _loadingTip = value;
                RaisePropertyChanged("LoadingTip");
            }
        }


        /// <summary>
        ///     关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            // Each command is created once on first read and then reused, so bindings always see
            // the same instance.
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute)); }
        }

        /// <summary>
        ///     搜索命令
        /// </summary>
        public ICommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchCommand_Execute)); }
        }

        /// <summary>
        ///     树型控件引用单个资源命令
        /// </summary>
        public ICommand TreeQuoteCommand
        {
            // The bound parameter must be a CloudFileInfo. Any other value reaches DoRef as null
            // and is ignored there.
            get { return _treeQuoteCommand ?? (_treeQuoteCommand = new RelayCommand<object>(TreeQuoteCommand_Execute)); }
        }

        /// <summary>
        ///     树型视图浏览资源命令
        /// </summary>
        public ICommand TreeBrowseCommand
        {
            get { return _treeBrowseCommand ?? (_treeBrowseCommand = new RelayCommand<object>(TreeBrowseCommand_Execute)); }
        }

        /// <summary>
        ///     列表引用单个资源命令
        /// </summary>
        public ICommand ListQuoteCommand
        {
            get { return _listQuoteCommand ?? (_listQuoteCommand = new RelayCommand<object>(ListQuoteCommand_Execute)); }
        }

        /// <summary>
        ///     列表浏览视图命令
        /// </summary>
        public ICommand ListBrowseCommand
        {
            get { return _listBrowseCommand ?? (_listBrowseCommand = new RelayCommand<object>(ListBrowseCommand_Execute)); }
        }

        #endregion

        #region 组件案例

        /// <summary>
        /// Excel instance created on demand by ReadExcel and reused for every workbook check.
        /// CloseExcel quits it and sets it back to null after each attachment check.
        /// </summary>
        private NetOffice.ExcelApi.Application app = null;

        //媒体转换组件
        private readonly IMediaConverterService ms = BusinessFactory.GetInstance().GetmMediaConverterService();
        //媒体类型
        private int _mediaType;
        //媒体文件时长
        private string _mediaDuration;
        /// <summary>
        /// Cleared at the start of each attachment check. It is set when the media check passes or
        /// a conversion or copy succeeds. AddContentLog marks the uploaded file as a stream only
        /// when it is true.
        /// </summary>
        private bool _isMediaConverterSucceed;

        #endregion

        #region 字段

        /// <summary>
        /// Folder that receives converted or copied media, named with a new Guid.
        /// </summary>
        private readonly string MediaConverDir = SystemConstValue.TEMP_DATA_PATH + "\\MediaConver";

        /// <summary>
        /// Native converter context. It is non-zero only while ProgressConvert runs. It is read and
        /// freed only under _convertLock, so StopHttp and ProgressConvert never both free it.
        /// </summary>
        private IntPtr iConveterPtr = IntPtr.Zero;
        private readonly object _convertLock = new object();

        /// <summary>
        /// Lower-case extensions without the dot that CheckFileTypeAndLength accepts. Any other
        /// extension gives TypeError.
        /// </summary>
        private readonly List<string> SuppotFileTypes = new List<string>
        {
            "txt", "doc", "docx", "ppt", "pptx", "xls", "xlsx", "swf", "mp3", "mp4", "flv", "mov", "zip", "jpg", "png",
            "pdf", "gif", "zhtml", "avi", "wav"
        };

        /// <summary>
        /// Base folder for images that CheckFileTypeAndLength compresses because they exceed the
        /// size limit.
        /// </summary>
        private readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + "\\CompressImage";

        /// <summary>
        /// Worker created per reference in DownloadOk. RunWorkerCompleted or StopHttp detaches and
        /// disposes it.
        /// </summary>
        private BackgroundWorker _addAttachmentWorker;

        #endregion

        /// <summary>
        ///     文件上传
        /// </summary>
        private readonly IUpLoadService _fileUp = BusinessFactory.GetInstance().GetUpLoadService();
        /// <summary>
        /// File being uploaded. OnDataComplete passes it to AddContentLog because the upload event
        /// does not carry it.
        /// </summary>
        private CloudFileInfo _upLoadFile;

        /// <summary>
        /// Download service kept after DownloadFile so StopHttp can stop a running download.
        /// </summary>
        private ICloudDiskLoginService _cloudFileServer;
        /// <summary>
        /// Stored by ItemSelected.
        /// </summary>
        private string itemNo = "";

        /// <summary>
        /// Both root labels are resolved once from the language factories. The view starts with the
        /// full list shown and loading and search hidden. Two messenger handlers are registered for
        /// this instance: a file reference request (RefCloudDiskFile) and scene close
        /// (ResourceSceneClose, which calls StopHttp).
        /// </summary>
        public CloudFileViewModel()
        {
            _resourceCenter_CloudRoot = LanguageFactory.GetStringByKey("GlobalLanguage_MyDisk");
            _resourceCenter_MyShare = ResourceLanguageFactory.LanguageKeys.ResourceCenter_MyShare;

            AllFilesVisiable = Visibility.Visible;
            LoadingVisiable = Visibility.Collapsed;
            SearchFilesVisiable = Visibility.Collapsed;

            var msger = CoreFactory.GetInstance().GetMessangerService();

            msger.GetMessanger().Register<object>(CloudDiskMsg.MSG_CLOUDDISKFILEDOREF, RefCloudDiskFile, this);
            msger.GetMessanger().Register(SystemMsg.MSG_RESOURCESCENE_CLOSE, ResourceSceneClose, this);
        }

        #region 命令响应方法

        private void CloseCommand_Execute()
        {
            // Abort is followed by Join(10), which waits at most 10 ms. The thread may still be
            // ending when the method returns.
            if (_threadLoading != null && _threadLoading.IsAlive)
            {
                _threadLoading.Abort();
                _threadLoading.Join(10);
            }
            if (_threadSearch != null && _threadSearch.IsAlive)
            {
                _threadSearch.Abort();
                _threadSearch.Join(10);
            }
            // Clearing KeyWord resets the search box bound to it, so a reopened panel starts
            // without a search term.
            KeyWord = string.Empty;
        }

        private void SearchCommand_Execute()
        {
            // Guard against overlapping searches. _isSearching stays true until
            // GetFileListCallBack runs.
            if (_isSearching)
            {
                return;
            }
            // A term of only spaces counts as empty, because SearchFile sends the trimmed term.
            if (string.IsNullOrEmpty(KeyWord) || KeyWord.Trim() == "")
            {
                MsgBoxService.ShowMsg(ResourceLanguageFactory.LanguageKeys.ResourceCenter_InputSearchKey, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (SelectedCatalog == null)
            {
                MsgBoxService.ShowMsg(ResourceLanguageFactory.LanguageKeys.ResourceCenter_SelectSearchCatalog, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // The order matters. The flag and loading state are set before the old results are
            // cleared and before the new thread starts, so the UI never shows a stale list during
            // the query.
            _isSearching = true;
            AllFilesVisiable = Visibility.Collapsed;
            ShowLoading(LanguageFactory.GetStringByKey("ResourceCenter_Querying"));
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHINGRESOURCE, ResourceLanguageFactory.LanguageKeys.ResourceCenter_Querying);
            SearchFilesVisiable = Visibility.Collapsed;
            SearchFileInfos.Clear();
            if (_threadSearch != null && _threadSearch.IsAlive)
            {
                _threadSearch.Abort();
                _threadSearch.Join(10);
            }
            // The thread only sends the request. Results arrive in GetFileListCallBack, which also
            // clears _isSearching and shows the list again.
            _threadSearch = new Thread(SearchFile) {IsBackground = true, Name = "Search"};
            _threadSearch.Start();
        }

        private void TreeQuoteCommand_Execute(object catalog)
        {
            // A non-CloudFileInfo parameter becomes null, and DoRef ignores it.
            var file = catalog as CloudFileInfo;
            DoRef(file);
        }

        private void TreeBrowseCommand_Execute(object catalog)
        {
            var file = catalog as CloudFileInfo;
            if (file == null)
            {
                return;
            }
            // Browsing downloads the file, when needed, and opens it in a player. It does not
            // create a reference.
            BrowseFile(file);
        }

        private void ListQuoteCommand_Execute(object obj)
        {
            var file = obj as CloudFileInfo;
            DoRef(file);
        }

        private void ListBrowseCommand_Execute(object obj)
        {
            var file = obj as CloudFileInfo;
            if (file != null)
            {
                BrowseFile(file);
            }
        }

        #endregion

        #region  数据加载
        /// <summary>
        /// Rebuilds the tree from scratch. The expanded nodes are saved before the tree is cleared,
        /// because the clear drops the old node objects. The two roots are then added back: the
        /// cloud disk (type "1", Id "0") and the shared space (type "2", empty Id). InitData fills
        /// their children on a background thread.
        /// </summary>
        public void StartLoading()
        {
            if (_threadLoading != null && _threadLoading.IsAlive)
            {
                _threadLoading.Abort();
                _threadLoading.Join(10);
            }
            KeyWord = String.Empty;
            // Must run before CloudFileInfos.Clear(). It walks the current tree, and after the
            // clear there is nothing left to snapshot.
            InitExpandedCatalogs();
            CloudFileInfos.Clear();
            CloudFileInfos.Add(new CloudCatalogInfo { Name = LanguageFactory.GetStringByKey("GlobalLanguage_MyDisk"), IsDirectory = true, CatalogType = "1", Id = "0", IsRoot = true});//云盘
            CloudFileInfos.Add(new CloudCatalogInfo { Name = ResourceLanguageFactory.LanguageKeys.ResourceCenter_SharedSpace, IsDirectory = true, CatalogType = "2", Id = "", IsRoot = true});
            _threadLoading = new Thread(InitData) { IsBackground = true, Name = "Loading" };
            _threadLoading.Start();
        }

        private void ShowLoading(string loadingTip)
        {
            // Set the text before the visibility, so the overlay never shows the previous tip.
            LoadingTip = loadingTip;
            LoadingVisiable = Visibility.Visible;
        }

        private void HideLoading()
        {
            LoadingVisiable = Visibility.Collapsed;
        }

        /// <summary>
        /// Reuses one list and empties it, so each reload restores only the nodes expanded just
        /// before that reload.
        /// </summary>
        private void InitExpandedCatalogs()
        {
            if (_expandedCatalogs == null)
            {
                _expandedCatalogs = new List<CloudCatalogInfo>();
            }
            _expandedCatalogs.Clear();
            GetExpandedCatalogs(CloudFileInfos);
        }

        /// <summary>
        /// Depth-first walk that collects every node whose Expanded flag is set, at any depth. It
        /// recurses into Children on every node.
        /// </summary>
        private void GetExpandedCatalogs(IEnumerable<CloudCatalogInfo> catalogInfos)
        {
            foreach (var catalog in catalogInfos)
            {
                if (catalog.Expanded)
                {
                    _expandedCatalogs.Add(catalog);
                }
                GetExpandedCatalogs(catalog.Children);
            }
        }

        /// <summary>
        /// Messenger handler for scene close. It stops uploads, downloads, conversion and pending
        /// reference work through StopHttp.
        /// </summary>
        private void ResourceSceneClose()
        {
            StopHttp();
        }

        //初始化数据
        private void InitData()
        {
            // Runs on the loading thread. Each root loads its own children through GetChild, and
            // FlashFileList then asks for the file list of the selected catalog. An exception in
            // either step is logged. The finally block still restores expansion and shows the
            // tree.
            ShowLoading(LanguageFactory.GetStringByKey("ResourceCenter_Querying"));
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHINGRESOURCE, ResourceLanguageFactory.LanguageKeys.ResourceCenter_Querying);
            SearchFilesVisiable = Visibility.Collapsed;
            AllFilesVisiable = Visibility.Collapsed;
            try
            {
                foreach (var catalogInfo in CloudFileInfos)
                {
                    catalogInfo.GetChild();
                }
                FlashFileList();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message);
            }
            finally
            {
                // Runs even after a failure, so nodes already loaded keep their earlier expansion
                // state.
                SetExpandedCatalogs();
                HideLoading();
                SearchFilesVisiable = Visibility.Collapsed;
                AllFilesVisiable = Visibility.Visible;
            }
        }

        /// <summary>
        /// Rebuilt nodes are new objects, so matching is done by value. Each saved node looks up
        /// its Id only inside the root with the same CatalogType. For example, a node of type "1"
        /// with Id "42" is expanded again only if the cloud-disk root still contains Id "42".
        /// </summary>
        private void SetExpandedCatalogs()
        {
            if (_expandedCatalogs == null)
            {
                return;
            }
            foreach (var expandedCatalog in _expandedCatalogs)
            {
                foreach (var catalogInfo in CloudFileInfos)
                {
                    if (expandedCatalog.CatalogType == catalogInfo.CatalogType)
                    {
                        CloudCatalogInfo caloCatalogInfo = catalogInfo.GetCalogById(expandedCatalog.Id);
                        if (caloCatalogInfo != null)
                        {
                            caloCatalogInfo.Expanded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the search thread. queryChild "1" also searches subcatalogs of the selected
        /// catalog, while GetFileList sends "0". The keyword is trimmed, so "  math " is sent as
        /// "math". The service calls GetFileListCallBack when done.
        /// </summary>
        private void SearchFile()
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileListReq, GetFileListResp>();
            var req = new GetFileListReq
            {
                catalogId = SelectedCatalog.catalogId,
                catalogType = SelectedCatalog.CatalogType,
                queryChild = "1",
                formatList = CloudDiskManager.Formats,
                fileName = KeyWord.Trim()
            };
            service.GetJsonData(req, GetFileListCallBack);
        }

        #endregion

        #region DoRef

        /// <summary>
        /// File handed over by the MSG_CLOUDDISKFILEDOREF message. StartRef works on it. It is
        /// separate from _doingFileTemp, which DoRef and BrowseFile set.
        /// </summary>
        private CloudFileInfo _doingfile = new CloudFileInfo();

        /// <summary>
        /// Only starts the reference. It sets the icon path for the file format, installs the
        /// global mouse hook and turns off cross reference. It then broadcasts MSG_RESOURCEREF with
        /// the file, and other handlers carry out the reference. A null file does nothing.
        /// </summary>
        private void DoRef(CloudFileInfo selectedFile)
        {
            if (selectedFile != null)
            {
                _isCanel = false;
                _doingFileTemp = selectedFile;
                BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(selectedFile.format);
                MouseHook.SetGlobalMouse();
                ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, selectedFile);
            }
        }

        private void BrowseFile(CloudFileInfo catalogInfo)
        {
            if (catalogInfo == null)
            {
                return;
            }
            // Clearing the cancel flag keeps an earlier StopHttp from hiding this download's error
            // message.
            _isCanel = false;
            _doingFileTemp = catalogInfo;
            DownloadFile(catalogInfo);
        }

        /// <summary>
        /// Synchronous lookup of one content record. It returns null for an empty id, a failed
        /// call, status "-1" or a record with no files. Otherwise the file of type "1" is
        /// preferred, with the first file as fallback. The record and that file are mapped into a
        /// resource.
        /// </summary>
        private resource GetContentById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();
            var req = new GetContentInfoReq
            {
                contentId = id
            };
            //获取当前完成状态
            if (service.GetJsonData(req, out GetContentInfoResp resp, out _))
            {
                if (resp.content.status == "-1")
                {
                    return null;

                }
                // When no file has type "1", the first file in the list is used instead.
                var file = resp.content.fileList.FirstOrDefault(contentFile => contentFile.type == "1");
                if (file == null && resp.content.fileList.Count > 0)
                {
                    file = resp.content.fileList[0];
                }
                if (file != null)
                {
                    return new resource
                    {
                        resourcesId = resp.content.contentId,
                        contentNo = resp.content.contentNo,
                        contentKey = resp.content.contentKey,
                        createName = resp.content.createUserName,
                        format = file.format,
                        isEncrypt = resp.content.isEncrypt == "1"
                        ? EnumUtils.EnumToString(EncryptStateEnum.Encrypting)
                        : EnumUtils.EnumToString(EncryptStateEnum.NoEncrypt),
                        shareRange = resp.content.shareing,
                        resourcesType = resp.content.contentType,
                        resourcesTypeName = resp.content.contentTypeName,
                        subContentType = resp.content.subContentType,
                        resourcesName = resp.content.name,
                        isStreamFile = file.isStreamFile,
                        fileUrl = file.localPath,
                    };
                }
            }
            return null;
        }


        /// <summary>
        /// Closes all workbooks, quits and disposes Excel, then clears app. The next ReadExcel then
        /// starts a new instance.
        /// </summary>
        private void CloseExcel()
        {
            if (app != null)
            {
                // 退出,然后清理
                if (app.Workbooks != null)
                {
                    app.Workbooks.Close();
                }
                app.Quit();
                app.Dispose();
                app = null;
            }
        }

        #region 上传文件

        /// <summary>
/// 上传文件前精确检查媒体信息
/// </summary>
/// <param name="filePath">文件地址</param>
/// <param name="realExt">媒体格式信息中获取到后缀信息</param>
/// <returns></returns>
private FileStatusEnum CheckMediaInfo(string filePath, out string realExt)
{
    // realExt stays null unless the container format names a different extension. Non-media files
    // pass at once. For media, the probe result sets _mediaType and _mediaDuration. The file gets
    // MediaIntegrityCheckFailed when no duration is found, and MediaConvert when _mediaType is -1
    // or 0 or when audio is not .mp3 or video is not .mp4. Only a file that clears every check
    // sets _isMediaConverterSucceed.
    realExt = null;
            //非音视频直接返回
    if (!FileUtils.IsAudio(filePath) && !FileUtils.IsVideo(filePath))
    {
        return FileStatusEnum.FileOk;
    }
    // _mediaType is kept for MediaConverter, which picks its conversion path by this value.
    _mediaType = ms.GetMediaDetail(filePath, out MediaDetailInfo detailInfo);
    if (detailInfo == null || detailInfo.streams == null || !detailInfo.streams.Any())
    {
        Log.Write(Log.LogType.Error, "获取不到媒体格式信息", filePath);
        return FileStatusEnum.TypeError;
    }
            //如果文件含有视频流，则取视频流信息；如果没有，则取整个文件的时间信息
    _mediaDuration = string.IsNullOrEmpty(detailInfo.streams[0].duration) ? detailInfo.format.duration : detailInfo.streams[0].duration;
    if (string.IsNullOrEmpty(_mediaDuration))
    {
        return FileStatusEnum.MediaIntegrityCheckFailed;
    }
    // A failed probe (-1) or type 0 sends the file to conversion even when its extension is
    // already mp3 or mp4.
    if (_mediaType == -1 || _mediaType == 0)
    {
        return FileStatusEnum.MediaConvert;
    }
    if (FileUtils.IsAudio(filePath) && (FileUtils.GetFileExtNonePoint(filePath).ToLower() != "mp3"))
    {
        return FileStatusEnum.MediaConvert;
    }
    if (FileUtils.IsVideo(filePath) && (FileUtils.GetFileExtNonePoint(filePath).ToLower() != "mp4"))
    {
        return FileStatusEnum.MediaConvert;
    }
    try
    {
        // Only an .mp4 video reaches this point. If its format_name does not contain "mp4",
        // realExt takes the name, or the part before the first comma. For example, "flv" gives
        // "flv" and "a,b" gives "a". The caller then copies the file to that extension.
        if (FileUtils.IsVideo(filePath) && detailInfo.format != null)
        {
            string extStr = detailInfo.format.format_name;
            if (!string.IsNullOrEmpty(extStr) && !extStr.ToLower().Contains(FileUtils.GetFileExtNonePoint(filePath).ToLower()))
            {
                if (extStr.ToLower().Contains("mp4"))
                {
                    realExt = "mp4";
                }
                else if (extStr.Contains(","))
                {
                    string[] strArr = extStr.Split(new[] { "," }, StringSplitOptions.None);
                    realExt = strArr[0];
                }
                else
                {
                    realExt = extStr;
                }
            }
        }
    }
    catch (Exception e)
    {
    }

    // Set only on a full pass. AddContentLog relies on it to mark audio and video as stream files.
    _isMediaConverterSucceed = true;
    return FileStatusEnum.FileOk;
}

/// <summary>
/// Writes to MediaConverDir under a new Guid name, with .mp3 for audio and .mp4 for video, and
/// returns detPath even on failure. Type 0 first tries a plain standard conversion and falls back
/// to ProgressConvert when that call fails. Types 1 and 2 only copy the file, so a .wav with type 1
/// becomes &lt;guid&gt;.mp3 unchanged. Type -1 goes straight to ProgressConvert. Any other type
/// returns false.
/// </summary>
public bool MediaConverter(string filePath, out string detPath)
{

    bool result = false;
    string ext = string.Empty;
    if (FileUtils.IsAudio(filePath))
    {
        ext = ".mp3";
    }
    if (FileUtils.IsVideo(filePath))
    {
        ext = ".mp4";
    }
    string detFileName = Guid.NewGuid() + ext;
    detPath = MediaConverDir + "\\" + detFileName;
    switch (_mediaType)
    {
                //配置转码
                case 0:
                    // A true result alone is not enough. The output file must also exist before
                    // the conversion counts as done.
                    if (ms.ConverMediaToStandard(filePath, detPath))
                    {
                        if (File.Exists(detPath))
                        {
                            result = true;
                            _isMediaConverterSucceed = true;
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, filePath + "转码失败");
                        }
                    }
                    else
                    {
                        result = ProgressConvert(filePath, detPath, _mediaDuration);
                    }
                    break;
                case 1:
                case 2:
                    FileUtils.Copy(filePath, detPath);
                    result = true;
                    _isMediaConverterSucceed = true;
                    break;
                case -1://需要使用C++组件转码--进度转码
                    result = ProgressConvert(filePath, detPath, _mediaDuration);
                    break;
            }
    return result;
}

/// <summary>
/// 进度转码
/// </summary>
/// <param name="filePath">源文件路径</param>
/// <param name="detPath">目标文件路径</param>
/// <param name="duration">文件时长</param>
/// <returns></returns>
private bool ProgressConvert(string filePath, string detPath, string duration)
{
    //分配指针
    iConveterPtr = ms.GetIntPtrConvertContext();
    // The context is kept in iConveterPtr during the conversion so StopHttp can stop and free it.
    // ConverterMediaCallback reports progress. In both branches the context is freed under
    // _convertLock only if StopHttp has not already reset it to zero.
    if (ms.ConverMediaToStandard(filePath, detPath, duration, iConveterPtr, ConverterMediaCallback))
    {
                    //释放指针
                    lock (_convertLock)
                    if (iConveterPtr != IntPtr.Zero)
                    {
                        ms.FreeConvertIntPtrContext(iConveterPtr);
                        iConveterPtr = IntPtr.Zero;
                    }
                    // Success also needs the output file to exist. The context has already been
                    // freed either way.
                    if (File.Exists(detPath))
                    {
                        _isMediaConverterSucceed = true;
                        return true;
                    }
                    Log.Write(Log.LogType.Error, filePath + "转码失败");
                    return false;
                }
                else
                {
                    lock (_convertLock)
                    if (iConveterPtr != IntPtr.Zero)
                    {
                        //释放指针
                        ms.FreeConvertIntPtrContext(iConveterPtr);
                        iConveterPtr = IntPtr.Zero;
                    }
                    return false;
                }
             }
        /// <summary>
        /// 媒体转码时进度条回调处理
        /// </summary>
        /// <param name="pszfilefullpath">文件地址</param>
        /// <param name="pszcurduration">当前时长字符串</param>
        /// <param name="pszcountduration">总计时长字符串</param>
        /// <param name="ptag">指针</param>
        private void ConverterMediaCallback(string pszfilefullpath, string pszcurduration, string pszcountduration, IntPtr ptag)
        {
            //获取当前时长和总计时长（时长精确到秒）
            double curDouble = TimeToDouble(pszcurduration);
            // Both times are reduced to whole seconds by TimeToDouble. If either is zero, the
            // update is skipped, which also avoids dividing by zero.
            double countDouble = TimeToDouble(pszcountduration);

            string showString = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
            string strFormat = showString + ": {0}%";

            if (Math.Abs(countDouble) < 1e-8)
            {
                return;
            }
            if (Math.Abs(curDouble) < 1e-8)
            {
                return;
            }
            // Integer percentage, truncated. For example, 90 s of 180 s gives 50, shown as the
            // translated label followed by ": 50%". The callback runs off the UI thread, so
            // LoadingTip is set through the dispatcher.
            int progress = (int)((curDouble / countDouble) * 100);
            DispatcherUtils.Invoke(() =>
            {
                LoadingTip = string.Format(strFormat, progress);
            });
        }

        /// <summary>
        /// Turns "hh:mm:ss[.fraction]" into whole seconds and drops the fraction. For example,
        /// "00:01:30.50" becomes "00:01:30", then 0, 1 and finally 90. Empty text, fewer than three
        /// fields or a parse failure gives 0. The last case is also logged.
        /// </summary>
        private static double TimeToDouble(string time)
        {
            try
            {
                if (string.IsNullOrEmpty(time))
                {
                    return 0d;
                }
                var timeString = time.Contains('.') ? time.Substring(0, time.IndexOf('.')) : time;
                double result = 0;
                var groups = timeString.Split(new[] { ':' });
                if (groups.Length < 3)
                {
                    return 0d;
                }
                for (int i = 0; i < 3; i++)
                {
                    result = result * 60 + Convert.ToInt32(groups[i]);
                }
                return result;
            }
            catch
            {
                Log.Write(Log.LogType.Error, time, "转码时间格式不正确");
                return 0d;
            }
        }
        /// <summary>
        /// 文件大小和类型检查与转换
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        private FileStatusEnum CheckFile(string filepath, out string newPath)
        {
            // newPath starts as the input path and changes only when CheckFileTypeAndLength
            // compresses an image. An empty path is reported as FileOk without any checks.
            newPath = filepath;
            if (string.IsNullOrEmpty(filepath))
            {
                return FileStatusEnum.FileOk;
            }
            //检查文件大小和类型
            var status = CheckFileTypeAndLength(filepath, out newPath);
            //若不合格则直接返回文件类型和大小校验结果
            if (status != FileStatusEnum.FileOk)
            {
                return status;
            }
            //判断文件是否被占用
            status = !FileUtils.IsCanRead(filepath) ? FileStatusEnum.OccupyError : FileStatusEnum.FileOk;
            if (status != FileStatusEnum.FileOk)
            {
                return status;
            }
            return FileStatusEnum.FileOk;
        }
        /// <summary>
        /// 上传文件类型检查：包括文件格式和大小校验等
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        private FileStatusEnum CheckFileTypeAndLength(string filepath, out string newPath)
        {
            // The checks run in order: extension in SuppotFileTypes, non-zero size, a non-empty
            // Excel workbook, then the size limit configured per extension in MB. Files under the
            // limit pass. Larger files pass only when they are compressible images whose
            // compressed output falls under the limit. In that case newPath points to the
            // compressed output.
            newPath = filepath;
            //取文件扩展
            var ext = FileUtils.GetFileExtNonePoint(filepath).ToLower();
            //检查文件格式是否在支持上传的文件格式范围内
            var typeStatu = SuppotFileTypes.Contains(ext) ? FileStatusEnum.FileOk : FileStatusEnum.TypeError;
            if (typeStatu != FileStatusEnum.FileOk)
            {
                return typeStatu;
            }
            if (FileUtils.GetFileSizeByKb(filepath) <= 0)
            {
                return FileStatusEnum.NullFile;
            }
            var exFileExt = FileUtils.GetFileExtNonePoint(filepath);
            // The extension is compared as written, without lower-casing, against "xls" and
            // "xlsx".
            if (exFileExt == "xls" || exFileExt == "xlsx")
            {
                bool isEmptyFile = false;
                try
                {
                    isEmptyFile = ReadExcel(filepath);
                }
                catch (COMException ex)
                {
                    // This one Excel error code is reported as IsProtection. Other COM and general
                    // errors are only logged, and the file then counts as NullFile.
                    const int eExcelException = unchecked((int)0x800A03EC);
                    if (eExcelException == ex.ErrorCode)
                    {
                        return FileStatusEnum.IsProtection;
                    }
                    Log.Write(Log.LogType.Error,
                        "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常",
                        "ReadExcel");
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error,
                        "验证EXCEL文件是否空时异常,异常信息:" + ex.Message, "验证EXCEL文件是否空时异常",
                        "ReadExcel");
                }

                // ReadExcel returns true only when some visible sheet has content. So a false
                // result, including one caused by an error, ends with NullFile.
                if (!isEmptyFile)
                {
                    return FileStatusEnum.NullFile;
                }
            }
            int limitSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService()
            .GetLimitedSize(FileUtils.GetFileExtNonePoint(filepath).ToLower());
            // Example: with a configured limit of 10, a 9.5 MB file passes here, and a 12 MB file
            // goes on to compression when it is an image.
            if (FileUtils.GetFileSizeByMb(filepath) < limitSize)
            {
                return FileStatusEnum.FileOk;
            }
            //文件大小大于配置的大小，图片需要压缩
            var type = ImageCompressUtils.GetImageType(ext);
            // GIFs and non-image types cannot be compressed, so an oversized one fails the size
            // check.
            if (type == ImageCompressUtils.ImageType.Gif || type == ImageCompressUtils.ImageType.None)
            {
                return FileStatusEnum.SizeError;
            }
            var newPath1 = CompressFileDir + DateTime.Now.ToString("\\yyyyMMddmmss");
            string compressedPath = null;
            if (ImageCompressUtils.CompressImage(filepath, type, limitSize, newPath1, ref compressedPath))
            {
                // The compressed result must itself be under the limit. Otherwise the file still
                // fails with SizeError.
                if (FileUtils.GetFileSizeByMb(compressedPath) < limitSize)
                {
                    newPath = compressedPath;
                    return FileStatusEnum.FileOk;
                }
                return FileStatusEnum.SizeError;
            }
            return FileStatusEnum.SizeError;
        }

        /// <summary>
        ///     验证EXXCEL文件是否空
        /// </summary>
        /// <param name="excelFile"></param>
        /// <returns></returns>
        private bool ReadExcel(string excelFile)
        {
            // Opens the workbook read-only in the shared app instance and checks visible sheets in
            // order. It returns true on the first one that has shapes or any cell content. Errors
            // are logged and give false. The workbook is always closed without saving, and Excel
            // itself stays open until CloseExcel.
            if (app == null)
            {
                app = new NetOffice.ExcelApi.Application();
            }
            Workbook book = null;
            object missing = System.Reflection.Missing.Value;
            try
            {
                // Worksheet indexes in Excel start at 1, so the loop runs from 1 to Count.
                book = app.Workbooks.Open(excelFile, 0, true);
                for (int k = 1; k <= book.Worksheets.Count; k++)
                {
                    Worksheet sh = (Worksheet) book.Worksheets[k];
                    // Hidden and very hidden sheets are skipped, so a workbook whose content is
                    // only on hidden sheets counts as empty.
                    if (sh == null || sh.Visible != XlSheetVisibility.xlSheetVisible)
                        continue;

                    if (!CheckSheetIsEmpty(sh))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error,
                    "验证EXCEL文件是否空时异常,异常信息:" + e.Message, "验证EXCEL文件是否空时异常",
                    "ReadExcel");
            }
            finally
            {
                if (book != null)
                {
                    book.Close(false, missing, missing);
                }
            }
            return false;
        }

        /// <summary>
        ///     验证EXCEL的sheet是否为空
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        private bool CheckSheetIsEmpty(Worksheet sheet)
        {
            // A sheet with any shape counts as non-empty. Otherwise Find searches formulas for "*"
            // (any text) row by row, starting after the active cell A1. A null result means no
            // cell holds anything.
            if (sheet == null)
                return true;

            sheet.Activate();
            if (sheet.Shapes != null && sheet.Shapes.Count > 0)
            {
                return false;
            }
            Range a1 = sheet.Cells.Range("A1", "A1");
            Console.Write(sheet.Name);
            Console.Write(a1.Value);
            // Find needs a start cell. Activating A1 makes app.ActiveCell a known position on this
            // sheet.
            a1.Activate();
            Range findRange = sheet.Cells.Find(
                "*",
                app.ActiveCell,
                XlFindLookIn.xlFormulas,
                XlLookAt.xlPart,
                XlSearchOrder.xlByRows,
                XlSearchDirection.xlNext,
                false,
                false,
                false);
            if (findRange != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     记录资源修改日志
        /// </summary>
        /// <param name="rsp"></param>
        /// <param name="addObj"></param>
        private void AddContentLog(FileUpRsp rsp, CloudFileInfo addObj)
        {
            // Only the first entry of succFiles is read. Its value is the server-side path stored
            // as the file's localPath in the content request.
            var fileEnumator = (System.Collections.IDictionaryEnumerator)rsp.succFiles.GetEnumerator();
            fileEnumator.MoveNext();
            var newLocalPath = fileEnumator.Entry.Value.ToString();
            //获取保存信息
            var extName = (new FileInfo(addObj.localPath)).Extension.Replace(".", "");

            // The content type and media format codes come from the extension of the uploaded
            // local file, which may be a converted or compressed copy.
            new UpLoadFileCheckService().CheckContentType(extName, out var mainContentTypeCode, out var mainMediaFormatCode, out var subContentTypeCode, out var subMediaFormatCode);
            var addReq = new AddAndModifyContentReq
            {
                content = new Content
                {
                    encryptStatus = "1",
                    shareing = "1",
                    status = "1",
                    name = addObj.fileName,
                    contentType = mainContentTypeCode,
                    mediaformat = mainMediaFormatCode,
                    subContentType = subContentTypeCode,
                    subMediaFormat = subMediaFormatCode,
                    author = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName,
                    authorCompany = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.schoolName,
                    description = LanguageFactory.GetStringByKey("GlobalLanguage_CloudDiskResource"),
                    publisherList = null,
                }
            };
            // When a lesson package is open, the new content is linked to its package, book and
            // catalog, and tagged with its grade, section, subject and term.
            if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
            {
                addReq.lessonPackageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
                addReq.bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
                addReq.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                addReq.content.grade = ContextService.AddInDataCtx.CurrentLessonPackage.gradeId;
                addReq.content.schoolSection = ContextService.AddInDataCtx.CurrentLessonPackage.schoolSection;
                addReq.content.subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId;
                addReq.content.term = ContextService.AddInDataCtx.CurrentLessonPackage.termId;
            }
            var file = new ContentFile
            {
                fileName = FileUtils.GetFileName(addObj.localPath),
                localPath = newLocalPath,
                type = "1",
                fileMd5 = FileUtils.GetMd5HashFromFile(addObj.localPath),
                size = (FileUtils.GetFileSize(addObj.localPath).ToString(CultureInfo.InvariantCulture)),
            };
            // A file is a stream file only when it is audio or video and the media check or
            // conversion succeeded in this run. Every other file is sent as "0".
            if (_isMediaConverterSucceed)
            {
                if (FileUtils.IsAudio(addObj.localPath) || FileUtils.IsVideo(addObj.localPath))
                {
                    file.isStreamFile = "1";
                }
                else
                {
                    file.isStreamFile = "0";
                }
            }
            else
            {
                file.isStreamFile = "0";
            }
            if (FileUtils.IsAudio(addObj.localPath) || FileUtils.IsVideo(addObj.localPath))
            {
                // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                // number. For example, 12.5 becomes 12 and 12.6 becomes 13. Negative values are
                // sent as 0.
                var duration = Convert.ToInt32(_audioOrVideoDuration);
                duration = duration < 0 ? 0 : duration;
                file.duration = duration.ToString(CultureInfo.InvariantCulture);
            }
            addReq.content.fileList = new List<ContentFile>
            {
                file
            };
            // The callback first hides the loading overlay, so it never stays up, even on failure.
            // On success the new contentId and local path are stored on _doingFileTemp. The record
            // is then read back through GetContentById and broadcast for reference, unless
            // StopHttp has cancelled in the meantime.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(addReq,
                (bOk, resp, ex) =>
                {
                    HideLoading();
                    var msger = CoreFactory.GetInstance().GetMessangerService();
                    msger.GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
                    if (!bOk || resp == null)
                    {
                        return;
                    }
                    _doingFileTemp.contentId = resp.contentId;
                    _doingFileTemp.localPath = addObj.localPath;
                    var resource = GetContentById(resp.contentId);
                    if (resource != null)
                    {
                        if (_isCanel)
                        {
                            return;
                        }
                        msger.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFCLOUDDISKFILE, resource);
                    }
                });
        }

        /// <summary>
        ///     上传文件
        /// </summary>
        /// <param name="upObj"></param>
        private void UpLoadRes(CloudFileInfo upObj)
        {
            // Runs on the attachment worker. A missing file returns without any message, and a
            // file in use shows a prompt through the dispatcher. For media, the duration is read
            // with AvImpl before the upload starts, because AddContentLog needs it later.
            if (!File.Exists(upObj.localPath))
            {
                return;
            }
            if (FileUtils.IsEmploy(upObj.localPath))
            {
                DispatcherInvoke(() =>
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_FileOccupied, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                });
                return;
            }
            // Stored for OnDataComplete, which receives only the server response.
            _upLoadFile = upObj;
            if (FileUtils.IsAudio(upObj.localPath) || FileUtils.IsVideo(upObj.localPath))
            {//获取视频时长
                var av = new AvImpl();
                av.Open(upObj.localPath, 0, 0);
                _audioOrVideoDuration = av.GetDuration();
                av.Close(1);
            }
            ShowLoading(LanguageFactory.GetStringByKey("ResourceCenter_Uploading"));
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHINGRESOURCE, ResourceLanguageFactory.LanguageKeys.ResourceCenter_Uploading);
                _fileUp.UpFile(ServerUriService.HttpUploadPath, upObj.localPath);
            // Removing the handler before adding it keeps a single subscription across repeated
            // uploads on the shared upload service.
            _fileUp.OnDataComplete -= OnDataComplete;
            _fileUp.OnDataComplete += OnDataComplete;
        }

        /// <summary>
        /// On failure it hides both loading indicators and logs the server message or the
        /// exception. The reference chain then stops without a prompt. On success it registers the
        /// uploaded file through AddContentLog.
        /// </summary>
        private void OnDataComplete(bool result, FileUpRsp resp, Exception exception)
        {
            if (!result)
            {
                var msger = CoreFactory.GetInstance().GetMessangerService();
                msger.GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
                HideLoading();
                // An empty succFiles means the server rejected the upload. Its result message is
                // logged instead of the exception.
                if (resp != null && resp.succFiles != null && resp.succFiles.Count < 1)
                {
                    if (resp.serverResult != null)
                    {
                        string msg = resp.serverResult.resultMessage;
                        Log.Write(Log.LogType.Error, "UpFile error", msg);
                    }
                    msger.GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
                    return;
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "exception", exception.ToString(), "UpFile error");
                }
                return;
            }
            AddContentLog(resp, _upLoadFile);
            HideLoading();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHEDRESOURCE);
        }

        #endregion

        #region 下载文件

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="bOpen">打开文件</param>
        /// <param name="bref">引用资源</param>
        private void DownloadFile(CloudFileInfo file, bool bOpen = true, bool bref = false)
        {

            // The download target is TEMP_DATA_PATH plus the file name without extension plus the
            // format. For example, "Lesson.pptx" with format "pptx" becomes "...\Lesson.pptx". A
            // readable filePath is copied there, and the download is skipped.
            var tempName = FileUtils.GetFileNameNoneExt(file.fileName);

            if (!Directory.Exists(SystemConstValue.TEMP_DATA_PATH))
                Directory.CreateDirectory(SystemConstValue.TEMP_DATA_PATH);

            //获取下载路径
            var fPath = SystemConstValue.TEMP_DATA_PATH + "\\" + tempName + "." + file.format;
            //检查文件是否已存在
            if (!string.IsNullOrEmpty(file.filePath) && FileUtils.Exists(file.filePath))
            {
                FileUtils.Copy(file.filePath, fPath);
                DownloadOk(file, fPath, bOpen, bref);
                return;
            }
            //校验文件是否以及下载
            bool isFileDowned = false;
            // If a temp file with the same name exists and its MD5 matches fileMd5, the loading
            // overlay is not shown. The download request is still sent, with the MD5, so the
            // service can compare.
            if (File.Exists(fPath))
            {
                isFileDowned = !string.IsNullOrEmpty(file.fileMd5) && FileUtils.GetMd5HashFromFile(fPath) == file.fileMd5;
            }

            var reqDown = new JsonModel.CloudFile.downloadFile.DownloadFileReq
            {
                fileId = file.fileId
            };
            if (!isFileDowned)
            {
                ShowLoading(LanguageFactory.GetStringByKey("ResourceCenter_DownLoading1"));
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHINGRESOURCE, ResourceLanguageFactory.LanguageKeys.ResourceCenter_DownLoading1);
            }
            _cloudFileServer = BusinessFactory.GetInstance().GetCloudDiskLoginService();
            // Runs when the download ends. It hides the overlay only if this call showed it. On
            // success it continues with DownloadOk. On failure the message is shown through the
            // dispatcher, unless StopHttp has cancelled.
            _cloudFileServer.DownloadFile(reqDown, fPath, file.fileMd5, null, (b, m, e) =>
            {
                if (!isFileDowned)
                {
                    HideLoading();
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHEDRESOURCE);
                }
                if (b)
                {
                    DownloadOk(file, fPath, bOpen, bref);
                    return;
                }
                if (!_isCanel)
                {
                    DispatcherInvoke(() =>
                    {
                        MsgBoxService.ShowMsg(m, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    });
                }
            });
        }

        /// <summary>
        /// Records the downloaded path on the file, then does either or both steps. With bOpen it
        /// opens a player dialog over the owner window. With bref it reuses server content with the
        /// same MD5, name and creator, or else starts the worker that checks, converts and uploads
        /// the file.
        /// </summary>
        private void DownloadOk(CloudFileInfo file, string fPath, bool bOpen = true, bool bref = false)
        {
            file.localPath = fPath;
            if (bOpen)
            {
                var resourceInfo = new ResourceInfo
                {
                    Title = file.fileName,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeHot = HotType.MyResource,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(file.localPath),
                        FileExtension = FileUtils.GetFileExtNonePoint(file.localPath)
                    },
                    UriInfo = new ResourceUriInfo
                    {
                        Uri = file.localPath,
                        IsStream = false
                    },
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    }
                };
                System.Windows.Window owner = null;
                // The player dialog gets an owner only when OwnWindowService is available.
                // Otherwise it opens without one.
                if (OwnWindowService != null)
                {
                    owner = OwnWindowService.GetOwnWindow();
                }
                var loader = PlayerFactory.GetResourceLoader(resourceInfo, ContextService.AddInDataCtx.Environment, ResourceShowType.ShowUrl, null, ResourceFlowEnum.CloudDisk);
                loader.ShowAsDialog(owner, ResourceJoint.Double, ResourceLevel.Level1);
            }
            if (bref)
            {
                // The MD5 is computed again from the downloaded file, so the lookup matches the
                // bytes on disk and not the listing value.
                string md5 = FileUtils.GetMd5HashFromFile(file.localPath);
                file.fileMd5 = md5;
                var content = CheckFileInCce(file, ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
                if (content != null)
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFCLOUDDISKFILE, content);
                    return;
                }
                // A new worker is created for each reference, and the file goes in as its
                // argument. RunWorkerCompleted or StopHttp releases it.
                _addAttachmentWorker = new BackgroundWorker();
                _addAttachmentWorker.WorkerSupportsCancellation = true;
                _addAttachmentWorker.DoWork += _addAttachmentWorker_DoWork;
                _addAttachmentWorker.RunWorkerCompleted += _addAttachmentWorker_RunWorkerCompleted;
                _addAttachmentWorker.RunWorkerAsync(file);
            }
        }

        private void _addAttachmentWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The file is checked first. Excel is closed. Then the
            // media is probed and converted if needed, and the result is handed to UpLoadRes.
            // Failures show a translated prompt on the dispatcher unless _isCanel is set. _isCanel
            // is also checked before each long step, so a cancelled chain uploads nothing.
            CloudFileInfo fileInfo = e.Argument as CloudFileInfo;
            if (fileInfo == null)
            {
                return;
            }
            ShowLoading(ResourceLanguageFactory.LanguageKeys.ResourceCenter_DownLoading1);
            //上传文件类型检查：包括文件格式和大小校验等 
            var statue = CheckFile(fileInfo.localPath, out string newpath);

        // CheckFile may have started Excel through ReadExcel, so Excel is closed before any media
        // work.
        CloseExcel();
            if (statue == FileStatusEnum.FileOk)
            {
                // Reset for each file, so a success left over from an earlier upload does not mark
                // this one as a stream.
                _isMediaConverterSucceed = false;
                //1.文件类型检查以及转码
                var status = CheckMediaInfo(newpath, out string realExt);
                //realExt不为空，然后判断文件存在；midAEXT存在文件格式被修改了
                if (!string.IsNullOrEmpty(realExt) && FileUtils.Exists(newpath))
                {
                    // When the container names a different extension, the file is copied to the
                    // temp folder with realExt appended. For example, "clip.mp4" in an "flv"
                    // container becomes "clip.mp4.flv". Later steps use that copy.
                    string tmpMidPath = SystemConstValue.TEMP_DATA_PATH + "\\" + FileUtils.GetFileName(newpath) + "." + realExt;
                    FileUtils.Copy(newpath, tmpMidPath);
                    newpath = tmpMidPath;
                }
                if (status == FileStatusEnum.FileOk)
                {
                    if (_isCanel)
                    {
                        return;
                    }
                    fileInfo.localPath = newpath;
                    UpLoadRes(fileInfo);
                }
                else if (status == FileStatusEnum.MediaConvert)
                {
                    ShowLoading(LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering"));
                    if (_isCanel)
                    {
                        return;
                    }
                    // midPath is the converted or copied file in MediaConverDir. The upload uses
                    // it instead of the original.
                    if (MediaConverter(newpath, out string midPath))
                    {
                        if (_isCanel)
                        {
                            return;
                        }
                        fileInfo.localPath = midPath;
                        UpLoadRes(fileInfo);
                    }
                    else
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            if (!_isCanel)
                            {
                                string msg = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                                HideLoading();
                                MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                            }
                        });
                    }
                }
                else
                {//文件类型错误
                    DispatcherUtils.Invoke(() =>
                    {
                        if (!_isCanel)
                        {
                            string msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                            HideLoading();
                            MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                        }
                    });
                }
            }
            else
            {//错误信息
                DispatcherUtils.Invoke(() =>
                {
                    if (!_isCanel)
                    {
                        string msg;
                        // Each check result maps to its own translated prompt. OccupyError and any
                        // other status use the type-error text.
                        switch (statue)
                        {
                            case FileStatusEnum.SizeError:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                                break;
                            case FileStatusEnum.TypeError:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                                break;
                            case FileStatusEnum.NullFile:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_NullFile");
                                break;
                            case FileStatusEnum.IsProtection:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileProtection");
                                break;
                            default:
                                msg = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_TypeError");
                                break;
                        }
                        HideLoading();
                        MsgBoxService.ShowMsg(msg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                    }
                });
            }
        }

        /// <summary>
        /// Hides the overlay and detaches both handlers, then disposes the worker. The field is set
        /// back to null, so StopHttp finds no busy worker.
        /// </summary>
        private void _addAttachmentWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            HideLoading();
            _addAttachmentWorker.DoWork -= _addAttachmentWorker_DoWork;
            _addAttachmentWorker.RunWorkerCompleted -= _addAttachmentWorker_RunWorkerCompleted;
            _addAttachmentWorker.Dispose();
            _addAttachmentWorker = null;
        }

        /// <summary>
        /// Returns an existing server record for the same bytes, or null. The file needs an MD5 and
        /// there must be a creator. The first listed record whose creator, name and status (not
        /// "-1") match is loaded through GetContentById. Its contentNo is passed as the id.
        /// </summary>
        private resource CheckFileInCce(CloudFileInfo file, string creator)
        {
            if (file == null || string.IsNullOrEmpty(file.fileMd5) || string.IsNullOrEmpty(creator))
            {
                return null;
            }
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentListByMd5Req, GetContentListByMd5Rsp>();
            var req = new GetContentListByMd5Req { fileMd5 = file.fileMd5 };

            //获取当前完成状态
            if (service.GetJsonData(req, out GetContentListByMd5Rsp resp))
            {
                if (resp != null && resp.contentList != null && resp.contentList.Count > 0)
                {
                    foreach (var md5SearchListContent in resp.contentList)
                    {
                        if (md5SearchListContent.creator == creator && md5SearchListContent.name == file.fileName && md5SearchListContent.status != "-1")
                        {
                            return GetContentById(md5SearchListContent.contentNo);
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #endregion

        #region 辅助函数

        /// <summary>
        /// Cancels all work in progress. It sets _isCanel first, so callbacks that are already
        /// running stop showing results or prompts. Then it stops the upload, the download, the
        /// reference thread and the attachment worker. Last, under _convertLock, it stops the
        /// native conversion, waits 150 ms, and frees the context.
        /// </summary>
        private void StopHttp()
        {
            _isCanel = true;
            _fileUp.StopUpFile();
            //停止下载文件
            if (_cloudFileServer != null)//关闭下载文件的Http
            {
                _cloudFileServer.StopDown();
            }
            if (_threadResource != null && _threadResource.IsAlive)
            {
                _threadResource.Abort();
                _threadResource.Join(10);
            }
            //停止加载资源信息
            if (_addAttachmentWorker != null && _addAttachmentWorker.IsBusy)
            {
                try
                {
                    // The handlers are detached right after CancelAsync, so neither DoWork nor
                    // RunWorkerCompleted code runs again for this worker.
                    _addAttachmentWorker.CancelAsync();
                    _addAttachmentWorker.DoWork -= _addAttachmentWorker_DoWork;
                    _addAttachmentWorker.RunWorkerCompleted -= _addAttachmentWorker_RunWorkerCompleted;
                    _addAttachmentWorker.Dispose();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex);
                }
            }
            lock (_convertLock)
            if (iConveterPtr != IntPtr.Zero)
            {
                // A failed stop is only logged. The context is still freed after the pause, and
                // then reset to zero, so ProgressConvert will not free it a second time.
                if (!ms.StopIntPtrConvert(iConveterPtr))
                {
                    Log.Write(Log.LogType.Error, "终止转码时进程结束异常");
                }
                Thread.Sleep(150);
                ms.FreeConvertIntPtrContext(iConveterPtr);
                iConveterPtr = IntPtr.Zero;
            }
            HideLoading();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_SEARCHEDRESOURCE);
        }

        /// <summary>
        /// Runs on _threadResource. If the file already has a content id that resolves on the
        /// server, that record is broadcast at once. Otherwise the file is downloaded without being
        /// opened and with referencing on, and DownloadOk continues from there.
        /// </summary>
        private void StartRef()
        {
            var msger = CoreFactory.GetInstance().GetMessangerService();
            if (!string.IsNullOrEmpty(_doingfile.contentId))
            {
                var content = GetContentById(_doingfile.contentId);
                if (content != null)
                {
                    msger.GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
                    msger.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFCLOUDDISKFILE, content);
                    return;
                }
            }
            DownloadFile(_doingfile, false, true);
        }

        #endregion

        #region 消息传入方法

        /// <summary>
        /// Messenger handler for MSG_CLOUDDISKFILEDOREF. Only a CloudFileInfo is accepted. A
        /// reference already in progress is aborted, and StartRef then works on the new file on a
        /// fresh thread.
        /// </summary>
        public void RefCloudDiskFile(object cloudfile)
        {
            var file = cloudfile as CloudFileInfo;
            if (file == null)
            {
                return;
            }
            if (_threadResource != null && _threadResource.IsAlive)
            {
                _threadResource.Abort();
                _threadResource.Join(10);
            }
            _doingfile = file;
            _threadResource = new Thread(StartRef) { Name = "RefCloudDiskFile" };
            _threadResource.Start();
        }

        /// <summary>
        /// 设置上次展开节点
        /// </summary>
        public void SetLastExpandedCatalog(string id, ObservableCollection<CloudCatalogInfo> cloudCatalogInfos)
        {
            // Walks the whole tree and sets IsLastExpanded only on the node whose Id equals id,
            // clearing it on all others. A null id leaves every flag unchanged.
            if (id == null)
            {
                return;
            }
            foreach (var cloudCatalogInfo in cloudCatalogInfos)
            {
                cloudCatalogInfo.IsLastExpanded = cloudCatalogInfo.Id == id;
                if (cloudCatalogInfo.Children != null)
                {
                    SetLastExpandedCatalog(id, cloudCatalogInfo.Children);
                }
            }
        }
        #endregion

        #region 暂时方法

        /// <summary>
        /// Does nothing while a search is in progress, so the search results are not replaced.
        /// Otherwise it clears the list and requests the direct files of the selected catalog.
        /// GetFileListCallBack fills the list.
        /// </summary>
        public void FlashFileList()
        {
            if (_isSearching)
            {
                return;
            }
            ShowLoading(LanguageFactory.GetStringByKey("ResourceCenter_Querying"));
            CloudFilelist.Clear();
            GetFileList(GetFileListCallBack);
        }

        private ObservableCollection<CloudFileInfo> _cloudFilelist;
        /// <summary>
        /// Current browse or reference target. DoRef and BrowseFile set it, and AddContentLog's
        /// callback writes the new contentId and local path back to it.
        /// </summary>
        private CloudFileInfo _doingFileTemp = new CloudFileInfo();

        public ObservableCollection<CloudFileInfo> CloudFilelist
        {
            get { return _cloudFilelist ?? (_cloudFilelist = new ObservableCollection<CloudFileInfo>()); }
            set
            {
                _cloudFilelist = value;
                RaisePropertyChanged("CloudFilelist");
            }
        }

        /// <summary>
        ///     获取云盘模块的资源的集合
        /// </summary>
        /// <returns></returns>
        public void GetFileList(Action<bool, GetFileListResp, Exception> callback)
        {
            // Asynchronous list request with queryChild "0", which lists only the catalog's own
            // files and not its subcatalogs. With no selection it queries the cloud-disk root
            // (type "1") without a catalog id.
            var service =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileListReq, GetFileListResp>();
            GetFileListReq req;
            if (SelectedCatalog == null)
            {
                req = new GetFileListReq
                {
                    catalogType = "1",
                    formatList = CloudDiskManager.Formats,
                    queryChild = "0",
                    fileName = ""
                };
            }
            else
            {
                req = new GetFileListReq
                {
                    catalogId = SelectedCatalog.catalogId,
                    catalogType = SelectedCatalog.CatalogType,
                    formatList = CloudDiskManager.Formats,
                    queryChild = "0",
                    fileName = ""
                };
            }
            service.GetJsonData(req, callback);
        }


        /// <summary>
        ///  获取文件选项卡回调
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="ex"></param>
        private void GetFileListCallBack(bool result, GetFileListResp resp, Exception ex)
        {
            // Shared by browsing and searching. The list is replaced only when the call succeeds
            // with result code 0 and returns files. A successful empty result shows the no-data
            // tip and leaves the old list in place.
            if (result)
            {
                if (resp.serverResult.resultCode.Equals(0))
                {
                    if (resp.fileList != null && resp.fileList.Count > 0)
                    {
                        SearchDataIsNullToolTip = Visibility.Collapsed;
                        try
                        {
                            // The callback may run off the UI thread, so the bound collection is
                            // replaced through the dispatcher.
                            DispatcherInvoke(() =>
                            {
                                CloudFilelist = resp.fileList.ToObservableCollection();
                            });
                        }
                        catch (Exception e)
                        {
                            Log.Write(Log.LogType.Error, e);
                        }
                    }
                    else
                    {
                        SearchDataIsNullToolTip = Visibility.Visible;
                    }
                }
            }
            else
            {
                // resp can be null when the request fails, so the exception message is logged
                // when no server result is available.
                Log.Write(Log.LogType.Error, resp?.serverResult?.resultMessage ?? ex?.Message, "", "getFileList");
            }
            // Runs on every path, so a failed query still unlocks searching and removes the
            // overlay.
            _isSearching = false;
            HideLoading();
            // A search hides the list while it runs; its results land in the same list.
            AllFilesVisiable = Visibility.Visible;
        }
        /// <summary>
        /// Synchronous catalog query for the direct children of one catalog. It returns the catalog
        /// list when it has entries, otherwise the share catalog list. It returns null when both
        /// are empty or the call fails. A failure is logged with the service error and the server
        /// message.
        /// </summary>
        public List<Catalog> GetChild(Catalog catalog)
        {
                var req = new GetCatalogListReq
                {
                    catalogName = "",
                    catalogType = catalog.CatalogType ?? "",
                    creator = "",
                    catalogId = catalog.catalogId,
                    queryChild = "0",
                };
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetCatalogListReq, GetCatalogListResp>().GetJsonData(req, out GetCatalogListResp resp, out string error))
                {
                    if (resp.catalogList != null && resp.catalogList.Count > 0)
                    {
                        return resp.catalogList;
                    }
                    if (resp.shareCatalogList != null && resp.shareCatalogList.Count > 0)
                    {
                        return resp.shareCatalogList;
                    }
                }
                else
                {
                    Log.Write(Log.LogType.Error, error, resp.serverResult.resultMessage, "");
                }
                return null;
            }

        public List<Catalog> InitTreeRoot()
        {
            // Two roots with no catalog id: the cloud disk (type "1") and my share (type "2").
            // Their display names also serve as their paths.
            var catalogResults = new List<Catalog>
            {
                new Catalog
                {
                    catalogName = _resourceCenter_CloudRoot,
                    CatalogType = "1",
                    path = _resourceCenter_CloudRoot
                },
                new Catalog
                {
                    catalogName = _resourceCenter_MyShare,
                    CatalogType = "2",
                    path = _resourceCenter_MyShare
                }
            };
            // The cloud-disk root becomes the selection, so searches and list requests have a
            // catalog before the user picks one.
            SelectedCatalog = catalogResults.FirstOrDefault();
            return catalogResults;
        }

        public void ItemSelected(string itemNo)
        {
            this.itemNo = itemNo;
        }
    }


    #endregion
}
