using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage
{
    /// <summary>
    /// 引用PPT到备授课包请求包
    /// </summary>
    [Portal(ProtalName = "referPPTToLessonPackage")]
    public class ReferPPTToLessonPackageReq : IReqBase
    {
        /// <summary>
        /// 备授课包ID
        /// </summary>
        public string lessonPackageId { get; set; }
        /// <summary>
        /// PPT列表
        /// </summary>
        public List<PPTInfo> pptList { get; set; }


    }
    /// <summary>
    /// PPT信息
    /// </summary>
    public class PPTInfo
    {
        /// <summary>
        /// PPTID
        /// </summary>
        public string pptId { get; set; }

        /// <summary>
        /// 引用类型
        /// </summary>
        public string refType { get; set; }

        
    }
}
