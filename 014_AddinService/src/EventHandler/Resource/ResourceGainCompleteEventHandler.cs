namespace AddinService.EventHandler.Resource
{
    using AddinService.Model.Resource;
    using System;

    /// <summary>
    /// 资源获得完成事件
    /// </summary>
    public delegate bool ResourceGainCompleteEventHandler(ResourceInfo resourceInfo);
}
