/*
 * One student in the monitorPushMindMapSubject reply, holding server fields alongside client-side
 * view state for watching a push. studentId, rowNum, columnNum, isAnswer, everCompared and
 * AnswerResult travel in the JSON, while groupName, IsSelected, HasSeat and SnapshotLocPath are
 * JsonIgnore and stay on the client. Every property with a backing field raises a change
 * notification from its setter; the auto-properties raise none.
 */
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MindMap.monitorPushMindMap
{
    public class Student : ModelBase
    {
        /// <summary>
        ///学生编码
        /// </summary>
        public string studentCode { set; get; }
        private string _studentName;
        /// <summary>
        ///学生姓名
        /// </summary>
        public string studentName { set { _studentName = value; this.RaisePropertyChanged("studentName"); } get { return _studentName; } }
        /// <summary>
        ///学生主键
        /// </summary>
        public string studentId { set; get; }
        /// <summary>
        /// rowNum and columnNum are plain ints and stay 0 when the JSON omits them.
        /// </summary>
        public int rowNum { set; get; }
        public int columnNum { set; get; }
        private string _isReceive;
        /// <summary>
        ///是否已接收推送
        /// </summary>
        public string isReceive { set { _isReceive = value; this.RaisePropertyChanged("isReceive"); } get { return _isReceive; } }
        /// <summary>
        /// Starts as "2", so a student whose JSON lacks isAnswer keeps "2".
        /// </summary>
        private string _isAnswer = "2";
        /// <summary>
        /// 是否作答。1是，2否
        /// </summary>
        public string isAnswer { set { _isAnswer = value; this.RaisePropertyChanged("isAnswer"); } get { return _isAnswer; } }
        private string _isPartIn;
        /// <summary>
        /// 是否已参与（总提交次数大于0）
        /// </summary>
        public string isPartIn { set { _isPartIn = value; this.RaisePropertyChanged("isPartIn"); } get { return _isPartIn; } }
        /// <summary>
        /// 此次活动中学生所属的小组id
        /// </summary>
        public string teamId { set; get; }
        /// <summary>
        /// 此次活动中学生所属的小组编号
        /// </summary>
        public string teamNo { set; get; }
        /// <summary>
        /// 学生所属小组名称
        /// </summary>
        public string teamName { set; get; }
        /// <summary>
        /// 是否曾经比较过 0为没有  1为已经
        /// </summary>
        public string everCompared { set; get; }
        [JsonIgnore]
        public string groupName { set; get; }
        private bool _isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;

                this.RaisePropertyChanged("IsSelected");
            }
        }

        private bool _hasSeat;
        /// <summary>
        /// 此学生是否已经排位完成
        /// </summary>
        [JsonIgnore]
        public bool HasSeat
        {
            get
            {
                return _hasSeat;
            }
            set
            {
                _hasSeat = value;

                this.RaisePropertyChanged("HasSeat");
            }
        }

        /// <summary>
        /// Not JsonIgnore, so the linked PushResultRsp is read from and written to the JSON with
        /// the student.
        /// </summary>
        private PushResultRsp _answerResult;

        /// <summary>
        /// 此次学生提交结果
        /// </summary>
        public PushResultRsp AnswerResult
        {
            get { return _answerResult; }
            set {
                _answerResult = value;
                this.RaisePropertyChanged("AnswerResult");
            }
        }
  
      
        /// <summary>
        /// Defaults to a WPF pack URI for an image inside the RalmeNix.MindMap assembly, used until
        /// another path is set.
        /// </summary>
        private string _snapshotLocPath = "pack://application:,,,/RalmeNix.MindMap;component/Themes/Images/MindMapResult.png";
        [JsonIgnore]
        public string SnapshotLocPath
        {
            get
            {             
                return _snapshotLocPath;
            }
            set
            {
                // A null or empty value keeps the current path but still raises the notification.
                // For example, setting "" after "a.png" leaves "a.png".
                if (string.IsNullOrEmpty(value))
                { this.RaisePropertyChanged("SnapshotLocPath"); ; return; }
                _snapshotLocPath = value;
                this.RaisePropertyChanged("SnapshotLocPath");
            }
        }

      
        /// <summary>
        /// Public backing field; writing it directly skips the notification that IsShow raises.
        /// </summary>
        public bool _isShow = true;

        /// <summary>
        /// 是否显示此学生
        /// </summary>
        public bool IsShow
        {
            get
            {
                return _isShow;
            }
            set
            {
                _isShow = value;
                this.RaisePropertyChanged("IsShow");
            }
        }
        /// <summary>
        /// 是否需要下载此学生的最新快照(或是结果)
        /// </summary>
        private bool _isNeedDownloadSnapshot = true;

        /// <summary>
        /// Sets IsShow and IsNeedDownloadSnapShot through their setters. Each new student therefore
        /// starts visible and marked for a snapshot download, and both notifications fire.
        /// </summary>
        public Student()
        {
            IsShow = true;
            IsNeedDownloadSnapShot = true;
        }
        public bool IsNeedDownloadSnapShot
        {
            get
            {
                return _isNeedDownloadSnapshot;
            }
            set
            {
                _isNeedDownloadSnapshot = value;
                this.RaisePropertyChanged("IsNeedDownloadSnapShot");
            }
        }

    }
}
