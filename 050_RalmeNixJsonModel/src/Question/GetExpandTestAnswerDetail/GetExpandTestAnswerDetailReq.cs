/*
 * Defines the request and response for the "getExpandTestAnswerDetail" portal. The request names a
 * class, a publish record and a question, and adds parentId when the question is a child. The
 * response returns the submitted answers for that publish record with a ServerResult. Both types
 * use the same portal name.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.SubmitClassTest;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.GetExpandTestAnswerDetail
{
    [Portal(ProtalName = "getExpandTestAnswerDetail")]
    public class GetExpandTestAnswerDetailReq : IReqBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 发布记录id 
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 当试题有父节点的情况下传入parentId
        /// </summary>
        public string parentId { get; set; }

        /// <summary>
        /// 试题id（试题列表接口获取的id）
        /// </summary>
        public string questionId { get; set; }
    }

    /// <summary>
    /// submitAnswerList reuses SubmitAnswer from the SubmitClassTest namespace, so changes there
    /// also change this response.
    /// </summary>
    [Portal(ProtalName = "getExpandTestAnswerDetail")]
    public class GetExpandTestAnswerDetailResp : IRespBase
    {
        /// <summary>
        /// 发布记录id
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 提交答案列表
        /// </summary>
        public List<SubmitAnswer> submitAnswerList { get; set; }
        /// <summary>
        /// 服务器处理结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
