using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.getXmppInfo
{
    /// <summary>
    /// 获取XMPP连接信息返回信息名
    /// </summary>
    [Portal(ProtalName = "getXmppInfo")]
    public class GetXmppInfoRsp : IRespBase
    {
        /// <summary>
        /// xmpp IP
        /// </summary>
        public string xmppIp { get; set; }
        /// <summary>
        /// xmpp端口
        /// </summary>
        public string xmppPort { get; set; }
        /// <summary>
        /// 广域网xmpp IP
        /// </summary>
        public string xmppIpWan { get; set; }
        /// <summary>
        /// 广域网xmpp端口
        /// </summary>
        public string xmppPortWan { get; set; }
        /// <summary>
        /// xmpp用户
        /// </summary>
        public string xmppUser { get; set; }
        /// <summary>
        /// xmpp密码
        /// </summary>
        public string xmppPassword { get; set; }
        /// <summary>
        /// xmpp用户后缀
        /// </summary>
        public string xmppSuffix { get; set; }
        /// <summary>
        /// 接口地址
        /// </summary>
        public string xmppUrl { get; set; }
        /// <summary>
        /// 广域网接口地址
        /// </summary>
        public string xmppUrlWan { get; set; }
        /// <summary>
        /// xmpp心跳URL，http接口
        /// </summary>
        public string xmppHeartUrl { get; set; }
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
