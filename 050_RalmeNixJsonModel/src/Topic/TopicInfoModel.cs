using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum StatusEnum
    {
        /// <summary>
        ///未发布
        /// </summary>
        [EnumDescription("0")]
        Unpublished,
        
        /// <summary>
        /// 未完成
        /// </summary>
        [EnumDescription("1")]
        Unfinished,
        
        /// <summary>
        /// 已完成
        /// </summary>
        [EnumDescription("2")]
        Finished
    }
    /// <summary>
    /// 是否发布
    /// </summary>
    public enum isPublishPubEnum
    {
        /// <summary>
        /// 已发布
        /// </summary>
        [EnumDescription("1")]
        Published,
        
        /// <summary>
        /// 未发布
        /// </summary>
        [EnumDescription("0")]
        UnPublish
    }
}
