/*
 * Lists display positions as plain sequential values, Top at 0 through WorksPosition at 8, not as
 * flags.
 */
using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.ResourceCenter
{
    /// <summary>
    /// 显示位置
    /// 左侧或者底部
    /// </summary>
    public enum LocationPosition
    {
        Top,
        Bottom,
        Left,
        Right,
        CloudFilePosition,
        LocalFilePosition,
        NetFilePosition,
        Resource,
        WorksPosition,
    }
}
