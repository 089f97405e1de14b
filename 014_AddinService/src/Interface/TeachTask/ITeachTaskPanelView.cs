using System;
using System.Windows.Controls;

namespace AddinService.Interface.TeachTask
{
    /// <summary>
    /// 任务面板视图
    /// </summary>
	public interface ITeachTaskPanelView : ITeachTaskBase, IDisposable
    {
        /// <summary>
        /// 得到UserControl控件添加在UI标签页中
        /// </summary>
        /// <returns></returns>
        UserControl GetUIObject();

        /// <summary>
        /// 关闭视图
        /// </summary>
        void ShutDown();
    }
	
}
