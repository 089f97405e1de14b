using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.PublishTopic
{
    /// <summary>
    /// 是否定时发布状态
    /// </summary>
    public enum TimeReleaseStatusEnum
    {
        /// <summary>
        /// 定时发布
        /// </summary>
        [EnumDescription("1")]
        IsTimeRelease,
        
        /// <summary>
        /// 不定时发布
        /// </summary>
        [EnumDescription("0")]
        NotTimeRelease
    }
}
