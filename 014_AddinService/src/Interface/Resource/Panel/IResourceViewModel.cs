/*
 * View-model side: it receives the ResourceInfo to show and reports whether that resource must be
 * downloaded first.
 */
using System;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;

namespace AddinService.Interface.Resource.Panel
{
    public interface IResourceViewModel : IResourcePart, IDisposable
    {
        void SetResourceInfo(ResourceInfo resourceInfo);

        bool IsNeedDownload();
    }
}
