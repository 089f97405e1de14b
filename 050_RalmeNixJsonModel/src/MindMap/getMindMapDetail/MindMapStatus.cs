namespace RalmeNix.JsonModel.MindMap.getMindMapDetail
{
    /// <summary>
    /// 思维导图的状态
    /// </summary>
    public enum MindMapStatus
    {
        // 停用
        Disable = -2,
        // 删除
        Deleted = -1,
        // 正常（草稿）
        Normal,
        // 已发布
        Published,
        // 已结束
        End = 3,
        EndText,
        Pushed = Published,
        Recive = 6,
        Submitted = 7,
        UnCreate = 8
    }
}
