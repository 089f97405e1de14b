/*
 * Prepares a slide or document resource for display by working out a local or remote file location
 * and a bare file name. SetResourceInfo is the single entry point. For a resource of hot type Ppt
 * it ignores the resource's own URI and uses the current courseware's pptURL from the shared
 * context: the URL is put under the server address and mapped to a file in the application's
 * Temp\TeachPPT folder. Any other resource uses its own URI. The remaining members answer fixed
 * values: the environment is always TeachCenter, downloading is always needed, and finishing class
 * always succeeds.
 */
using AddinService.Attributes.Resource;
using System;
using System.Windows;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.GeneralFile.Service;
using RalmeNix.LaunchMVVM.ViewModel;
using static AddinService.Interface.CoreService;
using AddinService.EventHandler.Resource;
using MelroRex.LaunchUtils;
using AddinService.Interface.Runtime;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.GeneralFile.ViewModel.TeachCenter
{
    /// <summary>
    /// Describes a slide deck or a document in the teach center. The URI points either to a local
    /// copy of the courseware deck or to the resource URI itself.
    /// </summary>
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.LessonFormat, TypeFile = FormatType.ResourcePackageFormat, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Ppt, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public class PptViewModel : PartBase, IResourceViewModel, IFinishClassPart, IResourceTitleBarViewModel
    {
        /// <summary>
        /// Uri
        /// </summary>
        public string Uri { get; set; }

        public int PageNum { get; set; }

        public bool IsAutoPlay { get; set; }

        // Copied from the resource's Id by SetResourceInfo.
        public string Id { get; set; }

        public string Name { get; set; }

        // The resource object's hash code as text, taken when SetResourceInfo runs.
        public string Tag { get; set; }

        // True when the resource's hot type is Ppt, which selects the courseware-URL path in
        // SetResourceInfo.
        public bool PptType { get; set; }

        // Bare file name after the last slash, set only by SetResourceInfo.
        public string PptFileName
        {
            get;
            private set;
        }

        public ResourceInfo Resource { get; set; }

        public ResourceEnvironment GetEnvironment()
        {
            // Returns TeachCenter whatever the resource's own UsageEnvironment is.
            return ResourceEnvironment.TeachCenter;
        }

        /// <summary>
        /// 设置配置文件
        /// </summary>
        /// <param name="resourceInfo1"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo1)
        {
            // Precondition: resourceInfo1 and its TypeInfo must be non-null. In the Ppt case, the
            // shared context's CurrentCourseware and its pptURL must be set; otherwise UriInfo
            // must be set.
            Resource = resourceInfo1;
            Id = resourceInfo1.Id;
            Name = resourceInfo1.Title;
            Tag = resourceInfo1.GetHashCode().ToString();
            PptType = resourceInfo1.TypeInfo.TypeHot == HotType.Ppt;
            IContext mContext = ContextService.AddInDataCtx;
            if (PptType)
            {
                // The prefix test below checks the original pptURL, not this slash-normalized
                // copy.
                var strUrl = mContext.CurrentCourseware.pptURL.Replace('\\', '/');
                // A URL already starting with ApacheUrl, or with ApacheUrl as returned by
                // Remove80Port, is used unchanged; anything else is treated as relative and
                // prefixed with ApacheUrl.
                if (!mContext.CurrentCourseware.pptURL.StartsWith(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.ApacheUrl) && !mContext.CurrentCourseware.pptURL.StartsWith(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.Remove80Port(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.ApacheUrl)))
                {
                    strUrl = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.ApacheUrl + strUrl;
                }
                int index = strUrl.LastIndexOf('/');
                var dfs = strUrl.Substring(index);
                PptFileName = dfs.Substring(1);
                var path = SystemConstValue.CURRENT_PATH + "\\Temp\\TeachPPT\\" + dfs;
                Uri = path;
            }
            else
            {
                // Non-Ppt resources keep their own URI. Backslashes are normalized only for
                // finding the name.
                Uri = resourceInfo1.UriInfo.Uri;
                var url = Uri.Replace('\\', '/');
                // With no separator, LastIndexOf returns -1 and the name is the whole string. For
                // example, "D:\res\b.ppt" gives "b.ppt", and "b.ppt" stays "b.ppt".
                int index1 = url.LastIndexOf('/');
                PptFileName = url.Substring(index1 + 1);
            }
        }


        /// <summary>
        /// 资源关闭事件
        /// </summary>
        public event CloseEventHandler Close;

        /// <summary>
        /// 是否加载
        /// </summary>
        public bool ResourceIsLoaded { get; set; }

        #region IFinishClassPart成员
        public AddinService.Enum.JobsPriority FinishClassPriority { get; set; }
        // Does no work. It returns true with an empty errorMessage, whatever the context.
        public bool PartFinishClass(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            string message = "";
            errorMessage = message;
            return true;
        }

        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Returns true unconditionally.
            return true;
        }
    }
}
