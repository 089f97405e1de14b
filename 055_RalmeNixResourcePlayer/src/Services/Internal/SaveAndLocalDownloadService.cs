using System.Windows;
using System.Windows.Input;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.ResourcePlayer.Interface.Internal;
using RalmeNix.ResourcePlayer.ViewModel.Panels;

namespace RalmeNix.ResourcePlayer.Services.Internal
{
    /// <summary>
    /// 面板底部的保存、另存为和本地下载：保存和另存为交给资源的编辑组件（IEditer），
    /// 本地下载先由资源的下载组件（ILocalDownload）准备好资源，再交给本地下载管理（MSG_ADDLOCALDOWNLOADTASK）。
    /// </summary>
    internal class SaveAndLocalDownloadService : ISaveAndLocalDownloadService
    {
        private readonly ResoucePanelViewModelBase _panelViewModel;

        public SaveAndLocalDownloadService(IEditer editer, ILocalDownload localDownloader, ResourceInfo resourceInfo,
            ResoucePanelViewModelBase panelViewModel)
        {
            _panelViewModel = panelViewModel;
            Editer = editer;
            LocalDownloader = localDownloader;
            SaveCommand = new RelayCommand(() => Editer.Save(), () => Editer != null && Editer.CanSaveExecute());
            SaveAsCommand = new RelayCommand(SaveAs, () => Editer != null && Editer.CanSaveAsExecute());
            LocalDownloaderCommand = new RelayCommand(LocalDownload, () => LocalDownloader != null && LocalDownloader.CanLocalDownload());
            EditorVisibility = editer == null ? Visibility.Collapsed : Visibility.Visible;
            LocalDownloadVisibility = localDownloader == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public IEditer Editer { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand SaveAsCommand { get; set; }
        public Visibility EditorVisibility { get; set; }
        public ILocalDownload LocalDownloader { get; set; }
        public ICommand LocalDownloaderCommand { get; set; }
        public Visibility LocalDownloadVisibility { get; set; }

        /// <summary>
        /// Asks for the new name (and share range) and saves a copy under it; the panel shows the
        /// new title once the editor reports success.
        /// </summary>
        private void SaveAs()
        {
            var dialog = new SaveAsDialog();
            dialog.SetMaxLength(Editer.MaxLength);
            var result = dialog.ShowDialog(Editer.GetSaveAsDiagTitle(), Editer.GetSaveAsDefaultName());
            if (result.Status != SaveAsStatus.Confirm)
            {
                return;
            }
            Editer.SaveAs(result.Name, result.Share, (success, resourceInfo, title) =>
            {
                if (success && _panelViewModel != null)
                {
                    _panelViewModel.Title = title;
                }
            });
        }

        private void LocalDownload()
        {
            LocalDownloader.PrepareDownLoad((success, resourceInfo, title) =>
            {
                if (!success)
                {
                    return;
                }
                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                    .NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, resourceInfo);
            });
        }
    }
}
