using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 添加预习任务结果评价返回类
    /// </summary>
    [Portal(ProtalName = "addPrepareLessonResultRank")]    
    public class AddPrepareLessonResultRankResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
