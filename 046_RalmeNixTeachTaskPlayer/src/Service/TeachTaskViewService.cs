/*
 * Resolves a child task view from a task type, show type and usage environment. It packs the three
 * values into a new TeachTaskInfo, asks a fresh TeachTaskDeriveClassStorage for the registered
 * derived type, and then has the storage create an instance of it.
 */
using System;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.TeachTaskPlayer.Component;
using AddinService.Interface.TeachTaskPlayer.Service;

namespace RalmeNix.TeachTaskPlayer.Service
{
    /// <summary>
    /// 教学任务服务视图
    /// </summary>
    public class TeachTaskViewService : ITeachTaskViewService
    {
        /// <summary>
        /// 通过类型查到子任务view
        /// </summary>
        /// <param name="teachTaskType"></param>
        /// <param name="teachTaskShowType"></param>
        /// <param name="teachTaskUsageEnvironment"></param>
        /// <returns></returns>
        public ITeachChildTaskView GetChildView(AddinService.Enum.TeachTask.TeachTaskType teachTaskType, AddinService.Enum.TeachTask.TeachTaskShowType teachTaskShowType, AddinService.Enum.TeachTask.TeachTaskUsageEnvironment teachTaskUsageEnvironment)
        {
            TeachTaskDeriveClassStorage store = new TeachTaskDeriveClassStorage();
            var taskInfo = new TeachTaskInfo();
            taskInfo.TeachTaskType = teachTaskType;
            taskInfo.TeachTaskShowType = teachTaskShowType;
            taskInfo.TeachTaskUsageEnvironment = teachTaskUsageEnvironment;
            string errorMsg;
            // The error message is not used. A missing type ends the lookup with null.
            Type tType = store.GetDeriveClass(taskInfo, out errorMsg);
            if (tType == null)
            {
                return null;
            }
            // When the created instance does not implement ITeachChildTaskView, the as cast also
            // yields null.
            return store.GetInstance(tType, out errorMsg) as ITeachChildTaskView;
        }
    }
}
