/*
 * Lets the user browse an extracted zip package as folders and files, open files, and push the
 * package. SetResourceInfo records the package root; InitFileNode rebuilds two lists from the
 * current RootDirctory: a breadcrumb from the package root down to the current folder, and the
 * entries of the current folder. Navigation commands keep back and forward history in two stacks
 * of paths: moving into a new folder pushes the current one onto the back stack and clears the
 * forward stack, and CheckBtnEnable then turns the stack sizes into the enabled flags. Opening a
 * file depends on its type and the environment: executables are started, Douji packages go through
 * the asynchronous resource flow and are then browsed as a folder, and other files go to the
 * teaching centre or to a player dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Timers;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.Xmpp;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.Core;
using RalmeNix.GeneralFile.Model;
using RalmeNix.GeneralFile.Service;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PushResource;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    /// <summary>
    /// 压缩包ViewModel
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Zip, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class ZipPlayerViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IResourcePush
    {
        #region private field

        // Guards against a double invoke: while this timer runs, which is 500 ms after a node is
        // opened, further node-open commands are ignored.
        private Timer _clickTimer;

        // Root folder of the extracted package, taken from the resource address; the breadcrumb
        // starts counting from this path.
        private String _zipRootDirctory;
        private String _resourceName;
        // Folder currently listed. Navigation changes only this value and then calls InitFileNode.
        private String _rootDirctory;

        /// <summary>
        /// 根文件夹名
        /// </summary>
        private ObservableCollection<ZipNodeInfo> _zipRootInfos;

        /// <summary>
        /// Zip文件夹下的子节点
        /// </summary>
        private ObservableCollection<ZipNodeInfo> _zipNodeInfos;

        /// <summary>
        /// 返回是否可用
        /// </summary>
        private Boolean _isBackEnable;

        /// <summary>
        /// 下一个是否可用
        /// </summary>
        private Boolean _isAdvanceEnable;

        /// <summary>
        /// 资源对象
        /// </summary>
        private ResourceInfo _zipResourceInfo;

        /// <summary>
        /// 推送消息
        /// </summary>
        private PushResourceMessage _pushMessage;

        /// <summary>
        /// 加载命令
        /// </summary>
        private ICommand _loadedCommand;

        /// <summary>
        /// 返回命令
        /// </summary>
        private ICommand _backCommand;

        /// <summary>
        /// 下一步命令
        /// </summary>
        private ICommand _advanceCommand;

        /// <summary>
        /// 刷新命令
        /// </summary>
        private ICommand _refreshCommand;

        /// <summary>
        /// 子节点双击命令
        /// </summary>
        private ICommand _selectZipNodeCommand;

        /// <summary>
        /// 文件夹双击命令
        /// </summary>
        private ICommand _selectZipRootCommand;

        /// <summary>
        /// 文件夹子成员双击命令
        /// </summary>
        private ICommand _selectZipRootChildCommand;

        /// <summary>
        /// 关闭命令
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// 答案详情命令
        /// </summary>
        private ICommand _answerDetailsCommand;

        #endregion

        #region property

        #region 后退历史缓存

        /// <summary>
        /// 后退历史缓存
        /// </summary>
        private Stack<String> _stackBack = new Stack<string>();

        // Holds earlier folders for Back. Push and Pop do not raise property changes, so the view
        // learns about them through IsBackEnable, which CheckBtnEnable sets.
        public Stack<String> StackBack
        {
            get { return _stackBack; }
            set
            {
                // Equals on two stacks compares references, so assigning the same instance again
                // raises no notification.
                if (Equals(_stackBack, value))
                {
                    return;
                }
                _stackBack = value;
                RaisePropertyChanged(() => StackBack);
            }
        }

        #endregion

        #region 前进历史缓存

        /// <summary>
        /// 前进历史缓存
        /// </summary>
        private Stack<String> _stackAdvance = new Stack<string>();

        // Holds folders left by Back, for Advance; any new navigation into a folder clears it.
        public Stack<String> StackAdvance
        {
            get { return _stackAdvance; }
            set
            {
                if (Equals(_stackAdvance, value))
                {
                    return;
                }
                _stackAdvance = value;
                RaisePropertyChanged(() => StackAdvance);
            }
        }

        #endregion

        #region 压缩包根路径

        // The setter raises a change even when the value is the same, like the other plain string
        // and flag properties below.
        public String ZipRootDirctory
        {
            get { return _zipRootDirctory; }
            set
            {
                _zipRootDirctory = value;
                RaisePropertyChanged(() => ZipRootDirctory);
            }
        }

        #endregion

        #region 资源名称

        /// <summary>
        /// 资源名称
        /// </summary>
        public String ResourceName
        {
            get { return _resourceName; }
            set
            {
                _resourceName = value;
                RaisePropertyChanged(() => ResourceName);
            }
        }

        #endregion

        #region 根节点存储地址

        /// <summary>
        /// 根节点存储地址
        /// </summary>
        public String RootDirctory
        {
            get { return _rootDirctory; }
            set
            {
                _rootDirctory = value;
                RaisePropertyChanged(() => RootDirctory);
            }
        }

        #endregion

        #region 根文件节点信息

        /// <summary>
        /// 根文件节点信息
        /// </summary>
        public ObservableCollection<ZipNodeInfo> ZipRootInfos
        {
            // Created on first read. InitFileNode fills the field, not this property, so the
            // breadcrumb is only filled once something has read the property and the list exists.
            get { return _zipRootInfos ?? (_zipRootInfos = new ObservableCollection<ZipNodeInfo>()); }
            set
            {
                if (Equals(_zipRootInfos, value)) return;
                _zipRootInfos = value;
                RaisePropertyChanged(() => ZipRootInfos);
            }
        }

        #endregion

        #region 节点文件信息

        /// <summary>
        /// 节点文件信息
        /// </summary>
        public ObservableCollection<ZipNodeInfo> ZipNodeInfos
        {
            // Like ZipRootInfos, the folder contents are only filled after this getter has created
            // the collection.
            get { return _zipNodeInfos ?? (_zipNodeInfos = new ObservableCollection<ZipNodeInfo>()); }
            set
            {
                if (Equals(_zipNodeInfos, value))
                {
                    return;
                }
                _zipNodeInfos = value;
                RaisePropertyChanged(() => ZipNodeInfos);
            }
        }

        #endregion

        #region 后退是否可用

        /// <summary>
        /// 后退是否可用
        /// </summary>
        public Boolean IsBackEnable
        {
            get { return _isBackEnable; }
            set
            {
                _isBackEnable = value;
                RaisePropertyChanged(() => IsBackEnable);
            }
        }

        #endregion

        #region 下一步是否可用

        /// <summary>
        /// 下一步是否可用
        /// </summary>
        public Boolean IsAdvanceEnable
        {
            get { return _isAdvanceEnable; }
            set
            {
                _isAdvanceEnable = value;
                RaisePropertyChanged(() => IsAdvanceEnable);
            }
        }

        #endregion

        #region 压缩包资源对象

        /// <summary>
        /// 压缩包资源对象
        /// </summary>
        public ResourceInfo ZipResourceInfo
        {
            get { return _zipResourceInfo; }
            set
            {
                _zipResourceInfo = value;
                RaisePropertyChanged(() => ZipResourceInfo);
            }
        }

        #endregion

        #region 资源推送消息

        /// <summary>
        /// 资源推送消息
        /// </summary>
        public PushResourceMessage PushMessage
        {
            get { return _pushMessage; }
            set
            {
                _pushMessage = value;
                RaisePropertyChanged(() => PushMessage);
            }
        }

        #endregion

        #endregion

        #region command

        #region 加载命令

        /// <summary>
        /// 加载命令
        /// </summary>
        public ICommand LoadedCommand
        {
            // Each command is created on first read and then reused, so bindings keep the same
            // instance.
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Excute)); }
        }

        #endregion

        #region 返回命令

        /// <summary>
        /// 返回命令
        /// </summary>
        public ICommand BackCommand
        {
            get { return _backCommand ?? (_backCommand = new RelayCommand(BackCommand_Excute)); }
        }

        #endregion

        #region 下一步命令

        /// <summary>
        /// 下一步命令
        /// </summary>
        public ICommand AdvanceCommand
        {
            get { return _advanceCommand ?? (_advanceCommand = new RelayCommand(AdvanceCommand_Excute)); }
        }

        #endregion

        #region 刷新命令

        /// <summary>
        /// 刷新命令
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return _refreshCommand ?? (_refreshCommand = new RelayCommand(RefreshCommand_Excute)); }
        }

        #endregion

        #region 子节点双击命令

        /// <summary>
        /// 子节点双击命令
        /// </summary>
        public ICommand SelectZipNodeCommand
        {
            // The setter lets a caller replace the command; once replaced, the getter returns the
            // replacement instead of creating one.
            get { return _selectZipNodeCommand ?? (_selectZipNodeCommand = new RelayCommand<ZipNodeInfo>(SelectZipNodeCommand_Excute)); }
            set { _selectZipNodeCommand = value; }
        }

        #endregion

        #region 文件夹双击命令

        /// <summary>
        /// 文件夹双击命令
        /// </summary>
        public ICommand SelectZipRootCommand
        {
            get { return _selectZipRootCommand ?? (_selectZipRootCommand = new RelayCommand<object>(SelectZipRootCommand_Excute)); }
            set { _selectZipRootCommand = value; }
        }

        #endregion

        #region 文件夹子成员双击命令

        /// <summary>
        /// 文件夹子成员双击命令
        /// </summary>
        public ICommand SelectZipRootChildCommand
        {
            get { return _selectZipRootChildCommand ?? (_selectZipRootChildCommand = new RelayCommand<ZipNodeInfo>(SelectZipRootChildCommand_Excute)); }
            set { _selectZipRootChildCommand = value; }
        }

        #endregion

        #region 关闭命令

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Excute)); }
            set { _closeCommand = value; }
        }

        #endregion

        #region 答案详情命令

        /// <summary>
        /// 答案详情命令
        /// </summary>
        public ICommand AnswerDetailsCommand
        {
            get { return _answerDetailsCommand ?? (_answerDetailsCommand = new RelayCommand(AnswerDetailsCommand_Excute)); }
            set { _answerDetailsCommand = value; }
        }

        #endregion

        #endregion

        #region

        #region 加载命令

        // Builds the lists when the view is loaded. Nothing is listed while RootDirctory is null
        // or names a folder that does not exist.
        private void LoadedCommand_Excute()
        {
            this.InitFileNode();
        }

        #endregion

        #region 返回当前显示目录的上一级目录

        /// <summary>
        /// 返回当前显示目录的上一级目录
        /// </summary>
        private void BackCommand_Excute()
        {
            // Moves one step back in history. For example, if the view is at Z\a\b and StackBack
            // holds Z\a, Back makes Z\a current and puts Z\a\b on StackAdvance.
            if (StackBack == null)
            {
                return;
            }
            // With an empty history nothing moves, but the button states are still rechecked
            // below.
            if (StackBack.Count > 0)
            {
                if (StackAdvance != null)
                {
                    StackAdvance.Push(RootDirctory);
                }
                RootDirctory = StackBack.Pop();
                this.InitFileNode();
            }
            CheckBtnEnable();
        }

        #endregion

        #region 前进，显示下一级目录

        /// <summary>
        /// 前进，显示下一级目录
        /// </summary>
        private void AdvanceCommand_Excute()
        {
            // Mirror of Back: the current folder goes onto StackBack and the top of StackAdvance
            // becomes current.
            if (StackAdvance == null)
            {
                return;
            }
            if (StackAdvance.Count > 0)
            {
                if (StackBack != null)
                {
                    StackBack.Push(RootDirctory);
                }
                RootDirctory = StackAdvance.Pop();
                this.InitFileNode();
            }
            CheckBtnEnable();
        }

        #endregion

        #region 刷新当前界面

        /// <summary>
        /// 刷新当前界面
        /// </summary>
        private void RefreshCommand_Excute()
        {
            this.InitFileNode();
        }

        #endregion

        #region 子节点双击命令，打开资源

        /// <summary>
        /// 子节点双击命令，打开资源
        /// </summary>
        /// <param name="obj"></param>
        private void SelectZipNodeCommand_Excute(ZipNodeInfo obj)
        {
            // Drops the command while the 500 ms guard timer is still enabled, so one double click
            // does not open the same node twice.
            if (_clickTimer != null && _clickTimer.Enabled)
            {
                return;
            }

            // The node is opened before the timer starts, so the guard covers only the time after
            // the first open.
            OpenNode(obj);
            _clickTimer = new Timer();
            _clickTimer.Interval = 500;
            // Elapsed runs on a thread-pool thread; the handler stops and disposes the timer,
            // which leaves Enabled false so the next command is accepted.
            _clickTimer.Elapsed += delegate
                                       {
                                           _clickTimer.Stop();
                                           _clickTimer.Dispose();
                                           return;
                                       };
            _clickTimer.Start();
        }

        #endregion

        #region 打开资源，进入下一级目录

        /// <summary>
        /// 打开资源，进入下一级目录
        /// </summary>
        /// <param name="obj"></param>
        private void OpenNode(ZipNodeInfo obj)
        {
            // A null node is ignored.
            if (obj == null)
            {
                return;
            }
            //判断是否是文件夹
            if (obj.IsDirctory)
            {
                //相当于入栈
                if (StackBack != null)
                {
                    // Standard forward move: remember the current folder, drop forward history,
                    // list the new folder and refresh the buttons.
                    StackBack.Push(RootDirctory);
                }
                if (StackAdvance != null)
                {
                    StackAdvance.Clear();
                }
                RootDirctory = obj.Path;
                this.InitFileNode();
                CheckBtnEnable();
                return;
            }
            // Files whose type FileUtils does not accept only get a prompt, shown through the
            // dispatcher because this code may run off the UI thread.
            if (!FileUtils.CanExecuteFileType(obj.Name))
            {
                DispatcherUtils.Invoke(() =>
                {
                   MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_UnknownResourceType"), 
                        LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                }
                     );
            }
            else
            {
                // The extension without its dot, lowercased and trimmed, so "Setup.EXE " still
                // counts as exe.
                var cpExtStr = FileUtils.GetFileExtNonePoint(obj.Path).ToLower().Trim();
                if ("exe" == cpExtStr)
                {
                    // Executables are started directly, with the folder now listed as their
                    // working directory.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(obj.Path) { WorkingDirectory = RootDirctory });
                    return;
                }
                // Douji files are opened asynchronously through the resource flow; the result
                // comes back in Service_ResourcePrepareComplete.
                if (FormatType.Douji == BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(obj.Path))
                {
                    IResourceFlowService resFlow = CoreFactory.GetInstance().GetServiceFactory<IResourceFlowFactory>().GetResourceFlowService();
                    // The handler is attached before RunAsync so a fast completion is not missed.
                    resFlow.ResourcePrepareComplete += Service_ResourcePrepareComplete;
                    resFlow.RunAsync(obj, ResourceFlowEnum.FileDirctoryOpen, ResourceShowType.Popup);
                    return;
                }
                // In the teacher environment files open through the teaching centre in full
                // screen; in any other environment a player is shown as a dialog over the owner
                // window, with the environment set to PublicVersion.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                {
                    CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(obj, ResourceShowType.FullScreen);
                }
                else
                {
                    AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(
                      obj, ResourceEnvironment.PublicVersion, ResourceShowType.FullScreen,resourceFlowEnum:ResourceFlowEnum.LocalFileOpen).ShowAsDialog(
                      OwnWindowService.GetOwnWindow());
                }
            }
        }

        // When the flow succeeds, the prepared resource's address is treated as a folder and
        // browsed with the same history steps as opening a folder; on failure its error message is
        // shown.
        private void Service_ResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                //相当于入栈
                if (StackBack != null)
                {
                    StackBack.Push(RootDirctory);
                }
                if (StackAdvance != null)
                {
                    StackAdvance.Clear();
                }
                // InitFileNode lists nothing if this address is not an existing folder, although
                // the history has already been pushed.
                RootDirctory = e.ResourceInfo.UriInfo.Uri;
                this.InitFileNode();
                CheckBtnEnable();
            }
            else
            {
                MsgBoxService.ShowMsg(e.ErrorMessage, "", ShowModes.Simplicity);
            }
        }

        #endregion

        #region 文件夹双击

        /// <summary>
        /// 文件夹双击
        /// </summary>
        /// <param name="obj"></param>
        private void SelectZipRootCommand_Excute(object obj)
        {
            // The parameter is expected to be a folder path string, such as one from a breadcrumb
            // entry; anything else is ignored.
            if (obj == null)
            {
                return;
            }
            String filePath = obj as String;
            if (String.IsNullOrEmpty(filePath))
            {
                return;
            }
            // Choosing the folder already shown adds nothing to the history.
            if (filePath == RootDirctory)
            {
                return;
            }
            // Paths that no longer exist on disk are ignored, and the history stays unchanged.
            if (!Directory.Exists(filePath))
            {
                return;
            }
            //相当于入栈
            if (StackBack != null)
            {
                StackBack.Push(RootDirctory);
            }
            if (StackAdvance != null)
            {
                StackAdvance.Clear();
            }
            RootDirctory = filePath;
            this.InitFileNode();
            CheckBtnEnable();
        }

        #endregion

        #region 文件夹子成员双击

        /// <summary>
        /// 文件夹子成员双击
        /// </summary>
        /// <param name="obj"></param>
        private void SelectZipRootChildCommand_Excute(ZipNodeInfo obj)
        {
            // Only folders are acted on here; files chosen through this command are ignored.
            if (obj == null)
            {
                return;
            }
            if (obj.IsDirctory)
            {
                //相当于入栈
                if (StackBack != null)
                {
                    StackBack.Push(RootDirctory);
                }
                if (StackAdvance != null)
                {
                    StackAdvance.Clear();
                }
                RootDirctory = obj.Path;
                this.InitFileNode();
                CheckBtnEnable();
            }
        }

        #endregion
        
        #region 关闭压缩包

        /// <summary>
        /// 关闭压缩包
        /// </summary>
        private void CloseCommand_Excute()
        {
            // Closes the package resource given to SetResourceInfo, so SetResourceInfo must have
            // run first.
            ZipResourceInfo.Close();
        }

        #endregion

        #region 提交答案详情

        private void AnswerDetailsCommand_Excute()
        {
            // Answer details are available only when the resource arrived as a pushed message.
            if (PushMessage == null) return;
            // The push's putId identifies the answers; the format is fixed to "zip".
            var info = new ContentPutInfo { putId = PushMessage.putId, format = "zip" };
            var model = new ResourceMetaType { TypeHot = HotType.AnswerDetails, ShowType = ResourceShowType.FullScreen };
            // Opens the answer details in full screen through the teaching centre, at the public
            // resource level.
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(model, info, ResourceJoint.Default, ResourceLevel.Public);
        }

        #endregion

        #endregion
        #region

        /// <summary>
        /// 检查上一级和下一级的按钮是否可用
        /// </summary>
        public void CheckBtnEnable()
        {
            // The flags follow the stack sizes: for example, one entry on StackBack and none on
            // StackAdvance enable Back and disable Advance.
            if (StackBack != null)
            {
                IsBackEnable = StackBack.Count != 0;
            }
            if (StackAdvance != null)
            {
                IsAdvanceEnable = StackAdvance.Count != 0;
            }
        }

        #endregion

        #region priavte method

        /// <summary>
        /// 初始化文件信息
        /// </summary>
        private void InitFileNode()
        {
            // Does nothing until RootDirctory names an existing folder, so neither list is touched
            // before that.
            if (RootDirctory == null || !Directory.Exists(RootDirctory)) { return; }
            Boolean isOk = false;
            if (_zipRootInfos != null)
            {
                // Splits on backslashes only, so paths are assumed to use Windows separators.
                String[] arr = RootDirctory.Split('\\');
                _zipRootInfos.Clear();
                // The first breadcrumb entry is always the localized root label, pointing at
                // ZipRootDirctory.
                ZipNodeInfo root = new ZipNodeInfo { Name = LanguageFactory.GetStringByKey("GeneralFile_RootDirectory"), Path = ZipRootDirctory, IsDirctory = true };
                _zipRootInfos.Add(root);
                String tmpPath = String.Empty;
                // Rebuilds the path one segment at a time and adds an entry only for segments
                // after the package root. Example: root C:\t\z and current folder C:\t\z\a\b give
                // the crumbs root, a (C:\t\z\a) and b (C:\t\z\a\b).
                foreach (string s in arr)
                {
                    if (tmpPath == String.Empty)
                    {
                        tmpPath = s;
                    }
                    else
                    {
                        tmpPath = tmpPath + "\\" + s;
                    }
                    if (isOk)
                    {
                        ZipNodeInfo node = new ZipNodeInfo(s, tmpPath, true, string.Empty, string.Empty, false);
                        _zipRootInfos.Add(node);
                    }
                    // The flag is set after the add step, so the root segment itself is not added
                    // a second time; the match is an exact string comparison with ZipRootDirctory.
                    if (tmpPath == ZipRootDirctory)
                    {
                        isOk = true;
                    }
                }
                // Every crumb except the last gets HasNext, so only the last one is marked as the
                // end of the path.
                for (int i = 0; i < _zipRootInfos.Count - 1; i++)
                {
                    _zipRootInfos[i].HasNext = true;
                }
            }
            if (_zipNodeInfos != null)
            {
                _zipNodeInfos.Clear();
                // Checked again here because the folder may be removed between the earlier check
                // and this listing.
                if (!Directory.Exists(RootDirctory)) return;
                String[] dirs = Directory.GetDirectories(RootDirctory);
                String fileSizeStr = LanguageFactory.GetStringByKey("GeneralFile_ZipFileSize");
                String createTimeStr = LanguageFactory.GetStringByKey("GeneralFile_ZipFileChangeTime");
                foreach (string dir in dirs)
                {
                    DirectoryInfo di = new DirectoryInfo(dir);
                    // Exact comparison: only folders whose attributes are exactly Hidden plus
                    // Directory are skipped; hidden folders with extra flags are still listed.
                    if (di.Attributes == (FileAttributes.Hidden | FileAttributes.Directory))
                    {
                        continue;
                    }
                    // Shows the last write date as yyyy-MM-dd after the localized time label.
                    string tmpTime = createTimeStr + di.LastWriteTime.ToString("yyyy-MM-dd");
                    // Folders come before files and carry an empty size text.
                    _zipNodeInfos.Add(new ZipNodeInfo(GetFileName(dir), dir, true, string.Empty, tmpTime, false));
                }
                String[] files = Directory.GetFiles(RootDirctory);
                foreach (string file in files)
                {
                    FileInfo fi1 = new FileInfo(file);
                    // XPS files are never listed.
                    if (FileUtils.GetFileExtNonePoint(file).ToLower() == "xps")
                        continue;
                    // Skips files whose attributes are exactly Hidden or Hidden plus Archive;
                    // other hidden combinations still appear.
                    if (fi1.Attributes == FileAttributes.Hidden || fi1.Attributes == (FileAttributes.Hidden | FileAttributes.Archive))
                    {
                        continue;
                    }
                    FileInfo fi = new FileInfo(file);
                    string tmpTime = createTimeStr + fi.LastWriteTime.ToString("yyyy-MM-dd");
                    // Files under 1 MB show their size in KB and larger files in MB, both to two
                    // decimals; a file that FileUtils reports as 0.5 MB gets the KB form.
                    string tmpFileSize = FileUtils.GetFileSizeByMb(file) < 1
                                             ? fileSizeStr + FileUtils.GetFileSizeByKb(file).ToString("F2") + "KB"
                                             : fileSizeStr + FileUtils.GetFileSizeByMb(file).ToString("F2") + "MB";
                    _zipNodeInfos.Add(new ZipNodeInfo(GetFileName(file), file, false, tmpFileSize, tmpTime, false));
                }
            }
        }

        /// <summary>
        /// 获取文件名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private String GetFileName(String path)
        {
            return Path.GetFileName(path);
        }

        #endregion
        #region IResourceViewModel


        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Sets only the package root; RootDirctory, which drives the listing, is not set here.
            ZipRootDirctory = resourceInfo.UriInfo.Uri;
            // Assigned to the field directly, so no ZipResourceInfo change is raised.
            _zipResourceInfo = resourceInfo;
            // PushMessage is set only when the reserve data is a PushResourceMessage; otherwise it
            // keeps its earlier value, which is null unless set before.
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve != null &&
                resourceInfo.AddInfo.Reserve is PushResourceMessage)
            {
                PushMessage = resourceInfo.AddInfo.Reserve as PushResourceMessage;
            }
        }

        public bool IsNeedDownload()
        {
            // The package must be downloaded before it is shared.
            return true;
        }

        #endregion

        #region IResourcePush

        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            // A new PushService is created for each push and given the shared add-in context and
            // the resource's owner.
            var push = new PushService();
            push.PushResource(resourceInfo, ContextService.AddInDataCtx, resourceInfo.Owner, needGroup, false);
        }
        #endregion
    }
}
