namespace RalmeNix.Courseware.Enums
{
    /// <summary>
    /// 页面角落
    /// </summary>
    public enum CornerOrigin
    {
        /// <summary>
        /// 左上角
        /// </summary>
        TopLeft,

        /// <summary>
        /// 右上角
        /// </summary>
        TopRight,

        /// <summary>
        /// 左下角
        /// </summary>
        BottomLeft,

        /// <summary>
        /// 右下角
        /// </summary>
        BottomRight
    }
    /// <summary>
    /// 页面的各种状态
    /// </summary>
    public enum PageStatus
    {
        /// <summary>
        /// A value of None means no drag or animation is active.
        /// </summary>
        None,                   // 无状态
        Dragging,               // 拖拽中
        /// <summary>
        /// Not supported; do not set this state.
        /// </summary>
        DraggingWithoutCapture, // 无Mouse Capture的拖拽（暂不支持，实际测试存在隐患）
        DropAnimation,          // 释放鼠标后恢复翻页过程中的动画
        TurnAnimation,          // 翻页过程中的动画
    }
}
