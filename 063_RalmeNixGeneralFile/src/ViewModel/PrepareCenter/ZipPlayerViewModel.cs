/*
 * Lets the user browse the folders and files of a zip resource whose URI is a folder on disk.
 * SetResourceInfo records that root folder. InitFileNode rebuilds two bound lists from the current
 * RootDirctory: a breadcrumb trail from the root downwards, and the subfolders and files of that
 * folder. Each navigation (opening a folder node, clicking a breadcrumb, Back, Advance) changes
 * RootDirctory, updates the two history stacks, calls InitFileNode and then CheckBtnEnable.
 * Opening a file node instead runs it, hands a nested zip to the resource flow service (whose
 * completion navigates into the result), opens HTML through the shell, or shows the file in a
 * player dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GeneralFile.ViewModel.Public;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Enums;
using RalmeNix.GeneralFile.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.ViewModel.PrepareCenter {
    /// <summary>
    /// Both contracts bind the zip format to the same three environments, combined as flags; they
    /// differ only in the hot type.
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceLibrary,
                      TypeFile = FormatType.Zip,
                      UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    [ResourceContract(TypeHot = HotType.MyResource,
                      TypeFile = FormatType.Zip,
                      UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    public class ZipPlayerViewModel : PubViewModeBase, ILocalDownload, IResourcePart {
        #region  变量声明

        /// <summary>
        /// A new timer is created for each accepted node click and is stopped and disposed 500 ms
        /// later in its own Elapsed handler; while it is enabled, further SelectZipNodeCommand
        /// clicks are ignored.
        /// </summary>
        private Timer _clickTimer;                                      //点击事件相应时间与上次点击之间的时间差的定时器

        /// <summary>
        /// Set from the resource URI in SetResourceInfo. InitFileNode uses it as the path of the
        /// first breadcrumb entry and compares breadcrumb prefixes against it by exact string
        /// equality.
        /// </summary>
        private string _zipRootDirctory;                                //资源包的根目录

        private string _resourceName;                                   //资源名称

        /// <summary>
        /// The folder currently listed. Every navigation path assigns it before calling
        /// InitFileNode, and the history stacks hold its earlier values.
        /// </summary>
        private string _rootDirctory;                                   //在资源包中的路径

        /// <summary>
        /// Breadcrumb entries rebuilt by InitFileNode: a root entry first, then one entry for each
        /// folder below ZipRootDirctory.
        /// </summary>
        private ObservableCollection<ZipNodeInfo> _zipRootInfos;        //上面搬条件需要的属性   

        /// <summary>
        /// Cleared and refilled by InitFileNode with folders first, then files, each carrying
        /// display strings for its date and, for files, its size.
        /// </summary>
        private ObservableCollection<ZipNodeInfo> _zipNodeInfos;        //展示List的数据属性

        /// <summary>
        /// Folders to return to with Back; a navigation that leaves RootDirctory pushes onto it,
        /// and BackCommand_Excute pops from it.
        /// </summary>
        private Stack<string> _stackBack = new Stack<string>();//往后跳转历史记录

        /// <summary>
        /// Folders left behind by Back. Every new navigation clears it, so Advance only replays a
        /// chain of Back steps.
        /// </summary>
        private Stack<string> _stackAdvance = new Stack<string>(); //往前跳转历史记录

        /// <summary>
        /// Bound flag that CheckBtnEnable keeps in step with the Back stack count.
        /// </summary>
        private bool _isBackEnable;                                   //是否可以往后跳

        private bool _isAdvanceEnable;                                  //是否可以往前跳

        private ICommand _loadedCommand;                                //加载命令

        private ICommand _backCommand;                                  //往后跳转命令

        private ICommand _advanceCommand;                               //往前跳转命令

        private ICommand _refreshCommand;                               //刷新命令

        /// <summary>
        /// Bound to clicks on list items; throttled through _clickTimer.
        /// </summary>
        private ICommand _selectZipNodeCommand;

        /// <summary>
        /// Takes a folder path as a string rather than a ZipNodeInfo.
        /// </summary>
        private ICommand _selectZipRootCommand;

        /// <summary>
        /// Navigates only when the breadcrumb entry is a folder.
        /// </summary>
        private ICommand _selectZipRootChildCommand;

        #endregion

        #region 属性

        public string ZipRootDirctory {
            get { return _zipRootDirctory; }
            set {
                _zipRootDirctory = value;
                RaisePropertyChanged("ZipRootDirctory");
            }
        }

        public string ResourceName {
            get { return _resourceName; }
            set {
                _resourceName = value;
                RaisePropertyChanged("ResourceName");
            }
        }

        /// <summary>
        /// The public setter raises the change but does not reload the lists; a caller that assigns
        /// it must run InitFileNode itself.
        /// </summary>
        public string RootDirctory {
            get { return _rootDirctory; }
            set {
                _rootDirctory = value;
                RaisePropertyChanged("RootDirctory");
            }
        }

        /// <summary>
        /// The getter creates the collection on first read, so InitFileNode can call Clear without
        /// a null check.
        /// </summary>
        public ObservableCollection<ZipNodeInfo> ZipRootInfos {
            get { return _zipRootInfos ?? (_zipRootInfos = new ObservableCollection<ZipNodeInfo>()); }
            set {
                if (Equals(_zipRootInfos, value)) {
                    return;
                }
                _zipRootInfos = value;
                RaisePropertyChanged("ZipRootInfos");
            }
        }

        public ObservableCollection<ZipNodeInfo> ZipNodeInfos {
            get { return _zipNodeInfos ?? (_zipNodeInfos = new ObservableCollection<ZipNodeInfo>()); }
            set {
                if (Equals(_zipNodeInfos, value)) {
                    return;
                }
                _zipNodeInfos = value;
                RaisePropertyChanged("ZipNodeInfos");
            }
        }

        /// <summary>
        /// Replacing a stack does not refresh IsBackEnable. CheckBtnEnable reads these properties,
        /// while the commands use the fields directly.
        /// </summary>
        public Stack<string> StackBack {
            get { return _stackBack; }
            set {
                if (Equals(_stackBack, value)) {
                    return;
                }
                _stackBack = value;
                RaisePropertyChanged("StackBack");
            }
        }

        public Stack<string> StackAdvance {
            get { return _stackAdvance; }
            set {
                if (Equals(_stackAdvance, value)) {
                    return;
                }
                _stackAdvance = value;
                RaisePropertyChanged("StackAdvance");
            }
        }

        public bool IsBackEnable {
            get { return _isBackEnable; }
            set {
                _isBackEnable = value;
                RaisePropertyChanged("IsBackEnable");
            }
        }

        public bool IsAdvanceEnable {
            get { return _isAdvanceEnable; }
            set {
                _isAdvanceEnable = value;
                RaisePropertyChanged("IsAdvanceEnable");
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// Each RelayCommand is created lazily on first read and reused afterwards, so bindings
        /// always get the same instance.
        /// </summary>
        public ICommand LoadedCommand {
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Excute)); }
        }

        public ICommand BackCommand {
            get { return _backCommand ?? (_backCommand = new RelayCommand(BackCommand_Excute)); }
        }

        public ICommand AdvanceCommand {
            get { return _advanceCommand ?? (_advanceCommand = new RelayCommand(AdvanceCommand_Excute)); }
        }

        public ICommand RefreshCommand {
            get { return _refreshCommand ?? (_refreshCommand = new RelayCommand(RefreshCommand_Excute)); }
        }

        /// <summary>
        /// Unlike the four commands above, these three have setters, so the command object can be
        /// replaced from outside.
        /// </summary>
        public ICommand SelectZipNodeCommand {
            get { return _selectZipNodeCommand ?? (_selectZipNodeCommand = new RelayCommand<ZipNodeInfo>(SelectZipNodeCommand_Excute)); }
            set { _selectZipNodeCommand = value; }
        }

        public ICommand SelectZipRootCommand {
            get { return _selectZipRootCommand ?? (_selectZipRootCommand = new RelayCommand<object>(SelectZipRootCommand_Excute)); }
            set { _selectZipRootCommand = value; }
        }

        public ICommand SelectZipRootChildCommand {
            get { return _selectZipRootChildCommand ?? (_selectZipRootChildCommand = new RelayCommand<ZipNodeInfo>(SelectZipRootChildCommand_Excute)); }
            set { _selectZipRootChildCommand = value; }
        }

        #endregion

        #region 命令实现

        /// <summary>
        /// 加载命令
        /// </summary>
        private void LoadedCommand_Excute() {
            // Loads nothing until RootDirctory names an existing folder; SetResourceInfo sets only
            // ZipRootDirctory.
            InitFileNode();
        }

        /// <summary>
        /// 往后跳转命令
        /// </summary>
        private void BackCommand_Excute() {
            // A null Back stack returns before CheckBtnEnable, so the button flags stay as they
            // were.
            if (_stackBack == null) {
                return;
            }
            if (_stackBack.Count > 0) {
                if (_stackAdvance != null) {
                    // The current folder is pushed onto Advance before the pop so that Advance can
                    // come back here. For example, with Back holding [A] while at B, Back leaves
                    // Advance holding [B] and RootDirctory set to A.
                    _stackAdvance.Push(RootDirctory);
                }
                RootDirctory = _stackBack.Pop();
                InitFileNode();
            }
            // Runs even when the Back stack was empty, which corrects a flag that is still
            // enabled.
            CheckBtnEnable();
        }

        /// <summary>
        /// 往前跳转命令
        /// </summary>
        private void AdvanceCommand_Excute() {
            if (_stackAdvance == null) {
                return;
            }
            if (_stackAdvance.Count > 0) {
                if (_stackBack != null) {
                    // Mirror of Back: the current folder goes onto Back, and the top Advance entry
                    // becomes the current folder.
                    _stackBack.Push(RootDirctory);
                }
                RootDirctory = _stackAdvance.Pop();
                InitFileNode();
            }
            CheckBtnEnable();
        }

        /// <summary>
        /// 刷新命令
        /// </summary>
        private void RefreshCommand_Excute() {
            InitFileNode();
        }

        /// <summary>
        /// 选择文件夹或资源
        /// </summary>
        /// <param name="obj"></param>
        private void SelectZipNodeCommand_Excute(ZipNodeInfo obj) {
            // A click inside the 500 ms window after the last accepted one is dropped, so a double
            // click does not open the same node twice.
            if (_clickTimer != null && _clickTimer.Enabled) {
                return;
            }
            // The node opens before the timer is created, so the 500 ms window only starts after
            // OpenNode returns.
            OpenNode(obj);
            _clickTimer = new Timer();
            _clickTimer.Interval = 500;//设置定时器的时间
            // System.Timers.Timer raises Elapsed on a thread-pool thread. The handler only stops
            // and disposes the timer, after which Enabled reads false and the next click is
            // accepted.
            _clickTimer.Elapsed +=
                (o, ex) => {
                    _clickTimer.Stop();
                    _clickTimer.Dispose();
                    return;
                };
            _clickTimer.Start();
        }

        /// <summary>
        /// Tests the node in a fixed order: folder, unsupported type, .exe, zip, HTML, then
        /// everything else goes to the player. The first branch that matches returns.
        /// </summary>
        private void OpenNode(ZipNodeInfo obj) {
            if (obj == null) {
                return;
            }
            // Opening a folder counts as a new navigation: the current folder goes onto Back and
            // Advance is cleared.
            if (obj.IsDirctory) {
                if (_stackBack != null) {
                    _stackBack.Push(RootDirctory);
                }
                if (_stackAdvance != null) {
                    _stackAdvance.Clear();
                }
                RootDirctory = obj.Path;
                InitFileNode();
                CheckBtnEnable();
                return;
            }
            // The support check goes by the node's name. The message box is shown through
            // DispatcherUtils.Invoke, so it runs on the dispatcher.
            if (!FileUtils.CanExecuteFileType(obj.Name)) {
                DispatcherUtils.Invoke(new Action(() => {
                    MsgBoxService.ShowMsg((LanguageFactory.GetStringByKey("GlobalLanguage_UnknownResourceType")),
                                  LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                  ShowModes.IKnow);
                }));
                return;
            }
            // .exe则直接运行
            if ("exe"==FileUtils.GetFileExtNonePoint(obj.Path).ToLower().Trim()) {
                // The working directory is the folder being viewed, so relative paths in the
                // started program resolve against it.
                System.Diagnostics.Process.Start(new ProcessStartInfo(obj.Path) { WorkingDirectory = RootDirctory });
                return;
            }
            System.Windows.Window window = null;
            // The format is looked up from the path once for the zip test and again for the HTML
            // test.
            if (FormatType.Zip == BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(obj.Path)) {
                // A nested zip is not opened here. The flow service prepares it asynchronously,
                // and Service_ResourcePrepareComplete then navigates into the result.
                IResourceFlowService flow = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>(null).GetResourceFlowService();
                flow.ResourcePrepareComplete += Service_ResourcePrepareComplete;
                flow.RunAsync(obj, ResourceFlowEnum.Normal, ResourceShowType.None, null, ResourceLevel.Browse);
                return;
            } else if (FormatType.HTML == BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(obj.Path)) {
                // Process.Start with a bare path opens the file with the handler associated with
                // its type.
                Process.Start(obj.Path);
                return;
            }
            // Without an owner-window service, the dialog is shown with a null owner.
            if (this.OwnWindowService != null) {
                window = OwnWindowService.GetOwnWindow();
            }
            // Any other supported file opens in a player dialog, using the NoPlug flow and the
            // Browse level.
            PlayerFactory.GetResourceLoader(obj, ResourceEnvironment.PreLoad, ResourceShowType.None, null,
                                                 ResourceFlowEnum.NoPlug).ShowAsDialog(window,ResourceJoint.IntelligentDevice,ResourceLevel.Browse,true);
        }

        /// <summary>
        /// Attached to each flow service obtained in OpenNode. On success, the prepared resource's
        /// URI becomes the listed folder, following the same history rules as opening a folder;
        /// InitFileNode leaves the lists unchanged if that URI is not an existing directory.
        /// </summary>
        private void Service_ResourcePrepareComplete(object sender, CompletedEventArgs e) {
            if (e.IsSuccess) {
                if (_stackBack != null) {
                    _stackBack.Push(RootDirctory);
                }
                if (_stackAdvance != null) {
                    _stackAdvance.Clear();
                }
                RootDirctory = e.ResourceInfo.UriInfo.Uri;
                InitFileNode();
                CheckBtnEnable();
            } else {
                // On failure, the service's error text is shown with an empty title.
                MsgBoxService.ShowMsg(e.ErrorMessage, "", ShowModes.IKnow);
            }

        }

        /// <summary>
        /// Takes a breadcrumb path. Null, non-string, empty, current and no longer existing paths
        /// are all ignored without touching the history.
        /// </summary>
        private void SelectZipRootCommand_Excute(object obj) {
            if (obj == null) {
                return;
            }
            string str = obj as string;
            if (string.IsNullOrEmpty(str)) {
                return;
            }
            // Without this check, clicking the current breadcrumb would push a duplicate entry
            // onto Back.
            if (str == RootDirctory) {
                return;
            }
            if (!Directory.Exists(str)) {
                return;
            }
            if (_stackBack != null) {
                _stackBack.Push(RootDirctory);
            }
            if (_stackAdvance != null) {
                _stackAdvance.Clear();
            }
            RootDirctory = str;
            InitFileNode();
            CheckBtnEnable();
        }

        /// <summary>
        /// File entries are ignored. Folders navigate like the folder branch of OpenNode, but
        /// without the click throttle.
        /// </summary>
        private void SelectZipRootChildCommand_Excute(ZipNodeInfo obj) {
            if (obj == null) {
                return;
            }
            if (obj.IsDirctory) {
                if (_stackBack != null) {
                    _stackBack.Push(RootDirctory);
                }
                if (_stackAdvance != null) {
                    _stackAdvance.Clear();
                }
                RootDirctory = obj.Path;
                InitFileNode();
                CheckBtnEnable();
            }
        }

        #endregion

        #region 方法实现

        /// <summary>
        /// 判断是否需要将前进和后退按钮禁用
        /// </summary>
        public void CheckBtnEnable() {
            // Reads the public properties, which return the same stacks the commands use unless
            // they have been replaced.
            if (StackBack != null) {
                IsBackEnable = StackBack.Count != 0;
            }
            if (StackAdvance != null) {
                IsAdvanceEnable = StackAdvance.Count != 0;
            }
        }

        /// <summary>
        /// 加载文件节点
        /// </summary>
        private void InitFileNode() {
            // A null or missing folder leaves both lists as they were.
            if (RootDirctory == null || !Directory.Exists(RootDirctory)) {
                return;
            }
            bool pastZipRoot = false;
            // Breadcrumb trace with ZipRootDirctory C:\a\pkg and RootDirctory C:\a\pkg\img\x: the
            // segments C:, a, pkg, img, x rebuild the prefixes C:, C:\a and C:\a\pkg. The match
            // sets pastZipRoot only after the pkg segment, so img (C:\a\pkg\img) and x
            // (C:\a\pkg\img\x) are added after the root entry.
            string[] strs = RootDirctory.Split('\\');
            ZipRootInfos.Clear();
            // The first entry always points at ZipRootDirctory, whatever RootDirctory is.
            ZipNodeInfo node = new ZipNodeInfo { Name = LanguageFactory.GetStringByKey("GeneralFile_RootDirectory"), Path = ZipRootDirctory, IsDirctory = true, };
            ZipRootInfos.Add(node);
            string nowDirctory = string.Empty;
            foreach (string str in strs) {
                if (nowDirctory == string.Empty) {
                    nowDirctory = str;
                } else {
                    nowDirctory = nowDirctory + @"\" + str;
                }
                if (pastZipRoot) {
                    node = new ZipNodeInfo(str, nowDirctory, true, string.Empty, string.Empty, false);
                    ZipRootInfos.Add(node);
                }
                // This is an exact, case-sensitive string match. If it never matches, for instance
                // because ZipRootDirctory ends with a separator, only the root entry appears.
                if ((nowDirctory) == (ZipRootDirctory)) {
                    pastZipRoot = true;
                }
            }
            // HasNext is set on every entry except the last, which keeps the value it was created
            // with; three entries give true, true and the last as created.
            for (int i = 0; i < ZipRootInfos.Count - 1; i++) {
                ZipRootInfos[i].HasNext = true;
            }

            //List数据
            ZipNodeInfos.Clear();
            if (!Directory.Exists(RootDirctory)) {
                return;
            }
            string[] directorys = Directory.GetDirectories(RootDirctory);
            string s1 = LanguageFactory.GetStringByKey("GeneralFile_ZipFileSize");
            string s2 = LanguageFactory.GetStringByKey("GeneralFile_ZipFileChangeTime");
            foreach (string directory in directorys) {
                DirectoryInfo directory1 = new DirectoryInfo(directory);
                // This is an equality test, not a flag test. A folder is skipped only when its
                // attributes are exactly Hidden plus Directory, so a hidden folder that is also
                // ReadOnly or System is still listed.
                if (directory1.Attributes == (FileAttributes.Hidden | FileAttributes.Directory)) {
                    continue;
                }
                // The date label is the localized prefix followed by the last write time formatted
                // as yyyy-MM-dd.
                string date = s2 + directory1.LastWriteTime.ToString("yyyy-MM-dd");
                ZipNodeInfos.Add(new ZipNodeInfo(GetFileName(directory), directory, true, string.Empty, date, false));
            }
            string[] files = Directory.GetFiles(RootDirctory);
            foreach (string file in files) {
                FileInfo info = new FileInfo(file);
                // XPS files are never listed. Hidden files are skipped only when their attributes
                // are exactly Hidden, or exactly Hidden plus Archive.
                if (FileUtils.GetFileExtNonePoint(file).ToLower() == "xps" || info.Attributes == FileAttributes.Hidden ||
                    info.Attributes == (FileAttributes.Hidden | FileAttributes.Archive)
                   ) {
                    continue;
                }
                FileInfo fileInfo = new FileInfo(file);
                string date = s2 + fileInfo.LastWriteTime.ToString("yyyy-MM-dd");
                // Sizes under 1 MB are shown in KB, otherwise in MB, both with two decimals. The
                // size is read again for whichever unit is chosen.
                string size = FileUtils.GetFileSizeByMb(file) < 1 ?
                    s1 + FileUtils.GetFileSizeByKb(file).ToString("F2") + "KB" :
                    s1 + FileUtils.GetFileSizeByMb(file).ToString("F2") + "MB";
                // Files are added after all folders, so folders always come first, each group in
                // the order the file system returned it.
                ZipNodeInfos.Add(new ZipNodeInfo(GetFileName(file), file, false, size, date, false));
            }
        }

        private string GetFileName(string path) {
            return System.IO.Path.GetFileName(path);
        }

        #endregion

        #region 解析其他接口

        /// <summary>
        /// Only the package root is recorded here; the listed folder comes from RootDirctory.
        /// </summary>
        public override void SetResourceInfo(ResourceInfo resourceInfo) {
            this.ZipRootDirctory = resourceInfo.UriInfo.Uri;
            base.SetResourceInfo(resourceInfo);
        }

        #region ILocalDownload 成员

        /// <summary>
        /// Local download is always offered for this view model.
        /// </summary>
        public bool CanLocalDownload() {
            return true;
        }

        /// <summary>
        /// Completes at once with success, the current ResourceInfo and SaveAsTitle; nothing is
        /// prepared first. A null callback makes the call do nothing.
        /// </summary>
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted) {
            if (prepareCompleted != null) {
                prepareCompleted(true, this.ResourceInfo, this.SaveAsTitle);
            }
        }

        /// <summary>
        /// The title is stored before SaveSyn runs, and it is also what PrepareDownLoad reports
        /// later. SaveSyn's result goes to the callback with the same title; with no callback, the
        /// result is dropped.
        /// </summary>
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null) {
            this.SaveAsTitle = saveAsTitle;
            bool result = this.SaveSyn(null, true, false, shareRange);
            if (saveAsCompleted != null) {
                saveAsCompleted(result, this.ResourceInfo, saveAsTitle);
            }
        }

        #endregion


        #endregion
    }
}
