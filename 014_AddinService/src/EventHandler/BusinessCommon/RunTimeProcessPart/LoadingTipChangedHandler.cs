namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// 正在启动提示改变事件处理方法
    /// </summary>
    /// <param name="args">参数</param>
    public delegate void LoadingTipChangedHandler(LoadingTipChangedArgs args);
}
