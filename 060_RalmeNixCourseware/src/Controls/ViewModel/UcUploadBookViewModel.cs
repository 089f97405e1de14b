/*
 * Backs an upload dialog for EPUB books. It holds the book-type choices, success and failure
 * counters, and an EpubFile display record for the chosen file, and hands parsing and sending to
 * one shared EpubAnalysisViewModel. LoadFile must run first: it creates epubFile and starts the
 * analysis. UploadFile, ReplaceFile and ModifyBookContentAndProperties then reuse epubFile's path
 * and object, turn ScanEnable off and return that same AnalysisViewModel. Static helpers locate
 * and launch an external eBookMaker executable relative to the application folder.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.ResourceOperate;
using getResourceList = RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.Courseware.Controls.ViewModel
{
    public class UcUploadBookViewModel : ViewModelBase
    {
        private ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resourceNum> _bookTypeList;
        private ObservableCollection<string> _selectBookTypeList;
        /// <summary>
        /// Stored through ViewModelBase's GetValue/SetValue under the property's own name; the
        /// constructor sets it from its argument.
        /// </summary>
        public bool IsIntelligenceTestSelecteBook { get { return GetValue<bool>("IsIntelligenceTestSelecteBook"); }
            set
            {
                SetValue("IsIntelligenceTestSelecteBook",value);
            }
        }
        /// <summary>
        /// 资源类型
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resourceNum> BookTypeList
        {
            get
            {
                // On first read, three types are created lazily, with the textbook type
                // pre-checked. Lazy creation raises no change notification; only the setter does.
                return _bookTypeList ?? (_bookTypeList = new ObservableCollection<getResourceList.resourceNum>()
                {
                 new RalmeNix.JsonModel.ResourceOperate.getResourceList.resourceNum(){resourceTypeName=LanguageFactory.GetStringByKey("GlobalLanguage_TextBook"),resourcetype=EnumUtils.EnumToString(BookTypeEnum.TextBook),IsChecked=true},
                 new RalmeNix.JsonModel.ResourceOperate.getResourceList.resourceNum(){resourceTypeName=LanguageFactory.GetStringByKey("GlobalLanguage_ReferenceBook"),resourcetype=EnumUtils.EnumToString(BookTypeEnum.作业本)},
                  new RalmeNix.JsonModel.ResourceOperate.getResourceList.resourceNum(){resourceTypeName=Language.LanguageFactory.LanguageKeys.CourseWare_OutsideReading,resourcetype=EnumUtils.EnumToString(BookTypeEnum.OutsideReading)},
                });
            }
            set
            {
                _bookTypeList = value;
                RaisePropertyChanged("BookTypeList");
            }
        }

        public ObservableCollection<string> SelectBookTypeList
        {
            // The default selection holds the textbook type's string, matching the entry
            // pre-checked in BookTypeList; the two collections are separate and are not linked in
            // this class.
            get { return _selectBookTypeList ?? (_selectBookTypeList = new ObservableCollection<string>() { EnumUtils.EnumToString(BookTypeEnum.TextBook) }); }
            set { _selectBookTypeList = value;
            RaisePropertyChanged("SelectBookTypeList");
            }
        }
        private int _successNum;
        /// <summary>
        /// Like FailNum, ScanEnable and UploadInfoVisible, this raises PropertyChanged only when
        /// the value actually changes.
        /// </summary>
        public int SuccessNum
        {
            get { return _successNum; }
            set
            {
                if (_successNum != value)
                {
                    _successNum = value;
                    RaisePropertyChanged("SuccessNum");
                }
            }
        }

        private int _failNum;
        public int FailNum
        {
            get { return _failNum; }
            set
            {
                if (_failNum != value)
                {
                    _failNum = value;
                    RaisePropertyChanged("FailNum");
                }
            }
        }

        private bool _scanEnable = true;
        public bool ScanEnable
        {
            get { return _scanEnable; }
            set
            {
                if (_scanEnable != value)
                {
                    _scanEnable = value;
                    RaisePropertyChanged("ScanEnable");
                }
            }
        }

        private Visibility _uploadInfoVisible = Visibility.Collapsed;
        public Visibility UploadInfoVisible
        {
            get { return _uploadInfoVisible; }
            set
            {
                if (_uploadInfoVisible != value)
                {
                    _uploadInfoVisible = value;
                    RaisePropertyChanged("UploadInfoVisible");
                }
            }
        }
        private EpubFile _epubFile;
        /// <summary>
        /// Replaced on every LoadFile call and read by all three upload methods, so it is null
        /// until LoadFile has run once.
        /// </summary>
        public EpubFile epubFile
        {
            get
            {
                return _epubFile;
            }
            set
            {
                if (_epubFile != value)
                {
                    _epubFile = value;
                    RaisePropertyChanged("epubFile");
                }
            }
        }
        /// <summary>
        /// Created once per instance and returned by the upload methods, so callers share its
        /// state, including UploadType.
        /// </summary>
        public readonly EpubAnalysisViewModel AnalysisViewModel;
        public bool UploadSuccess;
        /// <summary>
        /// 默认设置参数
        /// </summary>
        public StudyFactorChangedArgs defaultStudyArgs = new StudyFactorChangedArgs();
        public UcUploadBookViewModel(bool IsIntelligenceTestSelecteBook=false, StudyFactorChangedArgs args = null)
        {
            this.IsIntelligenceTestSelecteBook = IsIntelligenceTestSelecteBook;
            // Overwrites the field initializer: when args is omitted, defaultStudyArgs becomes
            // null.
            defaultStudyArgs = args;
            AnalysisViewModel = new EpubAnalysisViewModel(null);
        }

        /// <summary>
        /// Display strings for one chosen file; each property raises PropertyChanged under its own
        /// name, and only on change. Bindings must use the spelling LaseModifyTime, because that is
        /// the name raised.
        /// </summary>
        public class EpubFile : ViewModelBase
        {
            private string _fileSize;
            public string FileSize
            {
                get { return _fileSize; }
                set
                {
                    if (_fileSize != value)
                    {
                        _fileSize = value;
                        RaisePropertyChanged("FileSize");
                    }
                }
            }

            private string _Title;
            public string Title
            {
                get { return _Title; }
                set
                {
                    if (_Title != value)
                    {
                        _Title = value;
                        RaisePropertyChanged("Title");
                    }
                }
            }

            private string _lastModifyTime;
            public string LaseModifyTime
            {
                get { return _lastModifyTime; }
                set
                {
                    if (_lastModifyTime != value)
                    {
                        _lastModifyTime = value;
                        RaisePropertyChanged("LaseModifyTime");
                    }
                }
            }
            private string _filePath;
            public string FilePath
            {
                get { return _filePath; }
                set
                {
                    if (_filePath != value)
                    {
                        _filePath = value;
                        RaisePropertyChanged("FilePath");
                    }
                }
            }
            /// <summary>
            /// 电子书ID
            /// </summary>
            public string ShareType { get; set; }

            private bool _isInEdit = false;
            /// <summary>
            /// 是否处于编辑状态
            /// </summary>
            public bool IsInEdit
            {
                get { return _isInEdit; }
                set
                {
                    if (_isInEdit != value)
                    {
                        _isInEdit = value;
                        RaisePropertyChanged("IsInEdit");
                    }
                }
            }
            private string _coverPath;
            /// <summary>
            /// 封面路径
            /// </summary>
            public string CoverPath
            {
                get { return _coverPath; }
                set
                {
                    if (_coverPath != value)
                    {
                        _coverPath = value;
                        RaisePropertyChanged("CoverPath");
                    }
                }
            }
            private string _fileType;
            /// <summary>
            /// 文件类型
            /// </summary>
            public string FileType
            {
                get { return _fileType; }
                set
                {
                    if (_fileType != value)
                    {
                        _fileType = value;
                        RaisePropertyChanged("FileType");
                    }
                }
            }
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="showText"></param>
        /// <param name="process"></param>
        /// <param name="_Complete"></param>
        public void LoadFile(string path, TextBlock showText, ProgressBar process, Action<bool> _Complete)
        {
            // A new record on each call, so nothing from an earlier file carries over, including
            // IsInEdit and CoverPath.
            epubFile = new EpubFile();
            epubFile.FilePath = path;
            epubFile.Title = FileUtils.GetFileNameNoneExt(path);
            // With an empty path or a missing file, only FilePath and Title are set and _Complete
            // is never invoked.
            if(!string.IsNullOrEmpty(epubFile.FilePath))
            {
                if (File.Exists(epubFile.FilePath))
                {
                    // The callback reads the epubFile property when it runs, so if LoadFile is
                    // called again in the meantime, the cover lands on the newer record. The cover
                    // is copied only when the analysis produced one, and then the result is passed
                    // to _Complete.
                    AnalysisViewModel.AnalysisEpubFile(epubFile.FilePath, showText, process, _epubFile, (result) =>
                    {
                        if (!string.IsNullOrEmpty(AnalysisViewModel.CoverPath))
                            epubFile.CoverPath = AnalysisViewModel.CoverPath;
                        _Complete(result);
                    });
                    // These strings are assigned after AnalysisEpubFile returns, whatever its
                    // result. The size is rounded to two decimals, so 3.14159 MB shows as "3.14MB"
                    // after the label.
                    epubFile.FileType = Language.LanguageFactory.LanguageKeys.CourseWare_FileType + "：epub";
                    epubFile.FileSize = LanguageFactory.LanguageKeys.GlobalLanguage_FileSize + "：" + Math.Round(FileUtils.GetFileSizeByMb(epubFile.FilePath), 2) + "MB";
                    FileInfo fileInfo = new FileInfo(epubFile.FilePath);
                    epubFile.LaseModifyTime = LanguageFactory.GetStringByKey("GlobalLanguage_ModifyTime") + "：" + fileInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm");
                }
            }
            
        }

        public EpubAnalysisViewModel UploadFile(TextBlock showText, ProgressBar process, Action<bool> _Complete)
        {
            // Requires LoadFile to have set epubFile. ScanEnable is turned off and these methods
            // do not turn it back on.
            ScanEnable = false;
            AnalysisViewModel.UploadFile(epubFile.FilePath, _epubFile, _Complete);
            return AnalysisViewModel;
        }

        public EpubAnalysisViewModel ReplaceFile(TextBlock showText, ProgressBar process, Action<bool> _Complete)
        {
            ScanEnable = false;
            // UploadType 2 stays set on the shared AnalysisViewModel after this call, and
            // UploadFile does not reset it.
            AnalysisViewModel.UploadType = 2;
            AnalysisViewModel.UploadFile(epubFile.FilePath, _epubFile, _Complete);
            return AnalysisViewModel;
        }

        /// <summary>
        /// 修改书的信息
        /// </summary>
        /// <param name="book">要修改的书信息</param>
        /// <param name="showText"></param>
        /// <param name="process"></param>
        /// <param name="complete"></param>
        public EpubAnalysisViewModel ModifyBookContentAndProperties(BookInfo book, TextBlock showText, ProgressBar process, Action<bool> complete)
        {
            ScanEnable = false;
            AnalysisViewModel.UploadType = 2;
            // Unlike the two upload methods, this passes showText and process on to the analysis
            // view model.
            AnalysisViewModel.ModifyBookContentAndProperties(book, epubFile.FilePath, _epubFile, complete, showText, process);
            return AnalysisViewModel;
        }
        
        public static string GetBookMaker()
        {
            // Looks two folders above CURRENT_PATH. An empty string means the folder or the
            // executable is missing, which StartBookMaker treats as nothing to start.
            string makerDir = SystemConstValue.CURRENT_PATH+"..\\..\\eBookMaker";
            if (!Directory.Exists(makerDir))
            {
                return string.Empty;
            }
            makerDir += "\\eBookMaker.exe";
            if (!File.Exists(makerDir))
            {
                return string.Empty;
            }
            return makerDir;
        }
        public static void StartBookMaker()
        {
            string path = GetBookMaker();
            if (!string.IsNullOrEmpty(path))
            {
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.FileName = path;
                try
                {
                    // The process starts on a thread-pool thread through the delegate's
                    // BeginInvoke, so the caller does not wait; the completion callback does
                    // nothing.
                    new Action(() =>
                    {
                        ProcessStartInfo pro = proc;
                        Process pr = new Process();
                        pr.StartInfo = pro;
                        pr.Start();
                    }).BeginInvoke((asyncResult) =>
                    {
                    }, null);
                }
                catch (Exception e)
                {

                    throw new Exception("无法启动电子书制作工具!");
                }

            }
        }
    }
}
