/*
 * Title-bar counterpart to IResourceBottomView with the same three members, but it does not extend
 * IResourcePart.
 */
using AddinService.Enum.ResourcePlayer;
using System;
using System.Windows;


namespace AddinService.Interface.ResourcePlayer.Component.Bottom
{
    public interface IResourceTitleBarView : IDisposable
    {
        void SetViewModel(object viewModel);
       
        FrameworkElement GetUIObject();

        ResourceEnvironment GetEnvironment();
    }
}
