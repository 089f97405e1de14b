/*
 * View model for the opening screen. It reads the uninstall configuration to build the tip text.
 * Its command reads the configuration again and refuses to continue while the configured program
 * is running; otherwise it switches to the progress panel. Configuration errors are always logged,
 * but they are shown to the user only when the command runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using MelroRex.LaunchUtils;
using Core;
using Uninstall.Service;

namespace Uninstall.Control.ViewModel
{
    class UnInstallIndexViewModel : PanelBaseViewModel
    {
        private ICommand _UnInstall;

        public UnInstallIndexViewModel()
        {
            string errorMsg = "";
            var configure = UninstallServer.GetConfigure(out errorMsg);
            // Either a non-empty error message or a null configuration counts as failure, and Tips
            // then stays null.
            if (!String.IsNullOrEmpty(errorMsg) || configure == null)
            {
                Log.Write(Log.LogType.Error, errorMsg, "读取安装配置出错");
                return;
            }
            Tips = LocalizationService.GetThemeRes("UninstallTips").ToString().Replace("{0}", configure.ShortcutName);
        }

        public ICommand UnInstall
        {
            // _UnInstall is never assigned, so each read returns a new command bound to
            // UnInstallExcute.
            get { return _UnInstall ?? new BaseCommand(UnInstallExcute); }
        }

        public void UnInstallExcute()
        {
            string errorMsg = "";
            var configure = UninstallServer.GetConfigure(out errorMsg);
            if (!String.IsNullOrEmpty(errorMsg) || configure == null)
            {
                Log.Write(Log.LogType.Error, errorMsg, "读取安装配置出错");
                MessageBox.Show(LocalizationService.GetThemeRes("ReadingSetupConfigureErr").ToString());
                return;
            }
            // Running processes are matched by the configured executable's name without path or
            // extension, so an ExeName of app.exe looks for processes named app.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(configure.ExeName)).Length > 0)
            {
                errorMsg = String.Format("\"{0}\"{1}", configure.ShortcutName, LocalizationService.GetThemeRes("InUse"));
                MessageBox.Show(errorMsg);
                return;
            }
            PanelChanged(ControlPanel.UnInstallProcess);
        }

        private string _tips;
        public string Tips
        {
            get { return _tips; }
            set
            {
                _tips = value;
                OnPropertyChanged("Tips");
            }
        }
    }
}
