/*
 * Keeps one detection-info window per process and opens a detected item's download path from its
 * button. GetInstance creates the window lazily. The close button and the Closed handler both
 * clear the shared instance, so the next call builds a fresh window. OpenPath first launches the
 * program registered as the default http open command, with the path as its argument. If that
 * throws, it starts the path directly.
 */
using System;
using System.Windows;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.ViewModel.EnviromentDetect;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using Microsoft.Win32;

namespace RalmeNix.PrepareCenter.View.EnviromentDetect
{
    /// <summary>
    /// DetectInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DetectInfoWindow
    {
        private static DetectInfoWindow _instance;
        private DetectInfoWindow()
        {
            InitializeComponent();
            // Clears the shared field only while it still points to this window, so closing an
            // older window never drops a newer instance.
            Closed += (sender, args) =>
            {
                if (_instance == this)
                {
                    _instance = null;
                }
            };
        }

        /// <summary>
        /// Single window per process; the instance is cleared whenever the window closes.
        /// </summary>
        public static DetectInfoWindow GetInstance()
        {
            return _instance ?? (_instance = new DetectInfoWindow());
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            _instance = null;
            this.Close();
        }

        private void DetectInfoWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            var vm = new DetectInfoWindowViewModel();
            DataContext = vm;
        }

        private void ButtonDownload_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            if (btn != null)
            {
                // The button's Tag carries the DetectInfo row; a missing or differently typed Tag
                // does nothing.
                var di = btn.Tag as DetectInfo;
                if (di != null)
                {
                    OpenPath(di.DownloadPath);
                }
            }
        }

        private bool OpenPath(string strPath)
        {
            try
            {
                RegistryKey defaultKey = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command");
                if (defaultKey != null)
                {
                    // The executable comes from the first quoted part of the registered command. A
                    // value like "browser.exe" "%1" splits on quotes into "", browser.exe, " ", %1
                    // and "", so index 1 is the program. An unquoted or missing value throws here
                    // and reaches the fallback.
                    string[] command = ((string)defaultKey.GetValue(null, null)).Split('"');

                    System.Diagnostics.Process.Start(command[1], strPath);
                }
            }
            catch (Exception e)
            {
                try
                {
                    System.Diagnostics.Process.Start(strPath);
                    return true;
                }
                catch (Exception e2)
                {
                    return false;
                }
            }
            return true;
        }
        
    }
}
