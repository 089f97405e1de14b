using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia
{
    /// <summary>
    /// 通过资源ID或文件名，实现流媒体系统跳转到视频播放地址 结果
    /// </summary>
    [Portal(ProtalName = "redirectStreamMedia")]
    public class GetRedirectStreamMediaResp : IRespBase
    {
        /// <summary>
        /// 视频播放url
        /// </summary>
        public string fileUrl { get; set; }

        /// <summary>
        /// 【服务器返回结果】
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
