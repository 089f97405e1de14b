namespace RalmeNix.ResourcePlayer.Services
{
    /// <summary>
    /// 播放器类型的枚举
    /// </summary>
    internal enum PlayerType
    {
        /// <summary>
        /// 对象
        /// </summary>
        Object,

        /// <summary>
        /// 元类型
        /// </summary>
        MetaType,

        /// <summary>
        /// 托管用户控件
        /// </summary>
        UserControl
    }
}
