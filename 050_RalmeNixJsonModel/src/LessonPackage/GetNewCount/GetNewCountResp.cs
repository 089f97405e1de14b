using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetNewCount
{
    /// <summary>
    /// 获取备授课包新资源数响应包
    /// </summary>
    [Portal(ProtalName = "getNewCount")]
    public class GetNewCountResp : IRespBase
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
        /// 课时id
        /// </summary>
        public string courseHourId { get; set; }

        /// <summary>
        /// 课时任务id
        /// </summary>
        public string courseTaskId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 新资源数量
        /// </summary>
        public int unNum { get; set; }
        
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
