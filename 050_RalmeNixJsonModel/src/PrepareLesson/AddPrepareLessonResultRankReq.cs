using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 添加预习任务结果评价请求类
    /// </summary>
    [Portal(ProtalName = "addPrepareLessonResultRank")]    
    public class AddPrepareLessonResultRankReq:IReqBase
    {
        /// <summary>
        /// 任务结果id
        /// </summary>
        public string resultId { get; set; }
        /// <summary>
        /// 评价项ID
        /// </summary>
        public string evaluateItemId { get; set; }
    }
}
