/*
 * Request body for getPushMindMapResultList, combining search conditions, ordering, paging and a
 * list of student ids.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MindMap.getPushMindMapResultList
{
    [Portal(ProtalName = "getPushMindMapResultList", IsFilterJsonLog = true)]
    public class GetPushMindMapResultListReq : IReqBase
    {
        public List<SearchCondition> searchConditionList { get; set; }
        public List<OrderMethod> orderMethodList { get; set; }
        /// <summary>
        /// 分页
        /// </summary>
        private Pagination _pagination = new Pagination() { numPerPage = "10000", pageNo = "1" };
        /// <summary>
        /// A new request asks for page 1 with numPerPage "10000" unless pagination is replaced;
        /// assigning null removes that default.
        /// </summary>
        public Pagination pagination { get { return this._pagination; } set { this._pagination = value; } }
        public List<string> studentIdList { get; set; }

    }
}
