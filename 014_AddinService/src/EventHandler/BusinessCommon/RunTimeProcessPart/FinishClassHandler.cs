namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// 下课事件处理方法
    /// </summary>
    /// <param name="sender">发送者</param>
    /// <param name="args">参数</param>
    public delegate void FinishClassHandler(object sender, FinishClassEventArgs args);
}
