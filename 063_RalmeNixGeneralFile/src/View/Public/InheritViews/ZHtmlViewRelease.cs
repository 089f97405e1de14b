using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.GeneralFile.View.Public.InheritViews
{
    using AddinService.Attributes.Resource;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;

    /// <summary>
    /// This is the publish variant of the web view. Publishing is passed to the view model.
    /// </summary>
    public class ZHtmlViewRelease : ZHtmlView, IRelease
    {
        #region interface

        /// <summary>
        /// Publishing goes ahead only when the DataContext is a PubViewModeBase.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).Release(resourceInfo);
            }
        }

        #endregion interface
    }

    /// <summary>
    /// This subclass adds nothing, so it behaves exactly like ZHtmlView.
    /// </summary>
    public class ZHtmlViewOther : ZHtmlView
    {
        #region interface

        #endregion interface
    }
}
