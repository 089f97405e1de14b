/*
 * Bottom-bar view model: given a ResourceInfo, it reports its environment, raises Close and holds
 * a settable ResourceIsLoaded flag. SetMyContent takes a FrameworkElement to place inside the bar.
 * Apart from SetMyContent, its members match IResourceTitleBarViewModel one for one, so code
 * written for one bar carries over to the other.
 */
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Component.Bottom
{
    /// <summary>
    ///     资源播放器低闸BarViewModel
    /// </summary>
    public interface IResourceBottomViewModel : IResourcePart, IDisposable
    {
        ResourceEnvironment GetEnvironment();

        void SetResourceInfo(ResourceInfo resourceInfo1);
       
        event CloseEventHandler Close;
        bool ResourceIsLoaded { get; set; }
       /// <summary>
       /// 设置mycontent内容
       /// </summary>
        void SetMyContent(FrameworkElement myTitleBarView);
    }
}
