/*
 * Backs a teaching-resource panel. It queries cloud resources page by page for the current
 * courseware catalog and lesson package, and shows them as folders in which the last folder holds
 * the listed resources. It also opens a chosen resource or pushes it to the class. A search starts
 * in SearchBtnClickExecute or SearchResourceListCommand, runs through SearchResourceList and
 * GetResourceList, and ends in GetResourceListCallBack, which updates the bound collections and
 * visibility flags under a static lock. Before opening or pushing, IsAllowOperateResource may
 * request a server-side download through DownLoadFile. Such items are then polled every 15 seconds
 * by a single-shot timer until they are reported downloaded or given up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.Core;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus;
using ResourceType = RalmeNix.JsonModel.ResourceOperate.getResourceList.ResourceType;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.Service;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System.IO;
using System.Timers;

namespace RalmeNix.ResourceCenter.ViewModel.ResourceForTeach
{
    /// <summary>
    /// The contract tags this view model with the teach-resource hot type, the teacher environment
    /// and the video show type; ShowDetailCommandExecute likewise loads media as Video.
    /// </summary>
    [ResourceContract(TypeHot = HotType.Resources_LessonCenter_TeachResource, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.Video)]
    public class ResourceForTeachViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Holds the folderTotal of the last folder from the latest successful query, or 0 when no
        /// folders came back; PageInfo.TotalNum separately gets the response's totalNum.
        /// </summary>
        private int totalNum;
        public int TotalNum
        {
            get { return totalNum; }
            set
            {
                totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// Both services are resolved on first use by the TeachCenterService and PushService
        /// properties and then kept for the life of the view model.
        /// </summary>
        private ITeachCenterService _teachCenterService = null;
        private IResourcePushService _pushService = null;
        /// <summary>
        /// 判断资源里面性质
        /// </summary>
       
        public bool IsNeedDownload()
        {
            // Always reports that no download is needed; downloads are handled per resource by
            // IsAllowOperateResource and DownLoadFile.
            return false;
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Shows the no-data tooltip until the next query callback overwrites it with the value
            // of EmptyResource.
            _resourceInfo = resourceInfo;
            SearchDataIsNullTooltip = Visibility.Visible;
        }

        #region 业务属性
        /// <summary>
        ///通用教学中心服务(隔离教学中心代码修改(在教学中心的基础上修改容易出现冲突),准备外置)
        /// </summary>
        internal ITeachCenterService TeachCenterService
        {
            // Resolved from the core factory on first read and cached in _teachCenterService.
            get { return _teachCenterService ?? (_teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()); }
        }

        /// <summary>
        /// “准备上课”面板：推送资源服务（学习中心、资源中心、课件中心：投送服务不一样）
        /// </summary>
        public IResourcePushService PushService
        {
            // Cached from PlayerFactory on first read; pushGeoPanel does not use it and builds its
            // own PushService instance.
            get { return _pushService ?? (_pushService = PlayerFactory.GetResourcePushService()); }
        }

        #endregion

        #region 页面属性

        //主选项卡下标
        private enum MTabIndex
        {
            /// <summary>
            /// 我的资源
            /// </summary>
            MyResource = 0,
            /// <summary>
            /// 同步资源
            /// </summary>
            SynchroResource = 1,
            /// <summary>
            /// 同步测试
            /// </summary>
            SynchroTest = 2
        }

        /// <summary>
        /// 主页面组选项卡下标
        /// </summary>
        public int MainTabIndex
        {
            // Chooses the branch taken by SearchResourceList: 0, 1 and 2 match MTabIndex, and any
            // other value sends a query with no extra conditions.
            get { return _mainTabIndex; }
            set
            {
                _mainTabIndex = value;
                RaisePropertyChanged("MainTabIndex");
            }
        }
        private int _mainTabIndex;

        /// <summary>
        /// 具体页面组选项卡下标
        /// </summary>
        public int SynResSubTabIndex
        {
            // Only read on the synchronous-resource tab, where 0 orders by heat and any other
            // value orders by last update time.
            get { return _synResSubTabIndex; }
            set
            {
                _synResSubTabIndex = value;
                RaisePropertyChanged("SynResSubTabIndex");
            }
        }
        private int _synResSubTabIndex;

        //同步资源的组选项卡
        public PaginationInfo PageInfo
        {
            // Created on first read with PageSize "50". The size stays a string and is sent
            // unchanged as numPerPage, while PageIndex goes through ToString for pageNo.
            get { return _pageInfo ?? (_pageInfo = new PaginationInfo() { PageSize = "50"}); }
            set
            {
                _pageInfo = value;
                RaisePropertyChanged("PageInfo");
            }
        }
        private PaginationInfo _pageInfo;

        //共享资源集合列表
        public ObservableCollection<Folder> FolderList
        {
            // Lazily creates an empty collection, so reads never return null. In-place changes
            // such as Clear or Add skip the setter and leave EmptyResource as it was.
            get { return _folderList ?? (_folderList = new ObservableCollection<Folder>()); }
            set
            {
                _folderList = value;
                // Empty means no folders, or exactly one folder with an empty ResourceList; with
                // two or more folders the panel counts as not empty even if none of them holds
                // resources.
                if (_folderList.Count < 1 || (_folderList.Count == 1 && _folderList[_folderList.Count - 1].ResourceList.Count < 1))
                {
                    EmptyResource = Visibility.Visible;
                }
                else
                {
                    EmptyResource = Visibility.Collapsed;
                }
                RaisePropertyChanged("FolderList");
            }
        }
        private ObservableCollection<Folder> _folderList;

        //教学资源-列表
        public ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource> ResourceForTeachList
        {
            // ResetListView is the only method that changes it (by clearing it); the query
            // callback fills FolderList instead.
            get { return _resourceForTeachList ?? (_resourceForTeachList = new ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource>()); }
            set
            {
                _resourceForTeachList = value;
                RaisePropertyChanged("ResourceForTeachList");
            }
        }
        private ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource> _resourceForTeachList;
 
        //无资源搜提示
        public Visibility SearchDataIsNullTooltip
        {
            get { return _searchDataIsNullTooltip; }
            set
            {
                _searchDataIsNullTooltip = value;
                RaisePropertyChanged("SearchDataIsNullTooltip");
            }
        }
        /// <summary>
        /// Starts collapsed; SetResourceInfo shows it, and every query callback copies
        /// EmptyResource into it.
        /// </summary>
        private Visibility _searchDataIsNullTooltip = Visibility.Collapsed;

        //空预览控件
        public Visibility EmptyResource
        {
            get { return _emptyResource; }
            set
            {
                _emptyResource = value;
                RaisePropertyChanged("EmptyResource");
            }
        }
        private Visibility _emptyResource = Visibility.Collapsed;

        //全屏加载样式
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }
        /// <summary>
        /// Set to Visible when GetResourceList starts and collapsed in the finally block of
        /// GetResourceListCallBack.
        /// </summary>
        private Visibility _loadingVisiable;

        //关键字
        public string KeyWords
        {
            // A null value is replaced by an empty string on read without raising a change, so
            // resourceName in the query is never null.
            get { return _keyWords ?? (_keyWords = ""); }
            set
            {
                _keyWords = value;
                RaisePropertyChanged("KeyWords");
            }
        }
        private string _keyWords;

        /// <summary>
        /// Recomputed on each SearchResourceList call: true only in the teacher environment with
        /// IsAnweModel off.
        /// </summary>
        public bool IsTeacherMode { get; set; }

        ResourceInfo _resourceInfo;

        //对象锁
        private static readonly object Searchlock = new object();

        //搜索框点击命令
        public ICommand SearchBtnClickCommand
        {
            // The search button trims the keywords and starts over from cleared lists;
            // SearchResourceListCommand below queries without clearing.
            get { return _searchBtnClickCommand ?? (_searchBtnClickCommand = new RelayCommand(SearchBtnClickExecute)); }
        }
        private ICommand _searchBtnClickCommand;

        public ICommand SearchResourceListCommand
        {
            // Runs SearchResourceList without a reset, so when FolderList already holds folders
            // the callback appends the page to the last folder. This view model never increments
            // PageIndex itself.
            get { return _searchResourceListCommand ?? (_searchResourceListCommand = new RelayCommand(SearchResourceList)); }
        }
        private ICommand _searchResourceListCommand;

        public ICommand ShowDetailCommand
        {
            // The command parameter is expected to be a cloud Resource; other values are ignored
            // by ShowDetailCommandExecute.
            get { return _showDetailCommand ?? (_showDetailCommand = new RelayCommand<object>(ShowDetailCommandExecute)); }
        }
        private ICommand _showDetailCommand;

        /// <summary>
        /// 推送资源命令
        /// </summary>
        public ICommand PushResourceCommand
        {
            // Plain push: PushResource is called with needGroup false.
            get { return _pushResourceCommand ?? (_pushResourceCommand = new RelayCommand<object>(PushResourceExecute)); }
        }
        private ICommand _pushResourceCommand;

        /// <summary>
        /// 高级推送资源命令
        /// </summary>
        public ICommand AdvancePushResourceCommand
        {
            // Same as PushResourceCommand except that needGroup is true.
            get { return _advancePushResourceCommand ?? (_advancePushResourceCommand = new RelayCommand<object>(AdvancePushResourceExecute)); }
        }
        private ICommand _advancePushResourceCommand;

        #endregion

        #region 响应事件方法

        /// <summary>
        /// 搜索按钮点击响应
        /// </summary>
        private void SearchBtnClickExecute()
        {
            if (KeyWords == null)
            {
                return;
            }
            // Trimming raises a KeyWords change. ResetListView(true) keeps the keywords but
            // empties FolderList, so the callback rebuilds the folders instead of appending.
            KeyWords = KeyWords.Trim();
            ResetListView(true);
            SearchResourceList();
        }

        /// <summary>
        /// 打开详情页面
        /// </summary>
        /// <param name="obj"></param>
        private void ShowDetailCommandExecute(object obj)
        {
            // Anything that is not a cloud Resource, including null, is ignored.
            var tempResource = obj as JsonModel.MyCloudDisk.QueryCloudResource.Resource;
            if (tempResource == null)
            {
                return;
            }
            //是否允许播放资源
            if (!IsAllowOperateResource(tempResource))
            {
                return;
            }
            // Items that still need a download or are syncing were already stopped by
            // IsAllowOperateResource, so only usable items reach the media loader.
            TeachCenterService.LoadMedia(obj, ResourceShowType.Video, ResourceJoint.Default, ResourceJoint.Default);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void SearchResourceList()
        {
            // Read from the add-in context on each search, so a mode change between searches is
            // picked up.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher && !ContextService.AddInDataCtx.IsAnweModel;
            var baseCondition = "";
            List<string> resTypes = null;
            List<SearchCondition> searchConditions = null;
            List<OrderMethod> orders = null;
            if (MainTabIndex == (int)MTabIndex.MyResource)
            {
                //我的资源
                baseCondition = "MyResource";
            }
            else if (MainTabIndex == (int)MTabIndex.SynchroResource)
            {
                //同步资源
                OrderMethod ordermethod;
                if (SynResSubTabIndex == 0)
                {
                    // Both orderings are descending; EnumToString gives the string form of Desc
                    // that goes into the order.
                    ordermethod = new OrderMethod() { field = "heat", Method = MelroRex.LaunchUtils.EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc) };
                }
                else
                {
                    ordermethod = new OrderMethod() { field = "lastUpdatetime", Method = MelroRex.LaunchUtils.EnumUtils.EnumToString(OrderMethod.MethodEnum.Desc) };
                }
                orders = new List<OrderMethod>() { ordermethod };
            }
            else if (MainTabIndex == (int)MTabIndex.SynchroTest)
            {
                // The test tab limits the types to the TEST resource type plus one fixed type
                // code.
                resTypes = new List<string>() {
                    MelroRex.LaunchUtils.EnumUtils.EnumToString(ResourceType.TEST),
                    "CNBJTW0100000000008"
                };
            }
            // baseCondition stays empty and the other three arguments stay null unless a branch
            // above set them.
            GetResourceList(baseCondition, searchConditions, orders, resTypes);
        }

        /// <summary>
        /// 直接推送
        /// </summary>
        /// <param name="obj"></param>
        private void PushResourceExecute(object obj)
        {
            // Only cloud Resource parameters are pushed; anything else is ignored silently.
            if (!(obj is JsonModel.MyCloudDisk.QueryCloudResource.Resource))
            {
                return;
            }
            PushResource(obj as JsonModel.MyCloudDisk.QueryCloudResource.Resource);
        }

        /// <summary>
        /// 高级推送
        /// </summary>
        /// <param name="obj"></param>
        private void AdvancePushResourceExecute(object obj)
        {
            if (!(obj is JsonModel.MyCloudDisk.QueryCloudResource.Resource))
            {
                return;
            }
            PushResource(obj as JsonModel.MyCloudDisk.QueryCloudResource.Resource, true);
        }
        private void pushGeoPanel(JsonModel.MyCloudDisk.QueryCloudResource.Resource resource, Window owner)
        {
            // Maps the cloud resource to a ResourceInfo that the picture player can show, with a
            // png extension and an empty encryption info.
            ResourceInfo ri = new ResourceInfo()
            {
                Id = resource.resourceId,
                No = resource.contentNo,
                UriInfo = new ResourceUriInfo()
                {
                    Uri = resource.fileUrl,
                },
                EncryptInfo = new ResourceEncryptInfo(),
                Title = resource.resourceName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = "png",
                    TypeHot = HotType.Resources_LocalResource_PicturePlayer
                },
            };

            // A fresh PushService is built instead of the cached property. The push gets the whole
            // add-in data context and a fixed false last argument, independent of _needGroup.
            PushService pushMac = new PushService();
            ri.UsageEnvironment = ContextService.AddInDataCtx.Environment;
            pushMac.PushResource(ri, ContextService.AddInDataCtx, owner, false);

        }
        private void PushResource(JsonModel.MyCloudDisk.QueryCloudResource.Resource objRes, bool needGroup = false)
        {
            // Set before the checks, so the field keeps the flag of the latest push request even
            // when that push is stopped.
            _needGroup = needGroup;
            try
            {
                //是否允许播放资源
                if (!IsAllowOperateResource(objRes))
                {
                    return;
                }
                //获取当前Window
                Window owner = OwnWindowService.GetOwnWindow();
                // Without an owner window nothing is pushed; the failure is logged and a warning
                // box is shown.
                if (owner != null)
                {
                    // Items with subContentType "70002" go through pushGeoPanel. All others go
                    // through the cached push service with the group flag.
                    if ("70002".Equals(objRes.subContentType))
                    {
                        pushGeoPanel(objRes, owner);
                    }
                    else
                    {
                        PushService.PushResource(objRes, owner, _needGroup);
                    }
                }
                else
                {
                    MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "教学资源推送失败！", "获取当前窗口失败，将停止推送！");
                    //提示推送资源失败
                    MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_PushingFailed, RalmeNix.UIResources.Enums.MsgButton.OK, LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.ShowModes.Normal);
                }
            }
            catch (Exception ex)
            {
                // Any exception while checking or pushing ends in the same log entry and warning
                // box as a missing owner window.
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "教学资源推送失败！", ex.Message);
                //提示推送资源失败
                MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_PushingFailed, RalmeNix.UIResources.Enums.MsgButton.OK, LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.ShowModes.Normal);
            }
        }
        #endregion

        #region 方法定义
        private bool _needGroup;
        /// <summary>
        /// 同步资源组选项卡选中时事件
        /// </summary>
        /// <returns></returns>
        /// <param name="baseCondition">IsTeachingStandard,LINK,MyResource</param>
        /// <param name="searchConditions">收索条件</param>
        private void GetResourceList(string baseCondition, List<SearchCondition> searchConditions = null, List<OrderMethod> orders = null, List<string> resTypes = null)
        {
            // The loading overlay is shown before the request is sent; the callback collapses it
            // in its finally block.
            LoadingVisiable = Visibility.Visible;
            var pageIndex = PageInfo.PageIndex;
            var pageSize = PageInfo.PageSize;
            // The request needs a current courseware, lesson package and logged-in user in the
            // add-in context; the trimmed or empty keywords go into resourceName.
            QueryCloudResourceReq objReq = new QueryCloudResourceReq
            {
                isQueryFolder = "1",
                catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                lessonId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                operationType = "4",
                pagination = new Pagination() { numPerPage = pageSize, pageNo = pageIndex.ToString() },
                resourceType = MelroRex.LaunchUtils.EnumUtils.EnumToString(ResourceType.Courseware),
                requestType = "1",
                resourceName = KeyWords,
                userid =
                    ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
            };
            // The query runs asynchronously: its result arrives in GetResourceListCallBack, which
            // sends all UI changes through DispatcherUtils.
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            if (service != null)
            {
                service.GetJsonData(objReq, GetResourceListCallBack);
                return;
            }

            MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, "BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingResourceReq, GetTeachingResourceResp>()", "获取服务失败！");
        }

        /// <summary>
        /// 搜索资源列表回调
        /// </summary>
        /// <param name="isSucesse"></param>
        /// <param name="objResp"></param>
        /// <param name="ex"></param>
        private void GetResourceListCallBack(bool isSucesse, QueryCloudResourceRsp objResp, Exception ex)
        {
            // Searchlock is static, so callbacks from every instance of this view model are
            // handled one at a time, not only those of this instance.
            lock (Searchlock)
            {
                try
                {
                    if (isSucesse)//成功
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // An empty FolderList means a fresh search (ResetListView cleared it),
                            // so the folders are rebuilt. Otherwise the page is treated as a
                            // continuation.
                            if (FolderList == null || FolderList.Count <= 0)
                            {
                                if (objResp.FolderList != null)
                                {
                                    FolderList = new ObservableCollection<Folder>(objResp.FolderList);
                                }
                                else
                                {
                                    FolderList = new ObservableCollection<Folder>();
                                }

                                // Only the last folder gets the returned resourceList and is
                                // hidden and selected. With three folders returned, index 2 is
                                // filled and the first two keep what the response gave them.
                                if (FolderList.Count > 0)
                                {
                                    FolderList[FolderList.Count - 1].FolderVisibility = Visibility.Hidden;
                                    FolderList[FolderList.Count - 1].IsSelected = true;
                                    FolderList[FolderList.Count - 1].ResourceList = new ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource>(objResp.resourceList);
                                }
                                // The earlier assignment ran the empty check before the last
                                // folder had its resources. Assigning the same collection again
                                // reruns that check and raises the change with the final contents.
                                FolderList = FolderList;
                            }
                            else
                            {
                                // Later pages are added to the last folder's ResourceList;
                                // FolderList itself is not reassigned, so EmptyResource keeps its
                                // value.
                                FolderList[FolderList.Count - 1].ResourceList.AddRange(objResp.resourceList);
                            }
                           
                            // The page info gets the overall totalNum, while TotalNum shows the
                            // last folder's own total, or 0 when no folders came back.
                            PageInfo.TotalNum = objResp.totalNum.ToInt();
                            TotalNum = FolderList.Count > 0 ? FolderList[FolderList.Count - 1].folderTotal.ToInt() : 0;
                        });
                    }
                    else//失败
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // On failure a page index above 1 is stepped back by one, so PageIndex
                            // 3 becomes 2; page 1 is never lowered.
                            if (PageInfo.PageIndex > 1)
                            {
                                PageInfo.PageIndex -= 1; //重新请求下一页如果没有数据
                            }
                        });
                        // A nonzero server result code is logged with its message and the method
                        // returns; the finally block still runs. Otherwise an exception, if any,
                        // is logged.
                        if (objResp != null && objResp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "GetResourceList error", objResp.serverResult.resultMessage);
                            return;
                        }
                        if (ex != null)
                        {
                            Log.Write(Log.LogType.Error, "错误信息", "GetResourceList error", ex.Message);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Errors while handling the response are logged here; the overlays are still
                    // reset in the finally block.
                    Log.Write(Log.LogType.Error, "错误信息", "转换GetTeachingResourceResp结果失败！", exception.Message);
                }
                finally
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // After every response, success or failure, the tooltip mirrors
                        // EmptyResource, and the loading overlay is collapsed.
                        SearchDataIsNullTooltip = EmptyResource;
                        if (LoadingVisiable == Visibility.Visible)
                        {
                            LoadingVisiable = Visibility.Collapsed;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 重置列表
        /// </summary>
        /// <param name="keepKeyWords">关键字是否保持不变</param>
        private void ResetListView(bool keepKeyWords = false)
        {
            // Keywords are cleared unless the caller asks to keep them, as the search button does.
            if (!keepKeyWords)
                KeyWords = "";
            
            // Only IsReLoad is changed on PageInfo; PageIndex is left as it is.
            PageInfo.IsReLoad = true;
            ResourceForTeachList.Clear();
            // Clearing FolderList sends the next callback into its rebuild branch. Clear bypasses
            // the setter, so EmptyResource keeps its old value until that callback.
            FolderList.Clear();
        }

        /// <summary>
        /// 判断资源状态并对相对应状态的资源做操作
        /// </summary>
        /// <param name="objRes"></param>
        /// <returns></returns>
        private bool IsAllowOperateResource(JsonModel.MyCloudDisk.QueryCloudResource.Resource objRes)
        {
            // Null never passes.
            if (objRes == null) return false;
            // "0" (not downloaded) and "3" (timed out) start a download when one is needed and
            // block the open or push. The user has to act again once the item is ready.
            if (objRes.isDownloaded == "0" || objRes.isDownloaded == "3")//未下载状态
            {
                return DownLoadFile(objRes);
            }
            // A resource that is already syncing ("2") is blocked with a tip. The owner window
            // falls back to the application's main window when OwnWindowService is null.
            if (objRes.isDownloaded == "2")//同步中
            {
                var windowOwer = OwnWindowService != null ? OwnWindowService.GetOwnWindow() : Application.Current.MainWindow;
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ResourceCenter_ResourcesIsSynchronizingTips, windowOwer, LanguageKeys.GlobalLanguage_Prompt,
                  RalmeNix.UIResources.Enums.ShowModes.Normal);
                return false;
            }
            // Any other status, including "1" and null, lets the open or push go ahead.
            return true;
        }
        #endregion

        /// <summary>
        /// 智课资源同步
        /// </summary>
        public ICommand SyncResourceCommand
        {
            // Lets the user request a download without opening or pushing the item.
            get { return _syncResourceCommand ?? (_syncResourceCommand = new RelayCommand<object>(SyncResourceCommandExecute)); }
        }
        private ICommand _syncResourceCommand;

        /// <summary>
        /// Items already syncing ("2") or downloaded ("1") are skipped. The result of DownLoadFile
        /// is ignored, since nothing is opened here.
        /// </summary>
        public virtual void SyncResourceCommandExecute(object obj)
        {
            var selResource = obj as JsonModel.MyCloudDisk.QueryCloudResource.Resource;
            if (selResource == null)
            {
                return;
            }
            if (selResource.isDownloaded == "2" || selResource.isDownloaded == "1") return;
            DownLoadFile(selResource);
        }

        /// <summary>
        /// 下载云盘资源
        /// </summary>
        /// <returns></returns>
        public bool DownLoadFile(JsonModel.MyCloudDisk.QueryCloudResource.Resource selResource)
        {
            // A null status counts as usable and starts no download.
            if (selResource.isDownloaded == null)
                return true;
            // Only items with the REQUEST share range are downloaded; any other share range, or
            // status "1", is usable as is and returns true.
            if (selResource.shareRange != MelroRex.LaunchUtils.EnumUtils.EnumToString(AddResourceShareingEnum.REQUEST) || selResource.isDownloaded.Equals("1"))
            {
                return true;
            }
            // A REQUEST item that is already downloading only shows a modal tip and stays blocked.
            if (selResource.shareRange == MelroRex.LaunchUtils.EnumUtils.EnumToString(AddResourceShareingEnum.REQUEST) && selResource.isDownloaded.Equals("2"))
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ResourceIsDownloding"), RalmeNix.UIResources.Enums.MsgButton.OK, LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Modal);
                return false;
            }
            try
            {
                var fileUrl = selResource.respackagepath;
                // A relative package path is joined to the download server base with exactly one
                // slash: a base ending in "dls/" and a path "/p/a.zip" give "dls/p/a.zip".
                // Absolute paths are kept.
                if (!string.IsNullOrEmpty(selResource.respackagepath)
                    && !new Uri(selResource.respackagepath, UriKind.RelativeOrAbsolute).IsAbsoluteUri)
                {
                    fileUrl = ServerUriService.EcpDlsUrl.TrimEnd('/') + "/" + selResource.respackagepath.TrimStart('/');
                }

                // An empty or missing branch number is sent as null.
                var branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.BranchNumber);
                var objReq = new DownloadCloudResReq
                {
                    fileUrl = fileUrl,
                    resourcesId = selResource.resourceId,
                    resourcesType = selResource.resourceType,
                    contentNo = selResource.contentNo,
                    branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode
                };
                DownloadCloudResRsp objResp;
                // Unlike the list query and the status polling, this request is synchronous and
                // returns its outcome in sucess and objResp.
                var sucess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>().GetJsonData(objReq, out objResp);

                // Runs whether or not the request succeeded, so the item shows as downloading and
                // is polled either way.
                AddResourceDown(selResource);//添加到请求状态资源列表
                if (!sucess)
                {
                    string str = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile");
                    // The server's message, when present, is appended to the localized
                    // download-failed text.
                    if (objResp.serverResult != null && objResp.serverResult.resultMessage != null)
                    {
                        str += objResp.serverResult.resultMessage;
                    }
                    MsgBoxService.ShowMsg(str, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Modal);
                }
            }
            catch (Exception e)
            {
                // An exception thrown before AddResourceDown leaves the item's status unchanged
                // and nothing queued.
                Log.Write(Log.LogType.Error, e.StackTrace, "资源下载异常");
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_DownLoadFaile"), RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), RalmeNix.UIResources.Enums.ShowModes.Modal);
            }
            // Success or failure, a download request returns false; only the early checks above
            // return true.
            return false;
        }

        /// <summary>
        /// 增加当前请求状态资源
        /// </summary>
        /// <param name="addResource"></param>
        private void AddResourceDown(JsonModel.MyCloudDisk.QueryCloudResource.Resource addResource)
        {
            // Marks the item as downloading before the duplicate check, so a resource already in
            // the queue is still marked "2".
            addResource.isDownloaded = "2";
            if (_refushDownStatusTimer == null)
            {
                // The 15-second timer has AutoReset off, so it fires once per Start;
                // RefreshDownLoadCallback or a later call here restarts it.
                _refushDownStatusTimer = new Timer()
                {
                    Interval = 1000 * 15,
                    AutoReset = false,
                };
                _refushDownStatusTimer.Elapsed += RefushDownStatusTimerOnElapsed;
                _refushDownStatusTimer.Start();
                _isStartRefush = true;
            }
            // Restarts polling that had stopped, for example after a callback emptied the queue or
            // after a failed status request.
            if (!_isStartRefush)
            {
                _refushDownStatusTimer.Start();
            }
            if (_downLoadResourceList == null)
            {
                _downLoadResourceList = new ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource>();
            }
            // Queue entries are unique by resourceId, so a second request keeps the first entry
            // and its poll count.
            if (_downLoadResourceList.Any(o => o.resourceId == addResource.resourceId))
            {
                return;
            }
            // The poll count restarts at 0 for each newly queued item.
            addResource.ReqDownStatusTime = 0;
            _downLoadResourceList.Add(addResource);
        }

        private Timer _refushDownStatusTimer = null;
        private bool _isStartRefush = false;
        private ObservableCollection<JsonModel.MyCloudDisk.QueryCloudResource.Resource> _downLoadResourceList;

        /// <summary>
        /// 定时刷新当前正在下载资源状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elapsedEventArgs"></param>
        private void RefushDownStatusTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // With nothing pending, polling stops and the timer is not restarted here.
            if (_downLoadResourceList.Count == 0)
            {
                _isStartRefush = false;
                _downLoadResourceList.Clear();
                return;
            }
            //控制请求次数
            for (var i = _downLoadResourceList.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt drop items without skipping any. An item added
                // at 0 is counted on 21 ticks (about 5 minutes 15 seconds at 15 seconds each). On
                // the 22nd tick it is set to "3" and removed, so IsAllowOperateResource will
                // request it again.
                if (_downLoadResourceList[i].ReqDownStatusTime > 20)//超过5分钟无下载成功通知，不继续请求
                {
                    _downLoadResourceList[i].ReqDownStatusTime = 0;
                    _downLoadResourceList[i].isDownloaded = "3";
                    _downLoadResourceList.RemoveAt(i);
                }
                else
                {
                    _downLoadResourceList[i].ReqDownStatusTime++;
                }
            }
            // Every item still queued after the timeout pass is sent; if all of them timed out,
            // the list is empty and the callback then stops polling.
            var resourceList = _downLoadResourceList.Select(resource => new RefushResourceInfo()
            {
                resourcesId = resource.resourceId,
                resourcesType = resource.resourceType
            }).ToList();
            var objReq = new RefreshDownloadStatusReq()
            {
                resourceList = resourceList
            };
            // The request is asynchronous. RefreshDownLoadCallback decides whether the timer fires
            // again.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RefreshDownloadStatusReq, RefreshDownloadStatusResp>().GetJsonData(objReq, RefreshDownLoadCallback);
        }

        private void RefreshDownLoadCallback(bool isSuccess, RefreshDownloadStatusResp resp, Exception exception)
        {
            // Only a successful, non-empty response can keep polling alive; any other outcome
            // falls through to clearing the flag.
            if (isSuccess&&resp!=null&&resp.resourceList!=null&&resp.resourceList.Count>0)
            {
                for (var i = resp.resourceList.Count - 1; i > -1; i--)
                {
                    var resource = resp.resourceList[i];
                    // Only entries reported as downloaded are handled; entries still in progress
                    // stay queued for the next tick.
                    if (resource.isDownloaded == MelroRex.LaunchUtils.EnumUtils.EnumToString(ResourceDownEnum.Downed))//已经下载
                    {
                        // The status is updated on the queued item, which is the displayed
                        // resource, and the item is removed from the pending list.
                        var findResult = _downLoadResourceList.FirstOrDefault(o => o.resourceId == resource.resourcesId);
                        if (findResult != null)
                        {
                            findResult.isDownloaded = MelroRex.LaunchUtils.EnumUtils.EnumToString(ResourceDownEnum.Downed);
                        }
                        // When no queued item matches, Remove is given null, returns false and
                        // changes nothing.
                        _downLoadResourceList.Remove(findResult);//找出当前请求的资源并删除
                    }
                }
                // Items still pending start the single-shot timer again for another 15-second
                // wait.
                if (_downLoadResourceList.Count > 0)
                {
                    _refushDownStatusTimer.Start();
                    _isStartRefush = true;
                    return;
                }
            }
            // The flag is cleared with the timer stopped, so the next AddResourceDown restarts
            // polling even if items are still queued.
            _isStartRefush = false;
        }
    }
}
