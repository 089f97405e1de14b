using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.EditPackage
{
    /// <summary>
    /// 修改备授课包请求包
    /// </summary>
    [Portal(ProtalName = "editLessonPackage")]
    public class GetEditLessonPackageReq : IReqBase
    {
        /// <summary>
        /// 备授课包ID
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 备授课包名称
        /// </summary>
        public string lessonPackageName { get; set; }

        /// <summary>
        /// 共享范围
        /// </summary>
        public string shareRange { get; set; }
    }
}
