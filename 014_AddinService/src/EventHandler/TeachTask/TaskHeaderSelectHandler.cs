using System;
using AddinService.EventArgs.CommonUIControl;

namespace AddinService.EventHandler.TeachTask
{
    /// <summary>
    /// 任务头部选择事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <returns>false不进行内部处理，true自行处理</returns>
    public delegate bool TaskHeaderSelectHandler(object sender, TaskHeaderSelectArgs e);
}
