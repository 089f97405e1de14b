namespace AddinService.EventHandler.BusinessCommon.RunTimeProcessPart
{
    using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
    using System;

    /// <summary>
    /// 连接学生端提示改变事件处理方法
    /// </summary>
    /// <param name="args">参数</param>
    public delegate void StartTeachingTipChangedHandler(StartTeachingTipChangedArgs args);
}
