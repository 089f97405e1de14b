namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// Numbered from 1, so a default 0 matches no operation. Renumbering changes the integer value
    /// of every cast or comparison that uses these members.
    /// </summary>
    public enum OperateStates : int
    {
        /// <summary>
        /// 添加子节点
        /// </summary>
        AddSubNode = 1,

        /// <summary>
        /// 添加同级节点
        /// </summary>
        AddPeerNode = 2,

        /// <summary>
        /// 添加前级节点
        /// </summary>
        AddBefPeerNode = 3,

        /// <summary>
        /// 添加父节点
        /// </summary>
        AddParentNode = 4,

        /// <summary>
        /// 删除节点
        /// </summary>
        DelNode = 5,

        /// <summary>
        /// 折叠 
        /// </summary>
        Collapsed = 6,

        /// <summary>
        /// 展开 
        /// </summary>
        Expander = 7,

        /// <summary>
        /// 折叠子节点
        /// </summary>
        CollapsedAll = 8,

        /// <summary>
        /// 展开子节点  
        /// </summary>
        ExpanderAll = 9
    }
}
