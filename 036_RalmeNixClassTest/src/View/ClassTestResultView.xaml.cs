/*
 * Hosts the class-test result screen as a teach child task view. The host passes in the task,
 * child task and class id through the setters, and each is forwarded to the view model and, for
 * the child task and class id, to the statistics panel. On load the view starts the paper, builds
 * a course record and embeds the answer statistics control for it. It listens on the messenger for
 * other answer layers opening, answer-device callbacks and questions added to the cached paper,
 * and responds by ending answering or closing. Buttons and the result tab switch between paging
 * through questions and showing per-question statistics from the answer cache.
 */
using AddinService;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.ClassTest.BizHelper;
using RalmeNix.ClassTest.Language;
using RalmeNix.ClassTest.Model;
using RalmeNix.ClassTest.Service;
using RalmeNix.ClassTest.ViewModel;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.Core;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MelroRex.LaunchUtils;

namespace RalmeNix.ClassTest.View
{
    /// <summary>
    /// ClassTestResultView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultView looks a child view up as (child type, Single, the task's show model and
    // environment): the class test that NewClassTestBiz publishes (sub-activity "2", read by 046 as
    // Favorites) is opened in class by 011 MainWindow.LoadTask, in answer mode as OnlyShowResource.
    [TeachTaskContract(TeachTaskType.Favorites, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Favorites, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class ClassTestResultView : UserControl, ITeachChildTaskView, IAnswerView
    {
        /// <summary>
        /// Created once in the constructor and never reassigned; every setter and handler forwards
        /// to it.
        /// </summary>
        private ClassTestResultViewModel _vm = null;
        /// <summary>
        /// _classId and _teachChildTaskInfo are set only by SetClassId and SetChildTaskInfo, and
        /// OnLoaded reads both, so the host must call those setters before the view is loaded.
        /// </summary>
        private string _classId = null;
        /// <summary>
        /// Read in BtnViewResults_OnClick to tell whether the task part is Preview.
        /// </summary>
        private TeachTaskInfo _teachTaskInfo = null;
        private TeachChildTaskInfo _teachChildTaskInfo = null;

        public ClassTestResultView()
        {
            this.InitializeComponent();
            // IsTeacherMode is true only when the add-in runs in the TeachCenter environment.
            _vm = new ClassTestResultViewModel()
            {
                OwnWindowService = new GetOwnWindowService(this),
                IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
            };
            this.DataContext = _vm;
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each registration passes this as the recipient, so Dispose can remove them by
            // message key and this object; the top-layer callback is empty, so that message has no
            // effect.
            msger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
            msger.Register(ClassTestMsg.MSG_ADDNEWQUESTIONTOPAPER, OnAddNewQuestion, this);
            msger.Register<AnswerDeviceMessager>("AnswerDeviceConnMsg", ConnectCallbackEvent, this);
        }

        //在界面呈现时初始化内容
        private void ClassTestResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            BtnFontSizeChange.Content = BusinessFactory.GetInstance().GetFontSizeService().GetBtnContent();
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // This view announces itself as a newly opened answer layer before subscribing, so it
            // does not handle its own announcement; any earlier subscription for the message is
            // removed before the handler is added again.
            msger.NotifyColleagues(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, GetCurrentView());
            msger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            msger.Register<object>(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, AnswerViewOpened, this);
            
            _vm.InitPaper();
            var record = new OutdatedCourseRecord()
            {
                courseRecordId = TeachChildTaskInfo.GetPublisthId(_teachChildTaskInfo, _classId),
                classId = _classId,
                courseRecordType = "2",
            };
            // Only the first resource is examined, so the child task must carry at least one. For
            // example, a 科学实验 resource sets ResType to "19", 教学实训 or 在线考试 set "2", and any other
            // hot type leaves ResType unset.
            HotType tempHotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(_teachChildTaskInfo.Resources[0].SubContentType);
            if (tempHotType == HotType.科学实验 || tempHotType == HotType.教学实训 || tempHotType == HotType.在线考试)
            {
                record.ResType = tempHotType == HotType.科学实验 ? "19" : "2";
            }

            // IsTaskInProgress is passed as a method rather than as its current value, and
            // LayerKey ties the statistics control to this layer.
            AnswerStaticsCtrl.Content = TaskRecordFactory.TaskRecordService.GetAnswerStatics(record, IsTaskInProgress, this.LayerKey);
            BtnStudentSelector.IsChecked = false;
        }
        /// <summary>
        /// 连接中控回调事件
        /// </summary>
        private void ConnectCallbackEvent(AnswerDeviceMessager obj)
        {
            // Null messages are ignored, and only a cbMsg of "2" ends answering; that call is
            // dispatched through DispatcherUtils.Invoke.
            if(obj==null) return;
            if (obj.cbMsg.Equals("2"))
            {
                DispatcherUtils.Invoke((Action)(() =>
                {
                    _vm.EndOfAnswering(true);
                }));
            }
        }
        private void AnswerViewOpened(object obj)
        {
            // A ClassTestResultView with the same LayerKey is this layer and is skipped; any other
            // opened answer view, of any type, makes this one end answering.
            if (obj is ClassTestResultView && (obj as ClassTestResultView).LayerKey == this.LayerKey)
            {
                return;
            }

            DispatcherUtils.Invoke((Action)(() =>
            {
                _vm.EndOfAnswering(true);
            }));
        }

        private void TopLayerChangedCallback(string key)
        {
        }

        private void OnAddNewQuestion()
        {
            // The view closes only when a cached paper id is set and this child task's id and
            // first resource's content id match the cached task and paper ids. For example, a
            // cached paper that belongs to another task leaves the view open.
            if (string.IsNullOrEmpty(ContextService.AddInDataCtx.CachePaperId) || _teachChildTaskInfo == null || !CollectionUtils.IsNotEmpty(_teachChildTaskInfo.Resources)) return;
            if (_teachChildTaskInfo.CourseTaskId != ContextService.AddInDataCtx.CacheTaskId ||
                _teachChildTaskInfo.Resources[0].ContentId != ContextService.AddInDataCtx.CachePaperId || _vm == null) return;

            _vm.CloseCommand.Execute(null);
        }

        private bool IsTaskInProgress()
        {
            // True only when this class's status string for the child task is "3".
            return TeachChildTaskInfo.GetStatus(_teachChildTaskInfo, _classId).Equals("3");
        }

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        public void Dispose()
        {
            // Releases the view model first, then removes the four messenger registrations made in
            // the constructor and OnLoaded.
            _vm.Dispose();
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            msger.UnRegister(ClassTestMsg.MSG_ADDNEWQUESTIONTOPAPER, this);
            msger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            msger.UnRegister("AnswerDeviceConnMsg",this);
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskInfo = teachTaskInfo;
            _vm.SetTeachTaskInfo(teachTaskInfo);
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTaskInfo = teachChildTaskInfo;
            _vm.SetChildTaskInfo(teachChildTaskInfo);
            // StaticsView receives the same child task as the view model.
            StaticsView.TeachChildTask = teachChildTaskInfo;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void SetClassId(string classId)
        {
            _classId = classId;
            _vm.SetClassId(classId);
            StaticsView.ClassId = classId;
        }

        #region IAnswerView 成员
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;

        /// <summary>
        /// Set by the host; AnswerViewOpened compares it to recognise this layer, and OnLoaded
        /// passes it to the statistics control.
        /// </summary>
        public string LayerKey { get; set; }
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }
        public void SetIsAnswerView(bool isAnswerView = false)
        {
           
        }
        #endregion

        private void ResultTabOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The constructor assigns _vm after InitializeComponent, so this guard covers any call
            // made before that.
            if (_vm == null) return;
            if (ResultTab.SelectedIndex == 0)
            {
                //显示翻页
                BdPaging.Visibility = Visibility.Visible;
                BtnFontSizeChange.Visibility = Visibility.Visible;
                _vm.ResetCtrlsVisible();
            }
            else
            {
                // Leaving the first tab submits unfinished cached answers before it hides paging,
                // the function controls and the font button.
                AnswersCacheBiz.Instance.SubmitUnfinishedData(false, false);
                BdPaging.Visibility = Visibility.Collapsed;
                _vm.FunctionCtrlsVisible = Visibility.Collapsed;
                BtnFontSizeChange.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnEnd_OnClick(object sender, RoutedEventArgs e)
        {
            // Ends answering, forces the statistics flag on and reuses the view-results handler so
            // the current question's statistics open at once.
            _vm.EndOfAnswering(true);
            _vm.IsStaticsViewShowing = true;
            BtnViewResults_OnClick(BtnViewResults, null);
        }

        private void BtnViewResults_OnClick(object sender, RoutedEventArgs e)
        {
            // The branch follows _vm.IsStaticsViewShowing rather than the sender's state;
            // BtnEnd_OnClick sets the flag before calling here.
            if (_vm.IsStaticsViewShowing)
            {
                GetQuestionDetailResp.Question curQuestionDetailModel = _vm.GetCurrentQuestionDetail();
                string paperId = _vm.PublishId;
                // Statistics are looked up in the answer cache by the view model's publish id and
                // the current question, with an empty string as the third argument.
                LocaleQuestionStaticsModel localeQuestionStaticsModel =
                    AnswersCacheBiz.Instance.GetQuestionStaticsInfo(paperId, curQuestionDetailModel, "");
                if (localeQuestionStaticsModel == null)
                {
                    // With no cached data the user gets an alert and the toggle is reset to
                    // unchecked.
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.ClassTest_CannotFindAnswerDataForQuestion,
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode: ShowModes.Alert);
                    BtnViewResults.IsChecked = false;
                    return;
                }
                
                BdPaging.Visibility = Visibility.Collapsed;
                StaticsView.Visibility = Visibility.Visible;
                // The panel is made visible and laid out before groups and statistics are loaded
                // into it.
                StaticsView.UpdateLayout();
                BtnViewResults.Content = LanguageFactory.LanguageKeys.ClassTest_HideQuestionResults;
                StaticsView.Groups = _vm.Groups;
                StaticsView.LoadStaticsInfo(curQuestionDetailModel,
                    localeQuestionStaticsModel, _teachTaskInfo.TeachTaskPart == TeachTaskPart.Preview);
            }
            else
            {
                // Hiding statistics restores paging and the default button label.
                BdPaging.Visibility = Visibility.Visible;
                StaticsView.Visibility = Visibility.Collapsed;
                BtnViewResults.Content = LanguageFactory.LanguageKeys.ClassTest_QuestionViewResults;
            }
        }

        private void BtnFontSizeChange_OnClick(object sender, RoutedEventArgs e)
        {
            var fontSizeService = BusinessFactory.GetInstance().GetFontSizeService();   
            var targetFontSize = fontSizeService.GetNextTeacherCenterFontSize();
            // A next size of zero or less leaves the font and the button label unchanged; a
            // positive size goes to BindableRichTextBox.SetGlobalFontSize for TeachCenter.
            if (targetFontSize > 0)
            {
                BindableRichTextBox.SetGlobalFontSize(targetFontSize, ResourceEnvironment.TeachCenter);
                BtnFontSizeChange.Content = fontSizeService.GetBtnContent();
            }
        }

        private void QuestionItemOnClick(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            // The clicked element's DataContext identifies the question, and the popup closes
            // after the selection.
            _vm.QuestionItemSelected(fe.DataContext);
            popQuestions.IsOpen = false;
        }

        /// <summary>
        /// Serves as the payload of MSG_ANSWERLAYER_OPENED in OnLoaded.
        /// </summary>
        public object GetCurrentView()
        {
            return this;
        }
    }
}
