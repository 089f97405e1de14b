using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.AutoPublish
{
    /// <summary>
    /// 自动发布备课包请求包
    /// </summary>
    [Portal(ProtalName = "autoPublish")]
    public class AutoPublishReq:IReqBase
    {
        /// <summary>
        /// 目的班级id
        /// </summary>
        public string destClassId { get; set; }

        /// <summary>
        /// 备授课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 来源班级id
        /// </summary>
        public string origClassId { get; set; }
    }
}
