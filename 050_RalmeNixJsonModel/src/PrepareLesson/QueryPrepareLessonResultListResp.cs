using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 根据任务id查询学生任务结果信息
    /// </summary>
    [Portal(ProtalName = "getPrepareLessonResultList")]
    public class QueryPrepareLessonResultListResp : ModelBase, IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 参与预习任务结果集合
        /// </summary>
        public ObservableCollection<TaskResultInfo> taskResultList { get; set; }
    }
}
