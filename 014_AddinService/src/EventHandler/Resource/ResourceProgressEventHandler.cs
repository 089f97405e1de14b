using System;
using AddinService.EventArgs.Resource;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 资源获得进度
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ResourceProgressEventHandler(object sender, ProgressEventArgs e);
}
