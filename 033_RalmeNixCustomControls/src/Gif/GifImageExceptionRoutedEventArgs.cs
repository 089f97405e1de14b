using System;
using System.ComponentModel.Design;
using System.Windows;

namespace RalmeNix.CustomControls.Gif
{
    /// <summary>
    /// 事件参数
    /// </summary>
    public class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public Exception ErrorException;

        /// <summary>
        /// 构造方法
        /// </summary>
        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj) : base(routedEvent, obj)
        { }
    }
}
