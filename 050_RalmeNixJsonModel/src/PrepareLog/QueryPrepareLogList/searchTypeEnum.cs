/*
 * Lists query scopes. ALL, RELATE and MY have codes equal to their values 0 to 2, but REGION, at
 * value 3, jumps to code "9".
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList
{
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum searchTypeEnum
    {

        /// <summary>
        /// 所有
        /// </summary>
        [EnumDescription("0")]
        ALL,

        /// <summary>
        /// 班级
        /// </summary>
        [EnumDescription("1")]
        RELATE,

        /// <summary>
        /// 个人
        /// </summary>
        [EnumDescription("2")]
        MY,

        /// <summary>
        /// 机构
        /// </summary>
        [EnumDescription("9")]
        REGION,
        /// <summary>
        /// From here on the codes run "10" to "13" while the integer values run 4 to 7.
        /// </summary>
        [EnumDescription("10")]
        COMPLEX_QUERY,
        [EnumDescription("11")]
        MyReceivePrepareLog,
        [EnumDescription("12")]
        PersonalShare,
        [EnumDescription("13")]
        SharePrepareLog
    }
}
