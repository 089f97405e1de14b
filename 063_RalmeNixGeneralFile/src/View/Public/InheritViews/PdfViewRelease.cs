/*
 * Declares two views built on PDFView. PdfViewRelease adds IRelease and hands Release to its
 * PubViewModeBase DataContext. PdfViewOther changes no behaviour; its ResourceContract attributes
 * pair the Pdf format with hot types such as Video, Courseware, Questions, FileAddthingsAttach,
 * StudentFile, User, ZipPackage, OpenExUrl and MyResource. They cover the Prepare, PrepareCenter,
 * PlayerAssist and Courseware environments, plus PlayOfflineResource for the Outside environment.
 * Contracts that omit ShowType leave it at the attribute default; the rest use Default, Average or
 * DefaultOrMult. The empty interface region in PdfViewOther declares no members, so its whole
 * behaviour is PDFView's.
 */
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
    /// Carries no ResourceContract attributes in this file; everything except Release is inherited
    /// from PDFView unchanged.
    /// </summary>
    public class PdfViewRelease : PDFView, IRelease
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
    /// 封装PdfView给其他解决方案继承
    /// </summary>
    [ResourceContract(
        TypeHot = HotType.PlayOfflineResource,
        TypeFile = FormatType.Pdf,
        UsageEnvironment = ResourceEnvironment.Outside
        )]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class PdfViewOther : PDFView
    {
        #region interface

        #endregion interface
    }
}
