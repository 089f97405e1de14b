/*
 * Declares two views built on VideoView. VideoViewRelease adds IRelease and hands Release to its
 * PubViewModeBase DataContext. VideoViewOther changes no behaviour; its ResourceContract
 * attributes pair FormatType.Video with hot types such as Video, Courseware, Questions,
 * FileAddthingsAttach, StudentFile, User, ZipPackage, OpenExUrl and MyResource. They cover the
 * Prepare, PrepareCenter, PlayerAssist and Courseware environments, and the list also includes an
 * Audio hot type in PrepareCenter. Contracts that omit ShowType leave it at the attribute default;
 * the rest use Default, Average or DefaultOrMult. The empty interface region in VideoViewOther
 * declares no members.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.GeneralFile.View.Public.InheritViews
{
    using AddinService.Attributes.Resource;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;

    /// <summary>
    /// Carries no ResourceContract attributes in this file; playback and disposal come unchanged
    /// from VideoView, and only Release is added.
    /// </summary>
    public class VideoViewRelease : VideoView, IRelease
    {
        #region interface

        /// <summary>
        /// The resourceInfo argument is passed through untouched; what releasing does is decided
        /// entirely by PubViewModeBase.Release.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            // Without a PubViewModeBase in DataContext nothing happens and no error is raised, so
            // a caller cannot tell from here whether the release ran.
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).Release(resourceInfo);
            }
        }

        #endregion interface
    }

    /// <summary>
    /// This subclass adds only the contracts by which the player finds it, so it behaves exactly like VideoView.
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Audio, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class VideoViewOther : VideoView
    {
        #region interface

        #endregion interface
    }
}
