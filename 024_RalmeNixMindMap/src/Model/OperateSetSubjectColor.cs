namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 操作状态(设置主题颜色) 
    /// </summary>
    public enum OperateSetSubjectColor
    {
       /// <summary>
        /// 设置字体颜色 
       /// </summary>
        FontColor = 1,

        /// <summary>
        /// 设置背景颜色  
        /// </summary>
        Background = 2,
        
        /// <summary>
        /// 设置框线颜色
        /// </summary>
        LineColor = 3
    }
}
