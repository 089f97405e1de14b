/*
 * Registers a view model for SWF resources across many hot types and usage environments through
 * its ResourceContract attributes. SetResourceInfo passes the resource's URI into the inherited
 * Uri before the base handling runs. The download and save-as members report the current
 * ResourceInfo and SaveAsTitle to their callers through callbacks.
 */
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
    [ResourceContract(TypeHot = HotType.ZipPackage,
                    TypeFile = FormatType.Swf,
                    UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    [ResourceContract(TypeHot = HotType.MyResource,
                    TypeFile = FormatType.Swf,
                    UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreCreate |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreLoad |
                                         AddinService.Enum.ResourcePlayer.ResourceEnvironment.PreVerify)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Swf, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class FlashViewModel : PubViewModeBase,ILocalDownload, IResourcePart {

        // Uri is assigned first, and the base handling then runs with the same resourceInfo. A
        // null resourceInfo or UriInfo throws before the base call is reached.
        public override void SetResourceInfo(ResourceInfo resourceInfo1) {
            this.Uri = resourceInfo1.UriInfo.Uri;
            base.SetResourceInfo(resourceInfo1);
        }

        #region ILocalDownload 成员

        // Always true, so local download is offered for every SWF resource this class handles.
        public bool CanLocalDownload() {
            return true;
        }

        // No work is done before the callback. It fires synchronously with success, the current
        // ResourceInfo and the stored SaveAsTitle; a null callback makes the call a no-op.
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted) {
            if (prepareCompleted != null) {
                prepareCompleted(true, this.ResourceInfo, this.SaveAsTitle);
            }
        }

        // SaveAsTitle is stored first, so a later PrepareDownLoad reports this title.
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null) {
            this.SaveAsTitle = saveAsTitle;
            // SaveSyn runs synchronously here, with the same arguments the other view models in
            // this program pass it.
            bool result = this.SaveSyn(null, true, false, shareRange);
            // The callback receives SaveSyn's boolean result together with the title given to this
            // call; without a callback, the result is not reported anywhere.
            if (saveAsCompleted != null) {
                saveAsCompleted(result, this.ResourceInfo, saveAsTitle);
            }
        }

        #endregion

    }
}
