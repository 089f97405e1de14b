using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Topic.GetTopicPrePublishInfo
{
    /// <summary>
    /// 获取已经保存的话题发布信息请求
    /// </summary>
    [Portal(ProtalName = "getTopicPrePublishInfo")]
    public class GetTopicPrePublishInfoResp : IRespBase
    {
        /// <summary>
        /// 上次发布班级列表
        /// </summary>
        public List<SavedReleaseClass> topicClassList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 上次发布的班级
    /// </summary>
    public class SavedReleaseClass
    {
        /// <summary>
        /// 班级的ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 是否开启计时 0关1开
        /// </summary>
        public string isTimeLimit { get; set; }

        /// <summary>
        /// 限时截至时间
        /// </summary>
        public string finishTime { get; set; }

        /// <summary>
        /// 是否定时发布 0关1开
        /// </summary>
        public string isTimeRelease { get; set; }

        /// <summary>
        /// 定时开始时间
        /// </summary>
        public string timeReleaseTime { get; set; }

        /// <summary>
        /// 是否评分
        /// </summary>
        public string isAllowEval { get; set; }

        /// <summary>
        /// 任务列表
        /// </summary>
        public List<SavedRelesseTask> taskList { get; set; }
    }

    /// <summary>
    /// 已保存的发布任务内容
    /// </summary>
    public class SavedRelesseTask
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public string taskId { get; set; }

        /// <summary>
        /// 分组列表
        /// </summary>
        public List<SavedRelesseGroup> groupList { get; set; }
    }

    /// <summary>
    /// 任务分组信息
    /// </summary>
    public class SavedRelesseGroup : groupInfo
    {
        /// <summary>
        /// 资源列表
        /// </summary>
        public List<SavedRelesseResource> resourceList { get; set; }
    }

    /// <summary>
    /// 已保存下发资源信息
    /// </summary>
    public class SavedRelesseResource
    {
        /// <summary>
        /// 资源的主键Id
        /// </summary>
        public string contentId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string contentType { get; set; }
    }
}
