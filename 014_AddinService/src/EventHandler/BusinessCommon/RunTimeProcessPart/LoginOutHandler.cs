namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// LoginOut事件处理方法
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="arg">处理时与之相关的信息</param>
    public delegate void LoginOutHandler(object sender, LoginOutEventArgs arg);
}
