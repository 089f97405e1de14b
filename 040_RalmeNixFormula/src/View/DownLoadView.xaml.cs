/*
 * Downloads an installer into the temporary folder when the view loads, shows download progress,
 * and then starts the installer with elevation if the download succeeded. The download service is
 * fetched on load and shared with the cancel handler. Its progress and completion callbacks are
 * set before the transfer starts, and both queue their UI work onto the application dispatcher.
 * The cancel flag set on click makes later callbacks return early. The hosting window is closed
 * both on completion and on cancel.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.Formula.Controls;
using RalmeNix.Formula.Language;
using System.IO;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalmeNix.BusinessCommon;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.MsgBoxService;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Formula.View
{
    public partial class DownLoadView : UserControl
    {
        /// <summary>
        /// Built on load by joining FormulaData.TempPath and the file name with plain
        /// concatenation, so the path is only valid when TempPath ends with a separator.
        /// </summary>
        private string _downFile = string.Empty;

        /// <summary>
        /// Only the cancel button sets this flag. Once it is true, the progress, completion and
        /// launch steps return without acting.
        /// </summary>
        private bool isCancel = false;

        /// <summary>
        /// Assigned only in the Loaded handler, so it stays null until the control has loaded.
        /// </summary>
        private IDownloadService http = null;

        public DownLoadView()
        {
            InitializeComponent();
            Loaded += DownLoadView_Loaded;
            Background  = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f2f3f5"));  //背景色
        }

        void DownLoadView_Loaded(object sender, RoutedEventArgs e)
        
        {
            _downFile = FormulaData.TempPath+"SetupCAB.exe";
            http = BusinessFactory.GetInstance().GetDownloadService();
            DownLoadInstall();
        }

        /// <summary>
        /// 下载安装包，进行安装
        /// </summary>
        private void DownLoadInstall()
        {
            // This check runs before the try block, so its exception goes to the Loaded handler
            // and not to the message box below. The URL that is actually used comes from
            // DlsRedirectURL.
            if (string.IsNullOrEmpty(ServerConfig.ServerUriService.ScienceWordUrl))
            {
                throw new Exception("ScienceWordUrl is null -" + ServerConfig.ServerUriService.ScienceWordUrl);
            }

            string url = ServerConfig.ServerUriService.DlsRedirectURL;

            if (url.LastIndexOf("/", StringComparison.Ordinal) != url.Length - 1)
            {
                url += "/";
            }
            url += "tools/SetupCAB.exe";
            try
            {
                // Any old copy is deleted first, because the completion callback decides success
                // partly by whether a file exists at the save path.
                if (System.IO.File.Exists(_downFile))
                {
                    System.IO.File.Delete(_downFile);                  
                }
                DownLoad(url, _downFile);
            }
            catch (Exception e)
            {
                // Only errors thrown while deleting the old file or starting the download land
                // here. Failures that the service reports later arrive through the completion
                // callback instead.
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Formula_DownloadError+ " -"+url, e.Message,
                                      ShowModes.Informationmodal);
            }
        }

        /// <summary>
        /// 网络获取下载文件
        /// </summary>
        private void DownLoad(string url, string savePath)
        {
            // Both callbacks are assigned before DownFile is called, so they are already in place
            // when the transfer begins.
            http.OnProcess = OnProcess;
            http.OnReturnComplete = (bool result, string msg, object ex) =>
                                        {
                                            if (isCancel) return;
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                                      {
                                                                                                          // On every completion that was not cancelled, the
                                                                                                          // window closes first, and the launch or the failure
                                                                                                          // message follows after the view is gone.
                                                                                                          Close();
                                                                                                          // Success needs all three conditions: the service
                                                                                                          // reports true, there is no exception object, and
                                                                                                          // the file is present at savePath. Anything else
                                                                                                          // shows the localized failure text with msg and
                                                                                                          // savePath as its format arguments.
                                                                                                          if (result && ex == null && System.IO.File.Exists(savePath))
                                                                                                          {
                                                                                                              Thread.Sleep(200);
                                                                                                              ExecuteExe();
                                                                                                              return;
                                                                                                          }
                                                                                                          MsgBoxService.ShowMsg(
                                                                                                              string.Format(
                                                                                                                  LanguageFactory
                                                                                                                      .
                                                                                                                      LanguageKeys
                                                                                                                      .
                                                                                                                      Formula_GetDownloadFailedInfo,
                                                                                                                  msg, savePath), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning,
                                                                                                              ShowModes
                                                                                                                  .
                                                                                                                  Informationmodal);
                                                                                                      }));
                                        };
            // A new GUID string is passed on every call; the remaining trailing arguments are
            // constants.
            http.DownFile(url, savePath, Guid.NewGuid().ToString(), null, null, "0", false);
        }

        private void OnProcess(float radio, long currentSize, long totalSize)
        {
            if (isCancel) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          // Sizes are shown in whole kilobytes through integer
                                                                          // division. For example, a totalSize of 5,242,880
                                                                          // and a currentSize of 1,500 give a maximum of 5120
                                                                          // and a value of 1.
                                                                          myProcess.Maximum = (int)(totalSize / 1024);

                                                                          myProcess.Value = (int)(currentSize / 1024);
                                                                      }));
        }

        /// <summary>
        /// 执行EXE文件
        /// </summary>
        private void ExecuteExe()
        {
            if (isCancel) return;
            if (System.IO.File.Exists(_downFile))
            {
                System.IO.FileInfo f = new System.IO.FileInfo(_downFile);
                if (f.Length > 1024) //说明文件大于1K
                {
                    // The runas verb asks the shell to start the installer elevated. Process.Start
                    // returns as soon as the process is launched and does not wait for the
                    // installer to finish.
                    ProcessStartInfo startinfo = new ProcessStartInfo { FileName = _downFile ,Verb = "runas"};  //win7，需要管理员权限
                    Process.Start(startinfo);
                    return;
                }
            }
            else
            {
                // A missing installer is reported with its path appended to the localized text.
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Formula_InstallationFileDoesNotExist + "-" + _downFile, "",
                                      ShowModes.Informationmodal);
            }
        } 

        private void btnCancel_Click(object sender, RoutedEventArgs e)  
        {
            // The flag is set before anything is queued, so any progress or completion callback
            // that arrives after this point skips its work.
            isCancel = true;
            // Stopping the service and closing the window both run through the dispatcher. http is
            // null-checked because it is only assigned once the control has loaded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                      {
                                                                          if (http != null) http.StopHttp();  
                                                                          Close();
                                                                      }));
        }

        private void Close()
        {
            // Asks VisualTreeUtils for an enclosing Window. When none is returned, nothing is
            // closed and the view stays visible.
            var window=VisualTreeUtils.GetParentObject<Window>(this, "window");
            if (window!=null)
            {
                window.Close();
            }
        }
       
    }
}
