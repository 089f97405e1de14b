/*
 * Drives a small message popup that shows an unread count and the latest message. The view model
 * is created in the constructor, so SetData can fill it at any time, but it becomes the
 * DataContext only on Loaded. Clicking the message closes the popup and marks the message read
 * through the view model; clicking the my-messages area closes this popup and opens MyNoticeView
 * in a new popup over the main window.
 */
using System.Windows;
using System.Windows.Input;
using RalmeNix.CustomControls;
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.PrepareCenter.ViewModel.PopUpMsg;
using RalmeNix.UIResources.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using System;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.PrepareCenter.View.PopUpMsg {
    /// <summary>
    /// PopUpMsg.xaml 的交互逻辑
    /// </summary>
    public partial class PopUpMsg {
        private readonly PopUpMsgViewModel _vm;

        public PopUpMsg() {
            InitializeComponent();
            _vm = new PopUpMsgViewModel();
        }

        private void PopUpMsg_OnLoaded(object sender, RoutedEventArgs e) {
            // Assigned here rather than in the constructor, so the bindings pick up whatever
            // SetData stored before the window loaded.
            DataContext = _vm;
        }

        private void OpenMyMsgTab_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            Close();
            var pageView = new MyNoticeView();

            AiPopupWin.Show(Application.Current.MainWindow, pageView, LanguageFactory.LanguageKeys.GlobalLanguage_Notices, ModelStatus.CenterMin, true, false, false, false, false, true, true);
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e) {
            Close();
        }

        private void MsgTbk_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            Close();
            if (_vm == null) {
                return;
            }
            _vm.OnReadMessage();
        }

        public void SetData(Int32 iNoReciptNum, RecentMessageInfo msgInfo) {
            if (_vm == null) {
                return;
            }
            _vm.NoReciptNum = iNoReciptNum;
            _vm.RcMsgInfo = msgInfo;
        }
    }
}
