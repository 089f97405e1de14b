using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Evaluate.GetEvaluateRankList
{
    /// <summary>
    /// 获取某章节评分列表（小组，学生）（与web端结构不同点：请求中不设置教师具体节点id）
    /// 应用场景：1:随机挑选学生，2:抢答
    /// </summary>
    [Portal(ProtalName = "getEvaluateRankList", IsNeedCache = false)]
    public class GetEvaluateRankListReq : IReqBase
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 排序学生id列表
        /// </summary>
        public List<string> studentsIds { get; set; }
        /// <summary>
        /// 课节
        /// </summary>
        public string scheduleId { get; set; }
        /// <summary>
        /// 老师
        /// </summary>
        public string teacherId { get; set; }
        /// <summary>
        /// 分组id (可不填)
        /// </summary>
        public string groupId { get; set; }
        /// <summary>
        /// "0"排序;"1”不排序(可不填)
        /// </summary>
        public string isOrder { get; set; }
        /// <summary>
        /// 点名的答案(可不填)
        /// </summary>
        public string type { get; set; }
    }

}
