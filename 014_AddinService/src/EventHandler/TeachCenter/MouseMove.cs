using System.Windows.Input;

namespace AddinService.EventHandler.TeachCenter
{
    /// <summary>
    /// 鼠标移动的事件
    /// </summary>
    /// <param name="sender">发送者</param>
    /// <param name="e">事件参数</param>
    public delegate void MouseMove(object sender, MouseEventArgs e);
}
