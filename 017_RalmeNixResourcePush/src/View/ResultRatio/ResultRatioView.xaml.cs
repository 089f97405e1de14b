/*
 * Drives the result comparison window: SetViewModel picks which controls appear for the task type,
 * forwards student choices, random picks and resource switches to ResultRatioViewModel commands,
 * and raises CloseEvent on close. For task type "20", a random pick shows a loading overlay that
 * stays until the DownComplate messages catch up with the StartDown messages or a 5-second timer
 * runs out. The font size service keeps the rich text and both answer controls at the current
 * teacher-center size. The timer is shared with Dispose, which stops it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using AddinService;
using AddinService.EventHandler.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Ratio;
using AddinService.Model.TeachTask;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ResourcePush.Control;
using RalmeNix.ResourcePush.ViewModel.RatioViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System.Timers;
using AddinService.Interface.ResourcePlayer.Base;

namespace RalmeNix.ResourcePush.View.ResultRatio
{
    /// <summary>
    /// ResultRatioView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultRatioView : IResourceView, IResourceClose
    {
        private ResultRatioViewModel _vm;

        private System.Timers.Timer _msgShowTimer = new System.Timers.Timer();

        /// <summary>
        /// 构造
        /// </summary>
        public ResultRatioView()
        {
            this.InitializeComponent();

            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();

               // Unregistering this recipient before registering keeps one SwitchResource
               // subscription per view instance.
               service.GetMessanger().UnRegister(AddinService.Message.PushMsg.MSG_PUT_SwitchResource, this);                
               service.GetMessanger().Register<AddinService.Model.TeachTask.TaskFileInfo>(AddinService.Message.PushMsg.MSG_PUT_SwitchResource,SwitchResourceCallback,this);

        }

        private void SetControlByType(string taskType)
        {
            // The title starts collapsed whatever the type; ToggleTitle is the only thing here
            // that shows it again.
            this.TitleBorder.Visibility = Visibility.Collapsed;
            switch (taskType)
            {
                case "16":
                    BtnFontSizeChange.Visibility = Visibility.Visible;
                    break;
                case "20":
                    break;
                default:
                    {
                        var taskFileInfo = _vm.RatioCourseRecord as TeachChildTaskInfo;
                        TitlePresenter.Content = new PictrueShow(taskFileInfo);
                        // The picture title is set even for a video course or a null task, but the
                        // up, down and toggle buttons appear only for a non-video task with at
                        // least two resources.
                        if (taskFileInfo == null || taskFileInfo.TeachTaskType == AddinService.Enum.TeachTask.TeachTaskType.videoCourse)
                        {
                            break;
                        }
                        if (taskFileInfo == null || taskFileInfo.Resources.IsEmpty() || taskFileInfo.Resources.Count == 1)
                        {
                            break;
                        }
                        ButtonUp.Visibility = Visibility.Visible;
                        ToggleTitle.Visibility = Visibility.Visible;
                        ButtonDown.Visibility = Visibility.Visible;
                    }
                    break;
            }
        }

        private void WindowClose_OnClick(object sender, RoutedEventArgs e)
        {
            CloseAction(false);
        }

        private void Control_OnChanageEvent(EventStudentIdArg e)
        {
            // The event id is matched against SelStudent; any other id selects RatioStudent, so
            // only those two students can be passed on.
            var selStudent = _vm.SelStudent.studentId.Equals(e.studentId) ? _vm.SelStudent :  _vm.RatioStudent;
            this._vm.ChoiceStudentCommand.Execute(selStudent);
        }

        public void Dispose()
        {
            // Stopping the timer keeps a pending Elapsed from touching the view after disposal.
            _msgShowTimer.Stop();
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        protected virtual void OnCloseEvent()
        {
            CloseEventHandler handler = CloseEvent;
            if (handler != null)
                handler(this);
        }

        public void SetViewModel(object viewModel)
        {
            _vm = viewModel as ResultRatioViewModel;
            // On a wrong type nothing is bound, so SetControlByType and the CloseAction
            // subscription are skipped.
            if (_vm == null)
            { return; }
            SetControlByType(_vm.TaskType);
            this.DataContext = _vm;
            _vm.CloseAction += VmCloseAction;
        }

        private void VmCloseAction()
        {
            CloseAction(true);
        }

        public void CloseAction(bool isSelection = false)
        {
            // The window close button passes false and clears the choice and current flags on both
            // students; the view model's own CloseAction passes true and leaves them set. Either
            // way CloseWinCommand runs before CloseEvent is raised.
            if (!isSelection)
            {
                _vm.SelStudent.IsChoice = false;
                _vm.SelStudent.IsCurrent = false;
                _vm.RatioStudent.IsChoice = false;
                _vm.RatioStudent.IsCurrent = false;
            }
            this._vm.CloseWinCommand.Execute(null);
            OnCloseEvent();
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }


        private void Random_OnClick(object sender, RoutedEventArgs e)
        {
            // For type "20" the button stays disabled and the timer runs until ResvrtValue
            // re-enables it, either from matching download replies or from the 5-second timeout.
            if (_vm.TaskType.Equals("20"))
            {
                Random.IsEnabled = false;
                _msgShowTimer.Start();
                Thread.Sleep(100);
            }
            this._vm.RandomChoiceStudentCommand.Execute(null);
        }

        private void ResultRatioView_OnLoaded(object sender, RoutedEventArgs e)
        {
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            service.GetMessanger().UnRegister(AddinService.Message.PushMsg.MSG_StartDown, this);
            service.GetMessanger().Register(AddinService.Message.PushMsg.MSG_StartDown, SendTimeCount, this);
            service.GetMessanger().UnRegister(AddinService.Message.PushMsg.MSG_DownComplate, this);
            service.GetMessanger().Register(AddinService.Message.PushMsg.MSG_DownComplate, ReturnTimeCount, this);

            // The 5000 ms interval is the fallback that clears the loading overlay if completion
            // messages never reach the send count.
            _msgShowTimer.Interval = 5000;
            _msgShowTimer.Elapsed += MsgShowTimer_Elapsed;

            RestoreFontSize();
        }

        void SwitchResourceCallback(TaskFileInfo taskFileInfo)
        {
            _vm.SwitchPictureCommand.Execute(taskFileInfo);
        }

        private void SendTimeCount()
        {
            iSendTime++;
            // Every StartDown increments the send count, but the overlay is shown only for type
            // "20".
            if (_vm.TaskType.Equals("20") && LoadBorder.Visibility != Visibility.Visible)
            {
                LoadBorder.Visibility = Visibility.Visible;
             }
        }


        private void MsgShowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires off the UI thread, so the visibility check and reset go through the
            // dispatcher; the overlay is reset only if it is still showing.
            DispatcherUtils.Invoke(new Action(() =>
            {
                if (LoadBorder.Visibility == Visibility.Visible)
                {
                    ResvrtValue();
                }
            }));

            _msgShowTimer.Stop();
        }

        private void ReturnTimeCount()
        {
            iReturnTime++;
            // Each DownComplate adds one; with three StartDown messages, the third completion
            // gives 3 >= 3 and triggers the reset.
            if (iReturnTime >= iSendTime)
            {
                DispatcherUtils.Invoke(ResvrtValue);
            }
        }

        private int iSendTime;
        private int iReturnTime;

        /// <summary>
        /// Clears the overlay, re-enables Random and IsCanSearch, and zeroes both counters so the
        /// next batch counts from scratch.
        /// </summary>
        private void ResvrtValue()
        {
            LoadBorder.Visibility = Visibility.Collapsed;
            Random.IsEnabled = true;
            _vm.IsCanSearch = true;
            iReturnTime = 0;
            iSendTime = 0;
        }

        private void BtnFontSizeChange_OnClick(object sender, RoutedEventArgs e)
        {

            IFontSizeService fontSizesService = BusinessFactory.GetInstance().GetFontSizeService();
            double newFontSize = fontSizesService.GetNextTeacherCenterFontSize();
            // A size of zero or less from the service leaves every control and the button text
            // unchanged.
            if (newFontSize > 0)
            {
                BindableRichTextBox.SetGlobalFontSize(newFontSize, ResourceEnvironment.TeachCenter);
                // The global rich text setting and the two named controls are updated together so
                // that all three show the same size.
                this.RaStu.SetGlobalFontSize(newFontSize);
                this.RaAnsInfo.SetGlobalFontSize(newFontSize);

                this.BtnFontSizeChange.Content = fontSizesService.GetBtnContent();

            }

        }

        private void RestoreFontSize()
        {
            // Run on Loaded so a reopened view picks up the size last chosen through
            // BtnFontSizeChange.
            double currentFontSize = BusinessFactory.GetInstance().GetFontSizeService().GetCurrentTeacherCenterFontSize();
            if (currentFontSize > 0)
            {
                BindableRichTextBox.SetGlobalFontSize(currentFontSize, ResourceEnvironment.TeachCenter);
                this.RaStu.SetGlobalFontSize(currentFontSize);
                this.RaAnsInfo.SetGlobalFontSize(currentFontSize);
                this.BtnFontSizeChange.Content = BusinessFactory.GetInstance().GetFontSizeService().GetBtnContent();
            }

        }

        private void ToggleTitleOnClick(object sender, RoutedEventArgs e)
        {
            this.TitleBorder.Visibility = ToggleTitle.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
