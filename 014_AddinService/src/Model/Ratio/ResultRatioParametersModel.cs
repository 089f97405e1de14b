using System.Collections.ObjectModel;

namespace AddinService.Model.Ratio
{
    /// <summary>
    /// Settings passed into the result comparison view. TaskInfo is typed as object, so the
    /// receiver has to cast it to the type it expects.
    /// </summary>
    public class ResultRatioParametersModel
    {
        /// <summary>
        /// 作业类型 0:学生作业 1:具体作业
        /// </summary>
        public string TaskType { get; set; }

        /// <summary>
        /// 点击对比老师Id
        /// </summary>
        public string PutID { get; set; }

        /// <summary>
        /// 活动任务中的结果集
        /// </summary>
        public object TaskInfo { get; set; }

        /// <summary>
        /// 分组列表信息
        /// </summary>
        public ObservableCollection<RatioGroupInfo> GroupList { get; set; }

        /// <summary>
        /// 文件Id（作业名）
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string ControlTitle { get; set; }
    }
}
