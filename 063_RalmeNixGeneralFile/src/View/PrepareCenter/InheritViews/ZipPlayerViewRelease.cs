/*
 * Zip package player views. ZipPlayerViewRelease is registered for Packet resources of Zip format
 * in all environments, and it passes Release on to a PubViewModeBase DataContext.
 * ZipPlayerViewOther adds nothing to ZipPlayerView.
 */
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;

namespace RalmeNix.GeneralFile.View.PrepareCenter.InheritViews
{
    /// <summary>
    /// Zip压缩包播放视图--发布
    /// </summary>
    [ResourceContract(TypeHot = HotType.Packet,
       TypeFile = FormatType.Zip,
       UsageEnvironment = ResourceEnvironment.All)]
    public class ZipPlayerViewRelease : ZipPlayerView, IRelease
    {
        #region IRelease 成员

        /// <summary>
        /// Publishing is done by the view model; with any other DataContext, the call has no
        /// effect.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            if (DataContext is ViewModel.Public.PubViewModeBase)
            {
                (DataContext as ViewModel.Public.PubViewModeBase).Release(resourceInfo);
            }
        }

        #endregion
    }

    /// <summary>
    /// Zip压缩包播放视图--其他
    /// </summary>
    public class ZipPlayerViewOther : ZipPlayerView
    {

    }
}
