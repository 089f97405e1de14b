using System;
using MelroRex.LaunchUtils;
using System.Runtime.InteropServices;

namespace AddinService.Enum.ResourcePlayer
{
    /// <summary>
    /// 资源播放器的UI选项
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceJoint
    {
        /// <summary>
        /// Flags enum, so None must stay zero. All combines only TitleBar and Bottom, so testing
        /// All does not include ResourceCenter or Sidebar.
        /// </summary>
        None= 0x00000,
        /// <summary>
        /// 标题栏模块
        /// </summary>
        TitleBar = 0x00001,
        /// <summary>
        /// UI下方展示的资源控制条
        /// </summary>
        Bottom = 0x00002,
        /// <summary>
        /// 资源中心
        /// </summary>
        ResourceCenter = 0x00004,
        /// <summary>
        /// 侧边栏
        /// </summary>
        Sidebar = 0x00008,
        /// <summary>
        /// all
        /// </summary>
        All = TitleBar | Bottom
    }

    /// <summary>
    /// 标记层次
    /// </summary>
    public enum ResourceLevel
    {
        /// <summary>
        /// 正常模式
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 附件模式
        /// </summary>
        Attachment = 1,
        /// <summary>
        /// 纯粹推送模式
        /// </summary>
        PushOnly = 2
    }
}
