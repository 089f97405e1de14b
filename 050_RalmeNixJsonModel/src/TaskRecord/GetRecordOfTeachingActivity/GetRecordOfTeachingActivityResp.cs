/*
 * Response model for the getRecordOfTeachingActivity portal: a total count, the list of course
 * records and the server result. Each OutdatedCourseRecord mixes fields filled from JSON with
 * client-only state marked JsonIgnore, such as the own-class flag, the save flag and the progress
 * values. Only some properties raise change notifications through RaisePropertyChanged; plain
 * auto-properties such as joinCount or finishNum do not.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity
{
    /// <summary>
    /// 授课记录响应
    /// </summary>
    [Portal(ProtalName = "getRecordOfTeachingActivity")]
    public class GetRecordOfTeachingActivityResp : IRespBase
    {
        /// <summary>
        /// 教学任务总数量
        /// </summary>
        public int totalRecord { get; set; }

        /// <summary>
        /// 教学记录列表
        /// </summary>
        public ObservableCollection<OutdatedCourseRecord> courseRecordOfTeacherList { get; set; }

        /// <summary>
        /// 响应结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Setters in this record that notify do so on every assignment, without first comparing
    /// against the current value.
    /// </summary>
    public class OutdatedCourseRecord : ModelBase
    {
        private string _status;
        private int _submitCount;
        /// <summary>
        /// This JsonIgnore sits on the private field behind IsOwnClass; the public IsOwnClass
        /// property carries its own JsonIgnore as well.
        /// </summary>
        [JsonIgnore]
        private bool isOwnClass;
        /// <summary>
        /// 授课记录ID
        /// </summary>
        public string courseRecordId { get; set; }

        /// <summary>
        /// 资源关联ID
        /// </summary>
        public string contentId { get; set; }

        /// <summary>
        /// 授课记录名称
        /// </summary>
        public string courseRecordName { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string courseRecordType { get; set; }
        
        /// <summary>
        /// 资源Type
        /// </summary>
        public string ResType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("status");
            }
        }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 文件md5码
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 文件Path
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 打开文件的方式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 已完成人数
        /// </summary>
        public string finishNum { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 是否限时
        /// </summary>
        public string isTimeLimit { get; set; }

        public string finishTime { get; set; }

        /// <summary>
        /// 是否文件加密
        /// </summary>
        public string encryptStatus { get; set; }

        /// <summary>
        /// 解密key
        /// </summary>
        public string contentKey { get; set; }

        public string timereleasetime { get; set; }

        /// <summary>
        /// 应排行人数
        /// </summary>
        public int joinCount { get; set; }

        /// <summary>
        /// 已提交人数
        /// </summary>
        public int submitCount
        {
            get { return _submitCount; }
            set
            {
                _submitCount = value;
                RaisePropertyChanged("submitCount");
            }
        }

        /// <summary>
        /// 已提交人数
        /// </summary>
        [JsonIgnore]
        public string SubmitNum
        {
            // SubmitNum has no storage of its own: it reads and writes finishNum, so JSON fills it
            // through finishNum while SubmitNum itself is never serialized.
            get { return finishNum; }
            set
            {
                // Assigning through SubmitNum raises a change for "SubmitNum" only; setting
                // finishNum directly raises nothing, so a binding on SubmitNum does not see
                // changes made that way.
                finishNum = value;
                RaisePropertyChanged("SubmitNum");
            }
        }
        
        /// <summary>
        /// 是否推送图片问题
        /// </summary>
        [JsonIgnore]
        public bool isPictruePush { get; set; }

        /// <summary>
        /// 是否为自己班级
        /// </summary>
        [JsonIgnore]
        public bool IsOwnClass
        {
            get { return isOwnClass; }
            set
            {
                isOwnClass = value;
                RaisePropertyChanged("IsOwnClass");
            }
        }

        /// <summary>
        /// 选中学生列表
        /// </summary>
        public global::System.Collections.Generic.List<string> SelectStudetIdList { get; set; }

        /// <summary>
        /// Because it is typed as object, this property takes whatever JSON value arrives; with
        /// Newtonsoft, nested objects or arrays land as JToken instances rather than typed models.
        /// </summary>
        public object primaryObject { get; set; }
        public string avgScore { get; set; }
        public string passNum { get; set; }

        /// <summary>
        /// Client-only flag: JsonIgnore keeps it out of both reading and writing JSON, so it is
        /// false on every freshly deserialized record.
        /// </summary>
        [JsonIgnore]
        public bool isNeedSave { get; set; }
        #region [** 进度条 **]
        [JsonIgnore]
        private bool _isShowProcess;
        /// <summary>
        /// Progress display state, ignored by JSON; each setter raises a change under its own
        /// property name.
        /// </summary>
        [JsonIgnore]
        public bool IsShowProcess
        {
            get { return _isShowProcess; }
            set
            {
                _isShowProcess = value;
                RaisePropertyChanged("IsShowProcess");
            }
        }

        [JsonIgnore]
        private double _process;
        [JsonIgnore]
        public double Process
        {
            get { return _process; }
            set
            {
                _process = value;
                RaisePropertyChanged("Process");
            }
        }

        #endregion
    }
}
