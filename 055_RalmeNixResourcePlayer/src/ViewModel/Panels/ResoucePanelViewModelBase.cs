/*
 * Hosts one resource inside a panel. Load looks up the derived View, ViewModel, Editer, Close and
 * LocalDownload types for the resource's type info, show type and usage environment, and creates
 * or reuses their instances through ComposeTable. It then sets the title and the visibility of the
 * title bar, bottom bar, sidebar and resource-center areas from the View type's matching contract
 * attribute. Created parts are held through weak references. OnClose lets the close component
 * veto, disposes the view model, view and close component, then on the dispatcher raises Close and
 * calls Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceCenter;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePlayer.Component;
using RalmeNix.ResourcePlayer.Model;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using System.Windows.Media.Animation;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.ResourcePlayer.ViewModel.Panels
{
    public class ResoucePanelViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Raised from OnClose, inside the dispatcher call and just before Dispose, with this panel
        /// as sender; Dispose sets it to null so listeners are released.
        /// </summary>
        public event CloseEventHandler Close;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        public UserControl ResourceContent
        {
            get { return _resourceContent; }
            set
            {
                _resourceContent = value;
                RaisePropertyChanged("ResourceContent");
            }
        }

        public Visibility TitleBarVisibility
        {
            get { return _titleBarVisibility; }
            set
            {
                _titleBarVisibility = value; 
                RaisePropertyChanged("TitleBarVisibility");
            }
        }

        public Visibility BottomVisibility
        {
            get { return _bottomVisibility; }
            set
            {
                _bottomVisibility = value;
                RaisePropertyChanged("BottomVisibility");
            }
        }

        public Visibility SidebarVisibility
        {
            get { return _sidebarVisibility; }
            set
            {
                _sidebarVisibility = value;
                RaisePropertyChanged("SidebarVisibility");
            }
        }

        public Visibility ResourceCenterTopVisibility
        {
            get { return _resourceCenterTopVisibility; }
            set
            {
                _resourceCenterTopVisibility = value;
                RaisePropertyChanged("ResourceCenterTopVisibility");
            }
        }

        public Visibility ResourceCenterVisibility
        {
            get { return _resourceCenterVisibility; }
            set
            {
                _resourceCenterVisibility = value;
                RaisePropertyChanged("ResourceCenterVisibility");
            }
        }

        public double TransportValue
        {
            get { return _transportValue; }
            set
            {
                _transportValue = value;
                RaisePropertyChanged("TransportValue");
            }
        }
        public bool NonTransport
        {
            get { return _nonTransport; }
            set
            {
                _nonTransport = value;
                RaisePropertyChanged("NonTransport");
            }
        }

        private string _title;
        private System.Windows.Controls.UserControl _resourceContent;
        /// <summary>
        /// All five areas start collapsed; Load recomputes the title bar, bottom, sidebar and both
        /// resource-center visibilities for the loaded resource.
        /// </summary>
        private Visibility _titleBarVisibility = Visibility.Collapsed;
        private Visibility _bottomVisibility = Visibility.Collapsed;
        private Visibility _sidebarVisibility = Visibility.Collapsed;
        private Visibility _resourceCenterTopVisibility = Visibility.Collapsed;
        private Visibility _resourceCenterVisibility = Visibility.Collapsed;
        public double _transportValue = 1;
        public bool _nonTransport = true;
        /// <summary>
        /// Caches one part instance per derived type for every Init method below, so a later lookup
        /// that resolves to the same type reuses the earlier instance instead of creating another.
        /// A failed cast is stored as null, and later lookups for that type then return null
        /// without creating a new instance. Cleared by Dispose.
        /// </summary>
        protected readonly Dictionary<Type, Object> ComposeTable = new Dictionary<Type, object>();

        /// <summary>
        /// Source of the derived part types and their instances for every Init and Get method;
        /// created once per panel.
        /// </summary>
        protected readonly ResourceDeriveClassStorage ResourceDeriveClassStorage;
        protected ResourceInfo ResourceInfo;
        /// <summary>
        /// Weak handles to the parts created by Load; the parts themselves stay referenced from
        /// ComposeTable (or, for a supplied control, from ResourceContent) until Dispose, and
        /// OnClose and Dispose check Target before use.
        /// </summary>
        protected WeakReference ResourceViewModel;
        protected WeakReference ResourceView;
        protected WeakReference ResourceEditer;
        protected WeakReference ResourceLocalDownloader;
        protected WeakReference ResourceClose;


        public ResoucePanelViewModelBase()
        {
            ResourceDeriveClassStorage = new ResourceDeriveClassStorage();
        }
        /// <summary>
        /// Returns false and disposes nothing when the close component cancels; otherwise disposes
        /// the view model, view and close component in that order, then raises Close and disposes
        /// the panel through DispatcherUtils.Invoke and returns true. It is hooked both to
        /// ResourceInfo.CloseEvent and to a supplied control's CloseEvent, so either can trigger
        /// it.
        /// </summary>
        public virtual bool OnClose(object sender)
        {

            if (ResourceClose != null)
            {
                // A fresh args object per call, so a cancel set in an earlier close attempt does
                // not carry over.
                var  cancelEventArgs= new CancelEventArgs();
                if (ResourceClose.Target is IResourceClose)
                {
                    ((IResourceClose) ResourceClose.Target).Closing(sender, cancelEventArgs);
                }
                // Vetoed: nothing below runs, so the parts and the panel stay as they are.
                if (cancelEventArgs.Cancel)
                {
                    return false;
                }
            }

            // Target is null if the reference was collected or the created part did not implement
            // the interface; in either case disposal of that part is skipped.
            var resourceViewModel = ResourceViewModel == null ? null : ResourceViewModel.Target as IResourceViewModel;
            if (resourceViewModel != null)
            {
                resourceViewModel.Dispose();
                resourceViewModel = null;
            }
            var resourceView = ResourceView == null ? null : ResourceView.Target as IResourceView;
            if (resourceView != null)
            {
                resourceView.Dispose();
               
            }
            if (ResourceClose != null)
            {
                var resourceClose = ResourceClose == null ? null : ResourceClose.Target as IResourceClose;
                if (resourceClose != null)
                {
                    resourceClose.Dispose();
                }
            }
            // Raising Close and disposing go through DispatcherUtils.Invoke; Dispose clears the
            // Close event, so listeners are notified before that happens.
            DispatcherUtils.Invoke(() =>
            {
                if (Close != null)
                {
                    Close(this);
                }

                this.Dispose();
            });
            return true;
        }
        
        /// <summary>
        /// A new helper is made on each call; it receives _viewType by reference and may update it.
        /// </summary>
        public bool IsWinFormHostable(ResourceInfo resourceInfo)
        {
           var winFormHelper= new WinFormHelper();
            return winFormHelper.IsWinFormHostable(resourceInfo,  ref _viewType);
        }
        private Type _viewType;


        /// <summary>
        /// Reads the button options from the first ResourceContractAttribute on the resolved View
        /// type that matches the resource. With no type info, no View type, or no matching
        /// attribute the result is LeftBtn1 | MiddleBtn2 | RightBtn3.
        /// </summary>
        internal ResourceCenterJoint GetResourceCenterOption(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return ResourceCenterJoint.LeftBtn1 | ResourceCenterJoint.MiddleBtn2 | ResourceCenterJoint.RightBtn3;
            }
            string _;
            // The out string from GetDeriveClass is discarded here and in every lookup below.
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.View, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (type == null)
            {
                return ResourceCenterJoint.LeftBtn1 | ResourceCenterJoint.MiddleBtn2 | ResourceCenterJoint.RightBtn3;
            }
            var attrs = Attribute.GetCustomAttributes(type);
            // Attributes are checked in the order GetCustomAttributes returns them and the first
            // match wins, so a View type with two matching contracts yields the first one's value.
            foreach (var attr in attrs)
            {
                var resourceTypeAttribute = attr as ResourceContractAttribute;
                if (resourceTypeAttribute != null && this.ResourceContractAttributeMatch(resourceInfo, resourceTypeAttribute))
                {
                    return resourceTypeAttribute.SupportResouceType;
                }
            }
            return ResourceCenterJoint.LeftBtn1 | ResourceCenterJoint.MiddleBtn2 | ResourceCenterJoint.RightBtn3;
        }

        /// <summary>
        /// Same lookup as GetResourceCenterOption but returns the contract's Joint; the fallback is
        /// ResourceJoint.All, so resources without a matching contract keep every area eligible in
        /// Load.
        /// </summary>
        internal ResourceJoint GetResourceJoint(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return ResourceJoint.All;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.View, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (type == null)
            {
                return ResourceJoint.All;
            }
            var attrs = Attribute.GetCustomAttributes(type);
            foreach (var attr in attrs)
            {
                var resourceTypeAttribute = attr as ResourceContractAttribute;
                if (resourceTypeAttribute != null && this.ResourceContractAttributeMatch(resourceInfo, resourceTypeAttribute))
                {
                    return resourceTypeAttribute.Joint;
                }
            }
            return ResourceJoint.All;
        }


        /// <summary>
        /// Same lookup again for the contract's IsTransport flag; every fallback path returns
        /// false.
        /// </summary>
        internal bool GetIsTransport(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return false;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.View, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (type == null)
            {
                return false;
            }
            var attrs = Attribute.GetCustomAttributes(type);
            foreach (var attr in attrs)
            {
                var resourceTypeAttribute = attr as ResourceContractAttribute;
                if (resourceTypeAttribute != null && ResourceContractAttributeMatch(resourceInfo, resourceTypeAttribute))
                {
                    return resourceTypeAttribute.IsTransport;
                }
            }
            return false;
        }


        /// <summary>
        /// Wires this panel to one resource. Without a supplied control it builds parts from the
        /// derived types; with one it shows that control and uses it as the close component if it
        /// implements IResourceClose. It then derives visibilities from the View contract's Joint,
        /// the resource's own Joint, its Id, audio checks and locationPosition.
        /// </summary>
        protected void Load(ResourceInfo resourceInfo, bool isMetaType, UserControl userControl,
            LocationPosition locationPosition = LocationPosition.Right)
        {
            this.ResourceInfo = resourceInfo;
            // Lets the resource request closing through OnClose; Dispose removes this handler.
            resourceInfo.CloseEvent += OnClose;
            if (userControl == null)
            {
                //加载资源
                if (resourceInfo.UsageEnvironment == ResourceEnvironment.Player || isMetaType)
                {
                    // A view and view model are only created in the Player environment or for meta
                    // types; otherwise ResourceContent is left as it was, but the editor, close
                    // and download parts are still created.
                    var resourceViewModel = InitIResourceViewModel(resourceInfo);
                    ResourceViewModel = new WeakReference(resourceViewModel);
                    // The view gets the view model created just above, which may be null when no
                    // ViewModel type resolves.
                    var resourceView = this.InitIResourceView(resourceInfo, resourceViewModel);
                    if (resourceView != null)
                    {
                        ResourceView = new WeakReference(resourceView);
                        // If no View type resolves, ResourceView and ResourceContent are left
                        // unchanged.
                        ResourceContent = resourceView.GetUIObject();
                    }
                }
              
                //加载资源设计
                var editer = InitIResourceEditor(resourceInfo);
                ResourceEditer = new WeakReference(editer);
                //获取资源关闭方法
                var resourceClose = InitResourceClose(resourceInfo);
                // Wrapped even when null; OnClose and Dispose then find a null Target and skip the
                // close component.
                ResourceClose = new WeakReference(resourceClose);

                var localDownload = InitIResourceLocalDownload(resourceInfo);
                ResourceLocalDownloader = new WeakReference(localDownload);

            }
            else
            {
                ResourceContent = userControl;
                var resourceClose = userControl as IResourceClose;
                ResourceClose = new WeakReference(resourceClose);
                if (resourceClose != null)
                {
                    // Subscribed so the control can request its own closing; Dispose removes this
                    // handler through ResourceClose.
                    resourceClose.CloseEvent += OnClose;
                }
            }

            //基本信息获取

            Title = resourceInfo.Title;
            // Contract mask from the View type, or All when none matches.
            var joint = GetResourceJoint(resourceInfo);
            // Title bar and bottom need the flag in both the contract's Joint and the resource's
            // own Joint: for example a contract of TitleBar | Bottom with a resource Joint of
            // TitleBar gives a visible title bar and a collapsed bottom.
            TitleBarVisibility = (BitUtils.IsContainMask((int) joint, (int) ResourceJoint.TitleBar)
                                  && BitUtils.IsContainMask((int) resourceInfo.Joint, (int) ResourceJoint.TitleBar))
                ? Visibility.Visible
                : Visibility.Collapsed;
            BottomVisibility = (BitUtils.IsContainMask((int) joint, (int) ResourceJoint.Bottom)
                                && BitUtils.IsContainMask((int) resourceInfo.Joint, (int) ResourceJoint.Bottom))
                ? Visibility.Visible
                : Visibility.Collapsed;
            // The sidebar ignores the resource's Joint and instead needs a non-null Id alongside
            // the contract flag.
            SidebarVisibility = (BitUtils.IsContainMask((int) joint, (int) ResourceJoint.Sidebar)
                                 && resourceInfo.Id !=null)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Audio resources that AudioUtils does not report as editable lose the title bar and
            // bottom regardless of the masks above; the sidebar is untouched.
            if (!AudioUtils.IsEditAudio(resourceInfo) && AudioUtils.IsAudio(resourceInfo))
            {
                TitleBarVisibility = Visibility.Collapsed;
                BottomVisibility = Visibility.Collapsed;
            }

            var resourceCenterVisibilityTemp = BitUtils.IsContainMask((int)joint, (int)ResourceJoint.ResourceCenter);
            if (userControl!=null)
            {
                // A supplied control always gets a resource-center area, whatever the contract
                // mask.
                resourceCenterVisibilityTemp = true;
            }
            // Left placement shows the top resource-center area; any other placement shows the
            // regular one, so Load never makes both visible.
            if (resourceCenterVisibilityTemp && locationPosition == LocationPosition.Left)
            {
                ResourceCenterTopVisibility = Visibility.Visible;
                ResourceCenterVisibility = Visibility.Collapsed;
            }
            else if (resourceCenterVisibilityTemp)
            {
                
                ResourceCenterTopVisibility = Visibility.Collapsed;
                ResourceCenterVisibility = Visibility.Visible;
            }
            else
            {
                ResourceCenterTopVisibility = Visibility.Collapsed;
                ResourceCenterVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns null when there is no type info, no ViewModel type, or the instance is not an
        /// IResourceViewModel. A found view model, new or cached, receives resourceInfo each time,
        /// so a reused instance is rebound to the current resource.
        /// </summary>
        protected IResourceViewModel InitIResourceViewModel(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.ViewModel, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (null != type)
            {
                IResourceViewModel resourceViewModel;
                if (!ComposeTable.ContainsKey(type))
                {
                    resourceViewModel =
                        ResourceDeriveClassStorage.GetInstance(type, out _)
                            as IResourceViewModel;
                    this.ComposeTable.Add(type, resourceViewModel);
                }
                else
                {
                    resourceViewModel = ComposeTable[type] as IResourceViewModel;
                }

                if (resourceViewModel != null)
                {
                    resourceViewModel.SetResourceInfo(resourceInfo);
                }

                return resourceViewModel;
            }
            return null;
        }

        /// <summary>
        /// Resolves the View type with the same arguments as the contract lookups, so the view
        /// shown and the contract used for visibility come from one type. The view model, possibly
        /// null, is set on new and cached views alike.
        /// </summary>
        protected IResourceView InitIResourceView(ResourceInfo resourceInfo, IResourceViewModel viewModel)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.View, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (type == null)
            {
                return null;
            }
            IResourceView view;
            if (!ComposeTable.ContainsKey(type))
            {
                view = ResourceDeriveClassStorage.GetInstance(type, out _) as IResourceView;
                this.ComposeTable.Add(type, view);
            }
            else
            {
                view = ComposeTable[type] as IResourceView;
            }
            if (view != null)
            {
                
                view.SetViewModel(viewModel);
            }
            return view;
        }

        /// <summary>
        /// The remaining Init methods share one shape: null without type info or a resolved type,
        /// otherwise the cached or newly created instance cast to the requested interface, with no
        /// further setup.
        /// </summary>
        protected IEditer InitIResourceEditor(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.Editer, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            IEditer editer = null;
            if (null != type)
            {
                if (!ComposeTable.ContainsKey(type))
                {
                    editer = ResourceDeriveClassStorage.GetInstance(type, out _) as IEditer;
                    ComposeTable.Add(type,editer);
                }
                else
                {
                    editer = ComposeTable[type] as IEditer;
                }
            }
            return editer;
        }

        protected ILocalDownload InitIResourceLocalDownload(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.LocalDownload, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            ILocalDownload localDownload = null;
            if (null != type)
            {

                if (!ComposeTable.ContainsKey(type))
                {
                    localDownload = ResourceDeriveClassStorage.GetInstance(type, out _) as ILocalDownload;
                    ComposeTable.Add(type, localDownload);
                }
                else
                {
                    localDownload = ComposeTable[type] as ILocalDownload;
                }
            }
            return localDownload;
        }

        protected IRename InitResourceRename(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.Rename, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            IRename resourceRename = null;
            if (type != null)
            {
                if (!ComposeTable.ContainsKey(type))
                {
                    resourceRename = ResourceDeriveClassStorage.GetInstance(type, out _) as IRename;
                    this.ComposeTable.Add(type, resourceRename);
                }
                else
                {
                    resourceRename = ComposeTable[type] as IRename;
                }
            }
            return resourceRename;
        }

        protected IResourcePreview InitResourcePreview(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.Preview, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            IResourcePreview resourcePreview = null;
            if (type != null)
            {
                if (!ComposeTable.ContainsKey(type))
                {
                    resourcePreview = ResourceDeriveClassStorage.GetInstance(type, out _) as IResourcePreview;
                    this.ComposeTable.Add(type, resourcePreview);
                }
                else
                {
                    resourcePreview = ComposeTable[type] as IResourcePreview;
                }
            }
            return resourcePreview;
        }

        /// <summary>
        /// The result feeds ResourceClose in Load; OnClose asks it to approve closing and then
        /// disposes it.
        /// </summary>
        protected IResourceClose InitResourceClose(ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.Close, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            IResourceClose resourceClose = null;
            if (type != null)
            {
                if (!ComposeTable.ContainsKey(type))
                {
                    resourceClose = ResourceDeriveClassStorage.GetInstance(type, out _) as IResourceClose;
                    this.ComposeTable.Add(type, resourceClose);
                }
                else
                {
                    resourceClose = ComposeTable[type] as IResourceClose;
                }
            }
            return resourceClose;
        }

        protected IResourceTitleAction InitResourceTitleAction(ResourceInfo resourceInfo)
        {

            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            string _;
            var type = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.TitleAction, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out _);
            if (type != null)
            {
                IResourceTitleAction resourceTitleAction;
                if (!ComposeTable.ContainsKey(type))
                {
                    resourceTitleAction = ResourceDeriveClassStorage.GetInstance(type, out _) as IResourceTitleAction;
                    ComposeTable.Add(type, resourceTitleAction);
                }
                else
                {
                    resourceTitleAction = ComposeTable[type] as IResourceTitleAction;
                }
                return resourceTitleAction;
            }
            return null;
        }

        /// <summary>
        /// A contract matches when TypeHot, ShowType and UsageEnvironment are equal and TypeFile is
        /// equal or All; resourceInfo.TypeInfo must be non-null.
        /// </summary>
        private bool ResourceContractAttributeMatch(ResourceInfo resourceInfo,
            ResourceContractAttribute resourceTypeAttribute)
        {
            // Callers test resourceInfo.TypeInfo for null before calling, since it is read here.
            if (resourceTypeAttribute.TypeHot != resourceInfo.TypeInfo.TypeHot)
            {
                return false;
            }
            if (resourceTypeAttribute.ShowType != resourceInfo.ShowType)
            {
                return false;
            }

            // FormatType.All in the contract acts as a wildcard for file format; any other value
            // must equal the resource's TypeFile exactly.
            if (resourceTypeAttribute.TypeFile != FormatType.All &&
                resourceTypeAttribute.TypeFile != resourceInfo.TypeInfo.TypeFile)
            {
                return false;
            }
            if (resourceTypeAttribute.UsageEnvironment != resourceInfo.UsageEnvironment)
            {
                return false;
            }
            return true;
        }
       
        /// <summary>
        /// Clearing ComposeTable, dropping the content, detaching from ResourceInfo.CloseEvent,
        /// clearing Close and base disposal happen only when a resource with type info was loaded;
        /// otherwise only the close component's handler is detached.
        /// </summary>
        public  void Dispose()
        {
            if (ResourceInfo != null && ResourceInfo.TypeInfo != null)
            {
                if (ComposeTable != null)
                {
                    ComposeTable.Clear();
                }
                if (_resourceContent!=null)
                {
                    _resourceContent = null;
                }
                ResourceInfo.CloseEvent -= OnClose;
                Close = null;
                base.Dispose();
            }
            // Runs whether or not the block above did, removing the handler added for a supplied
            // control; for a part created from a derived type, Load added no such handler.
            if (ResourceClose != null)
            {
                var resourceClose = ResourceClose.Target as IResourceClose;
                if (resourceClose != null)
                {
                    resourceClose.CloseEvent -= OnClose;
                }
            }
        }
    }
}
