using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.SubmitTeachingProcess
{
    /// <summary>
    /// Reports which page of a resource package a class has reached. markPage is the one numeric
    /// field here and is sent as a JSON number.
    /// </summary>
    [Portal(ProtalName = "submitTeachingProcess")]
    public class SubmitTeachingProcessReq : IReqBase
    {
        /// <summary>
        /// 日程ID
        /// </summary>
        public string scheduleId { get; set; }

        /// <summary>
        /// 资源包ID
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教学页码
        /// </summary>
        public int markPage { get; set; }

        /// <summary>
        /// 上课资源包ID
        /// </summary>
        public string prepareLogId { get; set; }

        /// <summary>
        /// 班级号
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 资源包名称
        /// </summary>
        public string bookName { get; set; }

        /// <summary>
        /// 资源包教学时间
        /// </summary>
        public string teachTime { get; set; }
    }
}
