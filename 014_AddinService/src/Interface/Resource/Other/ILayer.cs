/*
 * Layer contract: read and set a z-index and visibility, remove the layer, and dispose it.
 * Visibility is set by method but read by property.
 */
using System;

namespace AddinService.Interface.Resource.Other
{
    public interface ILayer : IDisposable
    {
        void SetZIndex(int zindex);
        int GetZIndex();
        void SetVisible(bool bVisiable);
        bool GetVisible { get; }
        void Remove();
    }
}
