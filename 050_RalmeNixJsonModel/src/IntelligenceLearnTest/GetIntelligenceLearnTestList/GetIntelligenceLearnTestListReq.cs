using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList
{
    /// <summary>
    /// 获取智能学习测试列表
    /// </summary>
    [Portal(ProtalName = "getIntelligenceLearnTestList")]
    public class GetIntelligenceLearnTestListReq : IReqBase
    {
        /// <summary>
        /// 专题名称或创建者姓名
        /// </summary>
        public string nameOrKeyword { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        public List<string> orderMethodList { get; set; }
        /// <summary>
        /// 翻页对象
        /// </summary>
        public Pagination pagination { get; set; }
        /// <summary>
        /// 检索条件对象
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }

        /// <summary>
        /// 查询教材习题的学段id字符串（用二三级目录id取其父级（即三级目录），用‘,’连接多个
        /// </summary>
        public string sectionIds { get; set; }
    }
}
