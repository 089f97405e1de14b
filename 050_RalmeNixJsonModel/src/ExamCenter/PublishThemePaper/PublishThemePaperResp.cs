/*
 * Models the publishThemePaper response: the publishId of the new exam plus the common server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.PublishThemePaper
{
    /// <summary>
    /// publishId here carries the same name and 考试ID description as publishId in
    /// GetTeacherPublishedThemePaperReq and DeleteClassExamAnalysisReq.
    /// </summary>
    [Portal(ProtalName = "publishThemePaper")]
    public class PublishThemePaperResp:IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     考试ID
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        #endregion
    }
}
