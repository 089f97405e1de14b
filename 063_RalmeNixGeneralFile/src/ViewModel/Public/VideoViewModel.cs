/*
 * Video view model that resolves a resource's location to a playable address and exposes whether
 * it streams and which window owns it. Download and save-as behave as in the audio view model.
 * SetResourceInfo has to run first, because the other members read ResourceInfo and SaveAsTitle
 * from the base afterwards. PrepareDownLoad reports success at once. SaveAs saves synchronously
 * before calling back.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.GeneralFile.Service;
using RalmeNix.LaunchMVVM.Command;
using System;
using System.Windows;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// 远程播放多媒体
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceImage, TypeFile = FormatType.Video,UsageEnvironment=ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.ResourceGeneral, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Editor)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Video, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class VideoViewModel : PubViewModeBase, ILocalDownload
    {
        /// <summary>
        /// 是不是流文
        /// </summary>
        public bool IsStreamFile
        {
            // Copied from UriInfo.IsStream in SetResourceInfo, so it matches the branch that
            // produced Uri.
            get;
            private set;
        }

        public Window Owner
        {
            // Copied from the resource's Owner in SetResourceInfo; nothing else in this class
            // changes it.
            get;
            private set;
        }

        /// <summary>
        /// 设置L编辑器资源对象
        /// </summary>
        /// <param name="resourceInfo"></param>
        public override void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Stream resources get an address from GetStreamUri with an empty file id; every other
            // resource passes its Uri to GetServerUriByRelativePathOrFileId.
            if (resourceInfo.UriInfo.IsStream)
            {
                     //有可能为http
                Uri = ServerUriService.GetStreamUri(fileId: string.Empty, relativePath: resourceInfo.UriInfo.Uri, type: resourceInfo.TypeInfo.TypeFile);
           }
            else
            {
                     //本地文件
                Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resourceInfo.UriInfo.Uri);
            }
            IsStreamFile = resourceInfo.UriInfo.IsStream;
            // The owner window is stored before the base call, together with the stream flag.
            Owner = resourceInfo.Owner;
            base.SetResourceInfo(resourceInfo);
        }

        #region 下载到本地

        /// <summary>
        /// 视屏可以下载到本地
        /// </summary>
        /// <returns></returns>
        public bool CanLocalDownload() 
        {

            // Video is always offered for local download.
            return true;
        }

        
        public void PrepareDownLoad(Action<bool, ResourceInfo, string> prepareCompleted)
        {
            // No file work is done. It reports true with the current resource and SaveAsTitle, and
            // a null callback is ignored.
            if (prepareCompleted != null) prepareCompleted(true, ResourceInfo, SaveAsTitle);
        }
        #endregion

        /// <summary>
        /// 另存为
        /// </summary>
        /// <param name="saveAsTitle">另存为标题</param>
        /// <param name="shareRange">共享范围</param>
        /// <param name="saveAsCompleted">保存成功标记</param>
        public override void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null) 
        {
            // Stored before SaveSyn runs, because the title is not among its arguments.
            SaveAsTitle = saveAsTitle;
            // A null path means no new local file is written. The synchronous bool result goes
            // straight to the callback.
            bool result = SaveSyn(null, true, false, shareRange);
            // The callback is optional and receives the title argument, which matches the stored
            // SaveAsTitle.
            if (saveAsCompleted != null)
            {
                saveAsCompleted(result, ResourceInfo, saveAsTitle);
            }
            
        }
    }
}
