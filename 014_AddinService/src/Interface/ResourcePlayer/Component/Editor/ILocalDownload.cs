/*
 * Local download: check CanLocalDownload first, then PrepareDownLoad reports success, a
 * ResourceInfo and a string through its callback.
 */
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface ILocalDownload : IResourcePart, IDisposable
    {
        bool CanLocalDownload();
        void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted);
    }
}
