using System;
using System.ComponentModel;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Model.TeachTask;

namespace AddinService.Interface.TeachTask
{
	/// <summary>
    /// 教学-子任务视图
    /// </summary>
	public interface ITeachChildTaskView : ITeachTaskBase, IDisposable
	{
        /// <summary>
        /// 设置教学任务信息，需要给任务画面展现使用
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo);

        ///<summary>
        /// 设置子任务信息，需要给任务画面展现使用
        /// </summary>
        /// <param name="teachChildTaskInfo"></param>
		void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo);

        /// <summary>
        /// 得到UI控件，用于添加到父亲控件上
        /// </summary>
        /// <returns></returns>
        UserControl GetUIObject();

        /// <summary>
        /// 设置班级id
        /// </summary>
        /// <param name="classId"></param>
		void SetClassId(string classId);
        /// <summary>
        /// 设置查看解析
        /// </summary>
		void SetIsAnswerView(bool isAnswerView = false);
		/// <summary>
		/// Raised when the child view closes; LayerKey ties the view to its screen layer.
		/// </summary>
		event CloseEventHandler CloseEvent;
		string LayerKey { get; set; }
		/// <summary>
		/// Has the same signature as Window.Closing, so it can be attached to a host window's
		/// closing event and cancel it through e.Cancel.
		/// </summary>
		void Closing(object sender, CancelEventArgs e);
	}
}
