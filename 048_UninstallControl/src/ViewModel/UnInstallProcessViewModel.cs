/*
 * View model for the progress screen. It runs the uninstall service on a BackgroundWorker and
 * turns the worker's reports into a percentage and the current operation text. StartUnInstalla
 * must run first, because it creates the worker and registers it as the target of
 * ReportProgessServer.ReportProgess. BackgroundWorker raises progress and completion on the
 * context of the thread that started it. When the work finishes, the view model warns about any
 * errors and then switches to the end panel.
 */
using System;
using System.ComponentModel;
using System.Security.Policy;
using System.Windows;
using Core;
using MelroRex.LaunchUtils;
using Uninstall.Control.Msg;
using Uninstall.Service;

namespace Uninstall.Control.ViewModel
{
    class UnInstallProcessViewModel : PanelBaseViewModel
    {
        string title;
        private double _progress = 0;
        private string _showOperation;
        private BackgroundWorker _worker;

        public UnInstallProcessViewModel()
        {
            string errorMsg="";
            // The title is the localized prefix, then the configured shortcut name, then four
            // dots.
            Title = string.Format("{0}{1}....",
                        LocalizationService.GetThemeRes("BeingUnInstalled"),
                        UninstallServer.GetConfigure(out errorMsg).ShortcutName);            
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public string ProgresString
        {
            // Combines the localized word with the raw double, so a Progress of 42.5 gives text
            // ending in :42.5%.
            get { return Convert.ToString(LocalizationService.GetThemeRes("Completed") + ":" + Progress + "%"); }
        }


        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
                // ProgresString is computed from Progress, so its change must be raised here as
                // well.
                OnPropertyChanged("ProgresString");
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

        public void StartUnInstalla()
        {
            //启动工作线程
            _worker = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            _worker.ProgressChanged += _worker_ProgressChanged;

            // Makes this worker the target of the static ReportProgessServer, replacing any worker
            // registered earlier.
            ReportProgessServer._worker = _worker;

            //启动卸载线程
            _worker.RunWorkerAsync();
        }


        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Resets the shared error counter so the completion check counts only errors from this
            // run onward.
            Log.ErrorCount = 0;
            UninstallServer.StartUninstall();
        }


        public void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A report that carries text adds 0.5 points, and the additions stop once Progress
            // reaches 99. A non-zero percentage then overrides the value: Progress 40 with a
            // text-only report at 0 becomes 40.5, while a report of 60 sets it to 60.
            if (e.UserState != null && !string.IsNullOrEmpty(e.UserState.ToString()))
            {
                ShowOperation = e.UserState.ToString();
                if (Progress < 99)
                {
                    Progress += 0.5;
                }
            }
            if (!e.ProgressPercentage.Equals(0))
            {
                Progress = e.ProgressPercentage;
            }
        }


        public void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Any error logged or thrown during the run shows a message, but the final screen is
            // still shown.
            if (Log.ErrorCount != 0 || e.Error != null)
            {
                MessageBox.Show(LocalizationService.GetThemeRes("UninstallError").ToString());
            }
            PanelChanged(ControlPanel.UnInstallEnd);
        }
    }
}
