using System;
using AddinService.EventArgs.CommonUIControl;

namespace AddinService.EventHandler.TeachTask
{
    /// <summary>
    /// 发布任务时选择任务
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns>false不进行内部处理，true自行处理</returns>
    public delegate bool TaskItemSelectHandler(object sender, TaskItemSelectArgs e);
}
