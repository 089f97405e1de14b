using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.ModifyTaskAuthority
{
    /// <summary>
    /// 权限类型
    /// </summary>
    public enum AuthorityType
    {
        /// <summary>
        /// 备课共享
        /// </summary>
        [EnumDescription("1")]
        PrepareMutural,
        /// <summary>
        /// 备课上传 覆盖已有答案
        /// </summary>
        [EnumDescription("2")]
        PrepareRepeatAnsw,
        /// <summary>
        /// 专题共享
        /// </summary>
        [EnumDescription("3")]
        TopicMutural,
        /// <summary>
        /// 专题多组成果共享
        /// </summary>
        [EnumDescription("4")]
        TopicMoreGroupMutural,
        /// <summary>
        /// 练习共享
        /// </summary>
        [EnumDescription("5")]
        ExciseMutural,
        /// <summary>
        /// 练习上传 覆盖已有答案
        /// </summary>
        [EnumDescription("6")]
        ExciseRepeatAnsw,
        /// <summary>
        /// 备课结束
        /// </summary>

        [EnumDescription("7")]
        FinishPrepare,
         /// <summary>
        /// 思维导图 覆盖已有答案
        /// </summary>
        [EnumDescription("8")]
        MindMapRepeatAnswer,
        [EnumDescription("9")]
        Check,
        [EnumDescription("10")]
        GroupCompare
    }
}
