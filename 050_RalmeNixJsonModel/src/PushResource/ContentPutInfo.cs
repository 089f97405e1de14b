namespace RalmeNix.JsonModel.PushResource
{
    using RalmeNix.LaunchMVVM.Model;
    using Newtonsoft.Json;

    /// <summary>
    /// Wire model for one resource push to a class. The lower-case properties mirror the server's
    /// JSON names, so renaming them breaks deserialization.
    /// </summary>
    public class ContentPutInfo : ModelBase
    {
        /// <summary>
        /// 推送编号
        /// </summary>
        public string putId { get; set; }

        /// <summary>
        /// 资源文件名称
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 资源path路径
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 资源文件类型
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 资源编号
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 资源加密key
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 资源加密状态
        /// </summary>
        public string encryptStatus { get; set; }

        /// <summary>
        /// 推送时间
        /// </summary>
        public string putTime { get; set; }

        /// <summary>
        /// 教师Id
        /// </summary>
        public string teacherId { get; set; }

        /// <summary>
        /// 教师名称
        /// </summary>
        public string teacherName { get; set; }

        /// <summary>
        /// 接收班级Id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 接收班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 提交人数
        /// </summary>
        public string submitCount { get; set; }

        /// <summary>
        /// 资源文件大小
        /// </summary>
        public string size { get; set; }

        /// <summary>
        /// UI-facing wrapper over submitCount. Set it through this property so bindings are
        /// notified. JsonIgnore keeps the count from being serialized twice under two names.
        /// </summary>
        [JsonIgnore]
        public string SubmitCount
        {
            get
            {
                return submitCount;
            }
            set
            {
                submitCount = value;
                RaisePropertyChanged("SubmitCount");
            }
        }

        /// <summary>
        /// 是否来源于推送列表
        /// </summary>
        [JsonIgnore]
        public bool IsFromPushList { get; set; }
    }
}
