// Stand-in for the CefGlue renderer's WPF browser (Xilium.CefGlue.WPF.WpfCefBrowser): an empty
// control. It reports itself created once it is loaded, keeps the address it is sent to and
// renders nothing; no page loads, so no load, error or page message is ever reported.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Xilium.CefGlue.WPF
{
    public class WpfCefBrowser : ContentControl, IDisposable
    {
        private bool _created;

        public WpfCefBrowser()
        {
            Loaded += OnLoaded;
        }

        public event EventHandler BrowserCreated;
        public event EventHandler<LoadEndEventArgs> LoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        /// <summary>A message the page sends to the program.</summary>
        public event Action<string> CefMessageReceived;

        public string Address { get; private set; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_created)
            {
                return;
            }
            _created = true;
            var created = BrowserCreated;
            if (created != null)
            {
                created(this, EventArgs.Empty);
            }
        }

        public void NavigateTo(string url)
        {
            Address = url;
        }

        public bool CanGoBack()
        {
            return false;
        }

        public void GoBack()
        {
        }

        public bool CanGoForward()
        {
            return false;
        }

        public void GoForward()
        {
        }

        public void Refresh()
        {
        }

        public void ExecuteScript(string code, string url = null)
        {
        }

        /// <summary>A message for the page.</summary>
        public void SendCefMessage(string message)
        {
        }

        public void SetZoomLevel(double zoomLevel)
        {
        }

        public void HideTooltip()
        {
        }

        public void Dispose()
        {
        }
    }

    public sealed class LoadEndEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    public sealed class LoadErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string FailedUrl { get; set; }
    }
}
