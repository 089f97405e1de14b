/*
 * A WPF control shows one work from the works library, with a picture list, previous/next
 * navigation, and like, delete, rename, edit and push actions, while most state lives in
 * WorksEvaluateViewModel. The resource constructor builds the view model and hands it the resource
 * info. Loaded subscribes to fullscreen toggle messages and loads data, and Unloaded disposes the
 * view model. Editing opens an editor dialog after registering a message handler that unregisters
 * itself on its first call and then submits the changed picture through a JSON data service.
 * Closing either closes the host window or raises CloseEvent, then broadcasts a refresh message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CustomControls.Args;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.modifyClassPicture;
using RalmeNix.JsonModel.WorksLibrary.privateSubmitPic;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.ViewModel;
using PictureInfo = RalmeNix.JsonModel.WorksLibrary.PictureInfo;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// 数字资源-习作库-作品详情
    /// </summary>
    [ResourceContract(TypeHot = HotType.WorksLibrary,
        UsageEnvironment = ResourceEnvironment.ResourceLibrary,
        ShowType = ResourceShowType.Normal)]
    public partial class WorkEvaluateDetail : UserControl, IResourceView
    {
        /// <summary>
        /// Debounce flag for the like button. A click sets it and a one-shot 500 ms timer clears
        /// it, so further clicks inside that window are ignored.
        /// </summary>
        private bool _clickStatus = false;
        /// <summary>
        /// Backed by DataContext. The getter yields null when DataContext is not a
        /// WorksEvaluateViewModel, which is why several handlers check for null.
        /// </summary>
        public WorksEvaluateViewModel ViewModel
        {
            get { return DataContext as WorksEvaluateViewModel; }
            set { DataContext = value; }
        }
        public WorkEvaluateDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any stale toggle subscription is dropped first. The view model is created only if
        /// InitializeComponent left DataContext empty. The window service is set so dialogs opened
        /// from the view model can be owned. Data loading waits for Loaded.
        /// </summary>
        public WorkEvaluateDetail(ResourceInfo resourceInfo)
        {
            UnRegisterMsg();
            InitializeComponent();
            ViewModel ??= new WorksEvaluateViewModel();
            ViewModel.OwnWindowService = new GetOwnWindowService(this);
            ViewModel.SetResourceInfo(resourceInfo);
            Loaded += WorkEvaluateDetail_Loaded;
            Unloaded += WorkEvaluateDetail_Unloaded;
        }

        /// <summary>
        /// The ??= guarantees Dispose is called on a non-null instance.
        /// </summary>
        private void WorkEvaluateDetail_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel ??= new WorksEvaluateViewModel();
            ViewModel.Dispose();
        }

        /// <summary>
        /// Subscribing here rather than in the constructor means a control that is unloaded and
        /// then loaded again subscribes again before its data is reloaded.
        /// </summary>
        private void WorkEvaluateDetail_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterMsg();
            ViewModel?.InitializeData();
        }
        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterMsg()
        {
            var messager= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering before registering leaves at most one toggle handler for this control,
            // even if Loaded fires several times.
            messager.UnRegister(WorksLibraryMsg.MSG_RESULT_PICTURE_TOGGLE,this);
            messager.Register<RoutedPropertyChangedEventArgs<PictureViewStateChangedEventArgs>>(
                WorksLibraryMsg.MSG_RESULT_PICTURE_TOGGLE, ViewVisibilityCallBack, this);
        }

        private void UnRegisterMsg()
        {
            var messager= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(WorksLibraryMsg.MSG_RESULT_PICTURE_TOGGLE,this);
        }
        /// <summary>
        /// 消息回调
        /// </summary>
        /// <param name="obj"></param>
        private void ViewVisibilityCallBack(RoutedPropertyChangedEventArgs<PictureViewStateChangedEventArgs> obj)
        {
            // Controls are collapsed while the picture view is fullscreen and visible otherwise. A
            // null NewValue or a missing view model leaves visibility unchanged.
            DispatcherUtils.Invoke(new Action(() =>
            {
                var objToggle = obj.NewValue;
                if (objToggle != null)
                {
                    if (ViewModel != null)
                    {
                        if (objToggle.IsFullscreen)
                        {
                            ViewModel.ControlVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            ViewModel.ControlVisibility = Visibility.Visible;
                        }
                    }
                }
            }));

        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // In the resource library the view lives in its own window, which is closed here. In
            // any other environment the host is told through CloseEvent.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ResourceLibrary)
            {
                Window win = Window.GetWindow(this);
                if (win != null)
                {
                    win.Close();
                }
            }
            else
            {
                CloseEvent?.Invoke(this);
            }

            // This broadcast runs in both branches, including when BtnDel_Click calls this method
            // with null arguments after a delete.
            IMessangerService msgService;
            msgService = CoreFactory.GetInstance().GetMessangerService();
            msgService.GetMessanger().NotifyColleagues(WorksLibraryMsg.MSG_RefleshMsg);
        }

        private void LstPics_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                // A null selection, for example while the list is being cleared, returns early so
                // neither ScrollIntoView nor the view model receives null.
                if (LstPics.SelectedItem == null) return;
                LstPics.ScrollIntoView(LstPics.SelectedItem);
                // Passes the item, its index and the current rendered size of GridImage to the
                // view model.
                this.ViewModel.currentSelectPictureChanged(LstPics.SelectedItem, LstPics.SelectedIndex, GridImage.ActualWidth, GridImage.ActualHeight);
            }

        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // The view model moves the selection. Writing it back to LstPics raises
            // SelectionChanged when the item differs, which runs currentSelectPictureChanged for
            // the new picture. If the item is unchanged, for example at the end of the list, no
            // event fires.
            this.ViewModel.BtnNextPic();
            LstPics.SelectedItem = this.ViewModel.CurrentSelectPicture;

        }

        private void BtnPre_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.BtnPrePic();
            LstPics.SelectedItem = this.ViewModel.CurrentSelectPicture;

        }

        /// <summary>
        /// Raised by BtnClose_Click outside the resource library environment, so the host can
        /// remove this view itself.
        /// </summary>
        public event CloseEventHandler CloseEvent;

        private void BtnLike_Click(object sender, RoutedEventArgs e)
        {
            // Example: a click at 0 ms is handled, a click at 300 ms is dropped, and a click at
            // 600 ms is handled again.
            if(_clickStatus) return;
            _clickStatus = true;
            System.Timers.Timer time = new System.Timers.Timer(500);
            time.Elapsed += (object s, System.Timers.ElapsedEventArgs args) =>
            {
                // Elapsed runs on a thread-pool thread because no SynchronizingObject is set, so
                // only the flag is touched there. The sender check ignores events from any other
                // timer.
                if (time != s ) return;
                time.Stop();
                _clickStatus = false;
            };
            // With AutoReset off the timer fires once, and setting Enabled starts it.
            time.AutoReset = false;
            time.Enabled = true;
            ViewModel?.SelfLikeClickStatusChange();
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            // The delete request is sent only when the user answers Yes. The view then closes only
            // if the view model reports success, and closing also broadcasts the refresh message.
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_ConfirmDelete"), RalmeNix.UIResources.Enums.MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == RalmeNix.UIResources.Enums.MsgResult.Yes)
            {
                var issuccess = this.ViewModel.DelPicInfo();
                if (issuccess)
                {
                   
                        BtnClose_Click(null, null);
                   
                }
            }
        }

        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
           ViewModel.SetPictureRecommend();
        }

        private void BtnShowRecommend_Click(object sender, RoutedEventArgs e)
        {
            // Opens the BdDiscuss panel, which CloseDiscussOnClick collapses again.
            this.BdDiscuss.Visibility = Visibility.Visible;
        }

        private void TbShowTarget_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.LikeClickExpand = !ViewModel.LikeClickExpand;
            }
        }

        public void SetViewModel(object viewModel)
        {
            // The cast throws InvalidCastException for an object that is not a
            // WorksEvaluateViewModel, while null passes through.
            this.ViewModel = (WorksEvaluateViewModel)viewModel;
            this.DataContext = viewModel;
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void Dispose()
        {
            // Called through IResourceView and disposes the view model only when one is present.
            if (this.ViewModel != null) this.ViewModel.Dispose();
        }

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }


        private void CloseDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = Visibility.Collapsed;
        }

        private void AiPlainTextBox_OnEditSubmitEvent(AiPlainTextBox sender)
        {
            // Renaming sends the currently selected picture with picName set to the edited text.
            if (sender == null || this.ViewModel == null) return;
            var req = new ModifyClassPictureReq();
            req.pictureInfo = new PictureInfo();
            req.pictureInfo = this.ViewModel.CurrentSelectPicture;
            req.pictureInfo.picName = sender.Text;
            ModifyClassPictureResp rsp;
            var jsonService = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<ModifyClassPictureReq, ModifyClassPictureResp>();
            // On success the new name is broadcast with MSG_EDITWORKNAME. On failure the service's
            // message is shown.
            var iSsuccess = jsonService.GetJsonData(req, out rsp, out string msg, true);
            if (iSsuccess)
            {
                IMessangerService msgService;
                msgService = CoreFactory.GetInstance().GetMessangerService();
                msgService.GetMessanger().NotifyColleagues(WorksLibraryMsg.MSG_EDITWORKNAME, sender.Text);
            }
            else
            {
                this.ViewModel.ShowMsg(msg);

            }

        }

        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
           
            // The editor is chosen by fileType. A value such as "zip_mm", or any other value
            // containing "mm", opens the mind map editor named WorksLibraryMindMapEdit, while a
            // value such as "jpg" opens the picture editor. Each branch registers its reply
            // handler before showing the dialog, so a reply sent while the dialog is open is
            // caught.
            if(this.ViewModel.CurrentSelectPicture==null)return;
            ResultPicList result = CommonHelper.CoverterPicToResult(this.ViewModel.CurrentSelectPicture);
            if (result.fileType.Equals("zip_mm")||result.fileType.Contains("mm"))
            {
                var msger= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                msger.Register<object>(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, OnAddMindMapToWorksLibrary, this);
                // 加载思维导图资源
                PlayerFactory.GetResourceLoader(result, ResourceEnvironment.ResourceLibrary, ResourceShowType.Default, $"WorksLibraryMindMapEdit", ResourceFlowEnum.ResourceLibrary)
                    .ShowAsDialog(ViewModel.OwnWindowService.GetOwnWindow());
            }
            else
            {
                var msger= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                msger.Register<object>(WorksLibraryMsg.MSG_MODIFYWORKSWORD, OnModifyWorksWord, this);
                // 加载图片编辑资源
                PlayerFactory.GetResourceLoader(result, ResourceEnvironment.ResourceLibrary, ResourceShowType.Default, null, ResourceFlowEnum.ResourceLibrary)
                    .ShowAsDialog(ViewModel.OwnWindowService.GetOwnWindow());
            }
    }

        private void OnModifyWorksWord(object obj)
        {
            // The handler unregisters itself first, so it runs at most once per edit, even when
            // the payload is rejected.
            var msger= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msger.UnRegister(WorksLibraryMsg.MSG_MODIFYWORKSWORD, this);
            if (obj == null) return;
            var payload = obj as List<string>;
            // Expects a list holding at least the new picture URL and then its MD5. Any other
            // shape is ignored.
            if (payload == null || payload.Count < 2) return;
            // An MD5 equal to the current one means the picture was not changed, so nothing is
            // submitted. Otherwise the selected picture gets the new URL and MD5 and is sent as a
            // one-item list.
            if (payload[1].Equals(ViewModel.CurrentSelectPicture.fileMd5)) return;
            var req=new PrivateSubmitPicReq();
            var resp=new PrivateSubmitPicResp();
            req.pictureInfoList = new List<PictureInfo>();
            this.ViewModel.CurrentSelectPicture.picUrl = payload[0];
            this.ViewModel.CurrentSelectPicture.fileMd5 = payload[1];
            req.pictureInfoList.Add(this.ViewModel.CurrentSelectPicture);
            var jsonService = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<PrivateSubmitPicReq, PrivateSubmitPicResp>();
            var iSsuccess = jsonService.GetJsonData(req, out resp, out string msg, true);
            if (iSsuccess)
            {
                // Reassigning the same picture passes it through the CurrentSelectPicture setter
                // again. The service's message is shown on either outcome.
                this.ViewModel.CurrentSelectPicture = this.ViewModel.CurrentSelectPicture;
                this.ViewModel.ShowMsg(msg);
            }
            else
            {
                this.ViewModel.ShowMsg(msg);
            }
        }
        /// <summary>
        /// 思维导图另存
        /// </summary>
        /// <param name="obj"></param>
        private void OnAddMindMapToWorksLibrary(object obj)
        {
            // The mind map reply must hold at least four strings in the order picUrl, snapshotUrl,
            // fileMd5, name, and shorter lists are ignored. Unlike the picture path there is no
            // MD5 comparison, so every valid reply updates the selected picture and is submitted.
            var msger= CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msger.UnRegister(MindMapMsg.MSG_MINDMAP_ADDTOWORKSLIBRARY, this);
            if (obj == null) return;
            var payload = obj as List<string>;
            if (payload == null || payload.Count < 4) return;
            var picUrl = payload[0];
            var snapshotUrl = payload[1];
            var fileMd5 = payload[2];
            var name = payload[3];
            var req=new PrivateSubmitPicReq();
            var resp=new PrivateSubmitPicResp();
            req.pictureInfoList = new List<PictureInfo>();
            this.ViewModel.CurrentSelectPicture.snapshotUrl =snapshotUrl;
            this.ViewModel.CurrentSelectPicture.fileMd5 = fileMd5;
            this.ViewModel.CurrentSelectPicture.Name = name;
            this.ViewModel.CurrentSelectPicture.picUrl = picUrl;
            req.pictureInfoList.Add(this.ViewModel.CurrentSelectPicture);
            var jsonService = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<PrivateSubmitPicReq, PrivateSubmitPicResp>();
            var iSsuccess = jsonService.GetJsonData(req, out resp, out string msg, true);
            if (iSsuccess)
            {
                this.ViewModel.CurrentSelectPicture = this.ViewModel.CurrentSelectPicture;
                this.ViewModel.ShowMsg(msg);
            }
            else
            {
                this.ViewModel.ShowMsg(msg);
            }
        }

        private void BtnPush_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.PushWorks(false);
        }
    }
}
