namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// 开始授课事件处理方法
    /// </summary>
    /// <param name="sender">发送者</param>
    /// <param name="args">参数</param>
    public delegate void StartTeachingHandler(object sender, StartTeachingEventArgs args);
}
