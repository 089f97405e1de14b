using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Game.PublishGame
{
    /// <summary>
    /// 发布游戏练习返回
    /// </summary>
    [Portal(ProtalName = "publishGame")]
    public class PublishGameResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
