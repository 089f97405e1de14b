/*
 * Models the getUserPublishedPaper response: a page of UserPublishedPaper entries, the total count
 * and the common server result.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetUserPublishedPaper
{
    /// <summary>
    /// The Portal arguments match those on GetUserPublishedPaperReq exactly (cache needed,
    /// ResourceCache, Query, Resource). Change both together so the pair stays consistent.
    /// </summary>
    [Portal(ProtalName = "getUserPublishedPaper", IsNeedCache = true, CacheType = CacheType.ResourceCache,
        OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Resource)]
    public class GetUserPublishedPaperResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     已发布试卷列表
        /// </summary>
        public List<UserPublishedPaper> userPublishedPaperInfoList { get; set; }

        /// <summary>
        ///     总数
        /// </summary>
        public int totalNum { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }

    #region

    #endregion

    /// <summary>
    /// Every field is a plain string, and examDate is kept as text with no date parsing. The class
    /// raises no change notifications.
    /// </summary>
    public class UserPublishedPaper
    {
        #region 公共属性


        /// <summary>
        /// 发布ID
        /// </summary>
        public string publishId { get; set; }
     
        /// <summary>
        /// 系统考试试卷Id
        /// </summary>
        public string paperId { get; set; }
        /// <summary>
        /// 学科主键Id
        /// </summary>
        public string subjectId { get; set; }
        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 考试名称
        /// </summary>
        public string examName { get; set; }
        /// <summary>
        /// 考试日期
        /// </summary>
        public string examDate { get; set; }
        /// <summary>
        /// 考试类型 require：（来自字典）
        /// </summary>
        public string examTypeValue { get; set; }
        /// <summary>
        /// 考试类型名称
        /// </summary>
        public string examTypeName { get; set; }
        #endregion
    }
}
