using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.GeneralFile.View.Public.InheritViews
{
    using AddinService.Attributes.Resource;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;

    /// <summary>
    /// This publish variant of the Flash view stays in WPF and is not hosted in Windows Forms.
    /// </summary>
    [Winform(false)]
    public class FlashRelease : FlashView, IRelease
    {
        /// <summary>
        /// Publishing works only when the DataContext is a PubViewModeBase. Otherwise the call does
        /// nothing.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            if (DataContext is GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (DataContext as GeneralFile.ViewModel.Public.PubViewModeBase).Release(resourceInfo);
            }
        }
    }

    /// <summary>
    /// 动画Brower
    /// </summary>
    [Winform(false)]
    public class FlashBrower : FlashView
    {
    }
}
