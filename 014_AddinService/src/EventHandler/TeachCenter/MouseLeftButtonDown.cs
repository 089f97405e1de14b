using System.Windows.Input;

namespace AddinService.EventHandler.TeachCenter
{
    /// <summary>
    /// 鼠标左键按下事件
    /// </summary>
    /// <param name="sender">发送者</param>
    /// <param name="e">参数</param>
    public delegate void MouseLeftButtonDown(object sender, MouseButtonEventArgs e);
}
