/*
 * Shows a prepared resource player in one of three ways. Show reports completion through a
 * handler. ShowAsDialog shows it as a dialog. ShowAsUserControl returns the IResourcePanelView for
 * the caller to host. ControlWinShow and GetWinCount manage the player windows.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using System.Windows;
using System.Windows.Interop;

namespace AddinService.Interface.ResourcePlayer.Service
{
    public interface IResourcePlayerService
    {
        void Show(Window parentWindow, ResourceCompletedEventHandler completedEventHandler, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Normal);
        /// <summary>
        /// isFullScreen defaults to true, so the dialog opens full screen unless false is passed.
        /// </summary>
        void ShowAsDialog(Window parentWindow, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Normal, bool isFullScreen = true);
        void ControlWinShow(bool isHide);
        int GetWinCount();
        IResourcePanelView ShowAsUserControl(Window owner, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Normal);
    }
}
