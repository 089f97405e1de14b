using System;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 选择模式
    /// </summary>
    public enum SelectionModeEnum
    {
        /// <summary>
        /// 单选
        /// </summary>
        Single,
        /// <summary>
        /// 多选
        /// </summary>
        Mutiple
    }
}
