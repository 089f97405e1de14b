/*
 * Models the getThemePaperExamType response: the common server result plus a list of ExamType
 * entries.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetThemePaperExamType
{
    /// <summary>
    /// It shares the getThemePaperExamType portal name with GetThemePaperExamTypeReq, whose request
    /// body has no fields.
    /// </summary>
    [Portal(ProtalName = "getThemePaperExamType")]
    public class GetThemePaperExamTypeResp : IRespBase
    {
        #region 公共属性
        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        ///     考试类型
        /// </summary>
        public List<ExamType> evaluationTypeList { get; set; }
        #endregion
    }
    #region
    #endregion
    /// <summary>
    /// ExamType holds four plain strings and does not derive from ModelBase, so changing a value
    /// after it is bound refreshes nothing.
    /// </summary>
    public class ExamType
    {
        #region 公共属性
        /// <summary>
        /// 考试类型id
        /// </summary>
        public string examId { get; set; }
        /// <summary>
        /// 考试类型
        /// </summary>
        public string examType { get; set; }
        /// <summary>
        /// 考试类型值
        /// </summary>
        public string examValue { get; set; }
        /// <summary>
        /// 考试名称
        /// </summary>
        public string examName { get; set; }
        #endregion
    }
}
