using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Panel;
using WpfWebControl.control;
using WpfWebControl.handler;
using WpfWebControl.jscallback;
using WpfWebControl.model;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF;

namespace WpfWebControl
{
    /// <summary>
    /// The program's web view: a CefGlue WPF browser (WebBrowser) with a layer above it for
    /// players a page places (PlayMedia). Pages reach the program through the JS scheme handler
    /// (RegisterJsObject) and play audio through AudioWebkit's page messages.
    /// </summary>
    public class WpfWebkit : UserControl, IDisposable
    {
        /// <summary>
        /// The fake host that page scripts post method=&lt;name&gt; calls to; FakeHttpDomain's host
        /// serves the program's files.
        /// </summary>
        public const string JsCallHost = "jscallback";

        public static readonly RoutedEvent SuccessLoadEvent = EventManager.RegisterRoutedEvent("SuccessLoad",
            RoutingStrategy.Bubble, typeof(EventHandler<LoadedEventArgs>), typeof(WpfWebkit));

        public static readonly RoutedEvent FailLoadEvent = EventManager.RegisterRoutedEvent("FailLoad",
            RoutingStrategy.Bubble, typeof(EventHandler<FailLoadEventArgs>), typeof(WpfWebkit));

        private readonly Canvas _playerLayer = new Canvas();
        private readonly AudioWebkit _audioWebkit;
        private JsHtmlCallBackBase _jsObject;
        private string _url;

        public WpfWebkit()
        {
            WebBrowser = new WpfCefBrowser();
            WebBrowser.BrowserCreated += (sender, e) =>
            {
                var afterCreated = AfterCreated;
                if (afterCreated != null) afterCreated();
            };
            WebBrowser.LoadEnd += (sender, e) => Dispatcher.Invoke(new Action(() =>
                RaiseEvent(new LoadedEventArgs(SuccessLoadEvent, this) { Url = e.Url })));
            WebBrowser.LoadError += (sender, e) => Dispatcher.Invoke(new Action(() =>
                RaiseEvent(new FailLoadEventArgs(FailLoadEvent, this) { ErrorCode = e.ErrorCode, Url = e.FailedUrl })));
            WebBrowser.CefMessageReceived += message =>
            {
                var received = CefMessageReceivedEvent;
                if (received != null) received(message);
            };

            var grid = new Grid();
            grid.Children.Add(WebBrowser);
            grid.Children.Add(_playerLayer);
            Content = grid;
            SizeChanged += (sender, e) => RefreshZoom();

            _audioWebkit = new AudioWebkit(this);
        }

        /// <summary>Raised once the browser exists; set Url from here on.</summary>
        public event Action AfterCreated;

        /// <summary>A JSON message from the page (see CefMessage).</summary>
        public event Action<string> CefMessageReceivedEvent;

        public event EventHandler<LoadedEventArgs> SuccessLoad
        {
            add { AddHandler(SuccessLoadEvent, value); }
            remove { RemoveHandler(SuccessLoadEvent, value); }
        }

        public event EventHandler<FailLoadEventArgs> FailLoad
        {
            add { AddHandler(FailLoadEvent, value); }
            remove { RemoveHandler(FailLoadEvent, value); }
        }

        public WpfCefBrowser WebBrowser { get; private set; }

        /// <summary>The page's zoom factor (1 = 100%); page positions times this are view positions.</summary>
        public double Zoomlevel { get; } = 1;

        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                WebBrowser.NavigateTo(value);
            }
        }

        /// <summary>
        /// Binds the object whose public methods the page calls, and serves the program's folder
        /// under JsHtmlCallBackBase.FakeHttpDomain, both through the JS scheme handler.
        /// </summary>
        public void RegisterJsObject(JsHtmlCallBackBase obj)
        {
            _jsObject = obj;
            var factory = new JSSchemeHandlerFactory(obj);
            CefRuntime.RegisterSchemeHandlerFactory("http", new Uri(JsHtmlCallBackBase.FakeHttpDomain).Host, factory);
            CefRuntime.RegisterSchemeHandlerFactory("http", JsCallHost, factory);
        }

        public void ExecuteScript(string script)
        {
            WebBrowser.ExecuteScript(script);
        }

        public void SendCefMessage(string message)
        {
            WebBrowser.SendCefMessage(message);
        }

        public void Refresh()
        {
            WebBrowser.Refresh();
        }

        /// <summary>Applies Zoomlevel to the page again, e.g. after a new page when the size stayed.</summary>
        public void RefreshZoom()
        {
            WebBrowser.SetZoomLevel(Zoomlevel);
        }

        public void HideTooltip()
        {
            WebBrowser.HideTooltip();
        }

        /// <summary>
        /// Shows a player above the page at the box the page gave; the player shown before goes.
        /// </summary>
        public void PlayMedia(IResourcePanelView view, playerPosition position, EpubResourceType type)
        {
            RemovePlayer();
            var element = view as FrameworkElement;
            if (element == null || position == null)
            {
                return;
            }
            element.Width = position.width * Zoomlevel;
            element.Height = position.height * Zoomlevel;
            Canvas.SetLeft(element, position.left * Zoomlevel);
            Canvas.SetTop(element, position.top * Zoomlevel);
            _playerLayer.Children.Add(element);
        }

        /// <summary>Closes the players shown above the page.</summary>
        public void RemovePlayer()
        {
            foreach (var child in _playerLayer.Children)
            {
                var player = child as IDisposable;
                if (player != null) player.Dispose();
            }
            _playerLayer.Children.Clear();
        }

        public void Dispose()
        {
            RemovePlayer();
            _audioWebkit.Dispose();
            if (_jsObject != null)
            {
                _jsObject.Dispose();
                _jsObject = null;
            }
            WebBrowser.Dispose();
        }
    }
}
