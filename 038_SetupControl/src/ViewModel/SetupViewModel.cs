/*
 * Drives the first setup panel. It picks and checks the install folder, shows the required and
 * free disk space, ties IsEnabled to the agreement checkbox, and starts either a fresh or an
 * overwrite install. SetupPath is stored in ContextService, so every read or write goes through a
 * drive check that maps a missing drive root to C:\. A write also refreshes the free-space text.
 * StartSetup uninstalls the old version and clears old files, with the LaunchUtils error counter
 * deciding whether to go on. CoverSetup first unregisters the add-in assemblies. Both end by
 * asking the host to show the Installation panel.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Core;
using System.Windows.Forms;
using MelroRex.LaunchUtils;
using Setup.Service;

namespace Setup.Control.ViewModel
{
    class SetupViewModel : PanelBaseViewModel
    {
        private string _freeSpace;
        private ICommand _checkBox_Click;
        private BackgroundWorker _worker;
        private ICommand _StartSetup;
        private ICommand _CoverSetup;
        private ICommand _recoverDefaultPath;
        private ICommand _changePath;

        /// <summary>
        /// Starts Collapsed, and FreeSpaceChange sets it to Visible when the target drive has less
        /// free space than the configured size.
        /// </summary>
        public Visibility _visibility=Visibility.Collapsed;
        public bool _isEnabled = true;
        /// <summary>
        /// Starts true, matching _isEnabled, so the agreement flag and IsEnabled agree until the
        /// checkbox is used.
        /// </summary>
        private bool _readAgreement=true;
        public SetupViewModel()
        {
            // Fills FreeSpace at once. This also reads SetupPath, so the drive correction is
            // applied here too.
            FreeSpaceChange();
        }

        public string SetupPath
        {
            get
            {
                string rootPath;
                // Reading can also write: if PathHelper reports the partition missing and gives a
                // root, that root text is replaced by C:\ in the stored path. For example, with
                // root Q:\ and no Q drive, Q:\Prod\Mod becomes C:\Prod\Mod.
                if (!PathHelper.DiskPartitionExists(ContextService.SetupPath, out rootPath)
                    && !string.IsNullOrEmpty(rootPath))//判断磁盘分区是否存在
                {
                    ContextService.SetupPath = ContextService.SetupPath.Replace(rootPath, "C:\\");//如果不存在，将该盘符替换成C盘
                }
                return ContextService.SetupPath;
            }
            set
            {
                // The value is stored before the check so that the same drive correction applies
                // to it. Free space is then worked out for the corrected drive before
                // PropertyChanged is raised.
                ContextService.SetupPath = value;
                string rootPath;
                if (!PathHelper.DiskPartitionExists(ContextService.SetupPath, out rootPath)
                    && !string.IsNullOrEmpty(rootPath))//判断磁盘分区是否存在
                {
                    ContextService.SetupPath = ContextService.SetupPath.Replace(rootPath, "C:\\");
                }
                FreeSpaceChange();
                OnPropertyChanged("SetupPath");
            }
        }

        public string NeedSize
        {
            get
            {
                // Formats the configured Size with FileUtils.FileSize. The setter ignores any
                // value, so this text depends only on the configuration.
                return string.Format("{0}:{1}",LocalizationService.GetThemeRes("RequiredSpace"),FileUtils.FileSize(ContextService.configure.Size));
            }
            set {  }
        }

        public string FreeSpace
        {
            get { return _freeSpace; }
            set
            {
                _freeSpace = value;
                OnPropertyChanged("FreeSpace");
            }
        }
        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }
        private void FreeSpaceChange()
        {
            try
            {
                // Path.GetPathRoot of the install path names the drive. Any failure, such as an
                // invalid path, is swallowed and leaves FreeSpace and Visibility as they were.
                var driveInfo = new DriveInfo(Path.GetPathRoot(SetupPath));
                var size = driveInfo.TotalFreeSpace;
                FreeSpace = string.Format("{0}:{1}",LocalizationService.GetThemeRes("AvailableSpace"), FileUtils.FileSize(size));
                // The configured Size is compared directly with TotalFreeSpace, which is in bytes.
                // A shortfall sets Visibility to Visible, and this method never collapses it
                // again.
                if ((size - ContextService.configure.Size) < 0)
                {
                    Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        public bool ReadAgreement
        {
            get { return _readAgreement; }
            set
            {
                _readAgreement = value;
                OnPropertyChanged("ReadAgreement");
            }
        }

        public ICommand CheckBox_Click
        {
            get
            {
                return _checkBox_Click ?? (_checkBox_Click = new BaseCommand(CheckBox_ClickExcute));
            }
        }

        private void CheckBox_ClickExcute()
        {
            // Copies the current agreement state into IsEnabled, so clearing the checkbox makes
            // IsEnabled false.
            if (_readAgreement)
            {
                IsEnabled = true;
            }
            else
            {
                IsEnabled = false;
            }
        }

        public ICommand StartSetup
        {
            get
            {
                return _StartSetup ??
                       (_StartSetup =
                        new BaseCommand(StartSetupExcute));
            }
        }

        public void StartSetupExcute()
        {
            try
            {
                // Path validation can itself throw. A false result and an exception both stop here
                // with a message and change nothing.
                if (!PathHelper.FilePathRight(ContextService.SetupPath))
                {
                    System.Windows.Forms.MessageBox.Show("请输入正确的存储路径","提示");

                    return;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message,"错误");
                return;
            }
            // Refuses to go on while a process named after ExeName without its extension is
            // running. For example, ExeName App.exe looks for processes named App.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ContextService.configure.ExeName)).Length != 0)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}{1}", ContextService.configure.ShortcutName,LocalizationService.GetThemeRes("InUse")));
                return;
            }
            // The counter is reset so that the check after uninstalling and deleting sees only
            // errors from those steps.
            MelroRex.LaunchUtils.Log.ErrorCount = 0;//日志计数器，清零
            ////卸载旧版
           var isDUnInstallok= UnInstallOldProductServer.DeleteOldProduct();
            if(isDUnInstallok)
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,"已卸载旧版安装程序");

            // Only when the program folder exists is the whole SetupPath tree deleted. After that,
            // just the program folder is recreated.
            var path = SetupPath + "\\" + ContextService.configure.ProgramDirectoryName;
            if (Directory.Exists(path))
            {
                FileUtils.DeleteDir(SetupPath);//删除安装目录
                Directory.CreateDirectory(path);
            }

            // Any error logged since the reset, from uninstalling or deleting, stops the switch to
            // the Installation panel.
            if (MelroRex.LaunchUtils.Log.ErrorCount > 0)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error,"清空安装目录失败");
                System.Windows.MessageBox.Show(LocalizationService.GetThemeRes("InstallErr").ToString());
                return;
            }
            PanelChanged(ControlPanel.Installation);
        }

        public ICommand CoverSetup
        {
            get
            {
                return _CoverSetup ??
                       (_CoverSetup =
                        new BaseCommand(CoverSetupEx));
            }
        }

        /// <summary>
        /// Overwrite install. It checks that the installed program is not running and deals with
        /// running WINWORD processes. It then unregisters the add-in and switches to the
        /// Installation panel. It neither validates the path nor clears the install folder.
        /// </summary>
        public void CoverSetupEx()
        {
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ContextService.configure.ExeName)).Length != 0) {
                System.Windows.Forms.MessageBox.Show(string.Format("{0}{1}", ContextService.configure.ShortcutName, LocalizationService.GetThemeRes("InUse")));
                return;
            }

            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension("WINWORD.EXE")).Length != 0)//WINWORD.EXE
            {
                // Cancel returns without changes. OK kills every WINWORD process without waiting
                // for it to close, then unregisters the add-in and moves on.
                if (System.Windows.MessageBox.Show("请关闭Microsoft word后再进行操作！", "警告",
                        MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    return;
                }
                else
                {
                    foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension("WINWORD.EXE")))
                    {
                        process.Kill();
                    }
                    UnRegisterWordImport();

                    PanelChanged(ControlPanel.Installation);
                }
            }
            else
            {
                UnRegisterWordImport();
                PanelChanged(ControlPanel.Installation);
            }
        }

    /// <summary>
    /// 反注册word试题导入加载项。
    /// 加载项为 TWPaperImport_x86.dll和TWPaperImport_x64.dll，分为32位和64位
    /// </summary>
        static private void UnRegisterWordImport() {
            // Unregisters the x86 DLL and then the x64 DLL under SetupPath\ModuleName\PaperImport,
            // using each .NET Framework version folder that matches v* and running its RegAsm.exe
            // with /u. If the x86 DLL is missing, the method returns before the x64 pass is tried.
            try
            {
                var moduleFullPath = ContextService.SetupPath + "\\" + ContextService.configure.ModuleName;

                #region 32位注册

                moduleFullPath = Path.Combine(moduleFullPath, "PaperImport");
                moduleFullPath = Path.Combine(moduleFullPath, "X86");
                moduleFullPath = Path.Combine(moduleFullPath, "TWPaperImport_x86.dll");
                if (!File.Exists(moduleFullPath))
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "没有找到文件{0}", moduleFullPath, "注册试题导入");
                    return;
                }

                // The Windows folder is the parent of the System folder, so C:\Windows\System32
                // gives C:\Windows\Microsoft.NET\Framework.
                string dir = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) +
                             "\\Microsoft.NET\\Framework";
                if(Directory.Exists(dir))
                {
                    // For x86, RegAsm from every matching version folder is run and its output
                    // logged. The x64 loop stops after the first RegAsm it finds.
                    foreach (var frameworkVersionDirInfo in new DirectoryInfo(dir).GetDirectories("v*")) 
                    { 
                        var regAsmPath = Path.Combine(frameworkVersionDirInfo.FullName, "RegAsm.exe"); 
                        // The DLL path is quoted so a path with spaces stays a single argument.
                        var arguments = string.Format("\"{0}\"",moduleFullPath); 
                        if (File.Exists(regAsmPath))
                        { 
                                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,"{0}",RunCmd(regAsmPath, arguments + " /u"), "注册试题导入");
                        } 
                    }
                }

                #endregion

                #region 64位的注册

                moduleFullPath = ContextService.SetupPath + "\\" + ContextService.configure.ModuleName;
                moduleFullPath = Path.Combine(moduleFullPath, "PaperImport");
                moduleFullPath = Path.Combine(moduleFullPath, "X64");
                moduleFullPath = Path.Combine(moduleFullPath, "TWPaperImport_x64.dll");
                if (!File.Exists(moduleFullPath))
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "没有找到文件{0}", moduleFullPath, "注册试题导入X64");
                    return;
                }

                string dir64 = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) + "\\Microsoft.NET\\Framework64";
                if (Directory.Exists(dir64))
                {
                    foreach (var frameworkVersionDirInfo in new DirectoryInfo(dir64).GetDirectories("v*"))
                    {
                        var regAsmPath = Path.Combine(frameworkVersionDirInfo.FullName, "RegAsm.exe");
                        var arguments = string.Format("\"{0}\"", moduleFullPath);
                        if (File.Exists(regAsmPath))
                        {
                            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, "{0}", RunCmd(regAsmPath, arguments + " /u"), "注册试题导入X64");
                            break;
                        }
                    }
                }
#endregion
                
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("反注册试题导入错误！");
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, ex.StackTrace, "删除安装目录出错", ex.Message);

            }
        }

        /// <summary>
        /// Runs the tool with no window and redirected streams, and returns all it wrote to
        /// standard output. ReadToEnd returns only once the tool closes its output. On failure it
        /// shows a message, logs the error and returns an empty string.
        /// </summary>
        private static string RunCmd(string file, string cmd)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.FileName = file;
                p.StartInfo.Arguments = cmd;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                string outStr = p.StandardOutput.ReadToEnd();
                p.Close();
                return outStr;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("反注册试题导入错误2！");
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, ex.StackTrace, "删除安装目录出错", ex.Message);
                return "";
            }
        }

        public ICommand RecoverDefaultPath
        {
            get { return _recoverDefaultPath ?? (_recoverDefaultPath = new BaseCommand(RecoverDefaultPathExcute)); }
        }

        private void RecoverDefaultPathExcute()
        {
            // Resets to DefultSetupPath\ProductName\ModuleName through the SetupPath setter, so
            // the drive correction and the free-space text are updated too.
            SetupPath = ContextService.configure.DefultSetupPath + "\\" + ContextService.configure.ProductName + "\\" + ContextService.configure.ModuleName;
            
        }

        public ICommand ChangePath
        {
            get { return _changePath ?? (_changePath = new BaseCommand(ChangePathExcute)); }
        }

        private void ChangePathExcute()
        {
            var fbd = new FolderBrowserDialog
            {
                Description = LocalizationService.GetThemeRes("BrowseFolder").ToString()
            };
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                SetupPath = fbd.SelectedPath;
                //使路径结果能够遵守安装习惯
                if (SetupPath.IndexOf("\\" + ContextService.configure.ProductName, StringComparison.Ordinal) == -1)
                {
                    SetupPath = SetupPath + "\\" + ContextService.configure.ProductName + "\\" + ContextService.configure.ModuleName;
                }
                else if (SetupPath.IndexOf("\\" + ContextService.configure.ModuleName, StringComparison.Ordinal) == -1)
                {
                    SetupPath = SetupPath + "\\" + ContextService.configure.ModuleName;
                }
                SetupPath = SetupPath.Replace("\\\\", "\\");
            }
        }

    }
}
