/*
 * Collects work files chosen from disk and screens each one for type, size, empty or protected
 * spreadsheets and locked files. It converts media in a background pass, then uploads the selected
 * entries one at a time and registers each on the server. A scan thread runs LoadFiles, which
 * fills InsertLocalFiles and then starts a converter thread that walks the list through
 * CodeConvert and each row's CheckConverterCompleted event. Uploading is a callback chain:
 * StartFileInput builds _listSelectIndex, FileInput takes the next index, and UpLoadRes either
 * hands the file to the upload service or, for repeats, goes to AddContent. OnUpDataComplete,
 * SavePictureReq or AddContentCallBack records the result, and StartNextFileUpLoad loops back to
 * FileInput or ends in UpLoadFinish. The chain shares _importingIndex, _importFileCount,
 * _fileCount, _importingFilePath and _importingFileMd5, and IsSourceFromLocal decides which list
 * every index refers to.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum;
using AddinService.Enum.ResourceUpload;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Interface.ResourceOnline;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.CommonUIControl.UpLoadResourceModel;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.CheckIsExistPicture;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Service;
using MelroRex.LaunchUtils;
using NetOffice.ExcelApi;
using NetOffice.ExcelApi.Enums;

#endregion using

namespace RalmeNix.WorksLibrary.ViewModel
{
    // The folder namespace RalmeNix.WorksLibrary.Convert hides System.Convert here.
    using Convert = System.Convert;

    /// <summary>
    /// View model for the upload window, driven by WPF commands and change notifications. Through
    /// ILoginOutPart a logout runs Close via PartLoginOut.
    /// </summary>
    public class UploadWorksViewModel : PartBase, ILoginOutPart, IPart, IDisposable
    {
        #region 变量声明

        /// <summary>
        /// Catalog that SavePictureReq files each saved picture record under; fixed at
        /// construction.
        /// </summary>
        private readonly string CatalogId;
        private string CatalogName;
        /// <summary>
        /// Gate read by SelectedAll and UnSelectedAll: while false, setting IsSelecteAllChecked
        /// only syncs the checkbox and puts this flag back to true instead of touching the rows.
        /// </summary>
        private bool _isCheckAllRun = false;
        /// <summary>
        /// Excel instance created lazily by ReadExcel and reused for every spreadsheet in one scan;
        /// CloseExcel quits it and sets it back to null after the scan and on Close.
        /// </summary>
        private NetOffice.ExcelApi.Application app;
        /// <summary>
        /// Lowercase extensions without the dot. CheckFileTypeAndLength compares the lowercased
        /// extension against this list, and SelectFilesCommand_Execute builds the dialog filter
        /// from it.
        /// </summary>
        public readonly List<String> SuppotFileTypes = new List<String>() { "txt", "doc", "docx", "ppt", "pptx", "xls", "xlsx", "mp3", "mp4", "flv", "mov", "jpg", "png", "pdf", "gif", "avi", "wav" };
        private readonly Dictionary<string, string> _dicFileLengthKeys = new Dictionary<string, string>();
        /// <summary>
        /// Root folder for downscaled copies of oversized images. Each compression gets its own
        /// timestamped subfolder, and the whole root is deleted before each new selection and on
        /// Close.
        /// </summary>
        private readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + "\\CompressImage";
        /// <summary>
        /// Created before each selection if missing and removed as a whole on Close.
        /// </summary>
        private readonly string MediaConverDir = SystemConstValue.TEMP_DATA_PATH + "\\MediaConver";
        /// <summary>
        /// Upper bound on the rows in InsertLocalFiles. It is checked before the dialog opens and
        /// again for each file while scanning.
        /// </summary>
        private const int MaxFileCount = 1000;
        /// <summary>
        /// Position of the converter pass in InsertLocalFiles; CheckCodeConvert sets it to -1 so
        /// the first CodeConvert step lands on row 0.
        /// </summary>
        private int _currentConvertIndex;
        /// <summary>
        /// Set by Close to stop the converter chain at its next CodeConvert step; cleared when a
        /// new selection starts.
        /// </summary>
        private bool _isBreakCodeConvert = false;
        /// <summary>
        /// True while the scan thread is adding rows. FinishScan clears it, which ends the scan
        /// loop, and StartFileInput refuses to upload while it is set.
        /// </summary>
        private bool _isScaning = false;
        private Thread _threadScan;
        private Thread _threadMediaConverter;

        /// <summary>
        /// Set by StartFileInput to temp\importErr.txt under the current path. WriteError appends
        /// to it, OpenError opens it and Close deletes it.
        /// </summary>
        private string _strErrorLogPath = string.Empty;
        /// <summary>
        /// Row indices chosen for the current upload run; FileInput reads it at position
        /// _importFileCount.
        /// </summary>
        private readonly List<int> _listSelectIndex = new List<int>();
        /// <summary>
        /// True once the user has pressed upload. It lets a finished media conversion start or
        /// queue its own upload in BatchResourceData_CheckConverterCompleted, and
        /// StartNextFileUpLoad clears it once no local row is waiting.
        /// </summary>
        private bool _isUserDoUpload = false;
        /// <summary>
        /// Set when a conversion finishes while a run is active; StartNextFileUpLoad then starts
        /// another run as soon as the current one ends.
        /// </summary>
        private bool _isMediaWaitforUpLoad = false;
        private bool _isInputing = false;
        private bool _isSourceFromLocal = true;
        private Thread _threadInPut;
        private readonly IUpLoadService _fileUp;
        /// <summary>
        /// Size of the current run and how many entries FileInput has taken so far. Equality ends
        /// the run in StartNextFileUpLoad, and their ratio drives TotalUpProcess.
        /// </summary>
        private int _fileCount;
        private int _importFileCount;
        private string _importingFilePath;
        private string _importingFileMd5;
        /// <summary>
        /// Index of the entry in flight in InsertLocalFiles or InsertInternetFiles; every callback
        /// in the upload chain reads its row through it.
        /// </summary>
        private int _importingIndex;
        /// <summary>
        /// Media length read by UpLoadRes for audio or video and sent by AddContent as whole
        /// seconds.
        /// </summary>
        private double _audioOrVideoDuration;
        /// <summary>
        /// Tolerance OnUpFileDataProcess uses to recognise the -1 that GetSpeed returns when no
        /// time has passed.
        /// </summary>
        private const double Epsilon = 0.000001;
        /// <summary>
        /// Sampling state for GetSpeed: the time of the last sample, then the byte counts of the
        /// previous sample (_currentSize1) and the latest one (_currentSize2).
        /// </summary>
        private DateTime _currentTime;
        private double _currentSize1;
        private double _currentSize2;
        public StudyFactorUserControl StudyControl { get; set; }
        private bool _flowerIsVisibity;
        private string _fileUpProcessName;

        public System.Windows.Window OwerWind { get; set; }

        #region 上传属性
        private ObservableCollection<BatchResourceData> _insertLocalFiles;

        /// <summary>
        /// True while an upload run is active. Setting it also drives IsUnLoadingPress to the
        /// opposite value, which ImportCommandCanExec needs to be true. The upload callbacks treat
        /// false as a cancel request.
        /// </summary>
        public bool IsInputing
        {
            get { return _isInputing; }
            set
            {
                _isInputing = value;
                IsUnLoadingPress = !_isInputing;
                RaisePropertyChanged("IsInputing");
            }
        }

        public bool FlowerIsVisibity
        {
            get { return _flowerIsVisibity; }
            set
            {
                _flowerIsVisibity = value;
                RaisePropertyChanged("FlowerIsVisibity");
            }
        }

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
        /// Chooses which list the counters, commands and upload chain index into. On a real change
        /// NoDataVisible is recomputed from the newly active list; setting the same value does
        /// nothing.
        /// </summary>
        public bool IsSourceFromLocal
        {
            get { return _isSourceFromLocal; }
            set
            {
                if (_isSourceFromLocal == value) return;
                _isSourceFromLocal = value;
                if (_isSourceFromLocal)
                    NoDataVisible = InsertLocalFiles.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
                else
                    NoDataVisible = InsertInternetFiles.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("IsSourceFromLocal");
                RaisePropertyChanged("SucessCount");
            }
        }

        /// <summary>
        /// Counted on demand from the active list. The setter ignores its value and only raises the
        /// notification, as UpdateSucess also does.
        /// </summary>
        public int SucessCount
        {
            get
            {
                if (IsSourceFromLocal)
                    return InsertLocalFiles.Count(o => o.Status == FileStatusEnum.Complete);
                else
                    return InsertInternetFiles.Count(o => o.Status == FileStatusEnum.Complete);
            }
            set { RaisePropertyChanged("SucessCount"); }
        }

        public int FaileCount
        {
            get
            {
                if (IsSourceFromLocal)
                    return InsertLocalFiles.Count(o => o.Status == FileStatusEnum.UploadFailed);
                else
                    return InsertInternetFiles.Count(o => o.Status == FileStatusEnum.UploadFailed);
            }
            set { RaisePropertyChanged("FaileCount"); }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null; assigning an equal collection
        /// is ignored.
        /// </summary>
        public ObservableCollection<BatchResourceData> InsertLocalFiles
        {
            get { return _insertLocalFiles ?? (_insertLocalFiles = new ObservableCollection<BatchResourceData>()); }
            set
            {
                if (_insertLocalFiles.Equals(value)) return;
                _insertLocalFiles = value;
                RaisePropertyChanged("InsertLocalFiles");
            }
        }

        private ObservableCollection<BatchResourceData> _insertInternetFiles;

        public ObservableCollection<BatchResourceData> InsertInternetFiles
        {
            get { return _insertInternetFiles ?? (_insertInternetFiles = new ObservableCollection<BatchResourceData>()); }
            set
            {
                if (_insertInternetFiles.Equals(value)) return;
                _insertInternetFiles = value;
                RaisePropertyChanged("InsertInternetFiles");
            }
        }

        /// <summary>
        /// When IsHyperlink is true, both the upload command's enabled state and its action are
        /// handed to _hyperlinkView, and the file lists are not used.
        /// </summary>
        public bool IsHyperlink = false;
        public IHyperlinkResource _hyperlinkView;

        private Visibility _tbErrorVisible;

        public Visibility TbErrorVisible
        {
            get { return _tbErrorVisible; }
            set
            {
                _tbErrorVisible = value;
                RaisePropertyChanged("TbErrorVisible");
            }
        }

        private Visibility _gridScanVisible;

        public Visibility GridScanVisible
        {
            get { return _gridScanVisible; }
            set
            {
                _gridScanVisible = value;
                RaisePropertyChanged("GridScanVisible");
            }
        }

        private Visibility _noDataVisible;

        public Visibility NoDataVisible
        {
            get { return _noDataVisible; }
            set
            {
                _noDataVisible = value;
                RaisePropertyChanged("NoDataVisible");
            }
        }

        private bool _scanEnable;

        public bool ScanEnable
        {
            get { return _scanEnable; }
            set
            {
                _scanEnable = value;
                RaisePropertyChanged("ScanEnable");
            }
        }

        private string _btnScanContent;

        public string BtnScanContent
        {
            get { return _btnScanContent; }
            set
            {
                _btnScanContent = value;
                RaisePropertyChanged("BtnScanContent");
            }
        }

        private string _btnImportContent;

        public string BtnImportContent
        {
            get { return _btnImportContent; }
            set
            {
                _btnImportContent = value;
                RaisePropertyChanged("BtnImportContent");
            }
        }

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

        private bool _isSelecteAllChecked;

        /// <summary>
        /// Two-way link with the rows. The setter selects or clears every FileOk row through
        /// SelectedAll or UnSelectedAll, and CheckFileCommand_Execute writes it back when a single
        /// row changes, using _isCheckAllRun so that write leaves the rows alone.
        /// </summary>
        public bool IsSelecteAllChecked
        {
            get { return _isSelecteAllChecked; }
            set
            {
                _isSelecteAllChecked = value;
                if (_isSelecteAllChecked)
                {
                    SelectedAll();
                }
                else
                {
                    UnSelectedAll();
                }
                RaisePropertyChanged("IsSelecteAllChecked");
            }
        }

        private Visibility _uploadInfoVisible = Visibility.Collapsed;

        public Visibility UploadInfoVisible
        {
            get { return _uploadInfoVisible; }
            set
            {
                _uploadInfoVisible = value;
                RaisePropertyChanged("UploadInfoVisible");
            }
        }

        private bool _isUnLoadingPress = true;

        /// <summary>
        /// False while scanning or uploading, which keeps ImportCommand disabled; FinishScan and a
        /// cleared IsInputing set it back to true.
        /// </summary>
        public bool IsUnLoadingPress
        {
            get { return _isUnLoadingPress; }
            set
            {
                _isUnLoadingPress = value;
                RaisePropertyChanged("IsUnLoadingPress");
            }
        }


        #endregion

        #endregion

        #region 命令

        private ICommand _loadedCommand;
        private ICommand _selectFilesCommand;
        private ICommand _importCommand;

        public ICommand LoadedCommand
        {
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Execute)); }
        }

        public ICommand SelectFilesCommand
        {
            get { return _selectFilesCommand ?? (_selectFilesCommand = new RelayCommand(SelectFilesCommand_Execute)); }
        }

        /// <summary>
        /// CanExecute is ImportCommandCanExec. The code calls
        /// CommandManager.InvalidateRequerySuggested after scans, conversions and runs so WPF
        /// re-evaluates it.
        /// </summary>
        public ICommand ImportCommand
        {
            get { return _importCommand ?? (_importCommand = new RelayCommand(ImportCommand_Execute, ImportCommandCanExec)); }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Subscribes to the upload service's completion and progress events. Those handlers carry
        /// the per-file upload chain, so they are attached before any UpFile call can happen.
        /// </summary>
        public UploadWorksViewModel(string catalogId, string name)
        {
            CatalogId = catalogId;
            CatalogName = name;
            _fileUp = BusinessFactory.GetInstance().GetUpLoadService();
            _fileUp.OnDataComplete += OnUpDataComplete;
            _fileUp.OnDataProcess += OnUpFileDataProcess;
        }


        #endregion

        #region 事件处理

        /// <summary>
        /// Resets the view state when the view loads. It hooks CollectionChanged on both lists so
        /// NoDataVisible follows the row count of whichever list is active.
        /// </summary>
        private void LoadedCommand_Execute()
        {
            IsSourceFromLocal = true;
            _isScaning = false;
            _isCheckAllRun = true;
            _audioOrVideoDuration = 0;
            GridScanVisible = Visibility.Collapsed;
            TbErrorVisible = Visibility.Collapsed;
            TbStatus = string.Empty;
            TbFileName = string.Empty;
            TbLoadFileStatus = string.Empty;
            ScanEnable = true;
            BtnScanContent = "浏览";
            BtnImportContent = LanguageFactory.LanguageKeys.GlobalLanguage_Upload;
            InitFileLengthConfig();
            InsertLocalFiles.CollectionChanged += (sender, args) =>
            {
                if (IsSourceFromLocal)
                    NoDataVisible = _insertLocalFiles.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("InsertLocalFiles");
            };
            InsertInternetFiles.CollectionChanged += (sender, args) =>
            {
                if (!IsSourceFromLocal)
                    NoDataVisible = _insertInternetFiles.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged("InsertInternetFiles");
            };
        }

        /// <summary>
        /// Enabled only when the view is not busy and at least one selected row of the active list
        /// is neither uploaded nor mid-conversion. For example, a list holding one selected
        /// Complete row and one unselected FileOk row leaves the button disabled.
        /// </summary>
        private bool ImportCommandCanExec()
        {
            if (IsHyperlink)
            {
                return _hyperlinkView.IsCanUpload();
            }
            if (IsSourceFromLocal)
                return IsUnLoadingPress &&
                       InsertLocalFiles.Any(
                           o => o.IsSelected && o.Status != FileStatusEnum.Complete && o.Status != FileStatusEnum.MediaConvertering);
            return IsUnLoadingPress &&
                   InsertInternetFiles.Any(
                       o => o.IsSelected && o.Status != FileStatusEnum.Complete && o.Status != FileStatusEnum.MediaConvertering);
        }

        /// <summary>
        /// 添加上传文件
        /// </summary>
        private void SelectFilesCommand_Execute()
        {
            // Rejects the request when the list is full or an upload is running, stops any scan in
            // progress, and prepares the temp folders before showing the dialog.
            if (InsertLocalFiles.Count >= MaxFileCount)
            {
                MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("ResourceCenter_ScanFileToUpLoadIsOutOfLimit"), MaxFileCount), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                return;
            }
            if (IsInputing)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileImporting"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                return;
            }
            _isBreakCodeConvert = false;
            TbErrorVisible = Visibility.Collapsed;
            // A running scan is aborted and its UI state reset, so the new selection starts from a
            // fresh scan state.
            if (_isScaning)
            {
                if (_threadScan != null && _threadScan.IsAlive)
                {
                    _threadScan.Abort();
                    _threadScan.Join(10);
                }
                FinishScan();
            }
            // Compressed copies from earlier selections are discarded here.
            if (Directory.Exists(CompressFileDir))
            {
                Directory.Delete(CompressFileDir, true);
            }
            if (!Directory.Exists(MediaConverDir))
            {
                Directory.CreateDirectory(MediaConverDir);
            }
            Log.Write(Log.LogType.Info, "删除压缩临时文件夹", "", "");
            // The same pattern list appears on both sides of the bar, e.g.
            // "(*.txt;*.doc;...)|*.txt;*.doc;...", so the dialog shows every supported type under
            // one entry.
            string[] supportFileFilter = SuppotFileTypes.Select(ext => "*." + ext).ToArray();
            string flt = string.Join(";", supportFileFilter);
            List<string> fileList =
                CommonDlgUtils.SelectFile(string.Format("({0})|{1}", flt, flt), "上传作品", -1, null,
                Environment.SpecialFolder.Desktop.ToString(), true);
            // A cancelled dialog returns an empty list and no scan starts.
            if (!fileList.Any()) return;
            ShowInfo(false);
            TbStatus = string.Empty;
            TbFileName = string.Empty;
            // Scanning runs on its own highest-priority thread, so hashing, Excel checks and image
            // compression happen off the UI thread. LoadFiles(object) receives the path list as
            // its start argument.
            _threadScan = new Thread(LoadFiles) { Name = "InsertResourceScan", Priority = ThreadPriority.Highest };
            _threadScan.Start(fileList);
        }

        /// <summary>
        /// Marks every local row as waiting for upload, so rows still converting are uploaded once
        /// their conversion finishes. It then starts a run, or cancels the active one, through
        /// StartFileInput.
        /// </summary>
        private void ImportCommand_Execute()
        {
            if (IsHyperlink)
            {
                _hyperlinkView.Upload();
            }
            else
            {
                _isUserDoUpload = true;
                foreach (var data in InsertLocalFiles)
                {
                    data.IsWaitForUpload = true;
                }
                StartFileInput();
            }
        }

        /// <summary>
        /// 根据文件勾选状态更新全选框
        /// </summary>
        private void CheckFileCommand_Execute()
        {
            // Raised by each row's CheckedEvent. The checkbox is set when every FileOk row is
            // selected; rows in other states are ignored, and an empty list also gives true
            // because All holds vacuously.
            if (InsertLocalFiles == null)
                return;
            bool result = InsertLocalFiles.All(file => file.Status != FileStatusEnum.FileOk || file.IsSelected);
            // With the flag cleared, the setter's SelectedAll or UnSelectedAll only restores the
            // flag and leaves the rows alone. Without this, unticking one row would untick every
            // FileOk row.
            _isCheckAllRun = false;
            IsSelecteAllChecked = result;
            _isCheckAllRun = true;
        }

        #endregion


        #region 方法区域


        /// <summary>
        /// Empties _dicFileLengthKeys on every load; any failure is logged, not thrown.
        /// </summary>
        private void InitFileLengthConfig()
        {
            try
            {
                if (_dicFileLengthKeys != null)
                {
                    _dicFileLengthKeys.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, "exception", ex.ToString(), "SevrverConfig error");
            }
        }

        /// <summary>
        /// Only FileOk rows are touched, so rows rejected for size, emptiness or protection never
        /// become selected through the checkbox.
        /// </summary>
        private void SelectedAll()
        {
            if (_isCheckAllRun)
            {
                foreach (var file in InsertLocalFiles.Where(file => file.Status == FileStatusEnum.FileOk))
                {
                    file.IsSelected = true;
                }
            }
            else
            {
                _isCheckAllRun = true;
            }
        }

        private void UnSelectedAll()
        {
            if (_isCheckAllRun)
            {
                foreach (var file in InsertLocalFiles.Where(file => file.Status == FileStatusEnum.FileOk))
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
        /// 添加文件列表入口
        /// </summary>
        /// <param name="obj"></param>
        private void LoadFiles(object obj)
        {
            // Entry point of the scan thread. The order matters: rows are collected, the Excel
            // instance used for the emptiness checks is closed, and media info is probed, which
            // may re-point FullName to a temp copy. Only after that is the scan marked finished
            // and the converter pass started.
            DispatcherUtils.Invoke(() =>
            {
                FlowerIsVisibity = true;
                IsUnLoadingPress = false;
            });
            if (obj != null)
            {
                _isScaning = true;
                LoadFiles(obj as List<string>);
                CloseExcel();
                CheckMediaInfo();
            }
            DispatcherUtils.Invoke(FinishScan);
            // A new converter thread is started only when none is alive. CodeConvert rereads
            // InsertLocalFiles.Count on each step, so a pass that is still running can also reach
            // rows appended behind its position.
            if (_threadMediaConverter == null || !_threadMediaConverter.IsAlive)
            {
                _threadMediaConverter = new Thread(CheckCodeConvert);
                _threadMediaConverter.Name = "InsertResourceMediaConverter";
                _threadMediaConverter.IsBackground = true;
                _threadMediaConverter.Start();
            }
        }

        /// <summary>
        /// 添加文件列表
        /// </summary>
        /// <param name="fileList"></param>
        private void LoadFiles(List<string> fileList)
        {
            // Adds each path as a BatchResourceData row with a status. Paths already listed,
            // hidden files and system files are skipped, and an exception for one file is logged
            // while the loop moves on.
            if (fileList == null)
            {
                return;
            }
            foreach (string s in fileList)
            {
                // FinishScan clears _isScaning, which ends the loop before the next file.
                if (!_isScaning)
                {
                    break;
                }
                // The cap counts rows already listed, so adding 300 files to a list of 900 loads
                // at most 100 of them and then shows the limit message.
                if (InsertLocalFiles.Count >= MaxFileCount)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowMsg(String.Format("选择文件数量过多，系统加载了前{0}个文件！", MaxFileCount), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                        FinishScan();
                    });
                    break;
                }
                var fi = new FileInfo(s);
                if (InsertLocalFiles.Any(f => f.SourceFilePath == fi.FullName))
                    continue;
                try
                {
                    if ((FileAttributes.Hidden & fi.Attributes) == FileAttributes.Hidden || (FileAttributes.System & fi.Attributes) == FileAttributes.System)
                        continue;
                    // Both hashes come from the same file here. SourceMd5Hash keeps identifying
                    // the original for duplicate detection in CodeConvert, while Md5Hash is
                    // overwritten there when a duplicate's converted result is reused.
                    var file = new BatchResourceData()
                    {
                        IsSelected = false,
                        Name = FileHelper.GetFileNameNoneExt(fi.Name),
                        SourceFilePath = fi.FullName,
                        SourceMd5Hash = FileUtils.GetMd5HashFromFile(fi.FullName),
                        DirectoryName = fi.DirectoryName,
                        FullName = fi.FullName,
                        Md5Hash = FileUtils.GetMd5HashFromFile(fi.FullName),
                        FileSize = fi.Length,
                        FileModifyDateTime = fi.LastWriteTime,
                        format = FileHelper.GetFileExtNonePoint(fi.FullName),
                    };
                    // The test counts bytes but the cut counts characters, so a name is shortened
                    // only when it has more than 128 characters.
                    if (StringUtils.GetBytesLength(file.Name) > 128)//名称大于后台要求限制
                    {
                        file.Name = file.Name.Substring(0, Math.Min(128, file.Name.Length));
                    }
                    // Subscribed before the row is added, so ticking it later updates the
                    // select-all checkbox.
                    file.CheckedEvent += CheckFileCommand_Execute;
                    // When Md5Hash is empty, the file is listed only if FileUtils.IsCanRead
                    // reports it unreadable, as OccupyError; otherwise it is dropped.
                    if (!string.IsNullOrEmpty(file.Md5Hash))
                    {
                        TbLoadFileStatus = file.FullName;
                        string newPath;
                        // CheckFile may return a compressed copy's path in newPath. That path
                        // becomes FullName, while SourceFilePath keeps the original.
                        file.Status = CheckFile(fi.FullName, out newPath);
                        if (!string.IsNullOrEmpty(newPath))
                        {
                            file.FullName = newPath;
                        }
                        // Only FileOk, SizeError, NullFile and FileProtection rows are added, so
                        // other results such as TypeError or OccupyError from CheckFile leave the
                        // file out. FileOk rows start selected; the others carry a message in
                        // Result.
                        if (file.Status == FileStatusEnum.FileOk)
                        {
                            file.IsSelected = true;
                            // Rows are added through the dispatcher because the collection is
                            // bound to the UI while this code runs on the scan thread.
                            DispatcherUtils.Invoke(() => { InsertLocalFiles.Add(file); });
                        }
                        else if (file.Status == FileStatusEnum.SizeError)
                        {
                            file.Result = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                            DispatcherUtils.Invoke(() => { InsertLocalFiles.Add(file); });
                        }
                        else if (file.Status == FileStatusEnum.NullFile)
                        {
                            file.Result = LanguageFactory.GetStringByKey("GlobalLanguage_NullFile");
                            DispatcherUtils.Invoke(() => { InsertLocalFiles.Add(file); });
                        }
                        else if (file.Status == FileStatusEnum.FileProtection)
                        {
                            file.Result = LanguageFactory.GetStringByKey("GlobalLanguage_FileProtection");
                            DispatcherUtils.Invoke(() => { InsertLocalFiles.Add(file); });
                        }

                    }
                    else
                    {
                        TbLoadFileStatus = file.FullName;
                        //判断文件是否被占用
                        if (!FileUtils.IsCanRead(fi.FullName))
                        {
                            file.Status = FileStatusEnum.OccupyError;
                            file.Result = LanguageFactory.GetStringByKey("GlobalLanguage_FileStatusOccupyErr");
                            DispatcherUtils.Invoke(() => { InsertLocalFiles.Add(file); });
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Exception, e, e.ToString(), "上传资源出错");
                }
            }
        }

        /// <summary>
        /// 判断文件状态
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        private FileStatusEnum CheckFile(string filepath, out string newPath)
        {
            // Runs the type, size and content checks, then confirms that the original path can be
            // read for a file that passed. A null or empty path is reported as FileOk.
            newPath = string.Empty;
            if (string.IsNullOrEmpty(filepath))
                return FileStatusEnum.FileOk;
            // Readability is tested on filepath, the original, even when newPath points to a
            // compressed copy.
            var result = CheckFileTypeAndLength(filepath, out newPath);
            if (result == FileStatusEnum.FileOk)
            {
                result = FileUtils.IsCanRead(filepath) ? FileStatusEnum.FileOk : FileStatusEnum.OccupyError;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns true as soon as one visible worksheet has content. Hidden sheets are skipped,
        /// and a workbook whose visible sheets are all empty returns false. The workbook is opened
        /// read-only and closed without saving in finally, also after the early return.
        /// </summary>
        private bool ReadExcel(string excelFile)
        {
            if (null == app)
            {
                app = new NetOffice.ExcelApi.Application();
            }
            Workbook workBook = null;

            object nl = Missing.Value;
            try
            {
                workBook = app.Workbooks.Open(excelFile, 0, true);
                for (int i = 1; i <= workBook.Worksheets.Count; i++)
                {
                    var sheet = (Worksheet)workBook.Worksheets[i];
                    if (null == sheet)
                    {
                        continue;
                    }
                    if (sheet.Visible != XlSheetVisibility.xlSheetVisible) continue;
                    if (!CheckSheetIsEmpty(sheet))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ige)
            {
                // When the failure wraps a TargetInvocationException that has its own inner
                // exception, that innermost exception is rethrown so CheckFileTypeAndLength can
                // catch it, for instance as a COMException. Any other failure is logged and counts
                // as no content.
                TargetInvocationException inn = ige.InnerException as System.Reflection.TargetInvocationException;
                if (inn != null)
                {
                    if (inn.InnerException != null)
                        throw inn.InnerException;
                }
                Log.Write(Log.LogType.Exception, "验证EXCEL文件是否空时异常,异常信息:" + ige.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
            }
            finally
            {
                if (null != workBook)
                {
                    workBook.Close(false, nl, nl);
                }
            }
            return false;
        }

        /// <summary>
        /// A sheet is non-empty if it has any shape or if a search for "*" in formulas finds a
        /// cell. A1 is activated first so app.ActiveCell gives the search a defined starting cell
        /// on this sheet.
        /// </summary>
        private bool CheckSheetIsEmpty(Worksheet sheet)
        {
            if (null == sheet)
                return true;
            sheet.Activate();

            if (null != sheet.Shapes && sheet.Shapes.Count > 0)
                return false;

            Range tmpCell = sheet.Cells.get_Range("A1", "A1");
            Console.WriteLine(sheet.Name);

            Console.WriteLine(tmpCell.Value);

            tmpCell.Activate();

            if (null != sheet.Cells.Find("*", app.ActiveCell, XlFindLookIn.xlFormulas, XlLookAt.xlPart,
                 XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, false, false))
                return false;
            return true;
        }

        /// <summary>
        /// 释放Excel资源
        /// </summary>
        private void CloseExcel()
        {
            // Closes open workbooks, quits Excel and releases the NetOffice wrapper. app is set to
            // null so the next ReadExcel starts a fresh instance.
            if (app != null)
            {
                if (app.Workbooks != null) app.Workbooks.Close();

                app.Quit();
                app.Dispose();
                app = null;
            }
        }

        /// <summary>
        /// 判断文件扩展名和大小是否符合
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="newPath"></param>
        /// <returns></returns>
        private FileStatusEnum CheckFileTypeAndLength(string filepath, out string newPath)
        {
            // Checks run in this order: supported extension, non-empty file, non-empty
            // spreadsheet, then the configured size limit, with oversized images compressed as a
            // last resort. The first failing check decides the result.
            newPath = string.Empty;
            string fileExt = FileUtils.GetFileExtNonePoint(filepath).ToLower();
            FileStatusEnum result = SuppotFileTypes.Contains(fileExt) ? FileStatusEnum.FileOk : FileStatusEnum.TypeError;//支持文件
            if (result != FileStatusEnum.FileOk)
            {
                return result;
            }
            // A size of 0 KB or less is reported as NullFile.
            if (FileUtils.GetFileSizeByKb(filepath) <= 0)//空文件
            {
                return FileStatusEnum.NullFile;
            }
            //保护文件
            string fileNameExt = FileUtils.GetFileExtNonePoint(filepath);
            // This comparison uses the extension as returned, without lowercasing, so only
            // lowercase xls and xlsx names get the spreadsheet content check.
            if (fileNameExt == "xls" || fileNameExt == "xlsx")
            {
                bool hasContent = false;
                try
                {
                    hasContent = ReadExcel(filepath);
                }
                catch (COMException cex)
                {
                    // One specific COM error code raised while opening the workbook is mapped to
                    // FileProtection. Any other failure leaves hasContent false, so the file is
                    // then reported as NullFile.
                    if (cex.ErrorCode == -2146827284)
                    {
                        return FileStatusEnum.FileProtection;
                    }
                    Log.Write(Log.LogType.Exception, "验证EXCEL文件是否空时异常,异常信息:" + cex.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                }
                catch (Exception ige)
                {
                    Log.Write(Log.LogType.Exception, "验证EXCEL文件是否空时异常,异常信息:" + ige.Message, "验证EXCEL文件是否空时异常", "ReadExcel");
                }
                if (hasContent == false)//空文件
                {
                    return FileStatusEnum.NullFile;
                }
            }


            // The limit comes from a per-extension configuration and is compared with the size in
            // MB. A file passes only when it is strictly below the limit, so a 10 MB file against
            // a limit of 10 does not pass.
            int sizeLimit = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(FileUtils.GetFileExtNonePoint(filepath).ToLower());//配置获取验证是否超过上限 不大于等于
            if (FileUtils.GetFileSizeByMb(filepath) < sizeLimit)
            {
                return FileStatusEnum.FileOk;
            }
            // Only types that ImageCompressUtils recognises as images are compressed; unknown and
            // zip types stay SizeError.
            ImageCompressUtils.ImageType imageType = ImageCompressUtils.GetImageType(fileExt);
            if (imageType == ImageCompressUtils.ImageType.none || imageType == ImageCompressUtils.ImageType.zip)
                return FileStatusEnum.SizeError;
            // Each compression writes into its own subfolder named from the current year, month,
            // day, minute and second; the format uses mm, which is minutes.
            string dir = CompressFileDir + DateTime.Now.ToString(@"\yyyyMMddmmss");
            string compressedFilePath = null;
            // Compression must succeed and also bring the copy strictly under the limit. For
            // example, a 15 MB jpg against a 10 MB limit passes only if the copy is below 10 MB,
            // and newPath then carries the copy's path.
            if (ImageCompressUtils.CompressImage(filepath, imageType, sizeLimit, dir, ref compressedFilePath))
            {
                if (FileUtils.GetFileSizeByMb(compressedFilePath) < sizeLimit)
                {
                    newPath = compressedFilePath;
                    return FileStatusEnum.FileOk;
                }
                return FileStatusEnum.SizeError;
            }
            return FileStatusEnum.SizeError;
        }


        /// <summary>
        /// 文件扫描线程完成
        /// </summary>
        private void FinishScan()
        {
            // Resets the scan UI and flags, then asks WPF to re-query command states so
            // ImportCommand reflects the new list. Every caller runs it on the UI thread, directly
            // or through the dispatcher.
            IsUnLoadingPress = true;
            GridScanVisible = Visibility.Collapsed;
            TbStatus = string.Empty;
            TbFileName = string.Empty;
            TbLoadFileStatus = string.Empty;
            FlowerIsVisibity = false;
            BtnScanContent = "浏览";
            _isScaning = false;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Shows or hides the summary area; hiding it also resets TotalUpProcess to 0.
        /// </summary>
        private void ShowInfo(bool isShow)
        {
            RaisePropertyChanged("InsertFiles");
            UploadInfoVisible = isShow ? Visibility.Visible : Visibility.Collapsed;
            if (!isShow)
            {
                TotalUpProcess = 0;
            }
        }

        /// <summary>
        /// Asks each row for its media info, on the scan thread. When a row returns a non-empty
        /// extension, the file is copied into the temp root under its name plus that extension, and
        /// FullName is pointed at the copy so later conversion and upload use it.
        /// </summary>
        private void CheckMediaInfo()
        {
            string fileExtName;
            foreach (var data in InsertLocalFiles)
            {
                data.CheckMediaInfo(out fileExtName);
                if (!string.IsNullOrEmpty(fileExtName) && FileUtils.Exists(data.FullName))
                {
                    string copyPath = SystemConstValue.TEMP_DATA_PATH + "\\" + FileUtils.GetFileName(data.FullName) + "." + fileExtName;
                    FileUtils.Copy(data.FullName, copyPath);
                    data.FullName = copyPath;
                }
            }
        }

        /// <summary>
        /// Entry point of the converter thread; every new converter thread starts its pass at the
        /// first row.
        /// </summary>
        private void CheckCodeConvert()
        {
            _currentConvertIndex = -1;
            CodeConvert();
        }

        /// <summary>
        /// Raised by a row when its conversion ends. Every path continues the pass with
        /// CodeConvert. A successful conversion of a row the user already asked to upload starts a
        /// run at once, or sets _isMediaWaitforUpLoad if a run is active, so StartNextFileUpLoad
        /// starts one afterwards.
        /// </summary>
        private void BatchResourceData_CheckConverterCompleted(bool isSucceed, bool isWaitForUpload)
        {
            DispatcherUtils.Invoke(CommandManager.InvalidateRequerySuggested);
            if (!_isUserDoUpload || !isSucceed || !isWaitForUpload)
            {
                CodeConvert();
            }
            else
            {
                if (!_isInputing)
                {
                    StartFileInput();
                }
                else
                {
                    _isMediaWaitforUpLoad = true;
                }
                CodeConvert();
            }
        }

        /// <summary>
        /// Advances one row per call. Rows that need no conversion are skipped by recursing. A row
        /// that needs it either copies the result of another row with the same source hash that
        /// already converted, or starts its own conversion and returns, and its
        /// CheckConverterCompleted event later calls back here. Past the last row it sends the
        /// restore message and the pass ends.
        /// </summary>
        private void CodeConvert()
        {
            if (_isBreakCodeConvert)
                return;
            _currentConvertIndex++;
            if (_currentConvertIndex >= InsertLocalFiles.Count)
            {
                SendRestoreMessage();
                return;
            }
            var batchResourceData = InsertLocalFiles[_currentConvertIndex];
            if (batchResourceData.Status != FileStatusEnum.MediaNeedCoverttering)
            {
                CodeConvert(); 
                return;
            }
            // For example, with rows [FileOk, clip A needing conversion, a copy of A needing
            // conversion], row 0 is skipped and row 1 starts converting. On completion, row 2
            // finds row 1 with the same SourceMd5Hash and IsMediaConverterSucceed set, so it takes
            // over that status, path, hash and size without converting.
            var tmpfile = InsertLocalFiles.FirstOrDefault(f => f.SourceFilePath != batchResourceData.SourceFilePath && !string.IsNullOrEmpty(f.SourceMd5Hash) && f.SourceMd5Hash == batchResourceData.SourceMd5Hash && f.IsMediaConverterSucceed);
            if (tmpfile != null)
            {
                batchResourceData.Status = tmpfile.Status;
                batchResourceData.FullName = tmpfile.FullName;
                batchResourceData.Md5Hash = tmpfile.Md5Hash;
                batchResourceData.FileSize = tmpfile.FileSize;
                batchResourceData.Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterSucceed");
                batchResourceData.IsMediaConverterSucceed = true;
                batchResourceData.IsSelected = true;
                CodeConvert();
                return;
            }
            // The completion handler is attached before conversion starts so that finishing
            // resumes the pass; the thread waits 100 ms before starting the conversion.
            batchResourceData.CheckConverterCompleted += BatchResourceData_CheckConverterCompleted;
            Thread.Sleep(100);
            batchResourceData.MediaConverter();
        }

        /// <summary>
        /// 开始输入文件
        /// </summary>
        private void StartFileInput()
        {
            // Works as a toggle. With a run in progress it stops the upload service and ends the
            // run. Otherwise it resets the run counters and the error log, collects the rows to
            // upload and starts FileInput on a new thread.
            if (_isScaning)
            {
                MsgBoxService.ShowMsg("正在扫描：", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                return;
            }

            TbErrorVisible = Visibility.Collapsed;
            if (IsInputing)
            {
                IsInputing = false;
                if (IsInputing)
                {
                    if (_threadInPut != null && _threadInPut.IsAlive)
                    {
                        _threadInPut.Abort();
                        _threadInPut.Join(10);
                    }
                }
                // IsInputing is already false at this point, so the progress and completion
                // handlers treat any event that still arrives as a stop signal.
                _fileUp.StopUpFile();
                UpLoadFinish();
            }
            else
            {
                TotalUpProcess = 0;
                FileUpProcessName = "";
                string currentPath = SystemConstValue.CURRENT_PATH;
                // The error log is deleted at the start of each run so it holds only that run's
                // failures.
                _strErrorLogPath = currentPath + @"temp\importErr.txt";
                if (!string.IsNullOrEmpty(_strErrorLogPath))
                {
                    FileInfo file = new FileInfo(_strErrorLogPath);
                    if (file.Exists)
                    {
                        file.Delete();
                    }
                }
                _fileCount = 0;
                _importFileCount = 0;
                _importingFilePath = string.Empty;
                _importingIndex = 0;
                _listSelectIndex.Clear();
                if (IsSourceFromLocal)
                {
                    if (InsertLocalFiles == null)
                        return;
                    for (int i = 0; i < InsertLocalFiles.Count; i++)
                    {
                        // Local rows also need IsWaitForUpload, which ImportCommand_Execute sets
                        // on all of them. Internet rows only need to be selected and not yet
                        // Complete.
                        if (InsertLocalFiles[i].IsSelected && InsertLocalFiles[i].Status != FileStatusEnum.Complete && InsertLocalFiles[i].IsWaitForUpload)
                        {
                            _listSelectIndex.Add(i);
                        }
                    }
                }
                else
                {
                    if (InsertInternetFiles == null)
                        return;
                    for (int i = 0; i < InsertInternetFiles.Count; i++)
                    {
                        if (InsertInternetFiles[i].IsSelected && InsertInternetFiles[i].Status != FileStatusEnum.Complete)
                        {
                            _listSelectIndex.Add(i);
                        }
                    }
                }
                // With nothing to upload the user is told and no thread starts. Otherwise
                // IsInputing goes true, which disables ImportCommand through IsUnLoadingPress, and
                // the button switches to its cancel label.
                _fileCount = _listSelectIndex.Count;
                if (_fileCount == 0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SelectUploadRes"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                }
                else
                {
                    FlowerIsVisibity = true;
                    IsInputing = true;
                    _threadInPut = new Thread(FileInput) { Name = "InputFile" };
                    _threadInPut.Start();
                    BtnImportContent = "取消上传";
                }
            }
        }

        /// <summary>
        /// 输入下一个文件
        /// </summary>
        private void FileInput()
        {
            // Takes the next index from _listSelectIndex, records it as the entry in flight, and
            // counts it as taken before the upload. As a result, _importFileCount already includes
            // the current file whenever TotalUpProcess is computed. It runs on the input thread
            // for the first entry, then from StartNextFileUpLoad on whichever thread finished the
            // previous file.
            try
            {
                DispatcherUtils.Invoke(() => { TbStatus = LanguageFactory.GetStringByKey("GlobalLanguage_FileImporting"); });
                if (_listSelectIndex == null)
                    return;
                if (IsSourceFromLocal)
                {
                    if (InsertLocalFiles == null)
                        return;
                }
                else
                {
                    if (InsertInternetFiles == null)
                        return;
                }
                // _importFileCount is the read position in _listSelectIndex. With selected indices
                // [2, 5, 7], the second call uploads row 5 and leaves _importFileCount at 2.
                _importingIndex = _listSelectIndex[_importFileCount];
                var upData = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                _importingFilePath = upData.FullName;//上传文件全路径
                _importingFileMd5 = upData.SourceMd5Hash;//Md5
                _importFileCount++; //已经导入
                // Internet entries upload their downloaded copy. While twLocalPath is still empty,
                // the method only shows a downloading status and returns without moving on to the
                // next entry.
                if (upData.IsNetSource)//导入网络资源
                {
                    var resourceItem = upData.NetSourceItem;
                    if (string.IsNullOrEmpty(resourceItem.twLocalPath))//网资源未下载
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            TbFileName = upData.Name + "." + upData.format;
                            FileUpProcessName = LanguageFactory.GetStringByKey("GlobalLanguage_FileDownloading");
                        });
                        return;
                    }
                    upData.FullName = resourceItem.twLocalPath;
                    FileUpProcessName = LanguageFactory.GetStringByKey("GlobalLanguage_FileUploading");
                    _importingFilePath = resourceItem.twLocalPath;
                    // The hash is computed from the downloaded file only when the entry arrived
                    // without one.
                    if (string.IsNullOrEmpty(_importingFileMd5))
                    {
                        _importingFileMd5 = FileUtils.GetMd5HashFromFile(resourceItem.twLocalPath);
                    }
                    UpLoadRes(resourceItem.twLocalPath, upData.Name);
                    return;
                }
                FileUpProcessName = LanguageFactory.GetStringByKey("GlobalLanguage_FileUploading");
                UpLoadRes(_importingFilePath, upData.Name);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Exception, "exception", e.ToString(), "UpFile error");
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filepath">上传作品的全文件路径</param>
        /// <param name="fileViewName"></param>
        private void UpLoadRes(string filepath, string fileViewName = "")
        {
            // Validates the file, then either registers an already uploaded repeat directly
            // through AddContent or starts the asynchronous upload, whose events continue in
            // OnUpFileDataProcess and OnUpDataComplete. A cleared IsInputing means the run was
            // cancelled, so the run is wound down instead.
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
            var upData = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
            if (!File.Exists(filepath))//文件存在检测
            {
                DispatcherUtils.Invoke(() => //回到UI视图更新界面
                {
                    upData.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    SendUploadErrorMsg();
                    TbStatus = LanguageFactory.LanguageKeys.GlobalLanguage_UpResFailed;
                    WriteError(_strErrorLogPath, LanguageFactory.LanguageKeys.GlobalLanguage_LocalDirFileNotExist);
                });
                // Progress counts taken entries; the second of three gives Math.Round(2 / 3.0, 2)
                // = 0.67. A missing or unreadable file is recorded as failed and the chain moves
                // to the next entry.
                TotalUpProcess = Math.Round((double)_importFileCount / _fileCount, 2);
                StartNextFileUpLoad();
                return;
            }

            if (!FileUtils.IsCanRead(filepath))
            {
                DispatcherUtils.Invoke(() => //回到UI视图更新界面
                {
                    upData.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    SendUploadErrorMsg();
                    WriteError(_strErrorLogPath, LanguageFactory.LanguageKeys.GlobalLanguage_FileOccupied);
                });
                TotalUpProcess = Math.Round((double)_importFileCount / _fileCount, 2);
                StartNextFileUpLoad();
                return;
            }
            String fileUploadPath = ServerUriService.HttpUploadPath;
            // This timestamp is where GetSpeed starts measuring for this file's progress events.
            _currentTime = DateTime.Now;
            // The duration is read only for audio or video. Other files leave the previous value
            // in the field, but AddContent uses it only for audio or video.
            if (FileUtils.IsAudio(filepath) || FileUtils.IsVideo(filepath))
            {
                AvImpl player = new AvImpl();
                player.Open(filepath, 0, 0);
                _audioOrVideoDuration = player.GetDuration();
                player.Close(1);
            }
            var isrepeat = upData.IsRepeat;
            var repeatFtpPath = upData.FtpPath;
            DispatcherUtils.Invoke(() =>
            {
                var fileFormat = FileHelper.GetFileExt(_importingFilePath);
                if (string.IsNullOrEmpty(fileViewName))
                {
                    TbFileName = FileHelper.GetFileName(_importingFilePath);
                }
                else
                {
                    TbFileName = fileViewName + fileFormat; ;
                }
            });
            // Repeat entries already carry an FtpPath, so they skip the transfer and are marked as
            // fully transferred before AddContent registers them.
            if (isrepeat)
            {
                DispatcherUtils.Invoke(SetItemSourceComplete);
                TotalUpProcess = Math.Round((double)_importFileCount / _fileCount, 2);
                AddContent(repeatFtpPath, fileViewName);
                return;
            }
            _fileUp.UpFile(fileUploadPath, filepath);
        }

        /// <summary>
        /// 文件上传完成并发消息
        /// </summary>
        private void OnUpDataComplete(bool bResult, FileUpRsp rsp, Exception exception)
        {
            // Completion handler of the upload service; it reads the row in flight before checking
            // for a cancel. On failure it records a reason and moves on. On success it marks the
            // row at 100% and passes the first uploaded path to SavePictureReq, which continues
            // the chain.
            var upData = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];

            TotalUpProcess = Math.Round((double)_importFileCount / _fileCount, 2);
            string fileViewName = upData.Name;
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
            if (!bResult)
            {
                //上传出错
                upData.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                SendUploadErrorMsg();
                upData.Status = FileStatusEnum.UploadFailed;
                // The order of checks decides which reason is logged: a server result comes before
                // an empty success list, which comes before the exception.
                if (rsp != null && rsp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        TbStatus = LanguageFactory.LanguageKeys.GlobalLanguage_UpResFailed;
                        WriteError(_strErrorLogPath, rsp.serverResult.resultMessage);
                    });
                    StartNextFileUpLoad();
                    return;
                }
                if (rsp != null && rsp.succFiles != null && rsp.succFiles.Count <= 0)
                {
                    if (rsp.serverResult != null)
                    {
                        string msg = rsp.serverResult.resultMessage;
                        WriteError(_strErrorLogPath, msg);
                        Log.Write(Log.LogType.Exception, "UpFile error", msg, "");
                    }
                    StartNextFileUpLoad();
                    return;
                }
                if (exception != null)
                {
                    WriteError(_strErrorLogPath, exception.Message);
                    Log.Write(Log.LogType.Exception, "exception", exception.ToString(), "UpFile error");
                }
                StartNextFileUpLoad();
                return;
            }
            // A success flag without succFiles is still treated as a failure, and failReason is
            // written to the error log.
            if (rsp.succFiles == null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    upData.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    SendUploadErrorMsg();
                    upData.Status = FileStatusEnum.UploadFailed;
                    WriteError(_strErrorLogPath, rsp.failReason);
                });
                StartNextFileUpLoad();
                return;
            }
            DispatcherUtils.Invoke(SetItemSourceComplete);
            // Only the first value in succFiles is used; the loop breaks after one pass.
            foreach (var item in rsp.succFiles.Values)
            {
                SavePictureReq(item, fileViewName);
                break;
            }
        }

        /// <summary>
        /// Asks the server whether the current file, identified by _importingFileMd5 with resource
        /// type "2", already exists in the given catalog. It returns true with the picture and
        /// snapshot URLs when at least one entry has isExist "1", collecting those catalog ids.
        /// Every other outcome, including a failed request, returns false with empty URLs and an
        /// empty list.
        /// </summary>
        private bool CheckExist(string catalogid, out string picUrl, out string snapShotUrl, out List<String> existCatalogsList)
        {
            CheckIsExistPictureReq checkExistPictureReq = new CheckIsExistPictureReq();
            checkExistPictureReq.catalogIdList = new List<String>();
            checkExistPictureReq.catalogIdList.Add(catalogid);
            checkExistPictureReq.md5file = _importingFileMd5;
            checkExistPictureReq.resourceType = "2";
            checkExistPictureReq.name = FileUpProcessName;
            var xp = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<CheckIsExistPictureReq, CheckIsExistPictureResp
                >();
            CheckIsExistPictureResp getCheckIsExistPictureResp;
            existCatalogsList = new List<string>();
            if (xp.GetJsonData(checkExistPictureReq, out getCheckIsExistPictureResp))
            {
                if (getCheckIsExistPictureResp != null)
                {
                    if (getCheckIsExistPictureResp.checkResultList != null && getCheckIsExistPictureResp.checkResultList.Any(c =>
                                !string.IsNullOrEmpty(c.isExist) &&
                                c.isExist == "1"))
                    {
                        bool result = false;
                        foreach (var item in getCheckIsExistPictureResp.checkResultList)
                        {
                            if (!string.IsNullOrEmpty(item.isExist) && item.isExist == "1")
                            {
                                result = true;
                                existCatalogsList.Add(item.catalogId);
                            }
                        }
                        if (result)
                        {
                            picUrl = getCheckIsExistPictureResp.picUrl;
                            snapShotUrl = getCheckIsExistPictureResp.snapshotUrl;
                            return true;
                        }
                    }
                    picUrl = string.Empty;
                    snapShotUrl = string.Empty;
                    return false;
                }
            }
            picUrl = string.Empty;
            snapShotUrl = string.Empty;
            return false;
        }

        /// <summary>
        /// Saves the uploaded file as a picture record in CatalogId under the given name and picks
        /// its snapshot. Office and audio types get fixed icons, video gets an uploaded frame, and
        /// any other type uses the file itself. Success marks the row Complete, failure marks it
        /// UploadFailed, and both end in StartNextFileUpLoad.
        /// </summary>
        private void SavePictureReq(string ftpUrl, string filename)
        {
            SavePictureResp resp;
            var batchResourceData = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
            // Internet entries take the format from the uploaded path; local entries take it from
            // FullName, which may point to a compressed or converted copy.
            string fileFormat = batchResourceData.IsNetSource ? FileUtils.GetFileExtNonePoint(ftpUrl) : FileUtils.GetFileExtNonePoint(batchResourceData.FullName);

            var savePicture = new SavePictureReq();
            var pictureInfo = new PictureInfo();
            pictureInfo.pictureCatalogList = new List<PicCatalog>();
            pictureInfo.pictureCatalogList.Add(new PicCatalog() { catalogId = CatalogId, picName = filename });
            pictureInfo.resourceType = CommonHelper.SuffixGetResourceType(fileFormat);
            // Creator fields are filled only when a logged-in user with user info is present.
            if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                pictureInfo.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                pictureInfo.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
            }
            pictureInfo.fileMd5 = _importingFileMd5;
            pictureInfo.picUrl = ftpUrl;
            string path = pictureInfo.picUrl.Substring(0, pictureInfo.picUrl.LastIndexOf("."));
            // The type codes come from CommonHelper.SuffixGetResourceType. Within "6" each office
            // format gets its own icon, and txt's icon is the default.
            if (pictureInfo.ResourceType.Equals("6"))//office应用类型
            {
                switch (fileFormat.ToLower())
                {
                    case "doc":
                    case "docx":
                        pictureInfo.snapshotUrl = "EvaluatePic/word.png";
                        break;

                    case "xls":
                    case "xlsx":
                        pictureInfo.snapshotUrl = "EvaluatePic/excel.png";
                        break;

                    case "ppt":
                    case "pptx":
                        pictureInfo.snapshotUrl = "EvaluatePic/ppt.png";
                        break;

                    case "txt":
                        pictureInfo.snapshotUrl = "EvaluatePic/txt.png";
                        break;

                    case "pdf":
                        pictureInfo.snapshotUrl = "EvaluatePic/pdf.png";
                        break;

                    default:
                        pictureInfo.snapshotUrl = "EvaluatePic/txt.png";
                        break;
                }
            }
            else if (pictureInfo.ResourceType.Equals("3"))//视频类型
            {
                var picturePath = CommonHelper.GetVideoSnapshot(batchResourceData.FullName);

                IUpLoadService server = BusinessFactory.GetInstance().GetUpLoadService();
                FileUpRsp rsp = null;
                // The video frame is uploaded synchronously on this thread before the record is
                // saved. With result code 0 or 1, the server's path for the frame, looked up by
                // file name in succFiles, becomes the snapshot, and other codes or a missing
                // response use the video icon. If UpFileSync returns false, the local frame path
                // is kept.
                var result = server.UpFileSync(ServerUriService.HttpUploadPath, picturePath, out rsp);

                if (result)
                {
                    if (rsp != null)
                    {
                        if (rsp.serverResult.resultCode == 0 || rsp.serverResult.resultCode == 1)
                        {
                            picturePath = rsp.succFiles[FileHelper.GetFileName(picturePath)];
                        }
                        else
                        {
                            picturePath = "EvaluatePic/video.png";
                        }
                    }
                    else
                    {
                        picturePath = "EvaluatePic/video.png";
                    }
                }

                pictureInfo.snapshotUrl = picturePath;
            }
            else if (pictureInfo.ResourceType.Equals("5"))
            {
                pictureInfo.snapshotUrl = "EvaluatePic/audio.png";
            }
            else
            {
                pictureInfo.snapshotUrl = ftpUrl;
            }
            savePicture.pictureInfo = pictureInfo;
            var xp = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureReq, SavePictureResp>();
            // A failed request is shown to the user, the server message is written to the error
            // log, and the row is marked UploadFailed.
            if (!xp.GetJsonData(savePicture, out resp))
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_UploadingFileFailed, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOK);
                DispatcherUtils.Invoke(() =>
                {
                    var file = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                    WriteError(_strErrorLogPath, resp.serverResult.resultMessage);
                    file.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    SendUploadErrorMsg();
                    file.Status = FileStatusEnum.UploadFailed;
                });

                StartNextFileUpLoad();
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    var file = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                    file.Result = LanguageFactory.LanguageKeys.GlobalLanguage_FileImportSucceed;

                    file.Status = FileStatusEnum.Complete;
                    var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    // Every successful save broadcasts "RefleshMsg" through the messenger.
                    iMsgr.GetMessanger().NotifyColleagues("RefleshMsg");
                });

                StartNextFileUpLoad();
            }
        }

        /// <summary>
        /// 进度条上传失败Msg
        /// </summary>
        private void SendUploadErrorMsg()
        {
            // Posted asynchronously to the UI thread: hides the busy indicator and broadcasts
            // MSG_UPLOADERROR.
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    FlowerIsVisibity = false;
                    iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_UPLOADERROR);
                });
            }
            catch (Exception d)
            {
                Log.Write(Log.LogType.Exception, d.StackTrace, "无法刷新上传按钮", "");
            }
        }

        /// <summary>
        /// 设置列表文件状态是完成了
        /// </summary>
        private void SetItemSourceComplete()
        {
            // Shows a row as fully transferred: 100% at 0 KB/S, UpProcess 1, and a single-stop
            // gradient background in a fixed color. Every caller runs it through the dispatcher.
            var file = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
            file.Rate = String.Format("{0}%({1}KB/S)", Convert.ToInt32(100), Convert.ToInt32(0));
            LinearGradientBrush backColor = new LinearGradientBrush();
            GradientStop startColor = new GradientStop();

            startColor.Offset = 1;
            startColor.Color = (Color)ColorConverter.ConvertFromString("#F3EDD5");
            backColor.GradientStops.Add(startColor);
            file.BackColor = backColor;
            file.UpProcess = 1;
        }

        /// <summary>
        /// 现在的上传比例
        /// </summary>
        private int _refreshTime;
        /// <summary>
        /// _refreshTime counts progress events across all files and is never reset. For files over
        /// 2,048,000 bytes, only events arriving when the count is a multiple of _speedRatio (0,
        /// 500, 1000, …) update the row.
        /// </summary>
        const int _speedRatio = 500;
        /// <summary>
        /// Progress handler of the upload service. A cleared IsInputing stops the transfer and
        /// winds the run down. Otherwise it updates the in-flight row's percentage and speed,
        /// except for events skipped by the throttle and events where GetSpeed returns -1.
        /// </summary>
        private void OnUpFileDataProcess(float dataProcess, long currentSize, long fileSize)
        {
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
            if (fileSize > 2048000 && _refreshTime % _speedRatio != 0)
            {
                _refreshTime++;
                return;
            }
            var speed = GetSpeed(currentSize);
            double current = currentSize.ToDouble();
            double file = fileSize.ToDouble();
            // For 1,228,800 of 4,096,000 bytes the rate is 0.3, shown as 30%; a speed of 512,000
            // bytes per second is shown as 500KB/S.
            double rate = current / file;
            // Compared with a tolerance because speed is a double; -1 means no time has elapsed
            // since the last sample.
            if (Math.Abs(speed + 1) > Epsilon)
            {
                DispatcherUtils.Invoke(() =>
                {
                    var file1 = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                    file1.Rate = String.Format("{0}%({1}KB/S)", Convert.ToInt32(rate * 100), Convert.ToInt32(speed / 1024));
                    file1.UpProcess = rate;
                });
            }
            _refreshTime++;
        }

        /// <summary>
        /// Registers an entry as content without sending it again; UpLoadRes uses it for repeats
        /// whose FtpPath is already on the server. Metadata comes from the study-factor control
        /// (the first value of each list, or empty), the current user, the current lesson package
        /// if any, and CheckContentType's codes. AddContentCallBack continues the chain; an
        /// exception while building the request marks the row failed and moves on.
        /// </summary>
        private void AddContent(string ftpPath, string fileviewName = "")
        {
            var file = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];

            try
            {
                ResourceRequest rs = new ResourceRequest();
                AddAndModifyContentReq req = new AddAndModifyContentReq();
                LoginResp userInfo = ContextService.AddInDataCtx.CurrentLoginUser;
                string fileFormat = file.IsNetSource ? FileUtils.GetFileExtNonePoint(ftpPath) : FileUtils.GetFileExtNonePoint(file.FullName);
                // In online-resource mode, internet entries use their own format field instead of
                // the path's extension.
                if (file.IsNetSource && ContextService.AddInDataCtx.RunType == RunType.OnlineResource)
                {
                    fileFormat = file.format;
                }
                string contenttype;
                string mediaformat;
                string subcontenttype;
                string subMediaFormat;
                CheckContentType(fileFormat, out contenttype, out mediaformat, out subcontenttype,
                out subMediaFormat);
                StudyFactorChangedArgs settingedOptions = StudyControl.GetOptions();
                req.content = new Content
                {
                    encryptStatus = "1",
                    subjectId =
                        settingedOptions != null && settingedOptions.SubjectList.Count > 0
                            ? settingedOptions.SubjectList[0]
                            : "",
                    term = settingedOptions != null && settingedOptions.TermList.Count > 0
                        ? settingedOptions.TermList[0]
                        : "",
                    schoolSection =
                        settingedOptions != null && settingedOptions.SectionsList.Count > 0 ? settingedOptions.SectionsList[0] : "",
                    grade = settingedOptions != null && settingedOptions.GradeList.Count > 0
                        ? settingedOptions.GradeList[0]
                        : "",
                    shareing =
                        settingedOptions != null && settingedOptions.ShareRangeList.Count > 0
                            ? settingedOptions.ShareRangeList[0]
                            : "",
                    status = "1",
                    format = fileFormat,
                    contentType = contenttype,
                    subContentType = subcontenttype,
                    subMediaFormat = subMediaFormat,
                    mediaformat = mediaformat,
                    description = string.Empty,
                    name = (string.IsNullOrEmpty(fileviewName) ? FileUtils.GetFileNameNoneExt(_importingFilePath) : fileviewName),
                    createUserId = userInfo.loginId,
                    createUserName = userInfo.UserInfo.userName,
                    author = userInfo.UserInfo.userName,
                    authorCompany = userInfo.UserInfo.schoolName,
                    localPath = ftpPath,
                    fileList = new List<ContentFile>()
                };
                if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
                {
                    req.lessonPackageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
                    req.bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
                    req.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                }
                // A size of "-1" from the helper falls back to the FileSize captured when the row
                // was listed.
                var fileSize = FileUtils.GetFileSize(file.FullName).ToString();
                var contentfile = new ContentFile
                {
                    fileName = string.IsNullOrEmpty(fileviewName) ? FileUtils.GetFileName(file.FullName) : fileviewName,
                    localPath = ftpPath,
                    type = "1",
                    format = fileFormat,
                    fileMd5 = _importingFileMd5,
                    size = fileSize == "-1" ? file.FileSize.ToString() : fileSize
                };
                // isStreamFile is "1" only for audio or video that went through a successful
                // conversion.
                if (file.IsMediaConverterSucceed && (FileUtils.IsAudio(file.FullName) || FileUtils.IsVideo(file.FullName)))
                {
                    contentfile.isStreamFile = "1";
                }
                else
                {
                    contentfile.isStreamFile = "0";
                }
                if (FileUtils.IsAudio(file.FullName) || FileUtils.IsVideo(file.FullName))
                {
                    // Convert.ToInt32 rounds, so 61.6 seconds becomes 62, and a negative value is
                    // sent as 0.
                    int seconds = Convert.ToInt32(_audioOrVideoDuration);
                    seconds = seconds < 0 ? 0 : seconds;
                    contentfile.duration = seconds.ToString();
                }
                req.content.fileList.Add(contentfile);
                rs.AddMyContent(req, AddContentCallBack);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, "AddContentError", ex.ToString(), "AddMyContent");
                WriteError(_strErrorLogPath, ex.Message);
                file.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                SendUploadErrorMsg();
                StartNextFileUpLoad();
            }
        }

        /// <summary>
        /// 添加资源回调
        /// </summary>
        private void AddContentCallBack(bool bOk, AddAndModifyContentResp resp, Exception ex, string subContentType)
        {
            // On success it submits a usage record with action type "3". In online-resource mode
            // it then marks the row Complete right away; otherwise it first caches the local file
            // under the new contentId and marks the row by that outcome. On failure it logs the
            // server message, or failing that the exception message, and marks the row failed.
            // Each branch ends in StartNextFileUpLoad; in the cache case that call happens inside
            // the cache callback.
            if (bOk)
            {
                IRecordCommonService record = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var recordUseCommonReq = record.GetReq(RecordCommonType.ResourceCenterItextFileMgrRes);
                foreach (var useRecord in recordUseCommonReq.useRecordList)
                {
                    useRecord.actionType = "3";
                }
                record.SubmitRecordCommon(RecordCommonType.ResourceCenterItextFileMgrRes, recordUseCommonReq);

                if (ContextService.AddInDataCtx.RunType == RunType.OnlineResource)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        var file1 = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                        file1.Result = LanguageFactory.LanguageKeys.GlobalLanguage_FileImportSucceed;
                        file1.Status = FileStatusEnum.Complete;
                    });
                    StartNextFileUpLoad();
                }
                else
                {
                    IUpLoadResourceService up = BusinessFactory.GetInstance().GetUpLoadResourceService();
                    up.CacheLocalResource(resp.contentId,
                        subContentType,
                        _importingFilePath, (result, msg) =>
                        {
                            if (result)
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    var file1 = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                                    file1.Result = LanguageFactory.LanguageKeys.GlobalLanguage_FileImportSucceed;
                                    file1.Status = FileStatusEnum.Complete;
                                });
                            }
                            else
                            {
                                DispatcherUtils.Invoke(() =>
                                {
                                    var file1 = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                                    WriteError(_strErrorLogPath, msg);
                                    file1.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                                    SendUploadErrorMsg();
                                    file1.Status = FileStatusEnum.UploadFailed;
                                });
                            }
                            StartNextFileUpLoad();
                        });
                }
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    var file1 = IsSourceFromLocal ? InsertLocalFiles[_importingIndex] : InsertInternetFiles[_importingIndex];
                    WriteError(_strErrorLogPath, resp != null && resp.serverResult != null ? resp.serverResult.resultMessage : (ex != null ? ex.Message : null));
                    file1.Result = LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed;
                    SendUploadErrorMsg();
                    file1.Status = FileStatusEnum.UploadFailed;
                });
                StartNextFileUpLoad();
            }
        }

        /// <summary>
        /// 计算速度
        /// </summary>
        /// <param name="curentSize"></param>
        /// <returns></returns>
        private double GetSpeed(double curentSize)
        {
            // Returns bytes per second since the previous sample. For example, 1,000,000 bytes
            // followed two seconds later by 3,048,000 gives 1,024,000. When no time has passed it
            // only stores the size and returns -1. The first sample of a file measures from the
            // timestamp set in UpLoadRes.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - _currentTime.Ticks);
            if (ts.TotalSeconds > 0)
            {
                _currentSize1 = _currentSize2;
                _currentSize2 = curentSize;

                double Size = (_currentSize2 - _currentSize1) / ts.TotalSeconds;

                _currentTime = DateTime.Now;
                return Size;
            }
            _currentSize2 = curentSize;
            return -1;
        }

        /// <summary>
        /// 写入错误
        /// </summary>
        /// <param name="fileFullname"></param>
        /// <param name="cause"></param>
        private void WriteError(string fileFullname, string cause)
        {
            // Writes the in-flight file path, the cause and the current time, creating the file on
            // first use and appending after that. A null cause or path writes nothing, and I/O
            // errors are logged rather than thrown.
            try
            {
                if (cause == null)
                    return;
                if (fileFullname == null)
                    return;
                var file = new FileInfo(fileFullname);
                if (!file.Exists)
                {
                    using (StreamWriter sw = file.CreateText())
                    {
                        sw.WriteLine(_importingFilePath + ":\n" + cause + ":\n" + DateTime.Now);
                        sw.Flush();
                        sw.Close();
                    }
                }
                else
                {
                    using (StreamWriter sw = file.AppendText())
                    {
                        sw.WriteLine(_importingFilePath + ":\n" + cause + "\n" + DateTime.Now);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, "exception", ex.ToString(), "UpLoad Error");
            }
        }

        /// <summary>
        /// 开始下一资源包上传
        /// </summary>
        private void StartNextFileUpLoad()
        {
            // Continues the chain. While entries remain it calls FileInput on the current thread.
            // Once every entry is taken it ends the run and clears _isUserDoUpload if no local row
            // is still waiting to upload or convert. A run queued by a finished conversion is then
            // started, picking up the rows that became ready.
            if (_fileCount == _importFileCount)
            {
                UpLoadFinish();
                if (!InsertLocalFiles.Any(b => b.IsWaitForUpload &&
                    (b.Status == FileStatusEnum.FileOk || b.Status == FileStatusEnum.MediaNeedCoverttering || b.Status == FileStatusEnum.MediaConvertering)))
                {
                    _isUserDoUpload = false;
                }
                if (_isMediaWaitforUpLoad)
                {
                    _isMediaWaitforUpLoad = false;
                    // The old input thread is stopped before StartFileInput creates a new one.
                    _threadInPut.Abort();
                    _threadInPut.Join(10);
                    StartFileInput();
                }
                DispatcherUtils.Invoke(CommandManager.InvalidateRequerySuggested);
                return;
            }
            FileInput();
        }

        /// <summary>
        /// 上传结束
        /// </summary>
        private void UpLoadFinish()
        {
            // Ends a run: clears the status texts, sets IsInputing false (re-enabling
            // ImportCommand) and shows the summary. On the UI thread it broadcasts a resource
            // refresh and updates the success and failure counts. The restore message is sent here
            // only when every entry was taken and no converter thread is alive; otherwise
            // CodeConvert sends it when its pass ends.
            TbStatus = string.Empty;
            TbFileName = string.Empty;
            IsInputing = false;
            ShowInfo(true);
            CommandManager.InvalidateRequerySuggested();
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    FlowerIsVisibity = false;
                    iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_REFUSHRESOURCE);
                    UpdateSucess();
                });
            }
            catch (Exception d)
            {
                Log.Write(Log.LogType.Exception, d.StackTrace, "无法刷新资源列表", "");
            }
            if (_fileCount == _importFileCount && (_threadMediaConverter == null || ((_threadMediaConverter != null) && (!_threadMediaConverter.IsAlive))))
            {
                SendRestoreMessage();
            }
        }

        /// <summary>
        /// Maps a file extension, ignoring case, to the server's content type, sub-type,
        /// sub-media-format and media-format codes. For example, "MP4" gives "4", "40012", "6" and
        /// "VIDEO". An unknown or empty format gets content type "4" and empty strings for the
        /// other three.
        /// </summary>
        public static void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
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
                        return;

                    case "jpg":
                    case "png":
                    case "gif":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        return;

                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        return;

                    case "swf":
                    case "zhtml":
                        contentType = "4";
                        subContentType = "40008";
                        subMediaFormat = "4";
                        mediaformat = "ANIMATION";
                        return;

                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        return;

                    case "mp4":
                    case "mov":
                    case "flv":
                    case "avi":
                    case "wav":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        return;

                    case "xls":
                    case "xlsx":
                    case "zip":
                    case "pdf":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        return;
                }
            }
            contentType = "4";
            subContentType = string.Empty;
            subMediaFormat = string.Empty;
            mediaformat = string.Empty;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        private bool DoClose(bool isUploadBook = false)
        {
            // Asks for confirmation when a run or conversion is active, when the caller reports a
            // book upload, or when FileOk rows are still unsent. A No answer returns false and
            // leaves everything running. Otherwise, or after Yes, Close tears everything down and
            // true is returned.
            if (IsInputing || (_threadMediaConverter != null && _threadMediaConverter.IsAlive) || isUploadBook)
            {
                var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceCenter_InsertDoing"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
                if (result != MsgResult.Yes) return false;
                Close();
                return true;
            }
            if (InsertLocalFiles.Any(f => f.Status == FileStatusEnum.FileOk) || InsertInternetFiles.Any(f => f.Status == FileStatusEnum.FileOk))
            {
                var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceCenter_InsertWaiting"), MsgButton.YesNo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOK);
                if (result != MsgResult.Yes) return false;
                Close();
                return true;
            }
            Close();
            return true;
        }

        /// <summary>
        /// Public entry to DoClose for the hosting window.
        /// </summary>
        public bool CloseWin(bool isUploadBook = false)
        {
            return DoClose(isUploadBook);
        }

        /// <summary>
        /// 打开错误目录
        /// </summary>
        public void OpenError()
        {
            // Opens the run's error log with the shell's default handler; nothing happens before
            // the first run or when no error has been written.
            if (string.IsNullOrEmpty(_strErrorLogPath))
                return;
            var file = new FileInfo(_strErrorLogPath);
            if (!file.Exists)
                return;
            var psi = new ProcessStartInfo(_strErrorLogPath);
            Process.Start(psi);
        }

        /// <summary>
        /// Opens an entry's file with its default program. An internet entry without a downloaded
        /// copy only turns on the busy indicator. A local entry opens FullName, which may point to
        /// a compressed or converted copy.
        /// </summary>
        public void OpenResource(BatchResourceData data)
        {
            string path;
            if (data.IsNetSource)
            {
                SearchApiResp resourceItem = data.NetSourceItem;
                path = resourceItem.twLocalPath;
                if (string.IsNullOrEmpty(resourceItem.twLocalPath) ||
                    !File.Exists(path))
                {
                    FlowerIsVisibity = true;
                    return;
                }
            }
            else
            {
                path = data.FullName;
            }
            if (!File.Exists(path))
                return;
            OpenFile(path);
        }

        /// <summary>
        /// A Win32Exception from starting the process is shown to the user as a file-not-found
        /// message.
        /// </summary>
        private static void OpenFile(string fullName)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(fullName);
                Process.Start(psi);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoFindFile"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOK);
            }
        }

        /// <summary>
        /// Stops the upload service's transfer without changing IsInputing.
        /// </summary>
        public void CanceUpData()
        {
            if (_fileUp != null)
                _fileUp.StopUpFile();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            // Tears down in this order: stop the converter chain and each row, stop the scan,
            // converter and input threads, release Excel, stop the upload and end the run. After
            // that it deletes the compression folder, the error log and the conversion folder.
            // Thread and row failures are logged so the cleanup after them still runs.
            SendRestoreMessage(true);
            try
            {
                _isBreakCodeConvert = true;
                foreach (var file in InsertLocalFiles)
                {
                    file.Close();
                }
                if (_threadScan != null && _threadScan.IsAlive)
                {
                    // A scan thread that is still flagged as scanning is only dropped from the
                    // field, not aborted; the input thread below is treated the same way while
                    // IsInputing is set.
                    if (_isScaning)
                    {
                        _threadScan = null;
                    }
                    else
                    {
                        _threadScan.Abort();
                        _threadScan.Join(10);
                    }
                }
                if (_threadMediaConverter != null && _threadMediaConverter.IsAlive)
                {
                    _threadMediaConverter.Abort();
                    _threadMediaConverter.Join(10);
                }
                CloseExcel();
                if (_threadInPut != null && _threadInPut.IsAlive)
                {
                    if (IsInputing)
                    {
                        _threadInPut = null;
                    }
                    else
                    {
                        _threadInPut.Abort();
                        _threadInPut.Join(10);
                    }
                }
                TotalUpProcess = 0;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex, "", "");
            }
            if (_fileUp != null)
                _fileUp.StopUpFile();
            UpLoadFinish();
            if (Directory.Exists(CompressFileDir))
            {
                Directory.Delete(CompressFileDir, true);
            }

            if (!string.IsNullOrEmpty(_strErrorLogPath))
            {
                FileInfo file = new FileInfo(_strErrorLogPath);
                if (file.Exists)
                {
                    file.Delete();
                }
            }
            if (Directory.Exists(MediaConverDir))
            {
                FileUtils.DeleteWholeDir(MediaConverDir);
            }
            Log.Write(Log.LogType.Info, "删除音频转码目录", "", "");
            return true;
        }

        /// <summary>
        /// 最小化
        /// </summary>
        public void MinimizeWin()
        {
            // When an upload or conversion keeps running in the background, hides the busy
            // indicator and broadcasts MSG_REFLUSHUPLOADBTN; otherwise it does nothing.
            if (IsInputing || (_threadMediaConverter != null && _threadMediaConverter.IsAlive))
            {
                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        FlowerIsVisibity = false;
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_REFLUSHUPLOADBTN);
                    });
                }
                catch (Exception d)
                {
                    Log.Write(Log.LogType.Exception, d.StackTrace, "无法刷新上传按钮", "");
                }
            }
        }

        /// <summary>
        /// Hides the busy indicator and broadcasts MSG_RESTOREUPLOADBTN with isClose, posted to the
        /// UI thread. It is sent when the converter pass ends, when a run ends with no converter
        /// alive, and with true from Close.
        /// </summary>
        private void SendRestoreMessage(bool isClose = false)
        {
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    FlowerIsVisibity = false;
                    iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_RESTOREUPLOADBTN, isClose);
                });
            }
            catch (Exception d)
            {
                Log.Write(Log.LogType.Exception, d.StackTrace, "无法还原上传按钮", "");
            }
        }

        /// <summary>
        /// Raises notifications for the two computed counters, which have no backing fields to
        /// notify from.
        /// </summary>
        private void UpdateSucess()
        {
            RaisePropertyChanged("SucessCount");
            RaisePropertyChanged("FaileCount");
        }
        #endregion

        #region ILoginOutPart 成员

        public JobsPriority LoginOutPriority { get; set; }

        /// <summary>
        /// Logout calls Close directly, without the confirmation DoClose would ask for, and always
        /// reports success with an empty message.
        /// </summary>
        public bool PartLoginOut(IContext context, out string errorMessage)
        {
            errorMessage = string.Empty;
            Close();
            return true;
        }

        #endregion
    }
}
