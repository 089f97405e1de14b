/*
 * Declares file download contracts: asynchronous and synchronous downloads with MD5 and resource
 * info, shared completion and progress callbacks, and downloads of internet, cloud-disk, local and
 * no-resource files. It also declares remote-to-relative path resolution.
 */
using System;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// OnReturnComplete and OnProcess are shared properties rather than per-call arguments, so all
    /// downloads started through one instance report through whatever is assigned there.
    /// </summary>
    public interface IDownloadService
    {
        /// <summary>
        /// 获取或设置下载完成时的回调方法，调用之前确保此值已设置
        /// 回调的委托包括3个参数：是否下载成功、文件相对路径（在远端的情况下为绝对路径）、附带的参数
        /// </summary>
        Action<bool, string, object> OnReturnComplete { get; set; }

        /// <summary>
        /// Besides the shared completion property, this call accepts its own optional four-argument
        /// callback and returns a bool.
        /// </summary>
        bool DownFileAttachTag(string strServerUrl, string strLocUrl, object attachObj = null, Action<object, bool, string, object> onDownloadComplete = null);

        /// <summary>
        /// 获取或设置下载过程的回调方法，调用之前确保此值已设置
        /// </summary>
        Action<float, long, long> OnProcess { get; set; }


        /// <summary>
        /// 异步下载文件
        /// </summary>
        /// <param name="strServerUrl"></param>
        /// <param name="strLocUrl"></param>
        void DownFile(string strServerUrl, string strLocUrl,string md5Code,string resourceId,string subContentType, string partionInfo = "0", bool nonCache = false);

        /// <summary>
        /// 下载返回字符串路径
        /// </summary>
        /// <param name="strServerUrl"></param>
        /// <param name="strLocUrl"></param>
        /// <returns></returns>
        string DownFileSync(string strServerUrl, string strLocUrl, string md5Code, string resourceId = null, string subContentType = null, string partionInfo = "0", bool nonCache = false);

        /// <summary>
        /// Takes no target, so it applies to the instance as a whole, not to a single download.
        /// </summary>
        void StopHttp();

        /// <summary>
        /// bHigh defaults to false here; DownLoadCloudDiskFile requires it explicitly.
        /// </summary>
        void DownInternetFile(string strServerUrl, string strLocUrl, bool bHigh = false);

        /// <summary>
        /// Sends reqJson along with the server URL and also takes an MD5 code, unlike
        /// DownInternetFile.
        /// </summary>
        void DownLoadCloudDiskFile(string strServerurl, string reqJson, string localPath, string md5Code, bool bHigh);

        /// <summary>
        /// 获取文件的相对路径，返回值为远程路径，当远程路径和本地路径无法匹配时返回值为空字符串
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        string GetRelativePath(string remotePath, out string relativePath);

        /// <summary>
        /// 下载本地文件， 一般为内置资源或者本地资源
        /// </summary>
        /// <param name="remotePath"></param>
        /// <param name="localPath"></param>
        void DownloadLocalFile(string remotePath, string localPath);

        /// <summary>
        /// Takes the same remote and local path pair as DownloadLocalFile.
        /// </summary>
        void DownNoResourceFile(string remotePath, string localPath); 
    }
}
