using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.ReferLessonPackage
{
    /// <summary>
    /// 引用备授课包请求包
    /// </summary>
    [Portal(ProtalName = "referLessonPackage")]
    public class ReferLessonPackageReq : IReqBase
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教材章节id
        /// </summary>
        public string catalogId { get; set; }
        

        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        
    }
}
