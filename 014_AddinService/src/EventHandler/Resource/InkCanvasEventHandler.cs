using System;
using System.Windows;
using AddinService.Enum.Resource;

namespace AddinService.EventHandler.Resource
{
    /// <summary>
    /// 资源窗体加载时程的传递InkCanvas事件
    /// </summary>
    /// <param name="inkCanvas"></param>
    public delegate void InkCanvasEventHandler(FrameworkElement inkCanvas, FormatType fileType, HotType hotType);
}
