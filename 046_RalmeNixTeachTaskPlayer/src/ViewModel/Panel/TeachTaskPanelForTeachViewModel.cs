/*
 * Panel view model for the teaching side. Unlike the prepare panel, it has no window commands or
 * licence notice. Load passes the task, class id and child index straight to the base Loaded.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Service;
using MelroRex.LaunchUtils;
using System.Windows;

namespace RalmeNix.TeachTaskPlayer.ViewModel.Panel
{
    /// <summary>
    /// 授课面板教学任务操作
    /// </summary>
    public class TeachTaskPanelForTeachViewModel : TeachTaskPanelViewModelBase
    {
        /// <summary>
        /// 装载公共方法
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        /// <param name="classId"></param>
        /// <param name="childIndex"></param>
        public void Load(TeachTaskInfo teachTaskInfo, string classId, int childIndex)
        {
            // childIndex has no default here, so callers pass it explicitly. An empty classId is
            // not forwarded to the view.
            Loaded(teachTaskInfo, classId, childIndex);
        }
    }


}
