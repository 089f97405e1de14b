namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using System;

    /// <summary>
    /// 系统托盘图标弹出激活事件处理方法
    /// </summary>
    public delegate void NotifyIconOpenHandler();
}
