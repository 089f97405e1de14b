/*
 * Code-behind for a cloud-disk list of folders and resources: it previews, downloads, deletes,
 * unfavorites and reorders entries, renames or creates folders, and moves resources between
 * folders by drag and drop. Each handler reads the clicked element's DataContext as a Folder or
 * Resource and builds a request for a JSON data service. On success it broadcasts messenger
 * notifications such as MSG_RESOURCELIST or MSG_REFRESHFOLDERRESOURCE, and listeners reload the
 * data. Callbacks from asynchronous requests marshal UI work through DispatcherUtils.Invoke.
 * Dragging is gated by a flag that two messenger messages toggle, registered while the view is
 * loaded.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Core;
using RalmeNix.CustomControls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.MyCloudDisk.AddFolder;
using RalmeNix.JsonModel.MyCloudDisk.CloudDiskSort;
using RalmeNix.JsonModel.MyCloudDisk.DeleteFolder;
using RalmeNix.JsonModel.MyCloudDisk.DeleteMyCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.MoveResource;
using RalmeNix.JsonModel.MyCloudDisk.UpdateFolder;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using MelroRex.LaunchUtils;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.CommonUIControl.Converters;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Core.Interface.Message;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    /// <summary>
    /// PublicCloudDiskResourceListView.xaml 的交互逻辑
    /// </summary>
    public partial class PublicCloudDiskResourceListView
    {
        /// <summary>
        /// Defaults to Visible; together with AiOperationVisibility it gates drag start in
        /// ResourceListBox_MouseMove, so hiding either one disables reordering and moving by drag.
        /// </summary>
        public static readonly DependencyProperty AiReMoveVisibilityProperty = DependencyProperty.Register("AiReMoveVisibilityProperty", typeof(Visibility), typeof(PublicCloudDiskResourceListView), new PropertyMetadata(Visibility.Visible));

        public Visibility AiReMoveVisibility
        {
            get { return (Visibility)GetValue(AiReMoveVisibilityProperty); }
            set { SetValue(AiReMoveVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible; the second visibility gate checked before a drag begins.
        /// </summary>
        public static readonly DependencyProperty AiOperationVisibilityProperty = DependencyProperty.Register("AiOperationVisibility", typeof(Visibility), typeof(PublicCloudDiskResourceListView), new PropertyMetadata(Visibility.Visible));

        public Visibility AiOperationVisibility
        {
            get { return (Visibility)GetValue(AiOperationVisibilityProperty); }
            set { SetValue(AiOperationVisibilityProperty, value); }
        }

        /// <summary>
        /// When set, cbCatalogName_Checked queries folder contents for this user id instead of the
        /// logged-in user's account; null (the default) means the logged-in user.
        /// </summary>
        public static readonly DependencyProperty CurLessonUserIdProperty = DependencyProperty.Register("CurLessonUserId", typeof(string), typeof(PublicCloudDiskResourceListView),new PropertyMetadata(null));

        public string CurLessonUserId
        {
            get
            {
                return (string)GetValue(CurLessonUserIdProperty);
            }
            set
            {
                SetValue(CurLessonUserIdProperty, value);
            }
        }

        /// <summary>
        /// Backing field for IsEdit; in this class it is only ever cleared, when a name edit is
        /// submitted.
        /// </summary>
        private bool _isEdit = false;

        public bool IsEdit
        {
            get { return _isEdit; }
            set { _isEdit = value; }
        }
        public PublicCloudDiskResourceListView()
        {
            this.InitializeComponent();
            this.Loaded += PublicCloudDiskResourceListView_Loaded;
            this.Unloaded += PublicCloudDiskResourceListView_Unloaded;
        }

        /// <summary>
        /// Drops both messenger registrations so the messenger stops calling this view's drag
        /// toggles once it leaves the tree.
        /// </summary>
        private void PublicCloudDiskResourceListView_Unloaded(object sender, RoutedEventArgs e)
        {
            var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            imsg.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            imsg.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
        }

        /// <summary>
        /// Loaded can fire again when the view is re-added to the tree, so both registrations are
        /// removed before they are added, leaving one registration per message.
        /// </summary>
        private void PublicCloudDiskResourceListView_Loaded(object sender, RoutedEventArgs e)
        {
            var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            imsg.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            imsg.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            // Any MSG_RESOURCEREF message blocks dragging, whatever its payload.
            imsg.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, CloseDrag, this);
            // A mouse-up anywhere in the app lifts that block again.
            imsg.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, OpenDrag, this);
        }

        /// <summary>
        /// Drag gate read by ResourceListBox_MouseMove; starts true, CloseDrag clears it and
        /// OpenDrag sets it back.
        /// </summary>
        private bool isAllowDrag = true;
        private void OpenDrag()
        {
            isAllowDrag = true;
        }

        private void CloseDrag(object obj)
        {
            isAllowDrag = false;
        }

        /// <summary>
        /// 查看资源ToolTip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnView_OnClick(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the bound cloud resource; it is converted to the
            // player's resource model before being opened.
            FrameworkElement sender1 = sender as FrameworkElement;
            JsonModel.MyCloudDisk.QueryCloudResource.Resource item = sender1.DataContext as JsonModel.MyCloudDisk.QueryCloudResource.Resource;

            MyCloudResourceConverterService convert = new MyCloudResourceConverterService();
            resource r = convert.CloudResourceConverterToResource(item);
            // Opens a modal preview owned by this view's window, using the same loader arguments
            // as the double-click handler.
            PlayerFactory.GetResourceLoader(r, ResourceEnvironment.LessonResFlow_RESEnvironment_Type,ResourceShowType.Preview,null,ResourceFlowEnum.CloudResource).ShowAsDialog(Window.GetWindow(this), ResourceJoint.ResourceJoint_List, ResourceLevel.Nothing,true);
        }

        /// <summary>
        /// 删除资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            // Returns quietly when the row is not bound to a Resource, e.g. when the button sits
            // on a folder row.
            JsonModel.MyCloudDisk.QueryCloudResource.Resource item = (sender as FrameworkElement).DataContext as Resource;
            if (item == null) return;

            string tipMeg = LanguageFactory.LanguageKeys.GlobalLanguage_IsSureReMove;
            string promptMeg = LanguageFactory.LanguageKeys.GlobalLanguage_ReMoveSuccess;
            // operationType "2" switches the confirmation and result texts from the remove wording
            // to the delete wording; every other value keeps the remove texts.
            if (item.operationType.Equals("2"))
            {
                tipMeg = LanguageFactory.LanguageKeys.GlobalLanguage_IsSureDelete;
                promptMeg = LanguageFactory.LanguageKeys.GlobalLanguage_DeleteResourceSuccess;
            }

            var result = MsgBoxService.ShowMsg(tipMeg, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyOne);
            // Only an explicit Cancel aborts; any other result goes on to send the request.
            if (result == MsgResult.Cancel) return;

            // The request copies the row's catalog, course hour, resource id and operationType, so
            // the server gets the same operationType that picked the dialog text.
            DeleteMyCloudResourceReq req = new DeleteMyCloudResourceReq();
            req.chapterId = item.catalogId;
            req.operationType = item.operationType;
            req.courseHourId = item.courseHourId;
            req.resourceId = item.resourceId;
            req.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

            var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();

            var service = BusinessLaunchCommonFactory.GetInstance()
                   .GetJsonDataService<DeleteMyCloudResourceReq, DeleteMyCloudResourceRsp>();
            DeleteMyCloudResourceRsp rsp;
            // This call is synchronous and runs on the UI thread, so the click handler waits for
            // the server reply.
            if (service.GetJsonData(req, out rsp, true))
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(promptMeg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                // Two refresh messages go out, one for general resource views and one for the
                // cloud-disk list, so both reload after the delete.
                imsg.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                imsg.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
            }
            else
            {
                // On failure a message appears only when the server returned a result object; a
                // transport failure with no response shows nothing.
                if (rsp != null && rsp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(rsp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                }
            }
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement sender1 = sender as FrameworkElement;
            // Converts the bound cloud resource into the resource model and then into a
            // ResourceInfo, which is the payload the download task expects.
            JsonModel.MyCloudDisk.QueryCloudResource.Resource item = sender1.DataContext as JsonModel.MyCloudDisk.QueryCloudResource.Resource;
            MyCloudResourceConverterService convert = new MyCloudResourceConverterService();
            resource r = convert.CloudResourceConverterToResource(item);
            var converter = new ResourceConverter();
            ResourceInfo info = converter.Convert(r);
            // For resourcesType "2" the converter's URI and type are replaced by ones built from
            // wordPath and fileId, so the download targets that file; other types keep the
            // converted values.
            if ("2".Equals(r.resourcesType))
            {
                var typeInfo = new ResourceTypeInfo
                {
                    FileExtension = FileUtils.GetFileExt(r.wordPath),
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(FileUtils.GetFileExt(r.wordPath))
                };
                // Uri and RemoteUri get the same server address.
                info.UriInfo.Uri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(r.wordPath, r.fileId);
                info.UriInfo.RemoteUri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(r.wordPath, r.fileId);
                info.TypeInfo = typeInfo;
            }
            var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Queues the download by broadcasting the info; this view does not wait for or track
            // the download.
            imsg.NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, info);
        }

        /// <summary>
        /// 删除资源从收藏夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelCollection_OnClick(object sender, RoutedEventArgs e)
        {
            // Works only for rows bound to a Resource; anything else is ignored.
            Resource item = (sender as FrameworkElement).DataContext as Resource;
            if (item == null) return;

            // The favorite request is reused with isFavorite "0" to take the item out of
            // favorites, keyed by the resource's contentNo and catalog id.
            AddFavoriteItemReq req = new AddFavoriteItemReq();
            req.isFavorite = "0";
            req.chapterId = item.catalogId;
            req.favoriteitemlist.Add(new Favoriteitem
            {
                objectcode = item.contentNo,
                objecttype = "3",
                directoryId = "-1",
                subContentType = item.subContentType
            });
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>();
            AddFavoriteItemResp resp;
            string errorMessage;
            // A synchronous call; the out error text is what the failure popup shows as both
            // message and title.
            if (service.GetJsonData(req, out resp, out errorMessage, true))
            {
                // The same two refresh messages as after a delete, so lists drop the unfavorited
                // item.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK);
                MsgBoxService.ShowPopupMsg("资源已取消收藏");
            }
            else
            {
                MsgBoxService.ShowPopupMsg(errorMessage, errorMessage, MessageImage.Popup, false);
            }
        }


        private void CloudDiskResourceListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // ClickCount above 1 limits the preview to double clicks even though the handler also
            // receives single-click events.
            if (e.ClickCount > 1)
            {
                // A double click that lands on a split button is left to that button and does not
                // open a preview.
                if (e.OriginalSource.GetType() == typeof(AiSplitButton)) return;
                FrameworkElement sender1 = sender as FrameworkElement;
              
                JsonModel.MyCloudDisk.QueryCloudResource.Resource item = sender1.DataContext as JsonModel.MyCloudDisk.QueryCloudResource.Resource;
                MyCloudResourceConverterService convert = new MyCloudResourceConverterService();
                var resource = convert.CloudResourceConverterToResource(item);
                // Returns when conversion yields no resource, e.g. when the row was not bound to a
                // cloud resource.
                if (resource == null) return;
                PlayerFactory.GetResourceLoader(resource, ResourceEnvironment.LessonResFlow_RESEnvironment_Type, ResourceShowType.Preview, null, ResourceFlowEnum.CloudResource).ShowAsDialog(Window.GetWindow(this), ResourceJoint.ResourceJoint_List, ResourceLevel.Nothing, true);
            }
        }

        /// <summary>
        /// The scroll view asks for more rows; this only broadcasts a request, and whoever handles
        /// MSG_REFRESHMYCLOUDDISKMORE appends the next page.
        /// </summary>
        private void sv_OnEventPaging(EventShowMoreArg e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE);
        }


        /// <summary>
        /// A drag starts only when the gate flag is set, the left button is held, the event did not
        /// come from a button, and both visibility properties are Visible.
        /// </summary>
        private void ResourceListBox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!isAllowDrag) return;
            var el = sender as ResourceListBoxItem;
            if (el == null) return;
            Object oSource = e.Source;
            if (e.LeftButton == MouseButtonState.Pressed && !(oSource is AiSplitButton) && !(oSource is AiButton) && AiReMoveVisibility == Visibility.Visible && AiOperationVisibility == Visibility.Visible)
            {
                // DoDragDrop blocks until the drop ends; the payload is the row's DataContext,
                // which the drop handlers read back with GetData(typeof(Resource)).
                DragDrop.DoDragDrop(el, el.DataContext, DragDropEffects.Move);
            }
        }

        private void ResourceListBox_DragOver(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Auto-scrolls while dragging near an edge: with ActualHeight 400, a pointer at Y 380 is
        /// 20 from the bottom, so the view moves down 25; at Y 10 it moves up 25.
        /// </summary>
        private void lbCatalogList_DragOver(object sender, DragEventArgs e)
        {
            var content = scrollView;
            Point pos = e.GetPosition(scrollView);
            if (content.ActualHeight - pos.Y <= 30)
            {
                content._inScrollViewer.ScrollToVerticalOffset(content._inScrollViewer.VerticalOffset + 25);
            }
            // Math.Abs also treats pointer positions up to 30 pixels above the top edge as the top
            // band.
            if (Math.Abs(pos.Y) <= 30)
            {
                content._inScrollViewer.ScrollToVerticalOffset(content._inScrollViewer.VerticalOffset - 25);
            }
        }

        /// <summary>
        /// Runs when the inline name editor submits; a folder with a non-empty folderId is renamed,
        /// and one without an id is created with the typed name.
        /// </summary>
        private void AiPlainTextBox_OnEditSubmitEvent(AiPlainTextBox sender)
        {
            IsEdit = false;
            Folder item = ((FrameworkElement)sender).DataContext as Folder;
            if (item == null) return;
            //修改
            if (item.folderId != "" && item.folderId != null)
            {
                UpdateFolderReq req = new UpdateFolderReq();
                req.folderId = item.folderId;
                // The text is read from the editor itself, since the bound Folder has not been
                // updated with the new name at this point.
                req.folderName = ((TextBox)sender).Text;
                var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<UpdateFolderReq, UpdateFolderResp>();
                // Asynchronous call; the callback checks both transport success and resultCode 0
                // before asking the list to reload.
                service.GetJsonData(req, (b, resp, arg3) =>
                {
                    if (b && resp != null && resp.serverResult.resultCode == 0)
                    {
                        var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        // The notification runs on the UI thread because listeners rebuild bound
                        // collections.
                        DispatcherUtils.Invoke(()=>imsg.NotifyColleagues(CloudDiskMsg.MSG_RESOURCELIST));
                    }
                },true);
            }
            else //添加
            {
                AddFolderReq req = new AddFolderReq();
                req.folderName = ((TextBox)sender).Text;
                // A new folder is placed under the current courseware's catalogId, not the lesson
                // package's.
                req.chapterId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<AddFolderReq, AddFolderResp>();
                service.GetJsonData(req, (b, resp, arg3) =>
                {
                  
                    if (b && resp != null && resp.serverResult.resultCode == 0)
                    {
                        var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        DispatcherUtils.Invoke(() => imsg.NotifyColleagues(CloudDiskMsg.MSG_RESOURCELIST));
                    }
                },true);
            }
        }

        /// <summary>
        /// Puts the row's name editor into edit mode; the editor is found by name in the button's
        /// parent StackPanel, so the button and a PTBName editor must share that panel.
        /// </summary>
        private void BtnEditName_Click(object sender, RoutedEventArgs e)
        {
            AiButton btn = sender as AiButton;
            if (btn == null) return;
            StackPanel sp = btn.Parent as StackPanel;
            if (sp == null) return;
            AiPlainTextBox apb = sp.FindName("PTBName") as RalmeNix.UIResources.Controls.AiPlainTextBox;
            if (apb == null) return;
            apb.EditModel = true;
        }

        /// <summary>
        /// The up button passes true as bDnClick, which sends active "0" and moves the item toward
        /// index 0 after the server accepts.
        /// </summary>
        private void Resource_OnClickUp(object sender, RoutedEventArgs e)
        {
            Resource_clickChange(sender, true);
        }

        /// <summary>
        /// The down button leaves bDnClick false, sending active "1" and moving the item toward the
        /// end.
        /// </summary>
        private void Resource_OnClickDn(object sender, RoutedEventArgs e)
        {
            Resource_clickChange(sender);
        }

        private void UpFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            Resource_clickChange(sender, true, true);
        }

        private void DownFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            Resource_clickChange(sender, false, true);
        }

        /// <summary>
        /// Shared reorder path: folders send type "1" with folderId and resources send type "0"
        /// with resourceId, both scoped to the current lesson package catalog. The local list named
        /// in the button's Tag changes only after the server returns resultCode 0.
        /// </summary>
        private void Resource_clickChange(object sender, bool bDnClick = false, bool isFolder = false)
        {
            var btn = sender as AiButton;
            if (isFolder)
            {
                Folder data = btn.DataContext as Folder;
                if (data == null) return;

                CloudDiskSortReq req = new CloudDiskSortReq();
                if (bDnClick)
                    req.active = "0";
                else
                    req.active = "1";
                req.type = "1";
                req.resourceId = data.folderId;
                req.chapterId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                var service =
                    BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService<CloudDiskSortReq, CloudDiskSortResp>();
                service.GetJsonData(req, (b, resp, arg3) =>
                {
                    //目录排序
                    if (b && resp != null && resp.serverResult.resultCode == 0)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // The button's Tag must hold the folder collection bound to the list;
                            // otherwise the local order is left alone and only the server order
                            // changes.
                            var folders = btn.Tag as ObservableCollection<Folder>;
                            if (folders == null) return;
                            for (int i = 0; i < folders.Count; i++)
                            {
                                if (data.folderId == folders[i].folderId)
                                {
                                    // Moving up, e.g. folder at index 2 with folderSort "3" and
                                    // index 1 with "2": Move(2,1) puts it at index 1, then the
                                    // swap gives it "2" and the neighbor "3", so sort values stay
                                    // tied to positions.
                                    if (bDnClick) 
                                    {
                                        folders.Move(i, i - 1);
                                        var sortdown = folders[i-1].folderSort;
                                        folders[i-1].folderSort = folders[i].folderSort;
                                        folders[i].folderSort = sortdown;
                                    }
                                    else
                                    {
                                        // Moving down mirrors this: Move(i, i+1), then the sort
                                        // values at i and i+1 are swapped back so each position
                                        // keeps its original value.
                                        folders.Move(i, i + 1);
                                        var sortup = folders[i + 1].folderSort;
                                        folders[i + 1].folderSort = folders[i].folderSort;
                                        folders[i].folderSort = sortup;
                                    }
                                    // Stops at the first match, so each click moves one item by
                                    // exactly one place.
                                    return;
                                }
                            }
                        });
                    }
                }, true);
            }
            else
            {
                Resource data = btn.DataContext as Resource;
                if (data == null) return;

                CloudDiskSortReq req = new CloudDiskSortReq();
                if (bDnClick)
                    req.active = "0";
                else
                    req.active = "1";
                req.type = "0";
                req.resourceId = data.resourceId;
                req.chapterId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                var service =
                    BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService<CloudDiskSortReq, CloudDiskSortResp>();
                service.GetJsonData(req, (b, resp, arg3) =>
                {
                    //资源排序
                    if (b && resp != null && resp.serverResult.resultCode == 0)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // Same local reorder for resources, using the collection from the
                            // button's Tag and the sort field instead of folderSort.
                            var resources = btn.Tag as ObservableCollection<Resource>;
                            if (resources == null) return;
                            for (int i = 0; i < resources.Count; i++)
                            {
                                if (data.resourceId == resources[i].resourceId)
                                {
                                    if (bDnClick) 
                                    {
                                        resources.Move(i, i - 1);
                                        var sort = resources[i - 1].sort;
                                        resources[i - 1].sort = resources[i].sort;
                                        resources[i].sort = sort;
                                    }
                                    else
                                    {
                                        resources.Move(i, i + 1);
                                        var sort = resources[i + 1].sort;
                                        resources[i + 1].sort = resources[i].sort;
                                        resources[i].sort = sort;
                                    }
                                    return;
                                }
                            }
                        });
                    }
                }, true);
            }
        }

        /// <summary>
        /// Deletes the folder with no confirmation dialog, and only asks the list to reload after
        /// the server reports resultCode 0.
        /// </summary>
        private void BtnDeleteFolder_Click(object sender, RoutedEventArgs e)
        {
            AiButton btn = sender as AiButton;
            Folder data = btn.DataContext as Folder;
            if (data == null) return;

            DeleteFolderReq req = new DeleteFolderReq();
            req.folderId = data.folderId;
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<DeleteFolderReq, DeleteFolderResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (b && resp != null && resp.serverResult.resultCode == 0)
                {
                    var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    imsg.NotifyColleagues(CloudDiskMsg.MSG_RESOURCELIST);
                }
            }, true);
        }

        /// <summary>
        /// Drop onto a resource row: the dragged resource moves into that row's folder at that
        /// row's sort position.
        /// </summary>
        private void OnEndDropResource(object sender, System.Windows.DragEventArgs e)
        {
            // Marked handled first so the drop does not bubble to the folder border or catalog
            // list handlers, which would issue a second move.
            e.Handled = true;
            var dataobject = e.Data.GetData(typeof(Resource));
            if (dataobject == null) return;
            Resource resource = dataobject as Resource;
            if (resource == null) return;

            ResourceListBoxItem listboxitem = sender as ResourceListBoxItem;
            Resource item = listboxitem.DataContext as Resource;
            if (item == null) return;

            MoveResourceReq req = new MoveResourceReq();
            req.folderId = resource.folderId;
            req.resourcesId = resource.resourceId;
            req.targetFolder = item.folderId;
            // targetPosition is the target row's sort value, e.g. dropping onto a row with sort
            // "4" asks the server to place the resource at "4".
            req.targetPosition = item.sort;

            // Dropping a resource onto itself, same folder and same sort, sends nothing.
            if (item.sort.Equals(resource.sort) && item.folderId.Equals(resource.folderId)) return;
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<MoveResourceReq, MoveResourceResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (b && resp != null)
                {
                    if (resp.serverResult.resultCode == 0)
                    {
                        DispatcherUtils.Invoke(()=> 
                        {
                            // Both affected folders are refreshed, with the id listed once when
                            // source and target folder are the same.
                            List<string> lst = new List<string>();
                            lst.Add(resource.folderId);
                            if (!lst.Contains(item.folderId))
                                lst.Add(item.folderId);
                            var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                            imsg.NotifyColleagues(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, lst);
                        });
                    }
                    else if (resp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.LimitExceeded)
                    {
                        DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_MaxFolderHaveResource"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne));
                        //资源已满
                    }
                }
            }, true);
        }

        /// <summary>
        /// Drop onto a folder header: the resource moves to position "0" of that folder.
        /// </summary>
        private void Border_DropFolder(object sender, DragEventArgs e)
        {
            e.Handled = true;
            var dataobject = e.Data.GetData(typeof(Resource));
            if (dataobject == null) return;
            Resource resource = dataobject as Resource;
            if (resource == null) return;

            var border = sender as Border;
            Folder item = border.DataContext as Folder;
            if (item == null) return;
            // The 50-item limit is checked only when moving into another folder; a drop back into
            // its own folder skips the count check.
            if(resource.folderId!=item.folderId)
            {
                // folderTotal is a string parsed here, e.g. "50" blocks the move and shows the
                // folder-full message.
                if(int.Parse(item.folderTotal) >= 50)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_MaxFolderHaveResource"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne));
                    return;
                }
            }
                
            MoveResourceReq req = new MoveResourceReq();
            req.folderId = resource.folderId;
            req.resourcesId = resource.resourceId;
            req.targetFolder = item.folderId;
            req.targetPosition = "0";

            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<MoveResourceReq, MoveResourceResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (b && resp != null && resp.serverResult.resultCode == 0)
                {
                    DispatcherUtils.Invoke(()=> 
                    {
                        // Source and target ids are both sent, even when they are the same folder.
                        List<string> lst = new List<string>();
                        lst.Add(resource.folderId);
                        lst.Add(item.folderId);
                        var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        imsg.NotifyColleagues(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, lst);
                    });
                }
            }, true);
        }

        /// <summary>
        /// Loads the first 50 resources of the checked folder synchronously and binds them to its
        /// ResourceList.
        /// </summary>
        private void cbCatalogName_Checked(object sender, RoutedEventArgs e)
        {
            var item = sender as ToggleButton;
            Folder data = item.DataContext as Folder;
            QueryCloudResourceReq reqRes = new QueryCloudResourceReq();
            reqRes.folderId = data.folderId;
            reqRes.isQueryFolder = "0";
            reqRes.lessonId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
            reqRes.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
            reqRes.requestType = "1";
            reqRes.operationType = "4";
            reqRes.resourceType = "all";
            // A set CurLessonUserId takes priority, so another user's cloud disk can be browsed;
            // otherwise the logged-in account is used.
            if (CurLessonUserId != null)
            {
                reqRes.userid = CurLessonUserId;
            }
            else
            {
                reqRes.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            }
            // Only page 1 of 50 items is requested here.
            reqRes.pagination = new JsonModel.Public.Pagination() { numPerPage = "50", pageNo = "1" };
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            QueryCloudResourceRsp rspRes;
            if (service.GetJsonData(reqRes, out rspRes, true))
            {
                // Any non-zero resultCode leaves the folder's existing list untouched.
                if (rspRes.serverResult.resultCode == 0)
                {
                    if (data.ResourceList == null)
                        data.ResourceList = new ObservableCollection<Resource>(rspRes.resourceList);
                    else
                    {
                        // The old collection is cleared before being replaced, so anything still
                        // bound to it also shows empty rather than stale rows.
                        data.ResourceList.Clear();
                        data.ResourceList = new ObservableCollection<Resource>(rspRes.resourceList);
                    }
                }
            }
        }

        /// <summary>
        /// Drop on the catalog list background: the resource moves to the end of the last folder in
        /// the list.
        /// </summary>
        private void lbCatalogList_Drop(object sender, System.Windows.DragEventArgs e)
        {
            var dataobject = e.Data.GetData(typeof(Resource));
            if (dataobject == null) return;
            Resource resource = dataobject as Resource;
            if (resource == null) return;

            var catalogListItem = sender as AiListBox;
            // The list's ItemsSource must be the folder collection; the target is always its last
            // entry.
            var folders = catalogListItem.ItemsSource as ObservableCollection<Folder>;

            Folder item = folders[folders.Count - 1];
            if (item == null) return;

            if (resource.folderId != item.folderId)
            {
                // Same 50-item limit as the border drop, skipped when the resource already belongs
                // to that folder.
                if (int.Parse(item.folderTotal) >= 50)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_MaxFolderHaveResource"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyOne));
                    return;
                }
            }

            MoveResourceReq req = new MoveResourceReq();
            req.folderId = resource.folderId;
            req.resourcesId = resource.resourceId;
            req.targetFolder = item.folderId;
            // The last folder's folderTotal is used as the position, so a folder holding "12"
            // items gets the resource at position "12", after them.
            req.targetPosition = folders[folders.Count-1].folderTotal;

            var service =
                BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<MoveResourceReq, MoveResourceResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (b && resp != null && resp.serverResult.resultCode == 0)
                {
                    DispatcherUtils.Invoke(()=> 
                    {
                        List<string> lst = new List<string>();
                        lst.Add(resource.folderId);
                        lst.Add(item.folderId);
                        var imsg = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        // Both folders are refreshed so the resource leaves the source list and
                        // appears in the target list.
                        imsg.NotifyColleagues(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, lst);
                    });
                }
            }, true);
        }
    }
}
