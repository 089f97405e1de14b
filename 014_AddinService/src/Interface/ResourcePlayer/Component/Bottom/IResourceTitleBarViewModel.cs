/*
 * Title-bar view model with IResourceBottomViewModel's members minus SetMyContent: it takes a
 * ResourceInfo, reports its environment, raises Close and holds a loaded flag.
 */
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;

namespace AddinService.Interface.ResourcePlayer.Component.Bottom
{
    public interface IResourceTitleBarViewModel : IResourcePart, IDisposable
    {
        ResourceEnvironment GetEnvironment();

        void SetResourceInfo(ResourceInfo resourceInfo);
       
        event CloseEventHandler Close;
        bool ResourceIsLoaded { get; set; }
    }
}
