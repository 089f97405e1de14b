/*
 * Code-behind for a cloud-disk resource list. On each Loaded it resets the origin tab and type
 * combo, creates a fresh view model as DataContext and registers for three messenger messages;
 * Unloaded unregisters them and disposes that view model. One message replaces the list with a
 * received TreeAndResource, and the other two ask the view model to request the list again. Tab
 * and type-combo changes reset to page 1 before requesting. Row actions open a resource in a
 * player dialog, delete it, queue a local download or cancel its favorite, each taking the
 * Resource from the clicked element's DataContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.MyCloudDisk.DeleteMyCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.TreeAndResource;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.MyCloudDisk {
    /// <summary>
    /// MyCloudDiskResourceListView.xaml 的交互逻辑
    /// </summary>
    public partial class MyCloudDiskResourceListView : UserControl
    {
        /// <summary>
        /// 云盘资源列表ViewModel
        /// </summary>
        public MyCloudDiskResourceListViewModel MyCloudDiskResourceVm { get; set; }
        /// <summary>
        /// Stays true until the constructor finishes InitializeComponent, so tab selection changes
        /// raised while the XAML loads are ignored by TabOrigin_SelectionChanged.
        /// </summary>
        private bool isFirstLoad = true;
        private TreeAndResource model = new TreeAndResource();
        public MyCloudDiskResourceListView()
        {
            InitializeComponent();
            // In the designer it returns before wiring Loaded and Unloaded, so no view model or
            // messenger registration is created there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            Loaded += MyCloudDiskResourceListView_Loaded;
            Unloaded += MyCloudDiskResourceListView_Unloaded;
            // From here on the flag stays false for the life of the control.
            if (isFirstLoad) {
                isFirstLoad = false;
            }
        }

        private void MyCloudDiskResourceListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Both selections are reset before the new view model exists, so on the first load the
            // selection handlers see a null view model and send no request.
            TabOrigin.SelectedIndex = 0;
            CbType.SelectedIndex = 0;
            MyCloudDiskResourceVm = new MyCloudDiskResourceListViewModel();
            this.DataContext = null;
            this.DataContext = MyCloudDiskResourceVm;
            // Registration is tied to Loaded and undone in Unloaded, with this control as the
            // recipient.
            RegisteMsg();
        }

        private void MyCloudDiskResourceListView_Unloaded(object sender, RoutedEventArgs e)
        {
            UnRegisteMsg();
            // The disposed view model is replaced on the next Loaded, which builds a new one.
            MyCloudDiskResourceVm.Dispose();
        }

        /// <summary>
        /// 注册云盘消息
        /// </summary>
        private void RegisteMsg()
        {
            IMessangerService messanger = CoreFactory.GetInstance().GetMessangerService();
            // MSG_CHANAGERESOURCE delivers a full TreeAndResource that is applied directly; the
            // other two messages only trigger a new request.
            messanger.GetMessanger().Register<TreeAndResource>(CloudDiskMsg.MSG_CHANAGERESOURCE, RefreshResourceList, this);
            messanger.GetMessanger().Register(CloudDiskMsg.MSG_RESOURCELIST, ReResourceList, this);
            messanger.GetMessanger().Register<object>(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, ReResourceListTwo, this);
        }

        private void ReResourceListTwo(object obj) {
            // It passes CurPageIndex times 10, so on page 3 the request is made with 30 and 1,
            // compared with 10 and 0 when a single page is requested.
            int pageindex = (MyCloudDiskResourceVm.CurPageIndex) * 10;
            MyCloudDiskResourceVm.GetResourceList(false, pageindex, 1);
        }

        /// <summary>
        /// It has the same body as ReResourceListTwo and serves the parameterless MSG_RESOURCELIST
        /// message.
        /// </summary>
        private void ReResourceList()
        {
            int pageindex = (MyCloudDiskResourceVm.CurPageIndex) * 10;
            MyCloudDiskResourceVm.GetResourceList(false, pageindex, 1);
        }

        /// <summary>
        /// 反注册云盘消息
        /// </summary>
        private void UnRegisteMsg()
        {
            IMessangerService messanger = CoreFactory.GetInstance().GetMessangerService();
            // The keys must match those registered in RegisteMsg for the same recipient.
            messanger.GetMessanger().UnRegister(CloudDiskMsg.MSG_CHANAGERESOURCE, this);
            messanger.GetMessanger().UnRegister(CloudDiskMsg.MSG_RESOURCELIST, this);
            messanger.GetMessanger().UnRegister(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, this);
        }

        /// <summary>
        /// Applies a received snapshot without a server request: it copies the ids, types, list and
        /// total count, and restarts paging at page 1. The parameter shadows the field of the same
        /// name.
        /// </summary>
        private void RefreshResourceList(TreeAndResource model) {
            MyCloudDiskResourceVm.ChapterId = model.chapterId;
            MyCloudDiskResourceVm.LessonId = model.lessonId;
            MyCloudDiskResourceVm.RequestType = model.requestType;
            MyCloudDiskResourceVm.ResourceType = model.resourceType;
            // Resets the type filter to its first entry before the new list and count are
            // assigned.
            CbType.SelectedIndex = 0;
            MyCloudDiskResourceVm.ResourceList = model.resourceList;
            MyCloudDiskResourceVm.CurPageIndex = 1;
            MyCloudDiskResourceVm.TotalCount = model.totalCount;
            // The type options are replaced only when the snapshot has at least one entry;
            // otherwise the previous options stay.
            if (model.resourceTypeList != null && model.resourceTypeList.Count > 0)
                MyCloudDiskResourceVm.ResourceTypeList = model.resourceTypeList;
        }
        
        private void BtnView_OnClick(object sender, RoutedEventArgs e)
        {
            // A click that starts on an AiSplitButton inside the row is ignored, so the split
            // button's own action does not also open the player.
            if (e.OriginalSource.GetType() == typeof (AiSplitButton))
            {
                return;
            }
            var ctl = sender as FrameworkElement;
            // The row's cloud Resource is converted to the player's resource model and opened as a
            // modal dialog owned by this control's window.
            var itemResource = ctl.DataContext as Resource;
            MyCloudResourceConverterService service = new MyCloudResourceConverterService();
            var resource = service.CloudResourceConverterToResource(itemResource);
            PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.MY_RESOURCE,
                ResourceShowType.Normal, null, ResourceFlowEnum.MY).ShowAsDialog(Window.GetWindow(this),
                    ResourceJoint.MY_RESOURCES,
                    ResourceLevel.Normal);
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e) {
            var ctl = sender as FrameworkElement;
            var itemResource = ctl.DataContext as Resource;
            if (itemResource == null)
            {
                return;
            }
            string die = LanguageFactory.LanguageKeys.GlobalLanguage_IsSureReMove;
            string dis = LanguageFactory.LanguageKeys.GlobalLanguage_ReMoveSuccess;
            // An operationType of "2" switches the confirmation and success texts to the delete
            // wording; any other value keeps the remove wording.
            if (itemResource.operationType.Equals("2"))
            {
                die = LanguageFactory.LanguageKeys.GlobalLanguage_IsSureDelete;
                dis = LanguageFactory.LanguageKeys.GlobalLanguage_DeleteResourceSuccess;
            }
            MsgResult result = MsgBoxService.ShowMsg(die, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            // Only Cancel stops the action; any other result sends the delete request.
            if (result == MsgResult.Cancel)
                return;
            DeleteMyCloudResourceReq req = new DeleteMyCloudResourceReq
            {
                chapterId = itemResource.catalogId,
                operationType = itemResource.operationType,
                courseHourId = itemResource.courseHourId,
                resourceId = itemResource.resourceId,
                userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
            };
            IService<DeleteMyCloudResourceReq, DeleteMyCloudResourceRsp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyCloudResourceReq, DeleteMyCloudResourceRsp>();
            DeleteMyCloudResourceRsp rsp;
            // On success it shows a popup, broadcasts the cloud-disk refresh message and removes
            // the row from the local list without reloading.
            if (service.GetJsonData(req, out rsp, true))
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(dis, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
                MyCloudDiskResourceVm.ResourceList.Remove(itemResource);
            }
            else
            {
                // On failure it shows the server's message only when the response carries one;
                // otherwise nothing is shown.
                if (rsp != null && rsp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(rsp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                }
            }
        }

        private void BtnDown_OnClick(object sender, RoutedEventArgs e) {
            {
                var ctl = (sender as FrameworkElement);
                var itemResource = ctl.DataContext as Resource;

                ////下载资源
                MyCloudResourceConverterService service = new MyCloudResourceConverterService();
                var resource = service.CloudResourceConverterToResource(itemResource);

                RalmeNix.CommonUIControl.Converters.ResourceConverter resourceConvert = new RalmeNix.CommonUIControl.Converters.ResourceConverter();
                ResourceInfo info = resourceConvert.Convert(resource); ;
                ////文档类型
                if ("2".Equals(resource.resourcesType))
                {
                    ResourceTypeInfo typeInfo = new ResourceTypeInfo()
                    {
                        FileExtension = FileUtils.GetFileExt(resource.wordPath),
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(FileUtils.GetFileExt(resource.wordPath))
                    };
                    info.UriInfo.Uri = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(resource.wordPath, resource.fileId);
                    info.UriInfo.RemoteUri = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(resource.wordPath, resource.fileId);
                    info.TypeInfo = typeInfo;
                }
                Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                // The download is only queued through the messenger; this method does not fetch
                // anything itself.
                messanger.NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK,info );
            }
        }

        private void BtnCancelCollection_OnClick(object sender, RoutedEventArgs e)
        {
            var ctl = (sender as FrameworkElement);
            if (ctl == null)
            {
                return;
            }
            Resource currentSelectBtn = ctl.DataContext as Resource;
            if (currentSelectBtn == null)
            {
                return;
            }
            AddFavoriteItemReq req = new AddFavoriteItemReq();
            // A single item is sent, keyed by the resource's contentNo, with the chapter taken
            // from catalogId.
            req.isFavorite = "0";
            req.chapterId = currentSelectBtn.catalogId;
            req.favoriteitemlist.Add(new Favoriteitem()
            {
                objectcode = currentSelectBtn.contentNo,
                objecttype = "3",
                directoryId = "-1",
                subContentType=currentSelectBtn.subContentType
            });
            AddFavoriteItemResp resp;
            string message;
            IService<AddFavoriteItemReq, AddFavoriteItemResp> serviceApi =
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>();
            // On success it broadcasts two refresh messages and removes the row locally.
            // TotalCount is decremented by one to stay in step with the removed row. On failure
            // the returned message is used as both the popup text and its title.
            if (serviceApi.GetJsonData(req, out resp, out message, true))
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
                MsgBoxService.ShowPopupMsg("资源已取消收藏");
                MyCloudDiskResourceVm.ResourceList.Remove(currentSelectBtn);
                MyCloudDiskResourceVm.TotalCount--;
            }
            else
            {
                MsgBoxService.ShowPopupMsg(message, message);
            }
        }

        private void AiComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //云盘/我上传的.我引用的.我收藏的下拉框数据源一样.需要筛选参数.网页版没有其他选项卡.不用去掉筛选
            if (sender is AiComboBox && MyCloudDiskResourceVm != null && MyCloudDiskResourceVm.RequestType == "1")
            {
                var cb = sender as AiComboBox;
                var resourcettype = cb.SelectedItem as AiComboBoxItem;
                if (MyCloudDiskResourceVm != null)
                {
                    // The selected item's Tag holds the resource type string. The page index
                    // returns to 1 before a fresh request is made with 10 and 0.
                    MyCloudDiskResourceVm.ResourceType = (string)resourcettype.Tag;
                    MyCloudDiskResourceVm.CurPageIndex = 1;
                    MyCloudDiskResourceVm.GetResourceList(false, 10, 0);
                }
            }
        }

        /// <summary>
        /// 切换资源时.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabOrigin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while isFirstLoad is true, which happens only during InitializeComponent.
            if (sender is AiTabControl && !isFirstLoad)
            {
                var cb = sender as AiTabControl;
                var resourcettype = cb.SelectedItem as AiTabItem;
                if (MyCloudDiskResourceVm != null)
                {
                    // The selected tab's Tag becomes the operation type, and the list is requested
                    // again from page 1.
                    MyCloudDiskResourceVm.OperationType = (string)resourcettype.Tag;
                    MyCloudDiskResourceVm.CurPageIndex = 1;
                    MyCloudDiskResourceVm.GetResourceList(false, 10, 0);
                }
            }
        }

        private void CloudDiskResourceListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // It acts only when ClickCount is above 1, and it skips split-button clicks as
            // BtnView_OnClick does. Unlike that handler, it checks the converted resource for null
            // before opening the player.
            if (e.ClickCount > 1)
            {
                if (e.OriginalSource.GetType() == typeof(AiSplitButton))
                {
                    return;
                }
                var ctl = sender as FrameworkElement;
                var itemResource = ctl.DataContext as Resource;
                MyCloudResourceConverterService service = new MyCloudResourceConverterService();
                var resource = service.CloudResourceConverterToResource(itemResource);
                if (resource == null) return;
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.MY_RESOURCE,
                    ResourceShowType.Normal, null, ResourceFlowEnum.MY).ShowAsDialog(Window.GetWindow(this),
                        ResourceJoint.MY_RESOURCES,
                        ResourceLevel.Normal);
            }
        }

        #region 下滑加载更多
        /// <summary>
        /// Scroll paging calls GetResourceList with true as the first argument; every other caller
        /// in this control passes false.
        /// </summary>
        void sv_OnEventPaging(EventShowMoreArg e)
        {
            if (MyCloudDiskResourceVm != null)
            {
                MyCloudDiskResourceVm.GetResourceList(true, 10, 0);
            }
        }
        #endregion
    }
}
