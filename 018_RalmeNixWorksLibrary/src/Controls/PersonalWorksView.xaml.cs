/*
 * Code-behind for the personal works library view. It turns routed events from work items into
 * view-model calls: it toggles selection in select mode, opens a folder, evaluates or pushes a
 * work, and asks for the next page when the scroll reaches the bottom. Adding a folder, renaming
 * one and saving a mind map each go through a dialog or a JSON service, then rebuild the catalog
 * list while keeping the selected catalog. The upload window sits in a static field and is created
 * once. Minimizing it or a top-window change hides it, and only its Closed handler releases it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.reNameClassPictureCatalog;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using RalmeNix.WorksLibrary.ViewModel;
using RalmeNix.WorksLibrary.Language;
namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// 个人作品库界面 
    /// </summary>
    public partial class PersonalWorksView : UserControl
    {
        /// <summary>
        /// Reads and writes DataContext, so it is null whenever DataContext holds some other type.
        /// </summary>
        public PersonalWorksViewModel ViewModel
        {
            get { return DataContext as PersonalWorksViewModel; }
            set { DataContext = value; }
        }
        public PersonalWorksView()
        {
            InitializeComponent();

            // The default view model, built with a null argument, is only created when nothing set
            // DataContext during InitializeComponent. The window service lets that view model
            // reach this control's window.
            if (ViewModel == null)
            {
                ViewModel = new PersonalWorksViewModel(null);
                ViewModel.OwnWindowService = new GetOwnWindowService(this);
            }
        }

        /// <summary>
        /// In select mode a click toggles selection, but only for items whose isDefault is null or
        /// "0". Outside select mode a catalog item has the view model's conditions cleared before
        /// it is opened, and any other item goes to the evaluate command.
        /// </summary>
        private void WorkSnaprControl_WorkCheckAction(object sender, RoutedEventArgs e)
        {
            ClassWorkItem name = e.OriginalSource as ClassWorkItem;
            if (name == null) return;
            if (ViewModel.OnSelectMode)
            {
                if (name.isDefault == null || name.isDefault.Equals("0"))
                    name.IsSelected = !name.IsSelected;
            }
            else
            {
                if (name.IsCatalog)
                {
                    ViewModel.ClearCondition();
                    ViewModel.OpenFolder(name);
                }
                else
                    ViewModel.WorksEvaluateCommand.Execute(name);
            }


        }
        /// <summary>
        /// Unlike the click handler, this toggles selection without the isDefault test, and it does
        /// nothing outside select mode.
        /// </summary>
        private void WorkSnaprControl_CheckedAction(object sender, RoutedEventArgs e)
        {
            ClassWorkItem name = e.OriginalSource as ClassWorkItem;
            if (name == null) return;
            if (ViewModel.OnSelectMode)
            {
                name.IsSelected = !name.IsSelected;
            }
        }
        /// <summary>
        /// Pushing is not limited by select mode; any ClassWorkItem source is passed to the push
        /// command.
        /// </summary>
        private void WorkSnaprControl_PushAction(object sender, RoutedEventArgs e)
        {
            ClassWorkItem name = e.OriginalSource as ClassWorkItem;
            if (name == null) return;
            ViewModel.PushworksCommand.Execute(name);
        }

        /// <summary>
        /// The next page is requested only when the viewer is within 0.1 of its end and the wheel
        /// moves down (negative Delta). For example, ScrollableHeight 500 with VerticalOffset
        /// 499.95 leaves 0.05, so a downward scroll calls PagEndAction. Marking the event handled
        /// stops the bubbling wheel event there.
        /// </summary>
        private void LstClassWorksLib_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (scollLoad.ScrollableHeight - scollLoad.VerticalOffset < 0.1 && e.Delta < 0)
            {
                ViewModel.PagEndAction();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Static, so every instance of this view shares one upload window; null means none exists.
        /// </summary>
        private static AiPopWin _insertWin;
        /// <summary>
        /// Set by the display-settings handler and cleared on the next show of the existing window.
        /// </summary>
        private bool _isDisplayChanded = false;
        private void upLoad_Click(object sender, RoutedEventArgs e)
        {
            // An existing window, even a hidden one, is reused: it is recentred, shown and
            // activated instead of rebuilt.
            if (_insertWin != null)
            {      
                _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _insertWin.Show();
                // After a display change the window is switched to Maximized and back to Normal
                // before it is activated.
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
                IMessangerService ms = CoreFactory.GetInstance().GetMessangerService();
                // Any earlier MSG_TOPWINCHANGING registration for this control is removed before
                // ResourceSceneChange is registered, so repeated window creations do not stack
                // registrations.
                ms.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);
                ms.GetMessanger().Register(ResourcePlayerMsg.MSG_TOPWINCHANGING, ResourceSceneChange, this);

                _isDisplayChanded = false;
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
                Thickness thicknes = new Thickness(0, 0, 0, 0);
                // The content is built for the selected catalog, so SelectCatalog must not be null
                // here. The content's Width and Height set the window size.
                var content = ResourceCenterFactory.ResourceCenterService.GetUploadWorksView(true, ViewModel.SelectCatalog.Id);
                Size size = new Size(content.Width, content.Height);
                _insertWin = new AiPopWin(Application.Current.MainWindow, content, size, thicknes, LanguageFactory.LanguageKeys.WorksLibrary_UploadWorks, true, false, false, false, true, true, "UpLoadResource");
                _insertWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _insertWin.OnMinimized += _insertWin_OnMinimized;
                _insertWin.Closed += _insertWin_Closed;
                _insertWin.Show();
            }
        }

        /// <summary>
        /// Minimizing hides the window rather than closing it, so _insertWin and its content
        /// survive for the next upload click; colleagues are told the upload view is hidden.
        /// </summary>
        void _insertWin_OnMinimized(object sender, RoutedEventArgs e)
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
            _insertWin.Hide();
        }

        /// <summary>
        /// Runs on MSG_TOPWINCHANGING. A visible upload window is activated, focused and then
        /// hidden, and the hidden notice is sent. A hidden or missing window is left alone.
        /// </summary>
        private void ResourceSceneChange()
        {
            if (_insertWin != null)
            {
                if (_insertWin.Visibility == Visibility.Visible)
                {
                    _insertWin.Activate();
                    _insertWin.Focus();
                    _insertWin.Hide();

                    var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    messager.NotifyColleagues(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN);
                }
            }
        }

        /// <summary>
        /// The only place the window is released: it detaches the display and messenger handlers
        /// and nulls the static field, so the next upload click builds a fresh window.
        /// </summary>
        void _insertWin_Closed(object sender, System.EventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;

            IMessangerService ms = CoreFactory.GetInstance().GetMessangerService();
            ms.GetMessanger().UnRegister(ResourcePlayerMsg.MSG_TOPWINCHANGING, this);

            _insertWin = null;
        }
        void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
            _isDisplayChanded = true;
        }

        /// <summary>
        /// The new-folder dialog caps names at 15 characters. On Confirm the catalog list is
        /// cleared and refetched, and the selected catalog captured before the refresh is set back
        /// before its works reload.
        /// </summary>
        private void addFile_Click(object sender, RoutedEventArgs e)
        {
            NewFolderToWorksLibView insertWindow = new NewFolderToWorksLibView();
            insertWindow.SetMaxLength(15);
            var result = insertWindow.ShowDialog(false, ViewModel.SelectCatalog, ViewModel.catalogName, ViewModel.catalogId, null);
            if (result.Status == NewFolderToWorksLibView.NewFolderStatus.Confirm)
            {
                var levelInfo = ViewModel.SelectCatalog;
                ViewModel.PersonalGalleryLevelInfoList.Clear();
                ViewModel.GetPersonalCatalog();
                ViewModel.SelectCatalog = levelInfo;
                ViewModel.ReloadClassWorks(ViewModel.SelectCatalog, true);
            }
        }

        /// <summary>
        /// Sends a rename request with catalogType "2" for ViewModel.catalogId, using the submitted
        /// text as the new name.
        /// </summary>
        private void AiPlainTextBox_OnEditSubmitEvent(AiPlainTextBox sender)
        {
            if (sender == null) return;
            ReNameClassPictureCatalogReq req = new ReNameClassPictureCatalogReq();
            req.catalogName = sender.Text;
            req.catalogId = ViewModel.catalogId;
            req.catalogType = "2";
            JsonModel.WorksLibrary.reNameClassPictureCatalog.ReNameClassPictureCatalogResp res;
            IService<ReNameClassPictureCatalogReq, ReNameClassPictureCatalogResp> server = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ReNameClassPictureCatalogReq, ReNameClassPictureCatalogResp>();
            string reason;
            bool get = server.GetJsonData(req, out res, out reason, true);
            var levelInfo = ViewModel.SelectCatalog;
            // On success the captured catalog takes the new name, then the same refresh as adding
            // a folder runs. On failure with a nonzero resultCode, a duplicate-name message is
            // shown and catalogName goes back to the catalog's current name.
            if (get)
            {
                levelInfo.Name = req.catalogName;
                ViewModel.PersonalGalleryLevelInfoList.Clear();
                ViewModel.GetPersonalCatalog();
                ViewModel.SelectCatalog = levelInfo;
                ViewModel.ReloadClassWorks(ViewModel.SelectCatalog, true);
            }
            else
            {
                if (res.serverResult.resultCode != 0)
                {
                    ViewModel.ShowMsg("已有相同名称的目录，请重新输入");
                    ViewModel.catalogName = levelInfo.Name;
                }
            }
        }

        /// <summary>
        /// Looks up the parent of the current catalog in the tree. When none is found,
        /// SetSelectAndGathered runs on the current catalog first. SelectCatalog then takes the
        /// found value, null included, and the works reload with it.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ClearCondition();
            var parent = ViewModel.FindParentCatalog(ViewModel.PersonalGalleryLevelInfoList);
            if (parent == null)
                ViewModel.SetSelectAndGathered(ViewModel.PersonalGalleryLevelInfoList, ViewModel.SelectCatalog);
            ViewModel.SelectCatalog = parent;
            ViewModel.ReloadClassWorks(ViewModel.SelectCatalog, true);
        }

        private void select_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSelectMode = true;
        }

        /// <summary>
        /// The mind-map message handler is registered before the editor opens as a dialog over the
        /// hosting window, so a result arriving while the dialog is open reaches
        /// OnAddMindMapToWorksLibrary.
        /// </summary>
        private void addMind_Click(object sender, RoutedEventArgs e)
        {
            ResourceMetaType type = new ResourceMetaType();
            type.TypeHot = HotType.MindMap;
            type.UageEnvironment = ResourceEnvironment.classPlayer;
            type.ShowType = ResourceShowType.None;

            Window parent = VisualTreeUtils.GetAncestor<Window>(this);
            Messanger messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.Register<object>(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, OnAddMindMapToWorksLibrary, this);
            
            PlayerFactory.GetResourceLoader(type, "WorksLibraryMindMapEdit").ShowAsDialog(parent, ResourceJoint.Normal, ResourceLevel.edit, true);
        }

        /// <summary>
        /// Unregisters on the first message, whatever it holds, so each addMind click handles at
        /// most one result.
        /// </summary>
        private void OnAddMindMapToWorksLibrary(object obj)
        {
            Messanger messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messenger.UnRegister(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, this);
            if (obj == null) return;
            List<string> resultStringList = obj as List<string>;
            // The payload must be a list of at least four strings: picture URL, snapshot URL, MD5
            // and name, in that order. Anything else is dropped without a message.
            if (resultStringList == null || resultStringList.Count < 4) return;
            //保存新增的思维导图
            string picUrl = resultStringList[0];
            string snapshotUrl = resultStringList[1];
            string md5 = resultStringList[2];
            string picName = resultStringList[3];

            // The picture is saved into the selected catalog with resourceType "2"; the creator
            // fields are filled only when a logged-in user with user info exists.
            SavePictureReq req = new SavePictureReq();
            PictureInfo info = new PictureInfo();
            info.pictureCatalogList = new List<PicCatalog>() 
            { 
                new PicCatalog()
                {
                    catalogId = ViewModel.SelectCatalog.Id,
                    picName = picName
                }
            };
            info.resourceType = "2";
            if (ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                info.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                info.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
            }
            info.fileMd5 = md5;
            info.picUrl = picUrl;
            info.snapshotUrl = snapshotUrl;
            req.pictureInfo = info;

            IService<SavePictureReq, SavePictureResp> server = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SavePictureReq, SavePictureResp>();
            SavePictureResp res;
            // On success the works reload with a null catalog; on failure the server's result
            // message is shown.
            if (server.GetJsonData(req, out res, true))
            {
                ViewModel.ReloadClassWorks(null, true);
            }
            else
            {
                ViewModel.ShowMsg(res.serverResult.resultMessage);
            }
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSelectMode = false;
        }
    }
}
