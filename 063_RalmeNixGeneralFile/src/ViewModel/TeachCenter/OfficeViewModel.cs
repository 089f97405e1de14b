using System;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.Resource.Panel;
using AddinService.Model;
using System.Windows;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{

    /// <summary>
    /// Holds an office document resource; it only keeps the resource and its URI and has nothing to
    /// release on dispose.
    /// </summary>
    public class OfficeViewModel : IResourceViewModel
    {
        public ResourceInfo Resource { get; set; }

        public string Uri { get; set; }

        public void Dispose()
        {
        }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            return true;
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            Resource = resourceInfo;
            // Precondition: resourceInfo and its UriInfo must be non-null, or this throws.
            Uri = resourceInfo.UriInfo.Uri;
        }
    }
}
