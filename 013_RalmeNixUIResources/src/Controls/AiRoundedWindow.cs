/*
 * Clips the window's native handle to a rounded rectangle. On Loaded it clears two style bits,
 * sets layered attributes and applies the first region. On every SizeChanged it rebuilds the
 * region from the current size. Both handlers get the HWND through WindowInteropHelper, so they
 * rely on the handle existing when the events fire.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 圆角的窗体
    /// </summary>
    public class AiRoundedWindow : Window
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;
        private const int WS_THICKFRAME = 0x40000;
        private const int LWA_ALPHA = 0x2;

        /// <summary>
        /// 圆角的弧度
        /// </summary>
        public Size RoundSize
        {
            get { return _roundSize; }
            set { _roundSize = value; }
        }

        /// <summary>
        /// Width and height of the ellipse that CreateRoundRectRgn uses for the corners. RoundSize
        /// raises no change notification, so a new value only shows after the next resize.
        /// </summary>
        private Size _roundSize = new Size(17, 17);
        
        public AiRoundedWindow()
        {
            //窗体被加载会触发的事件
            this.Loaded += new RoutedEventHandler(RoundedWindow_Loaded);
            //窗体大小改变触发的事件
            this.SizeChanged += new SizeChangedEventHandler(RoundedWindow_SizeChanged);
        }
        //大小改变时执行的事件，因为改变大小后原来设定的圆角弧度会改变，所以需要重新设置
        void RoundedWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // Convert.ToInt32 rounds to even, so an ActualWidth of 300.5 gives 300. The Loaded
            // handler uses Ceiling + 1 instead, so the same 300.5 gives 302 there. The final true
            // argument asks the window to redraw with the new region.
            User32ImportUtils.SetWindowRgn(hwnd,
                GDI32ImportUtils.CreateRoundRectRgn(0, 0, Convert.ToInt32(this.ActualWidth),
                Convert.ToInt32(this.ActualHeight), Convert.ToInt32(RoundSize.Width),
                Convert.ToInt32(RoundSize.Height)), true);
        }
        //窗体加载完成执行的事件
        void RoundedWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // This reads, modifies and writes back the style, clearing only the system-menu and
            // sizing-frame bits. The mask is style & ~0xC0000, and every other style bit is kept.
            int style = User32ImportUtils.GetWindowLong(hwnd, GWL_STYLE);
            User32ImportUtils.SetWindowLong(hwnd, GWL_STYLE,
                style & ~(WS_SYSMENU | WS_THICKFRAME));

            User32ImportUtils.SetLayeredWindowAttributes(hwnd, 0x030201, 0, LWA_ALPHA);

            // The size is rounded up and then padded by one pixel. For example, 400 becomes 401
            // and 400.2 becomes 402, so the first region is never smaller than the laid-out
            // window.
            int width = (int)System.Math.Ceiling(this.ActualWidth) + 1;
            int height = (int)System.Math.Ceiling(this.ActualHeight) + 1;

            User32ImportUtils.SetWindowRgn(hwnd,
                GDI32ImportUtils.CreateRoundRectRgn(0, 0, Convert.ToInt32(width),
                Convert.ToInt32(height), Convert.ToInt32(RoundSize.Width),
                Convert.ToInt32(RoundSize.Height)), true);
        }

    }
}
