/*
 * Request for updateContentPutResultCompared naming the students, the publish messageId and type,
 * the answer form and the everCompared flag.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.updateContentPutResultCompared
{
    /// <summary>
    /// All fields, everCompared included, are strings rather than bools or enums, so callers pass
    /// the exact text codes the portal expects.
    /// </summary>
    [Portal(ProtalName = "updateContentPutResultCompared")]
    public class UpdateContentPutResultComparedReq : IReqBase
    {
        /// <summary>
        /// 	学生ID列表
        /// </summary>
        public List<string> studentIdList { get; set; }
        /// <summary>
        /// 内容发布消息ID
        /// </summary>
        public string messageId { get; set; }
        /// <summary>
        /// 内容发布类型（试卷、作业）
        /// </summary>
        public string type { get; set; }  
        /// <summary>
        /// 工人发布时，该交卷是文档还是拍照内容
        /// </summary>
        public string answerType { get; set; }
        /// <summary>
        /// 是否是参评后将批阅的真实状态设置为已批改的结果
        /// </summary>
        public string everCompared { get; set; }
    }
}
