using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Model.TeachTask;
using AddinService.Model.TeachTaskPlayer;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace AddinService.Interface.TeachTaskPlayer
{
    /// <summary>
    /// 任务播放工厂类 所有的服务都通过该工厂类获取到
    /// </summary>
    public interface ITeachTaskPlayerServiceFactory : IServiceFactoryBase
    {
        /// <summary>
        /// 通过任务信息获取任务播放服务
        /// </summary>  
        /// <param name="classId"></param>
        /// <param name="ChildIndex"></param>
        /// <returns></returns>
        ITeachTaskPlayerService GetTeachTaskPlayerService(TeachTaskInfo teachTaskInfo,
            LessonPackageInfo lessonPackage, string classId = "", int ChildIndex = 0);
        /// <summary>
        /// 通过系统回流Msg信息查看任务
        /// </summary>
        /// <param name="metaData"></param>
        /// <returns></returns>
        ITeachTaskPlayerService GetTeachTaskPlayerService(TeachTaskMetaData metaData,
                                                          LessonPackageInfo lessonPackage);
        /// <summary>
        /// 获取任务数据转换服务
        /// </summary>
        /// <returns></returns>
        ITaskModelConverterService GetTaskModelConverterService();
        /// <summary>
        /// 获取任务视图服务
        /// </summary>
        /// <returns></returns>
        ITeachTaskViewService GetTeachTaskViewService();
        /// <summary>
        /// 获取班级学生类服务
        /// </summary>
        /// <returns></returns>
        IClassStudentService GetClassStudentService();
    }
}
