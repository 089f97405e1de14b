/*
 * Builds the list of default vote topics offered when a vote is started. The constructor fetches
 * the teacher's class list and finds the class named in the VNC info. From that class's first
 * record with status "2", it takes the team total and loads the class's groups and students. It
 * then builds up to four VoteModel topics, each carrying the group and student lists, and adds
 * them to TopicList; the third topic is left out when the class has no groups. SetResourceInfo
 * stores the host resource that CloseCommand later closes.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.Vote;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;


namespace RalmeNix.Vote.ViewModel
{

    /// <summary>
    /// 投票资源选择页面
    /// </summary>
    [ResourceContract(TypeHot = HotType.SendVote, UsageEnvironment = ResourceEnvironment.PlatformClient, ShowType = ResourceShowType.Complete)]
    [ResourceContract(TypeHot = HotType.Vote, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public class VoteTopicSelectViewModel : ViewModelBase, AddinService.Interface.Resource.Panel.IResourceViewModel
    {

        #region 字段
        private ResourceInfo _resourceInfo;
        #endregion

        #region Public

        public int selectIndex = 0;

        public ICommand CloseCommand
        {
            // The command is created on first read and reused afterwards.
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Excute)); }
        }

        public ObservableCollection<VoteModel> TopicList
        {
            // Values are kept in the base view model's store, keyed by the string TopicList.
            get { return GetValue<ObservableCollection<VoteModel>>("TopicList"); }
            set { this.SetValue("TopicList", value); }
        }
        #endregion

        #region private
        /// <summary>
        /// Set by each SetTopicVoteInfo call: true only when the loaded class has at least one
        /// group.
        /// </summary>
        public bool flag { get; set; }

        /// <summary>
        /// Team total taken from the matched record. It is "0" when the response holds no class
        /// list, and null when the request fails or no record matches.
        /// </summary>
        public string totalNumTeam;
        public int itemsNum = 2;
        private ICommand _closeCommand;
        
        /// <summary>
        /// 班级班组学生列表信息
        /// </summary>
        public TeachTaskClassInfo ClassInfo;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public VoteTopicSelectViewModel()
        {
            this.TopicList = new ObservableCollection<VoteModel>();
            this.GetTopicVoteInfo();
        }
        #endregion

        #region 方法

        /// <summary>
        /// 关闭命令
        /// </summary>
        private void CloseCommand_Excute()
        {
            // Before SetResourceInfo has run there is nothing to close, and the command does
            // nothing.
            if (_resourceInfo != null)
            {
                _resourceInfo.Close();
            }

        }


        /// <summary>
        /// 获取默认投票主题
        /// </summary>
        private void GetTopicVoteInfo()
        {

            //获取班级班组学生信息

            var tclReq = new GetTeachClassReq();
                // Requires a logged-in user with user info; the teacher account is the request
                // key.
                tclReq.teacherId= Service.ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            var tclSvr =  BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachClassReq, GetTeachClassListRsp>();
            GetTeachClassListRsp tclRsp;
            string classid = Service.ContextService.AddInDataCtx.VncInfo.classId;
            if (tclSvr.GetJsonData(tclReq, out tclRsp, true))
            {
                if (tclRsp != null && tclRsp.classList != null)
                {
                    foreach (var list in tclRsp.classList)
                    {
                        // Each class entry needs a non-null classId, since Equals is called on it.
                        if (list.classId.Equals(classid))
                        {
                            foreach (Record l in list.recordList)
                            {
                                // Only the first record whose status is the string "2" is used.
                                // Its team total and the class's student data are taken, then the
                                // inner loop stops.
                                if (l.status.Equals("2"))
                                {
                                    totalNumTeam = l.totalTeam;
                                    var selector = new StudentSelectorService();
                                    ClassInfo = selector.GetClassStudentsInfo(classid, null,null);
                                    break;
                                }
                            }

                            // Stops at the first class whose id matches, even if no record in it
                            // qualified.
                            break;
                        }
                    }
                }
                else
                {
                    totalNumTeam = "0";
                }
            }
            //给默认投票赋值
            for (int i = 0; i < 4; i++)
            {
                // The four indexes map to fixed topics. Index 2 may add nothing, so TopicList ends
                // with three or four entries.
                this.SetTopicVoteInfo(i);
            }

        }

        /// <summary>
        /// 给默认投票赋值 
        /// </summary>
        /// <param name="i">投票主题编号</param>
        private void SetTopicVoteInfo(int i)
        {
            VoteModel topicVote = new VoteModel();
            topicVote.Num = totalNumTeam; //参与的总人数
            //增加的班级组内容
            topicVote.groupList = new List<GroupInfo>();
            flag = false;
            // Groups are copied into fresh GroupInfo and StudentInfo objects, so the topic does
            // not share lists with ClassInfo.
            if (ClassInfo != null && ClassInfo.GroupInfos.Count > 0)
            {
                foreach (TeachTaskGroupInfo teachTask in ClassInfo.GroupInfos)
                {
                    GroupInfo groupInfo = new GroupInfo();
                    groupInfo.groupName = teachTask.GroupName;
                    groupInfo.groupId = teachTask.GroupId;

                    if (groupInfo.studentList == null)
                    {
                        groupInfo.studentList = new List<StudentInfo>();
                    }
                    foreach (TeachTaskStudentInfo item in teachTask.StudentInfos)
                    {
                        StudentInfo student = new StudentInfo();
                        student.studentId = item.StudentId;
                        student.studentName = item.StudentName;

                        groupInfo.studentList.Add(student);
                    }
                    topicVote.groupList.Add(groupInfo);
                }
                flag = true;
            }
            

            // TopicNum is the zero-based index as a string; for example, the second topic gets
            // "1".
            topicVote.TopicNum = i.ToString();
            topicVote.ItemsVisib = Visibility.Collapsed;
            topicVote.IsChose = false;
            topicVote.HaveGroup = flag;

            //只有电子班牌授课的时候选项只有多选
            if (i == 2 && flag  ==false)
            {
                // Returning here skips the Add at the end, so this topic is never listed rather
                // than being listed collapsed.
                topicVote.IsVisibility = Visibility.Collapsed;
                return;
            }

            switch (i)
            {
                case 0:
                    topicVote.TopicName = LanguageFactory.GetStringByKey("Vote_Theme1");
                    topicVote.multiplechoice = "1";
                    topicVote.MultChoice = true;
                    topicVote.IsChose = true;
                    topicVote.ItemsVisib = Visibility.Visible;
                    topicVote.ItemsList = new List<string>();
                    // Offers seven choice counts, "2" through "8", for the first topic only.
                    for (int j = 2; j < 9; j++)
                    {
                        topicVote.ItemsList.Add(j.ToString());
                    }
                    break;

                case 1:
                    topicVote.TopicName = LanguageFactory.GetStringByKey("Vote_Theme2");
                    topicVote.multiplechoice = "0";
                    topicVote.MultChoice = false;
                    break;

                case 2:
                    topicVote.TopicName = LanguageFactory.GetStringByKey("Vote_Theme3A");
                    topicVote.multiplechoice = "1";
                    topicVote.MultChoice = true;
                    break;

                case 3:

                    // Both branches set the same flags; only the title key depends on whether the
                    // class has groups.
                    if (flag==true)
                    {
                        topicVote.TopicName = LanguageFactory.GetStringByKey("Vote_Theme4");
                        topicVote.multiplechoice = "1";
                        topicVote.MultChoice = false;
                    }
                    else
                    {
                        topicVote.TopicName = LanguageFactory.GetStringByKey("Vote_Theme3B");
                        topicVote.multiplechoice = "1";
                        topicVote.MultChoice = false;
                    }


                    break;
            }
            this.TopicList.Add(topicVote);
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;


        /// <summary>
        /// Closing takes no action and never cancels.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {

        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The incoming resource is retitled with the localized vote label before it is kept
            // for closing.
            resourceInfo.Title = LanguageFactory.GetStringByKey("GlobalLanguage_Vote");
            _resourceInfo = resourceInfo;
        }

        #endregion
      
        /// <summary>
        /// Always reports false, so no download step is requested.
        /// </summary>
        public bool IsNeedDownload()
        {
            return false;
        }
    }
}
