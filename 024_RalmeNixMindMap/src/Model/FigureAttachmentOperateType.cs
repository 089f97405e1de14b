namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 修改图片附件操作状态
    /// </summary>
    public enum FigureAttachmentOperateType
    {
        /// <summary>
        /// 添加
        /// </summary>
        Add = 1,
        /// <summary>
        /// 修改
        /// </summary>
        Modify = 2,
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 3
    }
}
