/*
 * Lets a teacher pick one vote topic from a list, choose how many options it has, and publish it.
 * Publishing first saves the vote through a JSON data service, tagged with the current
 * courseware's ids. It then uses the returned vote id to send a control message carrying the same
 * vote to the students of the chosen groups, and finally closes through the view model's
 * CloseCommand. Selection state lives in the view model: the radio-button and title handlers write
 * selectIndex, the combo box writes itemsNum, and btnPublish_Click reads both. SetViewModel must
 * run before any non-empty handler fires, because they all dereference the viewModel field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.UIResources.Controls;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.JsonModel.Vote;
using RalmeNix.JsonModel.Vote.AddVote;
using RalmeNix.UIResources.Enums;
using RalmeNix.Vote.Service;
using RalmeNix.Vote.ViewModel;
using MelroRex.LaunchUtils;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Vote.View
{
    /// <summary>
    /// VoteTopicSelectView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Regular, UsageEnvironment = ResourceEnvironment.Regular, ShowType = ResourceShowType.WithSameControl)]
    [ResourceContract(TypeHot = HotType.Vote, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public partial class VoteTopicSelectView : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        /// <summary>
        /// Set only by SetViewModel. It stays null until then, and Dispose checks for null before
        /// using it.
        /// </summary>
        public VoteTopicSelectViewModel viewModel;

        public VoteTopicSelectView()
        {
            InitializeComponent();
            // In the designer the constructor returns before hooking Loaded, so design-time
            // rendering never runs load logic.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Loaded += VoteTopicSelectView_Loaded;
        }

        private void VoteTopicSelectView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region IResourcePart 成员

        /// <summary>
        ///     释放
        /// </summary>
        public void Dispose()
        {
            // Disposal is passed on to the view model only when one has been set.
            if (viewModel != null)
                viewModel.Dispose();
        }

        /// <summary>
        /// 两种样式切换选中时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckImg_Checked(object sender, RoutedEventArgs e)
        {
            var checkImg = sender as AiRadioButton;
            if (checkImg == null)
                return;
            // The checked button's DataContext is the VoteModel of its row and is used to tell
            // which topic was chosen.
            var voteModel = checkImg.DataContext as VoteModel;
            // Every other topic gets IsChose cleared, so only one stays chosen. If the DataContext
            // is not a VoteModel, nothing is cleared and each pass writes selectIndex, leaving the
            // last topic's TopicNum.
            foreach (VoteModel item in viewModel.TopicList)
            {
                if ((voteModel != null) && item.TopicNum != voteModel.TopicNum)
                {
                    item.IsChose = false;
                }
                else
                {
                    // selectIndex takes the topic's TopicNum converted to an int, not its list
                    // position. btnPublish_Click later uses that number as an index into
                    // TopicList.
                    viewModel.selectIndex = System.Convert.ToInt32(item.TopicNum);
                }
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 切换班级和组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbGroup_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 选择按钮个数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cbItems = sender as AiComboBox;
            if (cbItems == null)
                return;
            // The combo box's first entry means two options. For example, SelectedIndex 2 gives
            // itemsNum 4, which becomes options A to D at publish. With no selection,
            // SelectedIndex is -1 and itemsNum becomes 1.
            viewModel.itemsNum = cbItems.SelectedIndex + 2;
        }

        /// <summary>
        /// 发布
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            // selectIndex is used to index TopicList and may be lowered below; finalIndex keeps
            // the original choice and decides which option set is built.
            int selectIndex = viewModel.selectIndex;
            int finalIndex = selectIndex;
            // Example: with three topics and selectIndex 3, selectIndex becomes 2. The title,
            // groups and child votes then come from TopicList[2], while finalIndex 3 still builds
            // the agree/against/give-up options.
            if (viewModel.TopicList.Count < 4 && selectIndex == 3)
            {
                //new立场类型的没有第四个
                selectIndex--;
            }
            // If the index is past the end of the list, publishing does nothing, with no message
            // and no server call.
            if (viewModel.TopicList.Count <= selectIndex)
                return;
            //添加试题到数据库
            var req = new AddVoteReq();
            req.vote = new VoteModel
            {
                title = viewModel.TopicList[selectIndex].TopicName,
                sourcetype = "1",//老师投的这个参数为1
                voteType = VoteTypeEnum.unvoted.EnumToString(),
                multiplechoice = viewModel.TopicList[selectIndex].IsMulChoice ? "1" : "0"
            };
            // An empty course hour id is sent as null rather than as an empty string.
            req.courseHourId = string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.courseHourId) ? null : ContextService.AddInDataCtx.CurrentCourseware.courseHourId;
            req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
            req.coursewareId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId;
            req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            // The option list starts empty and is filled by the switch below. A finalIndex outside
            // 0 to 3 saves the vote with no options.
            req.vote.itemList = new System.Collections.ObjectModel.ObservableCollection<VoteItem>();
            string errInfo;
            // The same switch is repeated further down for the pushed message, so the stored vote
            // and the message show the same options unless the topic has child votes.
            switch (finalIndex)
            {
                case 0://多选
                    for (int i = 0; i < viewModel.itemsNum; i++)
                    {
                        //改逻辑要与OnReceiveStudentAnswer处的对应
                        var item = new VoteItem();
                        item.sequenceNo = i + 1;
                        // Options are lettered from 'A' with 1-based sequence numbers. For
                        // example, i = 2 gives sequence 3 and content "C".
                        item.content = ((char)('A' + i)).ToString();
                        req.vote.itemList.Add(item);
                    }
                    break;
                case 1://判断
                    var correctItem = new VoteItem();
                    correctItem.sequenceNo = 1;
                    correctItem.content = LanguageFactory.GetStringByKey("GlobalLanguage_Correct");
                    var wrongItem = new VoteItem();
                    wrongItem.sequenceNo = 2;
                    wrongItem.content = LanguageFactory.GetStringByKey("GlobalLanguage_Wrong");
                    req.vote.itemList.Add(correctItem);
                    req.vote.itemList.Add(wrongItem);
                    break;
                case 2://分组
                    // One option per group, from 1 to totalNumTeam converted to an int, each
                    // labelled through the Vote_GroupFormat string with its sequence number.
                    for (int i = 0; i < System.Convert.ToInt32(viewModel.totalNumTeam); i++)
                    {
                        var item = new VoteItem();
                        item.sequenceNo = i + 1;
                        item.content = string.Format(LanguageFactory.GetStringByKey("Vote_GroupFormat"), item.sequenceNo);
                        req.vote.itemList.Add(item);
                    }
                    break;

                case 3://立场
                    // Stance votes always get exactly three fixed options: agree, against and give
                    // up, numbered 1 to 3.
                    var itemA = new VoteItem();
                    itemA.sequenceNo = 1;
                    itemA.content = LanguageFactory.GetStringByKey("Vote_Agree6");
                    var itemB = new VoteItem();
                    itemB.sequenceNo = 2;
                    itemB.content = LanguageFactory.GetStringByKey("Vote_Against");
                    var itemC = new VoteItem();
                    itemC.sequenceNo = 3;
                    itemC.content = LanguageFactory.GetStringByKey("Vote_GiveUp");
                    req.vote.itemList.Add(itemA);
                    req.vote.itemList.Add(itemB);
                    req.vote.itemList.Add(itemC);
                    break;
            }
            AddVoteResp resp;
            // The vote is saved first. On failure the error text is shown and the method returns
            // before anything is sent to students.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddVoteReq, AddVoteResp>()
                .GetJsonData(req, out resp, out errInfo, true))
            {
                MsgBoxService.ShowMsg(errInfo,LanguageFactory.GetStringByKey("GlobalLanguage_Error"));
                return;
            }
            //添加试题
            req.vote.voteId = resp.voteId;
            var pushService = new PushService();

            #region 将信令消息发送给学生

            {
                // group collects comma-separated group ids and userIdList collects the student ids
                // of those same groups.
                var group = string.Empty;
                var userIdList = new List<string>();
                // If IsAll is true, every group goes in; if it is false, only the checked groups
                // are used.
                if (viewModel.TopicList[selectIndex].IsAll)
                {
                    foreach (GroupInfo item in viewModel.TopicList[selectIndex].groupList)
                    {
                        group += item.groupId + ",";
                        foreach (StudentInfo item1 in item.studentList)
                        {
                            userIdList.Add(item1.studentId);
                        }
                    }
                }
                else
                {
                    foreach (GroupInfo item in viewModel.TopicList[selectIndex].groupList)
                    {
                        if (item.IsSelected)
                        {
                            group += item.groupId + ",";
                            foreach (StudentInfo item1 in item.studentList)
                            {
                                userIdList.Add(item1.studentId);
                            }
                        }
                    }
                }

                // Removes the trailing comma, so "g1,g2," becomes "g1,g2". When no group was
                // taken, group stays empty.
                if (group != string.Empty) group = group.Substring(0, group.LastIndexOf(",", StringComparison.Ordinal));
                // Left empty, so the message carries no finish time.
                var finishTime = "";
                var sendRequest = new SendControlMessageReq
                {
                    messageType = "21",//【必选】消息类型
                    classId = ContextService.AddInDataCtx.VncInfo.classId,//【必选】班级Id
                    needReceipt = "1",//【必选】1：需要回执；0：不需要回执
                    teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,//【必选】 教师id
                    recipientType = "1",//【必选】接受者类型 1：班级
                    content = "",//消息正文 【可不填】
                    groupIds = group,//【可不填】
                    scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,//【可不填】
                    studentIdList = userIdList,//【可不填】recipientType为1指定班级，2指定学生时，使用本属性
                    vote = new RalmeNix.JsonModel.Message.SendControlMessage.Vote
                    {
                        voteId = req.vote.voteId,//【必选】互动题id
                        title = viewModel.TopicList[selectIndex].TopicName,//【必选】标题
                        itemList = new List<RalmeNix.JsonModel.Message.SendControlMessage.Item>(),//【必选】
                        questionId = Guid.NewGuid().ToString(),//【必选】试题id
                        multipleChoice = viewModel.TopicList[selectIndex].IsMulChoice ? "1" : "0",//【必选】0 为单选题,1 为多选题
                        voteType = viewModel.TopicList[selectIndex].voteType,//【必选】1： 判断，2：单选, 3： 多选,4： 组选，5： 立场, 6 组内评,7 他组评
                        finishTime = finishTime//【可不填】完成时间（多用于组内评，期默认为组建设置的组内评完成时间）
                    }
                };
                // When the topic has child votes, the pushed options come from them: each title is
                // converted from XAML to HTML and followed by its description. The stored vote
                // still uses the switch-built options.
                if (viewModel.TopicList[selectIndex].childVoteList != null)//有子投票项时投票选项从子投票项里读出来
                {
                    foreach (VoteModel item in viewModel.TopicList[selectIndex].childVoteList)
                    {
                        string innercontent = XamlToHtmlConverter.ConvertXamlToHtml(item.title) + item.description;
                        sendRequest.vote.itemList.Add(new RalmeNix.JsonModel.Message.SendControlMessage.Item() { sequenceNo = item.sequenceno, content = innercontent });
                    }
                }
                else
                {

                    // Replaces the empty list made in the initializer with another empty list
                    // before the switch fills it.
                    sendRequest.vote.itemList = new System.Collections.Generic.List<RalmeNix.JsonModel.Message.SendControlMessage.Item>();
                    switch (finalIndex)
                    {
                        case 0://多选
                            for (int i = 0; i < viewModel.itemsNum; i++)
                            {
                                //改逻辑要与OnReceiveStudentAnswer处的对应
                                var item = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                                {
                                    sequenceNo = (i + 1).ToString(),
                                    content = ((char)('A' + i)).ToString()
                                };
                                sendRequest.vote.itemList.Add(item);
                            }
                            break;
                        case 1://判断
                            var correctItem = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                            {
                                sequenceNo = "1",
                                content = LanguageFactory.GetStringByKey("GlobalLanguage_Correct")
                            };
                            var wrongItem = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                            {
                                sequenceNo = "2",
                                content = LanguageFactory.GetStringByKey("GlobalLanguage_Wrong")
                            };
                            sendRequest.vote.itemList.Add(correctItem);
                            sendRequest.vote.itemList.Add(wrongItem);
                            break;
                        case 2://分组
                            // Group options are numbered as strings here, while the saved vote
                            // uses ints, but the labels are formatted the same way.
                            for (int i = 0; i < System.Convert.ToInt32(viewModel.totalNumTeam); i++)
                            {
                                var item = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                                {
                                    sequenceNo = (i + 1).ToString()
                                };
                                item.content = string.Format(LanguageFactory.GetStringByKey("Vote_GroupFormat"), item.sequenceNo);
                                sendRequest.vote.itemList.Add(item);
                            }
                            break;

                        case 3://立场
                            var itemA = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                            {
                                sequenceNo = "1",
                                content = LanguageFactory.GetStringByKey("Vote_Agree6")
                            };
                            var itemB = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                            {
                                sequenceNo = "2",
                                content = LanguageFactory.GetStringByKey("Vote_Against")
                            };
                            var itemC = new RalmeNix.JsonModel.Message.SendControlMessage.Item
                            {
                                sequenceNo = "3",
                                content = LanguageFactory.GetStringByKey("Vote_GiveUp")
                            };
                            sendRequest.vote.itemList.Add(itemA);
                            sendRequest.vote.itemList.Add(itemB);
                            sendRequest.vote.itemList.Add(itemC);
                            break;
                    }
                }

                SendControlMessageResp sendResp;
                // This overload returns no error text, so failures are reported from the
                // response's server result instead.
                if (!BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<SendControlMessageReq, SendControlMessageResp>()
                    .GetJsonData(sendRequest, out sendResp, true))
                {
                    // Result code 140001, or an empty student list, is reported as a class with no
                    // students. The method then returns without closing.
                    if (sendResp.serverResult.resultCode.ToString(CultureInfo.InvariantCulture) == "140001" || userIdList.Count < 1)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ClassHasNoStudent,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                    // Any other failure is logged with the server's code and message, and an error
                    // is shown. Execution then falls through to the close below.
                    Log.Write(Log.LogType.Error, RalmeNix.Vote.Language.LanguageFactory.LanguageKeys.Vote_FailedToVote,
                        string.Format("{2}：code={0} message={1}", sendResp.serverResult.resultCode,
                            sendResp.serverResult.resultMessage,
                            RalmeNix.Vote.Language.LanguageFactory.LanguageKeys.Vote_PlatformReturnInfo));
                    MsgBoxService.ShowMsg(RalmeNix.Vote.Language.LanguageFactory.LanguageKeys.Vote_FailedToVote,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Error);
                }
                // The dialog closes both after a successful send and after a failure that was
                // logged.
                viewModel.CloseCommand.Execute(null);
            }
            #endregion
            
        }

        #endregion

        #region IResourceView 成员

        /// <summary>
        ///     设置VIEWMODEL
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // The cast throws if the object passed in is not a VoteTopicSelectViewModel. The same
            // object also becomes the DataContext for the XAML bindings.
            this.viewModel = (VoteTopicSelectViewModel)viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        ///     获取用户界面
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion IResourcePart 成员

        #region IWinFormHostable 成员

        /// <summary>
        /// Reports that this view is not to be hosted in WinForms.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// 点击二行标题点击的是标题没有触发radiobutton的点击事件，需要手动循环设置选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpTitle_MouseLeftButtonDown(object sender,System.Windows.Input.MouseButtonEventArgs e)
        {
            // The title Canvas is expected as sender, and its name scope must contain the radio
            // button named "CheckImg".
            var check = (sender as Canvas);
            var checkImg = (AiRadioButton)check.FindName("CheckImg");
            if (checkImg == null)
                return;
            // Unlike CheckImg_Checked, this handler compares TopicNum directly, so it needs the
            // Canvas DataContext to be a VoteModel.
            VoteModel voteModel = check.DataContext as VoteModel;
            foreach (VoteModel item in viewModel.TopicList)
            {
                if (item.TopicNum != voteModel.TopicNum)
                {
                    item.IsChose = false;
                }
                else
                {
                    // The matching topic sets selectIndex the same way as CheckImg_Checked and
                    // checks its radio button in code.
                    viewModel.selectIndex = System.Convert.ToInt32(item.TopicNum);
                    checkImg.IsChecked = true;
                }
            }
        }
    }
}
