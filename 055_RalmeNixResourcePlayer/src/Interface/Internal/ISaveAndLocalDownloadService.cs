using System.Windows;
using System.Windows.Input;
using AddinService.Interface.ResourcePlayer.Component.Editor;

namespace RalmeNix.ResourcePlayer.Interface.Internal
{
    /// <summary>
    /// 保存与本地下载的服务接口
    /// </summary>
    public interface ISaveAndLocalDownloadService
    {
        /// <summary>
        /// 获取或设置编辑器
        /// </summary>
        IEditer Editer { get; set; }

        /// <summary>
        /// 获取或设置保存命令
        /// </summary>
        ICommand SaveCommand { get; set; }

        /// <summary>
        /// 获取或设置另存为命令
        /// </summary>
        ICommand SaveAsCommand { get; set; }

        /// <summary>
        /// 获取或设置编辑框的可见性
        /// </summary>
        Visibility EditorVisibility { get; set; }

        /// <summary>
        /// 获取或设置本地下载器
        /// </summary>
        ILocalDownload LocalDownloader { get; set; }

        /// <summary>
        /// 获取或设置本地下载命令
        /// </summary>
        ICommand LocalDownloaderCommand { get; set; }

        /// <summary>
        /// 获取或设置本地下载的可见性
        /// </summary>
        Visibility LocalDownloadVisibility { get; set; }
    }
}
