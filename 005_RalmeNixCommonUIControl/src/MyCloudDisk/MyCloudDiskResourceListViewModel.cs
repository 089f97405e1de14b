/*
 * Holds a single shared view model for the "my cloud disk" resource list. It builds a paged query
 * from its properties, sends it through the JSON data service, and fills the bound collections in
 * the asynchronous reply. After each successful reply it publishes the list and type data as a
 * CloudDiskMsg.MSG_CHANAGETYPE message through the messenger service. The Instance getter builds
 * the object on first use, and that runs the first query. DisposeInstance drops it, so the next
 * Instance call builds a new one and queries again.
 */
using AddinService;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.TreeAndResource;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

using AddinService.Interface;
using RalmeNix.JsonModel.Public;


namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    public class MyCloudDiskResourceListViewModel : ViewModelBase
    {

        private ICommand _searchCommand;


        private ICommand _openResourceCommand;

        private static MyCloudDiskResourceListViewModel _factory;

        private ObservableCollection<Resource> _resourceList;



        private ObservableCollection<ResourceType> _resourceTypeList;

        private string _requestType;
        public string _resourceType;
        
        #region 命令

        /// <summary>
        /// 查询命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                // The RelayCommand is built on first access and then reused for every later read
                // of SearchCommand.
                return _searchCommand ?? (_searchCommand = new RelayCommand(() => GetResourceList()));

            }
        }
        private void GetResourceList()
        {
            // The query runs asynchronously, so the message below carries ResourceList as it
            // stands when the request is issued; the reply callback sends its own message once the
            // new data arrives. Unlike the callback, this message also includes ResourceName.
            GetResourceList(false, 10, 0);
            TreeAndResource treeAndResource = new TreeAndResource();
            treeAndResource.operationType = OperationType;
            if (ResourceTypeList.Count > 0) treeAndResource.resourceTypeList = ResourceTypeList;
            treeAndResource.resourceType = ResourceType;
            treeAndResource.resourceList = ResourceList;
            treeAndResource.resourceName = ResourceName;
            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
            msgService.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CHANAGETYPE, treeAndResource);
        }
        /// <summary>
        /// 双击打开资源命令

        /// </summary>
        public ICommand OpenResourceCommand
        {
            get
            {
                // Built once and cached like SearchCommand; the command parameter is passed as an
                // object to OpenResourceCommandExecute.
                return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommandExecute));

            }
        }

        /// <summary>
        /// 双击打开资源命令执行
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OpenResourceCommandExecute(object obj)
        {
            // The cast yields null for any other type, such as a cloud-disk Resource;
            // MyCloudResourceConverterService builds this type from a Resource.
            var tmpResource = obj as RalmeNix.JsonModel.ResourceOperate.getResourceList.resource;
            Window ownerWindow = null;
            // The owner window is optional and stays null when no OwnWindowService is available.
            if (OwnWindowService != null)
            {
                ownerWindow = OwnWindowService.GetOwnWindow();
            }
            AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(tmpResource, AddinService.Enum.ResourcePlayer.ResourceEnvironment.MyCloudDisk, AddinService.Enum.Resource.ResourceShowType.ResourceListOpen, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ManagementTool).ShowAsDialog(ownerWindow, AddinService.Enum.ResourcePlayer.ResourceJoint.CloudDisk);
        }
        #endregion


        #region 实例
        /// <summary>
        /// 实例
        /// </summary>
        public static MyCloudDiskResourceListViewModel Instance
        {

            get
            {
                // The first read constructs the instance, and that also fires the initial query.
                return _factory ?? (_factory = new MyCloudDiskResourceListViewModel());
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public static void DisposeInstance()
        {
            // Calling this before Instance has been read does nothing.
            if (_factory != null)
            {
                _factory.Dispose();
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Only the static reference is cleared. The next Instance read builds a fresh object
            // and repeats the initial query.
            _factory = null;
        }

        #endregion

        #region 属性


        /// <summary>
        /// 资源列表
        /// </summary>
        public ObservableCollection<Resource> ResourceList
        {
            // The collection is created lazily, so the getter never returns null. Assigning a new
            // collection raises a change notification, but changes to its items rely on
            // ObservableCollection's own events.
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
            }
        }

        /// <summary>
        /// 资源类型列表
        /// </summary>
        public ObservableCollection<ResourceType> ResourceTypeList
        {
            get { return _resourceTypeList ?? (_resourceTypeList = new ObservableCollection<ResourceType>()); }
            set
            {
                _resourceTypeList = value;
                RaisePropertyChanged("ResourceTypeList");
            }
        }

        /// <summary>
        /// 章节目录id
        /// </summary>
        public string ChapterId { get; set; }

        /// <summary>
        /// 章节节数id
        /// </summary>
        public string LessonId { get; set; }

        /// <summary>
        /// 查询类型
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// 查询参数-资源名称
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// 查询参数-请求类型
        /// </summary>
        public string RequestType
        {
            // When the value is null it falls back to "0", the request type that skips catalogId
            // and refreshes ResourceTypeList.
            get { return _requestType ?? (_requestType = "0"); }
            set
            {
                _requestType = value;
                RaisePropertyChanged("RequestType");
            }
        }


        /// <summary>
        /// 查询参数-资源类型
        /// </summary>
        public string ResourceType
        {
            // A null value is turned into an empty string, so GetResourceList never sends a null
            // resourceType.
            get { return _resourceType ?? (_resourceType = ""); }
            set
            {
                _resourceType = value;
                RaisePropertyChanged("ResourceType");
            }
        }

        /// <summary>
        /// 获取或设置-记录总数
        /// </summary>
        public int TotalCount
        {
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }

        /// <summary>
        /// GetResourceList uses this page number whenever its curIndex argument is 0.
        /// </summary>
        public int CurPageIndex
        {
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }
        #endregion
        /// <summary>
        /// Sets the default query, starting from page 1, before the first load. GetResourceList
        /// reads these values when it builds the request.
        /// </summary>
        public MyCloudDiskResourceListViewModel()
        {
            ResourceList = new ObservableCollection<Resource>();
            RequestType = "0"; //"0"--查询资
            ResourceType = "CNBJTW0100000000005"; //CNBJTW0100000000005--文件夹
            OperationType = "4"; //查询类型-资源查询
            CurPageIndex = 1;//第一页
            // The defaults above must be assigned before this call, because the request is built
            // from them right away.
            GetResourceList(false, 10, 0);
        }


        /// <summary>
        /// 获取云盘资源列表
        /// </summary>
        /// <param name="add">是否添加，默认刷新列表</param>
        /// <param name="numPage">每页数量</param>
        /// <param name="curIndex">当前页码</param>
        public void GetResourceList(bool add = false, int numPage = 10, int curIndex = 0)
        {
            var cloudResourceReq = new QueryCloudResourceReq();
            cloudResourceReq.requestType = RequestType;
            cloudResourceReq.operationType = OperationType;
            cloudResourceReq.resourceName = ResourceName;
            cloudResourceReq.resourceType = ResourceType;
            // The catalog id is sent only for request types other than "0"; with the default "0"
            // the ChapterId property is ignored.
            if (!RequestType.Equals("0"))
            {
                cloudResourceReq.catalogId = ChapterId;
            }
            // This requires a logged-in user in the add-in context, because the account is read
            // from CurrentLoginUser.
            cloudResourceReq.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

            // A curIndex of 0 means "use the current page". For example, GetResourceList(true, 10,
            // 3) asks for page 3 with 10 items per page, while GetResourceList() asks for page
            // CurPageIndex.
            int pageNo = (curIndex == 0) ? CurPageIndex : curIndex;
            // Both values are sent as strings. For example, numPage 10 with CurPageIndex 1 gives
            // numPerPage "10" and pageNo "1".
            RalmeNix.JsonModel.Public.Pagination pagination = new Pagination() { numPerPage = numPage.ToString(), pageNo = Convert.ToString(pageNo) };

            cloudResourceReq.pagination = pagination;
            IService<QueryCloudResourceReq, QueryCloudResourceRsp> jsonService
                = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            //使用异步则采用该方法
            jsonService.GetJsonData(cloudResourceReq, (b, resp, arg3) =>
            {
                try
                {
                    // On a nonzero result code the lists are left as they were and only TotalCount
                    // is reset to 0.
                    if (resp.serverResult.resultCode == 0)
                    {
                        // The collection changes run through the dispatcher helper rather than
                        // directly on the thread that runs the callback.
                        DispatcherUtils.Invoke(() =>
                        {
                            // When add is false the reply replaces the list; when it is true the
                            // reply is appended, which suits loading further pages.
                            if (!add) ResourceList.Clear();
                            CollectionUtils.AddRange<Resource>(ResourceList, resp.resourceList);
                            // This checks the request type captured when the request was sent, not
                            // the current RequestType property, which may have changed in the
                            // meantime.
                            if ("0".Equals(cloudResourceReq.requestType))
                            {
                                ResourceTypeList.Clear();
                                CollectionUtils.AddRange<ResourceType>(ResourceTypeList, resp.resourceTypeList);
                            }
                            TotalCount = StringUtils.ToInt(resp.totalNum);
                            TreeAndResource treeAndResource = new TreeAndResource();
                            treeAndResource.operationType = OperationType;
                            if (ResourceTypeList.Count > 0) treeAndResource.resourceTypeList = ResourceTypeList;
                            treeAndResource.resourceType = ResourceType;
                            treeAndResource.resourceList = ResourceList;
                            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
                            // Listeners receive the live collections themselves, so any later
                            // refresh or append changes the same objects they hold.
                            msgService.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_CHANAGETYPE, treeAndResource);
                        });
                    }
                    else
                        TotalCount = 0;
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, under the tag "getMyCloudResource"; the
                    // exception is not rethrown to the caller.
                    Log.Write(Log.LogType.Error, ex.StackTrace.ToString(), "getMyCloudResource");
                }
            }, true);
        }
    }
}
