/*
 * Pushes the given resource, with needGroup passed through to the implementer.
 */
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IResourcePush : IResourcePart, IDisposable
    {
        void Push(ResourceInfo resourceInfo,bool needGroup);
    }
}
