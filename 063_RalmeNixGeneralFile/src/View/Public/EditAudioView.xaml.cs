/*
 * Plays an audio resource inside an editable resource view and shows an error message when the
 * player cannot be built. SetViewModel stores the AudioViewModel as DataContext and may make the
 * property editor read-only. The first Loaded event then builds an AudioPlayControl from that view
 * model and places it in BorderAudio. The constructor subscribes the instance to the
 * pause-media-player message, and Dispose unsubscribes it and closes playback. SetViewModel has to
 * run before the first Loaded event: Loaded marks itself done even when no view model is present,
 * and no later Loaded builds the player.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GeneralFile.Language;
using RalmeNix.GeneralFile.Service;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.Core;
using RalmeNix.GeneralFile.ViewModel.Public;
using RalmeNix.GlobalLanguage;
using AddinService.Interface.ResourcePlayer.Component.Editor;

namespace RalmeNix.GeneralFile.View.Public
{
    /// <summary>
    /// EditAudioView.xaml 的交互逻辑
    /// </summary>
    public partial class EditAudioView : UserControl, IResourceView, IMedia, IRelease
    {
        /// <summary>
        /// Set on the first Loaded event so the player is built only once, since WPF raises Loaded
        /// again each time the control re-enters the visual tree.
        /// </summary>
        private bool _isLoad = false;
        private AudioPlayControl _audioControl;
        private AudioViewModel _audioViewModel;

        /// <summary>
        /// Passes the release request on to the view model only when the DataContext derives from
        /// PubViewModeBase; otherwise nothing happens.
        /// </summary>
        public void Release(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            if (DataContext is PubViewModeBase)
            {
                var vm = (DataContext as PubViewModeBase);
                if (vm != null)
                {
                    vm.Release(resourceInfo);
                }
            }
        }


        /// <summary>
        /// 控制错误信息显示
        /// </summary>
        public static readonly DependencyProperty ErrMsgProperty =
            DependencyProperty.Register("ErrMsg", typeof(string), typeof(EditAudioView), new PropertyMetadata(null));


        /// <summary>
        /// Null until Loaded fails to create a working player; it then holds the device, file or
        /// network message taken from the language keys.
        /// </summary>
        public string ErrMsg
        {
            get { return (string)GetValue(ErrMsgProperty); }
            set { SetValue(ErrMsgProperty, value); }
        }

        public EditAudioView()
        {
            InitializeComponent();
            Loaded += EditAudioView_Loaded;
            RegisterMsg();
        }

        /// <summary>
        /// Unsubscribes before closing the player, then clears the field so later Resum and Pause
        /// calls do nothing.
        /// </summary>
        public void Dispose()
        {
            UnregisterMsg();
            if (_audioControl != null)
            {
                _audioControl.ClosePlay();
                _audioControl = null;
            }
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            _audioViewModel = viewModel as AudioViewModel;
            DataContext = _audioViewModel;
            // Only ever switches the property editor off; an editable view model leaves the
            // editor's current state untouched.
            if (_audioViewModel != null && !_audioViewModel.PropertiesCanEdit)
            {
                ResourcePro.IsEditable = false;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// Resumes by calling Play; before Loaded has built the player, or after Dispose, both this
        /// and Pause do nothing.
        /// </summary>
        public void Resum()
        {
            if (_audioControl != null)
            {
                _audioControl.Play();
            }
        }

        public void Pause()
        {
            if (_audioControl != null)
            {
                _audioControl.Pause();
            }
        }

        public void SetBigPlayEnable(bool enable)
        {
        }

        private void EditAudioView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoad)
            {
                return;
            }
            _isLoad = true;
            AvErrorEnum avError = AvErrorEnum.Success;
            // A control that already exists is kept, and without a view model no player is created
            // and ErrMsg stays null.
            if (_audioViewModel != null && _audioControl == null)
            {
                var proxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(ContextService.AddInDataCtx.Proxy);
                // JOE resources are opened with the start time, end time and HotId from
                // ResourceInfo; every other format is opened with only the Uri and proxy.
                if (_audioViewModel.ResourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.JOE)
                {
                    _audioControl = new AudioPlayControl(_audioViewModel.Uri, out avError, _audioViewModel.ResourceInfo.StartTime,
                        _audioViewModel.ResourceInfo.EndTime, proxy, true, _audioViewModel.ResourceInfo.HotId);
                }
                else
                {
                    _audioControl = new AudioPlayControl(_audioViewModel.Uri, out avError, proxy, true);
                }

                //推送的文件通过本地播放能否播
                if (_audioViewModel.ResourceInfo.UsageEnvironment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter &&
                    _audioViewModel.ResourceInfo.TypeInfo.TypeHot != AddinService.Enum.Resource.HotType.高考热点 &&
                    _audioViewModel.ResourceInfo.Level != AddinService.Enum.ResourcePlayer.ResourceLevel.LocalTeach || _audioViewModel.IsNonePrepareLog)
                {
                    // && binds tighter than ||, so the push button is shown in two cases. The
                    // first is a TeachCenter resource whose hot type is not 高考热点 and whose level
                    // is not LocalTeach. The second is whenever IsNonePrepareLog is true, whatever
                    // the other checks give.
                    _audioControl.PushVisible();
                }


                // The control is attached in both branches, so its area is present even on error;
                // only success hides MsgPanel, and on error ErrMsg is set instead.
                if (avError == AvErrorEnum.Success)
                {
                    BorderAudio.Child = _audioControl;
                    MsgPanel.Visibility = Visibility.Hidden;
                }
                else
                {
                    BorderAudio.Child = _audioControl;
                    if (avError == AvErrorEnum.ErrorAudioDevice)
                    {
                        //声卡设备错误
                        ErrMsg = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AudioDeviceErr;
                    }
                    else
                    {
                        // Any error other than the audio device is reported as a file error for a
                        // local file and as a network error for a stream.
                        if(!_audioViewModel.IsStreamFile)
                            ErrMsg = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_FileErr;
                        else
                            ErrMsg = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NetError;
                    }
                }
            }
        }

        /// <summary>
        /// 所见即所得页面暂停播放
        /// </summary>
        private void RegisterMsg()
        {
            var service = CoreFactory.GetInstance().GetMessangerService();
            // Removing this instance's registration first keeps a single handler per instance for
            // the message, even if RegisterMsg runs again.
            service.GetMessanger().UnRegister(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
            service.GetMessanger().Register(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, Pause, this);
        }
        private void UnregisterMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.ResourcePlayerMsg.MSG_PAUSEMEDIAPLAYER, this);
        }
        private void ResourcePro_OnResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            // HaveEdit is set only once the view is loaded, so property changes raised while the
            // view is being set up do not count as edits.
            if (IsLoaded && (DataContext is PubViewModeBase))
            {
                (DataContext as PubViewModeBase).HaveEdit = true;
            }
        }
    }
}
