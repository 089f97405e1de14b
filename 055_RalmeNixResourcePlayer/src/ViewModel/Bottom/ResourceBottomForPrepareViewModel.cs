/*
 * Drives the bottom button bar of the resource player in the preparation area, covering cancel,
 * preview, release, favorite and reference. SetResourceInfo stores the shown ResourceInfo and
 * works out which buttons are visible. Messenger handlers registered in the constructor then patch
 * that same object in place when refresh or edit messages arrive. Reference starts a drag-style
 * operation by opening the loader window, hooking the global mouse and broadcasting the resource.
 * DragResourceComplate or a second MouseUp undoes those steps, and the _isBeRef flag gates both.
 * The preview and release services are held through WeakReference and checked for a live target
 * before each use.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePlayer.Component;
using RalmeNix.ResourcePlayer.Interface.Internal;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.ResourcePlayer.Services;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePlayer.ViewModel.Bottom
{
    /// <summary>
    /// 备课区包含主题下部ViewModel类
    /// </summary>
    public class ResourceBottomForPrepareViewModel : ViewModelBase, IResourceBottomViewModel, IResourcePart
    {
        #region 属性
        /// <summary>
        /// Set by SetResourceInfo. ResourceRe and the edit handler write into this same
        /// reference-type object instead of replacing it, so any other holder of the instance sees
        /// the changes.
        /// </summary>
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// 右侧条ViewModel
        /// </summary>
        private MelroRex.LaunchUtils.WeakReferencePlus<SideBar.ResourceSideBarViewModel> _sidebarViewModel;
        /// <summary>
        /// Yields null until a sidebar is assigned. Each set wraps the value in a new
        /// WeakReferencePlus.
        /// </summary>
        public SideBar.ResourceSideBarViewModel SideBarViewModel
        {
            get { return _sidebarViewModel == null ? null : _sidebarViewModel.Target; }
            set { _sidebarViewModel = new MelroRex.LaunchUtils.WeakReferencePlus<SideBar.ResourceSideBarViewModel>(value); }
        }

        private ISaveAndLocalDownloadService _saveAndLocalDownloadService;
        public ISaveAndLocalDownloadService SaveAndLocalDownloadService
        {
            get { return _saveAndLocalDownloadService; }
            set
            {
                _saveAndLocalDownloadService = value;
                RaisePropertyChanged("SaveAndLocalDownloadService");
            }
        }
        /// <summary>
        /// 预览服务
        /// </summary>
        private readonly WeakReference _previewService;
        /// <summary>
        /// 发布服务
        /// </summary>
        private readonly WeakReference _releaseService;
        private Visibility _downReleaseBaseVisibility;
        /// <summary>
        /// 保存Visibility
        /// </summary>
        public Visibility DownReleaseBaseVisibility
        {
            get { return _downReleaseBaseVisibility; }
            set
            {
                _downReleaseBaseVisibility = value;
                RaisePropertyChanged("DownReleaseBaseVisibility");
            }
        }

        /// <summary>
        /// Starts collapsed; the constructor makes it visible only when a preview service is
        /// supplied.
        /// </summary>
        private Visibility _previewVisibility = Visibility.Collapsed;
        public Visibility PreviewVisibility
        {
            get { return _previewVisibility; }
            set
            {
                _previewVisibility = value;
                RaisePropertyChanged("PreviewVisibility");
            }
        }

        /// <summary>
        /// Set first by the constructor from the portal type and release service. SetVisible can
        /// later only collapse it.
        /// </summary>
        private Visibility _releaseVisibility = Visibility.Collapsed;
        public Visibility ReleaseVisibility
        {
            get { return _releaseVisibility; }
            set
            {
                _releaseVisibility = value;
                RaisePropertyChanged("ReleaseVisibility");
            }
        }

        /// <summary>
        /// Left collapsed until SetVisible decides it from the resource's Id, show type and hot
        /// type.
        /// </summary>
        private Visibility _referenceVisibility = Visibility.Collapsed;
        public Visibility ReferenceVisibility
        {
            get { return _referenceVisibility; }
            set
            {
                _referenceVisibility = value;
                RaisePropertyChanged("ReferenceVisibility");
            }
        }


        //是否被收藏

        private bool _isFavorite;
        /// <summary>
        /// Mirrors isFavority == "1" from the content details. It also chooses add or remove in
        /// ChangeFavoriteCommand.
        /// </summary>
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                _isFavorite = value;
                RaisePropertyChanged("IsFavorite");
            }
        }

        /// <summary>
        /// Starts collapsed. SetVisible can make it visible, while ResourceRe can only collapse it.
        /// </summary>
        private Visibility _favoriteVisibility = Visibility.Collapsed;
        public Visibility FavoriteVisibility
        {
            get
            {
                return _favoriteVisibility;
            }
            set
            {
                _favoriteVisibility = value;
                RaisePropertyChanged("FavoriteVisibility");
            }
        }

        #endregion 属性

        #region ctor

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResourceBottomForPrepareViewModel(ISaveAndLocalDownloadService saveAndLocalDownloadService,
                                                    IRelease releaseService, IResourcePreview previewService)
        {
            // Assigned through the property so that PropertyChanged is raised.
            SaveAndLocalDownloadService = saveAndLocalDownloadService;
            // Both services are held weakly. The commands read Target and do nothing when it is
            // null.
            _previewService = new WeakReference(previewService);
            _releaseService = new WeakReference(releaseService);
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            // Registered with this instance as the token, which Dispose uses to unregister this
            // message.
            service.GetMessanger().Register<object>(SystemMsg.MSG_REFUSHRESOURCEINFO, ResourceRe, this);
            // Handles an edited resource. When the edited item maps to the same hot type as the
            // shown one and its resourceCode equals _resourceInfo.No, the shown resource adopts
            // the new resourcesId. For example, two subContentTypes that map to the same hot type
            // with matching codes cause Id to be replaced.
            service.GetMessanger().Register<resource>(SystemMsg.MSG_EDITRESOURCE, editedResource =>
                                {
                                    IResourceTypeService relationService = BusinessFactory.GetInstance().GetResourceTypeService();
                                    var editedHotType = relationService.GetHotTypeBySubContentType(editedResource.subContentType);
                                    var shownHotType = relationService.GetHotTypeBySubContentType(_resourceInfo.SubContentType);
                                    if (editedHotType == shownHotType && editedResource.resourceCode == _resourceInfo.No)
                                    {
                                        _resourceInfo.Id = editedResource.resourcesId;
                                    }
                                }, this);
            // A null preview service hides the preview button.
            PreviewVisibility = (previewService != null) ? Visibility.Visible : Visibility.Collapsed;
            string portalLoginType = BusinessCommon.ServerConfig.ServerUriService.protalLoginType;
            // The VocationalCloud and SmartCloud portal login types hide release even when a
            // release service exists. Any other portal type shows it only when releaseService is
            // non-null.
            if (portalLoginType.Equals(EnumUtils.EnumToString(BusinessCommon.ServerConfig.ServerUriService.PortalType.VocationalCloud))
                || portalLoginType.Equals(EnumUtils.EnumToString(BusinessCommon.ServerConfig.ServerUriService.PortalType.SmartCloud)))
            {
                ReleaseVisibility = Visibility.Collapsed;
            }
            else
            {
                ReleaseVisibility = (releaseService != null) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
      
       
        /// <summary>
        /// Handles the refresh message. It expects obj to be a ResourceInfo whose ResourceDetails
        /// is a GetContentInfoResp. It updates the favorite flag and the sidebar creator name, then
        /// copies the refreshed fields onto the existing _resourceInfo object.
        /// </summary>
        private void ResourceRe(object obj)
        {
            ResourceInfo refreshedResourceInfo = obj as ResourceInfo;
            var resinfo= (refreshedResourceInfo.ResourceDetails as GetContentInfoResp).content;
            IsFavorite = resinfo.isFavority == "1";
            SideBarViewModel.Content.CreatorName = resinfo.CreatorName;
            _resourceInfo.Id = refreshedResourceInfo.Id;
            _resourceInfo.SubContentType = refreshedResourceInfo.SubContentType;
            _resourceInfo.Title = refreshedResourceInfo.Title;
            _resourceInfo.No = refreshedResourceInfo.No;
            _resourceInfo.ResourceType = refreshedResourceInfo.ResourceType;
            _resourceInfo.ResourceDetails = refreshedResourceInfo.ResourceDetails;
            _resourceInfo.EncryptInfo = refreshedResourceInfo.EncryptInfo;
            // Hides favorite when the logged-in account equals the sidebar creator or the resource
            // author. This comparison is case-sensitive, unlike the one in SetVisible. The branch
            // only collapses, so a button hidden earlier stays hidden.
            if (ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount == SideBarViewModel.Content.creatorId || _resourceInfo.AuthorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                FavoriteVisibility = Visibility.Collapsed;
        }

        #endregion 构造函数

        #region 属性

        private ICommand _cancelCommand;
        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings reuse one
                // instance.
                return this._cancelCommand ?? (this._cancelCommand =
                    new RelayCommand(this.CancelCommandExecution));
            }
        }

        private ICommand _previewCommand;
        /// <summary>
        /// 预览
        /// </summary>
        public ICommand PreviewCommand
        {
            get
            {
                return this._previewCommand ?? (this._previewCommand =
                    new RelayCommand(this.PreviewCommandExecution));
            }
        }

        private ICommand _releaseCommand;
        /// <summary>
        /// 发布
        /// </summary>
        public ICommand ReleaseCommand
        {
            get
            {
                return this._releaseCommand ?? (this._releaseCommand =
                    new RelayCommand(this.ReleaseCommandExecution));
            }
        }

        private ICommand _changeFavoriteCommand;
        /// <summary>
        /// 收藏命令
        /// </summary>
        public ICommand ChangeFavoiriteCommand
        {
            get
            {
                return this._changeFavoriteCommand ?? (this._changeFavoriteCommand =
                    new RelayCommand(this.ChangeFavoriteCommand));
            }
        }

        private ICommand _referenceCommand;
        /// <summary>
        /// 引用命令
        /// </summary>
        public ICommand ReferenceCommand
        {
            get
            {
                return this._referenceCommand ?? (this._referenceCommand =
                                                  new RelayCommand(this.Reference));
            }
        }
        #endregion  属性

        #region 方法

        #region 实现IResourceBottomViewModel

        #region Implementation of IResourcePart

        /// <summary>
        /// Part of IResourcePart. It is not set anywhere in this class.
        /// </summary>
        public bool ResourceIsLoaded { get; set; }

        public event CloseEventHandler Close;

        /// <summary>
        /// 获取环境
        /// </summary>
        /// <returns></returns>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment GetEnvironment()
        {
            // This bottom bar always reports the preparation-center environment.
            return AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter;
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Must run before any message or command reaches this view model, because they read
            // _resourceInfo. It also recomputes every button visibility for the new resource.
            _resourceInfo = resourceInfo;
            SetVisible();
        }

        /// <summary>
        /// 设置我的内容
        /// </summary>
        /// <param name="myTitleBarView"></param>
        public void SetMyContent(FrameworkElement myTitleBarView)
        {
        }

        #endregion Implementation of IResourcePart

        /// <summary>
        /// 执行取消
        /// </summary>
        private void CancelCommandExecution()
        {
            // 触发外面区域素材关闭事件
            _resourceInfo.Close();
            // Runs after the resource's own Close. It passes the same resource so listeners can
            // close it and refresh the containing folder.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, _resourceInfo);
        }

        /// <summary>
        /// 预览
        /// </summary>
        private void PreviewCommandExecution()
        {
            // If the weakly held service is gone or absent, preview silently does nothing.
            IResourcePreview previewService = _previewService.Target as IResourcePreview;
            if (previewService != null)
            {
                previewService.Preview(_resourceInfo);
            }
        }

        /// <summary>
        /// 发布
        /// </summary>
        private void ReleaseCommandExecution()
        {
            // 离线模式判断
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.OffLineData)
            {
                // In offline-data mode release is refused with a one-button prompt, and the
                // release service is never called.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), UIResources.Enums.ShowModes.OneButton);
                // 运行在离线模式下，禁止对此操作
                return;
            }

            // Same weak-reference pattern as preview: a missing target skips release without a
            // message.
            IRelease releaseService = _releaseService.Target as IRelease;
            if (releaseService != null)
            {
                releaseService.Release(_resourceInfo);
            }
        }

        /// <summary>
        /// 收藏/取消
        /// </summary>
        private void ChangeFavoriteCommand()
        {
            // Offline mode shows a popup and sends no request.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.OffLineData)
            {
                string message = LanguageFactory.GetStringByKey("ResourcePlayer_OfflineCantUseFeature");
                MsgBoxService.ShowPopupMsg(message, message, UIResources.Enums.MessageImage.Information);
                return;
            }
            // Without a resource, a code or a subContentType there is nothing to identify the
            // favorite item, so the command exits quietly.
            if (_resourceInfo == null || string.IsNullOrEmpty(_resourceInfo.No) || string.IsNullOrEmpty(_resourceInfo.SubContentType))
                return;
            // Builds one favorite item from the resource code, its mapped resource type and its
            // subContentType.
            AddFavoriteItemReq addFavoriteItemReq = new AddFavoriteItemReq();
            addFavoriteItemReq.favoriteitemlist.Add(new Favoriteitem
            {
                objectcode = _resourceInfo.No,
                objecttype = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(_resourceInfo.SubContentType),
                subContentType = _resourceInfo.SubContentType,
                // 我的收藏的文件夹Id为-1
                directoryId = "-1"
            });
            // When the item is already a favorite, isFavorite "0" turns the request into a
            // removal. Otherwise the request keeps its default isFavorite value.
            if (IsFavorite)
            {
                addFavoriteItemReq.isFavorite = "0";
            }
            // The callback receives a success flag. On failure it shows the server's result
            // message and leaves IsFavorite unchanged.
            BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>().
                GetJsonData(addFavoriteItemReq, (b, resp, arg) =>
                {
                    if (!b)
                    {
                        MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, resp.serverResult.resultMessage, UIResources.Enums.MessageImage.Information);
                        return;
                    }
                    // The message is chosen before IsFavorite is flipped. An item that was a
                    // favorite therefore reports the undo-favorite success text.
                    string msg = IsFavorite ? LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavoritesSuccess") : LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess");
                    MsgBoxService.ShowPopupMsg(msg, msg, UIResources.Enums.MessageImage.Information);
                    // After flipping, the sidebar reloads its content info and a resource refresh
                    // message is broadcast so other views update.
                    IsFavorite = !IsFavorite;
                    SideBarViewModel.GetContentInfo();                  
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                }, true);

        }
        /// <summary>
        /// True from Reference until DragResourceComplate or the second MouseUp ends the reference
        /// operation.
        /// </summary>
        private bool _isBeRef;

        /// <summary>
        /// Builds a resource payload from _resourceInfo and starts a reference operation. It opens
        /// the loader window, sets the cursor icon for the type, hooks the global mouse, marks a
        /// cross reference and broadcasts MSG_RESOURCEREF with the payload.
        /// </summary>
        private void Reference()
        {
            // Without an Id there is nothing to reference. SetVisible also hides the button in
            // that case.
            if (string.IsNullOrEmpty(_resourceInfo.Id))
                return;
            resource resource = new resource
            {
                resourcesId = _resourceInfo.Id,
                subContentType = _resourceInfo.SubContentType,
                resourcesName = _resourceInfo.Title,
                contentNo = _resourceInfo.No,
            };
            resource.contentNo = _resourceInfo.No;
            resource.resourcesType = _resourceInfo.ResourceType;
            GetContentInfoResp resourceDetails = _resourceInfo.ResourceDetails as GetContentInfoResp;
            if (resourceDetails != null)
            {
                // Only the first entry of fileList supplies the URL and format.
                if (resourceDetails.content.fileList != null && resourceDetails.content.fileList.Count > 0)
                {
                    resource.fileUrl = resourceDetails.content.fileList[0].localPath;
                    resource.format = resourceDetails.content.fileList[0].format;
                }
            }
            // The remote URI is a fallback used only when the content details gave no file URL.
            // The type's file extension then replaces the format when one is present.
            if (string.IsNullOrEmpty(resource.fileUrl) && _resourceInfo.UriInfo != null && !string.IsNullOrEmpty(_resourceInfo.UriInfo.RemoteUri))
            {
                resource.fileUrl = _resourceInfo.UriInfo.RemoteUri;
                if (_resourceInfo.TypeInfo != null && !string.IsNullOrEmpty(_resourceInfo.TypeInfo.FileExtension))
                {
                    resource.format = _resourceInfo.TypeInfo.FileExtension;
                }
            }
            // Encryption state and key are copied only when the state is set.
            if (_resourceInfo.EncryptInfo != null && _resourceInfo.EncryptInfo.EncryptState != null)
            {
                resource.isEncrypt = _resourceInfo.EncryptInfo.EncryptState.ToString();
                resource.contentKey = _resourceInfo.EncryptInfo.ContentKey;
            }
            // Opening the loader window here is paired with ControlWinShow(false) in
            // DragResourceComplate and MouseUp.
            PlayerFactory.GetResourceLoader(_resourceInfo, AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter, AddinService.Enum.Resource.ResourceShowType.Default, null,
                     AddinService.Enum.ResourceFlow.ResourceFlowEnum.MultiThemeForVipArea).ControlWinShow(true);
            BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(resource.subContentType, resource.format);
            // The global mouse hook stays active until one of the two end paths frees it.
            MouseHook.SetGlobalMouse();
            _isBeRef = true;
            ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(true);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                NotifyColleagues(SystemMsg.MSG_RESOURCEREF, resource); //引用素材
        }

        /// <summary>
        /// Ends a reference operation as soon as the drag completes, without waiting for mouse-ups.
        /// It frees the hook, clears the cursor override, hides the loader window and resets the
        /// counter.
        /// </summary>
        public void DragResourceComplate()
        {
            if (_isBeRef)
            {
                MouseHook.FreeGlobalMouse();
                System.Windows.Input.Mouse.OverrideCursor = null;
                PlayerFactory.GetResourceLoader(_resourceInfo, AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter, AddinService.Enum.Resource.ResourceShowType.Default, null,
                     AddinService.Enum.ResourceFlow.ResourceFlowEnum.MultiThemeForVipArea).ControlWinShow(false);
                _mouseUpTime = 0;
                // _isBeRef is true inside this branch, so the toggle sets it to false.
                _isBeRef = !_isBeRef;
            }
        }
        /// <summary>
        /// Counts mouse-ups seen during an active reference operation. Both end paths reset it to
        /// 0.
        /// </summary>
        private int _mouseUpTime = 0;
        /// <summary>
        /// 鼠标弹起事件
        /// </summary>
        public void MouseUp()
        {
            if (_isBeRef)
            {
                _mouseUpTime++;
                // The first mouse-up after Reference is ignored and the second ends the operation.
                // For example, the counter goes from 0 to 1 and the method returns; on the next
                // call it goes from 1 to 2, cleanup runs and the counter resets to 0.
                if (_mouseUpTime < 2)
                {
                    return;
                }
                MouseHook.FreeGlobalMouse();
                System.Windows.Input.Mouse.OverrideCursor = null;
                PlayerFactory.GetResourceLoader(_resourceInfo, AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter, AddinService.Enum.Resource.ResourceShowType.Default, null,
                     AddinService.Enum.ResourceFlow.ResourceFlowEnum.MultiThemeForVipArea).ControlWinShow(false);
                _mouseUpTime = 0;
                _isBeRef = !_isBeRef;
            }
        }

        /// <summary>
        /// 加载后显隐情况
        /// </summary>
        private void SetVisible()
        {
            // WORDPROCESSINGFILE_03 resources hide release. This can only collapse the button the
            // constructor may have shown.
            if (_resourceInfo.TypeInfo != null && _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.WORDPROCESSINGFILE_03)
                ReleaseVisibility = Visibility.Collapsed;
            // A resource without an Id hides both reference and favorite and skips the remaining
            // checks.
            if (string.IsNullOrEmpty(_resourceInfo.Id))
            {
                ReferenceVisibility = Visibility.Collapsed;
                FavoriteVisibility = Visibility.Collapsed;
                return;
            }
            // Reference is hidden for the MATERIALLESSON_01 show type and for the listed hot
            // types. It is also hidden for items whose AddInfo.Reserve reads
            // "WorksLibraryMindMapEdit", and shown otherwise.
            if (_resourceInfo.ShowType == AddinService.Enum.Resource.ResourceShowType.MATERIALLESSON_01 ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.FAQ_SYSTEM ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.MATERIAL ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.TEXTBOOK ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.POINT ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.Questions ||
                _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.WB编辑工具
                )
                ReferenceVisibility = Visibility.Collapsed;
            else if (_resourceInfo.AddInfo != null && _resourceInfo.AddInfo.Reserve != null &&
                     _resourceInfo.AddInfo.Reserve.ToString() == "WorksLibraryMindMapEdit")
                ReferenceVisibility = Visibility.Collapsed;
            else ReferenceVisibility = Visibility.Visible;

            // Only GetContentInfoResp details carry a favorite flag. Any other details type hides
            // favorite and ends here.
            if (_resourceInfo.ResourceDetails is GetContentInfoResp)
            {
                var resinfo = (_resourceInfo.ResourceDetails as GetContentInfoResp).content;
                IsFavorite = resinfo.isFavority == "1";
            }
            else
            {
                FavoriteVisibility = Visibility.Collapsed;
                return;
            }
            // Because && binds tighter than ||, this reads as a logged-in user, or a POINT or
            // Questions hot type. Inside the branch, a missing author or an author equal to the
            // user account hides favorite. The account comparison lowercases both sides, so "Abc"
            // and "abc" match.
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null
                || _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.POINT
                || _resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.Questions
                )
            {
                if (string.IsNullOrEmpty(_resourceInfo.AuthorId))
                {
                    FavoriteVisibility = Visibility.Collapsed;
                    return;
                }
                if (_resourceInfo.AuthorId.ToLower().Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower()))
                {
                    FavoriteVisibility = Visibility.Collapsed;
                    return;
                }
            }
            // Reached when no rule above hid favorite.
            FavoriteVisibility = Visibility.Visible;
        }

        #endregion
        #region 销毁
        /// <summary>
        /// Declared with new, so a call through a base-typed reference runs only the base Dispose.
        /// This version unregisters the refresh-message handler for this token before base
        /// disposal.
        /// </summary>
        public new void Dispose()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRESOURCEINFO, this);
            base.Dispose();
        }
        #endregion
        #endregion

    }
}
