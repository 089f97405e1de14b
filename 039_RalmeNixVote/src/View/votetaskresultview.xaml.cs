/*
 * Shows a vote task's results and, when the add-in runs in answer-device mode, runs a live vote
 * through the answer-device service. The constructor builds the view model and subscribes to
 * top-layer changes. Loaded starts the refresh timer and, unless the vote has ended, starts the
 * device action and registers for device feedback, connection messages and other answer layers
 * opening. Device votes pass from VoteActionCallback into the view model, while ending,
 * restarting, a disconnect or another answer layer opening stop or restart the action. Click and
 * chart handlers build detail views, shown as a popup in the report environment and through the
 * teach center service elsewhere.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.OrderRadio;
using RalmeNix.Core;
using RalmeNix.CustomControls.BarChart;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Vote;
using RalmeNix.JsonModel.Vote.VoteRecord;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils.AutoNum;
using RalmeNix.Vote.Service;
using RalmeNix.Vote.ViewModel;
using MelroRex.LaunchUtils;
using DelVoteInfoServiceReq = RalmeNix.JsonModel.Vote.DelVoteInfo.DelVoteInfoServiceReq;
using DelVoteInfoServiceResp = RalmeNix.JsonModel.Vote.DelVoteInfo.DelVoteInfoServiceResp;
using VoteItem = RalmeNix.JsonModel.Vote.VoteItem;

namespace RalmeNix.Vote.View
{
    /// <summary>
    /// VoteTaskResultView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultView looks a child view up as (child type, Single, the task's show model and
    // environment), in each place 046's result view is opened: in class (011, answer mode as
    // OnlyShowResource), a class's answers (029), a class's task list (051), a taught lesson (051).
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student)]
    public partial class VoteTaskResultView : ITeachChildTaskView
    {
        /// <summary>
        /// The view model every handler works on. It stays null in design mode, and only
        /// TopLayerChangedCallback and Unloaded check for that.
        /// </summary>
        public VoteTaskResultViewModel _voteTaskResultViewModel;
        /// <summary>
        /// Key of the layer hosting this view, set from outside. TopLayerChangedCallback compares
        /// it with the key of the layer that came to the top.
        /// </summary>
        public string LayerKey { get; set; }

        public VoteTaskResultView()
        {
            InitializeComponent();
            // In the designer the constructor stops here, so no view model is created and no
            // messenger registration is made.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            _voteTaskResultViewModel = new VoteTaskResultViewModel();

            // Teacher mode is true only when the add-in environment is TeachCenter.
            _voteTaskResultViewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
            _voteTaskResultViewModel.IsAnweModel = ContextService.AddInDataCtx.IsAnweModel;
            // Starts as begun. Loaded may later set it to false or to FirstBegin.
            _voteTaskResultViewModel.IsBegin = true;

            DataContext = _voteTaskResultViewModel;
            // Registering with this as the token lets Unloaded remove exactly this view's
            // subscription.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                     .Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        private void TopLayerChangedCallback(string s)
        {
            if (_voteTaskResultViewModel == null)
                return;

            // Auto refresh runs only while this view's layer is on top. If another layer's key
            // arrives, s differs from LayerKey and refreshing is switched off until this key comes
            // back.
            _voteTaskResultViewModel.AutoRefreshEnable = Equals(s, LayerKey);
        }
        private void VoteTaskResultView_Loaded(object sender, RoutedEventArgs e)
        {
            // The steps run in this order: the owner window service is set before the view model's
            // Loaded, and InitTimer creates RefreshTimer before it is started.
            _voteTaskResultViewModel.OwnWindowService = new GetOwnWindowService(this);
            _voteTaskResultViewModel.AutoRefreshEnable = true;
            _voteTaskResultViewModel.Loaded();
            _voteTaskResultViewModel.InitTimer();
            _voteTaskResultViewModel.RefreshTimer.Start();

            // Outside answer-device mode the view only shows results, and no device action or
            // device subscription is set up.
            if (!ContextService.AddInDataCtx.IsAnweModel)
                return;

            // Sends this view as the payload, so other vote views registered for CloseCurVote end
            // their votes. This view registers its own CloseCurVote only further down, after the
            // notification is sent.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //通知答题器应用层，该层被打开
            messanger.NotifyColleagues(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);

            if (_voteTaskResultViewModel.DesignModel.status.Equals("1"))//如果已经结束请求
                return;

            // With no base station connection or no bound devices, the vote is marked as not begun
            // and the device is never started.
            if (!CanStartAction())
            {
                _voteTaskResultViewModel.IsBegin = false;
                return;
            }
            // Votes with more than ten items are refused with a message, and the device action is
            // not started.
            if (_voteTaskResultViewModel.DesignModel.itemList.Count > 10)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Vote_NotSupportMorethan10"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                return;
            }

            // IsBegin follows FirstBegin, and the device action, message registrations and
            // maxVotes default below run only on a first begin.
            _voteTaskResultViewModel.IsBegin = _voteTaskResultViewModel.FirstBegin;
            //开启投票
            if (_voteTaskResultViewModel.FirstBegin)
            {
                // Single choice passes the item count. Multiple choice uses the overload that also
                // takes maxVotes. The third argument is always the negation of IsMultipleChoice.
                var answerService = BusinessFactory.GetInstance().GetAnswerDeviceService();
                //开启投票任务 modify for vote 
                if (!_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice)
                    answerService.StartAction(CommandType.Vote, true, !_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice, _voteTaskResultViewModel.TeachChildTask.VoteItems.Count, false);
                else
                {
                    // A maxVotes of zero is replaced by the item count, so with four vote items
                    // the device accepts up to four choices.
                    if (_voteTaskResultViewModel.DesignModel.maxVotes == 0)
                        _voteTaskResultViewModel.DesignModel.maxVotes = _voteTaskResultViewModel.TeachChildTask.VoteItems.Count;
                    answerService.StartAction(CommandType.Vote, true, !_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice, _voteTaskResultViewModel.TeachChildTask.VoteItems.Count, _voteTaskResultViewModel.DesignModel.maxVotes, false);
                }
                // Each UnRegister comes before its Register, so a repeated Loaded replaces the
                // subscription instead of adding a second one.
                messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
                messanger.Register(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, new Action<object>(CloseCurVote), this);
                //注册投票反馈(投票任务与抢答任务处理方式一致，弹答题情况直至老师关闭)
                messanger.UnRegister("AnswerDeviceMsg", this);
                // Device feedback reaches VoteActionCallback, which forwards only vote commands to
                // the view model.
                messanger.Register<AnswerDeviceMessager>("AnswerDeviceMsg", VoteActionCallback, this);
                //答题器连接相关提示
                messanger.UnRegister("AnswerDeviceConnMsg", this);
                messanger.Register<AnswerDeviceMessager>("AnswerDeviceConnMsg", AnswerDeviceConnectionCallback, this);
            }
        }

        /// <summary>
        /// Checks the base station connection first and then the bound student count. The first
        /// failure shows a modeless message and returns false.
        /// </summary>
        private bool CanStartAction()
        {
            //先判断基站是否连接
            if (!BusinessFactory.GetInstance().GetAnswerDeviceService().IsConnection())
            {
                MsgBoxService.ShowMsg("答题器基站设备未连接,请连接设备后再试!", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modaless);
                return false;
            }
            //判断是否有绑定的答题器设备
            if (BusinessFactory.GetInstance().GetAnswerDeviceBusinessService().GetStudentsCount() == 0)
            {
                MsgBoxService.ShowMsg("没有获取到已绑定的答题器设备信息", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modaless);
                return false;
            }
            return true;
        }


        private void VoteActionCallback(AnswerDeviceMessager parm)
        {
            // The device messenger also carries other command types, and those are ignored here.
            if (parm.At != CommandType.Vote)
                return;

            _voteTaskResultViewModel.SendVoteResult(parm);
        }

        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// Does nothing, so closing is never cancelled by this view.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
        }

        public void Dispose()
        {
            // The view model is always disposed. Only in answer-device mode does Dispose also stop
            // the vote action and remove the device subscriptions. The top-layer subscription is
            // removed in Unloaded instead.
            _voteTaskResultViewModel.Dispose();
            if (!ContextService.AddInDataCtx.IsAnweModel)
                return;
            BusinessFactory.GetInstance().GetAnswerDeviceService().StopAction(CommandType.Vote, false);
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister("AnswerDeviceMsg", this);
            messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            messanger.UnRegister("AnswerDeviceConnMsg", this);
        }
        public UserControl GetUIObject()
        {
            // The host gets this control itself as its UI element.
            return this;
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // This setter and the three after it only pass their argument on to the view model.
            _voteTaskResultViewModel.SetChildTaskInfo(teachChildTaskInfo);
        }

        public void SetClassId(string classId)
        {
            _voteTaskResultViewModel.SetClassId(classId);
        }

        public void SetIsAnswerView( bool isAnswerView = false)
        {
            _voteTaskResultViewModel.SetIsAnswerView( isAnswerView);
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _voteTaskResultViewModel.SetTeachTaskInfo(teachTaskInfo);
        }

        private void CbOpen_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
                return;
            // A null IsChecked counts as unchecked. Unchecked clamps the info text to 40 units of
            // height, and checked lifts the limit.
            var isChecked = checkBox.IsChecked != null && (bool)checkBox.IsChecked;
            TbInfo.MaxHeight = isChecked ? double.PositiveInfinity : 40;
        }
        private void BtnNonVoting_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;
             // The non-voting student groups come from the view model and become the DataContext
             // of a VoteNoParticipate view.
             var dataGroupList = _voteTaskResultViewModel.GetNonVotingInfo();
            var voteNoParticipate = new VoteNoParticipate
            {
                DataContext = dataGroupList
            };

            // In the report environment the view opens as a 600 by 400 popup over the ancestor
            // window. Elsewhere it is loaded through the teach center service with the same title.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report)
            {
                var size = new Size(600, 400);
                AiPopupWin.Show(this.GetAncestor<Window>(), voteNoParticipate, size, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_UndecidedStudents"), ModelStatus.NoChanged, true, true);
                return;
            }
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                                   .LoadMedia(voteNoParticipate, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Normal, LanguageFactory.GetStringByKey("GlobalLanguage_UndecidedStudents"), AddinService.Enum.ResourcePlayer.ResourceLevel.Default);
        }
        private void RdoSort_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender is OrderRadioButton)
            {
                var btn = sender as OrderRadioButton;
                var item = btn.Tag as string;
                // Maps the button's OrderType to a sort code for the item key in Tag: "" gives 2,
                // "DESC" gives 1 and "ASC" gives 3. Any other value changes nothing.
                if (btn.OrderType == "")
                    _voteTaskResultViewModel.SetSort(2, item);
                else if (btn.OrderType == "DESC")
                    _voteTaskResultViewModel.SetSort(1, item);
                else if (btn.OrderType == "ASC")
                    _voteTaskResultViewModel.SetSort(3, item);
            }
        }
        /// <summary>
        /// Builds the label for a vote option. When voteType is "1" it is a letter from sequenceNo
        /// through AutoNumFieldUtils. Otherwise it is the score followed by the localized score
        /// word, so a score of 5 gives "5" plus that word.
        /// </summary>
        private string GetTitleName(string voteType, int sequenceNo, int score)
        {
            //是否规范答题，为1规范
            bool norAsk = false;
            if ((voteType != null && voteType.Equals("1")))
            {
                norAsk = true;
            }
            var sequence = System.Convert.ToInt32(sequenceNo);
            var mScore = System.Convert.ToString(score);
            if (norAsk)
                return AutoNumFieldUtils.GetAutoNum(AutoNumType.Letters, sequence);
            if (string.IsNullOrEmpty(mScore))
                return LanguageFactory.GetStringByKey("Vote_0ScoreB");

            return mScore + LanguageFactory.GetStringByKey("GlobalLanguage_Score");
        }
        private void CheckBoxItem_OnChecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            VoteItem item = new VoteItem();
            if (checkBox != null)
            {
                item = checkBox.Tag as VoteItem;
                // A missing item or one with no groups shows the no-students message instead of
                // opening an empty list.
                if (item == null||item.groupList==null||item.groupList.Count==0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Vote_SelectNoStudents"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                    return;
                }
            }
            // Sorts groupList in place by groupId with string.Compare, so the VoteItem's own list
            // is reordered. For example, ids "3", "1", "2" end as "1", "2", "3".
            for (int i = 0; i < item.groupList.Count; i++)
            {
                for (int j = i + 1; j < item.groupList.Count; j++)
                {
                    if (string.Compare(item.groupList[i].groupId, item.groupList[j].groupId) > 0)
                    {
                        GroupInfo temp = item.groupList[i];
                        item.groupList[i] = item.groupList[j];
                        item.groupList[j] = temp;
                    }
                }
            }
            // The popup receives a ToList copy of the sorted groups.
            var voteNoParticipate = new VoteNoParticipate
            {
                DataContext = item.groupList.ToList()
            };
            // The title inserts the option label, a letter or a score, into the localized format
            // string.
            var voteScoreRange = GetTitleName(item.voteType, item.sequenceNo, item.score);
           var messageTitle = string.Format(LanguageFactory.GetStringByKey("Vote_SelectStudentVoteFormat"), voteScoreRange);

            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report)
            {
                var size = new Size(600, 400);
                AiPopupWin.Show(this.GetAncestor<Window>(), voteNoParticipate, size, new Thickness(0), messageTitle, ModelStatus.NoChanged, true, true);
                return;
            }
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                                   .LoadMedia(voteNoParticipate, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Normal, messageTitle, AddinService.Enum.ResourcePlayer.ResourceLevel.Default);
        }
        private void BtnScore_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;

            // Without a design model there is no vote id to query, so nothing is shown.
            var voteModel = _voteTaskResultViewModel.DesignModel;
            if (voteModel == null)
            {
                return;
            }

            // The publish entry matching the current class id supplies both the group flag here
            // and the publish id in the request.
            var isGroup = _voteTaskResultViewModel.TeachChildTask.TeachTaskPublishClasses.FirstOrDefault(x => x.ClassId == _voteTaskResultViewModel._classId).IsGroup;

            var handleGetReq = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentVoteReq, GetStudentVoteRsp>();
            var req = new GetStudentVoteReq
            {
                voteId = voteModel.voteId,
                classId = _voteTaskResultViewModel._classId,
                publishId = _voteTaskResultViewModel.TeachChildTask.TeachTaskPublishClasses.FirstOrDefault(x => x.ClassId == _voteTaskResultViewModel._classId).PublishId
            };

            GetStudentVoteRsp rsp;
            string strError;
            //读取关联投票数据
            if (!handleGetReq.GetJsonData(req, out rsp, out strError) || rsp == null || rsp.voteInfo == null)
            {
                // If the request fails or returns no vote info, the error is logged and no score
                // view opens.
                Log.Write(Log.LogType.Error, strError, "数据更新失败！");
                return;
            }

            // The received count adds the received and failed-receive lists. The child vote is
            // picked by the index GetTheme returns for the vote id. sum takes totalScore's value
            // from before this response, because totalScore is overwritten right after, so those
            // two assignments must keep their order.
            voteModel.receiveNum = rsp.receiveList.Count() + rsp.receiveFailedList.Count();
            //提交份数
            voteModel.commitVoteSum = rsp.voteInfo.childVoteList[_voteTaskResultViewModel.GetTheme(voteModel.voteId)].commitVoteSum;
            //平均分
            voteModel.average = Math.Round(rsp.voteInfo.childVoteList[_voteTaskResultViewModel.GetTheme(voteModel.voteId)].average, 2);
            //总分
            voteModel.sum = voteModel.totalScore;
            //满分
            voteModel.totalScore = rsp.voteInfo.childVoteList[_voteTaskResultViewModel.GetTheme(voteModel.voteId)].totalScore;
            voteModel.groupVoteList = rsp.voteInfo.childVoteList[_voteTaskResultViewModel.GetTheme(voteModel.voteId)].groupVoteList;
            if (voteModel.groupVoteList != null)
            {
                foreach (var item in voteModel.groupVoteList)
                {
                    // Group averages are rounded to two decimals for display, for example 83.456
                    // becomes 83.46.
                    item.groupAverage = Math.Round(item.groupAverage, 2); //小组平均分
                }
            }

            // The score detail view gets the class id, the task info, the updated model and the
            // group flag.
            var getVoteScoreDetail = new GetVoteScoreDetail
            {
                _classId = _voteTaskResultViewModel._classId,
                teachTaskInfo = _voteTaskResultViewModel._teachTaskInfo,
                CurrentTaskVoteModel = voteModel,
                isGroup = isGroup
            };
            // The same rule as the other detail views applies: a popup in the report environment,
            // and the teach center service otherwise.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report)
            {
                var size = new Size(600, 400);
                AiPopupWin.Show(this.GetAncestor<Window>(), getVoteScoreDetail, size, new Thickness(0), LanguageFactory.GetStringByKey("Vote_ScoreView"), ModelStatus.NoChanged, true, true);
                return;
            }
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                       .LoadMedia(getVoteScoreDetail, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Normal, LanguageFactory.GetStringByKey("Vote_ScoreView"), AddinService.Enum.ResourcePlayer.ResourceLevel.Default);
        }
        private void ItemFile_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler needs an AiIcon whose parent is a Grid and whose Tag is a vote FileInfo.
            // If any of these is missing, it returns.
            var checkBox = sender as AiIcon;
            if (checkBox == null)
                return;
            var grid = checkBox.Parent as Grid;
            if (grid == null)
                return;
            var fileInfo = checkBox.Tag as JsonModel.Vote.FileInfo;
            if (fileInfo == null)
                return;
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report)
            {
                // In the report environment the file opens as a dialog through a resource loader
                // for self view.
                PlayerFactory.GetResourceLoader(fileInfo, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report, AddinService.Enum.Resource.ResourceShowType.Default, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.ResourceSelfView)
                           .ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.Self, AddinService.Enum.ResourcePlayer.ResourceLevel.Default, true);
                return;
            }

            // Outside the report environment the file is loaded by the teach center service for
            // online exploring.
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                       .LoadMedia(fileInfo, AddinService.Enum.Resource.ResourceShowType.OnlineExplore, null);
        }

        private void VoteTaskResultView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the refresh timer before disposing the view model. The device feedback
            // subscription is removed by BtnEnd_Click and Dispose, not here.
            if (_voteTaskResultViewModel != null)
            {
                _voteTaskResultViewModel.RefreshTimer.Stop();
                _voteTaskResultViewModel.Dispose();
            }
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //取消消息挂载
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            messanger.UnRegister("AnswerDeviceConnMsg", this);
        }
        private void barChart_StartSelectOption(object sender, RoutedEventArgs e)
        {
            // Chart selection works like CheckBoxItem_OnChecked, but the VoteItem comes from the
            // Tag of the selected x-axis data model.
            var selectOption = e.OriginalSource as AxisXDataModel;
            VoteItem item = new VoteItem();
            if (selectOption != null)
            {
                item = selectOption.Tag as VoteItem;
                if (item == null || item.groupList == null || item.groupList.Count == 0)
                {

                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Vote_SelectNoStudents"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                    return;
                }
            }
            // Sorts the selected option's groups in place by groupId, as in
            // CheckBoxItem_OnChecked.
            for (int i = 0; i < item.groupList.Count; i++)
            {
                for (int j = i + 1; j < item.groupList.Count; j++)
                {
                    if (string.Compare(item.groupList[i].groupId, item.groupList[j].groupId) > 0)
                    {
                        GroupInfo temp = item.groupList[i];
                        item.groupList[i] = item.groupList[j];
                        item.groupList[j] = temp;
                    }
                }
            }
            var voteNoParticipate = new VoteNoParticipate
            {
                DataContext = item.groupList.ToList()
            };

            var voteScoreRange = GetTitleName(item.voteType, item.sequenceNo, item.score);
            var messageTitle = string.Format(LanguageFactory.GetStringByKey("Vote_SelectStudentVoteFormat"), voteScoreRange);
            
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Report)
            {
                var size = new Size(600, 400);
                AiPopupWin.Show(this.GetAncestor<Window>(), voteNoParticipate, size, new Thickness(0), messageTitle, ModelStatus.NoChanged, true, true);
                return;
            }
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                       .LoadMedia(voteNoParticipate, null, AddinService.Enum.ResourcePlayer.ResourceJoint.Normal, messageTitle, AddinService.Enum.ResourcePlayer.ResourceLevel.Default);
        }

        private void CheckBoxResult_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking this box switches the display back to Mode1.
            if ((sender as AiCheckBox).IsChecked==false)
            {
                Mode1.IsChecked = true;
            }
        }
        private void Mode2_Checked(object sender, RoutedEventArgs e)
        {
            // Checking Mode2 broadcasts a reset so that bar charts listening for it redraw.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                       .NotifyColleagues(SystemMsg.MSG_RESETBARCAHART);
        }

        /// <summary>
        /// 答题器连接
        /// </summary>
        /// <param name="obj"></param>
        private void AnswerDeviceConnectionCallback(AnswerDeviceMessager obj)
        {
            if (Equals(obj.cbMsg, "2"))//断开连接，关闭投票
            {
                // BtnEnd_Click does not use sender or e, so it can be called with nulls.
                BtnEnd_Click(null, null);
            }
        }
        /// <summary>
        /// 关闭之前的投票
        /// </summary>
        /// <param name="obj"></param>
        private void CloseCurVote(object obj)
        {
            // The vote is ended only when a different view announced an opened answer layer. This
            // view's own notification is skipped, and the end call runs through
            // DispatcherUtils.Invoke.
            if (!Equals(obj, this))
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    BtnEnd_Click(null, null);
                }));
            }
        }
        //终止投票
        private void BtnEnd_Click(object sender, RoutedEventArgs e)
        {
            // The vote is marked ended in every mode. Only answer-device mode goes on to stop the
            // device action and remove the three device and layer subscriptions. The top-layer
            // subscription stays, so auto refresh keeps following the top layer.
            _voteTaskResultViewModel.IsBegin = false;

            if (!ContextService.AddInDataCtx.IsAnweModel)
                return;

            BusinessFactory.GetInstance().GetAnswerDeviceService().StopAction(CommandType.Vote, false);
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister("AnswerDeviceMsg", this);
            messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            messanger.UnRegister("AnswerDeviceConnMsg", this);
        }
        //重新开始
        private void BtnReStart_Click(object sender, RoutedEventArgs e)
        {
            // Restarting clears submitted data, so it asks for confirmation first and returns on
            // Cancel.
            if (MsgBoxService.ShowMsg("将清空已提交信息，是否继续?", MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Cancel)
                return;

            //先判断基站是否连接
            if (!CanStartAction())
            {
                return;
            }
            // Restart applies the same connection, device and ten-item checks as Loaded.
            if (_voteTaskResultViewModel.DesignModel.itemList.Count > 10)
            {

                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Vote_NotSupportMorethan10"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Dialog);
                return;
            }

            // Marked as begun before the server records for this publish id are deleted.
            _voteTaskResultViewModel.IsBegin = true;

            DelVoteInfoServiceReq reqPara = new DelVoteInfoServiceReq();
            reqPara.publishId = _voteTaskResultViewModel.GetPublishId();
            string strError;
            DelVoteInfoServiceResp resp;
            // If the delete request fails, the error is logged and the device action is not
            // restarted.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DelVoteInfoServiceReq, DelVoteInfoServiceResp>().GetJsonData(reqPara, out resp, out strError))
            {
                Log.Write(Log.LogType.Error, strError, "数据清空失败！");
                return;
            }
            // The view model reloads and fetches vote records again, so the cleared results show
            // before the device restarts.
            _voteTaskResultViewModel.Loaded();
            _voteTaskResultViewModel.GetVoteRecordData();
            var answerService = BusinessFactory.GetInstance().GetAnswerDeviceService();
            //开启投票任务 modify for vote 
            if (!_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice)
                answerService.StartAction(CommandType.Vote, true, !_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice, _voteTaskResultViewModel.TeachChildTask.VoteItems.Count, false);
            else
            {
                // As in Loaded, a maxVotes of zero becomes the item count before a multiple-choice
                // start.
                if (_voteTaskResultViewModel.DesignModel.maxVotes == 0)
                    _voteTaskResultViewModel.DesignModel.maxVotes = _voteTaskResultViewModel.TeachChildTask.VoteItems.Count;
                answerService.StartAction(CommandType.Vote, true, !_voteTaskResultViewModel.TeachChildTask.IsMultipleChoice, _voteTaskResultViewModel.TeachChildTask.VoteItems.Count, _voteTaskResultViewModel.DesignModel.maxVotes, false);
            }

            // Re-registers the feedback, layer-opened and connection handlers, each after an
            // UnRegister, so none is added twice.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister("AnswerDeviceMsg", this);
            //注册投票反馈(投票任务与抢答任务处理方式一致，弹答题情况直至老师关闭)
            messanger.Register<AnswerDeviceMessager>("AnswerDeviceMsg", VoteActionCallback, this);
            messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            messanger.Register(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, new Action<object>(CloseCurVote), this);
            //注册答题器连接事件
            messanger.UnRegister("AnswerDeviceConnMsg", this);
            messanger.Register<AnswerDeviceMessager>("AnswerDeviceConnMsg", AnswerDeviceConnectionCallback, this);
        }
        private void AiScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel input as a fresh MouseWheelEvent with the sender as source on
            // scrollViewer, so scrolling over the inner viewer moves the outer one.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

            e2.RoutedEvent = MouseWheelEvent;

            e2.Source = sender;

            scrollViewer.RaiseEvent(e2);
        }
    }
}
