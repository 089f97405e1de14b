/*
 * Converts two task response shapes, a course task query result and a task-list entry, into the
 * shared TeachTaskInfo model.
 */
using AddinService.Model.TeachTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.QueryTaskList;

namespace AddinService.Interface.TeachTaskPlayer.Service
{
    /// <summary>
    /// 任务数据模型转换服务
    /// </summary>
    public interface ITaskModelConverterService
    {
        TeachTaskInfo TaskInfoRespConverterToTeachTaskInfo(CourseTaskInfoQuery courseTaskInfoQuery);
        TeachTaskInfo TaskListRespToTeachTaskInfo(Task task);
    }
}
