/*
 * Shows a mind map without editing. SetResourceInfo checks the resource, builds a non-editable
 * MindMap control from the local data file and a lock path, and subscribes to its attachment
 * requests. Opening an attachment converts it to a ResourceInfo and picks the player by
 * environment and type. Outside Player it opens a modal loader owned by the view's window, and in
 * Player it hands the media to the teach-center service. Closing disposes the control, which stays
 * null until SetResourceInfo succeeds.
 */
using System;
using System.ComponentModel;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.MindMap.Controls;
using RalmeNix.MindMap.Logic;
using RalmeNix.MindMap.Model;
using RalmeNix.MindMap.ResourceConvert;
using RalmeNix.MindMap.Service;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using System.Windows;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.MindMap.Language;
using static AddinService.Interface.CoreService;
using System.Globalization;

namespace RalmeNix.MindMap.ViewModel
{
    //以不同的环境读取思维导图资源
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.MindMap, UsageEnvironment = ResourceEnvironment.Launch, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.ExamQuestion, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.MindMapResult, UsageEnvironment = ResourceEnvironment.StreamPlayPrepare, ShowType = ResourceShowType.Tab)]
    [ResourceContract(TypeHot = HotType.MindMapResult, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Tab)]

    public class MindMapReadOnlyViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable, IResourceClose
    {
        #region private data

        #region properties

        private MindMap.Controls.MindMap _mindMapCtrl;

        /// <summary>
        /// Raising the change lets the bound view pick up the control created in SetResourceInfo.
        /// </summary>
        public MindMap.Controls.MindMap MindMapCtrl
        {
            get
            {
                return _mindMapCtrl;
            }
            set
            {
                _mindMapCtrl = value;
                RaisePropertyChanged(() => MindMapCtrl);
            }
        }
        #endregion

        private readonly MindMapLocalService _service = new MindMapLocalService();

        private ResourceInfo _resourceInfo;

        #endregion

        #region IResourceViewModel 接口实现

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Missing info or URI shows an error and creates no control. Player shows the message
            // with the default mode, and other environments show it as a pop dialog.
            if (resourceInfo == null || resourceInfo.UriInfo == null || string.IsNullOrEmpty(resourceInfo.UriInfo.Uri))
            {
                var env = ContextService.AddInDataCtx.Environment;

                if (env == ResourceEnvironment.Player)
                {
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.MindMap_MindmapInformationEmpty, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error);
                }
                else
                {
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.MindMap_MindmapInformationEmpty, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.PopDialog);
                }
                return;
            }

            _resourceInfo = resourceInfo;
            MindMapCtrl = new MindMap.Controls.MindMap { Editable = false };
            // The service derives the data file from the URI. The lock path is the URI plus
            // ".zip_mm", so "a\b" gives "a\b.zip_mm".
            string dataDir = _service.GetMindMapDataFile(resourceInfo.UriInfo.Uri);
            string lockPath = resourceInfo.UriInfo.Uri + ".zip_mm";
            MindMapCtrl.CreateMindMap(dataDir, lockPath);

            // Subscribed after the map is created, so attachment requests reach OnShowAttachment.
            MindMapCtrl.OnShowAttachment += OnShowAttachment;
        }

        

        /// <summary>
        /// dataDir is the prefix that local attachment paths are appended to.
        /// </summary>
        private void OnShowAttachment(FigureAttachmentInfo figureAttachmentInfo, string dataDir)
        {
            if (figureAttachmentInfo == null)
            {
                return;
            }

            var resourceConvert = new FigureAttachmentConvert();
            ResourceInfo resourceInfo = resourceConvert.Convert(figureAttachmentInfo);
            //播放器环境
            var isPlayer = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Player;
            HotType hotType;
            // A non-empty sub-content type is mapped to a hot type by the resource-type service.
            // An empty one is treated as an image.
            if (!string.IsNullOrEmpty(figureAttachmentInfo.subContentType))
            {
                hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(figureAttachmentInfo.subContentType.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                hotType = HotType.Image;
            }
            //播放器环境以外
            if (!isPlayer)
            {
                Window owner = null;
                IGetOwnWindowService ownWindowService = OwnWindowService;
                // Without a window service the owner stays null and the dialog opens unowned.
                if (ownWindowService != null)
                {
                    owner = ownWindowService.GetOwnWindow();
                }
                //附件为图片类型
                if (figureAttachmentInfo.figureAttachmentType == FigureAttachmentType.Image)
                {
                    // The local URL is appended to dataDir with no separator added, with forward
                    // slashes turned into backslashes. For example, "img/a.png" becomes dataDir +
                    // "img\a.png".
                    resourceInfo.UriInfo.Uri = dataDir + figureAttachmentInfo.localUrl.Replace("/", @"\");
                    // 加载本地资源供浏览
                    PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.Launch, ResourceShowType.Main, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ViewMindMapWindow).ShowAsDialog(owner, ResourceJoint.LaunchMain, ResourceLevel.Level2, true);
                    return;
                }
                // Mind maps and exam questions open in Panel3. Every other non-image type opens in
                // Main.
                if (hotType == HotType.MindMap || hotType == HotType.ExamQuestion)
                {
                    // 加载其他资源 同时云盘资源HotType后台传错了，所以多了这种情况
                    PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.Launch, ResourceShowType.Panel3, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ViewMindMapWindow).ShowAsDialog(owner, ResourceJoint.Other, ResourceLevel.Level2, true);
                }
                else
                {
                    //播放器普通预览
                    PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.Launch, ResourceShowType.Main, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ViewMindMapWindow).ShowAsDialog(owner, ResourceJoint.Other, ResourceLevel.Level2, true);
                }                
                return;
            }
            //播放器环境演示或者预览
            //打开的附件为图片资源的话,需要用图片播放器播放
            if (figureAttachmentInfo.figureAttachmentType == FigureAttachmentType.Image)
            {
                // Player images use the same path rule. A file that FileUtils.IsImage accepts goes
                // to the LaunchCenter joint, and any other goes to Other.
                resourceInfo.UriInfo.Uri = dataDir + figureAttachmentInfo.localUrl.Replace("/", @"\");
                if (MelroRex.LaunchUtils.FileUtils.IsImage(resourceInfo.UriInfo.Uri))
                {
                    CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(resourceInfo, ResourceShowType.Main, null, ResourceJoint.LaunchCenter, ResourceLevel.Level2);
                    return;
                }
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(resourceInfo, ResourceShowType.Main, null, ResourceJoint.Other, ResourceLevel.Level2);
                return;
            }

            // Non-image attachments in Player open in Panel3 only for mind maps, and in Main
            // otherwise.
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().LoadMedia(resourceInfo, hotType == HotType.MindMap ? ResourceShowType.Panel3 : ResourceShowType.Main, null, ResourceJoint.Other, ResourceLevel.Level2);
        }

        /// <summary>
        /// Always requests a download, so the resource is fetched before SetResourceInfo reads its
        /// local file.
        /// </summary>
        public bool IsNeedDownload()
        {
            return true;
        }
        #endregion

        #region IResourcePart 实现
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;
        /// <summary>
        /// Disposes the control if one was created. Closing is never cancelled here.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            if (MindMapCtrl != null)
            {
                MindMapCtrl.Dispose();
            }
        }
        #endregion
    }


}
