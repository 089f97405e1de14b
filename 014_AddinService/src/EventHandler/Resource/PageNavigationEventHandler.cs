using System;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 翻页按钮事件
    /// </summary>
    /// <param name="sender"></param>
    public delegate void PageNavigationEventHandler(object sender);
}
