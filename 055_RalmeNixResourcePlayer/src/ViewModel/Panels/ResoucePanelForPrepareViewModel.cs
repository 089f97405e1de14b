/*
 * Builds the prepare-mode resource panel. Load first runs the base loading. It then resolves
 * optional add-in components (release, rename, preview, book view, title action) for the
 * resource's type, show type and usage environment, and wires them into newly created title,
 * bottom and side bar view models. Components are cached per implementing type in ComposeTable, so
 * repeated lookups reuse one instance. Callbacks from the book view and title-action components
 * push visibility and title changes back into these view models. Closing, whether from the host or
 * from the title bar's Close event, disposes the bottom and title view models after the base close
 * logic runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.ResourcePlayer.ViewModel.Bottom;
using RalmeNix.ResourcePlayer.ViewModel.Title;
using RalmeNix.ResourcePlayer.ViewModel.SideBar;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourcePlayer.Services;
using RalmeNix.ResourcePlayer.Services.Internal;
using RalmeNix.BusinessCommon;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using static AddinService.Interface.CoreService;
using AddinService.Model.Resource;
using RalmeNix.Core;
using AddinService.EventHandler.Resource;

namespace RalmeNix.ResourcePlayer.ViewModel.Panels
{
    public class ResoucePanelForPrepareViewModel : ResoucePanelViewModelBase
    {
        #region inherit method
        /// <summary>
        /// Runs the base close first and returns its result unchanged; the child view models are
        /// disposed whatever that result is. Load hooks the title view model's Close event to this
        /// method, so a close from the title bar takes the same path.
        /// </summary>
        public override bool OnClose(object sender)
        {
            var baseClose = base.OnClose(sender);
            if (BottomForPrepareViewModel != null)
            {
                BottomForPrepareViewModel.Dispose();
            }
            if (TitleForPrepareViewModel != null)
            {
                TitleForPrepareViewModel.Dispose();
            }
            return baseClose;
        }

        #endregion

        #region Private Field
        private ResourceTitleForPrepareViewModel _titleForPrepareViewModel;
        private ResourceBottomForPrepareViewModel _bottomForPrepareViewModel;
        private ResourceSideBarViewModel _resourceSideBarViewModel;
        private ObservableCollection<PropertyInfoModel> _resOnlineProperties;
        private string _onlineUrl;
        #endregion
        #region Public Properties
        public ResourceTitleForPrepareViewModel TitleForPrepareViewModel
        {
            get { return _titleForPrepareViewModel; }
            set
            {
                _titleForPrepareViewModel = value;
                RaisePropertyChanged("TitleForPrepareViewModel");
            }
        }

        public ResourceBottomForPrepareViewModel BottomForPrepareViewModel
        {
            get { return _bottomForPrepareViewModel; }
            set
            {
                _bottomForPrepareViewModel = value;
                RaisePropertyChanged("BottomForPrepareViewModel");
            }
        }

        public ResourceSideBarViewModel ResourceSideBarViewModel
        {
            get { return _resourceSideBarViewModel; }
            set
            {
                _resourceSideBarViewModel = value;
                RaisePropertyChanged("ResourceSideBarViewModel");
            }
        }

        /// <summary>
        /// The getter lazily creates an empty collection without raising a change notification; the
        /// setter raises one only when a different instance is assigned.
        /// </summary>
        public ObservableCollection<PropertyInfoModel> ResOnlineProperties
        {
            get
            {
                if (_resOnlineProperties != null)
                {
                    return _resOnlineProperties;
                }
                _resOnlineProperties = new ObservableCollection<PropertyInfoModel>();
                return _resOnlineProperties;
            }
            set
            {
                if (_resOnlineProperties != value)
                {
                    _resOnlineProperties = value;
                    RaisePropertyChanged("ResOnlineProperties");
                }
            }
        }

        public string OnlineUrl
        {
            get { return _onlineUrl; }
            set
            {
                _onlineUrl = value;
                RaisePropertyChanged("OnlineUrl");
            }
        }
        #endregion
        /// <summary>
        /// base.Load runs before the base-class members ResourceEditer, ResourceLocalDownloader and
        /// OwnWindowService are read below. The bottom view model is created before the book view
        /// callbacks are set, and the title view model after them. Both callbacks null-check their
        /// target, so a visibility change raised before the title exists is dropped instead of
        /// throwing.
        /// </summary>
        public void Load(
            AddinService.Model.Resource.ResourceInfo resourceInfo,
             UserControl userControl,
            AddinService.Enum.ResourceCenter.LocationPosition locationPosition = AddinService.Enum.ResourceCenter.LocationPosition.Left,
            bool isMetaType = false
         )
        {
            base.Load(resourceInfo, isMetaType, userControl, locationPosition);
            IRelease releaseInterface = InitResourceRelease(resourceInfo);
            IRename resourceRename = InitResourceRename(resourceInfo);
            IResourcePreview resourcePreview = InitResourcePreview(resourceInfo);

            // Target is cast with as, so a missing ResourceEditer and an object that does not
            // implement IEditer both yield null; the downloader below follows the same rule.
            IEditer editer = ResourceEditer == null ? null : ResourceEditer.Target as IEditer;

            ILocalDownload localDownloader = ResourceLocalDownloader == null ? null : ResourceLocalDownloader.Target as ILocalDownload;

            // The save service receives this panel view model as its last argument, and the bottom
            // view model receives it together with the release and preview components, any of
            // which may be null.
            SaveAndLocalDownloadService saveService = new SaveAndLocalDownloadService(editer, localDownloader, resourceInfo,this);

            BottomForPrepareViewModel = new ResourceBottomForPrepareViewModel(saveService, releaseInterface, resourcePreview);
            BottomForPrepareViewModel.SetResourceInfo(resourceInfo);
            IBookView bookView = InitBookViewVisible(resourceInfo);
            if (bookView != null)
            {
                bookView.BookViewVisiableAction = (visibility) => 
                {
                    if (_titleForPrepareViewModel != null)
                        _titleForPrepareViewModel.BookViewVisibility = visibility; 
                };
                bookView.DownReleaseBaseVisiableAction = (visibility) =>
                {
                    if (BottomForPrepareViewModel != null)
                        BottomForPrepareViewModel.DownReleaseBaseVisibility = visibility;
                };
            }
            ResourceSideBarViewModel = new ResourceSideBarViewModel();
            // A false result collapses the side bar. Causes include the class environment, missing
            // type info, a non-teacher-work resource, a picture resource, a non-local resource or
            // a failed comment query. The side bar view model is still handed to the bottom view
            // model in every case.
            if (!ResourceSideBarViewModel.SetResourceInfo(resourceInfo))
            {
                SidebarVisibility = Visibility.Collapsed;
            }
            BottomForPrepareViewModel.SideBarViewModel = ResourceSideBarViewModel;
            // The title view model receives the base OwnWindowService and the same bookView
            // instance whose visibility callback updates it.
            TitleForPrepareViewModel = new ResourceTitleForPrepareViewModel(resourceRename,bookView) { OwnWindowService = base.OwnWindowService };
            TitleForPrepareViewModel.Close += OnClose;
            TitleForPrepareViewModel.SetResourceInfo(resourceInfo);
            // When the type provides a title-action component, its UpdateTitleAction callback
            // rewrites this panel's Title.
            IResourceTitleAction resourceTitleAction = InitResourceTitleAction(resourceInfo);
            if (resourceTitleAction!= null)
            {
                resourceTitleAction.UpdateTitleAction = (title) =>
                {
                    this.Title = title;
                };
            }
            
        }
        /// <summary>
        /// Returns null when the resource has no type info or no book-view implementation is
        /// registered for its type, show type and usage environment. The first lookup of a type
        /// instantiates it and stores it in ComposeTable, and later lookups return the cached
        /// object. If the instance does not implement IBookView, null is stored and returned. The
        /// usageResult output is not inspected.
        /// </summary>
        private IBookView InitBookViewVisible(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            #region 视图可见组件(到书视图)
            string usageResult;
            Type bookViewVisible;
            bookViewVisible = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.BookView, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out usageResult);
            if (bookViewVisible != null)
            {
                IBookView bookViewShow;
                if (!ComposeTable.ContainsKey(bookViewVisible))
                {
                    bookViewShow = ResourceDeriveClassStorage.GetInstance(bookViewVisible, out usageResult) as IBookView;
                    ComposeTable.Add(bookViewVisible, bookViewShow);
                }
                else
                {
                    bookViewShow = ComposeTable[bookViewVisible] as IBookView;
                }
                return bookViewShow;
            }
            #endregion
            return null;
        }

        /// <summary>
        /// Follows the same lookup and caching pattern as InitBookViewVisible, for the Release part
        /// type. It returns null on missing type info, an unregistered type or an instance that is
        /// not an IRelease.
        /// </summary>
        private IRelease InitResourceRelease(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return null;
            }
            #region 发布组件
            string usageResult;
            Type releaseType;
            releaseType = ResourceDeriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, AddinService.Enum.Resource.ComposePartType.Release, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out usageResult);
            IRelease releaseInterface = null;
            if (releaseType != null)
            {
                if (!ComposeTable.ContainsKey(releaseType))
                {
                    releaseInterface = ResourceDeriveClassStorage.GetInstance(releaseType, out usageResult) as IRelease;
                    ComposeTable.Add(releaseType, releaseInterface);
                }
                else
                {
                    releaseInterface = ComposeTable[releaseType] as IRelease;
                }
            }
            #endregion
            return releaseInterface;
        }
    }
}
