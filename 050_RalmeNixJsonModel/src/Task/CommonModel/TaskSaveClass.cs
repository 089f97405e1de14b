/*
 * Per-class entry of the save shape, used by subTask.classList and GetSubTaskGroupInfoResp. Unlike
 * TaskQueryClass, it carries publishType and a groupList of TaskGroup, and all of its flags are
 * strings.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class TaskSaveClass
    {
        public string classId { get; set; }
        public string className { get; set; }
        public string publishType { get; set; }
        public string isGroup { get; set; }
        public string publishId { get; set; }
        public List<TaskGroup> groupList { get; set; }
        public string canReSubmit { set; get; }
        public string isAllowEval { set; get; }
        public string autoSendBack { set; get; }
        public string errorCollectionFlag { set; get; }
    }
}
