namespace RalmeNix.CommonUIControl.EditTxt
{
    /// <summary>
    /// 文字变化绑定事件
    /// </summary>
    /// <param name="sender">事件</param>
    /// <param name="text">文字</param>
    public delegate void TextChangedHandler(object sender, string text);
}
