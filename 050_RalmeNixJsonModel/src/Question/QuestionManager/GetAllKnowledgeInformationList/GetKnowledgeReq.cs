using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList
{
    /// <summary>
    /// 获
    ///        取所有知识点信息列表(getAllKnowledgeInformationList)接口的请求。
    /// </summary>
    [Portal(ProtalName = "getAllKnowledgeInformationList", Module = ModuleEnum.Default, IsNeedCache = true,CacheType = CacheType.ServerCache)]
    public class GetKnowledgeReq : IReqBase
    {
        /// <summary>
        /// 父节点knowledgeid: 根节点时传值”0”,如不传递默认为没有父节点
        /// </summary>
        public string parentknowledgeid { get; set; }
        /// <summary>
        /// 资源的创建时间更晚的资源时间。
        /// </summary>
        public string time { get; set; }
    }
}
