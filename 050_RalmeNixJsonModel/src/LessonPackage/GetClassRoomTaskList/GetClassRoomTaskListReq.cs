using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetClassRoomTaskList
{
    /// <summary>
    /// 查询班级课堂任务列表请求包
    /// </summary>
    [Portal(ProtalName = "getClassRoomTaskList")]
    public class GetClassRoomTaskListReq : IReqBase
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 教材目录id，可用于过滤课堂记录列表
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 授课日程id
        /// </summary>
        public string scheduleid { get; set; }


        /// <summary>
        /// 翻页对象
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
