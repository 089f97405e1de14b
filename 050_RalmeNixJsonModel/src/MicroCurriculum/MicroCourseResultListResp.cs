using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 响应参数
    /// </summary>
    [Portal(ProtalName = "getMicroCourseResultList", IsFilterJsonLog = true)]
    public class MicroCourseResultListResp : ModelBase, IRespBase
    {
        /// <summary>
        /// Starts as "1", so IsOver reads "1" until status is first set.
        /// </summary>
        private string _isOver = "1";
        /// <summary>
        /// 可重新提交的标识符
        /// </summary>
        String _canResubmit;
        /// <summary>
        /// 微课ID
        /// </summary>
        public String bookId { set; get; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public String createUserId { set; get; }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public String createUserName { set; get; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public String finishTime { set; get; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public String publishTime { set; get; }
        /// <summary>
        /// 限时提交的时间
        /// </summary>
        public string limitTime { set; get; }
        /// <summary>
        /// 接口状态结果
        /// </summary>
        public ServerResult serverResult { set; get; }
        /// <summary>
        /// 教学任务集合
        /// </summary>
        public ObservableCollection<ResultTask> taskList { set; get; }
        /// <summary>
        /// 待办任务标题
        /// </summary>
        public String title { set; get; }
        /// <summary>
        /// 人数
        /// </summary>
        public String totalNum {set; get;}
        /// <summary>
        /// 可重新提交的标识符
        /// </summary>
        public string canResubmit
        {
            // A null value counts as not resubmittable. Only "1" counts as
            // resubmittable, and both the raw and the derived property notify.
            set
            {
                _canResubmit = value;
                this._isResubmit = "1".Equals(value);
                RaisePropertyChanged("canResubmit");
                RaisePropertyChanged("IsResubmit");
            }
            get
            {
                return _canResubmit;
            }
        }

        bool _isResubmit;

        /// <summary>
        /// 在线状态,1:发布前,2:已发布,3:进行中,4:已结束
        /// </summary>
        String _status;
        /// <summary>
        /// 是否可重新提交
        /// </summary>
        [JsonIgnore]
        public Boolean IsResubmit
        {
            get { return _isResubmit; }
            set
            {
                _isResubmit = value;
                RaisePropertyChanged("IsResubmit");
            }
        }
        /// <summary>
        /// 在线状态,1:发布前,2:已发布,3:进行中,4:已结束
        /// </summary>
        public string status
        {
            get { return _status; }
            // IsOver becomes "1" only when status is "1" and "0" for every other status. A null
            // status gives "0".
            set
            {
                _status = value;
                IsOver = "1".Equals(value) ? "1" : "0";
                RaisePropertyChanged("status");
            }
        }
        /// <summary>
        /// 是否发布状态
        /// </summary>
        [JsonIgnore]
        public string IsOver
        {
            // Not serialised; always derived from status.
            get { return _isOver; }
            set
            {
                _isOver = value;
                RaisePropertyChanged("IsOver");
            }
        }
        /// <summary>
        /// 服务器时间
        /// </summary>
        public String currentTime { set; get; }
    }
}
