using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.QuoteLessonPackage
{
    /// <summary>
    /// 引用备课包中的资源请求包
    /// </summary>
    [Portal(ProtalName = "quoteLessonPackage")]
    public class QuoteLessonPackageReq : IReqBase
    {
        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }
        /// <summary>
        /// 是否历史资源
        /// </summary>
        public string isHistory { get; set; }
        /// <summary>
        /// 引用类型
        /// </summary>
        public string quoteType { get; set; }
        /// <summary>
        /// 引用资源的备课包id字符串
        /// </summary>
        public string quotelessonPackageId { get; set; }


    }
}
