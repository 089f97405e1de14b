namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// 操作状态(设置壁纸) 类型
    /// </summary>
    public enum WallPaperOperation
    {
        /// <summary>
        /// 设置壁纸
        /// </summary>
        SetWallPaper = 1,
        /// <summary>
        /// 删除壁纸 
        /// </summary>
        DelWallPaper = 2,
        /// <summary>
        /// 设置背景颜色 
        /// </summary>
        SetWallColor = 3
    }

    /// <summary>
    /// 壁纸显示方式
    /// </summary>
    public enum WallPaperStyle
    {
        /// <summary>
        /// 平铺
        /// </summary>
        Tile = 1,
        /// <summary>
        /// 拉伸
        /// </summary>
        Stretch = 2,
        /// <summary>
        /// 居中
        /// </summary>
        Center = 3
    }
}
