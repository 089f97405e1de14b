using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;

namespace RalmeNix.GeneralFile.ViewModel.Public {
    /*
     * 资源包swf
     */
    [ResourceContract(TypeHot = HotType.ResourceLibrary,
                    TypeFile = FormatType.Swf,
                    UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    [ResourceContract(TypeHot = HotType.ResourceLibrary,
                    TypeFile = FormatType.Swf,
                    UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    [ResourceContract(TypeHot = HotType.MyResource,
                    TypeFile = FormatType.Swf,
                    UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    public class FlashViewModel : PubViewModeBase,ILocalDownload, IResourcePart {

        public override void SetResourceInfo(ResourceInfo resourceInfo1) {
            this.Uri = resourceInfo1.UriInfo.Uri;
            base.SetResourceInfo(resourceInfo1);
        }

        #region ILocalDownload 成员

        public bool CanLocalDownload() {
            return true;
        }

        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted) {
            if (prepareCompleted != null) {
                prepareCompleted(true, this.ResourceInfo, this.SaveAsTitle);
            }
        }

        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null) {
            this.SaveAsTitle = saveAsTitle;
            bool result = this.SaveSyn(null, true, false, shareRange);
            if (saveAsCompleted != null) {
                saveAsCompleted(result, this.ResourceInfo, saveAsTitle);
            }
        }

        #endregion

    }
}
