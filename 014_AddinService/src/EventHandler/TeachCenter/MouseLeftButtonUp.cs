using System.Windows.Input;

namespace AddinService.EventHandler.TeachCenter
{
    /// <summary>
    /// 鼠标左键抬起事件
    /// </summary>
    /// <param name="sender">发送者</param>
    /// <param name="e">参数参数</param>
    public delegate void MouseLeftButtonUp(object sender, MouseButtonEventArgs e);
}
