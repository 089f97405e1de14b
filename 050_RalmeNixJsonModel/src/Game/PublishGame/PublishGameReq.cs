using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Game.PublishGame
{
    /// <summary>
    /// 发布游戏练习到班级请求
    /// </summary>
    [Portal(ProtalName = "publishGame")]
    public class PublishGameReq : IReqBase
    {
        /// <summary>
        /// 游戏ID
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 课表ID（课堂中发布时）
        /// </summary>
        public string scheduleId { get; set; }

        /// <summary>
        /// 是否重新发布，"1" 重新发布
        /// </summary>
        public string isRePublish { get; set; }

        /// <summary>
        /// 发布的班级
        /// </summary>
        public List<Gameclass> gameClassList { get; set; }
    }

    /// <summary>
    /// Publish settings for one class; groupIds is one comma-separated string.
    /// </summary>
    public class Gameclass
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 是否定时发布，"1" 定时
        /// </summary>
        public string isTimeRelease { get; set; }
        /// <summary>
        /// 定时发布时间
        /// </summary>
        public string timeReleaseTime { get; set; }
        /// <summary>
        /// 分组ID，逗号分隔
        /// </summary>
        public string groupIds { get; set; }
        /// <summary>
        /// 学生ID集合
        /// </summary>
        public List<string> studentIdList { get; set; }
    }
}
