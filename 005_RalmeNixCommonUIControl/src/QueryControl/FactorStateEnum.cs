using System;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 面板类型
    /// </summary>
    [Flags]
    public enum FactorStateEnum
    {
        /// <summary>
        /// 空值
        /// </summary>
        Empty = 0,
        /// <summary>
        /// 是否是学段
        /// </summary>
        IsSection = 1,
        /// <summary>
        /// 是否含有全部
        /// </summary>
        HasAll = 2,
        /// <summary>
        /// 是否是全部属性
        /// </summary>
        IsAll = 4,
        /// <summary>
        /// 是否是选择类型
        /// </summary>
        IsCheck = 8,
        /// <summary>
        /// 只能单选
        /// </summary>
        IsSingle = 16
    }
}
