/*
 * Panel contract a plug-in supplies: media control, its UserControl, a Shutdown call to close it,
 * and CloseEvent. IResourcePanelView extends it.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using System;
using System.Windows.Controls;

namespace AddinService.Interface.ResourcePlayer.Component.Panel
{
    /// <summary>
    ///     插件提供IResourcePanelView
    /// </summary>
    public interface IPrepareResourcePanelView : IMedia, IDisposable
    {
        /// <summary>
        ///     主动关闭IResourcePanelView
        /// </summary>
        void Shutdown();
        UserControl GetUIObject();
        event CloseEventHandler CloseEvent;
    }
}
