using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage
{
    /// <summary>
    /// 引用PPT到备授课包响应包
    /// </summary>
    [Portal(ProtalName = "referPPTToLessonPackage")]
    public class ReferPPTToLessonPackageResp : IRespBase
    {
        /// <summary>
        /// 备授课包资源列表
        /// </summary>
        public List<LessonResourceInfo> resourceList { get; set; }
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
