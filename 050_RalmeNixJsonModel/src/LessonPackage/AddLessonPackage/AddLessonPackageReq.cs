using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.AddLessonPackage
{
    /// <summary>
    /// 添加备授课包请求包
    /// </summary>
    [Portal(ProtalName = "addLessonPackage")]
    public class AddLessonPackageReq : IReqBase
    {
        /// <summary>
        /// 备课包类型
        /// 课件备课包：courseware
        /// 教案备课包：lessonPlan
        /// 教学日志备课包：TeachingLogs
        /// </summary>
        public string preparelogType { get; set; }

        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教材章节id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 备授课包年级id
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 备授课包名称
        /// </summary>
        public string lessonPackageName { get; set; }

        /// <summary>
        /// 共享方式(备授课包类型为个人时必填)
        /// 0:共享校本
        /// 100：备课组
        /// 200: 班级
        /// 300：科组推荐 
        /// 500：教师个人
        /// 600:地市推荐
        /// 700:区县推荐 
        /// 800:校本推荐 
        /// 1000：省级推荐
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 学科id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 教材学期id
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 年级段编码
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        /// 教学计划id
        /// </summary>
        public string teachingPlanId { get; set; }
    }
}
