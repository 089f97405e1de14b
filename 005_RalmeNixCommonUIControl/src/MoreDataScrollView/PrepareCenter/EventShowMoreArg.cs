namespace RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter
{
    /// <summary>
    /// 显示更多处理方法
    /// </summary>
    /// <param name="e">参数</param>
    public delegate void EventShowMoreHandler(EventShowMoreArg e);
   
}
