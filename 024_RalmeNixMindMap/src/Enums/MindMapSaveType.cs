namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// 保存思维导图顺序类型
    /// </summary>
    public enum MindMapSaveType
    {
        /// <summary>
        /// 自建微课-新增思维导图
        /// </summary>
        AddNewMindMap = 1,

        /// <summary>
        /// 自建微课-修改思维导图
        /// </summary>
        ModifyMindMap = 2,

        /// <summary>
        /// 推送微课-新增思维导图
        /// </summary>
        AddPushMindMap = 3,

        /// <summary>
        /// 推送微课-修改思维导图
        /// </summary>
        ModifyPushMindMap = 4
    }
}
