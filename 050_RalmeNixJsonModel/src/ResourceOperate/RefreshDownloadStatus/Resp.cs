/*
 * Response model for refreshDownloadStatus. It returns question entries that reuse the
 * getQuestionResourceList question type, resource entries with a string download flag, and the
 * ServerResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus
{
    /// <summary>
    /// （题目/资源下载后，班级资源状态更新（在地更新））
    /// </summary>
    [Portal(ProtalName = "refreshDownloadStatus")]
    public class RefreshDownloadStatusResp : IRespBase
    {
        /// <summary>
        /// 题目ID列表
        /// </summary>
        public List<ResourceOperate.getQuestionResourceList.question> questionList { get; set; }

        /// <summary>
        /// 资源ID列表
        /// </summary>
        public List<ResourceDownInfo> resourceList { get; set; }

        /// <summary>
        /// Plain auto-property with no default, so it stays null until the deserializer or a caller
        /// sets it.
        /// </summary>
        public ServerResult serverResult
        {
            get;
            set;
        }
    }

    #region 内部类
    /// <summary>
    /// isDownloaded is a string, not a bool, so callers compare against the text values "0" and "1"
    /// noted on it.
    /// </summary>
    public class ResourceDownInfo
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourcesId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourcesType { get; set; }

        /// <summary>
        /// 是否已下载（0未下载，1已下载）
        /// </summary>
        public string isDownloaded { get; set; }
    }
    #endregion
}
