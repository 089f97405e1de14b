/*
 * Code-behind for the student answer detail view. It forwards the explain toggle and the previous
 * and next picture buttons to a StudentAnswerDetailViewModel, which the host must set as
 * DataContext because the constructor creates none. How the view closes depends on the
 * environment, and the attachment list keeps its selected item scrolled into view.
 */
using System.ComponentModel;
using System.Windows;
using AddinService;
using AddinService.EventHandler.Resource;
using AddinService.Interface;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.Resource.ViewModel;
using RalmeNix.Resource.Service;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.Resource.View
{
    /// <summary>
    /// Interaction logic for studentanswerdetailview.xaml
    /// </summary>
    public partial class StudentAnswerDetailView : IResourceClose
    {
        /// <summary>
        /// Wraps DataContext, so it is null until the host assigns a StudentAnswerDetailViewModel.
        /// </summary>
        public StudentAnswerDetailViewModel ViewModel
        {
            get { return DataContext as StudentAnswerDetailViewModel; }
            set { DataContext = value; }
        }

        public StudentAnswerDetailView()
        {
            InitializeComponent();
        }

        private void Close()
        {
            // In TeacherMode the host is asked to close the view through CloseEvent, raised with a
            // null sender and only when it has subscribers. In every other environment the window
            // containing this control is closed.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeacherMode)
            {
                if (CloseEvent != null)
                    CloseEvent(null);
            }
            else
            {
                Window.GetWindow(this).Close();
            }
        }

        #region 公共接口

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        public void Dispose()
        {
            // Drops all CloseEvent subscribers.
            CloseEvent = null;
        }
        #endregion

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 加入或者取消讲解
        /// </summary>
        private void BtnExplain_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddOrCancelExplain();
        }

        /// <summary>
        /// 前一张图片
        /// </summary>
        private void BtnPre_Click(object sender, RoutedEventArgs e)
        {
           ViewModel.BtnPrePic();
        }

        /// <summary>
        /// 后一张图片
        /// </summary>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.BtnNextPic();
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // On load the view model receives a window service for this control and sets its
            // starting selection.
            ViewModel.OwnWindowService = new GetOwnWindowService(this);
            ViewModel.InitCurrentSelectedIndex();
        }

        private void AttachmentListCtrl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, so there is nothing to scroll
            // to.
            if (AttachmentListCtrl.SelectedItem == null)
            {
                return;
            }
            AttachmentListCtrl.ScrollIntoView(AttachmentListCtrl.SelectedItem);
        }
    }
}
