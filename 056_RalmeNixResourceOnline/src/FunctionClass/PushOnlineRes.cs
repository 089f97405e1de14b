/*
 * Pushes an online resource to the shared push service. The public Push first rejects
 * offline-teach and preview modes, then fetches the content record by id and builds a ResourceInfo
 * from it. The internal Push skips both mode checks and the fetch, using a Content it already has.
 * Each read of ContextService.AddInDataCtx re-copies the current host context, so these checks see
 * the mode as it is at that moment.
 */
using System;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.ResourceOnline.Service;
using RalmeNix.UIResources.Enums;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using System.Windows;
using AddinService.Model;

namespace RalmeNix.ResourceOnline.FunctionClass
{
    /// <summary>
    /// 推送资源
    /// </summary>
    [ResourceContract(TypeHot = HotType.NetResRef, UsageEnvironment = ResourceEnvironment.PlayTwo, ShowType = ResourceShowType.Thumb)]
    public class PushOnlineRes : IResourcePush, IResourcePart, IDisposable
    {
        #region 接口实现

        /// <summary>
        /// 推送资源
        /// </summary>
        public void Push(ResourceInfo resourceInfo,bool needGroup)
        {
            // Each failed mode check shows a confirm-only prompt and returns before any network
            // request is made.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.OfflineTeach)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyConfirm);
                return;
            }

            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyConfirm);
                return;
            }

            ReleaseOnlineRes(resourceInfo.Id, resourceInfo,needGroup);
        }

        internal void Push(Content content)
        {
            InterReleaseOnlineRes(content, content.contentId);
        }


        #region 
        /// <summary>
        /// 发送在线资源
        /// </summary>
        private void ReleaseOnlineRes(string contentId, ResourceInfo resInfo, bool needGroup)
        {
            string errorMessage;
            JsonModel.ResourceOperate.getContentInfo.GetContentInfoResp resp;
            // Any of three conditions aborts the push: the service call fails, the response is
            // null, or the response has no content.
            if (!ResourceHelp.GetResInfoById(contentId, out resp, out errorMessage) || resp == null || resp.content == null)
            {
                // A failure that comes without an error message aborts silently, with no prompt.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MsgBoxService.ShowMsg(errorMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ConfirmAndCancel);
                }
                return;
            }

            // The pushed Id is the caller's resource id, not one read from the response; only the
            // number, title and URI come from the fetched content.
            InterReleaseOnlineRes(resp.content, resInfo.Id, needGroup);
        }
        /// <summary>
        /// 发送在线资源
        /// </summary>
        private void InterReleaseOnlineRes(Content content, string id, bool needGroup = true)
        {
            // The content's description becomes the resource URI, and the file extension is fixed
            // to "online". The author is the account of the user logged in at the time of the
            // push.
            var resourceInfo = new ResourceInfo
            {
                Id = id,
                No = content.contentNo,
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {
                    TypeHot = HotType.NetResRef,
                    FileExtension = @"online",
                },

                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                Title = content.name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = content.description
                },
                Owner = Application.Current.MainWindow
            };
            // needGroup is passed through unchanged. The internal Push(Content) path always sends
            // its default of true.
            new PushService().PushResource(resourceInfo, ContextService.AddInDataCtx, Application.Current.MainWindow, needGroup, false);
        }

        #endregion
        #endregion

        public void Dispose()
        {
        }
    }
}
