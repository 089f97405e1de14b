/*
 * Class-wide plus and minus totals arrive as strings beside per-student and per-group lists. Both
 * item types expose rank_int, which parses evaluateNum for numeric ordering.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Evaluate.GetEvaluateRankList
{
    /// <summary>
    /// 获取某章节评分列表（小组，学生）（与web端结构不同点：请求中不设置教师具体节点id）
    /// 应用场景：1:随机挑选学生，2:抢答
    /// </summary>
    [Portal(ProtalName="getEvaluateRankList", IsNeedCache=false)]
    public class GetEvaluateRankListRsp : IRespBase
    {
        /// <summary>
        /// 班级所有点批评数
        /// </summary>
        public string classMinusNum { get; set; }
        /// <summary>
        /// 班级所有点赞数
        /// </summary>
        public string classPlusNum { get; set; }
        /// <summary>
        /// Entries are StudentEvaluate objects, the same type used by the other evaluation
        /// responses.
        /// </summary>
        public List<StudentEvaluate> studentList { get; set; }
        public List<GroupEvaluate> groupList { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
