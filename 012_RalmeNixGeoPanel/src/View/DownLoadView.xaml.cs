/*
 * WPF user control that builds a download URL from server configuration once it is loaded. It
 * downloads a file to GeoPanelEnvironmentCheck._downFile, shows progress in myProcess and then
 * launches that file with elevation. The download service is fetched on Loaded, and its progress
 * and completion callbacks are set before DownFile starts. Both callbacks queue their UI work on
 * the application dispatcher. The shared isCancel flag, set by the cancel button, makes the
 * progress, completion and launch steps return early.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GeoPanel.Language;
using RalmeNix.GeoPanel.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeoPanel.View
{
    public partial class DownLoadView : UserControl
    {
        /// <summary>
        /// Checked by the callbacks and ExecuteExe, which may run after cancellation, so that they
        /// neither update the UI nor launch the file.
        /// </summary>
        private bool isCancel = false;
        /// <summary>
        /// Null until the Loaded handler assigns it, which is why the cancel handler checks it.
        /// </summary>
        private IDownloadService http;

        public DownLoadView()
        {
            InitializeComponent();
            Loaded += DownLoadView_Loaded;
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f3f5"));
        }

        private void DownLoadView_Loaded(Object sender, RoutedEventArgs e)
        {
            http = BusinessFactory.GetInstance().GetDownloadService();
            DownLoadInstall();
        }

        private void DownLoadInstall()
        {
            // This check sits outside the try below, so the exception escapes the Loaded handler
            // instead of showing a message box.
            if (string.IsNullOrEmpty(ServerUriService.GeometryUrl))
            {
                throw new System.Exception("GeometryUrl is null -" + ServerUriService.GeometryUrl);
            }

            //下载包路径

            string downUrl = ServerUriService.DlsRedirectURL;

            int index = downUrl.LastIndexOf("/", StringComparison.Ordinal);

            // Appends a slash unless the URL already ends with one, e.g. "srv/dl" becomes
            // "srv/dl/".
            if (index != downUrl.Length - 1)
            {
                downUrl = downUrl + "/";
            }

            downUrl = downUrl + ServerUriService.GeometryUrl;

            // Only a GeometryUrl that ends in ".html/" reaches this branch, e.g.
            // "srv/dl/page.html/" becomes "srv/dl/page.html".
            if (downUrl.EndsWith(".html/"))
            {
                downUrl = downUrl.TrimEnd('/');
            }

            // Cuts everything after the last slash to keep the directory path, e.g.
            // "srv/dl/geo/setup.exe" becomes "srv/dl/geo/", and "srv/dl/page.html" becomes
            // "srv/dl/".
            index = downUrl.LastIndexOf("/", StringComparison.Ordinal);

            if (index > 0 && index < downUrl.Length - 1)
            {
                downUrl = downUrl.Substring(0, index + 1);
            }

            try
            {
                // Only exceptions thrown while starting the download land here; failures reported
                // later go through OnReturnComplete.
                DownLoad(downUrl, GeoPanelEnvironmentCheck._downFile);
            }
            catch (Exception ex)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GeoPanel_DownloadError + " -" + downUrl, ex.Message);
            }
        }

        private void DownLoad(string url, string savePath)
        {
            // Both callbacks must be assigned before DownFile is called.
            http.OnProcess = OnProcess;
            http.OnReturnComplete = (result, msg, ex) =>
                {
                    if (isCancel)
                        return;
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        Close();
                        // The file is launched only when the result is true, no exception is
                        // reported and the file exists. Every other outcome falls through to the
                        // warning below.
                        if (result && ex == null)
                        {
                            if (File.Exists(savePath))
                            {
                                // Blocks the dispatcher thread for 200 ms before the launch.
                                Thread.Sleep(200);
                                ExecuteExe();
                                return;
                            }
                        }
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.LanguageKeys.GeoPanel_GetDownloadFailedInfo, msg, savePath), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                    }));
                };
            http.DownFile(url, savePath, Guid.NewGuid().ToString(), null, null, "0", false);
        }

        private void OnProcess(float radio, long currentSize, long totalSize)
        {
            if (isCancel)
                return;
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Sizes are shown in KiB so they fit the int range, e.g. 3,145,728 bytes
                    // becomes 3072.
                    myProcess.Maximum = (int)(totalSize / 1024);
                    myProcess.Value = (int)(currentSize / 1024);
                }));
        }

        private void ExecuteExe()
        {
            if (isCancel)
                return;
            if (File.Exists(GeoPanelEnvironmentCheck._downFile))
            {
                FileInfo info = new FileInfo(GeoPanelEnvironmentCheck._downFile);
                // A file of 1024 bytes or less is not launched, and no message is shown.
                if (info.Length > 1024)
                {
                    System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
                    processInfo.FileName = GeoPanelEnvironmentCheck._downFile;
                    // The "runas" verb asks Windows to start the file elevated, which shows the
                    // UAC prompt.
                    processInfo.Verb = "runas";
                    try
                    {
                        System.Diagnostics.Process.Start(processInfo);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // The elevation prompt was declined or the installer could not be started.
                    }
                }
            }
            else
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GeoPanel_FileNotExist + "-" + GeoPanelEnvironmentCheck._downFile);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set at once, before the queued stop and close, so callbacks arriving in
            // between return early.
            isCancel = true;
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (http != null)
                {
                    http.StopHttp();
                }
                Close();
            }));
        }

        private void Close()
        {
            // If the control is not hosted in a Window, nothing is closed.
            Window win= VisualTreeUtils.GetParentObject<Window>(this, "window");
            if (win != null)
            {
                win.Close();
            }
        }
    }
}
