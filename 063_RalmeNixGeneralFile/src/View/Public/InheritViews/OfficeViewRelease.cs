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
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.RST_NormalSurface)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.PlayControl)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.MIND_MAP_VERSION)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.JustPlayer)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Center)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.USERDEFINE)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.DataDetail)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.DOC)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.AppWindow)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.USERDEFINE)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Courseware, ShowType = ResourceShowType.None)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.FULL_VERSION)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.MIND_MAP_VERSION)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.AppWindow)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.UserControl)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.ChangeView)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Alone)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.AttachOtherCtrl)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.AttachInternalPage)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.UserControl)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Alone)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.AttachOtherCtrl)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.AttachInternalPage)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.CurrentPage)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.COMPONENT)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.JustPlayer)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Customized)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Om)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Wps)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PlayerAssist, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.FullScreen)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.FullScreen)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.INTRODUCTION)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.OnlineExplore)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.None)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Run)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.ShowUrl)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.InternalWin)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.PreviewAndDownLoad)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Studying)]
    public class FlashBrower : FlashView
    {
    }
}
