/*
 * Bottom toolbar states; Normal is zero, the default when unset.
 */
using System;

namespace AddinService.Enum
{
    /// <summary>
    /// 底部工具框状态
    /// </summary>
    public enum RibbonStatus
    {
        Normal,
        Setting
    }
}
