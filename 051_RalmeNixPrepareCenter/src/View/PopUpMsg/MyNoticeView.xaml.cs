/*
 * Hosts the notice list shown in a popup: the constructor builds a MyNoticeViewModel, gives it a
 * GetOwnWindowService wrapping this control, and makes it the DataContext that the XAML bindings
 * read.
 */
using System.Windows;
using RalmeNix.LaunchMVVM;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.CustomControls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.ViewModel.PopUpMsg;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System.Windows.Controls;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.PrepareCenter.View.PopUpMsg {
    /// <summary>
    /// MyNoticeView.xaml 的交互逻辑
    /// </summary>
    public partial class MyNoticeView : UserControlPartBase {
        public MyNoticeView() {
            InitializeComponent();
            // The window service is set in the initializer, so it is already present when
            // DataContext is assigned.
            var appVm = new MyNoticeViewModel {
                OwnWindowService = new GetOwnWindowService(this)
            };
            DataContext = appVm;
        }
    }
}
