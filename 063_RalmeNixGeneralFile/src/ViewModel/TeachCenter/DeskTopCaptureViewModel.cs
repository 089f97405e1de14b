/*
 * Placeholder view model for desktop capture in the teacher environment, shown full screen; it
 * only keeps the ResourceInfo it is given and reports that the resource needs no download.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    [ResourceContract(TypeHot = HotType.DeskTopCapture, ShowType = ResourceShowType.FullScreen, UsageEnvironment = ResourceEnvironment.Teacher)]
    public class DeskTopCaptureViewModel : ViewModelBase, IResourceViewModel, IResourcePart
    {
        /// <summary>
        /// Internal, so other classes in this assembly can read the resource assigned by
        /// SetResourceInfo.
        /// </summary>
        internal ResourceInfo ResourceInfo;
        
        /// <summary>
        /// 销毁
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            ResourceInfo = resourceInfo;
        }

        public bool IsNeedDownload()
        {
            // Desktop capture has no file behind it, so sharing never waits for a download.
            return false;
        }
    }
}
