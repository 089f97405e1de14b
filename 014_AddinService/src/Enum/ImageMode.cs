/*
 * Button image sizes; Large is zero, so it is the default.
 */
using System;

namespace AddinService.Enum
{
    /// <summary>
    /// 按键样式类型
    /// </summary>
    public enum ImageMode
    {
        Large = 0,
        Small = 1
    }
}
