/*
 * Response model for getComparedQuestionResult, marked for resource caching, which also serves as
 * a bindable model for comparing student answers. The JSON part holds a seat grid, the sorted
 * question order and the students' results, in nested classes whose property names follow the
 * server's field names. The bound part holds the nested question, a left and a right
 * ComparedUserResult and a detailed question. The compared results and questionDetail raise the
 * outer PropertyChanged on every set. ComparedUserResult raises its own event, so a view can bind
 * to one student's side.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.JsonModel.Paper.GetComparedQuestionResult
{
    /// <summary>
    /// Cache type is ResourceCache here, where getDictItemList uses ServerCache.
    /// </summary>
    [Portal(ProtalName = "getComparedQuestionResult"
            , IsNeedCache = true
            , CacheType = CacheType.ResourceCache
    )]
    public class GetComparedQuestionResultResp:IRespBase//读取对比题列表
    {
        /// <summary>
        /// Qualified as Public.ServerResult, which resolves to the same RalmeNix.JsonModel.Public
        /// type the other responses use.
        /// </summary>
        public Public.ServerResult serverResult { get; set; }
        /// <summary>
        /// Seat grid of the class. SeatsInfo is declared at the end of this class.
        /// </summary>
        public SeatsInfo seatsInfo { get; set; }
        /// <summary>
        /// Question order for the comparison. Each entry holds a questionId, its parent's ID and
        /// two order values, all as strings.
        /// </summary>
        public List<sortedQuestion> sortedQuestionList { get; set; }
        /// <summary>
        /// Student results sent for comparison, each with its answers, attachments and submission
        /// flags.
        /// </summary>
        public List<UserAnswerInfo> comparedUserResultList { get; set; }


        /// <summary>
        /// Question shape nested in this response, separate from GetQuestionDetailResp.Question
        /// used by questionDetail and questionConnection. Every field except cycleNum is a string
        /// or a list.
        /// </summary>
        public class Question
        {
            public string questionId { get; set; }
            public string questionCode { get; set; }
            public string typeLevel { get; set; }
            public string typeLevelName { get; set; }
            public string typeLevelLabelId { get; set; }
            public string typeLevelLabelName { get; set; }
            public string isAutoMark { get; set; }
            public string status { get; set; }
            public string statusName { get; set; }
            public string title { get; set; }
            public string note { get; set; }
            public string itemEmpty { get; set; }
            public string degree { get; set; }
            public string degreeName { get; set; }
            /// <summary>
            /// Options and answers are kept in the nested Itemlist and Answerlist types.
            /// </summary>
            public List<Itemlist> itemlist { get; set; }
            public List<Answerlist> answerlist { get; set; }
            public string defaultScore { get; set; }
            public string shareRange { get; set; }
            public string shareRangeName { get; set; }
            public string grade { get; set; }
            public string gradeName { get; set; }
            public string subjectId { get; set; }
            public string subjectName { get; set; }
            public string term { get; set; }
            public string termName { get; set; }
            public string createTime { get; set; }
            public string creator { get; set; }
            public string creatorName { get; set; }
            public string updateTime { get; set; }
            public string updateUser { get; set; }
            public string updateUserName { get; set; }
            public string version { get; set; }
            public string keyword { get; set; }
            public string paragraphId { get; set; }
            public string paragraphName { get; set; }
            public string wrongNum { get; set; }
            public string wrongRate { get; set; }
            public string referTimes { get; set; }
            public List<FileList> fileList { get; set; }
            public string isitemrandom { get; set; }
            /// <summary>
            /// Each element of this list is one child question of a composite question.
            /// </summary>
            public List<ChildQuestionList> childQuestionList { get; set; }
            public string numprow { get; set; }
            public string rowlable { get; set; }
            public string subThemesName { get; set; }
            public List<NoteFileList> noteFileList { get; set; }
            public string background { get; set; }
            public List<OperateLog> operateLogList { get; set; }
            /// <summary>
            /// The only int field, so a JSON value that is missing leaves it at 0.
            /// </summary>
            public int cycleNum { get; set; }
        }

        /// <summary>
        /// A child question uses a subset of Question's fields. Its label name is spelled
        /// typelevellabelname, where Question has typeLevelLabelName.
        /// </summary>
        public class ChildQuestionList
        {
            public string childId { get; set; }
            public string typeLevel { get; set; }
            public string typeLevelName { get; set; }
            public string typeLevelLabelId { get; set; }
            public string typelevellabelname { get; set; }
            public string isAutoMark { get; set; }
            public string title { get; set; }
            public string note { get; set; }
            public string itemEmpty { get; set; }
            public string defaultScore { get; set; }
            public string numprow { get; set; }
            public List<Itemlist> itemlist { get; set; }
            public List<Answerlist> answerlist { get; set; }
            public string rowlable { get; set; }
            public string isitemrandom { get; set; }
            public List<FileList> fileList { get; set; }

            public List<NoteFileList> noteFileList { get; set; }

        }
        /// <summary>
        /// One answer key entry: sequence number, content and score, all strings.
        /// </summary>
        public class Answerlist
        {
            public string sequenceno { get; set; }
            public string content { get; set; }
            public string score { get; set; }
        }

        /// <summary>
        /// Option entry. width and height are ints, unlike the string fields beside them.
        /// </summary>
        public class Itemlist
        {
            public string colNo { get; set; }
            public string content { get; set; }
            public string sequenceno { get; set; }
            public int width { get; set; }
            public int height { get; set; }

        }

        /// <summary>
        /// File attached to a question or child question, with both a local path and a stream path.
        /// </summary>
        public class FileList
        {
            public string fileId { get; set; }
            public string fileName { get; set; }
            public string localPath { get; set; }
            public string size { get; set; }
            public string type { get; set; }
            public string streamPath { get; set; }
            public string fileSourceFlag { get; set; }
        }

        /// <summary>
        /// The only nested class here marked Serializable. Its names are lower-case, such as
        /// localpath, where FileList uses localPath.
        /// </summary>
        [Serializable]
        public class NoteFileList
        {
            public string type { get; set; }
            public string filename { get; set; }
            public string size { get; set; }
            public string localpath { get; set; }
            public string streamPath { get; set; }
        }


        /// <summary>
        /// One entry in a question's operation history.
        /// </summary>
        public class OperateLog
        {
            public string operatorId { get; set; }
            public string operatorName { get; set; }
            public string operation { get; set; }
            public string remark { get; set; }
            public string operateTime { get; set; }
        }

        /// <summary>
        /// A student's result as received from the server. hasSubmit and everCompared are "0"/"1"
        /// strings here, while ComparedUserResult holds hasSubmit as a bool, so copying between
        /// them needs conversion.
        /// </summary>
        public class UserAnswerInfo
        {
            public string typelevel { get; set; }
            public string rowLable { get; set; }
            public string userId { get; set; }
            public string userName { get; set; }
            public string result { get; set; }
            public string paperResultId { get; set; }

            /// <summary>
            /// 控制学生是否已答做 。 0：未做，1：已做
            /// </summary>
            public string hasSubmit { get; set; }

            /// <summary>
            /// 控制学生本题是否已对比课。 0：未对比，1：已对比
            /// </summary>
            public string everCompared { get; set; }
            public string snapShotUrl { set; get; }

            public List<Answer> answerList { get; set; }
            public List<Attachment> attachmentList { get; set; }
        }

        /// <summary>
        /// A student's answer text, keyed by sequenceNo.
        /// </summary>
        public class Answer
        {
            public string sequenceNo { get; set; }
            public string content { get; set; }
        }

        /// <summary>
        /// File attached to a student's answer, with URL, size and type kept as strings.
        /// </summary>
        public class Attachment
        {
            public string type { get; set; }
            public string sequenceNo { get; set; }
            public string fileName { get; set; }
            public string fileUrl { get; set; }
            public string fileSize { get; set; }
            public string fileType { get; set; }
        }

        /// <summary>
        /// Element type of sortedQuestionList. Both order values are strings, so sorting them as
        /// text puts "10" before "2" unless they are parsed first.
        /// </summary>
        public class sortedQuestion
        {
            public string parentQuestionId { get; set; }
            public string questionId { get; set; }
            public string sequenceNo { get; set; }
            public string currentOrder { get; set; }
        }
        /// <summary>
        /// Backing field for question. Unlike the compared results and questionDetail, setting
        /// question raises no PropertyChanged.
        /// </summary>
        private Question _question;

        public Question question
        {
            get { return _question; }
            set { _question = value; }
        }
        /// <summary>
        /// Reduced student record with the same string flags as UserAnswerInfo but no answers.
        /// </summary>
        public class Participant
        {
            public string userId { get; set; }
            public string userName { get; set; }

            /// <summary>
            /// 控制学生是否已答做 。 0：未做，1：已做
            /// </summary>
            public string hasSubmit { get; set; }

            /// <summary>
            /// 控制学生本题是否已对比课。 0：未对比，1：已对比
            /// </summary>
            public string everCompared { get; set; }
        }

        /// <summary>
        /// Bindable view of one student's answer. Each setter stores the value and then raises
        /// PropertyChanged with the property's name, even when the new value equals the old one.
        /// </summary>
        public class ComparedUserResult : INotifyPropertyChanged
        {

            /// <summary>
            /// field: NonSerialized targets the event's hidden delegate field, so binary
            /// serialization leaves out the subscribers.
            /// </summary>
            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Starts as true, so a new instance reads as submitted until a caller sets it
            /// otherwise.
            /// </summary>
            bool _hasSubmit = true;
            public bool hasSubmit
            {
                get
                {
                    return _hasSubmit;
                }
                set
                {
                    _hasSubmit = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("hasSubmit"));
                }
            }

            string _typeLevel;
            /// <summary>
            /// 题型对应 的ID。是否捕获作答内容不同，题型不同 
            /// </summary>
            public string typeLevel
            {
                get
                {
                    return _typeLevel;
                }
                set
                {
                    _typeLevel = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("typeLevel"));
                }
            }

            /// <summary>
            /// Answer content held for display; like the other properties, it notifies on every
            /// set.
            /// </summary>
            string _userResultContent;

            public string userResultContent
            {
                get
                {
                    return _userResultContent;
                }
                set
                {
                    _userResultContent = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("userResultContent"));
                }
            }

            string _userName;
            public string userName
            {
                get
                {
                    return _userName;
                }
                set
                {
                    _userName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("userName"));
                }
            }

            string _userId;
            public string userId
            {
                get
                {
                    return _userId;
                }
                set
                {
                    _userId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("userId"));
                }
            }

            /// <summary>
            /// Full question detail tied to this answer, typed as GetQuestionDetailResp.Question
            /// rather than the nested Question above.
            /// </summary>
            GetQuestionDetailResp.Question _questionConnection;
            public GetQuestionDetailResp.Question questionConnection
            {
                get
                {
                    return _questionConnection;
                }
                set
                {
                    _questionConnection = value;


                    OnPropertyChanged(new PropertyChangedEventArgs("questionConnection"));
                }
            }

            /// <summary>
            /// Collapsed by default, so the student's name stays hidden until a caller sets it to
            /// Visible.
            /// </summary>
            Visibility _studentNameVisibility = Visibility.Collapsed;
            public Visibility StudentNameVisibility
            {
                get { return _studentNameVisibility; }
                set
                {
                    _studentNameVisibility = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("StudentNameVisibility"));
                }
            }

            /// <summary>
            /// False by default. The class never reads it; it only stores it and raises the change.
            /// </summary>
            bool _isLeft = false;

            public bool IsLeft
            {
                get
                {
                    return _isLeft;
                }
                set
                {
                    _isLeft = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsLeft"));
                }
            }

            /// <summary>
            /// Raises only when there are subscribers, since invoking a null event delegate would
            /// throw NullReferenceException.
            /// </summary>
            protected void OnPropertyChanged(PropertyChangedEventArgs e)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, e);
            }
        }
        /// <summary>
        /// The left and right results are independent fields. Assigning one leaves the other and
        /// its IsLeft flag untouched.
        /// </summary>
        private ComparedUserResult _comparedUserResultLeft;
        /// <summary>
        /// 获取左边的student答案信息
        /// </summary>
        public ComparedUserResult ComparedUserResultLeft
        {
            get
            {
                return _comparedUserResultLeft;
            }
            set
            {
                _comparedUserResultLeft = value;

                // Raised on the outer response's event, not on the assigned ComparedUserResult's
                // own event.
                OnPropertyChanged(new PropertyChangedEventArgs("ComparedUserResultLeft"));

            }
        }
        private ComparedUserResult _comparedUserResultRight;
        /// <summary>
        /// 获取右边的student答案信息
        /// </summary>
        public ComparedUserResult ComparedUserResultRight
        {
            get
            {
                return _comparedUserResultRight;
            }
            set
            {
                _comparedUserResultRight = value;

                OnPropertyChanged(new PropertyChangedEventArgs("ComparedUserResultRight"));
            }
        }

        /// <summary>
        /// Backing field for questionDetail, the detailed question in the form
        /// GetQuestionDetailResp models it.
        /// </summary>
        private GetQuestionDetailResp.Question _questionDetail;

        /// <summary>
        /// Outer event, with its backing field also excluded from binary serialization. Only the
        /// setters of ComparedUserResultLeft, ComparedUserResultRight and questionDetail raise it.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public GetQuestionDetailResp.Question questionDetail
        {
            get
            {
                return _questionDetail;
            }
            set
            {
                _questionDetail = value;

                OnPropertyChanged(new PropertyChangedEventArgs("questionDetail"));
            }
        }

        /// <summary>
        /// Same null check as the inner class's helper. Being protected, it also lets a derived
        /// class raise changes.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        /// <summary>
        /// Size of the seat grid and the students placed in it; each Student carries its own rowNum
        /// and columnNum.
        /// </summary>
        public class SeatsInfo
        {
            /// <summary>
            /// 班级最大列数
            /// </summary>
            public int totalColumn { get; set; }

            /// <summary>
            /// 班级最大行数
            /// </summary>
            public int totalRow { get; set; }

            /// <summary>
            /// 学生列表
            /// </summary>
            public List<Student> studentList { get; set; }
        }
    }
}
