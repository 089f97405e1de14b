/*
 * Shows a web page in a popup: the browser control receives Url only when it raises AfterCreated,
 * so Url has to be set before the control finishes creating, and the control is disposed on
 * Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.PrepareCenter.View.PopUpMsg {
    /// <summary>
    /// PopWeb.xaml 的交互逻辑
    /// </summary>
    public partial class PopWeb {
        public String Url { get; set; }

        public PopWeb() {
            InitializeComponent();
        }

        private void PopWeb_OnLoaded(object sender, RoutedEventArgs e) {
            webkit.AfterCreated += WebkitOnAfterCreated;
        }

        private void WebkitOnAfterCreated() {
            webkit.Url = Url;
        }

        private void PopWeb_OnUnloaded(object sender, RoutedEventArgs e) {
            webkit.AfterCreated -= WebkitOnAfterCreated;
            webkit.Dispose();
        }
    }
}
