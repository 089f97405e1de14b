/*
 * Loads a mind map as a read-only view. The callback gets a success flag, the control and a
 * string.
 */
using System;
using System.Windows.Controls;

namespace AddinService.Interface.MindMap.Service
{
    public interface IMindMapService
    {
        void GetMindMapReadOnlyView(string mindMapPath, Action<bool, UserControl, string> callBack);
    }
}
