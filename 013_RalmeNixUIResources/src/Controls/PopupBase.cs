/*
 * Extends Popup so that, when GetFocus is true, it resizes its own native window to Width and
 * Height on opening and takes Win32 activation, letting controls inside it receive keyboard input.
 * A class handler activates the hosting window whenever a TextBoxBase inside any PopupBase is
 * about to get keyboard focus. A left-button press inside the child brings the popup's window to
 * the foreground.
 */
using System;
using System.Windows;
using MelroRex.LaunchUtils.DllImportUtils;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
namespace RalmeNix.UIResources.Controls
{
    public class PopupBase : Popup
    {
        public static readonly DependencyProperty
       GetFocusProperty;

        static PopupBase()
        {
            GetFocusProperty = DependencyProperty.Register("GetFocus", typeof(bool),
                typeof(PopupBase), new PropertyMetadata(false, GetFocusPropertyChanged));
            // Registered with handledEventsToo set to true, so it runs even after another handler
            // has marked the focus event handled. It applies to every PopupBase regardless of
            // GetFocus.
            EventManager.RegisterClassHandler(typeof(PopupBase), UIElement.PreviewGotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler(OnPreviewGotKeyboardFocus), true);
        }

        private static void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBoxBase textbox = e.NewFocus as TextBoxBase;
            if (textbox != null)
            {
                var hwndSource = PresentationSource.FromVisual(textbox) as HwndSource;
                if (hwndSource != null)
                {
                    // Force focus to hwnd/form that hosts the TextBox
                    User32ImportUtils.SetActiveWindow(hwndSource.Handle);
                }
            }
        }

        public bool GetFocus
        {
            get { return (bool)GetValue(GetFocusProperty); }
            set { SetValue(GetFocusProperty, value); }
        }

        public static void GetFocusPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            PopupBase popupBase = (PopupBase)obj;
            popupBase.GetFocus = (bool)args.NewValue;
        }

        /// <summary>
        /// Keeps the popup's current screen left and top from GetWindowRect and changes only its
        /// size to Width and Height. The press handler is attached only when GetFocus is true.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            //调整窗体的大小，以保证显示完整
            if (!this.GetFocus)
            {
                return;
            }
            IntPtr hWnd = ((HwndSource)PresentationSource.FromVisual(this.Child)).Handle;
            User32ImportUtils.RECT _PopupRect = new User32ImportUtils.RECT();
            if (User32ImportUtils.GetWindowRect(hWnd, ref _PopupRect))
                User32ImportUtils.SetWindowPos(hWnd, -2, _PopupRect.left, _PopupRect.top,
                        (int)this.Width, (int)this.Height, 0);
            //注册事件以重新获得焦点
            this.Child.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(Child_PreviewMouseLeftButtonDown), true);
        }

        /// <summary>
        /// 因为GetActiveWindow不能可靠地处理窗体类型，所以搂住鼠标左键时立即Active
        /// </summary>
        void Child_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the preview phase with handledEventsToo set to true, so the popup's window
            // is brought forward even when a child control handles the press.
            var hwndSource = PresentationSource.FromVisual(this.Child) as HwndSource;
            //在MouseLeftButtonDown事件中可先于下拉Popup处理
            User32ImportUtils.SetForegroundWindow(hwndSource.Handle);
        }
    }
}
