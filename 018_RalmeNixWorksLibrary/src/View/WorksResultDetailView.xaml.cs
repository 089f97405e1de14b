/*
 * Code-behind for a detail view of one work result whose DataContext is expected to be a
 * WorksResultDetailViewModel. On Loaded it subscribes to messenger messages, hands the view model
 * a window service and loads data for the current result's creator; on Unloaded it drops the
 * top-layer subscription and disposes the view model. Top-layer messages pause or resume playback,
 * and picture fullscreen toggles hide or show the controls. Button handlers forward to the view
 * model, and closing broadcasts two messages before either raising CloseEvent or closing the host
 * window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CustomControls.Args;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    ///     WorksResultDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class WorksResultDetailView : IResourceClose, IDisposable
    {
        public WorksResultDetailView()
        {
            InitializeComponent();
        }

        private void WorksResultDetailView_OnLoaded(object sender, RoutedEventArgs e)
        {
            RegisterMsg();
            // The view model's CurStuResult must already be set before Loaded, because its
            // creatorId is read without a null check.
            var vm = DataContext as WorksResultDetailViewModel;
            if (vm == null)
                return;
            vm.OwnWindowService = new GetOwnWindowService(this);
            vm.LoadData(vm.CurStuResult.creatorId);
            vm.RefreshRationNum();
        }

        private void RegisterMsg()
        {
            var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each message is unregistered for this view before it is registered, so a repeated
            // Loaded re-subscribes instead of adding a second handler.
            messenger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messenger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            messenger.UnRegister(AddinService.Message.WorksLibraryMsg.MSG_RESULT_PICTURE_TOGGLE, this);
            messenger.Register<RoutedPropertyChangedEventArgs<PictureViewStateChangedEventArgs>>(
                AddinService.Message.WorksLibraryMsg.MSG_RESULT_PICTURE_TOGGLE, ViewVisibilityCallBack, this);
        }

        private void ViewVisibilityCallBack(RoutedPropertyChangedEventArgs<PictureViewStateChangedEventArgs> obj)
        {
            // Messenger callbacks are marshalled through DispatcherUtils before the bound
            // ControlVisibility property is changed.
            DispatcherUtils.Invoke(() =>
            {
                // A null NewValue or a missing view model leaves visibility unchanged; fullscreen
                // collapses the controls, and any other state shows them.
                var eventArgs = obj.NewValue;
                var vm = DataContext as WorksResultDetailViewModel;
                if (eventArgs != null && vm != null)
                {
                    //如果当前切换状态为全屏则需要关闭控件
                    if (eventArgs.IsFullscreen)
                    {
                        vm.ControlVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        vm.ControlVisibility = Visibility.Visible;
                    }
                }
            });
        }

        private void UnRegisterMsg()
        {
            var messenger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Only the top-layer subscription is removed here; the picture-toggle subscription
            // made in RegisterMsg is not touched.
            messenger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        /// <summary>
        ///     接收顶层窗体变更
        /// </summary>
        /// <param name="key"></param>
        private void TeachTopLayerChangedCallback(string key)
        {
            var vm = DataContext as WorksResultDetailViewModel;
            if (vm == null)
                return;
            // PausePlayer receives whether the key names this view, for example key "A" with Uid
            // "A" gives true and any other key gives false.
            DispatcherUtils.Invoke(() => vm.PausePlayer(Uid.Equals(key)));
        }

        private void WorksResultDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing comes before Dispose so a late top-layer message does not reach a
            // disposed view model.
            UnRegisterMsg();
            var vm = DataContext as WorksResultDetailViewModel;
            if (vm == null)
                return;
            vm.Dispose();
        }

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        #region private method

        private void Close()
        {
            // In the MyComputer environment the host is told through CloseEvent to remove the
            // view; elsewhere the window containing the view is closed, and nothing happens if
            // none is found.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.MyComputer)
            {
                if (CloseEvent != null)
                {
                    CloseEvent(this);
                }
            }
            else
            {
                var win = Window.GetWindow(this);
                if (win != null) win.Close();
            }
        }

        #endregion

        #region UI event

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            var messengerService = CoreFactory.GetInstance().GetMessangerService();
            // The student-choice callback is sent with null, and the work list is asked to refresh
            // before the view closes.
            messengerService.GetMessanger().NotifyColleagues(PushMsg.MSG_PLChoiceStuCallBack, null);
            messengerService.GetMessanger().NotifyColleagues(PushMsg.MSG_Close_RefreshWorkList);
            Close();
        }

        #endregion

        #region IResourceClose Members

        public event CloseEventHandler CloseEvent;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Clearing the event drops every handler, so the view no longer holds references to
            // its host's delegates.
            CloseEvent = null;
        }

        #endregion

        private void BtnUpOnClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as WorksResultDetailViewModel;
            if (vm != null) vm.BtnPrePic();
        }

        private void BtnDownOnClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as WorksResultDetailViewModel;
            if (vm != null) vm.BtnNextPic();
        }

        private void TbShowTarget_Click(object sender, RoutedEventArgs e)
        {
            WorksResultDetailViewModel vm = this.DataContext as WorksResultDetailViewModel;
            if (vm != null)
            {
                // Flips the expanded state that the bindings read.
                vm.LikeClickExpand = !vm.LikeClickExpand;
            }
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletion runs only after the user confirms with OK, and the view closes only if
            // DelPicInfo reports success.
            if(MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_ConfirmDelete"), MsgButton.OkCancel,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.NoIcon) == MsgResult.OK)
            {
                var vm = this.DataContext as WorksResultDetailViewModel;
                if (vm != null && vm.DelPicInfo())
                {
                    // Reuses the close handler so the same notifications are sent after a delete;
                    // its null arguments are not read there.
                    BtnCloseOnClick(null, null);
                }
            }
        }

        private void AttachmentListCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = this.DataContext as WorksResultDetailViewModel;
            if (vm != null)
            {
                // A cleared selection sets CurStuResult to null, and the early return skips
                // loading data for it.
                vm.CurStuResult = (PictureInfo)AttachmentListCtrl.SelectedItem;
                if (vm.CurStuResult == null) return;
                vm.LoadData(vm.CurStuResult.creatorId);
            }
        }
        #region 评语

        private void OpenDiscussOnClick(object sender, RoutedEventArgs e)
        {
            // The comment panel is shown and hidden directly on the element rather than through
            // the view model.
            BdDiscuss.Visibility = System.Windows.Visibility.Visible;
        }

        private void CloseDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        private void BtnPush_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CbAddAnswerRatio_Click(object sender, RoutedEventArgs e)
        {
            WorksResultDetailViewModel wrdbase = this.DataContext as WorksResultDetailViewModel;
            if (wrdbase != null)
            {
                // The checkbox's own DataContext supplies the creatorId, while the list that
                // changes belongs to the page's view model.
                var cb = sender as AiCheckBox;
                WorksResultDetailViewModel model = cb.DataContext as WorksResultDetailViewModel;
                if (model == null) return;
                if (cb.IsChecked == true)
                {
                    // The Contains checks keep AnswerRationList free of duplicates when checking
                    // and skip removal of an ID that is absent when unchecking.
                    if (!wrdbase.AnswerRationList.Contains(model.CurStuResult.creatorId))
                    {
                        wrdbase.AnswerRationList.Add(model.CurStuResult.creatorId);
                    }
                }
                else
                {
                    if (wrdbase.AnswerRationList.Contains(model.CurStuResult.creatorId))
                    {
                        wrdbase.AnswerRationList.Remove(model.CurStuResult.creatorId);
                    }
                }
            }
        }
    }
}
