using System;
using AddinService.Model.Resource;
using AddinService.EventArgs.Resource;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 资源处理完成事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ResourceCompletedEventHandler(object sender, CompletedEventArgs e);
}
