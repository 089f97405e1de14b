/*
 * Minimal resource view model carrying a contract for the GraffitiBook hot type in the Prepare
 * environment. It stores the resource info it is given, reports that no download is needed, and
 * does nothing on closing.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.Attributes.Resource;
using System.ComponentModel;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using static AddinService.Interface.CoreService;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    [ResourceContract(TypeHot = HotType.GraffitiBook, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    public class DefaultBookViewModel : ViewModelBase, IResourceViewModel, IResourceClose
    {
        public ResourceInfo ResourceInfo { get; set; }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;
        }

        /// <summary>
        /// Always false, so no download is requested for the resource.
        /// </summary>
        public bool IsNeedDownload()
        {
           return false;
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// The CancelEventArgs are left untouched, so as far as this class is concerned closing
        /// goes ahead.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
