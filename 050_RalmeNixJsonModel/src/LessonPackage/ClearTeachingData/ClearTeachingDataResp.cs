using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.ClearTeachingData
{
    /// <summary>
    /// 清除上次班级授课响应包
    /// </summary>
    [Portal(ProtalName = "clearTeachingData")]
    public class ClearTeachingDataResp : IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
