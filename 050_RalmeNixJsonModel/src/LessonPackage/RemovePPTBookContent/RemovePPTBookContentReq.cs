using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.RemovePPTBookContent
{
    /// <summary>
    /// 出版社PPT移出备授课包请求包
    /// </summary>
    [Portal(ProtalName = "removePPTBookContent")]
    public class RemovePPTBookContentReq:IReqBase
    {
        /// <summary>
        /// 备授课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 出版社PPTid
        /// </summary>
        public string pptBookId { get; set; }
    }
}
