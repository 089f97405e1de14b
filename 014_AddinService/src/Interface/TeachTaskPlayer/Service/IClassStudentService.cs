/*
 * Fetches teaching-task class information by class id; the optional isUpdate flag defaults to
 * false.
 */
using AddinService.Model.TeachTask;

namespace AddinService.Interface.TeachTaskPlayer.Service
{
    /// <summary>
    /// 班级学生服务类
    /// </summary>
    public interface IClassStudentService
    {
        TeachTaskClassInfo GetTeachClassInfo(string classId, bool isUpdate = false);
    }
}
