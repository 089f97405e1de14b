/*
 * Response model for the getQuestionAnswer portal: answer status, paper identity, three student
 * lists by submission and receipt, and a tree of level results. Each level holds per-question
 * tallies. Each question holds counts per evaluation item and one entry per answering user, and
 * each user entry holds text answers and uploaded attachments. All counts travel as strings, and
 * only the four tally properties on AllQuestionResultNumInfo raise change notifications.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.TaskRecord.getQuestionAnswer
{
    /// <summary>
    /// StudentInfo here resolves to the class in the parent TaskRecord namespace, which is visible
    /// from this nested namespace without a using directive.
    /// </summary>
    [Portal(ProtalName = "getQuestionAnswer", IsFilterJsonLog = true)]
    public class GetQuestionAnswerResp : IRespBase
    {
        /// <summary>
        /// 答题情况，0：学生已答题，1：学生没答题
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 试卷ID
        /// </summary>
        public string paperId { get; set; }

        public string examName { get; set; }

        public string publishDate { get; set; }
        /// <summary>
        /// 本班学生已提交学生列表
        /// </summary>
        public List<StudentInfo> commitList { get; set; }
        /// <summary>
        /// 本班学生已接收学生列表
        /// </summary>
        public List<StudentInfo> receiveList { get; set; }
        /// <summary>
        /// 本班学生未接受学生列表
        /// </summary>
        public List<StudentInfo> receiveFailedList { get; set; }
        /// <summary>
        /// 所有层级结果
        /// </summary>
        public List<AllLevelResultInfo> paperLevelList { get; set; }
        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// 所有层级结果
    /// </summary>
    public class AllLevelResultInfo : ModelBase
    {
        /// <summary>
        /// Level entry; levelOrder and passNum are strings, like every count in this tree.
        /// </summary>
        public string levelName { get; set; }
        public string levelId { get; set; }

        public string levelOrder { get; set; }
        public string passNum { get; set; }
        /// <summary>
        /// 提交该题的学生信息列表
        /// </summary>
        public List<AllQuestionResultNumInfo> questionResultNumInfoList { get; set; }
    }

    public class AllQuestionResultNumInfo : ModelBase
    {
        /// <summary>
        /// Backing fields for the four tallies; their setters raise a change on every assignment,
        /// with no comparison to the old value.
        /// </summary>
        private string _correctNum;
        private string _incorrectNum;
        private string _unApproved;
        private string _totalNum;
        public string questionId { get; set; }

        public string questionType { get; set; }

        public string rowLable { get; set; }
        public string questionLevel { get; set; }

        public string isSubjective { get; set; }
        /// <summary>
        /// 正确数量
        /// </summary>
        public string correctNum
        {
            get { return _correctNum; }
            set
            {
                _correctNum = value;
                RaisePropertyChanged("correctNum");
            }
        }
        public string incorrectNum
        {
            get { return _incorrectNum; }
            set
            {
                _incorrectNum = value;
                RaisePropertyChanged("incorrectNum");
            }
        }
        public string unApproved
        {
            get { return _unApproved; }
            set
            {
                _unApproved = value;
                RaisePropertyChanged("unApproved");
            }
        }
        /// <summary>
        /// parentQuestionId, isAutoMark, undoNum, partNo and orderNo are plain properties and raise
        /// nothing when changed.
        /// </summary>
        public string parentQuestionId { get; set; }
        public string totalNum
        {
            get { return _totalNum; }
            set
            {
                _totalNum = value;
                RaisePropertyChanged("totalNum");
            }
        }

        public string isAutoMark { get; set; }
        public string undoNum { get; set; }
        public string partNo { get; set; }
        public string orderNo { get; set; }
        /// <summary>
        /// 各评价项及数量
        /// </summary>
        public List<EvaluateInfo> evaluateCountList { get; set; }
        /// <summary>
        /// 提交该题学生信息列表
        /// </summary>
        public List<UserAnswerInfo> userAnswerInfoList { get; set; }
    }

    /// <summary>
    /// One evaluation item id paired with its count, held as a string.
    /// </summary>
    public class EvaluateInfo : ModelBase
    {
        public string totalNum { get; set; }
        public string evaluateItemId { get; set; }
    }

    /// <summary>
    /// One user's submission for a question; hasSubmit and result are strings, and answerList and
    /// attachmentList stay null when the JSON omits them.
    /// </summary>
    public class UserAnswerInfo : ModelBase
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string hasSubmit { get; set; }
        public string result { get; set; }
        public string snapShotUrl { get; set; }
        /// <summary>
        /// 学生答题列表
        /// </summary>
        public List<UserAnswer> answerList { get; set; }
        /// <summary>
        /// 学生上传附件列表列表
        /// </summary>
        public List<AnswerAttachment> attachmentList { get; set; }
    }

    public class UserAnswer : ModelBase
    {
        public string sequenceNo { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// An uploaded file's name, link, size and type, all as strings, with its own sequenceNo.
    /// </summary>
    public class AnswerAttachment : ModelBase
    {
        public string type { get; set; }
        public string sequenceNo { get; set; }
        public string fileName { get; set; }
        public string fileUrl { get; set; }
        public string fileSize { get; set; }
        public string fileType { get; set; }
    }
}
