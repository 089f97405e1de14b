/*
 * Downloads a cloud-disk file through a download service obtained from the business factory when
 * the object is created, and reports whether the cloud disk module exists. DownloadFile installs
 * the caller's callbacks on that service, builds the endpoint, serializes the request to JSON and
 * starts the transfer; StopDown stops the same service.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.CloudFile.downloadFile;
using MelroRex.LaunchUtils;
using System;
using System.Windows;

namespace RalmeNix.BusinessCommon.LoginServices
{
    class CloudDiskLoginService : ICloudDiskLoginService
    {
        public bool HasCloudDiskModule()
        {
            return CloudDiskService.HasCloudDiskModule();
        }

        private readonly IDownloadService DownLoadService = BusinessFactory.GetInstance().GetDownloadService();

        /// <summary>
        /// 下载网盘文件
        /// </summary>
        /// <param name="req">下载请求</param>
        /// <param name="localPath">下载到的保存路径指定到文件名称</param>
        /// <param name="md5Code">文件md5码</param>
        /// <param name="DataProcessCallback">下载过程</param>
        /// <param name="DataCompleteCallback">下载完成回调</param>
        public void DownloadFile(DownloadFileReq req, string localPath, string md5Code, Action<float, long, long> DataProcessCallback, Action<bool, string, Object> DataCompleteCallback)
        {
            // Callbacks are stored on the service, not passed per call, so a second DownloadFile
            // replaces the first call's handlers.
            DownLoadService.OnProcess = DataProcessCallback;
            DownLoadService.OnReturnComplete = DataCompleteCallback;

            string url;

            // The slash check yields one separator whether the portal is "A/" or "A": both give
            // "A/" + prefix + "downloadFile".
            if (PortalUriHelper.AiDiskPortal.EndsWith("/")) url = PortalUriHelper.AiDiskPortal + ModuleHelper.CurrentModule.PortalUrlPrefix + "downloadFile";
            else url = PortalUriHelper.AiDiskPortal + "/" + ModuleHelper.CurrentModule.PortalUrlPrefix + "downloadFile";

            string dateJson = JsonConvertUtils.ObjToJson(req);
            DownLoadService.DownLoadCloudDiskFile(url, dateJson, localPath, md5Code, false);
        }

        /// <summary>
        /// 停止下载（关闭文件输出流）
        /// </summary>
        /// <returns></returns>
        public void StopDown()
        {
            DownLoadService.StopHttp();
        }
    }
}
