using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.Aiplayer.View;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel;
using Color = System.Windows.Media.Color;
using RalmeNix.CommonUIControl.Language;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// AudioFile.xaml 的交互逻辑
    /// </summary>
    public partial class AudioFile : AiLogoutCloseWindow
    {
        /// <summary>
        /// Builds the window with nothing in BorderVideo, so the visibility handler finds no child
        /// and does nothing.
        /// </summary>
        public AudioFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// obj is kept in Tag for the caller, but only when the source passes the exam check.
        /// </summary>
        public AudioFile(string mediaUri, out AvErrorEnum avErrorEnum, object obj,AddinService.Interface.Context.IContext context)
        {
            InitializeComponent();
          

            var webProxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(context.Proxy);

          
            // -（学生考试机）如果以http,rmtp等协议，则无法播放
            if (context.RunType == AddinService.Enum.RunType.ExamRun)
            {
                if (!string.IsNullOrEmpty(mediaUri) &&
                 (mediaUri.StartsWith("rtmp://") || mediaUri.StartsWith("http://")))
                {
                    // The out parameter must be set before returning, and this early exit also
                    // skips Tag, the player and the close-event hookup.
                    avErrorEnum = AvErrorEnum.E_TEACHER_URI_CAN_NOT_USER;
                    return;
                }
            }

            var videoControl = new AudioPlayControl(mediaUri, out avErrorEnum, webProxy, true);

            this.Tag = obj;

            // The control is built even on failure but is made visible only on Success; the close
            // hookup and placement below happen either way.
            if (avErrorEnum == AvErrorEnum.Success)
            {
                videoControl.AudioVisible();
            }
            videoControl.OnbtnAudioClose += new RoutedEventHandler(videoControl_OnbtnAudioClose);

            BorderVideo.Child = videoControl;
        }

        /// <summary>
        /// Same flow as the constructor above, except that no caller object is stored and the proxy
        /// is looked up only after the exam check passes.
        /// </summary>
        public AudioFile(string mediaUri, out AvErrorEnum avErrorEnum, AddinService.Interface.Context.IContext context)
        {
            InitializeComponent();

            if (context.RunType == AddinService.Enum.RunType.ExamRun)
            {
                if (!string.IsNullOrEmpty(mediaUri) &&
                 (mediaUri.StartsWith("rtmp://") || mediaUri.StartsWith("http://")))
                {
                    avErrorEnum = AvErrorEnum.E_TEACHER_URI_CAN_NOT_USER;
                    return;
                }
            }


            var webProxy = BusinessFactory.GetInstance().GetProxyService().GetWebProxy(context.Proxy);


            var videoControl = new AudioPlayControl(mediaUri, out avErrorEnum, webProxy, true);

            if (avErrorEnum == AvErrorEnum.Success)
            {
                videoControl.AudioVisible();
            }

            videoControl.OnbtnAudioClose += new RoutedEventHandler(videoControl_OnbtnAudioClose);

            BorderVideo.Child = videoControl;
        }

        /// <summary>
        /// Raised when the inner player's close button fires, with that player's sender and
        /// arguments passed on unchanged.
        /// </summary>
        public event RoutedEventHandler OnbtnAudioClose;


        private void videoControl_OnbtnAudioClose(object sender, RoutedEventArgs e)
        {
            if (null != OnbtnAudioClose)
            {
                OnbtnAudioClose(sender, e);
            }
        }

        private void AudioFile_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs for any visibility change after load, whether hiding or showing, and stops
            // playback when the child is an AudioPlayControl.
            if (BorderVideo.Child != null && this.IsLoaded)
            {
                if (BorderVideo.Child is AudioPlayControl)
                {
                    (BorderVideo.Child as AudioPlayControl).ClosePlay();
                }
            }

        }

        //移动窗体
        private void BorderAudio_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The base handler runs first. DragMove is then called only for a press inside
            // borderAudio's bounds while the left button is still down, since DragMove throws if
            // the left button is not pressed.
            this.OnMouseLeftButtonDown(e);
            var p = e.GetPosition(borderAudio);
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                if (p.X >= 0 && p.X < borderAudio.ActualWidth && p.Y >= 0 && p.Y < borderAudio.ActualHeight)
                {
                    this.DragMove();
                }

            }
        }
    }
}
