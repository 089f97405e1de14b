using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 查询日期类型
    /// </summary>
    public enum GetDataDateType
    {
        /// <summary>
        /// 全部
        /// </summary>
        全部, 
        /// <summary>
        /// 今天
        /// </summary>
        今天, 
        /// <summary>
        /// 最近7天,周
        /// </summary>
        最近7天, 
        /// <summary>
        /// 一个月
        /// </summary>
        一月内, 
        /// <summary>
        /// 本周
        /// </summary>
        本周内, 
        /// <summary>
        /// 本月
        /// </summary>
        本月内, 
        /// <summary>
        /// 本学期
        /// </summary>
        本学期,
        /// <summary>
        /// 自定义
        /// </summary>
        自定义
    }
}
