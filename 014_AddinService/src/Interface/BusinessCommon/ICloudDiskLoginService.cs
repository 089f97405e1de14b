namespace AddinService.Interface.BusinessCommon
{
    using RalmeNix.JsonModel.CloudFile.downloadFile;
    using System;
    /// <summary>
    /// 云盘服务
    /// </summary>
    public interface ICloudDiskLoginService
    {
        /// <summary>
        /// 是否有云盘功能服务
        /// </summary>
        /// <returns></returns>
        bool HasCloudDiskModule();
        /// <summary>
        /// 下载云盘文件
        /// </summary>
        /// <param name="req">请求文件参数</param>
        /// <param name="localPath">文件存放路径</param>
        /// <param name="md5Code">文件整体的md5码</param>
        /// <param name="DataProcessCallback">回调-下载进度</param>
        /// <param name="DataCompleteCallback">回调-下载结果</param>
        void DownloadFile(DownloadFileReq req, string localPath,string md5Code, Action<float, long, long> DataProcessCallback, Action<bool, string, object> DataCompleteCallback);
        /// <summary>
        /// 中断下载
        /// </summary>
        void StopDown();
    }
}
