/*
 * Backs the closing setup panel. Its EndSetup command starts the installed program and then ends
 * the setup process. It does nothing when the LaunchUtils log has counted any error during
 * installation.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using MelroRex.LaunchUtils;
using Core;
using Setup.Service;

namespace Setup.Control.ViewModel
{
    public class InstallEndViewModel : PanelBaseViewModel
    {
        ICommand _endSetup;
        public ICommand EndSetup
        {
            get
            {
                return _endSetup ?? (_endSetup = new BaseCommand(EndSetupEx));
            }
        }

        public bool CanEndSetup()
        {
            return MelroRex.LaunchUtils.Log.ErrorCount == 0;
        }

        public void EndSetupEx()
        {
            //直接结束
            if (Log.ErrorCount > 0)
            {
                return;
            }
            var path = ContextService.SetupPath;
            if (!string.IsNullOrEmpty(ContextService.configure.ProgramDirectoryName))
            {
                // Example: SetupPath C:\P\M with ProgramDirectoryName Bin and ExeName App.exe
                // launches C:\P\M\Bin\App.exe, and C:\P\M\Bin is its working directory.
                path = path + "\\" + ContextService.configure.ProgramDirectoryName;
            }
            var exePath = path + "\\" + ContextService.configure.ExeName;         
            if (!File.Exists(exePath))
            {
                MessageBox.Show("启动程序路径出错");
                Log.Write(Log.LogType.Error, path, "启动程序路径出错","路径");
                return;
            }

            // The program is opened through the shell. Environment.Exit then ends setup at once
            // with the current exit code, without the normal window shutdown.
            ShellExcuteWin32.ShellExecute(IntPtr.Zero, "open", exePath, null, path, ShowWindowCommands.SW_SHOW);
            //关闭安装程序
            Environment.Exit(Environment.ExitCode);
        }
    }
}
