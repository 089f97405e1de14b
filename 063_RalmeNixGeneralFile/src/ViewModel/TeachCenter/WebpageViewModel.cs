using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    public class WebpageViewModel : ViewModelBase, IResourceViewModel, IResourcePart
    {
        /// <summary>
        /// 资源地址
        /// </summary>
        public String Uri { get; private set; }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            this.Uri = resourceInfo.UriInfo.Uri;
        }

        public bool IsNeedDownload()
        {
            return true;
        }
    }
}
