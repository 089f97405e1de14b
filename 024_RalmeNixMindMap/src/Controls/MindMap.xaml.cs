/*
 * Hosts an editable mind map whose model lives behind the context handle PCtx, which CreateMindMap
 * or ImportOtherTypeMindMap must set before any editing call has an effect. Edits go through a
 * CxImageExport call with PCtx and the selected subject id, are checked through the result code
 * and/or the returned JSON, usually set IsChanged, and then call GetAllSubject. GetAllSubject
 * reads every subject back as JSON, resolves attachment URLs and assigns NewMindMap, whose
 * property callback redraws the InkCanvas through LoadMap and Draw. CreateMindMapPackage snapshots
 * the view and zips the JSON, wallpaper and attachments into a .zip_mm file with an MD5. DoImport
 * merges student maps under one subject and records which students gave matching branches, so name
 * badges can be drawn on them. Dispose releases the context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.MindMap.Enums;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.Service;
using RalmeNix.MindMap.Utils;
using RalmeNix.MindMap.Logic;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using Line = System.Windows.Shapes.Line;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using LanguageFactory = RalmeNix.MindMap.Language.LanguageFactory;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// 自定义思维导图控件
    /// </summary>
    public partial class MindMap : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 是否改变，需要重新打包
        /// </summary>
        public bool IsChanged { get; set; }

        #region 私有变量
        /// <summary>思维导图基点</summary>
        private const float MapBaseX = 10f;

        /// <summary>
        /// Passed together with MapBaseX as the base coordinates whenever a context is created by
        /// NewMindMap or OpenMindMapFromStream.
        /// </summary>
        private const float MapBaseY = 10f;

        /// <summary>
        /// Step size used by DrawControls to turn the map's zoom ratio into a font size; each 0.15
        /// of zoom away from 1.0 adds or removes 1.1 points from the base of 16. It is separate
        /// from NewMindMap.ZoomRatio, which is the current zoom itself.
        /// </summary>
        private const double ZoomRatio = 0.15;
        /// <summary>连线宽度</summary>
        private const float LineThickness = 1f;

        private const double CbAssociateHeight = 11d;

        private const double CbAssociateWidth = 11d;

        /// <summary>图片最大宽度</summary>
        private const int MaxImageWidth = 1920;

        /// <summary>图片最大高度</summary>
        private const int MaxImageHeight = 1200;

        /// <summary>图形字体</summary>
        private const string MindMapFontFamily = "新宋体";

        /// <summary>图形字体大小</summary>
        private const float SubjectFontSize = 16f;

        /// <summary>
        /// Id of the selected subject, sent to most CxImageExport calls; -1 means nothing is
        /// selected, and SetSubjectSelect treats -1 as "select none". It is written by the
        /// CurChecked setter, by GetAllSubject (unless _isRefresh is set), by SetSubjectSelect and
        /// by RemarkOnClick.
        /// </summary>
        private int _subjectId;
        /// <summary>选中图形</summary>
        private CheckBox _curChecked;

        /// <summary>图形名字</summary>
        private ObservableCollection<Subject> _subjectList;
        /// <summary>支持的图形文件类型</summary>
        private readonly List<string> SuppotFileTypes = new List<string>
        { "txt", "doc", "docx", "ppt", "pptx", "xls", "xlsx", "swf", "mp3", "mp4", "flv", "mov", "zip", "jpg", "png", "pdf", "gif", "zhtml", "avi", "wav" };

        /// <summary>导入的结图被点击时间</summary>
        public Action<string> NumTipClick;

        #region 字体高度
        /// <summary>全部汉字字体宽度</summary>
        private float _inFontFullWidth = 16f;
        /// <summary>一半字符字体宽度</summary>
        private float _inFontHalfWidth = 8f;
        /// <summary>字体高度</summary>
        private float _inFontFullHeight = 18.25f;
        #endregion

        /// <summary> 数据文件目录 </summary>
        private string _dataDir = SystemConstValue.DATA_PATH + "\\mindmapTempDir\\";
        /// <summary> 思维导图上下文 </summary>
        private IntPtr PCtx = IntPtr.Zero;
        /// <summary>
        /// token按钮
        /// </summary>
        private readonly List<CheckBox> _cboTokenList = new List<CheckBox>();

        /// <summary>
        /// 思维导图节点
        /// </summary>
        private readonly List<CheckBox> _cboList = new List<CheckBox>();

        /// <summary>
        /// 编辑状态
        /// </summary>
        private bool _editable = true;

        /// <summary>
        /// 是否重置过导入图形的基本信息（图形留存情况+状态颜色）
        /// </summary>
        private bool _isResetingImportedSub;

        /// <summary>
        /// 是否在修改图形
        /// </summary>
        private bool _isModifySubject;

        /// <summary>打包完成回调</summary>
        private Action<bool, string, string, string> _packComplete;

        /// <summary>重置导入图形后的回调</summary>
        private Action<bool> _afterReset;

        /// <summary>是否正在拖动</summary>
        private bool _isDragging;

        /// <summary>是否可以拖动</summary>
        private bool _canDrag;

        /// <summary>拖动偏移</summary>
        private Point _offset;

        /// <summary>拖动计时器</summary>
        private DispatcherTimer _timer;

        /// <summary>鼠标按下位置</summary>
        private Point _position;

        /// <summary>附件工具栏</summary>
        private AttachmentToolbar _attToolbar;

        /// <summary>显示附件</summary>
        public Action<FigureAttachmentInfo, string> OnShowAttachment;

        /// <summary>备注面板</summary>
        private RemarkPanel _remarkPanel;

        /// <summary>思维导图是否按下鼠标</summary>
        private bool _isMapMouseDown;

        /// <summary>思维导图移动起点</summary>
        private Point _point;
        #endregion

        #region 公共属性
        /// <summary>  图形中图形列集合</summary>
        public ObservableCollection<Subject> SubjectList
        {
            // Holds whatever list GetAllSubject or ImportOtherMindMap assigned last; it is null
            // until the first successful load, so callers such as DelImported and CanMergeChange
            // need a map to be loaded first.
            get { return _subjectList; }
        }

        /// <summary>图形包存放绝对路径</summary>
        public string ZipPath { get; set; }

        /// <summary>
        /// 是否在修改图形
        /// </summary>
        public bool IsModifySubject
        {
            get { return _isModifySubject; }
            set
            {
                // Raising PropertyChanged here lets bindings follow edit mode; the remark panel,
                // the content editor and CurChecked all toggle this flag.
                _isModifySubject = value;
                OnPropertyChanged("IsModifySubject");
            }
        }

        /// <summary>
        /// 是否是合并环境（教师端为TRUE，学生端和百川为FALSE）
        /// </summary>
        public bool IsMergeEnvironment
        {
            get { return _isMergeEnvironment; }
            set
            {
                _isMergeEnvironment = value;
                // Turning merge mode on also turns Editable off, but turning it off again leaves
                // Editable unchanged. In merge mode, editing then depends on CanMergeChange, which
                // only allows changes to imported subjects.
                if (value) Editable = false;
            }
        }

        /// <summary>
        /// 画布顶点X坐标
        /// </summary>
        public double CanvasTopX { get; set; }

        /// <summary>
        /// 画布顶点Y坐标
        /// </summary>
        public double CanvasTopY { get; set; }

        /// <summary>
        /// 选中图形
        /// </summary>
        public CheckBox CurChecked
        {
            get { return _curChecked; }
            set
            {
                _curChecked = value;
                // Setting null only stores null; _subjectId keeps its previous value, so calls
                // that read _subjectId still target the last selected subject.
                if (_curChecked == null) return;
                var subject = _curChecked.DataContext as Subject;
                // A checkbox whose DataContext is not a Subject yields -1, the same "nothing
                // selected" value the constructor uses.
                _subjectId = subject == null ? -1 : subject.SubjectID;

                if (_remarkPanel != null)
                {
                    // A remark panel opened for another subject is collapsed when the selection
                    // moves. IsModifySubject is reset whenever a panel object exists, even one
                    // that belongs to the same subject.
                    if (_subjectId != _remarkPanel.BelongSubjectId)
                        _remarkPanel.Visibility = Visibility.Collapsed;
                    IsModifySubject = false;
                }
            }
        }

        /// <summary>
        /// 当前思维导图依赖属性
        /// </summary>
        public static readonly DependencyProperty MindMapProperty = DependencyProperty.Register("NewMindMap", typeof(NewMindMapResp), typeof(MindMap), new PropertyMetadata(null, OnMindMapChanged));

        /// <summary>
        /// 当前思维导图
        /// </summary>
        public NewMindMapResp NewMindMap
        {
            get
            {
                return (NewMindMapResp)GetValue(MindMapProperty);
            }
            set
            {
                // GetAllSubject assigns a freshly parsed model each time, so the reference always
                // changes and OnMindMapChanged runs, which redraws the map.
                SetValue(MindMapProperty, value);
            }
        }

        /// <summary>
        /// 根节点是否被选中
        /// </summary>
        public bool IsRootSelected
        {
            // True only when the selected id equals the fixed value 9001; any other id, including
            // -1, gives false.
            get { return _subjectId == 9001; }
        }

        private MindMapStatus _mindMapStatus;
        /// <summary>
        /// 思维导图状态
        /// </summary>
        public MindMapStatus MindMapStatus
        {
            get { return _mindMapStatus; }
            set
            {
                _mindMapStatus = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// 编辑状态
        /// </summary>
        public bool Editable
        {
            get { return _editable; }
            set { _editable = value; }
        }

        public bool Isreferenced = false;
        private List<PushResultRsp> _studentResults;

        /// <summary>
        /// 已经回答的学生集合
        /// </summary>
        public List<PushResultRsp> StudentResults
        {
            get { return _studentResults; }
            set
            {
                // List equality here is by reference. SetStudentsResult builds a new list on every
                // call, so each call takes the refresh branch.
                if (!Equals(value, _studentResults))
                {
                    _studentResults = value;
                    // Without a context there is nothing to redraw, so the list is only stored.
                    if (PCtx != IntPtr.Zero)
                    {
                        //刷新
                        double horizontal = svMap.HorizontalOffset;
                        double vertical = svMap.VerticalOffset;

                        // GetAllSubject may replace _subjectId with the model's own selection, so
                        // the current selection and both scroll offsets are saved first and put
                        // back afterwards. That keeps the view from jumping while answer results
                        // refresh.
                        var curSubId = _subjectId;
                        GetAllSubject();
                        svMap.ScrollToHorizontalOffset(horizontal);
                        svMap.ScrollToVerticalOffset(vertical);
                        //这里在题目提交的环境下
                        _subjectId = curSubId;
                    }
                }
                else
                {
                    // The same reference is stored again without a redraw.
                    _studentResults = value;
                }
            }
        }

        private string _loadingTip;
        public string LoadingTip
        {
            get { return _loadingTip; }
            set { _loadingTip = value; OnPropertyChanged("LoadingTip"); }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MindMap()
        {
            InitializeComponent();

            //获取字体大小
            GetFonSize();
            //工具栏控制
            MmToolbar.ZoomChanged += (ratio) => ZoomChanged((float)ratio);
            // All zoom commands from the toolbar end in ZoomChanged; the expand-all and
            // collapse-all commands end in OperationSubject.
            MmToolbar.ZoomInExecuted += ZoomInExecuted;
            MmToolbar.ZoomNormalExecuted += ZoomNormalExecuted;
            MmToolbar.ZoomOutExecuted += ZoomOutExecuted;
            MmToolbar.CollapsedAllExecuted += CollapsedAllExecuted;
            MmToolbar.ExpanderAllExecuted += ExpanderAllExecuted;
            // Starts with no selection; SetSubjectSelect relies on -1 to leave CurChecked null.
            _subjectId = -1;

            // The throwaway FrameworkElement is only used to look up the scroll viewer styles
            // through TryFindResource; which style is used depends on the add-in's resource
            // environment.
            var obj = new FrameworkElement();
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Other)
            {
                svMap.Style = obj.TryFindResource("T_ScrollViewerDefault") as Style;
            }
            else
            {
                svMap.Style = obj.TryFindResource("P_sv01") as Style;
            }
        }
        #endregion

        /// <summary>
        /// Placeholder text for new subjects. It is passed to the create and open calls, and
        /// ShowSubjectContentEdit clears the editor when a subject still shows this text.
        /// </summary>
        private readonly string DefSubjectContent = LanguageFactory.LanguageKeys.MindMap_DoubleChickChangeContent;

        #region 方法

        #region 思维导图相关操作
        /// <summary>
        /// Used only by LoadMap to keep Draw calls from overlapping.
        /// </summary>
        private object _lockObj = new object();
        /// <summary>
        /// 创建思维导图
        /// </summary>
        /// <param name="url">本地文件地质</param>
        /// <param name="zipPath"></param>
        public void CreateMindMap(string url = "", string zipPath = "")
        {
            //新建思维导图
            if (!string.IsNullOrEmpty(url))
            {
                // A missing file shows a popup and returns before ReleaseMindMap, so the current
                // context and data directory stay as they were.
                if (!File.Exists(url))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(GlobalLanguageFactory.LanguageKeys.GlobalLanguage_LocalDirFileNotExist, true);
                    });

                    return;
                }
                // For a file in an existing folder, _dataDir switches to that folder with a
                // trailing backslash, because every later path is built by plain string
                // concatenation. For example, C:\maps\a.twmmap gives _dataDir C:\maps\ and a
                // wallpaper path of C:\maps\ plus the relative name.
                FileInfo info = new FileInfo(url);
                if (info.Directory == null)
                {
                    return;
                }
                var dir = info.Directory.FullName;
                dir = dir.EndsWith("\\") ? dir : dir + "\\";
                if (Directory.Exists(dir))
                {
                    _dataDir = dir;
                }
            }

            // ZipPath is overwritten even with an empty value, so an earlier package path is
            // dropped when a new map is created.
            ZipPath = zipPath;
            //释放思维导图

            ReleaseMindMap();
            // The old context is released before a new one is created, so only one context is held
            // at a time; ReleaseMindMap does nothing when PCtx is already zero.
            PCtx = CxImageExport.CreateContext();
            int result;
            IntPtr buf;
            int len;
            if (string.IsNullOrEmpty(url))
            {
                // A blank map is built around the placeholder subject. The length sent is the
                // placeholder's byte count in Encoding.Default. IsChanged is set so
                // CreateMindMapPackage will package the map even if it is never edited.
                result = CxImageExport.NewMindMap(PCtx, MapBaseX, MapBaseY, _inFontHalfWidth, _inFontFullWidth, _inFontFullHeight, DefSubjectContent, Encoding.Default.GetByteCount(DefSubjectContent), out buf, out len);
                IsChanged = true;
            }
            else
            {
                // The saved map is read as UTF-8 text and parsed from the string. IsChanged is
                // cleared because the content matches the file on disk.
                string fileContent = File.ReadAllText(url, Encoding.UTF8);
                result = CxImageExport.OpenMindMapFromStream(PCtx, MapBaseX, MapBaseY, _inFontHalfWidth, _inFontFullWidth, _inFontFullHeight, fileContent, Encoding.Default.GetByteCount(fileContent),
                    DefSubjectContent, Encoding.Default.GetByteCount(DefSubjectContent), out buf, out len);
                IsChanged = false;
            }

            // Results come back as a pointer and length pair, which IntPtrUtils turns into the
            // JSON string.
            var jsonString = IntPtrUtils.IntPtrToString(buf, len);
            // On failure the toolbar is hidden and nothing is drawn, but the new context stays
            // assigned to PCtx.
            if (result == 0 || string.IsNullOrEmpty(jsonString))
            {
                //上下文为空
                MmToolbar.Visibility = Visibility.Collapsed;
                return;
            }
            // Populates _subjectList and NewMindMap; the NewMindMap assignment triggers the first
            // drawing.
            GetAllSubject();

        }

        /// <summary>
        /// 释放思维导图
        /// </summary>
        public void ReleaseMindMap()
        {
            // Returning on zero makes repeated calls harmless; Dispose and CreateMindMap both rely
            // on this.
            if (PCtx == IntPtr.Zero) return;

            int result;
            IntPtr ptr;
            CxImageExport.ReleaseContext(PCtx, out ptr, out result);
            // Clearing the handle makes the PCtx == IntPtr.Zero guards in the other methods treat
            // the map as unloaded.
            PCtx = IntPtr.Zero;
        }

        /// <summary>
        /// 导入其他类型思维导图（百川暂不使用）
        /// </summary>
        /// <param name="pMindMap">非摘帽思维导图索引</param>
        /// <param name="dir">导入目录</param>
        public void ImportOtherTypeMindMap(IntPtr pMindMap, string dir)
        {
            // The control takes over a context created by the caller; its own context is released
            // first so only the handed-in one remains.
            if (PCtx != IntPtr.Zero)
            {
                int result;
                IntPtr ptr;
                CxImageExport.ReleaseContext(PCtx, out ptr, out result);
                PCtx = IntPtr.Zero;
            }
            dir = dir.EndsWith("\\") ? dir : dir + "\\";
            if (Directory.Exists(dir))
            {
                _dataDir = dir;
            }

            PCtx = pMindMap;
            GetAllSubject();
            // An imported map has never been packaged from this control, so it is marked changed.
            IsChanged = true;
        }

        /// <summary>
        /// 思维导图打包
        /// </summary>
        /// <param name="packComplete">压缩完成</param>
        public void CreateMindMapPackage(Action<bool, string, string, string> packComplete)
        {
            // With no context or no changes the method returns without calling packComplete, so
            // callers get no callback in that case.
            if (PCtx == IntPtr.Zero || !IsChanged) return;

            _packComplete = packComplete;
            // While scroll bars are visible, the snapshot is deferred: the bars are hidden and
            // svMap_ScrollChanged takes the picture and packages when the viewer reports the
            // resulting scroll change. If no ScrollChanged event arrives, no package is made.
            if (svMap.ComputedVerticalScrollBarVisibility == Visibility.Visible ||
                svMap.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                //如有滚动条则移动到起始位置后保存快照截图
                svMap.ScrollChanged += svMap_ScrollChanged;
                svMap.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                svMap.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                MmToolbar.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Without scroll bars the snapshot is taken at once, with the toolbar collapsed
                // during the capture and shown again afterwards.
                MmToolbar.Visibility = Visibility.Collapsed;
                var snapShotPath = MindMapViewModel.CreateSnapShotPath(_dataDir);
                ImageCompressUtils.SaveFrameworkElementToImage(GridMap, ImageCompressUtils.ImageType.Png, snapShotPath);
                MmToolbar.Visibility = Visibility.Visible;
                //保存结果图片
                SaveMindMapZip(snapShotPath);
            }

        }
        #endregion

        #region 保存，导入
        /// <summary>
        /// 保存结果图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void svMap_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Runs in place of the immediate branch of CreateMindMapPackage once the hidden scroll
            // bars have changed the viewer.
            var snapShotPath = MindMapViewModel.CreateSnapShotPath(_dataDir);
            ImageCompressUtils.SaveFrameworkElementToImage(GridMap, ImageCompressUtils.ImageType.Png, snapShotPath);
            // The handler unsubscribes itself before restoring Auto scroll bars, so the scroll
            // changes that follow do not take another snapshot or build another package.
            svMap.ScrollChanged -= svMap_ScrollChanged;
            svMap.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            svMap.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            MmToolbar.Visibility = Visibility.Visible;
            //保存结果图片
            SaveMindMapZip(snapShotPath);
        }

        /// <summary>
        /// 组装导图包和快照，进行压缩
        /// </summary>
        /// <param name="filesnapshotPath">快照路径</param>
        private void SaveMindMapZip(string filesnapshotPath)
        {
            List<string> fileList = new List<string>();

            //获取图片
            if (NewMindMap.wallPaper != null)
            {
                // The wallpaper is included only when its full path stays inside _dataDir and the
                // file exists. For example, a wallpaper path of ..\x.png resolves outside the
                // folder and is left out.
                string wallpaperPath = _dataDir + NewMindMap.wallPaper.wallPaperPath;
                if (IsUnderDataDir(wallpaperPath) && File.Exists(wallpaperPath))
                {
                    fileList.Add(wallpaperPath);
                }
            }
            // The snapshot's whole folder is added, not just the single image file.
            List<string> dirs = new List<string> { System.IO.Path.GetDirectoryName(filesnapshotPath) };
            // Only local (type 0) attachments inside the data directory are added; see
            // GetAllSubjectAttachments.
            fileList.AddRange(GetAllSubjectAttachments());
            string zipPath, md5Code, errorMessage;
            //压缩生成的文件
            if (!SaveMmFile(PCtx, fileList, dirs, _dataDir, out zipPath, out md5Code, out errorMessage))
            {
                // The callback gets zipPath even on failure; ZipPath is updated only on success.
                _packComplete(false, zipPath, md5Code, errorMessage);
                return;
            }
            ZipPath = zipPath;
            _packComplete(true, zipPath, md5Code, errorMessage);
        }

        /// <summary>
        /// 压缩导图文件
        /// </summary>
        /// <param name="mindMapPtr"></param>
        /// <param name="fileList">要压缩的文件列表</param>
        /// <param name="dirs"></param>
        /// <param name="rootDir">索引文件地址</param>
        /// <param name="zipPath">输出文件地址</param>
        /// <param name="md5Code">返回的MD5</param>
        /// <param name="errorMessage"></param>
        /// <returns>获取输出文件地址</returns>
        private bool SaveMmFile(IntPtr mindMapPtr, List<string> fileList, List<string> dirs, string rootDir, out string zipPath,
            out string md5Code, out string errorMessage)
        {
            // The JSON stays empty when the call returns no buffer, and an empty mindmap.twmmap is
            // still written and zipped.
            var jsonString = "";
            //获取所用图形的数据
            IntPtr buf;
            int len;
            CxImageExport.GetAllSubjectsJsonInfo(mindMapPtr, out buf, out len);
            if (buf != IntPtr.Zero)
            {
                jsonString = IntPtrUtils.IntPtrToString(buf, len);
            }
            // The root folder is created if needed, because the index file is written straight
            // into it.
            if (!Directory.Exists(rootDir))
            {
                Directory.CreateDirectory(rootDir);
            }
            //是否信息文件 
            string jsonPath = rootDir + "mindmap.twmmap";
            // The zip takes the index file's name with the extension swapped. For example,
            // C:\d\mindmap.twmmap becomes C:\d\mindmap.zip_mm.
            zipPath = jsonPath.Replace(".twmmap", ".zip_mm");

            // FileMode.Create overwrites an earlier index file; the JSON is written as UTF-8
            // bytes.
            using (FileStream fs = new FileStream(jsonPath, FileMode.Create))
            {
                fs.Write(Encoding.UTF8.GetBytes(jsonString), 0, Encoding.UTF8.GetByteCount(jsonString));
                fs.Close();
            }

            // The caller's list is extended in place with the index file and the directories
            // before compression.
            fileList.Add(jsonPath);
            fileList.AddRange(dirs);

            //压缩文件
            bool isSuccess = CreateMindMapZipFile(zipPath, fileList, rootDir);
            // The temporary index file is deleted whether or not compression succeeded; the zip is
            // the only output that remains.
            FileUtils.DeleteFile(jsonPath);

            //压缩是否成功
            if (!isSuccess)
            {
                errorMessage = GlobalLanguageFactory.GetStringByKey("MindMap_CompressedFailed");
                md5Code = string.Empty;
                return false;
            }

            // A zip that was written but whose MD5 cannot be read still counts as a failure;
            // zipPath stays set and md5Code is empty.
            md5Code = FileUtils.GetMd5HashFromFile(zipPath);
            if (string.IsNullOrEmpty(md5Code))
            {
                errorMessage = GlobalLanguageFactory.GetStringByKey("MindMap_GetFileMD5failed");
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        private bool CreateMindMapZipFile(string zipfilePath, List<string> pathList, string rootDir)
        {

            // Compression is handed to Zipfile.CompressMultiByIonic, with rootDir as the root for
            // the paths inside the archive.
            Zipfile zip = new Zipfile();
            return zip.CompressMultiByIonic(pathList, zipfilePath, rootDir, true);
        }

        #endregion

        #region 资源汇总时思维导图逻辑

        /// <summary>
        /// 导入的思维导图合并到当前思维导图,后台依次执行导入,多个学生的思维导图合并到一个思维导图后只能保存一次（解决版本问题）
        /// </summary>
        public void DoImport(int nImportCount, int nImportedIndex, int subjectId, Dictionary<string, string> files, bool delRepeat)
        {
            // Only the call whose index has reached the count does any work. For example, with a
            // count of 3, index 2 returns at once and index 3 runs the import of all the given
            // files.
            if (nImportedIndex < nImportCount) return;

            //向后台服务发送停止刷新的消息
            IsImporting = true;
            // IsImporting makes OnMindMapChanged skip LoadMap, and the stop message pauses answer
            // refreshes until the start message is sent after all files are merged.
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.NotifyColleagues(MindMapMsg.MSG_STOPREFRESHANSWERRESULT);

            // A new merge record is appended on every import, even if one exists for the same
            // subject id; the lookup methods return the first match.
            MindMapMergedInfo mindMapMergedInfo = new MindMapMergedInfo();
            mindMapMergedInfo.SubjectId = subjectId.ToString();
            mindMapMergedInfo.ImportFiles = files;
            mindMapMergedInfo.IsDelRepeat = delRepeat;
            mindMapMergedInfo.importedStudents = new List<string>();
            _mindMapMergedInfos.Add(mindMapMergedInfo);


            // Each key is a student's map file path and each value is that student's id; failed
            // files are logged inside ImportOtherMindMap and skipped.
            foreach (var kvp in files)
            {
                ImportOtherMindMap(kvp.Key, kvp.Value, subjectId, delRepeat);
            }
            // Marked changed even if every file failed, so the next packaging call still runs.
            IsChanged = true;

            messanger.NotifyColleagues(MindMapMsg.MSG_STARTREFRESHANSWERRESULT);

            IsImporting = false;
            return;
        }

        public List<string> GetImportedStudentIds(string subjectId)
        {
            // Returns the live list held in the merge record, or null when the subject id is empty
            // or has no record.
            if (string.IsNullOrEmpty(subjectId)) return null;
            var mergedInfo = _mindMapMergedInfos.FirstOrDefault(m => m.SubjectId == subjectId);
            if (mergedInfo != null)
            {
                return mergedInfo.importedStudents;
            }
            return null;
        }

        public MindMapMergedInfo GetMindMapMergedInfo(string subjectId)
        {
            if (string.IsNullOrEmpty(subjectId)) return null;
            return _mindMapMergedInfos.FirstOrDefault(m => m.SubjectId == subjectId);
        }


        private void AddImportStudentId(string subjectid, string studentId)
        {
            // Students are added only to an existing merge record and only once; without a record
            // the call does nothing.
            if (string.IsNullOrEmpty(subjectid) || string.IsNullOrEmpty(studentId)) return;
            var mindmapMergedInfo = _mindMapMergedInfos.FirstOrDefault(m => m.SubjectId == subjectid);
            if (mindmapMergedInfo == null) return;
            if (mindmapMergedInfo.importedStudents.Contains(studentId)) return;
            mindmapMergedInfo.importedStudents.Add(studentId);
        }

        /// <summary>
        /// 获取合并后的思维导图信息（学生完成情况+记录导入学生）
        /// </summary>
        public List<MindMapMergedInfo> GetAllMergedInfo()
        {
            // Returns the internal list itself, so callers see and can change later updates.
            return _mindMapMergedInfos;
        }


        /// <summary>
        /// 其他类型的思维导图并到当前思维导图
        /// </summary>
        public void ImportOtherMindMap(string filePath, string studentId, int subjectId, bool bDeleteRepeat = false)
        {
            if (!File.Exists(filePath)) return;

            // The student's map is read as UTF-8 and merged under subjectId; the delete-repeat
            // flag is passed as 1 or 0.
            string fileContent = File.ReadAllText(filePath, Encoding.UTF8);
            IntPtr buf;
            int len;
            int nDelRepeat = bDeleteRepeat ? 1 : 0;
            // A result below 1 is logged with its code and the file is skipped; nothing else
            // changes.
            var result = CxImageExport.ImportAndMergeOtherMindMapFromStream(PCtx, fileContent, subjectId, nDelRepeat, out buf, out len);
            if (result < 1)
            {
                Log.Write(Log.LogType.Error, result.ToString(), "OperationSubjectFailed", "OperationSubject");
                return;
            }
            var jsonString = IntPtrUtils.IntPtrToString(buf, len);
            if (!string.IsNullOrEmpty(jsonString))
            {
                // Two models are parsed: the merged map, which becomes the new subject list, and
                // the student's original map, which is kept for matching answers later.
                var mindmap = jsonString.JsonToObject<NewMindMapResp>();
                var studentMindMap = fileContent.JsonToObject<NewMindMapResp>();

                //记录导入过的思维导图
                if (studentMindMap != null)
                {
                    // Dictionary.Add throws if the same student id is already present, so
                    // importing one student twice needs ImportDisplayNameInit to clear the
                    // dictionary first.
                    OriginalStudentsSubjects.Add(studentId, studentMindMap.subjectList);
                }

                //拷贝图片到指定目录
                var oldDir = FileUtils.GetFilePath(filePath) + "Attachments\\Image";
                var distDir = _dataDir + "Attachments\\Image";
                FileUtils.CopyDirectory(oldDir, distDir);

                // Only the field is replaced here, not NewMindMap, so no redraw happens during the
                // import. AddSubjectAnsweredStudentsNames reads SubjectList, so this assignment
                // must come before it.
                _subjectList = mindmap.subjectList;

                //如果不去除重复的节点，要记录每个回答过的学生名字，在刷新重绘的时候显示其名字
                AddSubjectAnsweredStudentsNames(subjectId.ToString(), bDeleteRepeat, studentId);
                // Records the student under the subject's merge record; GetImportedStudentIds
                // later returns these ids.
                AddImportStudentId(subjectId.ToString(), studentId);
            }
        }


        #endregion


        #region 思维导图操作

        /// <summary>
        /// 加粗字体设置
        /// </summary>
        public void ChangeTextBoldProperty()
        {
            ModifySubjectContent(ModifySubjectType.ModifyBlod);
        }

        /// <summary>
        /// 修改子图形内容
        /// </summary>
        /// <param name="content">新图形内容</param>
        public void ChangeSubjectContent(string content)
        {
            ModifySubjectContent(ModifySubjectType.ModifyContent, content);
        }

        /// <summary>
        /// 修改图形对象内容
        /// </summary>
        /// <param name="modifySubjectType"></param>
        /// <param name="content"></param>
        private void ModifySubjectContent(ModifySubjectType modifySubjectType, string content = "")
        {
            // Acts on the selected checkbox's Subject; with nothing selected, or a non-Subject
            // DataContext, nothing is sent.
            if (CurChecked == null) return;
            var subject = CurChecked.DataContext as Subject;
            if (subject == null) return;
            var newContent = subject.subjectCharacter.subjectContent;
            // Holds the current bold state. A content change sends it unchanged; a bold change
            // flips it. For example, a bold subject given ModifyBlod sends isBold 0 with its
            // existing text.
            bool isChanged = subject.subjectCharacter.IsBold.Equals(FontWeights.Bold);
            switch (modifySubjectType)
            {
                case ModifySubjectType.ModifyContent:
                    // An empty string or identical text returns before any call is made, so
                    // IsChanged is not set.
                    if (string.IsNullOrEmpty(content)) return;
                    if (newContent.Equals(content)) return;
                    newContent = content;
                    break;
                case ModifySubjectType.ModifyBlod:
                    //修改加粗状态
                    isChanged = !isChanged;
                    break;
            }
            var isBold = isChanged ? 1 : 0;
            int length;
            IntPtr buff;

            // Sends the byte count in Encoding.Default and also the character count of the new
            // text.
            int nResult = CxImageExport.ModifySubjectContent(PCtx, _subjectId, newContent, Encoding.Default.GetByteCount(newContent), isBold, out buff, out length, newContent.Length);
            // On failure the returned JSON is logged and the view is not refreshed.
            if (nResult < 1)
            {
                var json = IntPtrUtils.IntPtrToString(buff, length);
                Log.Write(Log.LogType.Error, json, "OperationSubjectFailed", "OperationSubject");

                return;
            }
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="ratio">各级倍数</param>
        public void ZoomChanged(float ratio)
        {
            if (PCtx == IntPtr.Zero) return;
            // Ratios within 0.01 of the current zoom are ignored. For example, 1.005 against 1.0
            // is skipped. Zooming never sets IsChanged.
            if (Math.Abs(NewMindMap.ZoomRatio - ratio) < 0.01) return;
            int result;
            IntPtr buf;
            int len;
            // The selected id is passed along with the new ratio.
            result = CxImageExport.UpdateMindMapRatio(PCtx, ratio, _subjectId, out buf, out len);
            if (result < 1 || !CheckReturnJson(buf, len)) return;
            GetAllSubject();
        }

        /// <summary>
        /// 设置图形边框样式
        /// </summary>
        /// <param name="type">边框样式类型</param>
        public void SetSubjectFrameStyle(int type)
        {
            if (CurChecked == null) return;
            IntPtr buf;
            int len;
            // Only the returned JSON is checked here, not the result code. DrawControls maps
            // frameStyle values 2, 3 and 4 to rectangle, underline and dashed styles, and any
            // other value to a rounded rectangle.
            CxImageExport.SetSubjectFrameStyle(PCtx, _subjectId, type, out buf, out len);
            if (!CheckReturnJson(buf, len)) return;
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 设置图形连接线样式
        /// </summary>
        /// <param name="type">连线方式</param>
        public void SetSubjectLineStyle(int type)
        {
            if (CurChecked == null) return;
            IntPtr buf;
            int len;
            CxImageExport.SetSubjectLineStyle(PCtx, _subjectId, type, out buf, out len);
            if (!CheckReturnJson(buf, len)) return;
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 获取附件个数
        /// </summary>
        /// <returns></returns>
        public int GetAttachmentsCount()
        {
            // Counts only subjects with a non-empty single figureAttachment; entries in the
            // figureAttachments list are not counted.
            if (_subjectList == null) return 0;
            return _subjectList.Count(o => o.figureAttachment != null && !string.IsNullOrEmpty(o.figureAttachment.figureStr));
        }

        #region 设置颜色

        /// <summary>
        /// 设置图形颜色
        /// </summary>
        /// <param name="colorCode">图形颜色</param>
        /// <param name="typeCode"></param>
        public void SetSubjectColor(string colorCode, OperateSetSubjectColor typeCode)
        {
            if (CurChecked == null) return;
            IntPtr buf;
            int len;
            // The colour code's character count is passed as its length; the type code chooses
            // which part of the subject gets the colour.
            CxImageExport.SetSubjectColor(PCtx, _subjectId, colorCode, colorCode.Length, (int)typeCode, out buf, out len);
            if (!CheckReturnJson(buf, len)) return;
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 设置思维导图背景
        /// </summary>
        /// <param name="brush">背景颜色</param>
        public void SetWallPaperBackground(Brush brush)
        {
            // Keeps the current wallpaper image path and switches only the colour, always with
            // tile style.
            var filePath = NewMindMap.wallPaper != null ? NewMindMap.wallPaper.wallPaperPath : "";
            SetWallPaperBackground(WallPaperOperation.SetWallColor, WallPaperStyle.Tile, filePath, brush);
        }

        /// <summary>
        /// 设置思维导图背景
        /// </summary>
        /// <param name="operation">思维导图操作类型</param>
        /// <param name="style">壁纸样式</param>
        /// <param name="filePath">背景文件路径</param>
        /// <param name="brush">背景色</param>
        private void SetWallPaperBackground(WallPaperOperation operation, WallPaperStyle style, string filePath, Brush brush)
        {
            int length;
            IntPtr buff;
            //背景颜色
            var colorBrush = brush as SolidColorBrush;
            // Only solid colour brushes are accepted; other brushes return without a call.
            if (colorBrush == null) return;

            // Alpha is dropped and the colour becomes an HTML code. For example, R=255, G=0, B=0
            // gives #FF0000.
            var colorCode = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(
                colorBrush.Color.R, colorBrush.Color.G, colorBrush.Color.B));

            // The result code and the returned JSON must both pass before the map is marked
            // changed and redrawn.
            int resultCode = CxImageExport.SetWallPaperBackground(PCtx, (int)operation, filePath, (int)style,
                colorCode,
                out buff, out length);
            if (resultCode < 1 || !CheckReturnJson(buff, length)) return;
            IsChanged = true;

            GetAllSubject();
        }
        #endregion

        #region 图形操作
        /// <summary>
        /// 图形操作
        /// </summary>
        /// <param name="operate">操作</param>
        /// <param name="subjectOperator">图形内容</param>
        public void OperationSubject(OperateStates operate, Subject subjectOperator = null)
        {
            if (PCtx == IntPtr.Zero) return;
            var op = (int)operate;
            int subjectId;
            IntPtr buf;
            int len;

            // Operations 8 and 9 use the stored _subjectId and need no selected checkbox; all
            // other operations use the given subject, or the selected checkbox's subject.
            if (op == 8 || op == 9)
            {
                subjectId = _subjectId;
            }
            else
            {
                if (subjectOperator != null)
                {
                    subjectId = subjectOperator.SubjectID;
                }
                else
                {
                    if (CurChecked == null) return;
                    var subject = CurChecked.DataContext as Subject;
                    if (subject == null) return;
                    subjectId = subject.SubjectID;
                }
            }

            int resultCode = CxImageExport.OperationSubject(PCtx, subjectId, op, out buf, out len);
            if (resultCode < 1 || !CheckReturnJson(buf, len)) return;

            // Only operation codes up to 5 mark the map as changed; higher codes redraw without
            // changing IsChanged.
            if (op <= 5)
            {
                IsChanged = true;
            }
            GetAllSubject();

            // After operation 1, the view scrolls to whichever subject the map now reports as
            // selected.
            if (1 == op)
            {
                GetcurChildSubject();
            }
        }

        /// <summary>
        /// 获取当前子图形
        /// </summary>
        public void GetcurChildSubject()
        {
            IntPtr buf;
            int len;
            // Reads the full map again to find CurSelectedSubId, then scrolls horizontally to 700
            // units left of that subject's BaseX. For example, BaseX 1000 gives offset 300.
            int resultCode = CxImageExport.GetAllSubjectsJsonInfo(PCtx, out buf, out len);
            if (resultCode < 1) return;
            var jsonString = IntPtrUtils.IntPtrToString(buf, len);
            var model = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject<NewMindMapResp>(jsonString);
            var curID = model.CurSelectedSubId;
            for (int i = 0; i < model.subjectList.Count; i++)
            {
                if (curID == model.subjectList[i].SubjectID)
                {
                    svMap.ScrollToHorizontalOffset(model.subjectList[i].BaseX - 700);
                }
            }
        }

        /// <summary>
        /// 获取所有图形
        /// </summary>
        public void GetAllSubject()
        {
            IntPtr buf;
            int len;
            int resultCode = CxImageExport.GetAllSubjectsJsonInfo(PCtx, out buf, out len);
            // A failed read leaves the list, selection and drawing as they were.
            if (resultCode < 1) return;
            var jsonString = IntPtrUtils.IntPtrToString(buf, len);
            NewMindMapResp model = null;
            try
            {
                // Parse errors are logged and drawing is skipped; the subject list keeps its old
                // value.
                model = jsonString.JsonToObject<NewMindMapResp>();
            }
            catch (Exception err)
            {
                Log.Write(Log.LogType.Error, err.StackTrace, "刷新思维导图界面失败", "");
            }
            if (model == null) return;
            // While _isRefresh is set by SetStudentsResult, the model's own selection does not
            // overwrite _subjectId, so answer refreshes keep the user's selection.
            if (!_isRefresh)
                _subjectId = model.CurSelectedSubId;


            // The list is stored before NewMindMap is assigned, because the redraw started by that
            // assignment reads _subjectList.
            _subjectList = model.subjectList;


            foreach (var subject in model.subjectList)
            {
                if (subject.figureAttachments != null)
                {
                    foreach (var figureAttachmentInfo in subject.figureAttachments)
                    {
                        // Local attachments (type 0) resolve against _dataDir with forward slashes
                        // turned into backslashes. For example, Attachments/Image/a.png becomes
                        // _dataDir plus Attachments\Image\a.png. Other types use remoteUrl if
                        // present, otherwise localUrl, through ServerUriService.
                        if (figureAttachmentInfo.figureAttachmentType == 0)
                        {
                            figureAttachmentInfo.ImageUrl = _dataDir + figureAttachmentInfo.localUrl.Replace("/", "\\");
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(figureAttachmentInfo.remoteUrl))
                            {
                                figureAttachmentInfo.ImageUrl = ServerUriService.GetServerUriByRelativePathOrFileId(figureAttachmentInfo.remoteUrl);
                            }
                            else if (!string.IsNullOrEmpty(figureAttachmentInfo.localUrl))
                            {
                                figureAttachmentInfo.ImageUrl = ServerUriService.GetServerUriByRelativePathOrFileId(figureAttachmentInfo.localUrl);
                            }
                        }
                    }
                }
            }

            // This assignment fires OnMindMapChanged, which calls LoadMap unless an import is
            // running.
            NewMindMap = model;
            MmToolbar.ScaleValue = model.ZoomRatio;
            // Expand-all is enabled when any subject has state 0, and collapse-all when any has
            // state 1; the token checkbox in DrawControls shows state 1 as checked.
            MmToolbar.ExpanderAllCanExecute = model.subjectList.Any(o => o.state.Equals("0"));
            MmToolbar.CollapsedAllCanExecute = model.subjectList.Any(o => o.state.Equals("1"));
        }

        /// <summary>
        /// 新建图形备注
        /// </summary>
        public void AddSubjectRemark()
        {
            if (CurChecked == null) return;
            RemarkShow(CurChecked.DataContext as Subject);
        }

        /// <summary>
        /// 删除图形备注
        /// </summary>
        public void DelRemark()
        {
            // Deletes the remark of the subject in _subjectId, even when CurChecked is null.
            ModifySubjectRemark(_subjectId, RemarkOperateType.Delete, "");
        }

        /// <summary>
        /// 删除已导入
        /// </summary>
        /// <param name="subjectId"></param>
        public void DelImported(int subjectId)
        {
            // Each imported subject directly under subjectId is deleted with operation 5. The list
            // being enumerated is only replaced by the final GetAllSubject, so the deletions do
            // not disturb the loop. Failures are logged, but IsChanged is set anyway.
            foreach (var item in SubjectList.Where(s => s.IsImportedSub && s.FatherSubjectID == subjectId))
            {
                var deleteId = item.SubjectID;
                int resultCode;
                IntPtr buff;
                int length;
                resultCode = CxImageExport.OperationSubject(PCtx, deleteId, 5, out buff, out length);
                if (resultCode < 1 || !CheckReturnJson(buff, length))
                {
                    Log.Write(Log.LogType.Error, deleteId, "删除导入的思维导图失败", "");
                }
                IsChanged = true;
            }

            // The merge record for that subject is removed too, so its imported student ids are
            // forgotten.
            var mindMapMergedInfo =
                _mindMapMergedInfos.FirstOrDefault(m => m.SubjectId == subjectId.ToString());
            if (mindMapMergedInfo != null)
            {
                _mindMapMergedInfos.Remove(mindMapMergedInfo);
            }

            GetAllSubject();
        }

        /// <summary>
        /// 重置导入图形状态和背景色
        /// </summary>
        /// <param name="afterReset">操作之后的回调</param>
        public void ResetImportedSubStatusAndBkColor(Action<bool> afterReset)
        {
            // The flag and callback are stored before the call. On success, OnMindMapChanged calls
            // the callback with true once GetAllSubject assigns the new model; both failure paths
            // clear the flag and call it with false at once.
            _isResetingImportedSub = true;
            _afterReset = afterReset;
            if (PCtx == IntPtr.Zero)
            {
                _isResetingImportedSub = false;
                if (_afterReset != null) _afterReset(false);
                return;
            }
            IntPtr buff;
            int length;
            int resultCode = CxImageExport.ResetImportedSubStatusAndBkColor(PCtx, out buff, out length);
            if (resultCode < 1)
            {
                _isResetingImportedSub = false;
                if (_afterReset != null) _afterReset(false);
                return;
            }
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        ///修改图形备注按
        /// </summary>
        /// <param name="id">备注所属图形ID</param>
        /// <param name="opType">修改类型0新增、1删除、2修改</param>
        /// <param name="content">备注内容，“\r”字符替换“\r\n”</param>
        public void ModifySubjectRemark(int id, RemarkOperateType opType, string content)
        {
            int resultCode;
            IntPtr buff;
            int length;
            // The remark length is its byte count in Encoding.Default; the operation type chooses
            // add, delete or modify.
            resultCode = CxImageExport.ModifySubjectRemark(PCtx, id, content, Encoding.Default.GetByteCount(content),
                (int)opType, out buff, out length);
            if (resultCode < 1 && !CheckReturnJson(buff, length)) return;
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 添加图形附件
        /// </summary>
        /// <param name="opType">操作类型</param>
        /// <param name="id">图形id</param>
        /// <param name="filePath">附件类型</param>
        private void ModifySubjectFigureAttachment(int id, FigureAttachmentOperateType opType, string filePath = "")
        {
            string fileStr = "";
            if (opType != FigureAttachmentOperateType.Delete)
            {
                // Images are copied or downscaled into the image attachment folder under a new
                // GUID name, and the stored value is Attachments\Image\ followed by that name.
                // Other files pass their original path unchanged. Deleting sends an empty string.
                if (FileUtils.IsImage(filePath))
                {
                    fileStr = @"Attachments\Image\" + ScaleAndCompressImage(filePath,
                                  MindMapViewModel.CreateImageAttchmentsPath(_dataDir)).Replace(@"\", "/");
                }
                else
                {
                    fileStr = filePath;
                }
            }
            int resultCode;
            IntPtr buff;
            int length;
            resultCode = CxImageExport.ModifySubjectFigureAttachment(PCtx, id, fileStr, (int)opType, out buff, out length);
            if (resultCode < 1 && !CheckReturnJson(buff, length)) return;
            IsChanged = true;
            GetAllSubject();
        }
        #endregion


        #endregion

        #region 界面处理
        /// <summary>
        /// 绘制思维导图
        /// </summary>
        private void Draw()
        {
            ClearUI();
            // The canvas is the root subject's area plus 150 in each direction, and never less
            // than 150. For example, AreaWidth 800 gives a width of 950. _subjectList[0] is
            // treated as the root throughout Draw.
            IcMap.Width = _subjectList[0].AreaWidth + 150 > 0 ? _subjectList[0].AreaWidth + 150 : 150;
            IcMap.Height = _subjectList[0].AreaHeight + 150 > 0 ? _subjectList[0].AreaHeight + 150 : 150;
            // Every drawn position subtracts CanvasTopX and CanvasTopY, which turns map
            // coordinates into canvas coordinates; X starts 30 units left of the root.
            CanvasTopX = _subjectList[0].BaseX - 30;
            // Despite its name, maxY ends up as the smallest BaseY among visible subjects (isShow
            // 1).
            var maxY = _subjectList[0].BaseY;
            foreach (var item in _subjectList)
            {
                if (maxY > item.BaseY && item.isShow == "1")
                {
                    maxY = item.BaseY;
                }
            }
            // The area is centred vertically around the highest visible subject. For example, with
            // a smallest BaseY of 100, AreaHeight 400 and a canvas height of 550, CanvasTopY = 100
            // + 200 − 275 = 25.
            CanvasTopY = maxY + _subjectList[0].AreaHeight / 2 - IcMap.Height / 2;

            // Subjects are drawn from last to first, so the root is added last and ends up above
            // the others in the canvas order.
            for (int i = _subjectList.Count; i > 0; i--)
            {
                DrawControls(_subjectList[i - 1]);
            }

            //主图形选中
            SetSubjectSelect();

            // Expander tokens were only collected by DrawControls and are added here after all
            // subjects and lines, so they sit on top.
            foreach (var item in _cboTokenList)
            {
                IcMap.Children.Add(item);
            }

            DrawWallpaper();

            // During answer refreshes the final UpdateLayout is skipped.
            if (_isRefresh) return;

            IcMap.UpdateLayout();
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        private void DrawWallpaper()
        {
            // A non-null background makes the canvas take mouse hits on empty areas too, which a
            // null background would not.
            IcMap.Background = new SolidColorBrush(Color.FromArgb(0x01, 0x00, 0x00, 0x00));
            //主背景--壁纸背景遮罩
            this.Background = NewMindMap.BackgroundColor;
            if (NewMindMap.wallPaper != null && !string.IsNullOrEmpty(NewMindMap.wallPaper.wallPaperPath))
            {
                var filePath = _dataDir + NewMindMap.wallPaper.wallPaperPath;
                ImageSource imageSource = ImageHelper.GetImageSource(filePath);
                // Freezing the image source makes it unmodifiable, so the brushes below can share
                // it.
                imageSource.Freeze();

                switch (NewMindMap.wallPaper.PaperShowStyle)
                {
                    case WallPaperStyle.Tile:
                        // Each tile is the image's own size in absolute units, so the wallpaper
                        // repeats at its natural size.
                        Size size = ImageHelper.GetImageSize(filePath);
                        VisualBrush tileBrush = new VisualBrush
                        {
                            TileMode = TileMode.Tile,
                            Viewport = new Rect(0, 0, size.Width, size.Height),
                            ViewportUnits = BrushMappingMode.Absolute,
                            Visual = new Image { Source = imageSource }
                        };
                        GridMap.Background = tileBrush;
                        break;
                    case WallPaperStyle.Stretch:
                        ImageBrush unTileBrush = new ImageBrush(imageSource);
                        unTileBrush.Stretch = Stretch.Fill;
                        GridMap.Background = unTileBrush;
                        break;
                    // The last assignment wins, so the image keeps its natural size, and an
                    // ImageBrush centres it by default.
                    case WallPaperStyle.Center:
                        //居中
                        ImageBrush centerImageBrush = new ImageBrush(imageSource);
                        centerImageBrush.Stretch = Stretch.Fill;
                        centerImageBrush.Stretch = Stretch.None;
                        GridMap.Background = centerImageBrush;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Without a wallpaper, the map grid uses the same brush as the control's
                // background.
                GridMap.Background = this.Background;
            }
            GridMap.UpdateLayout();
            GridMain.UpdateLayout();
        }


        /// <summary>
        /// 清除痕迹
        /// </summary>
        private void ClearUI()
        {
            if (_cboList != null)
            {
                foreach (var subject in _cboList)
                {
                    subject.PreviewMouseLeftButtonDown -= CboOnMouseLeftButtonDown;
                    subject.MouseMove -= cbo_MouseMove;
                    subject.MouseLeftButtonUp -= CboOnMouseLeftButtonUp;
                }
                _cboList.Clear();
            }
            if (_cboTokenList != null)
            {
                foreach (var token in _cboTokenList)
                {
                    token.Click -= cboToken_Click;
                }
                _cboTokenList.Clear();
            }
            //清除Num
            var btnNum = VisualTreeUtils.GetChildObject<Button>(IcMap, "BtnNum");
            // The answer count button and the student name toggle are detached by name before the
            // canvas is cleared.
            if (btnNum != null)
            {
                btnNum.Click -= BtnNumOnClick;
            }

            var btnTbNum = VisualTreeUtils.GetChildObject<ToggleButton>(IcMap, "TbtnNamesToggle");
            if (btnTbNum != null)
            {
                btnTbNum.LostFocus -= TgBtnNamesOnLostFocus;
                btnTbNum.GotFocus -= TgBtnNamesOnGotFocus;
            }

            // Removes all subjects, lines, tokens, badges and the attachment toolbar, since they
            // all live in IcMap's children.
            IcMap.Children.Clear();

            //清除备注
            if (_remarkPanel != null && _remarkPanel.Parent != null)
            {
                // The remark panel sits in GridMap, not IcMap, so it is removed separately, with
                // its callbacks cleared.
                _remarkPanel.OnRemarkChanged = null;
                _remarkPanel.OnClosed = null;
                GridMap.Children.Remove(_remarkPanel);
            }
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="subject">图形实体</param>
        private void DrawControls(Subject subject)
        {
            if (subject == null) return;
            // A subject already drawn is skipped. Hidden subjects (isShow 0) draw nothing at all:
            // no lines, badge or token.
            if (GetCtrlById(subject.SubjectID) != null) return;

            if (subject.isShow == "0") return;

            Style style;
            switch (subject.frameStyle)
            {
                case "2":
                    style = TryFindResource("CbSubjectRect") as Style;
                    break;
                case "3":
                    style = TryFindResource("CbSubjectUnderLine") as Style;
                    break;
                case "4":
                    style = TryFindResource("CbSubjectDashedRect") as Style;
                    break;
                default:
                    style = TryFindResource("CbSubjectRoundedRect") as Style;
                    break;
            }

            // The font follows zoom only between 0.5 and 2; outside that range it stays 16. For
            // example, zoom 1.3 gives (0.3 / 0.15) × 1.1 + 16 = 18.2, zoom 0.5 gives about 12.33,
            // and zoom 2 about 23.33.
            double fontSize = 16.0;
            if (NewMindMap.ZoomRatio >= 0.5 && NewMindMap.ZoomRatio <= 2)
            {
                fontSize = (NewMindMap.ZoomRatio - 1.0) / ZoomRatio * 1.1 + 16;
            }

            var cbo = new CheckBox
            {
                Style = style,
                Content = subject.subjectCharacter.subjectContent,
                Width = subject.Width,
                Height = subject.Height,
                DataContext = subject,
                FontWeight = subject.subjectCharacter.IsBold,
                Foreground = subject.subjectCharacter.SubjectContentColor,
                Background = subject.SubjectBackColor,
                BorderBrush = subject.FrameColor,
                FontSize = fontSize,
                FontFamily = new FontFamily("新宋体")
            };
            if (subject.remark != null && !string.IsNullOrEmpty(subject.remark.remarkStr))
            {
                cbo.Uid = subject.remark.remarkStr;
            }
            if (subject.priority != null && !string.IsNullOrEmpty(subject.priority.priorityNum))
            {
                cbo.Tag = subject.priority.priorityNum;
            }
            //绘制
            InkCanvas.SetLeft(cbo, subject.BaseX - CanvasTopX);
            // Positions are map coordinates minus the canvas origin. For example, BaseX 130 with
            // CanvasTopX 100 puts the subject at left 30.
            InkCanvas.SetTop(cbo, subject.BaseY - CanvasTopY);

            //拖拽
            cbo.PreviewMouseLeftButtonDown += CboOnMouseLeftButtonDown;
            // The preview down handler selects and starts the click timer, move starts a drag, and
            // up ends it; ClearUI removes the same three handlers.
            cbo.MouseMove += cbo_MouseMove;
            cbo.MouseLeftButtonUp += CboOnMouseLeftButtonUp;

            //按钮
            _cboList.Add(cbo);
            // Kept in _cboList for selection, lookup by id and hit tests, and added to the canvas
            // at once.
            IcMap.Children.Add(cbo);

            // The count badge appears only on subjects that were not imported and whose id appears
            // in any student's answered list. It shows the total number of occurrences across all
            // results. For example, two students each listing this id give 2.
            if (_studentResults != null)
            {
                if (!subject.IsImportedSub)
                {
                    if (_studentResults.SelectMany(o => o.subjectList).Any(o => o == subject.SubjectID.ToString()))
                    {
                        // The subject id is carried in Tag so BtnNumOnClick can hand it to
                        // NumTipClick; the badge sits 25 units in from the right edge and 5 above
                        // the top.
                        var btnNum = new Button { Name = "BtnNum", Style = TryFindResource("BtnNumTip") as Style, Tag = subject.SubjectID, Content = _studentResults.SelectMany(o => o.subjectList).Count(o => int.Parse(o) == subject.SubjectID) };
                        InkCanvas.SetLeft(btnNum, subject.BaseX - CanvasTopX + subject.Width - 25);
                        InkCanvas.SetTop(btnNum, subject.BaseY - CanvasTopY - 5);
                        btnNum.Click += BtnNumOnClick;
                        IcMap.Children.Add(btnNum);
                    }
                }

            }


            //还是想写一个UserControl，但是tbcontent.Content绑定cbo.Content老是出问题，暂时只能这么写
            if (SubjectAnsweredStudeNames.ContainsKey(subject.SubjectID.ToString()))
            {

                // The label shows at most two names joined by a comma, plus "..." when there are
                // more. For example, A, B and C give "A,B..."; just A gives "A," which is trimmed
                // to "A".
                var originalStudents = "";
                var students = SubjectAnsweredStudeNames[subject.SubjectID.ToString()];

                var index = 0;
                foreach (var student in students)
                {
                    index++;
                    originalStudents += student;
                    if (index >= 2) break;
                    originalStudents += ",";
                }
                originalStudents = originalStudents.Trim(',', '，');
                if (students.Count > 2)
                {
                    originalStudents += "...";
                }
                // The tooltip lists every name, with the trailing comma cut off. The data context
                // wraps each name as a PushResultRsp for the toggle's template.
                var showStudents = string.Empty;
                var showStudentsDataContext = new ObservableCollection<PushResultRsp>();
                foreach (var id in students)
                {
                    showStudents += id;
                    showStudents += ",";
                    showStudentsDataContext.Add(new PushResultRsp { createUserName = id });
                }
                if (!string.IsNullOrEmpty(showStudents))
                {
                    showStudents = showStudents.Substring(0, showStudents.Length - 1);
                }
                // The toggle can only be opened when more than one student gave this answer.
                var tbtnNum = new ToggleButton
                {
                    Name = "TbtnNamesToggle",
                    Style = TryFindResource("BtnStudentsNew") as Style,
                    FontSize = cbo.FontSize - 4,
                    Content = originalStudents,
                    ToolTip = showStudents,
                    IsEnabled = showStudentsDataContext.Count > 1,
                    DataContext = showStudentsDataContext,
                };

                var left = subject.BaseX - CanvasTopX - 20;
                var top = subject.BaseY - CanvasTopY - 12;
                InkCanvas.SetLeft(tbtnNum, left);
                InkCanvas.SetTop(tbtnNum, top);
                // Z-index 1002 keeps the name badge above the subject it overlaps, placed 20 left
                // and 12 above its corner.
                Panel.SetZIndex(tbtnNum, 1002);

                IcMap.Children.Add(tbtnNum);
                tbtnNum.IsChecked = false;


                tbtnNum.LostFocus += TgBtnNamesOnLostFocus;
                tbtnNum.GotFocus += TgBtnNamesOnGotFocus;
                var bd = VisualTreeUtils.GetChildObject<Border>(tbtnNum, "BorderRoot");
                // The expanded name list starts collapsed; the focus handlers show and hide it.
                if (bd != null) bd.Visibility = Visibility.Collapsed;
            }


            //绘制连线
            DrawLine(subject.lineList, IcMap.Children, LineThickness);
            // Lines and arcs belonging to this subject are drawn right after it, so they are drawn
            // in the same order as the subjects.
            DrawArcLine(subject.arcLineList, IcMap.Children, LineThickness);

            // No token is made when either button coordinate is within 0.1 of zero.
            if (Math.Abs(subject.ButtonX - 0) < 0.1 || Math.Abs(subject.ButtonY - 0) < 0.1) return;



            // The token shows state 1 as checked, and clicking it sends expand or collapse for its
            // subject.
            CheckBox cb = new CheckBox
            {
                Background = NewMindMap.BackgroundColor,
                BorderBrush = subject.FrameColor,
                IsChecked = subject.state == "1",
                Style = TryFindResource("M_rdo02") as Style,
                DataContext = subject
            };

            InkCanvas.SetLeft(cb, subject.ButtonX - CanvasTopX - 5.5);
            InkCanvas.SetTop(cb, subject.ButtonY - CanvasTopY - 5.5);

            cb.Click += cboToken_Click;

            // The token is only collected here; Draw adds all tokens after every subject.
            _cboTokenList.Add(cb);
        }

        /// <summary>
        /// Showing the name list sends the stop-refresh message, so the answer refreshes that
        /// rebuild the canvas pause while it is open; losing focus sends the start message.
        /// </summary>
        private void TgBtnNamesOnGotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            var toggleButton = sender as ToggleButton;
            var border = VisualTreeUtils.GetChildObject<Border>(toggleButton, "BorderRoot");
            var bd = VisualTreeUtils.GetChildObject<Border>(toggleButton, "bd");

            if (border != null)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(MindMapMsg.MSG_STOPREFRESHANSWERRESULT);
                border.Visibility = Visibility.Visible;
                bd.Visibility = Visibility.Collapsed;
            }
        }

        private void TgBtnNamesOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            var toggleButton = sender as ToggleButton;
            var border = VisualTreeUtils.GetChildObject<Border>(toggleButton, "BorderRoot");
            var bd = VisualTreeUtils.GetChildObject<Border>(toggleButton, "bd");

            if (border != null)
            {

                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(MindMapMsg.MSG_STARTREFRESHANSWERRESULT);
                border.Visibility = Visibility.Collapsed;
                bd.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Passes the badge's subject id, as a string, to NumTipClick when a handler is set.
        /// </summary>
        private void BtnNumOnClick(object sender, RoutedEventArgs args)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var id = btn.Tag.ToString();
                if (NumTipClick != null) NumTipClick(id);
            }
        }

        /// <summary>
        /// 绘制含节点的连线
        /// </summary>
        /// <param name="lineList">连线集合</param>
        /// <param name="container">画布</param>
        /// <param name="lineThickness">边框宽度</param>
        private void DrawLine(ICollection<ConnectLine> lineList, UIElementCollection container, double lineThickness)
        {
            // Each line is shifted to canvas coordinates; isSolidLine 0 draws a 2-on, 2-off dash.
            if (lineList == null || lineList.Count < 1) return;
            foreach (var line in lineList)
            {
                var item = new Line
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    StrokeThickness = lineThickness,
                    Stroke = line.LineColor,
                    Tag = line.lineId,
                    X1 = line.StartPointX - CanvasTopX,
                    X2 = line.EndPointX - CanvasTopX,
                    Y1 = line.StartPointY - CanvasTopY,
                    Y2 = line.EndPointY - CanvasTopY
                };

                if (line.isSolidLine.Equals("0"))
                {
                    item.StrokeDashArray = new DoubleCollection(new double[] { 2, 2 });
                }
                container.Add(item);
            }
        }

        /// <summary>
        /// 绘制弧形连线
        /// </summary>
        /// <param name="arcLineList">弧形线集合</param>
        /// <param name="container">画布</param>
        /// <param name="lineThickness">线宽</param>
        private void DrawArcLine(ICollection<ArcLine> arcLineList, UIElementCollection container, double lineThickness)
        {
            // Coordinates arrive as strings, and any that fail to parse become 0.
            if (arcLineList == null || arcLineList.Count < 1) return;
            var pathFigureCollection = new PathFigureCollection();
            foreach (var arcLine in arcLineList)
            {
                double x1;
                double.TryParse(arcLine.startPointX, out x1);
                double y1;
                double.TryParse(arcLine.startPointY, out y1);
                double x2;
                double.TryParse(arcLine.endPointX, out x2);
                double y2;
                double.TryParse(arcLine.endPointY, out y2);
                double x3;
                double.TryParse(arcLine.centerPointX, out x3);
                double y3;
                double.TryParse(arcLine.centerPointY, out y3);


                Point end = new Point(x2 - CanvasTopX, y2 - CanvasTopY);

                // The radius is the distance from start to centre. For example, start (0,0) and
                // centre (3,4) give radius 5. Each arc is a small counter-clockwise ArcSegment to
                // the end point.
                double radius = Math.Sqrt(Math.Pow((x3 - x1), 2) + Math.Pow((y3 - y1), 2));
                var size = new Size
                {
                    Width = radius,
                    Height = radius
                };

                var arcSegment = new ArcSegment(end, size, 0, false, SweepDirection.Counterclockwise, true);

                var pathSegmentCollection = new PathSegmentCollection { arcSegment };

                var pathFigure1 = new PathFigure { StartPoint = new Point(x1 - CanvasTopX, y1 - CanvasTopY), Segments = pathSegmentCollection };
                pathFigureCollection.Add(pathFigure1);
            }
            // All arcs of a subject share one Path and take the first arc's colour.
            var pathGeometry = new PathGeometry { Figures = pathFigureCollection };

            var path = new Path()
            {
                StrokeThickness = lineThickness,
                Data = pathGeometry,
                Stroke = arcLineList.First().ArcLineColor
            };

            container.Add(path);
        }
        #endregion

        #region Token图形事件

        /// <summary>
        /// 字节按钮点击事件（右边小圆）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboToken_Click(object sender, RoutedEventArgs e)
        {
            // The checked state after the click picks Expander or Collapsed for the token's
            // subject, not for the selected one.
            var cb = sender as CheckBox;
            if (cb == null) return;
            OperationSubject(cb.IsChecked == true ? OperateStates.Expander : OperateStates.Collapsed, cb.DataContext as Subject);
        }

        #endregion

        #region 自定义图形事件

        /// <summary>
        /// 自定义图形鼠标左键按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CboOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb == null) return;

            // Only one subject stays checked: any other checked checkbox is cleared before this
            // one is checked and made current.
            var cbtemp = _cboList.FirstOrDefault(o => (o.IsChecked == true) && !o.Equals(cb));
            if (cbtemp != null) cbtemp.IsChecked = false;

            cb.IsChecked = true;

            CurChecked = cb;

            //清除高亮层
            CavHighlightLayer.Children.Clear();

            // The press position in canvas coordinates is the reference for the 10-unit drag
            // threshold in cbo_MouseMove.
            _position = Mouse.GetPosition(IcMap);
            _canDrag = GetSubjectById(_subjectId).FatherSubjectID != 0 && _editable;

            // In merge mode only imported subjects can be dragged; otherwise the map must be
            // editable and the subject must have a parent (FatherSubjectID not 0).
            if (IsMergeEnvironment)
            {
                Subject subject = SubjectList.FirstOrDefault(s => s.SubjectID == _subjectId);
                _canDrag = subject != null && subject.IsImportedSub;
            }
            else
            {
                _canDrag = GetSubjectById(_subjectId).FatherSubjectID != 0 && _editable;
            }
            // Marking the preview event handled also stops the paired bubbling MouseLeftButtonDown
            // for this press.
            e.Handled = true;

            FrameworkElement element = (FrameworkElement)sender;
            //All mouse down should have one timer, so, if there is one already, we rather want to create another timer
            //每次点击时候都应该有个计数器,如果当前有则需要创建另外个计数器(双击和单击都执行单击的方法需要这样处理)
            if (e.ClickCount == 1)
            {
                // A single click starts a one-shot 300 ms System.Timers timer stored in the
                // element's Tag. A second click within that time stops it and opens the editor
                // instead, so remark and attachment clicks only act 300 ms later and only without
                // a double click. The Elapsed handler runs off the UI thread, hence the
                // Dispatcher.Invoke.
                Timer tim = new Timer(300) { AutoReset = false };
                tim.Elapsed += (o, ex) =>
                {
                    element.Dispatcher.Invoke((Action)(() =>
                    {
                        Timer t = (Timer)element.Tag;
                        t.Stop();
                        t.Dispose();

                        //留言、附件的点击时间在OnMouseDownChange中进行控制
                        var ctbtn = cb.Template.FindName("BtnRemark", cb) as Button;
                        // The remark button is hit-tested with the mouse position at the moment
                        // the timer fires, using the button's bounds, and it takes priority over
                        // attachment buttons.
                        if (ctbtn != null)
                        {
                            var p = Mouse.GetPosition(ctbtn);
                            if (p.X >= 0 && p.X <= ctbtn.ActualWidth && p.Y >= 0 && p.Y <= ctbtn.ActualHeight)
                            {
                                _canDrag = false;
                                e.Handled = true;
                                RemarkOnClick(ctbtn);
                                return;
                            }
                        }

                        // Each attachment button inside the template's list is tested the same
                        // way; the first hit opens the attachment toolbar for that subject.
                        var lb = cb.Template.FindName("LbAttachments", cb) as AiListBox;

                        if (lb != null && e.ClickCount == 1)
                        {
                            var items = VisualTreeUtils.GetChildObjects<Button>(lb);
                            if (items.Any())
                            {
                                foreach (var item in items)
                                {
                                    var p = Mouse.GetPosition(item);
                                    if (p.X >= 0 && p.X <= item.ActualWidth && p.Y >= 0 && p.Y <= item.ActualHeight)
                                    {
                                        _canDrag = false;
                                        e.Handled = true;
                                        AttachmentOnClick(((FrameworkElement)lb).DataContext as Subject, item);
                                        return;
                                    }
                                }
                            }
                        }
                    }));
                };
                tim.Start();
                element.Tag = tim;
            }

            // A double click opens the content editor when the map is editable, or in merge mode
            // when CanMergeChange allows it.
            if (e.ClickCount > 1)
            {
                Timer tim = element.Tag as Timer;

                if (tim != null)
                {
                    tim.Stop();
                    tim.Dispose();
                    if (Editable)
                    {
                        ShowSubjectContentEdit();
                    }
                    else
                    {
                        if (CanMergeChange())
                        {
                            ShowSubjectContentEdit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自定义图形拖动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbo_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _canDrag)
            {
                if (CurChecked == null) return;

                Point p = e.GetPosition(IcMap);
                // A drag starts once the pointer moves more than 10 units on either axis. For
                // example, a press at (100,100) and a move to (105,111) starts one.
                if ((Math.Abs(p.X - _position.X) > 10) || (Math.Abs(p.Y - _position.Y) > 10))
                {
                    _isDragging = true;
                    Shadow.Width = CurChecked.ActualWidth;
                    Shadow.Height = CurChecked.ActualHeight;
                    // The shadow paints a live VisualBrush of the subject and keeps the grab
                    // offset, so it follows the pointer at the point where it was grabbed.
                    Shadow.Fill = new VisualBrush(CurChecked);

                    _offset = e.GetPosition(CurChecked);

                    p.X -= _offset.X;
                    p.Y -= _offset.Y;
                    Canvas.SetLeft(Shadow, p.X);
                    Canvas.SetTop(Shadow, p.Y);
                    Shadow.Visibility = Visibility.Visible;
                    // Capturing the mouse on the shadow sends later moves and the release to the
                    // Shadow handlers; clearing _canDrag keeps this block from running again for
                    // the same press.
                    Mouse.Capture(Shadow);
                    _canDrag = false;

                    var callback = new EventHandler(DraggingTimerCallback);
                    // A new 100 ms background timer calls DraggingTimerCallback to preview the
                    // drop target while the drag lasts; the up handlers stop it.
                    _timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 100), DispatcherPriority.Background, callback, Dispatcher);
                    _timer.Start();
                }
            }
            else
            {
                // Any move without the left button, or without drag permission, cancels the
                // pending drag.
                _canDrag = false;
            }
        }

        /// <summary>
        /// 按住拖动按钮所执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void DraggingTimerCallback(object sender, EventArgs eventArgs)
        {
            //获取中央图形
            var parentCbo = _cboList.First(o =>
            {
                // The root is the subject with FatherSubjectID 0; its centre in canvas coordinates
                // is the origin for the drag positions sent below.
                var subject = o.DataContext as Subject;
                return subject != null && subject.FatherSubjectID == 0;
            });

            if (parentCbo == null) return;

            Point parentPoint = parentCbo.TranslatePoint(
                new Point { X = parentCbo.ActualWidth / 2, Y = parentCbo.ActualHeight / 2 }, IcMap);

            //计算鼠标点击位置相对于拖动的节点的位置
            var point = Shadow.TranslatePoint(new Point { X = -parentPoint.X, Y = -parentPoint.Y }, CavDragLayer);


            // Underline-framed subjects (style 3) use the shadow's bottom edge as the target Y;
            // other styles use its vertical middle.
            var toY = GetSubjectById(_subjectId).frameStyle.Equals("3")
                ? point.Y + CurChecked.ActualHeight
                : point.Y + CurChecked.ActualHeight / 2;

            IntPtr buff;
            int length;
            // Sends the pointer point (shadow plus grab offset) and the shadow's left edge at
            // target Y, all relative to the root's centre.
            var resultCode = CxImageExport.DraggingSubject(PCtx, _subjectId, (int)(point.X + _offset.X), (int)(point.Y + _offset.Y), (int)(point.X), (int)toY, out buff, out length);
            if (resultCode < 1 || !CheckReturnJson(buff, length))
                return;

            //清除选中的高亮痕迹
            var jsonResult = IntPtrUtils.IntPtrToString(buff, length);
            var newModel = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject<NewMindMapResp>(jsonResult);
            CavHighlightLayer.Children.Clear();
            // The first subject in the drag result is outlined 2 units outside its bounds, with
            // rounded corners only for frame style 1, and its lines and arcs are drawn at double
            // thickness on the highlight layer.
            var mindmap = newModel.subjectList[0];
            var border = new Border()
            {
                Width = mindmap.Width + 4,
                Height = mindmap.Height + 4,
                BorderThickness = new Thickness(2),
                BorderBrush = mindmap.FrameColor,
                CornerRadius = mindmap.frameStyle.Equals("1") ? new CornerRadius(5) : new CornerRadius(0),
            };
            Canvas.SetLeft(border, mindmap.BaseX - CanvasTopX - 2);
            Canvas.SetTop(border, mindmap.BaseY - CanvasTopY - 2);

            CavHighlightLayer.Children.Add(border);
            //绘制连线
            DrawLine(mindmap.lineList, CavHighlightLayer.Children, LineThickness * 2);
            DrawArcLine(mindmap.arcLineList, CavHighlightLayer.Children, LineThickness * 2);
        }

        /// <summary>
        /// 自定义图形鼠标左键抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mouseButtonEventArgs"></param>
        private void CboOnMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Reached when the button is released without a drag starting; it only stops the timer
            // and clears the highlight.
            _canDrag = false;
            _isDragging = false;

            Shadow.ReleaseMouseCapture();
            if (_timer != null)
            {
                _timer.Stop();
                CavHighlightLayer.Children.Clear();
            }
        }

        /// <summary>
        /// 拖动容器鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Shadow_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDragging && e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(GridMain);
                // While dragging within 30 units of an edge of GridMain, the view scrolls 3 units
                // per move. For example, with a width of 800, a pointer at X 780 scrolls right.
                if (p.X > GridMain.ActualWidth - 30)
                {
                    //右
                    svMap.ScrollToHorizontalOffset(svMap.HorizontalOffset + 3);
                }
                else if (p.X < 30)
                {
                    //左
                    svMap.ScrollToHorizontalOffset(svMap.HorizontalOffset - 3);
                }
                if (p.Y > GridMain.ActualHeight - 30)
                {
                    //下
                    svMap.ScrollToVerticalOffset(svMap.VerticalOffset + 3);
                }
                else if (p.Y < 30)
                {
                    //上
                    svMap.ScrollToVerticalOffset(svMap.VerticalOffset - 3);
                }

                // The shadow follows the pointer in drag-layer coordinates, minus the grab offset.
                p = e.GetPosition(CavDragLayer);
                p.X -= _offset.X;
                p.Y -= _offset.Y;
                Canvas.SetLeft(Shadow, p.X);
                Canvas.SetTop(Shadow, p.Y);
            }
            else
            {
                _isDragging = false;
                Shadow.ReleaseMouseCapture();
                Shadow.Visibility = Visibility.Collapsed;
                if (_timer != null)
                {
                    _timer.Stop();
                }

                CavHighlightLayer.Children.Clear();
            }
            // Every move over the shadow clears drag permission, so a new drag always needs a new
            // press on a subject.
            _canDrag = false;
        }

        /// <summary>
        /// 拖到容器鼠标抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Shadow_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Dropping ends the drag first: capture is released, the shadow hidden, the timer
            // stopped and the highlight cleared.
            _canDrag = false;
            _isDragging = false;
            Shadow.ReleaseMouseCapture();
            Shadow.Visibility = Visibility.Collapsed;
            if (_timer != null)
            {
                _timer.Stop();
            }
            CavHighlightLayer.Children.Clear();

            IntPtr buff;
            int length;
            // The drop is committed for _subjectId; only a successful result marks the map changed
            // and redraws it.
            var resultCode = CxImageExport.DragAndMergeSubject(PCtx, _subjectId, out buff, out length);
            if (resultCode < 1 || !CheckReturnJson(buff, length))
                return;

            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 附件点击事件
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="ctrl"></param>
        private void AttachmentOnClick(Subject subject, Button ctrl)
        {

            var figureAttachment = ctrl.DataContext as FigureAttachmentInfo;
            if (figureAttachment == null) return;

            if (_attToolbar != null)
            {
                _attToolbar.OnZoomIn = null;
                _attToolbar.OnDelete = null;
                _attToolbar.OnEdit = null;
                IcMap.Children.Remove(_attToolbar);
            }
            // Any previous toolbar is detached and removed, so only one exists at a time; it can
            // edit when the map is editable or CanMergeChange allows it.
            _attToolbar = new AttachmentToolbar
            {
                DataContext = figureAttachment,
                Editable = Editable||CanMergeChange()
            };
            _attToolbar.OnZoomIn += (object obj) =>
            {
                if (OnShowAttachment != null)
                {
                    IcMap.Children.Remove(_attToolbar);
                    OnShowAttachment(figureAttachment, _dataDir);
                }
            };

            // Permission is checked again when delete is clicked, by the merge rule in merge mode
            // and by Editable otherwise.
            _attToolbar.OnDelete += (object obj) =>
            {
                if (IsMergeEnvironment && !CanMergeChange())
                {
                    return;
                }
                else if (!IsMergeEnvironment && !Editable)
                {
                    return;
                }
                IcMap.Children.Remove(_attToolbar);
                DelSubjectAttchment(figureAttachment);
            };

            // The toolbar removes itself when the mouse leaves it.
            _attToolbar.MouseLeave += (sender, args) => IcMap.Children.Remove(_attToolbar);

            var cb = _cboList.First(o =>
            {
                var subject1 = o.DataContext as Subject;
                return subject1 != null && subject1.SubjectID == subject.SubjectID;
            });

            // Placed just below the subject, 100 units left of its right edge, with Z-index 10001
            // so it sits above everything else on the canvas.
            var left = subject.BaseX - CanvasTopX + cb.ActualWidth - 100;
            InkCanvas.SetLeft(_attToolbar, left);
            var top = subject.BaseY - CanvasTopY + cb.ActualHeight;
            InkCanvas.SetTop(_attToolbar, top);
            Panel.SetZIndex(_attToolbar, 10001);

            IcMap.Children.Add(_attToolbar);
        }
        #endregion

        #region 备注
        /// <summary>
        /// 备注点击事件
        /// </summary>
        /// <param name="sender"></param>
        private void RemarkOnClick(object sender)
        {
            var remarkBtn = sender as Button;
            if (remarkBtn == null) return;
            var subject = remarkBtn.DataContext as Subject;
            if (subject == null) return;
            // Selecting through the remark button sets _subjectId directly, and SetSubjectSelect
            // turns that into CurChecked before the panel opens.
            _subjectId = subject.SubjectID;
            SetSubjectSelect();
            RemarkShow(subject);
        }

        /// <summary>
        /// 显示备注控件
        /// </summary>
        /// <param name="subject">图形</param>
        private void RemarkShow(Subject subject)
        {
            var cbo = _cboList.FirstOrDefault(o => (o.DataContext as Subject) == subject);
            if (cbo == null) return;

            // The panel lives in GridMap, so the subject's position is converted to GridMap
            // coordinates and the panel is put just to its right.
            var p = cbo.TranslatePoint(new Point(0, 0), GridMap);

            if (_remarkPanel != null && _remarkPanel.Parent != null)
            {
                GridMap.Children.Remove(_remarkPanel);
            }
            _remarkPanel = new RemarkPanel
            {
                Remark = subject.remark.remarkStr,
                DataContext = subject,
                Margin = new Thickness { Left = p.X + cbo.ActualWidth, Top = p.Y },
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                BelongSubjectId = subject.SubjectID,
            };
            Subject subject2 = SubjectList.FirstOrDefault(s => s.SubjectID == subject.SubjectID);


            // The remark can be edited when the map is editable, or in merge mode when the subject
            // is imported; IsModifySubject mirrors that.
            _remarkPanel.Editable = Editable || (!Editable && IsMergeEnvironment && subject2 != null && subject2.IsImportedSub);


            IsModifySubject = _remarkPanel.Editable;

            _remarkPanel.OnRemarkChanged += OnRemarkChanged;

            _remarkPanel.OnClosed += () =>
            {
                IsModifySubject = false;
                GridMap.Children.Remove(_remarkPanel);
            };
            GridMap.Children.Add(_remarkPanel);
            //需要重新绘制一下，否则界面无法刷新
            UpdateLayout();
            // After layout, if the selected subject plus the panel would reach past the viewport's
            // right or bottom, the view scrolls by the subject and panel sizes.
            var left = InkCanvas.GetLeft(CurChecked) - svMap.ContentHorizontalOffset;
            var top = InkCanvas.GetTop(CurChecked) - svMap.ContentVerticalOffset;
            if (left > (svMap.ActualWidth - CurChecked.ActualWidth - _remarkPanel.ActualWidth))
            {
                svMap.ScrollToRightEnd();
                svMap.ScrollToHorizontalOffset(left + CurChecked.ActualWidth + _remarkPanel.ActualWidth);
            }
            if (top > (svMap.ActualHeight - CurChecked.ActualHeight - _remarkPanel.ActualHeight))
            {
                svMap.ScrollToVerticalOffset(svMap.ActualHeight + CurChecked.ActualHeight + _remarkPanel.ActualHeight);
            }

        }

        private void OnRemarkChanged(RemarkPanel remarkPanel, string newValue)
        {
            // Saves the panel's text as a Modify on the panel's own subject, which refreshes the
            // map.
            var subject = remarkPanel.DataContext as Subject;
            if (subject == null) return;
            ModifySubjectRemark(subject.SubjectID, RemarkOperateType.Modify, newValue);
            IsModifySubject = false;
        }

        #endregion

        #region ChangeSubjectContent

        private void TbSubjectContent_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return appends a new line at the end of the text and moves the caret to the end,
            // wherever the caret was.
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    textBox.Text += Environment.NewLine;
                    textBox.Select(textBox.Text.Length, 0);

                }
            }
        }

        private void SubjectChangeOnClick(object sender, RoutedEventArgs e)
        {
            ChangeContent();
        }

        private void SubjectChangeCanceledOnClick(object sender, RoutedEventArgs e)
        {
            HideSubjectContentEdit();
            CurChecked.IsChecked = true;
            IsModifySubject = false;
        }

        private void ChangeContent()
        {
            // Blank or whitespace-only text shows a message, in the main or popup style depending
            // on the environment, and leaves the editor open.
            if (string.IsNullOrEmpty(ItbSubjectContent.Text.Trim()))
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Other)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.MindMap_EmptySubjectContent, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Main);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.MindMap_EmptySubjectContent, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Popup);
                }
                return;
            }
            HideSubjectContentEdit();
            // Only trailing whitespace is trimmed; leading spaces are kept.
            ChangeSubjectContent(ItbSubjectContent.Text.TrimEnd());
            IsModifySubject = false;
        }

        /// <summary>
        /// 显示图形编辑控件
        /// </summary>
        public void ShowSubjectContentEdit()
        {
            if (CurChecked == null) return;
            IsModifySubject = true;
            BdContent.Visibility = Visibility.Visible;

            // A subject still showing the placeholder opens with an empty editor.
            if (CurChecked.Content as string == DefSubjectContent)
            {
                ItbSubjectContent.Text = string.Empty;
            }
            else
            {
                ItbSubjectContent.Text = CurChecked.Content as string;
            }

            // Focus is set at background priority, after the editor has been made visible and laid
            // out, since WPF cannot focus an element that is not yet visible.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                Keyboard.Focus(ItbSubjectContent);
            }));
        }

        /// <summary>
        /// 隐藏图形按钮编辑控件
        /// </summary>
        private void HideSubjectContentEdit()
        {
            // Hidden rather than Collapsed matters: DeleteSubject only acts when the editor is
            // exactly Hidden.
            BdContent.Visibility = Visibility.Hidden;
        }
        #endregion

        #region 快捷键和toolbar事件

        /// <summary>
        /// 删除图形
        /// </summary>
        public void DeleteSubject()
        {
            if (Editable)
            {
                // Deleting needs an editable map, a hidden content editor and no remark panel in
                // the tree, so the Delete key does not remove a subject while text is being
                // edited.
                if (BdContent.Visibility == Visibility.Hidden)
                {
                    if (_remarkPanel == null || (_remarkPanel != null && _remarkPanel.Parent == null))
                        OperationSubject(OperateStates.DelNode);
                }
            }
        }




        private void ExpanderAllExecuted() { OperationSubject(OperateStates.ExpanderAll); }

        private void CollapsedAllExecuted() { OperationSubject(OperateStates.CollapsedAll); }

        private void ZoomOutExecuted(double ratio)
        {
            ZoomChanged((float)ratio);
        }

        private void ZoomNormalExecuted()
        {
            // Normal zoom is 1; with ZoomChanged's 0.01 tolerance nothing happens when the map is
            // already there.
            ZoomChanged(1);
        }

        private void ZoomInExecuted(double ratio)
        {
            ZoomChanged((float)ratio);
        }
        #endregion

        #region 图片操作

        /// <summary>
        /// 添加图形附件校验
        /// </summary>
        /// <returns>验证是否通过</returns>
        public bool CheckAttachment()
        {
            // True when the selected checkbox carries a Subject; it reads CurChecked without a
            // null check.
            return CurChecked.DataContext is Subject;
        }
        /// <summary>
        /// 添加图形附件
        /// </summary>
        public void AddSubjectAttchment(Subject subject = null, bool isChangeMode = false)
        {
            // The explicit subject wins over the selection; with neither, nothing happens.
            if (subject == null && CurChecked == null) return;
            Subject curSubject;
            if (subject == null)
            {
                curSubject = CurChecked.DataContext as Subject;
            }
            else
            {
                curSubject = subject;
            }

            if (curSubject == null) return;

            //遍历所有扩展名
            string[] files = SuppotFileTypes.Select(ext => @"*." + ext).ToArray();
            // The filter shows the same pattern list as label and filter. For example,
            // "(*.txt;*.doc;...)|*.txt;*.doc;...". Only the first selected file is used.
            var fileStr = string.Join(";", files);
            var collection = CommonDlgUtils.SelectFile(string.Format("({0})|{1}", fileStr, fileStr), isChangeMode ? LanguageFactory.LanguageKeys.MindMap_ChangeAttachment : GlobalLanguageFactory.LanguageKeys.GlobalLanguage_SelectAccessories);
            var filePath = string.Empty;
            if (collection.Any())
            {
                filePath = collection[0];
            }
            if (string.IsNullOrEmpty(filePath)) return;

            var opType = FigureAttachmentOperateType.Add;
            // A subject that already has a single attachment has it replaced: the operation
            // becomes Modify, and the old file is deleted from the data folder first.
            if (curSubject.figureAttachment != null && !string.IsNullOrEmpty(curSubject.figureAttachment.figureStr))
            {
                opType = FigureAttachmentOperateType.Modify;
                var oldFilePath = _dataDir + curSubject.figureAttachment.figureStr;
                if (File.Exists(oldFilePath))
                {
                    FileUtils.DeleteFile(oldFilePath);
                }
            }
            ModifySubjectFigureAttachment(curSubject.SubjectID, opType, filePath);
        }

        /// <summary>
        /// 删除图形附件
        /// </summary>
        public void DelSubjectAttchment(FigureAttachmentInfo figureAttachmentInfo)
        {
            // Deletes from the selected subject, after the user confirms, in the popup or main
            // style depending on the environment.
            if (CurChecked == null) return;
            var subject = CurChecked.DataContext as Subject;
            if (subject == null || figureAttachmentInfo == null) return;
            ShowModes show = ShowModes.Popup;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Other)
            {
                show = ShowModes.Main;
            }
            if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.MindMap_MakesuerDeleteAttach, MsgButton.OkCancel, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, show) == MsgResult.Cancel)
            { return; }
            int resultCode;
            IntPtr buff;
            int length;
            // The attachment is matched by its contentId.
            resultCode = CxImageExport.DeleteSubjectFigureAttachment(PCtx, subject.SubjectID, figureAttachmentInfo.contentId, out buff, out length);
            if (resultCode < 1 && !CheckReturnJson(buff, length)) return;
            IsChanged = true;
            GetAllSubject();
        }
        #endregion


        /// <summary>
        /// 当前思维导图属性变化事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnMindMapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The dependency property callback is static, so the instance comes from d; a null map
            // is ignored.
            var win = d as MindMap;
            if (win == null) return;
            if (win.NewMindMap == null) return;
            // Redrawing is skipped while an import is running, so the merge loop in DoImport does
            // not redraw for every file.
            DispatcherUtils.Invoke(() =>
            {
                if (!win.IsImporting)
                    win.LoadMap();
            });

            //导入图形重置状态后的回调
            if (win._isResetingImportedSub)
            {
                // Finishes ResetImportedSubStatusAndBkColor: the refreshed model has arrived, so
                // the pending callback receives true once and the flag is cleared.
                win._isResetingImportedSub = false;
                if (win._afterReset != null) win._afterReset(true);
            }
        }

        /// <summary>
        /// 绘制当前思维导图
        /// </summary>
        public void LoadMap()
        {

            // The lock keeps one Draw from running inside another; the control then takes focus.
            lock (_lockObj)
            {
                Draw();
                Focus();
            }



        }

        #region 思维导图移动事件
        /// <summary>
        /// 思维导图按下鼠标左键移动方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridMap_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging empty map space pans the view; the start point is in viewer coordinates and
            // the grid captures the mouse.
            _isMapMouseDown = true;
            _point = e.GetPosition(svMap);
            GridMap.CaptureMouse();
        }

        /// <summary>
        /// 思维导图鼠标移动方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridMap_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMapMouseDown) return;

            // Leaving the viewport ends the pan, but this last move still scrolls.
            var now = e.GetPosition(svMap);
            if (now.X < 0 || now.Y < 0 || now.X > svMap.ActualWidth || now.Y > svMap.ActualHeight)
            {
                _isMapMouseDown = false;
                IcMap.ReleaseMouseCapture();
            }

            // The view scrolls by the pointer's movement in the opposite direction. For example,
            // moving from (200,200) to (180,210) scrolls vertically by −10 and horizontally by
            // +20.
            double offset = svMap.VerticalOffset + (_point.Y - now.Y);
            svMap.ScrollToVerticalOffset(offset);
            offset = svMap.HorizontalOffset + (_point.X - now.X);
            svMap.ScrollToHorizontalOffset(offset);
            _point = now;
        }

        /// <summary>
        /// 思维导图鼠标抬起方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridMap_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMapMouseDown = false;
            GridMap.ReleaseMouseCapture();
        }
        #endregion

        /// <summary>
        /// 设置图形选中效果
        /// </summary>
        private void SetSubjectSelect()
        {
            // With a single subject it is selected automatically; otherwise _subjectId picks the
            // checkbox, and -1 selects nothing.
            if (_cboList.Count < 1) return;
            if (_subjectList.Count == 1)
            {
                //只有一个,默认选中
                _cboList[0].IsChecked = true;
                var subject = _cboList[0].DataContext as Subject;
                if (subject != null)
                    _subjectId = subject.SubjectID;
                CurChecked = _cboList[0];
            }
            else if (_subjectId != -1)
            {
                // CurChecked can end up null here if the id has no drawn checkbox, for example a
                // hidden subject.
                CurChecked = GetCtrlById(_subjectId);
                if (CurChecked != null) CurChecked.IsChecked = true;
            }
            else
            {
                CurChecked = null;
            }

            //跳转到图形的位置
            if (CurChecked != null)
            {
                // Scrolls the selection into view: an offset of about zero goes to the start, a
                // negative offset scrolls to the subject's canvas position, and a subject past the
                // viewport scrolls by its offset plus its width or height.
                var left = InkCanvas.GetLeft(CurChecked) - svMap.ContentHorizontalOffset;
                var top = InkCanvas.GetTop(CurChecked) - svMap.ContentVerticalOffset;
                if (Math.Abs(left - 0) < 0.5)
                {
                    svMap.ScrollToLeftEnd();
                }
                else
                {
                    if (left < 0) svMap.ScrollToHorizontalOffset(InkCanvas.GetLeft(CurChecked));
                    if (left > (svMap.ActualWidth - CurChecked.Width)) svMap.ScrollToHorizontalOffset(left + CurChecked.Width);
                }
                if (Math.Abs(top - 0) < 0.5)
                {
                    svMap.ScrollToTop();
                }
                else
                {
                    if (top < 0) svMap.ScrollToVerticalOffset(InkCanvas.GetTop(CurChecked));
                    if (top > (svMap.ActualHeight - CurChecked.Height)) svMap.ScrollToVerticalOffset(top + CurChecked.Height);
                }
            }
        }

        /// <summary>
        /// 根据subjectId获取图形集对象
        /// </summary>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        private Subject GetSubjectById(int subjectId)
        {
            // Returns null for an empty list or an unknown id.
            if (_subjectList == null || _subjectList.Count < 1) return null;
            return _subjectList.FirstOrDefault(item => item.SubjectID.Equals(subjectId));
        }

        /// <summary>
        /// 根据subjectId获取UI控件对象
        /// </summary>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        private CheckBox GetCtrlById(int subjectId)
        {
            if (_cboList.Count < 1) return null;
            // Pairs each checkbox with its Subject and returns the first whose id matches, or
            // null.
            return (from cb in _cboList select new { t = cb, subject = cb.DataContext as Subject } into temp where temp.subject.SubjectID.Equals(subjectId) select temp.t).FirstOrDefault();
        }

        /// <summary>
        /// 校验思维导图操作是否成功
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private static bool CheckReturnJson(IntPtr pStr, int len)
        {
            // Success means the returned JSON parses and its resultCode is the string 0. Anything
            // else, including an exception from converting or parsing, is logged and gives false.
            try
            {
                var resultJson = IntPtrUtils.IntPtrToString(pStr, len);
                var model = MelroRex.LaunchUtils.JsonConvertUtils.JsonToObject<NewMindMapResp>(resultJson);
                if (model.serverResult.resultCode != "0")
                {
                    Log.Write(Log.LogType.Error, model.serverResult.resultMessage, "CheckReturnJson", "");
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.ToString(), "CheckReturnJson", "");
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取字体大小
        /// </summary>
        private void GetFonSize()
        {
            // The measured half width replaces the defaults, and full width is twice it. For
            // example, a half width of 8 gives 16.
            _inFontHalfWidth = IntPtrUtils.GetHalfWidth();
            _inFontFullWidth = _inFontHalfWidth * 2;
            _inFontFullHeight = IntPtrUtils.GetHeight();
        }

        /// <summary>
        /// 对图片进行压缩，大于1920*1200时压缩到1920*1200
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="targetDir"></param>
        /// <returns></returns>
        private string ScaleAndCompressImage(string filePath, string targetDir)
        {
            // The copy gets a new GUID name with the source's extension, so repeated adds of the
            // same file never overwrite each other.
            var newPath = System.Guid.NewGuid() + FileUtils.GetFileExt(filePath);

            if (!Directory.Exists(_dataDir))
            {
                Directory.CreateDirectory(_dataDir);
            }
            System.Drawing.Image img = System.Drawing.Image.FromFile(filePath);
            // Images larger than 1920 by 1200 on either side go through CompressImage; the source
            // is disposed first so it is free again. Smaller ones are copied as they are. For
            // example, 2400×1000 is compressed and 1920×1200 is copied.
            if (img.Width > MaxImageWidth || img.Height > MaxImageHeight)
            {
                img.Dispose();
                var imgType = ImageCompressUtils.GetImageType(FileUtils.GetFileExtNonePoint(filePath).ToLower());
                ImageCompressUtils.CompressImage(filePath, imgType, 2, MaxImageWidth, MaxImageHeight, targetDir + newPath);
            }
            else
            {
                FileUtils.Copy(filePath, targetDir + newPath);
            }
            return newPath;
        }

        /// <summary>
        /// 获取当前思维导图中图形附件相对路径
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> GetAllSubjectAttachments()
        {
            // Gathers absolute paths of local (type 0) attachments that resolve inside _dataDir;
            // remote ones are not packaged.
            List<string> pathList = new List<string>();
            foreach (var subject in _subjectList)
            {
                if (subject.figureAttachments != null)
                {
                    foreach (var figureAttachmentInfo in subject.figureAttachments)
                    {
                        if (figureAttachmentInfo.figureAttachmentType == 0)
                        {
                            var filePath = string.Format("{0}{1}", _dataDir, figureAttachmentInfo.localUrl);
                            if (IsUnderDataDir(filePath))
                            {
                                pathList.Add(filePath);
                            }
                        }
                    }
                }
            }
            return pathList;
        }

        /// <summary>
        /// 判断路径是否位于数据文件目录内
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsUnderDataDir(string path)
        {
            try
            {
                // Full paths resolve any .. segments before the comparison.
                var baseDir = System.IO.Path.GetFullPath(_dataDir);
                if (!baseDir.EndsWith("\\")) baseDir += "\\";
                var fullPath = System.IO.Path.GetFullPath(path);
                // The trailing backslash keeps sibling folders from matching. For example, with
                // C:\data\ as the base, C:\data2\x does not match. The comparison ignores case,
                // and paths that cannot be resolved give false.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SetStudentsResult(ObservableCollection<PushResultRsp> studentResults)
        {
            if (studentResults == null) return;
            // _isRefresh must be set before StudentResults, because the setter's GetAllSubject
            // reads it to keep the user's selection.
            _isRefresh = true;
            StudentResults = studentResults.ToList();


            // Rebuilds the list of answered subject ids with duplicates removed. For example,
            // results [1,2] and [2,3] give [1,2,3].
            AnsweredSubjectIds.Clear();
            //记录每个分支被哪些学生回答过
            foreach (var studentResult in studentResults)
            {
                foreach (var subId in studentResult.subjectList)
                {
                    //给每个AnsweredSubjectIds赋值
                    if (AnsweredSubjectIds.All(o =>
                    {
                        return o != subId;
                    }))
                    {
                        AnsweredSubjectIds.Add(subId);
                    }
                }
            }
        }
        /// <summary>
        /// 是否是合并环境中的非编辑状态且选中的是导入的思维导图
        /// </summary>
        /// <returns></returns>
        public bool CanMergeChange()
        {
            // True only in merge mode with a selection whose stored id points to an imported
            // subject.
            if (CurChecked == null) return false;
            if (!IsMergeEnvironment) return false;
            Subject subject = SubjectList.FirstOrDefault(s => s.SubjectID == _subjectId);
            return subject != null && subject.IsImportedSub;
        }



        #region 思维导图合并相关参数

        /// <summary>
        /// 是否重新刷新槽点回答结果
        /// </summary>
        private bool _isRefresh = false;

        /// <summary>
        /// 是合并作业还是资源汇总
        /// </summary>
        private bool _isMergeEnvironment;

        /// <summary>
        /// 是否已经导入和合并了思维导图（因为2次回调返回的时序问题所以抽出来）
        /// </summary>
        public bool IsImportAndMerged = false;

        /// <summary>
        /// 思维导图是否正在导入，避免回调方法的执行
        /// </summary>
        public bool IsImporting = false;

        /// <summary>
        /// 记录合并信息的类
        /// </summary>
        private readonly List<MindMapMergedInfo> _mindMapMergedInfos = new List<MindMapMergedInfo>();

        /// <summary>
        /// 合并时用到的字典，key为作业中对应的学生的ID，Subject包含除最主要的图形外的所有图形
        /// 原封不动的保留学生思维导图的subjectId，方便替换改变后的webpath（配合预览使用）
        /// </summary>
        public Dictionary<string, ObservableCollection<Subject>> OriginalStudentsSubjects = new Dictionary<string, ObservableCollection<Subject>>();


        /// <summary>
        /// 被学生回答过的图形ID
        /// </summary>
        public List<string> AnsweredSubjectIds = new List<string>();

        /// <summary>
        /// 合并时候回答过此节点的学生，用以作记录
        /// key-subject的ID；ｖａｌｕｅ学生回答过的集合
        /// </summary>
        public Dictionary<string, List<string>> SubjectAnsweredStudeNames =
            new Dictionary<string, List<string>>();

        #endregion
        #region 私有方法

        /// <summary>
        /// 检查当前主图形ＩＤ对应的所有的子孙节点，谁曾经存在或者谁曾经不存在同一个附件都
        /// 当做相同的ＩＤ，基于递归
        /// </summary>
        /// <param name="subject1"></param>
        /// <param name="subject2"></param>
        private bool CheckIsSameRemark(Subject subject1, Subject subject2)
        {
            //引用的同一个值//或都为Null的情况
            if (subject1 == null && subject2 == null) return true;
            //如果中间曾经发生过变化则产生不同
            if (subject1 == null) return false;
            // Two missing subjects, or two missing remarks, count as the same. A null remark text
            // equals whitespace-only text, and two non-empty texts match when equal after
            // trimming.
            if (subject2 == null) return false;
            //判断Remark都不为null时的情况
            if (subject1.remark == null && subject2.remark == null) return true;
            if (subject1.remark == null) return false;
            if (subject2.remark == null) return false;

            if (subject1.remark.remarkStr == null && subject2.remark.remarkStr == null) return true;
            if (subject1.remark.remarkStr == null)
            {
                //都为“”的情况
                if (string.IsNullOrEmpty(subject2.remark.remarkStr.Trim()))
                    return true;
                return false;
            }
            if (subject2.remark.remarkStr == null)
            {
                //都为“”的情况
                if (string.IsNullOrEmpty(subject1.remark.remarkStr.Trim()))
                    return true;
                return false;
            }
            if (!string.IsNullOrEmpty(subject1.remark.remarkStr)
                && !string.IsNullOrEmpty(subject2.remark.remarkStr)
                 && subject1.remark.remarkStr.Trim() == subject2.remark.remarkStr.Trim())
            {
                //其中一个为Null另外一个不为Null，或者其中有不为Null且不为“”的情况
                return true;
            }
            return false;
        }


        /// <summary>
        /// 检查当前主图形ＩＤ对应的所有的子孙节点的备注类型，谁曾经存在或者谁曾经不存在同一个附件都
        /// 当做相同的ＩＤ，基于递归
        /// </summary>
        /// <param name="subject1"></param>
        /// <param name="subject2"></param>
        private bool CheckIsSamefigureAttachments(Subject subject1, Subject subject2)
        {
            // Case 1: the first subject has only a single attachment string and an empty list. The
            // second must then list exactly one attachment whose localUrl equals that string.
            if (subject1.figureAttachment != null
                     && !string.IsNullOrEmpty(subject1.figureAttachment.figureStr)
                    && subject1.figureAttachments.IsEmpty())
            {
                //subjec1使用Shape中的附件
                if (subject2.figureAttachments.IsEmpty() || subject2.figureAttachments.Count != 1)
                {
                    return false;
                }
                else
                {
                    //第二个子图形使用Shape中的附件
                    if (subject1.figureAttachment.figureStr != subject2.figureAttachments[0].localUrl)
                    {
                        return false;
                    }
                    return true;
                }
            }
            //使用附件里的图形
            else if (!subject1.figureAttachments.IsEmpty())
            {
                // Case 2: both lists must have the same length and the same contentId at each
                // position, with null and empty treated alike. For example, [a,b] against [b,a]
                // does not match.
                if (!subject2.figureAttachments.IsEmpty())
                {
                    if (subject1.figureAttachments.Count != subject2.figureAttachments.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < subject1.figureAttachments.Count; i++)
                    {
                        var figure1ContentId = subject1.figureAttachments[i].contentId;
                        var figure2ContentId = subject2.figureAttachments[i].contentId;
                        if (string.IsNullOrEmpty(figure1ContentId))
                        {
                            if (!string.IsNullOrEmpty(figure2ContentId)) return false;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(figure2ContentId)) return false;
                            if (figure1ContentId != figure2ContentId) return false;
                        }
                    }
                    return true;
                }
                //第一个不为NULL至少包含一个，第二个为NULL
                else
                {
                    return false;
                }
            }
            //是否两个附件都为Null
            else
            {
                // Case 3: a subject with no attachments matches only a subject with an empty list.
                return subject2.figureAttachments.IsEmpty();
            }
        }

        /// <summary>
        /// 添加重复的答案（不去掉重复答案的思维导图使用）上一级图形内容不相同，那么他的子孙节点都不相同，实际上需要最后一个判断
        /// </summary>
        /// <param name="certainStuSubId">当前正在处理的学生的图形ＩＤ</param> 
        /// <param name="originalSubjectId">思维导图中相同的ｓｕｂｊｅｃｔ的ＩＤ</param>
        private void AddSubjectAnsweredStudentsNamesChild(string certainStuSubId, string originalSubjectId)
        {
            //一个学生的分支节点
            foreach (var certainStudSub in SubjectList.Where(o => o.FatherSubjectID.ToString() == certainStuSubId && o.IsImportedSub).ToList())
            {
                // For each imported child under the merged parent, every recorded student's
                // children of the original parent id are searched for the same trimmed text,
                // attachments and remark. Each match adds that student's name and original id.
                string strSubContent = certainStudSub.subjectCharacter.subjectContent.Trim();
                //每个分支将各自的作者写在字典中
                List<string> lstStuName = new List<string>();
                List<string> lstStuSubId = new List<string>();
                //其他学生的某个分支
                foreach (var key in OriginalStudentsSubjects.Keys)
                {
                    // Students missing from _studentResults are skipped, so their matches add no
                    // names.
                    PushResultRsp curStudent = _studentResults.FirstOrDefault(o => o.createUserId == key);
                    if (curStudent == null) continue;

                    string curStudnetName = curStudent.createUserName;
                    //是否存在相同的节点
                    var originalSubs = OriginalStudentsSubjects[key].Where(o => o.FatherSubjectID.ToString() == originalSubjectId).ToList();
                    //subject签名为原来ＳｕｂＩｄ配上答案内容
                    var maybeCSubject = originalSubs.Where(subject => subject.subjectCharacter.subjectContent.Trim() == strSubContent
                    &&
                    CheckIsSamefigureAttachments(subject, certainStudSub)
                    &&
                    CheckIsSameRemark(subject, certainStudSub));

                    foreach (var cSubject in maybeCSubject)
                    {
                        lstStuSubId.Add(cSubject.SubjectID.ToString());
                        lstStuName.Add(curStudnetName);
                    }
                }

                // Children are only examined further when more than one student matched. The
                // recursion pairs the merged child with each matching original id. For example,
                // "Cause" found under original id 12 for two students recurses into the merged
                // child's children with 12.
                if (lstStuName.Count > 1)
                {
                    foreach (var certaintSubjectId in lstStuSubId)
                    {
                        AddSubjectAnsweredStudentsNamesChild(certainStudSub.SubjectID.ToString(), certaintSubjectId);
                    }
                }

                // An earlier entry for this merged subject is replaced by the distinct names found
                // now.
                if (lstStuName.Count > 0)
                {
                    if (SubjectAnsweredStudeNames.ContainsKey(certainStudSub.SubjectID.ToString()))
                    {
                        SubjectAnsweredStudeNames.Remove(certainStudSub.SubjectID.ToString());
                    }
                    //去重
                    lstStuName = lstStuName.Distinct().ToList();
                    SubjectAnsweredStudeNames.Add(certainStudSub.SubjectID.ToString(), lstStuName);
                }

            }

        }

        /// <summary>
        /// 添加每个槽点回答过此节点的学生名字集合
        /// </summary>
        /// <param name="subjectId">原始ＳｕｂＩｄ</param>
        /// <param name="isDeleteRepeat">　是否去掉重复答案</param>
        public void AddSubjectAnsweredStudentsNames(string subjectId, bool isDeleteRepeat, string studendId)
        {
            // With duplicates removed, names are matched the same way as in the recursive helper,
            // starting with the first-level children under subjectId. subjectId serves as the
            // parent id both in the merged map and in the students' originals.
            if (isDeleteRepeat)
            {
                //一个学生的第一层分支
                foreach (var certainStudSub in SubjectList.Where(o => o.FatherSubjectID.ToString() == subjectId && o.IsImportedSub).ToList())
                {
                    string strSubContent = certainStudSub.subjectCharacter.subjectContent.Trim();
                    //每个分支将各自的作者写在字典中
                    List<string> lstStuName = new List<string>();
                    List<string> lstStuSubId = new List<string>();
                    //其他学生的某个分支，主要是检测是否存在相同的回答（以ＳｕｂＩｄ＋答案内容）
                    foreach (var key in OriginalStudentsSubjects.Keys)
                    {
                        PushResultRsp curStudent = _studentResults.FirstOrDefault(o => o.createUserId == key);
                        if (curStudent == null) continue;

                        string curStudnetName = curStudent.createUserName;
                        //是否存在相同的节点
                        var originalSubs = OriginalStudentsSubjects[key].Where(o => o.FatherSubjectID.ToString() == subjectId).ToList();
                        //subject的签名为原来ＳｕｂＩｄ配上答案内容
                        var maybeCSubject = originalSubs.Where(subject => subject.subjectCharacter.subjectContent.Trim() == strSubContent
                        && CheckIsSamefigureAttachments(subject, certainStudSub)
                        && CheckIsSameRemark(subject, certainStudSub));

                        foreach (var cSubject in maybeCSubject)
                        {
                            lstStuSubId.Add(cSubject.SubjectID.ToString());
                            lstStuName.Add(curStudnetName);
                        }
                    }

                    if (lstStuName.Count > 1)
                    {
                        foreach (var certaintSubjectId in lstStuSubId)
                        {
                            AddSubjectAnsweredStudentsNamesChild(certainStudSub.SubjectID.ToString(), certaintSubjectId);
                        }
                    }
                    if (lstStuName.Count > 0)
                    {
                        if (SubjectAnsweredStudeNames.ContainsKey(certainStudSub.SubjectID.ToString()))
                        {
                            SubjectAnsweredStudeNames.Remove(certainStudSub.SubjectID.ToString());
                        }
                        //去重
                        lstStuName = lstStuName.Distinct().ToList();
                        SubjectAnsweredStudeNames.Add(certainStudSub.SubjectID.ToString(), lstStuName);
                    }

                }
            }
            else
            {
                // Without duplicate removal, each imported first-level child is labelled only with
                // the importing student's name, and only if it has no entry yet.
                foreach (var certainStudSub in SubjectList.Where(o => o.FatherSubjectID.ToString() == subjectId && o.IsImportedSub).ToList())
                {
                    var authour = _studentResults.FirstOrDefault(o => o.createUserId == studendId);
                    if (authour != null)
                    {
                        var lstStuName = new List<string> { authour.createUserName };
                        if (!SubjectAnsweredStudeNames.ContainsKey(certainStudSub.SubjectID.ToString()))
                        {
                            SubjectAnsweredStudeNames.Add(certainStudSub.SubjectID.ToString(), lstStuName);
                        }
                    }
                }
            }
        }
        #endregion

        #region 导入方法
        public void ImportDisplayNameInit(string subjectId)
        {
            // Clearing the originals lets ImportOtherMindMap add the same student ids again in a
            // new merge round.
            OriginalStudentsSubjects.Clear();
        }

        /// <summary>
        /// 添加图形附件
        /// </summary>
        public void AddAttachment(Content content)
        {
            var subject = CurChecked.DataContext as Subject;
            if (subject == null) return;
            if (content == null) return;
            // Missing fields become empty strings before any call; a resource with the same
            // contentNo and subContentType already on the subject is refused with a message.
            string contentNo = string.IsNullOrEmpty(content.contentNo) ? "" : content.contentNo;
            string subContentType = string.IsNullOrEmpty(content.subContentType) ? "" : content.subContentType;
            //判断附件是否存在
            if (subject.figureAttachments != null && subject.figureAttachments.Any(f => f.contentNo == contentNo && f.subContentType == subContentType))
            {
                MsgBoxService.ShowMsg(GlobalLanguageFactory.GetStringByKey("MindMap_CantAddSameRes"), "", ShowModes.Popup);
                return;
            }

            string resourcesName = string.IsNullOrEmpty(content.resourcesName) ? "" : content.resourcesName;
            string contentId = string.IsNullOrEmpty(content.contentId) ? "" : content.contentId;
            string resourceVersion = string.IsNullOrEmpty(content.resourceVersion) ? "" : content.resourceVersion;
            string fileId = "";
            string fileSize = "";
            string fileMd5 = "";
            string format = "";
            string fileUrl = "";
            string isEncrypt = "";
            string contentKey = "";
            string isStreamFile = "";
            int length;
            IntPtr buff;
            if (content.fileList != null && content.fileList.Any())
            {
                // File details come from the first file entry whose type is 1; fileId is always
                // sent empty here.
                var file = content.fileList.FirstOrDefault(f => f.type == "1");
                if (file != null)
                {
                    fileSize = string.IsNullOrEmpty(file.size) ? "" : file.size;
                    fileMd5 = string.IsNullOrEmpty(file.fileMd5) ? "" : file.fileMd5;
                    format = string.IsNullOrEmpty(file.format) ? "" : file.format;
                    fileUrl = string.IsNullOrEmpty(file.localPath) ? "" : file.localPath;
                    isStreamFile = string.IsNullOrEmpty(file.isStreamFile) ? "" : file.isStreamFile;
                }
            }
            isEncrypt = string.IsNullOrEmpty(content.isEncrypt) ? "" : content.isEncrypt;
            contentKey = string.IsNullOrEmpty(content.contentKey) ? "" : content.contentKey;
            // Like the other attachment edits, success marks the map changed and redraws it.
            var resultCode = CxImageExport.AddSubjectFigureAttachment(PCtx, subject.SubjectID,
                contentId, resourcesName, contentNo,
                resourceVersion, fileId, fileSize, fileMd5, format, fileUrl, subContentType,
                isEncrypt, contentKey, isStreamFile, 1, out buff, out length);
            if (resultCode < 1 && !CheckReturnJson(buff, length))
                return;
            IsChanged = true;
            GetAllSubject();
        }

        /// <summary>
        /// 添加图形附件
        /// </summary>
        public void AddAttachment(resource resource)
        {
            var subject = CurChecked.DataContext as Subject;
            if (subject == null) return;
            if (resource == null) return;
            // Resources are refused when subContentType is empty or maps to HotType.Unknown.
            if (!string.IsNullOrEmpty(resource.subContentType))
            {
                if (BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType) == HotType.Unknown)
                {
                    MsgBoxService.ShowMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupport"), GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Popup);
                    return;
                }
            }
            else
            {
                MsgBoxService.ShowMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupport"), GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Popup);
                return;
            }
            // The resource code serves as contentNo for the duplicate check, and the resource
            // supplies every file field directly.
            string contentNo = string.IsNullOrEmpty(resource.resourceCode) ? "" : resource.resourceCode;
            string subContentType = string.IsNullOrEmpty(resource.subContentType) ? "" : resource.subContentType;
            //判断附件是否存在
            if (subject.figureAttachments != null && subject.figureAttachments.Any(f => f.contentNo == contentNo && f.subContentType == subContentType))
            {
                MsgBoxService.ShowMsg(GlobalLanguageFactory.GetStringByKey("MindMap_CantAddSameRes"), "", ShowModes.Popup);
                return;
            }

            string resourcesName = string.IsNullOrEmpty(resource.resourcesName) ? "" : resource.resourcesName;
            string contentId = string.IsNullOrEmpty(resource.resourcesId) ? "" : resource.resourcesId;
            string resourceVersion = string.IsNullOrEmpty(resource.resourceVersion) ? "" : resource.resourceVersion;
            string fileId = string.IsNullOrEmpty(resource.fileId) ? "" : resource.fileId;
            string fileSize = string.IsNullOrEmpty(resource.fileSize) ? "" : resource.fileSize;
            string fileMd5 = string.IsNullOrEmpty(resource.fileMd5) ? "" : resource.fileMd5;
            string format = string.IsNullOrEmpty(resource.format) ? "" : resource.format;
            string fileUrl = string.IsNullOrEmpty(resource.fileUrl) ? "" : resource.fileUrl;
            string isEncrypt = string.IsNullOrEmpty(resource.isEncrypt) ? "" : resource.isEncrypt;
            string contentKey = string.IsNullOrEmpty(resource.contentKey) ? "" : resource.contentKey;
            string isStreamFile = string.IsNullOrEmpty(resource.isStreamFile) ? "" : resource.isStreamFile;
            int length;
            IntPtr buff;


            var resultCode = CxImageExport.AddSubjectFigureAttachment(PCtx, subject.SubjectID,
                contentId, resourcesName, contentNo,
                resourceVersion, fileId, fileSize, fileMd5, format, fileUrl, subContentType,
                isEncrypt, contentKey, isStreamFile, 1, out buff, out length);
            if (resultCode < 1 && !CheckReturnJson(buff, length))
                return;
            IsChanged = true;
            GetAllSubject();
        }

        #endregion


        public bool GetAchievementPicture(string filePath)
        {
            // Renders GridMap to a PNG and reports whether the file exists afterwards; a file
            // already at that path also counts as success.
            ImageCompressUtils.SaveFrameworkElementToImage(GridMap, ImageCompressUtils.ImageType.Png, filePath);
            if (!File.Exists(filePath))
            {
                return false;
            }
            return true;
        }

        #region PropertyChanged   
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged only when someone is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            //销毁解析
            ReleaseMindMap();
            // After the context is released, the two outward callbacks are cleared and the toolbar
            // is disposed.
            OnShowAttachment = null;
            NumTipClick = null;
            MmToolbar.Dispose();
        }

    }
}
