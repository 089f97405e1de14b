/*
 * Request for the getQuestionInfo portal. Its attribute marks it as a resource-cached query on
 * question resources, and questionid is tagged as the resource id.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail
{
    [Portal(ProtalName = "getQuestionInfo", CacheType = CacheType.ResourceCache, IsNeedCache = true, Module = ModuleEnum.Default, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Question)]
    public class GetQuestionDetailReq : IReqBase
    {
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string questionid { get; set; }

        public string isneedclick { get; set; }

        /// <summary>
        /// This property has only a getter and returns a fixed value, so every request carries the
        /// same sub content type and reading JSON cannot change it.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            get
            {
                return "60001";
            }
        }        
    }
}
