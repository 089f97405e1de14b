namespace AddinService.EventHandler.Resource
{
    using AddinService.EventArgs.Resource;
    using System;

    /// <summary>
    /// 在线资源播放处理
    /// </summary>
    /// <param name="sender">调用方</param>
    /// <param name="e">参数</param>
    /// <returns>返回播放结果信息</returns>
    public delegate CompletedEventArgs ResourceDoWordEventHandler(object sender, ResourceEventArgsBase e);
}
