/*
 * Rename part: it applies a new name, exposes its own Visibility, and has a MaxLength like
 * IEditer's.
 */
using AddinService.Interface.Resource.Other;
using System;
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IRename : IResourcePart, IDisposable
    {
        void Rename(string newName);

        Visibility RenameVisiable { get; set; }
        int MaxLength { get; }
    }
}
