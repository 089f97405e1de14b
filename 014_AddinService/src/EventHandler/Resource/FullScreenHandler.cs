using System;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 全屏按钮事件
    /// </summary>
    /// <param name="sender"></param>
    public delegate void FullScreenHandler(object sender);
}
