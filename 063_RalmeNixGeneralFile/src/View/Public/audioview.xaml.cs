/*
 * Plays an audio resource inside a WPF user control for each hot type, format and environment
 * combination listed in its ResourceContract attributes. SetViewModel only stores the
 * AudioViewModel, and the first Loaded event builds the AudioPlayControl from it. In cloud
 * management, that same Loaded event also registers the parent AiDropWin as a floating window with
 * the teaching center's float window service, which later shows, hides and reorders it through
 * Refresh and the Activated handler. Depending on the resource, the player gets push buttons that
 * send the resource to the push service. If opening the audio fails, the view model is closed and
 * a message chosen by the error kind is shown. Dispose undoes the message registration, the window
 * hooks and the button handlers, then closes playback.
 */
namespace RalmeNix.GeneralFile.View.Public
{
    using RalmeNix.Aiplayer.View;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.Core;
    using RalmeNix.Core.Interface.Message;
    using RalmeNix.GeneralFile.Service;
    using RalmeNix.GeneralFile.ViewModel.Public;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using NorteTra.Aiplayer.Avcore;
    using MelroRex.LaunchUtils;
    using AddinService;
    using AddinService.Attributes.Resource;
    using AddinService.Enum;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.TeachCenter;
    using AddinService.Message;
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using AddinService.Interface.GeneralFile;

