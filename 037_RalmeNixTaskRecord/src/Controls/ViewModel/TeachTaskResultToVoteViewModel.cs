/*
 * Turns a finished task's student submissions, or a set of topic suggestions, into vote options
 * that the user narrows, orders and then publishes as a vote task. InitData reads the source
 * objects from the host resource and fills VoteItemList. RefreshData then copies every item into
 * VoteItemShowList, checking and numbering the first MaxNumber of them. The check, click and move
 * commands edit the checked state and order of VoteItemShowList, and after each change
 * UpdateUpOrDownVisible renumbers the checked items and sets their move buttons. StartVoteCommand
 * sends the checked items, in display order, as one AddOrUpdateTaskReq, and AddVoteCallback closes
 * the host or shows the server's message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.JsonModel.Vote;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

using RalmeNix.Utils.AutoNum;
using Json=RalmeNix.JsonModel.Task.CommonModel;

namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    /// <summary>
    /// View model for the vote-creation panel; the ResourceContract attribute ties it to
    /// HotType.AL_VOTE_TASK in the Prepare environment with show type CANTANTE. InitData,
    /// CloseCommand and a successful publish all dereference _curResourceInfo, so SetResourceInfo
    /// has to run before them.
    /// </summary>
    [ResourceContract(TypeHot = HotType.AL_VOTE_TASK, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.CANTANTE)]
    public class TeachTaskResultToVoteViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 当前资源
        /// </summary>
        private ResourceInfo _curResourceInfo;

        /// <summary>
        /// 节点标题
        /// </summary>       
        private string _title;

        /// <summary>
        /// 是否多选
        /// </summary> 
        private bool _isMultiChoice;

        /// <summary>
        /// 所有投票项
        /// </summary>
        private ObservableCollection<TaskResultContentModel> _voteItemList;

        /// <summary>
        /// 待显示的投票项
        /// </summary>
        private ObservableCollection<TaskResultContentModel> _voteItemShowList;

        /// <summary>
        /// 投票项最大选择数
        /// </summary>
        private int _maxNumber = 2;


        #region 属性(Property)

        /// <summary>
        /// 投票项最大选择数
        /// </summary>
        public string MaxNumber
        {
            // Exposed as a string for text binding; the backing int starts at 2 and is the limit
            // that StartVoteCommand, CheckItemCommand and RefreshData compare against.
            get { return _maxNumber.ToString(); }
            set
            {
                // Empty input, such as a cleared text box, leaves the current limit unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Re-entering the same number keeps the current checks and order. Because
                // _maxNumber starts at 2, the Init methods setting "2" on a list of two or more
                // items stop here, so in that case the first RefreshData comes from LoadCommand.
                if(Equals(value, _maxNumber.ToString()))
                {
                    return;
                }
                // An accepted change calls RefreshData, which, when the list holds at least that
                // many options, rechecks the first _maxNumber of them and discards any manual
                // order or selection.
                _maxNumber = StringUtils.ToInt(value, 2);
                RefreshData();
                RaisePropertyChanged("MaxNumber");
            }
        }

        /// <summary>
        /// 节点标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 是否多选
        /// </summary>
        public bool IsMultiChoice
        {
            get { return _isMultiChoice; }
            set
            {
                _isMultiChoice = value;
                RaisePropertyChanged("IsMultiChoice");
            }
        }

        /// <summary>
        /// 所有投票项
        /// </summary>
        public ObservableCollection<TaskResultContentModel> VoteItemList
        {
            // Created on first read so callers never get null; the Init methods clear and refill
            // this same instance.
            get { return _voteItemList ?? (_voteItemList = new ObservableCollection<TaskResultContentModel>()); }
            set
            {
                _voteItemList = value;
                RaisePropertyChanged("VoteItemList");
            }
        }

        /// <summary>
        /// 待显示的投票项
        /// </summary>
        public ObservableCollection<TaskResultContentModel> VoteItemShowList
        {
            // RefreshData fills this with the same item objects as VoteItemList; move commands
            // reorder only this list, and StartVoteCommand publishes from it.
            get { return _voteItemShowList ?? (_voteItemShowList = new ObservableCollection<TaskResultContentModel>()); }
            set
            {
                _voteItemShowList = value;
                RaisePropertyChanged("VoteItemShowList");
            }
        }
        #endregion

        /// <summary>
        /// Stores the host resource for InitData, CloseCommand and AddVoteCallback, and sets its
        /// title from the GlobalLanguage_CreateVote language key.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _curResourceInfo = resourceInfo;
            if (resourceInfo == null)
            {
                _curResourceInfo.Close();
                return;
            }
            _curResourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_CreateVote");
        }

        /// <summary>
        /// Nothing is fetched before this panel opens.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }

        #region 命令


        private ICommand _loadCommand;
        /// <summary>
        /// 加载事件
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                // Loading only runs RefreshData, which does nothing while VoteItemList has fewer
                // options than _maxNumber, so InitData has to fill VoteItemList first.
                return _loadCommand ?? (_loadCommand = new RelayCommand(RefreshData));
            }
        }

        private ICommand _closeCommand;
        /// <summary>
        /// 关闭事件
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }
        /// <summary>
        /// Closes the host without sending anything.
        /// </summary>
        private void CloseCommand_Execute()
        {
            _curResourceInfo.Close();
        }

        private ICommand _viewFileCommand;
        /// <summary>
        /// 查看文件
        /// </summary>
        public ICommand ViewFileCommand
        {
            get { return _viewFileCommand ?? (_viewFileCommand = new RelayCommand<Object>(ViewFileCommand_Execute)); }
        }
        /// <summary>
        /// Opens one attachment of a vote option in the media viewer; the argument is the
        /// TaskResultVoteFileInfo bound to the clicked file.
        /// </summary>
        private void ViewFileCommand_Execute(Object obj)
        {
            TaskResultVoteFileInfo model = obj as TaskResultVoteFileInfo;
            if (model == null)
            {
                return;
            }
            // Finds the option that owns the file, so that its check state can be put back after
            // the viewer opens.
            foreach (TaskResultContentModel content in VoteItemShowList)
            {
                if (CollectionUtils.IsEmpty(content.FileList))
                {
                    continue;
                }

                if (content.FileList.FirstOrDefault(o => Equals(model, o)) != null)
                {
                    //防止查看文件时，IsChecked问题重现（DataTrigger问题）
                    bool isChecked = content.IsChecked;
                    // Both flags are captured now and written back in a later dispatcher pass,
                    // after the UI has reacted to the click; UpdateUpOrDownVisible then renumbers
                    // from the restored TempIsChecked values.
                    bool isTempChecked = content.TempIsChecked;
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        content.IsChecked = isChecked;
                        content.TempIsChecked = isTempChecked;
                        UpdateUpOrDownVisible();
                    });
                    // Only the first option holding an equal file is restored.
                    break;
                }
            }
            //话题投票的处理
            if (model.OriFileInfo is FileExt)
            {
                // Topic options carry FileExt objects set by AddTopicVoteItem, while task options
                // carry ResultPicList objects set by AddVoteItem.
                var suggestInfo = model.OriFileInfo as FileExt;
                // A fileType containing "mm" opens with ResourceShowType.Om and any other type
                // with ResourceShowType.Wps; the ResultPicList branch below uses the same rule.
                if (suggestInfo.fileType.Equals("zip_mm") || suggestInfo.fileType.Contains("mm"))
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(model.OriFileInfo, ResourceShowType.Om, model.StuID, ResourceJoint.Prepare, ResourceLevel.Student);
                }
                else
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(model.OriFileInfo, ResourceShowType.Wps, model.StuID, ResourceJoint.Prepare, ResourceLevel.Student);
                }
                // Returning here keeps the ResultPicList branch from also running for a topic
                // file.
                return;
            }
            var resultPicList = model.OriFileInfo as ResultPicList;
            // An OriFileInfo of any other type opens nothing.
            if (resultPicList == null) return;
            if (resultPicList.fileType.Equals("zip_mm") || resultPicList.fileType.Contains("mm"))
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(model.OriFileInfo, ResourceShowType.Om, model.StuID, ResourceJoint.Prepare, ResourceLevel.Student);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(model.OriFileInfo, ResourceShowType.Wps, model.StuID, ResourceJoint.Prepare, ResourceLevel.Student);
            }

        }

        private ICommand _startVoteCommand;
        /// <summary>
        /// 开始投票
        /// </summary>
        public ICommand StartVoteCommand
        {
            get { return _startVoteCommand ?? (_startVoteCommand = new RelayCommand(StartVoteCommand_Execute)); }
        }
        /// <summary>
        /// Validates the selection, builds one vote task from the checked options of
        /// VoteItemShowList and sends it through the JSON data service; the reply arrives in
        /// AddVoteCallback.
        /// </summary>
        private void StartVoteCommand_Execute()
        {
            // A vote needs a limit of at least two. The Init methods set the limit to 0 or 1 when
            // fewer than two options were built, so publishing is blocked in that case.
            if (_maxNumber < 2)
            {
                MsgBoxService.ShowMsg("请至少挑选2人", LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }

            int viewListCheckedCount = GetVoteItemViewListCheckedCount();
            // Fewer checked options than the limit stops here; for example, with _maxNumber 3 and
            // 2 checked, the message is formatted with 2, 3 and 1, the number still missing.
            if (viewListCheckedCount < _maxNumber)
            {
                MsgBoxService.ShowMsg(
                    String.Format(LanguageFactory.GetStringByKey("TaskRecord_VoteOptionLessMsg")
                        , viewListCheckedCount, _maxNumber, _maxNumber - viewListCheckedCount),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }

            // The multi-choice flag is sent as the string "1" or "0".
            string multiplechoice = IsMultiChoice ? "1" : "0";//是否多选

            // The class id comes from ContextService.AddInDataCtx.VncInfo and is used in both
            // class lists of the request.
            string classId = ContextService.AddInDataCtx.VncInfo.classId;
            // An empty course hour id is sent as null rather than as an empty string.
            string curCourseHourID = string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.courseHourId) ? null : ContextService.AddInDataCtx.CurrentCourseware.courseHourId;

            List<Json.TaskVoteItem> voteItemList = new List<Json.TaskVoteItem>();
            // Walks the display list, not VoteItemList, so the order arranged with the move
            // commands is kept; unchecked options are left out.
            foreach (TaskResultContentModel voteItem in VoteItemShowList)
            {
                if (voteItem.IsChecked)
                {
                    // Special signs are replaced first, and the result then goes through
                    // StringUtils.LostHTML; empty text is sent as an empty string.
                    string content = StringUtils.SpecialSignConvert.SignReplace(voteItem.ResultContent);
                    // sequenceNo takes OrderNo, which RefreshData or UpdateUpOrDownVisible set to
                    // the option's 1-based rank among checked options.
                    Json.TaskVoteItem item = new Json.TaskVoteItem()
                    {
                        content = string.IsNullOrEmpty(content) ? "" : StringUtils.LostHTML(content),
                        sequenceNo = voteItem.OrderNo
                    };
                    if (CollectionUtils.IsNotEmpty(voteItem.FileList))
                    {
                        // fileList stays null for an option without attachments.
                        item.fileList = new List<RalmeNix.JsonModel.Vote.FileInfo>();
                        foreach (TaskResultVoteFileInfo file in voteItem.FileList)
                        {
                            // Files without a FileID are dropped; FileUrl is sent both as
                            // localPath and as fileUrl.
                            if (!string.IsNullOrEmpty(file.FileID))
                            {
                                item.fileList.Add(new RalmeNix.JsonModel.Vote.FileInfo()
                                {
                                    fileId = file.FileID,
                                    fileName = file.FileName,
                                    localPath = file.FileUrl,
                                    fileUrl = file.FileUrl,
                                    type = file.FileType
                                });
                            }
                        }
                    }
                    voteItemList.Add(item);
                }
            }
            // The codes activityType "8", sectionType "4" and taskType "1" are sent as given.
            // createTime is the system time service's current time formatted as yyyy-MM-dd
            // HH:mm:ss, and beginTime and endTime come from ReleaseControlHelp.GetNowTime, with
            // true for the end.
            AddOrUpdateTaskReq req = new AddOrUpdateTaskReq()
            {
                courseTask = new Json.CourseTaskInfoSave()
                {
                    courseHourId = curCourseHourID,
                    createTime = (BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService()).GetNow().ToString("yyyy-MM-dd HH:mm:ss"),
                    activityType = "8",
                    subjectId = ContextService.AddInDataCtx.CurrentCourseware.subjectId,
                    sectionType = "4",
                    taskType = "1",
                    taskTitle = Title,
                    timeActivity = "1",
                    beginTime = ReleaseControlHelp.GetNowTime(),
                    endTime = ReleaseControlHelp.GetNowTime(true),

                    subTaskList = new List<Json.subTask>
                    {
                        new Json.subTask
                        {
                            // One subtask carries all the vote options, with Title as its
                            // description and title, limitTime 0 and voteType taken from
                            // VoteTypeEnum.Voting.
                            description = Title,
                            secondActivityType = "8",
                            sequenceNo = 1,
                            subActivityType = "8",
                            multiplechoice = multiplechoice,
                            voteType = EnumUtils.EnumToString(VoteTypeEnum.Voting),
                            subTaskTitle = Title,
                            limitTime = 0,
                            classList = new List<Json.TaskSaveClass>()
                            {                                 
                                new Json.TaskSaveClass()
                                {
                                    canReSubmit = "0",//重新提交
                                    classId = classId,
                                    isAllowEval = "1",//评阅
                                    isGroup ="0",   //群组
                                    publishType = "0"                                                               
                                }
                            },
                            voteItemList = voteItemList
                        }
                    },
                    //发布至班级
                    classList = new List<Json.TaskSuitClass>()
                    {                                 
                        new Json.TaskSuitClass()
                        {
                            classId = classId,
                            taskView = "1",     //课件查看
                            isGroup="0"         //群组
                        }
                    }
                }
            };

            (BusinessLaunchCommonFactory.GetInstance().
                    GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>()).GetJsonData(req, AddVoteCallback, true);
        }

        private ICommand _checkItemCommand;
        /// <summary>
        /// 选中项
        /// </summary>
        public ICommand CheckItemCommand
        {
            get { return _checkItemCommand ?? (_checkItemCommand = new RelayCommand<Object>(CheckItemCommand_Execute)); }
        }
        /// <summary>
        /// Expects IsChecked to hold the new state already, as ItemClickCommand arranges by
        /// flipping it first, while TempIsChecked still holds the state before the click.
        /// </summary>
        private void CheckItemCommand_Execute(Object obj)
        {
            TaskResultContentModel voteItem = obj as TaskResultContentModel;
            if (voteItem == null)
            {
                return;
            }

            // Over the limit: with _maxNumber 2 and two options checked, checking a third gives a
            // count of 3, so that option is unchecked again and nothing is renumbered.
            if (GetVoteItemViewListCheckedCount() > _maxNumber)
            {
                voteItem.IsChecked = false;
                voteItem.TempIsChecked = false;
                return;
            }

            // Otherwise the new state is the opposite of TempIsChecked, and both flags are set to
            // it so they agree again.
            if (voteItem.TempIsChecked)
            {
                voteItem.IsChecked = false;
                voteItem.TempIsChecked = false;
            }
            else
            {
                voteItem.IsChecked = true;
                voteItem.TempIsChecked = true;
            }

            // Renumbers the checked options and resets every move button.
            UpdateUpOrDownVisible();
        }

        private ICommand _itemClickCommand;
        /// <summary>
        /// 投票项点击
        /// </summary>
        public ICommand ItemClickCommand
        {
            get { return _itemClickCommand ?? (_itemClickCommand = new RelayCommand<Object>(ItemClickCommand_Execute)); }
        }
        /// <summary>
        /// Clicking the option body acts like a check box click: IsChecked is flipped here, then
        /// CheckItemCommand_Execute applies the limit and brings TempIsChecked in line.
        /// </summary>
        private void ItemClickCommand_Execute(Object obj)
        {
            TaskResultContentModel voteItem = obj as TaskResultContentModel;
            if (voteItem == null)
            {
                return;
            }
            voteItem.IsChecked = !voteItem.IsChecked;

            CheckItemCommand_Execute(obj);
        }

        private ICommand _moveUpCommand;
        /// <summary>
        /// 向上
        /// </summary>
        public ICommand MoveUpCommand
        {
            get { return _moveUpCommand ?? (_moveUpCommand = new RelayCommand<Object>(MoveUpCommand_Execute)); }
        }

        /// <summary>
        /// Moves a checked option one place up among the checked options, first closing any gap of
        /// unchecked options above it.
        /// </summary>
        private void MoveUpCommand_Execute(Object obj)
        {
            TaskResultContentModel sourceOption = obj as TaskResultContentModel;
            if (sourceOption == null)
            {
                return;
            }

            int position = VoteItemShowList.IndexOf(sourceOption);      //当前投票项位置
            // Index 0 is already at the top, and -1 means the option is not in the display list.
            if (position <= 0)                                         //不能向上
            {
                return;
            }

            // GetTargetIndex returns the position itself when the checked option above is directly
            // adjacent, and a smaller index when unchecked options lie between.
            int targetIndex = GetTargetIndex(true, position);
            if (targetIndex == position)
            {
                // Adjacent case: moving the item above into this slot swaps the two; for example,
                // with checked options at 1 and 2, moving up from 2 swaps them.
                VoteItemShowList.Move(position - 1, targetIndex);
                UpdateUpOrDownVisible();
            }
            else
            {
                // Gap case: with checked options at 0, 2 and 4, moving up from 4 lands it at 3,
                // right under the option at 2, and a second move up then swaps them. From position
                // 1 the target comes back as 0, and the option goes to the top.
                MoveVoteItem(sourceOption, targetIndex);
            }
        }

        private ICommand _moveDownCommand;
        /// <summary>
        /// 向下
        /// </summary>
        public ICommand MoveDownCommand
        {
            get { return _moveDownCommand ?? (_moveDownCommand = new RelayCommand<Object>(MoveDownCommand_Execute)); }
        }

        /// <summary>
        /// Mirror of MoveUpCommand_Execute: swaps with the next checked option when it is adjacent,
        /// and otherwise moves to just above it.
        /// </summary>
        private void MoveDownCommand_Execute(Object obj)
        {
            TaskResultContentModel sourceTaskContent = obj as TaskResultContentModel;
            if (sourceTaskContent == null)
            {
                return;
            }
            int position = VoteItemShowList.IndexOf(sourceTaskContent);     //当前投票项位置

            // Only an option missing from the display list is rejected here.
            if (position < 0)                                               //不能向下
            {
                return;
            }

            int targetIndex = GetTargetIndex(false, position);
            if (targetIndex == position)
            {
                // Adjacent case: with checked options at 1 and 2, moving down from 1 moves the
                // item at 2 into slot 1, swapping them.
                VoteItemShowList.Move(position + 1, targetIndex);
                UpdateUpOrDownVisible();
            }
            else
            {
                // Gap case: with checked options at 0 and 3, moving down from 0 gives target 2, so
                // the option ends up directly above the one at 3.
                MoveVoteItem(sourceTaskContent, targetIndex);
            }
        }

        #endregion

        /// <summary>
        /// Reads the source from AddInfo.Reserve: an object array whose first element is a
        /// GetRankListResp and whose second is either a ResultTask or a collection of topic
        /// SuggestInfo. An array with fewer than two elements leaves the lists as they are.
        /// </summary>
        public void InitData()
        {
            var parameters = _curResourceInfo.AddInfo.Reserve as object[];
            if (parameters == null || parameters.Count() <= 1)
            {
                return;
            }
            else
            {
                var rankList = parameters[0] as GetRankListResp;
                // A ResultTask builds options from submitted student work in rank order; anything
                // else is treated as topic suggestions, and the rank list goes unused.
                if (parameters[1] is ResultTask)
                {
                    var taskResult = parameters[1] as ResultTask;
                    InitVoteItemList(rankList, taskResult);
                    return;
                }
                else
                {
                    // A second element of another type becomes null here, and
                    // InitTopicVoteItemList then builds no options.
                    var suggestInfos = parameters[1] as ObservableCollection<RalmeNix.JsonModel.Topic.GetTopicSuggestList.SuggestInfo>;

                    InitTopicVoteItemList(suggestInfos);

                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds VoteItemList from topic suggestions in their given order, skipping suggestions
        /// with neither text nor a non-paper file. It then sets the limit to 2, or to the option
        /// count when fewer than two were built.
        /// </summary>
        private void InitTopicVoteItemList(ObservableCollection<RalmeNix.JsonModel.Topic.GetTopicSuggestList.SuggestInfo> suggestInfos)
        {
            VoteItemList.Clear();
            int index = 0;
            if(CollectionUtils.IsNotEmpty(suggestInfos))
            {
                foreach (RalmeNix.JsonModel.Topic.GetTopicSuggestList.SuggestInfo suggestInfo in suggestInfos)
                {
                    if (AddTopicVoteItem(suggestInfo, index))
                    {
                        index++;
                    }
                }
            }
            
            //初始化默认数量
            MaxNumber = (VoteItemList.Count >= 2 ? 2 : VoteItemList.Count).ToString();
        }

        /// <summary>
        /// Builds options from submitted work: first the submitted students in rank order, then, if
        /// the task reports more answers than were added, every other submitted student in group
        /// order. It ends by setting the limit to 2, or to the option count when fewer than two
        /// were built.
        /// </summary>
        private void InitVoteItemList(GetRankListResp resp, ResultTask resultTask)
        {
            VoteItemList.Clear();


            //所有有提交作业的学生
            List<TaskResultStuInfo> submitedStus = new List<TaskResultStuInfo>();
            // Only students with status "3" are taken, gathered across all groups; null groups and
            // empty student lists are skipped.
            foreach (TaskResultGroupInfo group in resultTask.taskGroupList)
            {
                if (group != null && group.studentList != null && group.studentList.Count > 0)
                {
                    submitedStus.AddRange(group.studentList.Where(o =>
                        Equals(o.status, "3")));
                }
            }

            //机审排序中的学生
            int index = 0;
            // Rank entries whose student is not among the submitted ones are ignored.
            foreach (RankResultItem rank in resp.rankInfoList)
            {
                var submitItem = submitedStus.FirstOrDefault(o => Equals(o.studentId, rank.studentId));
                if (submitItem == null)
                {
                    continue;
                }
                else
                {
                    // index counts options actually added, since AddVoteItem refuses a student
                    // with no text and no usable file.
                    if (AddVoteItem(submitItem, index))
                    {
                        index++;
                    }
                }
            }

            //未排序的评分热文
            if (resultTask.answerCount > index)
            {
                // Reached when answerCount exceeds the options added so far; for example,
                // answerCount 5 with 3 ranked options added brings in the remaining submitted
                // students here.
                foreach (TaskResultStuInfo stu in submitedStus)
                {
                    //已经存在
                    if (VoteItemList.Any(o => Equals(o.StuID, stu.studentId)))
                    {
                        continue;
                    }
                    // The StuID check above keeps a student who was ranked earlier from being
                    // added twice.
                    if (AddVoteItem(stu, index))
                    {
                        index++;
                    }
                }
            }

            //初始化默认数量
            MaxNumber = (VoteItemList.Count >= 2 ? 2 : VoteItemList.Count).ToString();
        }

        /// <summary>
        /// 添加投票项
        /// </summary>
        /// <returns>是否添加成功</returns>
        private bool AddVoteItem(TaskResultStuInfo stu, int index)
        {
            // Builds one option from a student's result, with text from resultContent and one
            // TaskResultVoteFileInfo per attached file. The original ResultPicList is kept in
            // OriFileInfo for ViewFileCommand. Returns whether the option was added to
            // VoteItemList.
            TaskResultContentModel item = new TaskResultContentModel
            {
                StuID = stu.studentId,
                ResultContent = stu.taskResult.resultContent,
                FileList = new ObservableCollection<TaskResultVoteFileInfo>()
            };

            // Without attachments, only non-empty text can make an option.
            if (stu.taskResult.resultPicList == null || stu.taskResult.resultPicList.Count < 1)
            {
                //投票没有文件  没有文本不加
                if (!string.IsNullOrEmpty(stu.taskResult.resultContent))
                {
                    VoteItemList.Add(item);
                    return true;
                }
                return false;
            }

            foreach (ResultPicList file in stu.taskResult.resultPicList)
            {
                // Files whose type is "paper", in any letter case, are never offered as vote
                // content; a null or empty type is kept.
                if (!string.IsNullOrEmpty(file.fileType))
                {
                    if (file.fileType.ToLower().Equals("paper"))
                    {
                        continue;
                    }
                }
                TaskResultVoteFileInfo fileItem = new TaskResultVoteFileInfo
                {
                    StuID = stu.studentId,
                    FileID = file.fileId,
                    FileType = file.fileType,
                    FileName = file.resultPicName,
                    FileUrl = file.fileUrl,
                    SubContentType = file.subContentType,
                    OriFileInfo = file
                };
                item.FileList.Add(fileItem);
            }
            // With attachments, the option is added if it has text or at least one non-paper file;
            // a result whose only file is of type paper and whose text is empty is dropped.
            if (!string.IsNullOrEmpty(stu.taskResult.resultContent) || item.FileList != null && item.FileList.Count > 0)
            {
                VoteItemList.Add(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same rules as AddVoteItem for one topic suggestion, keeping FileExt files in
        /// OriFileInfo. studentId defaults to an empty string, so every topic option gets that
        /// StuID. The text goes through SignReplaceBack here, and StartVoteCommand applies
        /// SignReplace to it before sending.
        /// </summary>
        private bool AddTopicVoteItem(RalmeNix.JsonModel.Topic.GetTopicSuggestList.SuggestInfo suggest, int index, string studentId = "")
        {
            var item = new TaskResultContentModel
            {
                StuID = studentId,
                ResultContent = StringUtils.SpecialSignConvert.SignReplaceBack(suggest.content),
                FileList = new ObservableCollection<TaskResultVoteFileInfo>()
            };

            if (CollectionUtils.IsEmpty(suggest.fileList))
            {
                if (!string.IsNullOrEmpty(item.ResultContent))
                {
                    VoteItemList.Add(item);
                    return true;
                }
                return false;
            }
            foreach (FileExt file in suggest.fileList)
            {
                if (!string.IsNullOrEmpty(file.fileType))
                {
                    if (file.fileType.ToLower().Equals("paper"))
                    {
                        continue;
                    }
                }
                TaskResultVoteFileInfo fileItem = new TaskResultVoteFileInfo
                {
                    StuID = studentId,
                    FileID = file.fileId,
                    FileType = file.fileType,
                    FileName = file.fileName,
                    FileUrl = file.fileUrl,
                    SubContentType = file.subContentType,
                    OriFileInfo = file
                };
                item.FileList.Add(fileItem);
            }
            //话题的处理
            if (!string.IsNullOrEmpty(item.ResultContent) || item.FileList != null && item.FileList.Count > 0)
            {
                VoteItemList.Add(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Receives the server reply for the request sent by StartVoteCommand_Execute. On success
        /// the host is closed; on failure a prompt shows the GlobalLanguage_CreateVoteFail text
        /// followed by the server's resultMessage.
        /// </summary>
        private void AddVoteCallback(bool isSuccess, AddOrUpdateTaskResp resp, Exception arg3)
        {
            if (isSuccess)
            {
                DispatcherUtils.Invoke(() => _curResourceInfo.Close());
                //互动模式
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Interact)
                {
                    // In the Interact environment the new task is also loaded by its courseTaskId;
                    // when ITeachCenterService is unavailable, the task is created but not loaded.
                    ITeachCenterService commService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                    if (commService == null)
                    {
                        return;
                    }
                    DispatcherUtils.BeginInvoke(() => commService.LoadTask(resp.courseTaskId));
                }
            }
            else
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CreateVoteFail") + resp.serverResult.resultMessage, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            }
        }

        /// <summary>
        /// 刷新操作
        /// </summary>
        private void RefreshData()
        {
            // Runs only when there are at least _maxNumber options. It refills VoteItemShowList
            // with every option in VoteItemList order, then checks and numbers the first
            // _maxNumber and unchecks the rest. For example, with 5 options and limit 3, options 0
            // to 2 are checked and numbered 1 to 3, while 3 and 4 are unchecked with an empty
            // Sequence.
            if (VoteItemList.Count >= _maxNumber)
            {
                VoteItemShowList.Clear();
                for (int i = 0; i < VoteItemList.Count; i++)
                {
                    if (i < _maxNumber)
                    {
                        VoteItemList[i].IsChecked = true;
                        VoteItemList[i].TempIsChecked = true;
                        // Sequence is the AutoNumFieldUtils text for the 1-based position followed
                        // by a dot; OrderNo holds the same position and is sent as sequenceNo.
                        VoteItemList[i].Sequence = AutoNumFieldUtils.GetAutoNum(AutoNumType.Number, i + 1) + ".";
                        VoteItemList[i].OrderNo = i + 1;
                    }
                    else
                    {
                        VoteItemList[i].IsChecked = false;
                        VoteItemList[i].TempIsChecked = false;
                        // OrderNo is not reset on unchecked options, since only checked ones are
                        // published.
                        VoteItemList[i].Sequence = string.Empty;
                    }

                    // Up is hidden on the first option and down on the last checked one, and both
                    // are hidden on unchecked options; with limit 3, up shows on 1 and 2 and down
                    // on 0 and 1.
                    VoteItemList[i].MoveUpButtonVisibility = VoteItemList[i].IsChecked && i > 0 ? Visibility.Visible : Visibility.Collapsed;
                    VoteItemList[i].MoveDownButtonVisibility = VoteItemList[i].IsChecked && i < _maxNumber - 1 ? Visibility.Visible : Visibility.Collapsed;
                    VoteItemShowList.Add(VoteItemList[i]);
                }
            }
        }

        /// <summary>
        /// Counts IsChecked, not TempIsChecked, across the display list; the limit checks use it,
        /// and UpdateUpOrDownVisible uses it as the checked total.
        /// </summary>
        private int GetVoteItemViewListCheckedCount()
        {
            int count = 0;
            foreach (TaskResultContentModel item in VoteItemShowList)
            {
                if (item.IsChecked)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Renumbers options and sets move buttons after any check, move or file view. The first
        /// pass numbers TempIsChecked options 1, 2, 3 in display order and clears Sequence on the
        /// rest. The second pass shows up on each checked option not at index 0 and down on each
        /// checked option except the last.
        /// </summary>
        private void UpdateUpOrDownVisible()
        {
            bool firstFound = false;
            int firstSite = 0;
            int visibleChecked = GetVoteItemViewListCheckedCount();
            int countNow = 0;
            foreach (TaskResultContentModel item in VoteItemShowList)
            {
                // visibleChecked comes from IsChecked while numbering follows TempIsChecked;
                // CheckItemCommand keeps the two flags equal on each option.
                if (item.TempIsChecked && countNow <= visibleChecked)
                {
                    item.Sequence = AutoNumFieldUtils.GetAutoNum(AutoNumType.Number, countNow + 1) + ".";
                    item.OrderNo = countNow + 1;
                    countNow++;
                }
                else
                {
                    item.Sequence = string.Empty;
                }
            }
            countNow = 0;
            for (int i = 0; i < VoteItemShowList.Count; i++)
            {
                if (VoteItemShowList[i].TempIsChecked && !firstFound)
                {
                    firstFound = true;
                    firstSite = i;
                }
                if (VoteItemShowList[i].TempIsChecked)
                {
                    countNow++;
                    VoteItemShowList[i].MoveUpButtonVisibility = i > 0 ? Visibility.Visible : Visibility.Collapsed;
                    // countNow is the checked option's 1-based rank, so down shows until the rank
                    // reaches the checked total; with checked options at 1, 3 and 4, down shows on
                    // 1 and 3 only.
                    VoteItemShowList[i].MoveDownButtonVisibility = countNow < visibleChecked ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    VoteItemShowList[i].MoveUpButtonVisibility = Visibility.Collapsed;
                    VoteItemShowList[i].MoveDownButtonVisibility = Visibility.Collapsed;
                }
            }
            // The first checked option shows down and hides up even when it is not at index 0;
            // with checked options at 1, 3 and 4, option 1 loses the up button set above. With
            // none checked, firstSite stays 0.
            VoteItemShowList[firstSite].MoveDownButtonVisibility = Visibility.Visible;
            VoteItemShowList[firstSite].MoveUpButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 获取代换位置
        /// </summary>
        /// <param name="isUp">是否向上</param>
        /// <param name="position">当前位置</param>
        private int GetTargetIndex(bool isUp, int position)
        {
            // Finds where MoveVoteItem should put an option. Going up, it takes the nearest
            // checked option above position and then the slot below it, so a result equal to
            // position means the two are adjacent; with no checked option above except at index 0,
            // it returns 0. Going down, it takes the nearest checked option below and then the
            // slot above it.
            int targetPosition = 0;
            if (isUp)
            {
                for (int i = VoteItemShowList.Count - 1; i > 0; i--)
                {

                    if (i < position && VoteItemShowList[i].TempIsChecked)
                    {
                        targetPosition = i;
                        break;
                    }
                }
                if (targetPosition > 0 && targetPosition < VoteItemShowList.Count)
                {
                    if (targetPosition - 1 == position)
                    {
                        targetPosition = position;
                    }
                    else
                    {
                        targetPosition = targetPosition == VoteItemShowList.Count - 1 ? targetPosition : targetPosition + 1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < VoteItemShowList.Count; i++)
                {
                    if (i > position && VoteItemShowList[i].TempIsChecked)
                    {
                        targetPosition = i;
                        break;
                    }
                }
                if (targetPosition > 0 && targetPosition < VoteItemShowList.Count)
                {
                    if (targetPosition + 1 == position)
                    {
                        targetPosition = GetLastCheckedIndex(targetPosition) - 1;
                    }
                    else
                    {
                        targetPosition--;
                    }
                }
            }
            return targetPosition;
        }

        /// <summary>
        /// 获取最后check项Index，从targetPosition向后推。
        /// </summary>
        /// <returns></returns>
        private int GetLastCheckedIndex(int sIndex)
        {
            // Returns the index of the first TempIsChecked option after sIndex, or sIndex itself
            // when none follows; for example, with checked options at 2 and 5, sIndex 2 gives 5.
            int index = sIndex;
            for (int i = sIndex; i < VoteItemShowList.Count; i++)
            {
                if (i != sIndex && VoteItemShowList[i].TempIsChecked)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 移动投票项
        /// </summary>
        /// <param name="sourceOption">移动项</param>
        /// <param name="targetPosition">目的位置</param>
        private void MoveVoteItem(TaskResultContentModel sourceOption, int targetPosition)
        {
            // Moves sourceOption to targetPosition in the display list, then refreshes numbering
            // and buttons. Nothing happens, not even the refresh, when the option is not shown,
            // the target is negative, or more options are checked than the limit; with nothing
            // checked, only the refresh runs.
            int visibleChecked = GetVoteItemViewListCheckedCount();
            if (VoteItemShowList.Contains(sourceOption) && targetPosition >= 0 && visibleChecked <= _maxNumber)
            {
                int sourcePosition = VoteItemShowList.IndexOf(sourceOption);
                var targetOption = VoteItemShowList[targetPosition];
                //目标对象不为空
                if (visibleChecked > 0 && targetOption != null)
                {
                    if (sourcePosition > targetPosition)
                    {
                        // ObservableCollection.Move removes the item and reinserts it at the
                        // target index, so the items in between shift one place toward the old
                        // slot.
                        VoteItemShowList.Move(sourcePosition, targetPosition);

                    }
                    else if (sourcePosition < targetPosition)
                    {
                        VoteItemShowList.Move(sourcePosition, targetPosition);
                    }
                }
                UpdateUpOrDownVisible();
            }
        }
    }
}
