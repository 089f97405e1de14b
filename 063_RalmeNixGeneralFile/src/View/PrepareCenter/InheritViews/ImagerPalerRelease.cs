/*
 * Two thin subclasses of the image player view. ImagerPalerRelease adds IRelease and passes
 * Release on to a PubViewModeBase DataContext. ImagerPalerOther adds no members: it exists to
 * carry ResourceContract registrations, each pairing a hot type with the Picture file format and
 * an environment. ImagerPalerRelease carries no contract of its own.
 */
using AddinService.Enum.ResourcePlayer;
using System;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.GeneralFile.View.PrepareCenter.InheritViews;

namespace RalmeNix.GeneralFile.View.PrepareCenter.InheritViews
{
    /// <summary>
    /// 图片播放视图--发布
    /// </summary>
    public class ImagerPalerRelease : ImagePlayerView, IRelease
    {
        #region IRelease 成员

        /// <summary>
        /// Does nothing unless the DataContext derives from PubViewModeBase. The view model handles
        /// the publishing of resourceInfo.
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
    /// 图片播放视图--其他
    /// </summary>
    [ResourceContract(TypeHot = HotType.Picture,//图片
        UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.All,//全部
        ShowType = ResourceShowType.Show)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ImageResult, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Image, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Teacher)]
    [ResourceContract(TypeHot = HotType.Image, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Picture, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    public class ImagerPalerOther : ImagePlayerView
    {

    }
}
