using System.Collections.Generic;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 请求参数
    /// </summary>
    [Portal(ProtalName = "getMicroCourseResultList", IsFilterJsonLog = true)]
    public class MicroCourseResultListReq : IReqBase
    {
        /// <summary>
        /// 搜索条件
        /// </summary>
        public List<SearchCondition> searchConditionList { set; get; }
        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { set; get; }
        /// <summary>
        /// 排序
        /// </summary>
        public List<OrderMethod> orderMethodList { set; get; }
        /// <summary>
        /// 学生Id
        /// </summary>
        public List<string> studentIdList { set; get; }

        /// <summary>
        /// 支持排序的字段
        /// </summary>
        public string orderBySupport { set; get; }
    }
}
