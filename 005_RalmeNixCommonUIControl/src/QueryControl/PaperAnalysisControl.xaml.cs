/*
 * Hosts a WpfWebkit browser that shows the page at PaperAnalysisUrl. The URL is assigned only when
 * the browser reports AfterCreated, so setting the property after that point does not navigate.
 * Unloading disposes the browser, and the next Loaded builds a replacement inside the same border.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using static RalmeNix.CommonUIControl.ContextService;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// PaperAnalysisControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaperAnalysisControl : UserControl
    {

        public string PaperAnalysisUrl { set; get; }


        public PaperAnalysisControl()
        {
            InitializeComponent();
            wbGameFlash.AfterCreated += webBrowser_AfterCreated;
            Loaded += PaperAnalysisControl_OnLoaded;
        }

        public PaperAnalysisControl(string strUrl)
        {
            InitializeComponent();
            PaperAnalysisUrl = strUrl;
            wbGameFlash.AfterCreated += webBrowser_AfterCreated;
            Loaded += PaperAnalysisControl_OnLoaded;
        }



        void webBrowser_AfterCreated()
        {
            wbGameFlash.Url =PaperAnalysisUrl;
        }

        public void Dispose()
        {

            DispatcherUtils.Invoke(() => wbGameFlash.Dispose());
        }


        /// <summary>
        /// Unloading disposes the browser. A control that is loaded again gets a new browser.
        /// </summary>
        private void PaperAnalysisControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
            _disposed = true;
        }

        private bool _disposed;

        private void PaperAnalysisControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The first Loaded keeps the browser declared in the XAML; only a load that follows an
            // unload replaces it.
            if (!_disposed) return;
            _disposed = false;
            wbGameFlash = new WpfWebControl.WpfWebkit();
            // The new browser needs the handler again, or it would never receive PaperAnalysisUrl.
            wbGameFlash.AfterCreated += webBrowser_AfterCreated;
            bdGameFlash.Child = wbGameFlash;
        }


    }
}
