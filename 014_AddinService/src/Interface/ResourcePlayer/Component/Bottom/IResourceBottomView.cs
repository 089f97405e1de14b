/*
 * Bottom-bar view for the resource player: it takes an untyped view model, exposes its
 * FrameworkElement and reports the ResourceEnvironment it belongs to.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using System;
using System.Windows;


namespace AddinService.Interface.ResourcePlayer.Component.Bottom
{
    /// <summary>
    ///     资源播放器低闸BarView
    /// </summary>
    public interface IResourceBottomView : IResourcePart, IDisposable
    {
        void SetViewModel(object viewModel);
       
        FrameworkElement GetUIObject();

        ResourceEnvironment GetEnvironment();
    }
}
