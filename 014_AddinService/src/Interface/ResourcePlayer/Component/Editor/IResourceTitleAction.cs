/*
 * Holds a settable callback that receives a new title string.
 */
using AddinService.Interface.Resource.Other;
using System;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IResourceTitleAction : IResourcePart, IDisposable
    {
        Action<string> UpdateTitleAction { get; set; }
    }
}
