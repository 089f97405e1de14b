/*
 * Request body for monitorPushMindMapSubject, holding only search conditions and ordering, with no
 * pagination.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

using Newtonsoft.Json;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MindMap.monitorPushMindMapSubject
{
    [Portal(ProtalName = "monitorPushMindMapSubject")]
    public class MonitorPushMindMapSubjectReq : IReqBase
    {
        /// <summary>
        /// 查询条件
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
        /// <summary>
        /// 排序条件
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
    }
}
