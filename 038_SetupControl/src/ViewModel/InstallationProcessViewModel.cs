/*
 * Runs the installation on a BackgroundWorker and shows its progress to the view. StartInstalla
 * starts the worker. Start unpacks temp.zip from the setup program's folder into SetupPath,
 * creates shortcuts and registers the product. It then runs an optional batch file and bundled
 * executables, reporting a percentage through the worker. ZipHelper's static progress event and
 * ReportProgessServer.Worker both feed this same worker, and its ProgressChanged handler updates
 * Progress and ShowOperation. Whenever the work method returns, early or not, the completion
 * handler detaches from ZipHelper and asks for the InstallEnd panel, where the error count decides
 * whether the program is launched.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using Core;
using Setup.Service;

namespace Setup.Control.ViewModel
{
    internal class InstallationProcessViewModel : PanelBaseViewModel
    {
        private string _title;
        private double _progress;
        private string _showOperation;
        private BackgroundWorker _worker;

        public InstallationProcessViewModel()
        {
            // Without a setup configuration, both Title and the log root are left unset.
            if (!ContextService.SetupConfigExists()) return;
            Title = string.Format("{0}{1}....",LocalizationService.GetThemeRes("BeingInstalled"), ContextService.configure.ShortcutName);
            // Points the LaunchUtils log at SetupPath\log, using SetupPath as it is when this view
            // model is created.
            MelroRex.LaunchUtils.Log.LogRootPath = ContextService.SetupPath+"\\log";
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ProgressString
        {
            get
            {
                // Example: Progress 45 gives the Completed resource text followed by :45%.
                return string.Format("{0}:{1}%",LocalizationService.GetThemeRes("Completed"),Progress);
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
                // ProgressString is computed from Progress, so its change is announced here as
                // well.
                OnPropertyChanged("ProgressString");
            }
        }

        public string ShowOperation
        {
            get { return _showOperation; }
            set
            {
                _showOperation = value;
                OnPropertyChanged("ShowOperation");
            }
        }

        public void StartInstalla()
        {
            // A new worker is created on each call. ReportProgress throws unless
            // WorkerReportsProgress is true.
            _worker = new BackgroundWorker
                          {
                              WorkerReportsProgress = true,
                              WorkerSupportsCancellation = true
                          };
            _worker.DoWork += Start;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            _worker.ProgressChanged += _worker_ProgressChanged;
            // Publishing the worker lets ReportProgessServer report into this run, so it has to be
            // set before RunWorkerAsync.
            ReportProgessServer.Worker= _worker;
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread. The MessageBox calls below are therefore shown from that
        /// thread, and progress reaches the view only through ReportProgress.
        /// </summary>
        private void Start(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(1000);
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null) return;
            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "开始安装");
            // Resetting the counter here means every later check, and the end panel, judge only
            // this run.
            MelroRex.LaunchUtils.Log.ErrorCount = 0;
            if (!ContextService.SetupConfigExists())
            {
                // With no configuration the worker reports 0 and returns. Completion still fires,
                // so the end panel is shown.
                worker.ReportProgress(0, LocalizationService.GetThemeRes("InstallErr"));
                return;
            }
            var modulePath = SetupPath + "\\" + ContextService.configure.ModuleName;
            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,modulePath, "模块安装路径");
            // When ClearSteupDir is set, an existing module folder is deleted and recreated empty.
            // Any error logged since the reset aborts the run.
            if (ContextService.configure.ClearSteupDir && Directory.Exists(modulePath))
            {
                 MelroRex.LaunchUtils.FileUtils.DeleteDir(modulePath);
                 Directory.CreateDirectory(modulePath); //创建一个空的插件目录
                 if (MelroRex.LaunchUtils.Log.ErrorCount != 0)
                 {
                     MessageBox.Show("删除安装目录失败,请尝试重启后重新安装!");
                     return;
                 }
            }
            // The handler is added to a static event and removed again in the completion handler.
            // Removing it there is harmless even when an early return skipped this line.
            MelroRex.LaunchUtils.ZipHelper.ReportProgress += ZipHelper_ReportProgress;
            // The archive sits beside the setup executable, found from BaseDirectory with any
            // trailing backslash trimmed. Its progress comes through ZipHelper_ReportProgress, and
            // the steps after it report 97, 98, 99 and then 100.
            MelroRex.LaunchUtils.ZipHelper.UnZip(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')+"\\temp.zip", SetupPath,0.97);
            if (MelroRex.LaunchUtils.Log.ErrorCount > 0)
            {
                MessageBox.Show(LocalizationService.GetThemeRes("InstallErr").ToString());
                return;
            }
            worker.ReportProgress(97, LocalizationService.GetThemeRes("CreateDesktopShortcut")+":"+MelroRex.LaunchUtils.Shortcut.GetDeskDir()+"\\"+ContextService.configure.ShortcutName+".lnk");
            MelroRex.LaunchUtils.Shortcut.CreateDesktopShortcut(SetupPath+"\\"+ContextService.configure.ProgramDirectoryName+"\\"+ContextService.configure.ExeName,ContextService.configure.ShortcutName);
            worker.ReportProgress(98, LocalizationService.GetThemeRes("CreateStartMenu"));
            MelroRex.LaunchUtils.Shortcut.CreateProgramsShortcut(SetupPath + "\\" + ContextService.configure.ProgramDirectoryName + "\\" + ContextService.configure.ExeName, ContextService.configure.ShortcutName, ContextService.configure.ProductName, ContextService.configure.ModuleName);
            MelroRex.LaunchUtils.Shortcut.CreateProgramsShortcut(SetupPath + "\\" + ContextService.configure.ProgramDirectoryName + "\\Uninstall\\Uninstall.exe", LocalizationService.GetThemeRes("Uninstall") + ContextService.configure.ShortcutName, ContextService.configure.ProductName, ContextService.configure.ModuleName);
            worker.ReportProgress(99, LocalizationService.GetThemeRes("WriteRegistry"));
            ProductServiceHelper.RegProductService(ContextService.configure,SetupPath);

            var path = ContextService.SetupPath;
            // When ProgramDirectoryName is empty the path is SetupPath with no trailing separator,
            // so the batch name is joined with Path.Combine, which adds one where it is missing.
            if (!string.IsNullOrEmpty(ContextService.configure.ProgramDirectoryName))
            {
                path = path + "\\" + ContextService.configure.ProgramDirectoryName + "\\";
            }

            // If a batch file is configured but missing, this is logged as an error and the run
            // continues.
            if (!string.IsNullOrEmpty(ContextService.configure.BatFileName))
            {
                var batFilePath = Path.Combine(path, ContextService.configure.BatFileName);
                if (MelroRex.LaunchUtils.FileUtils.Exists(batFilePath))
                {
                    ExBatFile(batFilePath);
                }
                else
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error,batFilePath, "bat文件缺失");
                }
              
            }

            var SetupFilePath = path;
            var exeFilePath = SetupFilePath + "\\RalmeNix.exe";

            // RalmeNix.exe runs hidden with the argument SetupRalmeNix and blocks this thread
            // until it exits. An exception is logged and the install goes on. A false result from
            // Start returns before the vcredist step and before the final 100 report.
            if (File.Exists(exeFilePath))
            {
                try
                {
                    //执行程序
                    var process = new Process
                    {
                        StartInfo =
                        {
                            FileName = exeFilePath,
                            WindowStyle = ProcessWindowStyle.Hidden,
                            Arguments= "SetupRalmeNix"
                        }
                    };

                    if (!process.Start())
                    {
                        MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "正在执行Inspect.exe");
                        if (process != null)
                            process.Close();
                        return;
                    }
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "1、正在执行RalmeNix.exe -SetupRalmeNix");
                    process.WaitForExit();
                    process.Close();
                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,ex.Message);
                }
            }
           

            var vcredistFilePath = path + "\\vcredist_x86_sp1.exe";

            // This launch has no try/catch. An exception ends the work method, BackgroundWorker
            // stores it in the completion arguments, and the completion handler does not read
            // e.Error, so it still moves to the end panel.
            if (File.Exists(vcredistFilePath))
            {
                var process = new Process
                {
                    StartInfo =
                    {
                        FileName = vcredistFilePath,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
                };
                if (!process.Start())
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "正在执行vcredist_x86_sp1.exe");
                    if (process != null)
                        process.Close();
                    return;
                }
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "2、正在执行vcredist_x86_sp1.exe");
                process.WaitForExit();
                process.Close();
            }
            // No state text is passed, so ShowOperation keeps the last message.
            worker.ReportProgress(100);
        }

        /// <summary>
        /// Adds the CopyFile resource text in front of ZipHelper's file text and forwards it, with
        /// ZipHelper's percentage, through _worker.
        /// </summary>
        void ZipHelper_ReportProgress(int percentProgress, string conten)
        {
            conten = string.Format("{0}:{1}", LocalizationService.GetThemeRes("CopyFile"), conten);
            _worker.ReportProgress(percentProgress, conten);

        } 
       protected string SetupPath {
            get { return ContextService.SetupPath; }
        }

        /// <summary>
        /// BackgroundWorker raises this on the synchronization context captured by RunWorkerAsync.
        /// When StartInstalla is called from the UI, bound properties can be set here directly.
        /// </summary>
        public void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            if (e.UserState != null)
            {
                ShowOperation = e.UserState.ToString();
            }
        }

        public void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MelroRex.LaunchUtils.ZipHelper.ReportProgress -= ZipHelper_ReportProgress;
            PanelChanged(ControlPanel.InstallEnd);
        }

        /// <summary>
        /// Runs the batch file without a shell window and blocks until it exits. UseShellExecute
        /// must be false for CreateNoWindow to take effect. A failure is logged with its stack
        /// trace instead of being thrown.
        /// </summary>
        private void ExBatFile(string filePath)
        {
            try
            {
                var p = new Process();                       //创建进程对象
                p.StartInfo.FileName = filePath;
                p.StartInfo.CreateNoWindow = false;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;              //不显示窗口
                p.Start();                                      //启动
                p.WaitForExit();                                //等待执行完成后退出进程
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.StackTrace, ex.Message,"执行bat文件出错");
            }
        }
    }
}
