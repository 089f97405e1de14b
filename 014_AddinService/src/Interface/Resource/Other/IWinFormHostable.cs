using System;

namespace AddinService.Interface.Resource.Other
{
    /// <summary>
    ///     接口中提供容器组件支持Windows Form
    ///     黑板状态组件仍然是winform容器组件,
    ///     Ppt,Word,Excel是winform宿主.需要用到此接口
    /// </summary>
    public interface IWinFormHostable : IResourcePart, IDisposable
    {
        /// <summary>
        /// True when the view needs a WinForm host instead of plain WPF content.
        /// </summary>
        bool IsWinFormHostable();
    }
}
