/*
 * Presents the local download manager's tasks as two bindable lists, one for downloading and one
 * for downloaded tasks, and forwards each user command to that manager, keyed by the task's
 * SessionId. IsDownloadPage is passed to ClearList, ReDownload and Removeitem so the manager knows
 * which page the view shows. The constructor subscribes to a refresh message and a run-type
 * message. UnRegisterMessage detaches both, and InitData fills the lists and sets IsDownloadPage.
 * Redownloading is turned off while the run type is ClassRoom.
 */
using AddinService.Enum;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Business;
using RalmeNix.PrepareCenter.Models;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using System.Windows;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    public class MyDownloadViewModel : ViewModelBase
    {
        private ObservableCollection<LocalDownloadTaskModel> _downloadingTasks;
        public ObservableCollection<LocalDownloadTaskModel> DownloadingTasks
        {
            get { return _downloadingTasks ?? (_downloadingTasks = new ObservableCollection<LocalDownloadTaskModel>()); }
            // Replacing the collection raises the change, so bindings switch to the new list
            // instance.
            set
            {
                _downloadingTasks = value;
                RaisePropertyChanged("DownloadingTasks");
            }
        }

        private ObservableCollection<LocalDownloadTaskModel> _downloadedTasks;
        public ObservableCollection<LocalDownloadTaskModel> DownloadedTasks
        {
            get { return _downloadedTasks ?? (_downloadedTasks = new ObservableCollection<LocalDownloadTaskModel>()); }
            set
            {
                _downloadedTasks = value;
                RaisePropertyChanged("DownloadedTasks");
            }
        }

        private bool _isDownloadPage;
        public bool IsDownloadPage
        {
            get { return _isDownloadPage; }
            set
            {
                _isDownloadPage = value;
                RaisePropertyChanged("IsDownloadPage");
            }
        }

        private bool _redownloadEnable;
        public bool RedownloadEnable
        {
            get { return _redownloadEnable; }
            set
            {
                _redownloadEnable = value;
                RaisePropertyChanged("RedownloadEnable");
            }
        }

        public MyDownloadViewModel()
        {
            RegisterMessage();
            // Redownload is allowed in every run type except ClassRoom; RunTypeChanged keeps the
            // flag current afterwards.
            RedownloadEnable = !(PrepareCenterBootstrapper.PrepareContext.RunType == RunType.ClassRoom);
        }

        private ICommand _okCommand;
        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(OkExecute)); }
        }

        private ICommand _cancelAllCommand;
        public ICommand CancelAllCommand
        {
            get { return _cancelAllCommand ?? (_cancelAllCommand = new RelayCommand(CancelAllExecute)); }
        }

        private ICommand _clearListCommand;
        public ICommand ClearListCommand
        {
            get { return _clearListCommand ?? (_clearListCommand = new RelayCommand(ClearListExecute)); }
        }

        private ICommand _cancelDownloadCommand;
        public ICommand CancelDownloadCommand
        {
            get { return _cancelDownloadCommand ?? (_cancelDownloadCommand = new RelayCommand<object>(CancelDownloadExecute)); }
        }

        private ICommand _reDownloadCommand;
        public ICommand ReDownloadCommand
        {
            get { return _reDownloadCommand ?? (_reDownloadCommand = new RelayCommand<object>(ReDownloadExecute)); }
        }

        private ICommand _removeDownloadCommand;
        public ICommand RemoveDownloadCommand
        {
            get { return _removeDownloadCommand ?? (_removeDownloadCommand = new RelayCommand<object>(RemoveDownloadExecute)); }
        }

        private ICommand _showDirCommand;
        public ICommand ShowDirCommand
        {
            get { return _showDirCommand ?? (_showDirCommand = new RelayCommand<object>(ShowDirExecute)); }
        }

        private void OkExecute()
        {
            // Closes the hosting window obtained from OwnWindowService, if it returns one.
            var win = OwnWindowService.GetOwnWindow();

            if (win != null)
            {
                win.Close();
            }
        }

        private void CancelAllExecute()
        {
            LocalDownloadManager.GetInstance().CancelAll();
        }

        private void ClearListExecute()
        {
            // The current IsDownloadPage value tells the manager which list to clear.
            LocalDownloadManager.GetInstance().ClearList(IsDownloadPage);
        }

        private void CancelDownloadExecute(object obj)
        {
            // Parameters that are not a LocalDownloadTaskModel are ignored, here and in the other
            // per-task commands.
            var task = obj as LocalDownloadTaskModel;

            if (task == null)
            {
                return;
            }

            // Stops only the session of this one task.
            LocalDownloadManager.GetInstance().StopDownLoad(task.SessionId);
        }

        private void ReDownloadExecute(object obj)
        {
            var task = obj as LocalDownloadTaskModel;

            if (task == null)
            {
                return;
            }

            LocalDownloadManager.GetInstance().ReDownload(task.SessionId, IsDownloadPage);
        }

        private void RemoveDownloadExecute(object obj)
        {
            var task = obj as LocalDownloadTaskModel;

            if (task == null)
            {
                return;
            }

            LocalDownloadManager.GetInstance().Removeitem(task.SessionId, IsDownloadPage);
        }

        private void ShowDirExecute(object obj)
        {
            var task = obj as LocalDownloadTaskModel;

            if (task == null)
            {
                return;
            }

            // Explorer is started with "/select," and the path, which opens the containing folder
            // with the file selected.
            if (File.Exists(task.LocalFilePath))
            {
                //调用windows方法在单独进程里操作
                var newProcess = new Process();
                newProcess.StartInfo.FileName = "explorer";
                newProcess.StartInfo.Arguments = "/select," + task.LocalFilePath;
                newProcess.Start();
            }
            else
            {
                // When the file is gone, the user is told and both lists are reloaded from the
                // manager, so the view matches the manager's current tasks.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_LocalLocalFileDeleted"),
                                      LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                DownloadingTasks = LocalDownloadManager.GetInstance().GetDownloadingTask().ToObservableCollection();
                DownloadedTasks = LocalDownloadManager.GetInstance().GetDownloadedTask().ToObservableCollection();
            }
        }

        private void RegisterMessage()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Both handlers are registered with this instance as owner, which UnRegisterMessage
            // uses to remove them.
            messanger.Register(LocalDownloadMsg.MSG_REFRESHDOWNLOADVIEW, RefreshList, this);
            messanger.Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
        }

        private void RunTypeChanged(RunType runType)
        {
            RedownloadEnable = !(runType == RunType.ClassRoom);
        }

        private void RefreshList()
        {
            // The lists are rebuilt through DispatcherUtils, so the bound collections change on
            // the dispatcher rather than on the thread that sent the message.
            DispatcherUtils.Invoke(new Action(() =>
            {
                // The old collections are emptied before being replaced, so anything still bound
                // to them shows no old tasks.
                DownloadingTasks.Clear();
                DownloadedTasks.Clear();
                DownloadingTasks = LocalDownloadManager.GetInstance().GetDownloadingTask().ToObservableCollection();
                DownloadedTasks = LocalDownloadManager.GetInstance().GetDownloadedTask().ToObservableCollection();
            }));
        }

        /// <summary>
        /// Removes both registrations made in the constructor; the owner of this view model calls
        /// it when it is done.
        /// </summary>
        public void UnRegisterMessage()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(LocalDownloadMsg.MSG_REFRESHDOWNLOADVIEW, this);
            messanger.UnRegister(SystemMsg.MSG_RUNTYPE_CHANGED, this);
        }

        public void InitData()
        {
            //初始化下载列表
            DownloadingTasks = LocalDownloadManager.GetInstance().GetDownloadingTask().ToObservableCollection();
            DownloadedTasks = LocalDownloadManager.GetInstance().GetDownloadedTask().ToObservableCollection();
            // IsDownloadPage is set to true only after both lists are filled.
            IsDownloadPage = true;
        }
    }
}
