/*
 * A Popup with a Topmost property shared from Window.TopmostProperty, applied to the popup's
 * native window through Win32 SetWindowPos. UpdateWindow runs when the popup opens and whenever
 * Topmost changes. It finds the HwndSource hosting the child, reads the window rectangle, may move
 * the top edge up through ResumRect, and then sets the z-order, position and size.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using MelroRex.LaunchUtils.DllImportUtils;
using System.Windows.Interop;

namespace RalmeNix.UIResources.Controls
{
    public class AiPopupEx:Popup
    {
        #region Topmost
        /// <summary>
        /// 翻译自Window.TopmostProperty，PopupEx类的唯一特点就添加了一个拥有置顶特性的属性用于控制PopupEx窗口的置顶
        /// </summary>
        public static DependencyProperty TopmostProperty =
                  Window.TopmostProperty.AddOwner(typeof(AiPopupEx), new FrameworkPropertyMetadata(false, OnTopmostChanged));
        public bool Topmost
        {
            get { return (bool)GetValue(TopmostProperty); }
            set { SetValue(TopmostProperty, value); }
        }
        /// <summary>
        /// Before the popup has opened, UpdateWindow finds no child or no HwndSource and returns;
        /// the value is then applied on the next OnOpened.
        /// </summary>
        private static void OnTopmostChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ppw = obj as AiPopupEx;
            ppw.UpdateWindow();
        }

        /// <summary>
        /// Base OnOpened is called here, so the Opened event is raised by this override.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            UpdateWindow();
        }

        /// <summary>
        /// The vertical device scale, M22 of TransformToDevice (for example 1.5 at 144 DPI). It is
        /// static and refreshed by each UpdateWindow, so ResumRect uses the scale of the most
        /// recently updated popup.
        /// </summary>
        private static double deviceScaleY = 1.0;

        private void UpdateWindow()
        {
            if (this.Child == null)
            {
                return;
            }
            var source = PresentationSource.FromVisual(this.Child) as HwndSource;
            if (source == null) return;
            IntPtr handle = source.Handle;
            deviceScaleY = source.CompositionTarget.TransformToDevice.M22;
            User32ImportUtils.RECT rect = new User32ImportUtils.RECT();
            if (User32ImportUtils.GetWindowRect(handle, ref rect))
            {
                // The size is taken before ResumRect moves rect.top, so the current size is kept
                // even when the window is moved. SetWindowPos flags of 0 apply position, size and
                // z-order together.
                int width = rect.right - rect.left, height = rect.bottom - rect.top;
                ResumRect(ref rect);
                // Window width and height come from Width and Height; if these are unset (NaN),
                // the current window size is kept.
                User32ImportUtils.SetWindowPos(handle, this.Topmost ? User32ImportUtils.HWND_TOPMOST : User32ImportUtils.HWND_NOTOPMOST, rect.left, rect.top, double.IsNaN(this.Width) ? width : (int)(this.Width), double.IsNaN(this.Height) ? height : (int)(this.Height), 0x0000);
            }
        }
        /// <summary>
        /// 复原窗口位置
        /// </summary>
        private static void ResumRect(ref User32ImportUtils.RECT rect)
        {
            // 当窗口高度大于屏幕总高度时
            if (rect.bottom > SystemParameters.WorkArea.Height * deviceScaleY)
            {
                // When the bottom edge passes the work-area height converted to device pixels, top
                // becomes |2*top - bottom|, that is, top minus the height, taken as an absolute
                // value. For example, top 700 and bottom 900 give 500, while top 100 and bottom
                // 900 give 700.
                if (2 * rect.top - rect.bottom < 0)
                {
                    rect.top = rect.bottom - 2 * rect.top;
                }
                else
                {
                    rect.top = 2 * rect.top - rect.bottom;
                }
            }
        }
        #endregion
    }
}
