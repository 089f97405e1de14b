namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// 修改主题类型
    /// </summary>
    enum ModifySubjectType
    {
        /// <summary>
        /// 修改主题文本
        /// </summary>
        ModifyContent = 0,
        /// <summary>
        /// 修改缓存操作
        /// </summary>
        ModifyBlod = 1,
    }
}
