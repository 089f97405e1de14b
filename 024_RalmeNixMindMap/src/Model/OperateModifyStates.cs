namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 改变操作状态
    /// </summary>
    public enum OperateModifyStates
    {
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 0,
        /// <summary>
        /// 添加
        /// </summary>
        Add = 1,
        /// <summary>
        /// 修改
        /// </summary>
        Modify = 9
    }
}
