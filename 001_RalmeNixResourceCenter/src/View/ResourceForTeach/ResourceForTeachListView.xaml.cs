/*
 * Code-behind for a resource list control. It reacts to two user actions. Paging asks the view
 * model to run its search command again. Checking a catalog checkbox queries that folder's
 * resources from the cloud service and replaces the folder's ResourceList with the result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.MoreDataScrollView.TeacherCenter;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.ViewModel.MaterialLibrary;
using RalmeNix.ResourceCenter.ViewModel.ResourceForTeach;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.ResourceCenter.View.ResourceForTeach
{
    /// <summary>
    /// ResourceForTeachListView.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceListControl : UserControl
    {
        public ResourceListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loading the next page reuses the same search command that runs on first load. Nothing
        /// happens if the DataContext is not a ResourceForTeachViewModel.
        /// </summary>
        private void MoreDataControl_OnEventPaging(RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter.EventShowMoreArg e)
        {
            ResourceForTeachViewModel viewModel = this.DataContext as ResourceForTeachViewModel;
            if (viewModel != null)
            {
                viewModel.SearchResourceListCommand.Execute(null);
            }
        }

        /// <summary>
        /// 选中目录时查询该目录下的资源
        /// </summary>
        private void cbCatalogName_Checked(object sender, RoutedEventArgs e)
        {
            AiCheckBox item = sender as AiCheckBox;
            Folder catalog = item.DataContext as Folder;

            // The request combines the checked folder's id with the current lesson package,
            // catalog and user account from the shared context. requestType, operationType and
            // resourceType are sent as the literal strings shown.
            QueryCloudResourceReq req = new QueryCloudResourceReq();
            req.folderId = catalog.folderId;
            req.isQueryFolder = "0"; //0：查询资源  1：查询目录
            req.lessonId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
            req.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
            req.requestType = "1";
            req.operationType = "4";
            req.resourceType = "all";
            req.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            // Only the first page of up to 50 resources is requested. A folder holding more shows
            // just those 50.
            req.pagination = new JsonModel.Public.Pagination() { numPerPage = "50", pageNo = "1" };

            QueryCloudResourceRsp rsp;
            // GetJsonData reports success through its return value and fills rsp. The folder's
            // list is changed only when that call succeeds and the server's resultCode is 0. In
            // every other case the existing list is left as it was.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>()
                .GetJsonData(req, out rsp, true))
            {
                if (rsp.serverResult.resultCode == 0)
                {
                    if (catalog.ResourceList == null)
                    {
                        catalog.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                    }
                    else
                    {
                        // Clear empties the old collection before a new one replaces it. Anything
                        // still holding the old instance sees it emptied rather than left stale.
                        catalog.ResourceList.Clear();
                        catalog.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                    }
                    ObservableCollection<Folder> folderList = item.Tag as ObservableCollection<Folder>;
                }
            }
        }

    }
}
