/*
 * Presents a PDF resource and lets it be downloaded locally or saved under a new title. The
 * ResourceContract attributes register the class for the PDF format under several resource kinds
 * and environments, some of them with a specific show type. SetResourceInfo copies the resource
 * address into Uri before handing the rest to the base view model. The local-download step does no
 * work of its own: it reports success straight away with the current resource and save-as title.
 * SaveAs records the title, saves synchronously through the base class, and then reports the
 * result through the optional callback.
 */
using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// PDFViewModel类
    /// </summary>
    [ResourceContract(TypeHot = HotType.Document, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PublicVersion)]
    [ResourceContract(TypeHot = HotType.Document, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Teacher)]
    [ResourceContract(TypeHot = HotType.Common, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PublicVersion)]
    [ResourceContract(TypeHot = HotType.Common, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.Teacher)]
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
    public class PDFViewModel : PubViewModeBase, ILocalDownload, IResourcePart
    {
        #region Override Methods

        // Takes the playable address from the resource's UriInfo and then lets the base class
        // store the rest of the resource.
        public override void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Uri is set before the base call, so the address is already in place while the base
            // class handles the new resource.
            this.Uri = resourceInfo.UriInfo.Uri;
            base.SetResourceInfo(resourceInfo);
        }

        #region ILocalDownload

        /// <summary>
        /// 是否可以本地下载
        /// </summary>
        /// <returns>true可以；false不可以</returns>
        public bool CanLocalDownload()
        {
            // PDF resources can always be downloaded locally; no state is checked.
            return true;
        }

        /// <summary>
        /// 准备下载
        /// </summary>
        /// <param name="prepareCompleted">准备下载或者下载结果回调</param>
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // Without a callback the call has no effect, because nothing is prepared here beyond
            // the callback itself.
            if (prepareCompleted != null)
            {
                // Reports readiness at once and synchronously, passing the current ResourceInfo
                // and whatever SaveAsTitle holds at this moment, which is the last title given to
                // SaveAs if SaveAs has run.
                prepareCompleted(true, this.ResourceInfo, this.SaveAsTitle);
            }
        }

        #endregion

        #region IResourceSaveAs

        /// <summary>
        /// 资源另存为
        /// </summary>
        /// <param name="saveAsTitle">资源另存为标题名称</param>
        /// <param name="shareRange">另存为资源共享范围</param>
        /// <param name="saveAsCompleted">资源存储完成回调方法</param>
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // The title is stored on the view model first, so the base save and a later
            // PrepareDownLoad both see the new name.
            this.SaveAsTitle = saveAsTitle;
            // Blocks until the base save finishes; its boolean result is passed on unchanged to
            // the caller.
            bool result = this.SaveSyn(null, true, false, shareRange);

            // The callback is optional, so SaveAs can be called without any completion handler.
            if (saveAsCompleted != null)
            {
                // Receives the saveAsTitle argument itself along with the save result and the
                // current ResourceInfo.
                saveAsCompleted(result, this.ResourceInfo, saveAsTitle);
            }
        }

        #endregion

        #endregion
    }

}
