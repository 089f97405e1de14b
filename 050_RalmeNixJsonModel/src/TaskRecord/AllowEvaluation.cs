/*
 * CantEval has value 0 and code "0", and CanEval has value 1 and code "1", so value and code
 * agree.
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.TaskRecord
{
    public enum AllowEvaluation
    {
        /// <summary>
        /// 不允许动态评价
        /// </summary>
        [EnumDescription("0")]
        CantEval,
        /// <summary>
        /// 允许动态评价
        /// </summary>
        [EnumDescription("1")]
        CanEval
    }
}