    /// <summary>
    /// AudioView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Audio,
                     UsageEnvironment = ResourceEnvironment.CloudManagement,
                     TypeFile = FormatType.LocalFile)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Audio, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public partial class AudioView : UserControl, IResourceView, IWinFormHostable, IMedia, IFloatWindow 
    {
        #region 变量
        // Created in AudioView_OnLoaded, not in SetViewModel. It is null until the first load and
        // after Dispose.
        private AudioPlayControl _audioControl;
        // Set only when the view sits inside an AiDropWin. Refresh uses it to show or hide the
        // window, and its Activated event drives z-order updates.
        private AiDropWin _parentWindow;
        // Stored by SetViewModel and read at load time and by both push handlers. It is null if
        // the last model passed was not an AudioViewModel.
        private AudioViewModel _audioViewModel;
        // WPF can raise Loaded more than once, and this flag makes the load setup run only the
        // first time.
        private bool _isLoad;
        #endregion

        #region 构造函数
        public AudioView()
        {
            InitializeComponent();
            // Registers for the pause broadcast right away, and Pause ignores it until a player
            // exists.
            RegisterMsg();
        }

        public void Dispose()
        {
            UnregisterMsg();
            // UnRegister runs whenever a parent window was found, even outside cloud management,
            // where Register was never called.
            if (null != _parentWindow)
            {
                _parentWindow.Activated -= WindowOnActivated;
                _parentWindow = null;
                UnRegister();

            }
            if (_audioControl != null)
            {
                // Playback is closed first, then both push handlers are detached so the released
                // control no longer refers back to this view.
                _audioControl.ClosePlay();
                _audioControl.OnbtnAudioPush -= _audioControl_OnbtnAudionPush;
                _audioControl.OnbtnAudioAdvancedPush -= _audioControl_OnbtnAudioAdvancedPush;
                _audioControl = null;
            }
        }

        #endregion

        #region 初始化
        private void RegisterMsg()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService();
            //资源暂停
            messager.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
            // The earlier UnRegister keeps this view at one pause callback however many times
            // RegisterMsg runs.
            messager.GetMessanger().Register(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, () => this.Pause(), this);
        }

        private void UnregisterMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
        }
        #endregion //初始化

        #region IResourceView 接口实现
        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // No player is built here. If no AudioViewModel is set before the first Loaded, no
            // player is ever created, because _isLoad blocks later attempts. A model of another
            // type clears the field but leaves the previous DataContext.
            _audioViewModel = viewModel as AudioViewModel;
            if (null != _audioViewModel)
            {
                DataContext = _audioViewModel;
            }
        }

        void _audioControl_OnbtnAudionPush(object sender, RoutedEventArgs e)
        {
            // A plain push passes false as the last argument, while the advanced push handler
            // passes true.
            PlayerFactory.GetResourcePushService().PushResource(_audioViewModel.ResourceInfo, _audioViewModel.ResourceInfo.Owner,false);
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public void Resum()
        {
            if (null != _audioControl)
            {
                // Resum does nothing before the first load or after Dispose.
                _audioControl.Play();
            }
        }

        public void Pause()
        {
            if (null != _audioControl)
            {
                // Before the first load, this also ignores pause broadcasts.
                _audioControl.Pause();
            }
        }

        // Kept empty on purpose, because the audio player has no big play button to enable or
        // disable.
        public void SetBigPlayEnable(bool enable)
        {
            //音频无播放按钮
        }

        #endregion //IResourceView 接口实现

        private void AudioView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The flag is set before any work, so even a failed open is not retried on a later
            // Loaded.
            if (_isLoad)
                return;
            _isLoad = true;
            // When no AiDropWin ancestor is found, all floating-window steps are skipped and
            // Refresh becomes a no-op.
            _parentWindow = VisualTreeUtils.GetParentObject<AiDropWin>(this, "");
            if (null != _parentWindow)
            {
                // Only cloud-management windows are tracked: their handle is captured, activation
                // is hooked to z-order updates, and the view registers itself with the float
                // window service.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.CloudManagement)
                {
                    WindowHandle = new WindowInteropHelper(_parentWindow).Handle;
                    _parentWindow.Activated += WindowOnActivated;
                    this.Register();
                }
            }
            // On the first load _audioControl is null, so a player is built whenever a view model
            // is present. With no view model, the second test fails and nothing is created.
            if ((null == _audioControl || _audioControl.MediaUri != _audioViewModel.Uri) && _audioViewModel != null)
            {
                var result = AvErrorEnum.Success;

                var proxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
                // Stimulus files also pass the resource's StartTime, EndTime and HotId, and every
                // other format uses the overload with just the Uri and the proxy.
                if (_audioViewModel.ResourceInfo.TypeInfo.TypeFile == FormatType.AudioVideoStImulus)
                {
                    _audioControl = new Aiplayer.View.AudioPlayControl(_audioViewModel.Uri, out result, _audioViewModel.ResourceInfo.StartTime, _audioViewModel.ResourceInfo.EndTime,
                        proxy, true, _audioViewModel.ResourceInfo.HotId);
                }
                else
                {
                    _audioControl = new Aiplayer.View.AudioPlayControl(_audioViewModel.Uri, out result, proxy,true);
                }
                //云管理的音频打开后为前台可播放状态，所有设置所有云管理可见倍速播放按钮
                
                if (_audioViewModel.ResourceInfo.UsageEnvironment == ResourceEnvironment.CloudManagement
                    && _audioViewModel.ResourceInfo.TypeInfo.TypeHot != HotType.SchoolTeachingResource && (_audioViewModel.ResourceInfo.Level != ResourceLevel.Common
                    || _audioViewModel.IsNonePrepareLog))
                {
                    //高级音频的时候设置为便捷音频模式，可使用启动云管理插播功能
                    _audioControl.PushVisible();
                    // Push buttons appear only in cloud management, for resources other than
                    // SchoolTeachingResource, and only when the level is not Common or
                    // IsNonePrepareLog holds. Both handlers are removed again in Dispose.
                    _audioControl.OnbtnAudioPush += _audioControl_OnbtnAudionPush;
                    _audioControl.OnbtnAudioAdvancedPush += _audioControl_OnbtnAudioAdvancedPush;
                }
                // The title is set whether or not opening succeeded.
                _audioControl.SetTitle(_audioViewModel.ResourceInfo.Title);
                if (result == AvErrorEnum.Success)
                {
                    // On success the player replaces the message panel, which is collapsed.
                    BorderAudio.Child = _audioControl;
                    this.MsgPanel.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // On failure the player is still attached, and then CloseCommand closes the
                    // resource.
                    BorderAudio.Child = _audioControl;
                    _audioViewModel.CloseCommand.Execute(null);
                    // The message box is queued through DispatcherUtils.BeginInvoke instead of
                    // shown inline. A device error gets the device message, a failed local file
                    // gets the file message, and a failed stream is reported as a network error.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        //内部错误是设备打不开，AV_ERR_FORMAT_CONTEXT是不支持的格式，AV_ERR_INVALIDDATA是无效数据可统一认为打开文件错误
                        //声卡打开错误认为是设备问题
                        if (result == AvErrorEnum.ErrorAudioDevice)
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AudioDeviceErr"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModalWindowCenterOwner);
                        }
                        else if (!_audioViewModel.IsStreamFile)
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileErr"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModalWindowCenterOwner);
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NetError"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModalWindowCenterOwner);
                        }
                    });
                }
            }
        }

        void _audioControl_OnbtnAudioAdvancedPush(object sender, RoutedEventArgs e)
        {
            // Same push as the plain button, but with true as the last argument.
            PlayerFactory.GetResourcePushService().PushResource(_audioViewModel.ResourceInfo, _audioViewModel.ResourceInfo.Owner, true);
        }

        #region IFloatWindow 成员

        // Assigned in AudioView_OnLoaded only in cloud management and left at IntPtr.Zero in every
        // other environment.
        private IntPtr _windowPtr = IntPtr.Zero;
        public IntPtr WindowHandle
        {
            get
            {
                return this._windowPtr;
            }
            set { _windowPtr = value; }
        }

        public void Register()
        {
            // Registers this view as the floating window, and the service calls back into Refresh,
            // HideConditions and WindowHandle.
            TeacherCenterFactory.FloatWindowService.Register(this);
        }

        public void UnRegister()
        {
            TeacherCenterFactory.FloatWindowService.UnRegister(this);
        }

        public void Refresh(bool bShow)
        {
            // Without a parent AiDropWin there is no window to show or hide.
            if (null == _parentWindow)
            {
                return;
            }
            if (bShow)
            {
                // ShowActivated is false, so the redisplayed window does not take focus away from
                // the window in front.
                _parentWindow.ShowActivated = false;
                _parentWindow.Show();
            }
            else
            {
                _parentWindow.Hide();
            }
        }

        // The only hide condition is TeachPage, and the setter ignores assignments, so this list
        // never changes.
        private readonly TeachCondition[] _hideConditions = new TeachCondition[] { TeachCondition.TeachPage };
        public TeachCondition[] HideConditions
        {
            get
            {
                return _hideConditions;
            }
            set
            {

            }
        }

        private void WindowOnActivated(object sender, EventArgs eventArgs)
        {
            // Each time the parent window is activated, the float window service is asked to
            // recompute this window's z-order.
            TeacherCenterFactory.FloatWindowService.UpdateZIndex(this);
        }

        #endregion //IFloatWindow 成员
    }
}
