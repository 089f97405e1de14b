/*
 * Backs a WPF detail view that creates its own TopicTaskResultDetailViewModel, sets it as
 * DataContext and gives it a window service wrapping this view. The handlers page an attachments
 * ScrollViewer in 72-unit steps, open the teacher and peer evaluation popups, send a picked rank
 * item to the view model's AddReply, and show or hide the discussion border. Closing is reported
 * through CloseEvent, which the host subscribes to. Dispose shuts the view model down and drops
 * every subscriber.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalmeNix.CommonUIControl.RankControls;
using RalmeNix.Topic.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using System;
using RalmeNix.Topic.Service;

namespace RalmeNix.Topic.View
{
    /// <summary>
    /// TopicTaskResultDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class TopicTaskResultDetailView : IResourceClose
    {
        /// <summary>
        /// Kept only so Dispose can shut the view model down; the handlers read DataContext
        /// instead, so they act on whatever object is bound at the time.
        /// </summary>
        private TopicTaskResultDetailViewModel _vm;

        #region 事件

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Clearing CloseEvent after Shutdown makes any later Close call a no-op.
        /// </summary>
        public void Dispose()
        {
            if (_vm != null)
            {
                _vm.Shutdown();
            }
            CloseEvent = null;
        }

        public void Closing(object sender, CancelEventArgs e)
        {

        }

        #endregion

        public TopicTaskResultDetailView()
        {
            this.InitializeComponent();
            // The view model is bound after InitializeComponent, so the XAML bindings resolve
            // against it once DataContext is assigned.
            _vm = new TopicTaskResultDetailViewModel();
            this.DataContext = _vm;


            //为ViewModel设置IGetOwnWindowService服务
            _vm.OwnWindowService = new GetOwnWindowService(this);
        }


        /// <summary>
        /// Scrolls up one 72-unit step but never past the top: at offset 50 it calls ScrollToTop
        /// rather than asking for -22.
        /// </summary>
        private void BtnUpOnClick(object sender, RoutedEventArgs e)
        {
            if (SvAttachments.VerticalOffset < 72)
            {
                SvAttachments.ScrollToTop();
            }
            else
            {
                SvAttachments.ScrollToVerticalOffset(SvAttachments.VerticalOffset - 72);
            }
        }

        private void BtnDownOnClick(object sender, RoutedEventArgs e)
        {
            double offset = SvAttachments.VerticalOffset;
            // Scrolls down one step, clamped at the end: with ScrollableHeight 200 and offset 150,
            // 150 + 72 = 222 exceeds 200, so it jumps to the bottom.
            if (SvAttachments.ScrollableHeight < offset + 72)
            {
                SvAttachments.ScrollToBottom();
            }
            else
            {
                SvAttachments.ScrollToVerticalOffset(SvAttachments.VerticalOffset + 72);
            }
        }

        /// <summary>
        /// Expects the rank control to sit in a Border directly inside an AiPopupEx; with any other
        /// layout it returns without closing anything. The popup is closed before the item is
        /// checked, so an empty choice still dismisses it.
        /// </summary>
        private void RankCtrl_OnOnSelectedScore(object sender, EvaluateItem item)
        {
            RankOperateContrl rankOperateContrl = sender as RankOperateContrl;
            if (rankOperateContrl == null)
            {
                return;
            }

            Border border = rankOperateContrl.Parent as Border;
            if (border == null)
            {
                return;
            }

            var popup = border.Parent as AiPopupEx;
            if (popup == null)
            {
                return;
            }
            popup.IsOpen = false;
            if (item == null || string.IsNullOrEmpty(item.itemId))
            {
                return;
            }
            TopicTaskResultDetailViewModel viewModel = this.DataContext as TopicTaskResultDetailViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.AddReply(item.itemId);
        }

        /// <summary>
        /// Opens the teacher evaluation popup only while the view model reports ButtonEnable.
        /// StaysOpen false lets a click outside close it.
        /// </summary>
        private void TearchEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TopicTaskResultDetailViewModel viewModel = this.DataContext as TopicTaskResultDetailViewModel;
            if (viewModel == null || viewModel.ButtonEnable == false)
            {
                return;
            }

            var dpEvaResult = sender as System.Windows.Controls.DockPanel;
            if (dpEvaResult == null) return;
            var popup = VisualTreeUtils.GetChildObject<AiPopupEx>(dpEvaResult, "TearchEvalPop") as Popup;
            popup.StaysOpen = false;
            popup.IsOpen = true;
        }

        

        /// <summary>
        /// Marks the click handled so it does not also reach the panel handler that opens this
        /// popup.
        /// </summary>
        private void TearchEvalPop_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opens the peer evaluation popup only when the current suggestion has at least one
        /// student evaluation.
        /// </summary>
        private void PeelEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TopicTaskResultDetailViewModel viewModel = this.DataContext as TopicTaskResultDetailViewModel;
            if (viewModel == null || viewModel.CurSuggestInfo == null || viewModel.CurSuggestInfo.studentEvaluateList == null || viewModel.CurSuggestInfo.studentEvaluateList.Count <= 0)
            {
                return;
            }

            var evalPanel = sender as System.Windows.Controls.StackPanel;
            var popup = VisualTreeUtils.GetChildObject<AirspacePopup>(evalPanel, "PeelEvalCollection") as Popup;
            popup.StaysOpen = false;
            popup.IsOpen = true;
        }

        private void PeelEvalCollection_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #region 讨论组

        private void OpenDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = Visibility.Visible;
        }

        private void CloseDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = Visibility.Collapsed;
        }

        #endregion

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hands this view to whoever listens on CloseEvent; nothing happens when there is no
        /// subscriber.
        /// </summary>
        private void Close()
        {
            if (CloseEvent != null)
            {
                CloseEvent(this);
            }
        }
    }
}
