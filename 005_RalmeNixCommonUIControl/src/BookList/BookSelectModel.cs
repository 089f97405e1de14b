using System;

namespace RalmeNix.CommonUIControl.BookList
{
    /// <summary>
    /// 图书选择模式
    /// </summary>
    public enum BookSelectModel
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None, 
        /// <summary>
        /// 单选
        /// </summary>
        Single, 
        /// <summary>
        /// 多选
        /// </summary>
        Multiple        
    }
}
