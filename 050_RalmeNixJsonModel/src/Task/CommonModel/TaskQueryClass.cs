/*
 * Class-level and group-level records used inside tasks. TaskQueryClass is the per-class entry of
 * the read shape, in subTaskQuery.classList. TaskGroup, with its students and resources, fills
 * TaskSaveClass.groupList, and ResourceClass ties a resource to a class and a publishId. Every
 * flag and count here, such as isGroup or publishNum, is a string, not a bool or a number.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class TaskQueryClass
    {
        public string pictureCatalogId { get; set; }
        public string classId { get; set; }
        public string className { get; set; }
        public string isGroup { get; set; }
        public string publishNum { get; set; }
        public string publishId { get; set; }
        public string subCourseTaskId { get; set; }
        public string canReSubmit { get; set; }
        public string isAllowEval { get; set; }
        public string isAllowGroupEval { get; set; }
        public string autoSendBack { get; set; }
        public string errorCollectionFlag { get; set; }
        /// <summary>
        /// 投票活动状态，0：未开始，1：进行中，2：已结束
        /// </summary>
        public string status { get; set; }
    }
    /// <summary>
    /// Groups are nested: each one holds its own student list and resource list.
    /// </summary>
    public class TaskGroup
    {
        public string groupId { get; set; }
        public string groupName { get; set; }
        public List<TaskGroupStudent> student4GroupList { get; set; }
        public List<TaskGroupResource> resourceList { get; set; }
    }

    public class TaskGroupStudent
    {
        public string studentId { get; set; }
        public string studentName { get; set; }
    }
    public class TaskGroupResource
    {
        public string contentId { get; set; }
        public string contentType { get; set; }
    }

    public class ResourceClass
    {
        public string classId { get; set; }
        public string publishId { get; set; }
    }
}
