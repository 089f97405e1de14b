/*
 * Uploads a local file, reporting progress as a double and completion as a bool through callbacks,
 * and returns the IUpLoadService handling it.
 */
using System;
using AddinService.Interface.BusinessFramework;

namespace AddinService.Interface.ResourcePush
{
    public interface IResourcePushService
    {
        /// <summary>
        /// 上传本地文件
        /// </summary>
        IUpLoadService PushLocalFile(string strFilePath,Action<double> progressCallback, Action<bool> completeCallback);
    }
}
