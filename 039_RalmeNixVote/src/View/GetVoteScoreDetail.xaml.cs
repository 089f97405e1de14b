/*
 * Shows a score summary for the vote tasks of a teaching task and marks the current vote as
 * chosen. When the control loads, getVoteInfo walks the child tasks in order and numbers each vote
 * it can show. It uses CurrentTaskVoteModel as is for the current vote and fetches every other
 * vote through GetVoteRecordData. That method reshapes the response, lets SetStudentsByGroup group
 * voters and compute participation, and recounts option votes via VoteMateSerial. The close button
 * raises CloseEvent or closes the host window, depending on the environment.
 */
using AddinService;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Vote;
using RalmeNix.JsonModel.Vote.VoteRecord;
using VoteItem = RalmeNix.JsonModel.Vote.VoteItem;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.Vote.Service;
using RalmeNix.Vote.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.Vote.View
{
    /// <summary>
    /// GetVoteScoreDetail.xaml 的交互逻辑
    /// </summary>
    public partial class GetVoteScoreDetail : UserControl, IResourceClose, IDisposable
    {
        /// <summary>
        /// Bound as the DataContext in the constructor; holds the numbered vote list and the summed
        /// totals that getVoteInfo rebuilds.
        /// </summary>
        private readonly GetVoteScoreDetailModel _viewModel = new GetVoteScoreDetailModel();

        /// <summary>
        /// Must be set before the control loads, since getVoteInfo reads its TeachChildTaskInfos to
        /// decide which votes are listed and in what order.
        /// </summary>
        public TeachTaskInfo teachTaskInfo { set; get; }
        /// <summary>
        /// Class whose results are fetched: it is sent in each request and also selects the entry
        /// in TeachTaskPublishClasses that supplies the publish id.
        /// </summary>
        public string _classId { set; get; }
        public string isGroup { set; get; }

        /// <summary>
        /// The vote being viewed; its parentVoteId marks the child task that is shown from this
        /// model instead of being fetched, and it is listed with IsChose set.
        /// </summary>
        public VoteModel CurrentTaskVoteModel { get; set; }

        public GetVoteScoreDetail()
        {
            InitializeComponent();
            this.DataContext = _viewModel;
            // The list is built on Loaded, so properties assigned after construction are already
            // in place when getVoteInfo runs.
            this.Loaded += GetVoteScoreDetail_Loaded;
        }

        public event CloseEventHandler CloseEvent;
        private void GetVoteScoreDetail_Loaded(object sender, RoutedEventArgs e)
        {
            getVoteInfo();
        }
        /// <summary>
        /// 获取投票列表
        /// </summary>
        private void getVoteInfo()
        {
            if (_viewModel == null)
                return;
            // Totals and the list are reset first so that a repeated Loaded event rebuilds the
            // summary instead of adding to the previous one.
            _viewModel.ToTalScore = 0;
            _viewModel.Average = 0;
            _viewModel.TaskVoteModelList = new System.Collections.ObjectModel.ObservableCollection<VoteModel>();
            // Topic numbers count only the votes actually added, e.g. with three vote tasks where
            // the second fails to load, the shown votes are numbered 1 and 2.
            int i = 1;
            foreach (var teachChildTaskInfo in teachTaskInfo.TeachChildTaskInfos)
            {
                // Only vote tasks that are not of the choice type are listed; other child tasks
                // are skipped and take no number.
                if (teachChildTaskInfo.TeachTaskType == AddinService.Enum.TeachTask.TeachTaskType.Vote && !teachChildTaskInfo.IsChoiceType)
                {

                    // The current vote is taken from CurrentTaskVoteModel without a request and
                    // adds its sum field to the total, while fetched votes add totalScore.
                    if (teachChildTaskInfo.ContentId == CurrentTaskVoteModel.parentVoteId)
                    {
                        CurrentTaskVoteModel.IsChose = true;
                        CurrentTaskVoteModel.TopicNum = i.ToString();
                        i++;
                        // Average accumulates the per-vote averages as a plain sum; it is not
                        // divided by the number of votes.
                        _viewModel.Average += CurrentTaskVoteModel.average;
                        _viewModel.ToTalScore += CurrentTaskVoteModel.sum;
                        CurrentTaskVoteModel.IsChose = true;
                        _viewModel.TaskVoteModelList.Add(CurrentTaskVoteModel);
                    }
                    else
                    {
                        // A null result means the request or its response failed, and that vote is
                        // left out of the list.
                        var childTaskInfo = GetVoteRecordData(teachChildTaskInfo);
                        if(childTaskInfo!=null)
                        {
                             childTaskInfo.TopicNum = i.ToString();
                             childTaskInfo.IsChose = false;
                             i++;
                             _viewModel.Average += childTaskInfo.average;
                             _viewModel.ToTalScore += childTaskInfo.totalScore;
                             _viewModel.TaskVoteModelList.Add(childTaskInfo);
                         }
                    }
                }
               
            }
            _viewModel.TaskVoteModelList = _viewModel.TaskVoteModelList;
        }

        /// <summary>
        /// Fetches one vote's results for _classId and reshapes them so that votes with and without
        /// child votes are handled alike: the returned VoteModel has a childVoteList that is never
        /// null, and its entries carry rounded averages, voter groups, receive counts and
        /// per-option percentages.
        /// </summary>
        private VoteModel GetVoteRecordData(TeachChildTaskInfo task)
        {
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<GetStudentVoteReq, GetStudentVoteRsp>();
            string errorInfo;
            GetStudentVoteRsp answerInfoRsp;
            var request = new GetStudentVoteReq
            {
                voteId = task.ContentId,
                classId = _classId,
                publishId = task.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId).PublishId
            };
            // A failed service call, or a response without voteInfo, is logged with the error text
            // and yields null.
            if (!service.GetJsonData(request,
                out answerInfoRsp, out errorInfo, true) || answerInfoRsp == null || answerInfoRsp.voteInfo == null)
            {
                Log.Write(Log.LogType.Error, errorInfo, "投票得分情况获取失败！", "");
                return null;
            }
            if (answerInfoRsp.voteInfo.childVoteList != null && answerInfoRsp.voteInfo.childVoteList.Count > 0)
            {
                // When the vote has child votes, only the first one is used from here on.
                answerInfoRsp.voteInfo = answerInfoRsp.voteInfo.childVoteList[0];
            }
            // receiveNum is rebuilt from the two receive lists below, e.g. 25 students who
            // received the vote plus 3 whose delivery failed give 28.
            answerInfoRsp.voteInfo.receiveNum = 0;
            
            if (answerInfoRsp.voteInfo.childVoteList == null)
            {
                // A vote without child votes is placed in its own child list, so the grouping and
                // the per-child loop below also cover a single vote.
                answerInfoRsp.voteInfo.childVoteList = new System.Collections.ObjectModel.ObservableCollection<VoteModel>();
                answerInfoRsp.voteInfo.childVoteList.Add(answerInfoRsp.voteInfo);
            }
            if (answerInfoRsp.receiveList != null)
            {
                answerInfoRsp.voteInfo.receiveNum +=answerInfoRsp.receiveList.Count;
            }
            if (answerInfoRsp.receiveFailedList != null)
            {
                answerInfoRsp.voteInfo.receiveNum += answerInfoRsp.receiveFailedList.Count;
                answerInfoRsp.voteInfo.failedNum=answerInfoRsp.receiveFailedList.Count;
            }
            // Grouping runs before the loop because the loop reads each option's voteList, which
            // SetStudentsByGroup replaces with an empty list where it was null.
            SetStudentsByGroup(answerInfoRsp.voteInfo);
            for (int m = 0; m < answerInfoRsp.voteInfo.childVoteList.Count; m++)
            {
                //每个子投票
                var cVote = answerInfoRsp.voteInfo.childVoteList[m];
                // Rounds the average to two decimals, e.g. 3.456 becomes 3.46.
                cVote.average = Math.Round(cVote.average, 2);

                // Child votes take the published state of the containing vote.
                cVote.published = answerInfoRsp.voteInfo.published;

                if (cVote.itemList != null)
                {
                    for (int i = 0; i < answerInfoRsp.voteInfo.childVoteList[m].itemList.Count; i++)
                    {
                        var item = cVote.itemList[i];
                        //item.voteCount
                        int curIndex;

                        // Looks up the option with the same sequenceNo in this child vote and
                        // takes the number of students who chose it, along with that option's
                        // index.
                        item.voteCount = VoteMateSerial(item, answerInfoRsp, m, out curIndex);

                        //item.receiveNum
                        item.receiveNum = answerInfoRsp.voteInfo.receiveNum;

                        //item.joinPercent
                        double percentage = ((double)item.voteCount / (double)answerInfoRsp.voteInfo.receiveNum) * 100;
                        percentage = Math.Ceiling(percentage * 10) * 0.1;
                        item.joinPercent = percentage.ToString("0.0") + "%";

                        // With no matching option the group list is empty; otherwise it comes from
                        // the matched option.
                        item.groupList = curIndex < 0 ? new System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Vote.GroupInfo>()
                            : answerInfoRsp.voteInfo.childVoteList[m].itemList[curIndex].groupList;
                        item.percent = answerInfoRsp.voteInfo.childVoteList[m].itemList[curIndex].percent;
                    }

                    cVote.voteList = answerInfoRsp.voteInfo.childVoteList[m].voteList;
                    cVote.groupList = answerInfoRsp.voteInfo.childVoteList[m].groupList;
                    //cVote.receiveNum
                    //cVote.answerNum
                    cVote.receiveNum = answerInfoRsp.voteInfo.receiveNum;
                    // answerNum is the number of distinct voters that SetStudentsByGroup gathered
                    // for this child vote, set against the whole vote's receive count.
                    cVote.answerNum = answerInfoRsp.voteInfo.childVoteList[m].voteList.Count;

                    cVote.joinPercent = answerInfoRsp.voteInfo.childVoteList[m].joinPercent;
                    cVote.percent = answerInfoRsp.voteInfo.childVoteList[m].percent;
                    cVote.voteCount = answerInfoRsp.voteInfo.childVoteList[m].voteCount;
                }
            }
            return answerInfoRsp.voteInfo;
        }
        /// <summary>
        /// For each child vote, groups voters by groupId at option level and at vote level, and
        /// sets receive counts, vote counts and participation percentages. Voters with no groupId
        /// form one unnamed GroupInfo, and new groups are appended to any groupList already
        /// present. Child votes without an itemList only get the published, IsLoaded and EditFlag
        /// values.
        /// </summary>
        private void SetStudentsByGroup(VoteModel vote)
        {
                foreach (var voteModel in vote.childVoteList)
                {
                    voteModel.published = vote.published;
                    voteModel.IsLoaded = true;
                    voteModel.EditFlag = false;
                    if (voteModel.itemList != null)
                    {
                        foreach (VoteItem item in voteModel.itemList)
                        {
                            item.IsLoaded = true;
                            item.EditFlag = false;
                            // An option without a voter list gets an empty one and a 0.0% share,
                            // so later counting can read voteList.Count.
                            if (item.voteList == null)
                            {
                                item.joinPercent = "0.0%";
                                item.receiveNum = 10;
                                item.voteList = new System.Collections.ObjectModel.ObservableCollection<messageReport>();
                            }
                            else
                            {
                                // Distinct groupIds among the option's voters, in order of first
                                // appearance; null stays as a key for voters without a group.
                                List<string> groups = item.voteList.GroupBy(g => g.groupId).Select(q => q.Key).ToList();
                                if (item.groupList == null)
                                {
                                    item.groupList = new System.Collections.ObjectModel.ObservableCollection<GroupInfo>();
                                }

                                foreach (var groupItemId in groups)
                                {
                                    if (groupItemId != null)
                                    {
                                        // The group name comes from the first voter in that group,
                                        // and the student list holds every voter with that
                                        // groupId.
                                        item.groupList.Add(new GroupInfo()
                                            {
                                                groupId = groupItemId,
                                                groupName =
                                                    item.voteList.First(o => groupItemId.Equals(o.groupId)).groupName,
                                                studentList =
                                                    item.voteList.Where(student => groupItemId.Equals(student.groupId))
                                                        .Select(student => new StudentInfo()
                                                            {
                                                                studentId = student.studentId,
                                                                studentName = student.studentName
                                                            }).ToList()
                                            });
                                    }
                                    else
                                    {
                                        item.groupList.Add(new GroupInfo()
                                        {
                                            studentList =
                                                item.voteList.Where(student => student.groupId == null)
                                                    .Select(student => new StudentInfo()
                                                    {
                                                        studentId = student.studentId,
                                                        studentName = student.studentName
                                                    }).ToList()
                                        });
                                    }
                                }
                                item.receiveNum = vote.receiveNum;
                                item.voteCount = item.voteList.Count;
                                // Uses the same round-up to one decimal as GetVoteRecordData, e.g.
                                // 2 of 7 gives 28.57 and is shown as 28.6%.
                                double percentage = ((double) item.voteList.Count/(double) vote.receiveNum)*100;
                                percentage = Math.Ceiling(percentage*10)*0.1;
                                item.joinPercent = percentage.ToString("0.0") + "%";

                            }

                        }

                        if (voteModel.voteList == null)
                        {
                            voteModel.voteList = new System.Collections.ObjectModel.ObservableCollection<messageReport>();
                        }

                        // Voters of all options are merged into the vote's voteList with one entry
                        // per studentId, so a student who chose two options counts once toward
                        // answerNum.
                        foreach (var voteItem in voteModel.itemList)
                        {
                            if (voteItem.voteList != null)
                            {
                                foreach (var messageReport in voteItem.voteList)
                                {
                                    if (
                                        !voteModel.voteList.Any(
                                            o => o.studentId == messageReport.studentId))
                                    {
                                        voteModel.voteList.Add(messageReport);
                                    }
                                }
                            }
                        }
                        // Vote-level groups are built from the merged voters in the same way as
                        // the option groups above.
                        List<string> gIds = voteModel.voteList.GroupBy(g => g.groupId).Select(q => q.Key).ToList();
                        if (voteModel.groupList == null)
                        {
                            voteModel.groupList = new List<GroupInfo>();
                        }
                        foreach (var gId in gIds)
                        {
                            if (gId != null)
                            {
                                voteModel.groupList.Add(new GroupInfo()
                                {
                                    groupId = gId,
                                    groupName = voteModel.voteList.First(o => gId.Equals(o.groupId)).groupName,
                                    studentList = voteModel.voteList.Where(report => gId.Equals(report.groupId)).Select(
                                        report => new StudentInfo()
                                        {
                                            studentId = report.studentId,
                                            studentName = report.studentName
                                        }).ToList()
                                });
                            }
                            else
                            {
                                voteModel.groupList.Add(new GroupInfo()
                                {
                                    studentList = voteModel.voteList.Where(report => report.groupId == null)
                                        .Select(report => new StudentInfo()
                                        {
                                            studentId = report.studentId,
                                            studentName = report.studentName
                                        }).ToList()
                                });
                            }
                        }
                        voteModel.receiveNum = vote.receiveNum;
                        voteModel.answerNum = voteModel.voteList.Count;
                        // Participation of the whole vote, e.g. 12 distinct voters out of 28
                        // receivers gives 42.857 and is rounded up to 42.9%.
                        double ds = ((double) voteModel.answerNum/(double) voteModel.receiveNum)*100;
                        ds = Math.Ceiling(ds*10)*0.1;
                        voteModel.joinPercent = ds.ToString("0.0") + "%";

                    }

                }
            
        }

        /// <summary>
        /// Finds the option in child vote childIndex whose sequenceNo matches item and returns how
        /// many students chose it, with curIndex set to that option's position. With no match or no
        /// option list, curIndex is -1 and the count is 0. A matching option must have a non-null
        /// voteList.
        /// </summary>
        private int VoteMateSerial(VoteItem item, GetStudentVoteRsp recordResp, int childIndex, out int curIndex)
        {
            VoteModel question = recordResp.voteInfo.childVoteList[childIndex];
            if (question != null && question.itemList != null)
            {
                for (int i = 0; i < question.itemList.Count; i++)
                {
                    if (item.sequenceNo == question.itemList[i].sequenceNo)
                    {
                        curIndex = i;
                        return question.itemList[i].voteList.Count;
                    }
                }
            }
            curIndex = -1;
            return 0;
        }

        /// <summary>
        /// Clears the DataContext. In the classroom environment it raises CloseEvent so the host
        /// can remove the control; elsewhere it closes the window containing the control, if there
        /// is one.
        /// </summary>
        private void BtnOnClick(object sender, RoutedEventArgs e)
        {
            DataContext = null;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom)
            {
                if (CloseEvent != null)
                {
                    CloseEvent(this);
                }

            }
            else
            {
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    parentWindow.Close();
                }
            }

        }


        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        public void Dispose()
        {
            // Dropping all CloseEvent subscribers releases the references the host added.
            CloseEvent = null;
        }
    }
}
