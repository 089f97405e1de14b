namespace RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter
{
    /// <summary>
    /// 保存操作类型
    /// </summary>
    public enum SaveTypeEnum
    {
        /// <summary>
        /// 保存
        /// </summary>
        Save,
        /// <summary>
        /// 另存
        /// </summary>
        SaveAs,
        /// <summary>
        /// 发布
        /// </summary>
        Release,
        /// <summary>
        /// 批量预览
        /// </summary>
        Preview
    }
}
