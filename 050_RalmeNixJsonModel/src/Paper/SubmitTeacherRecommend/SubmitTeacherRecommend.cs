/*
 * Shapes the request that marks or unmarks one answerer's answer to a child question as
 * recommended within a publish, and the reply, which carries only the server result.
 */
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.SubmitTeacherRecommend
{

    /// <summary>
    /// isRecommend is a string, the same type as isRecommend on ChildQuestion, so a value passes
    /// between them without conversion.
    /// </summary>
    [RalmeNix.JsonModel.Attributes.Portal(ProtalName = "submitTeacherRecommend")]
    public class GetSubmitTeacherRecommendReq : RalmeNix.JsonModel.Interface.IReqBase
    {
        /// <summary>
        /// 回答该题目的人Id
        /// </summary>
        public string answerUserId { get; set; }
        /// <summary>
        /// 小题ID
        /// </summary>
        public string childId { get; set; }
        /// <summary>
        /// 是否推荐
        /// </summary>
        public string isRecommend { get; set; }
        /// <summary>
        /// 发放Id
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 大题的ID
        /// </summary>
        public string questionId { get; set; }


    }
    [RalmeNix.JsonModel.Attributes.Portal(ProtalName = "submitTeacherRecommend")]
    public class GetSubmitTeacherRecommendResp : RalmeNix.JsonModel.Interface.IRespBase
    {
        public RalmeNix.JsonModel.Public.ServerResult serverResult { get; set; }
    }
}
