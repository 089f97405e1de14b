/*
 * Code-behind for a detail view of one student's prepare-lesson result; the view model arrives
 * through DataContext. On Loaded it subscribes to top-layer-changed messages, gives the view model
 * a window service and loads that student's data. On Unloaded it unsubscribes and disposes the
 * view model. In between it passes top-layer changes to the player, pages the attachment list in
 * steps of 72 and opens or closes the evaluation popups. Closing goes through CloseEvent in the
 * ResultView environment and closes the host window everywhere else.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Message;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.RankControls;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.PrepareLesson;
using RalmeNix.UIResources.Controls;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum;
using RalmeNix.LaunchMVVM.ViewModel;
using System.ComponentModel;

namespace RalmeNix.TaskRecord.View.PrepareLesson
{
    /// <summary>
    /// PrepareLessonResultDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareLessonResultDetailView : IResourceClose
    {
        public PrepareLessonResultDetailView()
        {
            InitializeComponent();
        }

        private void PrepareLessonResultDetailView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var msgger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // WPF can raise Loaded more than once, so unregistering first keeps this view to a
            // single callback registration.
            msgger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            msgger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
            var vm = DataContext as PrepareLessonResultDetailViewModel;
            if (vm == null)
            {
                return;
            }
            vm.OwnWindowService = new GetOwnWindowService(this);
            // The student id comes from CurrStuResult, so the view model must already carry a
            // current result when the view loads; a null CurrStuResult throws here.
            vm.LoadData(vm.CurrStuResult.studentId);
            vm.RefreshRationNum();
        }

        private void PrepareLessonResultDetailView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var msgger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering before the dispose stops top-layer messages from reaching a disposed
            // view model.
            msgger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            var vm = DataContext as PrepareLessonResultDetailViewModel;
            if (vm == null)
            {
                return;
            }
            vm.Dispose();
        }

        private void TeachTopLayerChangedCallback(string key)
        {
            var vm = DataContext as PrepareLessonResultDetailViewModel;
            if (vm == null)
            {
                return;
            }
            // The player call runs through DispatcherUtils.Invoke and receives true only when the
            // key of the new top layer equals this view's Uid.
            DispatcherUtils.Invoke(() => vm.PausePlayer(Uid.Equals(key)));
        }

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Close()
        {
              // In the ResultView environment closing is left to the CloseEvent subscribers;
              // otherwise the window containing this control is closed, if there is one.
              if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ResultView)
              {
                  if(CloseEvent != null)
                   CloseEvent(this);
                  return;
              }
            var wnd = Window.GetWindow(this);
            if (wnd != null) wnd.Close();
        }

        public void Dispose()
        {
            // Clearing the event drops every subscriber, so a later Close in ResultView does
            // nothing.
            CloseEvent = null;
        }

        public event CloseEventHandler CloseEvent;
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        private void CloseDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = Visibility.Collapsed;
        }

        private void OpenDiscussOnClick(object sender, RoutedEventArgs e)
        {
            BdDiscuss.Visibility = Visibility.Visible;
        }

        private void BtnUpOnClick(object sender, RoutedEventArgs e)
        {
            // Scrolls up by 72, clamped at the top: an offset of 50 goes to 0, and an offset of
            // 200 goes to 128.
            if (SvAttachments.VerticalOffset < 72)
            {
                SvAttachments.ScrollToTop();
                return;
            }
            SvAttachments.ScrollToVerticalOffset(SvAttachments.VerticalOffset - 72);
        }

        private void BtnDownOnClick(object sender, RoutedEventArgs e)
        {
            var offset = SvAttachments.VerticalOffset;
            
            // Scrolls down by 72, clamped at the end: with ScrollableHeight 300, offset 250 gives
            // 322, so it goes to the bottom; offset 100 goes to 172.
            if (SvAttachments.ScrollableHeight < offset + 72)
            {
                SvAttachments.ScrollToBottom();
                return;
            }
            SvAttachments.ScrollToVerticalOffset(SvAttachments.VerticalOffset + 72);
        }

        private void TearchEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // In the Exam teach model the teacher-evaluation popup never opens.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Exam)
            {
                return;
            }
            var popup = sender as DockPanel;
            // The popup is the AiPopupEx named TearchEvalPop inside the clicked DockPanel; with
            // StaysOpen false it closes when the user clicks outside it.
            var pop = (VisualTreeUtils.GetChildObject<AiPopupEx>(popup, "TearchEvalPop") as System.Windows.Controls.Primitives.Popup);
            pop.StaysOpen = false;
            pop.IsOpen = true;
        }

        private void TearchEvalPop_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it from bubbling up to the DockPanel handler that
            // opens this popup.
            e.Handled = true;
        }

        private void RankCtrl_OnOnSelectedScore(object sender, RoutedEventArgs e)
        {
            // The clicked element's Tag carries the EvaluateItem, and the popup is the parent of
            // the enclosing BdPopChild border. The popup closes before the view model is reached,
            // so a null item still closes it but sends no evaluation.
            var close = sender as FrameworkElement;
            if (close == null)
            {
                return;
            }
            var item = close.Tag as EvaluateItem;
            var bd = VisualTreeUtils.GetParentObject<Border>(close, "BdPopChild");
            var popup = bd.Parent as AiPopupEx;
            if (popup == null)
            {
                return;
            }
            popup.IsOpen = false;

            var vm = DataContext as PrepareLessonResultDetailViewModel;
            if (vm == null)
            {
                return;
            }
            if (item != null)
            {
                vm.TeacherEvaluate(item.itemId);
            }
        }

        private void PeerEvalOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var root = sender as StackPanel;
            // The peer popup opens like the teacher popup but has no Exam-model check.
            var pop = (VisualTreeUtils.GetChildObject<AiPopupEx>(root, "PeerEvalPop") as System.Windows.Controls.Primitives.Popup);
            pop.StaysOpen = false;
            pop.IsOpen = true;
        }
    }
}
