using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetTeachingRecordList
{
    /// <summary>
    /// 获取教学记录数请求包
    /// </summary>
    [Portal(ProtalName = "getTeachingRecordList")]
    public class GetTeachingRecordListReq : IReqBase
    {
        /// <summary>
        /// 教材内容id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 教材id
        /// </summary>
        public string teachmaterialId { get; set; }

        /// <summary>
        /// 检索条件集合
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 分页信息
        /// </summary>
        public Pagination pagination { get; set; }
        
    }
}
