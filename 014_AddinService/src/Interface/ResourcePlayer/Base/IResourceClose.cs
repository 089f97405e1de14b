/*
 * Closing has CancelEventHandler's shape, so it can be attached to a window's Closing event.
 * CloseEvent announces the close.
 */
using AddinService.EventHandler.Resource;
using System;
using System.ComponentModel;


namespace AddinService.Interface.ResourcePlayer.Base
{
    public interface IResourceClose : IDisposable
    {
        event CloseEventHandler CloseEvent;
        void Closing(object sender, CancelEventArgs e);
    }
}
