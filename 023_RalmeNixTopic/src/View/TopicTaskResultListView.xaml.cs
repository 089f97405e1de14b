/*
 * Handles the controls of a view that shows the results of a topic task. That view has a paged
 * list of teacher replies, a popup of students who have not answered, score and evaluation popups,
 * an attachment picker and a switch between list and snapshot styles. Most handlers cast
 * DataContext to TopicTaskResultListViewModel, return quietly when it is missing, and pass the
 * data work to it through GetSuggestListModeListData and AddReply. Popups are found by name in the
 * visual tree, and open ones are closed before the list scrolls. The chosen attachments are kept
 * in TxtContent.Tag between opening the attach control and its close event. Whether the
 * environment is PrepareCenter decides if the attach button shows and how the student popup is
 * presented.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.TaskRecord;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Ratio;
using AddinService.Model.SystemConfig;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.CommonUIControl.RankControls;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using MelroRex.LaunchUtils;
using RalmeNix.Topic.Service;
using RalmeNix.Topic.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
namespace RalmeNix.Topic.View
{
    /// <summary>
    /// TopicTaskResultListView.xaml 的交互逻辑
    /// </summary>
    public partial class TopicTaskResultListView
    {
        #region 点评方式

        /// <summary>
        ///  点评方式
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty =
            DependencyProperty.Register("SceneType", typeof(string), typeof(TopicTaskResultListView), new PropertyMetadata(BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode
                ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.TearcherEvaluate].KeyValue));

        /// <summary>
        /// 点评方式
        /// </summary>
        public string SceneType
        {
            get { return (string)GetValue(SceneTypeProperty); }
            set { SetValue(SceneTypeProperty, value); }
        }

        #endregion

        #region 构造函数

        public TopicTaskResultListView()
        {
            // The instance value replaces the registered default, so the system-config fallback is
            // applied here too when no mode is reported; assigning before
            // InitializeComponent lets bindings read it during construction.
            SceneType = BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode
                ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic].FunctionSettings[FunctionKey.TearcherEvaluate].KeyValue;
            InitializeComponent();
            // The attach button is hidden in every environment except PrepareCenter;
            // BtnAttach_OnClick also loads its control with ResourceEnvironment.PrepareCenter.
            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.PrepareCenter)
            {
                btnAttach.Visibility = Visibility.Collapsed;
            }
        }

        #endregion 

        

        #region "老师评语列表分页"

        /// <summary>
        /// 分页执行
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControlList_OnEventPaging(RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter.EventShowMoreArg e)
        {
            TopicTaskResultListViewModel viewModel = this.DataContext as TopicTaskResultListViewModel;

            if (viewModel == null)
                return;

            // Passes false and a callback that gets the number of items just appended, so the view
            // can scroll back to where the user was.
            viewModel.GetSuggestListModeListData(false, (addCount) =>
            {
                // The index of the last item that was there before the append; with 30 items after
                // adding 10, beginIndex is 30 - 10 - 1 = 19.
                int beginIndex = SuggestionList.Items.Count - addCount - 1;

                // The offset is 185 units per item, so index 19 scrolls the inner ScrollViewer
                // named "svb" to 3515.
                VisualTreeUtils.GetChildObject<ScrollViewer>(SuggestionListContent, "svb").ScrollToVerticalOffset(185 * beginIndex);
            });
        }

        #endregion

        #region "学生选择器"

        /// <summary>
        /// 学生选择器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowUnSubmitListOnClick(object sender, RoutedEventArgs e)
        {
            if (DataContext as TopicTaskResultListViewModel == null)
                return;

            var viewModel = DataContext as TopicTaskResultListViewModel;

            ObservableCollection<RatioGroupInfo> infos = new ObservableCollection<RatioGroupInfo>();

            List<string> groupIds = new List<string>();

            // Where is evaluated lazily, so the Contains check sees ids added on earlier passes
            // and each non-empty team id is collected once.
            foreach (var studentInfo in viewModel.outStudentInfoList.Where(stu => !String.IsNullOrEmpty(stu.teamId) && !groupIds.Contains(stu.teamId)))
            {
                groupIds.Add(studentInfo.teamId);
            }
            // Groups are built only when the students span more than one team; with zero or one
            // team everyone goes into a single group.
            if (groupIds.Count > 1)
            {
                foreach (studentInfo info in viewModel.outStudentInfoList)
                {
                    // A group whose groupId is empty never matches, so each student without a team
                    // gets a group of their own.
                    RatioGroupInfo group = infos.FirstOrDefault(gp => !String.IsNullOrEmpty(gp.groupId) && gp.groupId.Equals(info.teamId));
                    if (group == null)
                    {
                        // teamNo is turned into a string here so the sort below can parse it back
                        // to a number.
                        group = new RatioGroupInfo() { groupId = info.teamId, groupName = info.teamName, groupNo = Convert.ToString(info.teamNo), studentList = new ObservableCollection<TaskResultModel>() };
                        infos.Add(group);
                    }
                    group.studentList.Add(new TaskResultModel() { studentId = info.studentId, studentName = info.studentName });
                }
                // Groups are ordered numerically by team number; a team number that is empty or
                // not numeric, including for the per-student groups created for teamless
                // students, sorts last.
                infos = CollectionUtils.ToObservableCollection(infos.OrderBy(info => { int no; return int.TryParse(info.groupNo, out no) ? no : int.MaxValue; }));
            }else{
                // The single group has no id, name or number; it only holds the flat student list.
                infos.Add(new RatioGroupInfo() { studentList = new ObservableCollection<TaskResultModel>() });
                foreach (studentInfo info in viewModel.outStudentInfoList)
                {
                    infos[0].studentList.Add(new TaskResultModel() { studentId = info.studentId, studentName = info.studentName });
                }
            }


            // The popup control binds directly to the group collection built above.
            UnsubmitStudentList list = new UnsubmitStudentList()
            {
                DataContext = infos
            };

            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
            {
                // Inside PrepareCenter the list opens as an AiPopupWin owned by this view's
                // window.
                AiPopupWin.Show(Window.GetWindow(this), list, new Thickness(), LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"), ModelStatus.None, true, false, false, false);
            }
            else
            {
                // In other environments the list goes to the teach center service's LoadMedia
                // instead.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(list, null,
                ResourceJoint.Automatic, LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"), ResourceLevel.Normal);
            }
        }
        #endregion

        #region "评分回调"

        /// <summary>
        /// 评分回调事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        private void RankCtrl_OnOnSelectedScore(object sender, EvaluateItem item)
        {
            RankOperateContrl rankOperateContrl = sender as RankOperateContrl;

            if (rankOperateContrl == null) return;

            Border brd = rankOperateContrl.Parent as Border;

            if (brd == null) return;

            AiPopupEx popup = brd.Parent as AiPopupEx;

            if (popup == null) return;

            // The popup is closed before any checks, so it closes even when the selected item has
            // no id.
            popup.IsOpen = false;

            SuggestInfo suggestInfo = rankOperateContrl.DataContext as SuggestInfo;

            if (suggestInfo == null) return;

            // A score item without an itemId sends no reply.
            if (item == null || String.IsNullOrEmpty(item.itemId)) return;

            TopicTaskResultListViewModel viewModel = this.DataContext as TopicTaskResultListViewModel;

            if (viewModel == null) return;

            // Records the chosen score item against the suggestion through the view model.
            viewModel.AddReply(suggestInfo.suggestId, item.itemId);
        }

        #endregion

        #region "评语操作"

        private void TearchEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TopicTaskResultListViewModel viewModel = this.DataContext as TopicTaskResultListViewModel;

            // The evaluation popup opens only when a view model is present and ButtonEnable is
            // true.
            if (viewModel == null || !viewModel.ButtonEnable) return;

            // The popup is looked up by name inside the clicked DockPanel, so each row opens its
            // own popup.
            AiPopupEx popup = VisualTreeUtils.GetChildObject<AiPopupEx>(sender as DockPanel, "TearchEvalPop");

            // With StaysOpen false, a click outside the popup closes it.
            popup.StaysOpen = false;

            popup.IsOpen = true;
        }

        private void TearchEvalPop_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it does not route on to the parent's MouseLeftButtonUp
            // handler.
            e.Handled = true;
        }

        #endregion

        #region "学生素养评语操作"

        /// <summary>
        /// 滚动事件
        /// </summary>
        private void MoreDataControl_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MoreDataControl dataControl = sender as MoreDataControl;

            // Every open "TearchEvalPop" under the list is closed before the wheel scrolls the
            // rows they sit over.
            List<AiPopupEx> popups = VisualTreeUtils.GetChildObjects<AiPopupEx>(dataControl, "TearchEvalPop");

            if (popups != null)
            {
                foreach (AiPopupEx popup in popups.Where(popup => popup.IsOpen))
                {
                    popup.IsOpen = false;
                }
            }

            // "PeelEvalCollection" popups are closed the same way; a null result ends the handler.
            List<AirspacePopup> peels = VisualTreeUtils.GetChildObjects<AirspacePopup>(dataControl, "PeelEvalCollection");

            if (peels == null) return;

            foreach (AirspacePopup popup in peels.Where(popup => popup.IsOpen))
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// 素养点评列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PeelEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StackPanel stackPanel = sender as StackPanel;

            if (stackPanel == null)
                return;

            SuggestInfo info = stackPanel.DataContext as SuggestInfo;

            // The popup opens only when the suggestion has at least one student evaluation.
            if (info == null || info.studentEvaluateList == null || info.studentEvaluateList.Count <= 0)
                return;

            // The popup is found by name under the clicked StackPanel, so it belongs to that row.
            AirspacePopup popup = VisualTreeUtils.GetChildObject<AirspacePopup>(stackPanel, "PeelEvalCollection");

            popup.StaysOpen = false;

            popup.IsOpen = true;

        }


        private void PeelEvalCollection_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the click handled so it does not route on to the parent's MouseLeftButtonUp
            // handler.
            e.Handled = true;
        }

        #endregion

        #region "添加附件"

        private void BtnAttach_OnClick(object sender, RoutedEventArgs e)
        {
            AiButton btnAttach = sender as AiButton;

            if (btnAttach == null)
                return;

            // Without the task record service factory the click does nothing.
            ITaskRecordServiceFactory serviceFactory = CoreFactory.GetInstance().GetServiceFactory<ITaskRecordServiceFactory>();
            if (serviceFactory == null) return;

            // Files chosen earlier are reused from TxtContent.Tag; the first time, an empty
            // AsyncObservableCollection is created.
            ObservableCollection<FileExt> files = TxtContent.Tag as ObservableCollection<FileExt>;

            if (files == null)
                files = new AsyncObservableCollection<FileExt>();

            UserControl control =
                serviceFactory.TaskRecordService.GetAddAttachControl(files, true);

            if (control == null) return;

            IResourceClose close = control as IResourceClose;

            if (close == null) return;

            // The close event brings the chosen files back into this view; a control that does not
            // implement IResourceClose is never shown.
            close.CloseEvent += AddAttachControl_CloseEvent;

            // The control opens as a full-screen dialog pushed in from the left, owned by this
            // view's window.
            PlayerFactory.GetResourceLoader(control, ResourceEnvironment.PrepareCenter, "", null, false, (ResourceCenterJoint)(ResourceJoint.Automatic | ResourceJoint.SaveToLocal | ResourceJoint.FullScreen)).ShowAsDialog(Window.GetWindow(this), ResourceJoint.PushLeft | ResourceJoint.FullScreen, ResourceLevel.Normal, true);
        }

        private bool AddAttachControl_CloseEvent(object sender)
        {
            UserControl control = sender as UserControl;

            // Returns true on every path, including when the sender or its files cannot be read.
            if (control == null) return true;

            // The attach control hands back its file list through its Tag.
            ObservableCollection<FileExt> files = control.Tag as ObservableCollection<FileExt>;

            if (files == null) return true;

            // Storing the list in TxtContent.Tag lets the next click reopen the control with the
            // same files.
            TxtContent.Tag = files;

            // The button label shows the file count, for example the attachment text followed by
            // "(3)" for three files.
            btnAttach.Content = String.Format("{0}({1})", LanguageFactory.GetStringByKey("GlobalLanguage_AddAttachment"), files.Count);

            return true;
        }

        #endregion

        #region "列表/快照样式"

        /// <summary>
        /// The list style shows the answers with their replies; the snapshot style shows each
        /// student's answer files, opening the detail view on a click.
        /// </summary>
        private void ViewStyle_OnChecked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before the lists exist.
            if (SuggestionListContent == null || SnapshotList == null)
                return;

            // IsChecked is nullable; comparing with true makes an unset state show the snapshot
            // list.
            bool listStyle = RbListStyle.IsChecked == true;
            SuggestionListContent.Visibility = listStyle ? Visibility.Visible : Visibility.Collapsed;
            SnapshotList.Visibility = listStyle ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion

        #region "返回顶部"

        private void moreContent_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the suggestion list back to its top through its own BackToTop method.
            this.SuggestionListContent.BackToTop(this.SuggestionListContent);
        }

        #endregion

    }
}
