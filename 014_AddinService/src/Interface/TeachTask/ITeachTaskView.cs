using System;
using AddinService.EventHandler.Resource;
using AddinService.Model.TeachTask;
using System.Windows.Controls;
using System.ComponentModel;

namespace AddinService.Interface.TeachTask
{
    /// <summary>
    /// 教学任务视图
    /// </summary>
    public interface ITeachTaskView : ITeachTaskBase, IDisposable
    {
        /// <summary>
        /// 设置教学任务信息
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo);
        /// <summary>
        /// 设置打开的子任务
        /// </summary>
        /// <param name="index"></param>
        void SetOpenChildIndex(int index);
        /// <summary>
        /// 设置班级id
        /// </summary>
        /// <param name="classId"></param>
        void SetClassId(string classId);
        /// <summary>
        /// 得到UserControl控件添加在UI标签页中
        /// </summary>
        /// <returns></returns>
        UserControl GetUIObject();
        /// <summary>
        /// Raised when the task view closes; LayerKey ties the view to its screen layer.
        /// </summary>
        event CloseEventHandler CloseEvent;
        string LayerKey { get; set; }
        /// <summary>
        /// Has the same signature as Window.Closing; setting e.Cancel can stop the host window from
        /// closing.
        /// </summary>
        void Closing(object sender, CancelEventArgs e);
    }
}
