/*
 * Declares file upload with shared completion, sync-completion and progress callbacks, an async
 * upload, two sync uploads and a stop.
 */
using System;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.FileUpload;

namespace AddinService.Interface.BusinessFramework {
    /// <summary>
    ///     文件上传接口
    /// </summary>
    public interface IUpLoadService {
        /// <summary>
        ///     当文件上传成功时的回调
        /// </summary>
        Action<bool, FileUpRsp, Exception> OnDataComplete { get; set; }

        /// <summary>
        /// This callback carries the SyncTask and is set separately from OnDataComplete.
        /// </summary>
        Action<bool, string, string, SyncTask> OnSyncComplete { get; set; }

        /// <summary>
        ///     获取或设置下载过程的回调方法，调用之前确保此值已设置
        /// </summary>
        Action<float, long, long> OnDataProcess { get; set; }

        void StopUpFile();
        /// <summary>
        /// isCheckCanRead defaults to true and bUnZip to false.
        /// </summary>
        void UpFile(string strServerUrl, string strLocUrl, bool isCheckCanRead=true,bool bUnZip=false);
        /// <summary>
        /// Returns success and the server response through fileUpRsp. hasMd5 and bCheck default to
        /// true, bUnZip and bImportUse to false.
        /// </summary>
        bool UpFileSync(string strServerUrl, string strLocUrl, out FileUpRsp fileUpRsp,bool hasMd5 = true, bool bCheck = true, bool bUnZip = false,bool bImportUse = false);
        /// <summary>
        /// Takes a SyncTask instead of a local path and returns nothing; the SyncTask-typed
        /// callback is the only shown channel for its outcome.
        /// </summary>
        void UpFileSync(SyncTask business, string strServerUrl);
    }
}
