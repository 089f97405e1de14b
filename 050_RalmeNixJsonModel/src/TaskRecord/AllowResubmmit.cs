using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.TaskRecord
{
    /// <summary>
    /// 是否允许作业被驳回后重新提交
    /// </summary>
    public enum AllowResubmmit
    {
        /// <summary>
        /// 不允许重新提交
        /// </summary>
        [EnumDescription("0")]
        CantResubmmit,
        /// <summary>
        /// 允许重新提交
        /// </summary>
        [EnumDescription("1")]
        CanResubmmit
    }
}
