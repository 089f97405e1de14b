using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 根据任务id查询学生任务结果信息
    /// </summary>
    [Portal(ProtalName = "getPrepareLessonResultList")]    
    public class QueryPrepareLessonResultListReq:IReqBase
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 学生id集合
        /// </summary>
        public List<string> studentIdList { get; set; }
    }
}
