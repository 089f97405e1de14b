/*
 * Code-behind for a class works gallery. It sends tile clicks to the view model: in select mode
 * they toggle selection, otherwise they open a work or a folder. It also handles going back to the
 * parent catalog, renaming a catalog, creating a folder, wheel paging, an upload popup and adding
 * a mind map. After a rename or a new folder, it clears and refetches the catalog tree, restores
 * the selected catalog and reloads its works. The upload popup sits in a static field, so every
 * instance shares it. Minimizing or a resource-player top change hides the popup, and only its
 * Closed handler drops the display and message subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using RalmeNix.JsonModel.WorksLibrary;
using Microsoft.Win32;
using RalmeNix.WorksLibrary.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.BusinessCommon;
using AddinService.Message;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core.Interface.Message;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using System.Windows.Threading;
using System.Windows.Markup;
using Newtonsoft.Json;
using RalmeNix.UIResources.Language;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.WorksLibrary.ViewModel;
using RalmeNix.JsonModel.WorksLibrary.reNameClassPictureCatalog;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// ClassWorksView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassWorksView : UserControl
    {
        /// <summary>
        /// Typed view of DataContext; the getter returns null whenever DataContext holds anything
        /// other than a ClassWorksViewModel.
        /// </summary>
        public ClassWorksViewModel ViewModel
        {
            get { return DataContext as ClassWorksViewModel; }
            set { DataContext = value; }
        }


        public ClassWorksView()
        {
            InitializeComponent();
            // A view model is created here only when none was inherited or supplied before
            // construction.
            if (null == ViewModel)
            {
                ViewModel = new ClassWorksViewModel(null);
                DataContext = ViewModel;
            }
            this.Loaded += new RoutedEventHandler(ClassWorksView_Loaded);
            this.Unloaded += new RoutedEventHandler(ClassWorksView_Unloaded);
        }

        void ClassWorksView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unregisters the view model, and the Loaded handler does nothing, so a
            // reload of this control does not register it again.
            this.ViewModel.UnRegister();
        }

        private void ClassWorksView_Loaded(object sender, RoutedEventArgs e)
        {
             if (null != ViewModel)
             {
             }
            
        }


        /// <summary>
        /// In select mode a click toggles the tile's selection; outside select mode this handler
        /// changes nothing.
        /// </summary>
        private void WorkSnaprControl_CheckedAction(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as ClassWorkItem;
            if (null == item) return;
            if (ViewModel.OnSelectMode)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        private void WorkSnaprControl_WorkCheckAction(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as ClassWorkItem;
            if (null == item) return;

            if (ViewModel.OnSelectMode)
            {
                // In select mode only items whose isDefault is null, or is "0" with a CatalogType
                // other than "3", can be toggled; every other item ignores the click.
                if (null == item.isDefault || (item.isDefault.Equals("0") && !item.CatalogType.Equals("3")))
                    item.IsSelected = !item.IsSelected;
            }
            else
            {
                // Outside select mode, a work opens through WorksEvaluateCommand; a catalog clears
                // the current conditions first and then opens as a folder.
                if (!item.IsCatalog)
                    ViewModel.WorksEvaluateCommand.Execute(item);
                else
                {
                    ViewModel.ClearCondition();
                    ViewModel.OpenFolder(item);
                    
                }
            }
        }

        private void SortControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            SortPopup.IsOpen = false;
        }

        private void SortControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            SortPopup.IsOpen = false;
        }

        private void BtnSort_Click(object sender, RoutedEventArgs e)
        {
            SortPopup.IsOpen = true;
        }

        private void WorkSnaprControl_RecommendAction(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as ClassWorkItem;
            if (null == item) return;
            ViewModel.SetPictureRecommend(item);
        }

        private void WorkSnaprControl_EvaluateAction(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as ClassWorkItem;
            if (null == item) return;
            ViewModel.SelfLikeClickStatusChange(item);
        }

        private void WorkSnaprControl_PushAction(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as ClassWorkItem;
            if (null == item) return;
            ViewModel.PushworksCommand.Execute(item);
        }

        private void LstClassWorksLib_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Paging fires only when the scroller is within 0.1 of its bottom and the wheel turns
            // downward (negative Delta). For example, ScrollableHeight 800 and VerticalOffset
            // 799.95 leave 0.05, which triggers. Marking the event handled stops the wheel from
            // also scrolling the list.
            if (scollLoad.ScrollableHeight - scollLoad.VerticalOffset < 0.1 && e.Delta < 0)
            {
                ViewModel.PagEndAction();
                e.Handled = true;
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {

            ViewModel.ClearCondition();
            // When the current catalog has no parent, SetSelectAndGathered runs with the current
            // selection before SelectCatalog becomes null, and the reload then receives null.
            ClassGalleryLevelInfo pid = ViewModel.FindParentCatalog(ViewModel.ClassGalleryLevelInfoList);
            if (pid == null)
                ViewModel.SetSelectAndGathered(ViewModel.ClassGalleryLevelInfoList, ViewModel.SelectCatalog);
            ViewModel.SelectCatalog = pid;
            ViewModel.ReloadClassWorks(ViewModel.SelectCatalog,true);
           

        }

        private void AiPlainTextBox_OnEditSubmitEvent(AiPlainTextBox sender)
        {
            if (null == sender)
                return;
            // The rename request carries catalogType "1", the current catalog id and the current
            // class id.
            ReNameClassPictureCatalogReq reNameReq = new ReNameClassPictureCatalogReq();
            reNameReq.catalogName = sender.Text;
            reNameReq.catalogId = ViewModel.CatalogId;
            reNameReq.catalogType = "1";
            reNameReq.classId = ViewModel.CurrentClass.classId;
            ReNameClassPictureCatalogResp reNameResp;
            IService<ReNameClassPictureCatalogReq, ReNameClassPictureCatalogResp> reNameConnect = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ReNameClassPictureCatalogReq, ReNameClassPictureCatalogResp>();
            string msg;
            bool success = reNameConnect.GetJsonData(reNameReq, out reNameResp, out msg, true);
            // The selected catalog is kept before the tree is cleared and refetched, so that the
            // same object, now holding the new name, is reselected and reloaded.
            ClassGalleryLevelInfo curReName = ViewModel.SelectCatalog;
            if (success)
            {

                curReName.Name = reNameReq.catalogName;
                ViewModel.ClassGalleryLevelInfoList.Clear();
                ViewModel.GetClassCatalog();
                ViewModel.SelectCatalog = curReName;
                ViewModel.ReloadClassWorks(ViewModel.SelectCatalog, true);
            }
            else
            {
                // A nonzero server result code is reported as a duplicate name, and catalogName
                // reverts to the catalog's unchanged name.
                if (0 != reNameResp.serverResult.resultCode)
                {
                    ViewModel.ShowMsg("已有相同名称的目录，请重新输入");
                    ViewModel.catalogName = curReName.Name;
                }
            }
        }

     

        private void addFile_Click(object sender, RoutedEventArgs e)
        {
            NewFolderToWorksLibView win = new NewFolderToWorksLibView();
            // New folder names are limited to 15 characters.
            win.SetMaxLength(15);
            NewFolderToWorksLibView.NewFolderResult result = win.ShowDialog(true, ViewModel.SelectCatalog, ViewModel.catalogName, ViewModel.CatalogId, ViewModel.CurrentClass.classId);

            // Only a confirmed dialog refreshes. The refresh follows the rename path: keep the
            // selection, clear and refetch the tree, restore the selection and reload.
            if (result.Status == NewFolderToWorksLibView.NewFolderStatus.Confirm)
            {
                ClassGalleryLevelInfo curReName = ViewModel.SelectCatalog;
                ViewModel.ClassGalleryLevelInfoList.Clear();
                ViewModel.GetClassCatalog();
                ViewModel.SelectCatalog = curReName;
                ViewModel.ReloadClassWorks(ViewModel.SelectCatalog, true);
            }
        }

        private void select_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSelectMode = true;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSelectMode = false;
        }

        //!<上传作品
        private void upLoad_Click(object sender, RoutedEventArgs e)
        {
            // An existing popup, even a hidden one, is shown again rather than rebuilt, because
            // the static field outlives both hiding and instances of this view.
            if (null != _insertWin)
            {
                _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _insertWin.Show();
                // After a display settings change, cycling the window state through Maximized and
                // back to Normal makes the window lay itself out again for the new display; the
                // flag is cleared so this happens once.
                if (_isDisplayChanded)
                {
                    _isDisplayChanded = false;
                    _insertWin.WindowState = WindowState.Maximized;
                    _insertWin.WindowState = WindowState.Normal;
                }
                _insertWin.Activate();
                _insertWin.UpdateLayout();
            }
            else
            {
                IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
                // Unregistering before registering leaves this view with a single
                // MSG_TOPWINCHANGING subscription.
                service.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);
                service.GetMessanger().Register(ResourcePlayerMsg.MSG_TOPWINCHANGING, ResourceSceneChange, this);

                _isDisplayChanded = false;
                // This subscription is removed in _insertWin_Closed; the new delegate there
                // compares equal because it has the same target and method.
                Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
                Thickness margin = new Thickness(0, 0, 0, 0);
                // The upload content is tied to the selected catalog's Id, so SelectCatalog must
                // be non-null when uploading.
                var content = ResourceCenterFactory.ResourceCenterService.GetUploadWorksView(true, ViewModel.SelectCatalog.Id);
                Size size = new Size(content.Width, content.Height);

                _insertWin = new AiPopWin(Application.Current.MainWindow, content, size, margin, RalmeNix.WorksLibrary.Language.LanguageFactory.LanguageKeys.WorksLibrary_UploadWorks, true, false, false, false, true, true, "UpLoadResource");
                _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _insertWin.OnMinimized+=new AiPopWin.MinimizedEvent(_insertWin_OnMinimized);
                _insertWin.Closed += new EventHandler(_insertWin_Closed);
                _insertWin.Show();
            }
        }

        /// <summary>
        /// Minimizing hides the popup instead of closing it, so _insertWin stays set and the next
        /// upload click shows it again; colleagues are told the upload view is hidden.
        /// </summary>
        private void _insertWin_OnMinimized(object sender, RoutedEventArgs e)
        {
           var messanger =  CoreFactory.GetInstance().GetMessangerService().GetMessanger();
           messanger.NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
           _insertWin.Hide();
        }

        /// <summary>
        /// 资源播放器窗口被切换到顶层
        /// </summary>
        private void ResourceSceneChange()
        {
            //如果“插入”窗口已经存在，刷新窗体的活动状态（显示最上层的时候才设置）
            if (null != _insertWin)
            {
                // Only a visible popup is hidden and announced; an already hidden one is left as
                // it is.
                if (_insertWin.Visibility == Visibility.Visible)
                {
                    _insertWin.Activate();
                    _insertWin.Focus();
                    //隐藏窗口
                    _insertWin.Hide();
                    //通知界面部分，不要受到影响
                    var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    messanger.NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
                }
            }
        }

        private void _insertWin_Closed(object sender, EventArgs e)
        {

            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            //取消消息监听
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            service.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);
            // Clearing the shared field makes the next upload click build a new popup.
            _insertWin = null;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // The flag is read and reset the next time upLoad_Click shows the existing popup.
            _isDisplayChanded = true;
        }

        private static AiPopWin _insertWin;
        private bool _isDisplayChanded;

        /// <summary>
        /// 新建思维导图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addMind_Click(object sender, RoutedEventArgs e)
        {

            // This resource type, together with the key "WorksLibraryMindMapEdit", selects the
            // loader for the mind-map editor dialog.
            ResourceMetaType type = new ResourceMetaType
            {
                TypeHot = HotType.HotControl,
                UageEnvironment = ResourceEnvironment.tool,
                ShowType = ResourceShowType.CommonView

            };

            var window = VisualTreeUtils.GetAncestor<Window>(this);

            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();



            // Registration happens before the dialog opens, so the editor's add message reaches
            // this view; the handler removes the registration on its first call.
            messanger.Register<object>(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, OnAddMindMapToWorksLibrary, this);


            PlayerFactory.GetResourceLoader(type, "WorksLibraryMindMapEdit").ShowAsDialog(window, ResourceJoint.TopLevel, ResourceLevel.High, true);

           
        }
        private void OnAddMindMapToWorksLibrary(Object obj)
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first means one editor session is handled at most once, even when the
            // payload turns out invalid.
            messanger.UnRegister(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, this);

            if (null == obj) return;

            var thumbPaths = obj as List<string>;

            // The payload must be a list of at least four strings in the order picture URL,
            // snapshot URL, file MD5 and file name; any further items are ignored.
            if (null == thumbPaths || thumbPaths.Count < 4) return;


            string picUrl = thumbPaths[0];
            string snapshotUrl = thumbPaths[1];
            string fileMd5 = thumbPaths[2];

            string fileName = thumbPaths[3];

            SavePictureReq savePictureReq = new SavePictureReq();
            PictureInfo pictureInfo = new PictureInfo();
            pictureInfo.pictureCatalogList = new List<PicCatalog>();
            // The picture is filed under the selected catalog with the file name as its name, and
            // resourceType is "2".
            pictureInfo.pictureCatalogList.Add(new PicCatalog() { catalogId = ViewModel.SelectCatalog.Id, picName = fileName });
            pictureInfo.resourceType = "2";

            // The creator fields stay unset when there is no logged-in user or user info.
            if (null != ContextService.AddInDataCtx.CurrentLoginUser && null != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo)
            {
                pictureInfo.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                pictureInfo.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
            }
            
            pictureInfo.fileMd5 = fileMd5;
            pictureInfo.picUrl = picUrl;
            pictureInfo.snapshotUrl = snapshotUrl;
            savePictureReq.pictureInfo = pictureInfo;
            IService<SavePictureReq, SavePictureResp> savePictureConnect = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureReq, SavePictureResp>();
            SavePictureResp savePictureResp;
            // On success the works reload with a null catalog; on failure the server's result
            // message is shown.
            if (savePictureConnect.GetJsonData(savePictureReq, out savePictureResp, true))
            {
                //>更新选择
                ViewModel.ReloadClassWorks(null, true);
            }
            else
            {
                ViewModel.ShowMsg(savePictureResp.serverResult.resultMessage);
            }
        }
    }
}
