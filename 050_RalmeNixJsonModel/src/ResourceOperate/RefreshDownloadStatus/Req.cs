/*
 * Request model tagged with the portal name refreshDownloadStatus, the same name as
 * RefreshDownloadStatusResp. It sends resource id and type pairs plus a list of question ids, all
 * as strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus
{
    [Portal(ProtalName = "refreshDownloadStatus")]
    public class RefreshDownloadStatusReq : IReqBase
    {
        /// <summary>
        /// 资源ID列表
        /// </summary>
        /// <returns></returns>
        public List<RefushResourceInfo> resourceList { get; set; }

        /// <summary>
        /// 题库ID列表（用于班级资源详细信息展示界面）
        /// </summary>
        public List<string> questionIdList { get; set; }
    }

    #region 内部类
    /// <summary>
    /// Id and type are separate strings. The response's ResourceDownInfo repeats both and adds
    /// isDownloaded.
    /// </summary>
    public class RefushResourceInfo
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourcesId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourcesType { get; set; }
    }
    #endregion
}
