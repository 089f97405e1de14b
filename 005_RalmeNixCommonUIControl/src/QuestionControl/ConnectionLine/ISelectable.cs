namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    /// <summary>
    /// 选定标识
    /// </summary>
    public interface ISelectable
    {
        /// <summary>
        /// 是否选择
        /// </summary>
        bool IsSelected { get; set; }
    }
}
