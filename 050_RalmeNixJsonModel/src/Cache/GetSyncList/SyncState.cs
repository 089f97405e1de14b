/*
 * States of an entry in a sync priority list, each with a Chinese and an English display string.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Cache.GetSyncList
{
    /// <summary>
    /// 优先级列表状态
    /// </summary>
    public enum SyncState
    {
        /// <summary>
        /// 等待中
        /// </summary>
        [EnumDescription("等待中")]
        [EnglishEnumDescription("Waiting")]
        Waiting = 0,
        /// <summary>
        /// 完成
        /// </summary>
        [EnumDescription("完成")]
        [EnglishEnumDescription("Completed")]
        Completed = 1,
        /// <summary>
        /// 失败
        /// </summary>
        [EnumDescription("失败")]
        [EnglishEnumDescription("Failed")]
        Failed = 2,
        /// <summary>
        /// 失败，等待重试
        /// </summary>
        [EnumDescription("失败,等待重试")]
        [EnglishEnumDescription("Failed,Retrying")]
        Retry = 3,
        /// <summary>
        /// No explicit value, so SYNCING is 4, one past Retry = 3, and code storing these as
        /// integers sees 4.
        /// </summary>
        [EnumDescription("同步中")]
        [EnglishEnumDescription("Syncing")]
        SYNCING
    }
}
