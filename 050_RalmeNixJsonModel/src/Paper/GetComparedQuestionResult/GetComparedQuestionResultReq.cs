/*
 * Request body for the getComparedQuestionResult call. It names a published item, a class and a
 * question (with its parent question for child items), plus the students whose answers are to be
 * compared. Its Portal attribute marks it for resource caching.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Paper.GetComparedQuestionResult
{
    #region getComparedQuestionResult接口定义
    [Portal(ProtalName = "getComparedQuestionResult", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class GetComparedQuestionResultReq : IReqBase
    {
        #region
        public string publishId { get; set; }

        public string classId { get; set; }

        public string questionId { get; set; }

        public string parentQuestionId { get; set; }

        /// <summary>
        /// Both a list of user ids and a single userId are carried, and this class does not decide
        /// which one the server uses.
        /// </summary>
        public List<string> userIdList { get; set; }

        public string userId { get; set; }
        /// <summary>
        /// 是否抽取部分答卷1:全部 2:标准,偏上,偏下 3:标准
        /// </summary>
        public string randomSelect { get; set; }

        #endregion
    }
    #endregion
}
