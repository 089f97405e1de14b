using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetTeachRecordList
{
    /// <summary>
    /// 查询教学记录列表请求包
    /// </summary>
    [Portal(ProtalName = "getTeachRecordList")]
    public class GetTeachRecordListReq : IReqBase
    {
        /// <summary>
        /// 目录id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 时间标识：today、week、month
        /// </summary>
        public string dateState { get; set; }

        /// <summary>
        /// 搜索时间小范围：以dateState为查询基准上跳转
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 查询时间
        /// </summary>
        public string period { get; set; }

        /// <summary>
        /// 搜索内容
        /// </summary>
        public string searchContent { get; set; }

        /// <summary>
        /// 搜索时间小范围：以dateState为查询基准上跳转
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 学科或专业id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 教材id
        /// </summary>
        public string teachmaterialId { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 翻页信息
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
