/*
 * Holds a settable callback for updating the push control's Visibility; assigning replaces the
 * previous one.
 */
using AddinService.Interface.Resource.Other;
using System;
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IResourcePushVisible : IResourcePart, IDisposable
    {
        Action<Visibility> UpdateVisibilityAction { get; set; }
    }
}
