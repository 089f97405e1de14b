/*
 * Declares the contracts for offline responses and for file references. The offline handler
 * receives a list of ids. The reference types expose an MD5 code and an FTP path, either one path
 * or a list of them, each with a sub content type.
 */
using System.Collections.Generic;
namespace RalmeNix.JsonModel.Interface
{

    /// <summary>
    /// 离线响应
    /// </summary>
    public interface IOfflineResp
    {
        /// <summary>
        /// 离线响应处理
        /// </summary>
        /// <param name="idList"></param>
        void OfflineResp(List<string> idList);
        /// <summary>
        /// 离线响应时需要关联的云端id列表，如资源，用于在离线响应时将数据的cloudId与本地库中resourceKey一致
        /// </summary>
        List<string> BeforeSyncIdList { get; }


    }

    public interface IFileRefrenceInfo
    {
        string Md5Code { get; }
        string FtpPath { get; }

        string SubContentType { get; }
    }

    public interface IFileRefrenceInfoList
    {
        List<string> FtpPaths { get; }

        string SubContentType { get; }
    }
}
