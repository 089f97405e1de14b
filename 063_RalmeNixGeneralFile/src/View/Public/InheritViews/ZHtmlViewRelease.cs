/*
 * Declares two views built on ZHtmlView. ZHtmlViewRelease adds IRelease and hands Release to its
 * PubViewModeBase DataContext. ZHtmlView binds any non-null model, so this works whenever that
 * model derives from PubViewModeBase. ZHtmlViewOther changes no behaviour; its ResourceContract
 * attributes pair FormatType.ZHtml with hot types such as Video, Courseware, Questions,
 * FileAddthingsAttach, StudentFile, User, ZipPackage, OpenExUrl and MyResource. They cover the
 * Prepare, PrepareCenter, PlayerAssist and Courseware environments, plus HandwrittenRecognition in
 * Prepare with the Animation ShowType. Other contracts that set ShowType use Default, Average or
 * DefaultOrMult.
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
    /// Carries no ResourceContract attributes in this file; only Release is added, and disposal of
    /// WebKit still happens in the inherited Dispose, not here.
    /// </summary>
    public class ZHtmlViewRelease : ZHtmlView, IRelease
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
    /// This subclass adds nothing, so it behaves exactly like ZHtmlView.
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    // A word's animation from the handwriting panel (HandwrittenRecognitionViewModel.OpenWordsAnimation): its details (AnimationDetials) yield the zhtml.
    [ResourceContract(TypeHot = HotType.HandwrittenRecognition, TypeFile = FormatType.ZHtml, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Animation)]
    public class ZHtmlViewOther : ZHtmlView
    {
        #region interface

        #endregion interface
    }
}
