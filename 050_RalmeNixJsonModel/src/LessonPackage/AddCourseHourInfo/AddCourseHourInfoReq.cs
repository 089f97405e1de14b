using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.AddCourseHourInfo
{
    /// <summary>
    /// 手工录入课时请求包
    /// </summary>
    [Portal(ProtalName = "addCourseHourInfo")]
    public class AddCourseHourInfoReq : IReqBase
    {
        /// <summary>
        /// 课时信息
        /// </summary>
        public CourseHour courseHour { get; set; }
    }
    /// <summary>
    /// 课时信息
    /// </summary>
    public class CourseHour
    {
        /// <summary>
        /// 课时名称
        /// </summary>
        public string courseHourName { get; set; }

        /// <summary>
        /// 学科id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学段id
        /// </summary>
        public string sectionId { get; set; }
        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }
        
        /// <summary>
        /// 学期id
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教材章节id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 课时数
        /// </summary>
        public int courseHourNum { get; set; }
    }
}
