/*
 * Loading view model: a settable Close delegate, progress counters and a tip string. Close is a
 * property, not an event, so assigning it replaces any earlier handler. TotalProcess is uint while
 * LoadingProcess is int, so comparing or dividing them needs a cast.
 */
using System;
using System.Windows;

using AddinService.EventHandler.Resource;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;

namespace AddinService.Interface.ResourcePlayer.Component.Load
{
    /// <summary>
    ///     资源播放器加载提示文字ViewModel
    /// </summary>
    public interface IResourceLoadViewModel : IResourcePart, IDisposable
    {
        CloseEventHandler Close { get; set; }
        uint TotalProcess { get; set; }
        int LoadingProcess { get; set; }
        string Normaltips { get; set; }
    }
}
