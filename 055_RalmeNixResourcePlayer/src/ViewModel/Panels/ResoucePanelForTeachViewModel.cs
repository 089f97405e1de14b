/*
 * Runs the teacher-side resource panel. Load either sets up a resource directly or, for resources
 * that must be fetched, shows a loading view and starts a flow service whose progress and
 * completion events drive the panel. On success, the returned data is merged into ResourceInfo,
 * and a resource view and its view model are built. InitComponent then wires title bar, push and
 * save/download services into the bottom bar, and the caller's completion callback is raised. Load
 * must run first because it creates the title and bottom view models that later steps write to.
 * OnClose stops the flow, detaches its handlers and disposes the child objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Interface.ResourcePlayer.Component.Load;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.ResourcePlayer.Services;
using RalmeNix.ResourcePlayer.Services.Internal;
using RalmeNix.ResourcePlayer.View.Load;
using RalmeNix.ResourcePlayer.ViewModel.Bottom;
using RalmeNix.ResourcePlayer.ViewModel.Load;
using RalmeNix.ResourcePlayer.ViewModel.SideBar;
using RalmeNix.ResourcePlayer.ViewModel.Title;
using RalmeNix.GlobalLanguage;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePlayer.ViewModel.Panels
{
    /// <summary>
    /// 教师端资源面板  
    /// </summary>
    public sealed class ResoucePanelForTeachViewModel : ResoucePanelViewModelBase
    {
        /// <summary>
        /// Loading view shown while the flow service runs. Load picks the kind of view from the
        /// file type, and Dispose disposes it and clears it.
        /// </summary>
        private IResourceLoadView _resourceLoadView;

        /// <summary>
        /// Set only on the download path of Load, with both handlers attached. OnClose cancels it,
        /// detaches the handlers and sets it back to null.
        /// </summary>
        private IResourceFlowService _flowService;

        /// <summary>
        /// Public field flipped by FullScreenChanged on every call. Being a field, it raises no
        /// change notification.
        /// </summary>
        public bool IsFullScreen;

        /// <summary>
        /// Panel background colour, white by default. Load switches it to a dark colour for PPTX
        /// resources.
        /// </summary>
        private string _background = "#FFFFFF";

        /// <summary>
        ///  资源播放伴随着的导图的资源标题
        /// </summary>
        private ResourceTitleForTeachViewModel _resourceTitleForTeachViewModel;

        /// <summary>
        /// Replaced on every Load. InitComponent and the completion handler write through the
        /// backing field, so Load must have run before either of them.
        /// </summary>
        public ResourceTitleForTeachViewModel ResourceTitleForTeachViewModel
        {
            get
            {
                return _resourceTitleForTeachViewModel;
            }
            set
            {
                _resourceTitleForTeachViewModel = value;
                RaisePropertyChanged("ResourceTitleForTeachViewModel");
            }
        }

        /// <summary>
        /// The name passed to RaisePropertyChanged must match this lower-case property name
        /// exactly, or bindings to it will not refresh.
        /// </summary>
        public string background
        {
            get
            {
                return _background;
            }
            set
            {
                _background = value;
                RaisePropertyChanged("background");
            }
        }

        /// <summary>
        /// 底部功能条目的VM对象
        /// </summary>
        private ResourceBottomForTeachViewModel _bottomForTeachViewModel;

        /// <summary>
        /// Created in Load with its Close event routed to OnClose. InitComponent then fills in its
        /// title content and services.
        /// </summary>
        public ResourceBottomForTeachViewModel BottomForTeachViewModel
        {
            get
            {
                return _bottomForTeachViewModel;
            }
            set
            {
                _bottomForTeachViewModel = value;
                RaisePropertyChanged("BottomForTeachViewModel");
            }
        }

        /// <summary>
        /// 备注条目的VM对象
        /// </summary>
        private ResourceSideBarViewModel _resourceSideBarViewModel;

        /// <summary>
        /// Created in Load; when SetResourceInfo returns false the side bar is collapsed.
        /// </summary>
        public ResourceSideBarViewModel ResourceSideBarViewModel
        {
            get
            {
                return _resourceSideBarViewModel;
            }
            set
            {
                _resourceSideBarViewModel = value;
                RaisePropertyChanged("ResourceSideBarViewModel");
            }
        }

        /// <summary>
        /// 加载条时的vm对象
        /// </summary>
        private ResourceLoadViewModel _resourceLoadViewModel;

        /// <summary>
        /// Assigned only on the download path of Load; the progress and completion handlers write
        /// their tips into it.
        /// </summary>
        public ResourceLoadViewModel ResourceLoadViewModel
        {
            get
            {
                return _resourceLoadViewModel;
            }
            set
            {
                _resourceLoadViewModel = value;
                RaisePropertyChanged("ResourceLoadViewModel");
            }
        }

        /// <summary>
        /// 资源完成后，触发页面需要接受的事件。
        /// </summary>
        private event ResourceCompletedEventHandler ResourcePrepareComplete;

        /// <summary>
        /// 关闭面板
        /// </summary>
        public override bool OnClose(object sender)
        {
            // Cancelling and detaching both handlers stops further progress or completion events
            // from reaching a panel that is closing. Nulling the field makes a second OnClose skip
            // this block.
            if (_flowService != null)
            {
                _flowService.Cancel();
                _flowService.ResourcePrepareComplete -= ServiceOnResourcePrepareComplete;
                _flowService.ResourceProgress -= ServiceOnResourceProgress;
                _flowService = null;
            }

            // The base result is kept and returned after Dispose, which does nothing when
            // ResourceInfo is null.
            bool returnFlag = base.OnClose(sender);
            Dispose();
            return returnFlag;
        }

        /// <summary>
        /// 监听资源下载进度中事件的动作
        /// </summary>
        private void ServiceOnResourceProgress(object sender, ProgressEventArgs progressEventArgs)
        {
            // Progress events are marshalled to the UI thread through DispatcherUtils, because
            // they update bound properties of the loading view model.
            DispatcherUtils.Invoke(() =>
            {
                // Each stage is worth 100 units: the bar value is the stage percentage plus 100
                // times the stage number from GetNumberByEnum. For example, stage number 2 at 40
                // percent with TotalProcessNum 4 shows 240 out of 400.
                ResourceLoadViewModel.LoadingProcess = progressEventArgs.ProgressPercentage +
                                                          progressEventArgs.CurrentProcess.
                                                                              GetNumberByEnum() * 100;
                ResourceLoadViewModel.TotalProcess = progressEventArgs.TotalProcessNum * 100;

                //将提示显示为状态对应的信息,这里的状态是指下载资源，Query，还是解压，或者是解码
                switch (progressEventArgs.CurrentProcess)
                {
                    // Any stage not listed below leaves the previous tip on screen.
                    case AddinService.Enum.ResourceFlow.ResourceCurrentProcess.Cancel:
                        ResourceLoadViewModel.Normaltips = LanguageFactory.GetStringByKey("GlobalLanguage_Cancel"); //"正在取消";
                        break;
                    case AddinService.Enum.ResourceFlow.ResourceCurrentProcess.GetResourceDetails:
                        ResourceLoadViewModel.Normaltips = LanguageFactory.GetStringByKey("ResourcePlayer_ResourceQuerying"); //"正在查询资源";
                        break;
                    case AddinService.Enum.ResourceFlow.ResourceCurrentProcess.DownloadResource:
                        ResourceLoadViewModel.Normaltips = LanguageFactory.GetStringByKey("ResourcePlayer_ResourceDowning"); //"正在下载资源";
                        break;
                    case AddinService.Enum.ResourceFlow.ResourceCurrentProcess.DecryptionResource:
                        ResourceLoadViewModel.Normaltips = LanguageFactory.GetStringByKey("GlobalLanguage_ResourceDecrypting"); //"正在解密资源";
                        break;
                    case AddinService.Enum.ResourceFlow.ResourceCurrentProcess.DecompressionResource:
                        ResourceLoadViewModel.Normaltips = LanguageFactory.GetStringByKey("ResourcePlayer_ResourceUnzipping"); //"正在解压资源";
                        break;
                }
            });
        }

        /// <summary>
        /// 监听资源准备完成事件的动作
        /// </summary>
        private void ServiceOnResourcePrepareComplete(object sender, CompletedEventArgs completedEventArgs)
        {
            // On failure the service's error message becomes the loading tip. Only Video and
            // BROADCAST failures are forwarded to the caller, with a null sender; other types get
            // no callback.
            if (completedEventArgs.IsSuccess == false)
            {
                ResourceLoadViewModel.Normaltips = completedEventArgs.ErrorMessage;
                //视频出错显示为白色界面
                if (completedEventArgs.ResourceInfo != null && completedEventArgs.ResourceInfo.TypeInfo != null)
                    if (completedEventArgs.ResourceInfo.TypeInfo.TypeFile ==
                            AddinService.Enum.Resource.FormatType.Video ||
                        completedEventArgs.ResourceInfo.TypeInfo.TypeFile ==
                            AddinService.Enum.Resource.FormatType.BROADCAST)
                        OnResourcePrepareComplete(null, completedEventArgs);

                // Returning here leaves the loading view as ResourceContent.
                return;
            }
            // The returned info is marked as teacher use before GetIsTransport reads it. A ResourceInfo
            // handed to the player comes back as this panel's own info: it keeps the caller's
            // environment for the view lookup below.
            var usageEnvironment = ResourceInfo.UsageEnvironment;
            completedEventArgs.ResourceInfo.UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Teacher;
            var isTransport = GetIsTransport(completedEventArgs.ResourceInfo);
            ResourceInfo.UsageEnvironment = usageEnvironment;
            // A transport resource sets TransportValue 0 and NonTransport false; anything else
            // sets 1 and true.
            if (isTransport)
            {
                TransportValue = 0;
                NonTransport = false;
            }
            else
            {
                TransportValue = 1;
                NonTransport = true;
            }
            //完成后将查询服务中获取到的新内容替换掉原有的资源即可
            ResourceInfo.UriInfo = completedEventArgs.ResourceInfo.UriInfo;
            // Only these four parts are copied from the service result; the rest of ResourceInfo
            // keeps the caller's values.
            ResourceInfo.TypeInfo = completedEventArgs.ResourceInfo.TypeInfo;
            ResourceInfo.ResourceDetails = completedEventArgs.ResourceInfo.ResourceDetails;
            ResourceInfo.Title = completedEventArgs.ResourceInfo.Title;

            //替换Id
            if (string.IsNullOrEmpty(ResourceInfo.Id))
            {
                // An Id the caller already set is kept. The service's Id is used only when the
                // current one is null or empty.
                ResourceInfo.Id = completedEventArgs.ResourceInfo.Id;
            }

            
            //创建对应不同资源的对象集合
            IResourceViewModel resourceViewModel = InitIResourceViewModel(ResourceInfo);
            // Only a weak reference is stored. The local variable keeps the view model alive until
            // the closure below passes it to InitIResourceView.
            ResourceViewModel = new WeakReference(resourceViewModel);

            // The player view creates UI objects, so it is built on the UI thread.
            DispatcherUtils.Invoke(() =>
            {
                //实例化一个资源播放器
                IResourceView resourceView = InitIResourceView(ResourceInfo, resourceViewModel);

                // A null view means no player matched this resource. The success args are turned
                // into a failure with a localized message, and the loading view stays as the
                // content.
                if (resourceView == null)
                {
                    completedEventArgs.IsSuccess = false;
                    completedEventArgs.ErrorMessage = LanguageFactory.GetStringByKey("GlobalLanguage_UnknownResourceType");
                    ResourceLoadViewModel.Normaltips = "未知类型资源";
                    OnResourcePrepareComplete(null, completedEventArgs);
                    return;
                }

                // Stored weakly like the view model.
                ResourceView = new WeakReference(resourceView);

                //底部功能条目的VM赋MODEL值
                _resourceTitleForTeachViewModel.SetResourceInfo(ResourceInfo);
                // Runs after the merge above because component lookups use the updated TypeInfo
                // and ShowType.
                InitComponent(ResourceInfo);
                ResourceContent = resourceView.GetUIObject();
                // The caller receives the player's UI object as the sender, together with the
                // original success args.
                OnResourcePrepareComplete(resourceView.GetUIObject(), completedEventArgs);
            });
        }

        /// <summary>
        /// 资源播放的一个事件触发接口，主要是在历史面板中会用到，用于触发资源播放调用方的某些动作
        /// </summary>        
        private void OnResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // value.
            var mm = ResourcePrepareComplete;
            if (mm != null) mm(sender, e);
        }

        /// <summary>
        /// 重载获取资源信息，用于WEB显示需要动态设置Title
        /// </summary>
        public void Load(ResourceInfo resourceInfo, ResourceCompletedEventHandler resourceCompleted, bool isMetaType,
                         UserControl userControl,bool isJustFile)
        {
            // The base Load runs first, always with the Resource location position, before any
            // teacher-specific parts are built.
            Load(resourceInfo, isMetaType, userControl, AddinService.Enum.ResourceCenter.LocationPosition.Resource);
            // The rename component found for this resource is handed to the new title view model.
            IRename resourceRename = InitResourceRename(resourceInfo);

            //底部功能条目的VM赋MODEL值
            ResourceTitleForTeachViewModel = new ResourceTitleForTeachViewModel(resourceRename);
            BottomForTeachViewModel = new ResourceBottomForTeachViewModel();
            // The bottom bar's close action closes the whole panel.
            BottomForTeachViewModel.Close += OnClose;

            ResourceSideBarViewModel = new ResourceSideBarViewModel();
            if (ResourceSideBarViewModel.SetResourceInfo(resourceInfo) == false)
            {
                SidebarVisibility = System.Windows.Visibility.Collapsed;
            }

            // PPTX resources get a dark background; other types keep whatever value the field
            // already holds.
            if (resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.PPTX)
            {
                background = "#343d4b";
            }

            // Assignment, not +=, so only the callback from the latest Load is raised by
            // OnResourcePrepareComplete.
            ResourcePrepareComplete = resourceCompleted;

            // Attention: 非时时资源或者非数字资源，需要先查询、下载之后再进行播放；
            //            对时时资源的特殊处理(微课和网页)直接进行设置即可
            if (resourceInfo.TypeInfo.TypeHot == AddinService.Enum.Resource.HotType.DANG ||
                !isMetaType) //或者不是数字资源
            {
                // With null ResourceDetails there is nothing to query, so even a resource that
                // needs fetching falls through to the direct setup at the end.
                if (resourceInfo.ResourceDetails != null)
                {
                    ResourceLoadViewModel = new ResourceLoadViewModel();
                    ResourceLoadViewModel.Close = OnClose;
                    // Video and BROADCAST resources get the audio-style loading view; every other
                    // type gets the general one.
                    if (resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Video ||
                        resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.BROADCAST)
                    {
                        _resourceLoadView = new AudioLoadForTeacherView();
                        _resourceLoadView.SetViewModel(ResourceLoadViewModel);
                    }
                    else
                    {
                        _resourceLoadView = new ResourceLoadForTeacherView();
                        _resourceLoadView.SetViewModel(ResourceLoadViewModel);
                    }

                    // The loading view is the panel content until the completion handler replaces
                    // it with the player.
                    ResourceContent = _resourceLoadView.GetUIObject();

                    // Both handlers are attached before RunAsync, so no early event is missed.
                    _flowService = FlowFactory.GetResourceFlowService();
                    _flowService.ResourcePrepareComplete += ServiceOnResourcePrepareComplete;
                    _flowService.ResourceProgress += ServiceOnResourceProgress;
                    // Reserve is passed only when AddInfo exists; otherwise the flow receives
                    // null.
                    var addInfo = resourceInfo.AddInfo == null ? null : resourceInfo.AddInfo.Reserve;
                    // isJustFile selects the Cache flow; otherwise the Default flow runs.
                    _flowService.RunAsync(resourceInfo.ResourceDetails,
                                         isJustFile
                                             ? AddinService.Enum.ResourceFlow.ResourceFlowEnum.Cache
                                             : AddinService.Enum.ResourceFlow.ResourceFlowEnum.Default,
                                         resourceInfo.ShowType, addInfo, resourceInfo.Level);
                    // On this path the rest of the setup happens later in
                    // ServiceOnResourcePrepareComplete.
                    return;
                }
            }

            //只需进行设置一些对应的东西即可，播放的内容都是由该对象的URI参数来决定
            _resourceTitleForTeachViewModel.SetResourceInfo(resourceInfo);
            //在一些时时资源中，如果时注解类型的是不需要返回到右侧的主导图标题上的
            InitComponent(resourceInfo);
            // Direct path: completion is raised synchronously, with this panel as the sender and
            // IsSuccess set to true.
            var args = new CompletedEventArgs { ResourceInfo = resourceInfo, IsSuccess = true };
            OnResourcePrepareComplete(this, args);
        }

        /// <summary>
        /// 根据对应资源的主组件类别获取对应的组件实现的方法
        /// </summary>
        private IResourceTitleBarViewModel InitResourceTitleBarViewModel(ResourceInfo resourceInfo)
        {
            // Looks up the registered type for this part kind, ShowType and UsageEnvironment.
            // Instances are cached in ComposeTable by type, so repeated calls return the same
            // object. A failed cast stores null, and later calls return that null.
            string message;
            Type viewModeObject = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.TitleViewModel, resourceInfo.ShowType,
                                                                resourceInfo.UsageEnvironment, out message);
            // No registered type means no part of this kind, and null is returned to the caller.
            if (viewModeObject != null)
            {
                IResourceTitleBarViewModel returnEditer;
                if (!ComposeTable.ContainsKey(viewModeObject))
                {
                    returnEditer = ResourceDeriveClassStorage.GetInstance(viewModeObject, out message) as IResourceTitleBarViewModel;
                    ComposeTable.Add(viewModeObject, returnEditer);
                }
                else
                {
                    returnEditer = ComposeTable[viewModeObject] as IResourceTitleBarViewModel;
                }
                return returnEditer;

            }
            return null;
        }

        /// <summary>
        /// Same lookup and ComposeTable caching as the title bar view model, but for the TitleView
        /// part.
        /// </summary>
        private IResourceTitleBarView InitResourceTitleBarView(ResourceInfo resourceInfo)
        {
            string message;
            Type viewModeObject = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.TitleView, resourceInfo.ShowType,
                                                                resourceInfo.UsageEnvironment, out message);
            if (viewModeObject != null)
            {
                IResourceTitleBarView returnEditer;
                if (!ComposeTable.ContainsKey(viewModeObject))
                {
                    returnEditer = ResourceDeriveClassStorage.GetInstance(viewModeObject, out message) as IResourceTitleBarView;
                    ComposeTable.Add(viewModeObject, returnEditer);
                }
                else
                {
                    returnEditer = ComposeTable[viewModeObject] as IResourceTitleBarView;
                }
                return returnEditer;
            }
            return null;
        }

        /// <summary>
        /// Same lookup and caching for the push part. The result may be null and is still handed to
        /// PushService.
        /// </summary>
        private IResourcePush InitResourcePush(ResourceInfo resourceInfo)
        {
            string message;
            Type viewModeObject = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.PushResource, resourceInfo.ShowType,
                                                                resourceInfo.UsageEnvironment, out message);
            if (viewModeObject != null)
            {
                IResourcePush returnEditer;
                if (!ComposeTable.ContainsKey(viewModeObject))
                {
                    returnEditer = ResourceDeriveClassStorage.GetInstance(viewModeObject, out message) as IResourcePush;
                    ComposeTable.Add(viewModeObject, returnEditer);
                }
                else
                {
                    returnEditer = ComposeTable[viewModeObject] as IResourcePush;
                }
                return returnEditer;
            }
            return null;
        }

        /// <summary>
        /// Same lookup and caching for the part that reports when the push button should be shown.
        /// </summary>
        private IResourcePushVisible InitResourcePushVisible(ResourceInfo resourceInfo)
        {
            string message;
            Type viewModeObject = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.PushVisible, resourceInfo.ShowType,
                                                                resourceInfo.UsageEnvironment, out message);
            if (viewModeObject != null)
            {
                IResourcePushVisible returnInstance;
                if (!ComposeTable.ContainsKey(viewModeObject))
                {
                    returnInstance = ResourceDeriveClassStorage.GetInstance(viewModeObject, out message) as IResourcePushVisible;
                    ComposeTable.Add(viewModeObject, returnInstance);
                }
                else
                {
                    returnInstance = ComposeTable[viewModeObject] as IResourcePushVisible;
                }
                return returnInstance;
            }
            return null;
        }
        
        /// <summary>
        /// 初始化资源面板的子副件以及属性的赋值动作
        /// </summary>
        private void InitComponent(ResourceInfo resourceInfo)
        {
            //获取推送以及底部标题栏的信息，因为前者需要组合数据给内部，所以一定需要进行的动作
            IResourcePush resourcePush = InitResourcePush(resourceInfo);

            // The view model is fetched before the view so it can be attached to the view through
            // SetViewModel below.
            IResourceTitleBarViewModel titleBarViewModel = InitResourceTitleBarViewModel(resourceInfo);
            IResourceTitleAction titleAction = InitResourceTitleAction(resourceInfo);
            if (titleAction != null)
            {
                // When the resource reports a new title, the teacher title view model's Title is
                // updated to match.
                titleAction.UpdateTitleAction = (title) => _resourceTitleForTeachViewModel.Title = title;
            }

            //设置标题栏的UI以及viewModel动作
            IResourceTitleBarView titleBarView = InitResourceTitleBarView(resourceInfo);
            // Without a title bar view, the fetched view model is never attached and the bottom
            // bar gets no title content.
            if (titleBarView != null)
            {
                titleBarView.SetViewModel(titleBarViewModel);
                _bottomForTeachViewModel.SetMyContent(titleBarView.GetUIObject());
            }

            //使用保存与离线的组合，主要是因为保存会调用下载，而且针对于不同的资源，保存和离线可能加载了不同的面板内容，所以，这个和之前的
            //逻辑是有区别的
            IEditer editer = ResourceEditer == null ? null : ResourceEditer.Target as IEditer;
            // Both are weak references. If either is unset or has been collected, null is passed
            // to the save and download service.
            ILocalDownload localLocalDownloader = ResourceLocalDownloader == null
                                                      ? null
                                                      : ResourceLocalDownloader.Target as ILocalDownload;
            _bottomForTeachViewModel.SetResourceInfo(resourceInfo);
            // The service also receives this panel alongside the editor, downloader and resource
            // info.
            var saveAndLocalDownloadService = new SaveAndLocalDownloadService(editer, localLocalDownloader, resourceInfo,
                                                                               this);
            var pushService = new PushService(resourcePush, resourceInfo);

            _bottomForTeachViewModel.SaveAndLocalDownloadService = saveAndLocalDownloadService;
            _bottomForTeachViewModel.PushService = pushService;
            _bottomForTeachViewModel.FontSizeChangeService = new FontSizeChangeService(resourceInfo);

            //推送子面板的部分代码实现，因为教师客户端的推送功能只有教师端有，所以ispush获取的就是教师push
            //由在于web也是使用的teacherClient，根据我们的架构，主进程也是要知道该的内容(就比如selectModel中好多功能纠错)，所以需要进行单独的处理

            //这里处理选择和复习，isPush表示从进行练习，表示学生端点击导图节点这种情况//已区分端，web显示隐藏按钮
            //增加显示推送按钮，只要在课堂练习状态下开放了发布资源功能才显示
            string portalType = ServerUriService.protalLoginType;
            // Read together with the portal type to decide whether the push button can appear at
            // all.
            bool isAnweModel = ContextService.AddInDataCtx.IsAnweModel;

            // Competition portals, student or teacher, and the IsAnweModel state always hide the
            // push button. Otherwise the push-visible part drives it through the callback below.
            if ((portalType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.WEB_COMPETITION_STUDENT)) ||
                 portalType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.WEB_COMPETITION_TEACHER))) ||
                isAnweModel)
            {
                _bottomForTeachViewModel.PushButtonVisibility = Visibility.Collapsed;
            }
            else
            {
                IResourcePushVisible resourcePushVisible = InitResourcePushVisible(resourceInfo);
                if (resourcePushVisible != null)
                    resourcePushVisible.UpdateVisibilityAction =
                        visibility =>
                        {
                            // A visibility change is applied only while the bottom bar reports
                            // CanPush, and it is mirrored onto PushService when one exists.
                            if (_bottomForTeachViewModel != null && _bottomForTeachViewModel.CanPush())
                            {
                                _bottomForTeachViewModel.PushButtonVisibility = visibility;
                                if (_bottomForTeachViewModel.PushService != null) 
                                    _bottomForTeachViewModel.PushService.Visibility = visibility;
                            }
                        };
                        
            }

            //修正第一次查看的时候课本播放面板的问题
            if (_bottomForTeachViewModel != null && _bottomForTeachViewModel.CanFullScreen())
                _bottomForTeachViewModel.FullScreenButtonVisibility = Visibility.Visible;
            else
                _bottomForTeachViewModel.FullScreenButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 全屏事件动作管理
        /// </summary>
        public void FullScreenChanged(object resourcePanel)
        {
            //开始全屏显示时隐藏对应属性值，结束全屏时显示对应属性值。
            if (IsFullScreen)
            {
                // Leaving full screen. A PDF restores only the bottom bar; other types restore the
                // title bar as well.
                if (ResourceInfo != null && ResourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Pdf)
                {
                    BottomVisibility = Visibility.Visible;
                }
                else
                {
                    TitleBarVisibility = Visibility.Visible;
                    BottomVisibility = Visibility.Visible;
                }
                // The flag is flipped after the bars are updated, so the next call takes the other
                // branch.
                IsFullScreen = false;
            }
            else
            {
                // Entering full screen. A PDF hides only the bottom bar; other types hide the
                // title bar as well.
                if (ResourceInfo != null && ResourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Pdf)
                {
                    BottomVisibility = Visibility.Collapsed;
                }
                else
                {
                    TitleBarVisibility = Visibility.Collapsed;
                    BottomVisibility = Visibility.Collapsed;
                }
                IsFullScreen = true;
            }
            // The full-screen message carries the panel object passed in by the caller and is sent
            // after IsFullScreen has been updated.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ResourcePlayerMsg.MSG_RESOURCEFULLSCREEN, resourcePanel);
        }

        /// <summary>
        /// 对应资源播放面板一些对象的处理(v),主要是Model的，而不是资源播放的内容
        /// </summary>
        public void Dispose()
        {
            // With no ResourceInfo the method returns here, so neither the base nor the child view
            // models are disposed.
            if (ResourceInfo == null)
            {
                return;
            }

            // The base is disposed before this panel's own view models and loading view.
            base.Dispose();

            if (ResourceTitleForTeachViewModel != null)
            {
                ResourceTitleForTeachViewModel.Dispose();
            }
            if (BottomForTeachViewModel != null)
            {
                BottomForTeachViewModel.Dispose();
            }
            if (ResourceLoadViewModel != null)
            {
                ResourceLoadViewModel.Dispose();
            }
            if (_resourceLoadView != null)
            {
                _resourceLoadView.Dispose();
                // Clearing the field means a later Dispose does not dispose the loading view
                // again.
                _resourceLoadView = null;
            }
        }
    }    
}
