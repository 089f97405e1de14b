namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 备注操作类型
    /// </summary>
    public enum RemarkOperateType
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
