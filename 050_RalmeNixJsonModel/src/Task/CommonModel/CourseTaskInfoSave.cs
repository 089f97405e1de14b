/*
 * Task in the shape sent for saving, with subTask items.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class CourseTaskInfoSave:CourseTaskInfoBase
    {
        public List<subTask> subTaskList { get; set; }
    }
}
