/*
 * Resource view model for the configuration panel, registered through ResourceContract as a Config
 * item for the prepare center. It renames the incoming resource with the localized config title,
 * needs no download, and closes by delegating to that resource.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.PrepareCenter.ViewModel.Systems
{
    [ResourceContract(TypeHot = HotType.Config, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class TeachSetViewModel : ViewModelBase, IResourceViewModel
    {
        public ResourceInfo ResourceInfo { get; set; }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The incoming resource's title is overwritten with the localized config string before
            // it is stored.
            resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_Config");
            ResourceInfo = resourceInfo;
        }

        public bool IsNeedDownload()
        {
            return false;
        }

        public void Close()
        {
            // SetResourceInfo must run first, or ResourceInfo is still null here.
            ResourceInfo.Close();
        }
    }
}
