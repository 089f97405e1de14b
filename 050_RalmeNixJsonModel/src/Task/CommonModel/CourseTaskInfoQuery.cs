/*
 * Task as read back from the server, with subTaskQuery items; IsNewTask is client-only, skipped by
 * JSON and false after deserialization.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class CourseTaskInfoQuery : CourseTaskInfoBase, IParameter
    {
        public List<subTaskQuery> subTaskList { get; set; }
        /// <summary>
        /// 是否是新建作业，用于捕获屏幕作业二维码
        /// </summary>
        [JsonIgnore]
        public bool IsNewTask { get; set; }
    }
}
