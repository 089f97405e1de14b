using System.Windows.Controls;
using MelroRex.LaunchUtils;
using NorteTra.AiPlayer.AvCore;
using NorteTra.Aiplayer.Avcore;

namespace RalmeNix.Aiplayer.View
{
    /// <summary>
    /// The video studio's screen: plays the live stream it is started on (006's AvImpl rendering into
    /// a hosted WinForms panel) until it is shut down.
    /// </summary>
    public partial class VideoScreenControl : UserControl
    {
        private AvImpl _avImpl;

        public VideoScreenControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plays the stream at uri, replacing one already playing.
        /// </summary>
        public void Start(string uri)
        {
            ShutDown();
            if (string.IsNullOrEmpty(uri))
            {
                return;
            }
            var avImpl = new AvImpl(VideoPanel.Handle);
            var result = WpfVideoControl.Open(avImpl, uri);
            if (result != AvErrorEnum.Success)
            {
                Log.Write(Log.LogType.Info, "Video screen open failed: " + result, "VideoScreenControl");
                return;
            }
            avImpl.Play(AvImpl.CodecFileTypeVideo, 0);
            _avImpl = avImpl;
        }

        public void ShutDown()
        {
            if (_avImpl == null)
            {
                return;
            }
            _avImpl.Close(AvImpl.CodecFileTypeVideo);
            _avImpl = null;
        }
    }
}
