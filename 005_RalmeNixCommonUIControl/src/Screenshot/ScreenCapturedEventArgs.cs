/*
 * Carries the bitmap of the selected screen region to handlers of a capture-completed event; it is
 * set only by the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// 通知截图完成的事件类
    /// </summary>
    public class ScreenCapturedEventArgs : EventArgs
    {
        /// <summary>
        /// 截好的框选区域内的截图
        /// </summary>
        public BitmapSource Bmp { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScreenCapturedEventArgs(BitmapSource bmp)
        {
            Bmp = bmp;
        }

    }
}
