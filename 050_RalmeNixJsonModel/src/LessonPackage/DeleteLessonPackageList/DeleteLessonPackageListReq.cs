using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList
{
    /// <summary>
    /// 删除备授课包请求包
    /// </summary>
    [Portal(ProtalName = "deleteLessonPackageList")]
    public class DeleteLessonPackageListReq : IReqBase
    {
        /// <summary>
        /// 是否已引用
        /// </summary>
        public string isRefer { get; set; }

        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }
    }
}
