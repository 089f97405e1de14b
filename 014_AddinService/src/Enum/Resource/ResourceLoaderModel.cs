using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceLoaderModel
    {
        /// <summary>
        /// No loader model chosen; kept at -1 so that 0 stays the first real mode, Modal.
        /// </summary>
        None = -1,
        /// <summary>
        /// 模态窗体
        /// </summary>
        Modal = 0,
        /// <summary>
        /// 窗体载入
        /// </summary>
        Window = 1,
        /// <summary>
        /// 用户控件载入
        /// </summary>
        UserControl = 2
    }
}
