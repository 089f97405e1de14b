using System;
using System.IO;
using System.Windows.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.Control
{
    /// <summary>
    /// Plays a Flash animation (swf, a local path or an http address) in the web view; Play and
    /// Pause go to the Flash player's own script methods on the page's embedded movie.
    /// </summary>
    public partial class FlashControl : UserControl, IDisposable
    {
        private readonly string _uri;
        private bool _created;

        public FlashControl(string uri)
        {
            InitializeComponent();
            _uri = uri;
            WebKit.AfterCreated += WebKit_AfterCreated;
        }

        public void Play()
        {
            Script("Play");
        }

        public void Pause()
        {
            Script("StopPlay");
        }

        public void Dispose()
        {
            WebKit.AfterCreated -= WebKit_AfterCreated;
            WebKit.Dispose();
        }

        private void WebKit_AfterCreated()
        {
            DispatcherUtils.Invoke(() =>
            {
                _created = true;
                if (!string.IsNullOrEmpty(_uri))
                {
                    WebKit.Url = Path.IsPathRooted(_uri) && !_uri.Contains("://") ? new Uri(_uri).AbsoluteUri : _uri;
                }
            });
        }

        private void Script(string method)
        {
            if (_created)
            {
                WebKit.ExecuteScript("var movie = document.embeds[0]; if (movie && movie." + method + ") { movie." + method + "(); }");
            }
        }
    }
}
