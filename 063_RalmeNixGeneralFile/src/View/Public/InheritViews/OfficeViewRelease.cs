/*
 * Declares two Swf views built on FlashView, both marked Winform(false). FlashRelease adds
 * IRelease and passes Release on to a PubViewModeBase DataContext; it carries no ResourceContract
 * of its own here. FlashBrower adds nothing but ResourceContract attributes, which pair the Swf
 * format with hot types such as Video, Courseware, Questions, FileAddthingsAttach, StudentFile,
 * User, ZipPackage, OpenExUrl and MyResource. These span the Prepare, PrepareCenter, PlayerAssist
 * and Courseware environments. Contracts without a ShowType leave it at the attribute default; the
 * others use Default, Average or DefaultOrMult. Everything else, including message registration
 * and Dispose, comes from FlashView.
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
    /// Winform(false) agrees with FlashView.IsWinFormHostable returning false, so the attribute and
    /// the method give the same answer for this class.
    /// </summary>
    [Winform(false)]
    public class FlashRelease : FlashView, IRelease
    {
        /// <summary>
        /// Release goes only to the view model, with resourceInfo passed as received. It does not
        /// touch the FlashControl or the pause-message registration; FlashView's Dispose still owns
        /// both.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            // A DataContext that is not a PubViewModeBase makes the call a silent no-op.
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
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class FlashBrower : FlashView
    {
    }
}
