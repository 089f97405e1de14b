using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.GeneralFile.View.Public.InheritViews
{
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;

    /// <summary>
    /// This is the publish variant of the PDF view. Publishing is passed to the view model in the
    /// DataContext.
    /// </summary>
    public class PdfViewRelease : PDFView, IRelease
    {
        #region interface

        /// <summary>
        /// A DataContext that is not a PubViewModeBase makes the publish call do nothing.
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
    /// 封装PdfView给其他解决方案继承
    /// </summary>
    [ResourceContract(
        TypeHot = HotType.PlayOfflineResource,
        TypeFile = FormatType.Pdf,
        UsageEnvironment = ResourceEnvironment.Outside
        )]
    public class PdfViewOther : PDFView
    {
        #region interface

        #endregion interface
    }
}
