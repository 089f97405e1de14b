/*
 * Wraps a button that toggles a popup holding ShowContent: clicking flips IsOpen, and the IsOpen
 * change callback moves ShowContent into a lazily created Popup (AiPopupEx when IsNeedInput is
 * true), places it next to the button with ShowContentMargin as offset, and opens or closes it.
 * Three paths set IsOpen back to false: the button's own click, the popup's Closed event, and a
 * PreviewMouseDown on the hosting window that lands outside the button while AutoClose is true.
 * The window hook follows the button's presentation source. Unloading closes, empties and discards
 * the popup, so the next Loaded builds a new one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Data;
using System;
namespace RalmeNix.UIResources.Controls
{
    public class AiMenuButton : AiButton
    {
        /// <summary>
        /// Window currently hooked for PreviewMouseDown; kept so the handler can be removed from
        /// that same window when the presentation source changes.
        /// </summary>
        private Window _window;
        public delegate void ClosedHandler();

        /// <summary>
        /// 弹窗关闭的时候触发该事件2012-12-17
        /// </summary>
        public event ClosedHandler Closed;

        public delegate void IsOpenValueChangedHandler(bool isOpen);

        /// <summary>
        /// IsOpen的值改变的时候触发该事件2012-12-17
        /// </summary>
        public event IsOpenValueChangedHandler IsOpenValueChanged;

        private Popup _menuPop;
        /// <summary>
        /// Created on first access and reused until OnUnloaded clears _menuPop; the popup type is
        /// fixed by IsNeedInput at that moment, so a later IsNeedInput change takes effect only
        /// after the next unload.
        /// </summary>
        private Popup MenuPop
        {
            get
            {
                if (_menuPop == null)
                {
                    if (IsNeedInput)
                    {
                        _menuPop = new AiPopupEx();
                    }
                    else
                    {
                        _menuPop = new Popup();
                    }
                    _menuPop.AllowsTransparency = true;
                    // Loaded and Closed are attached once per popup object and removed in
                    // OnUnloaded; Loaded in turn attaches the Opened/Closed pair that the Closed
                    // handler below removes again.
                    _menuPop.Loaded += _menuPop_Loaded;
                    _menuPop.Closed += _menuPop_Closed;
                }
                return _menuPop;
            }
        }

        private void _menuPop_Closed(object sender, EventArgs e)
        {
            if (_menuPop != null)
            {
                // A popup closed by WPF itself (StaysOpen is false) must push the state back,
                // otherwise IsOpen stays true and the next click would only set it false.
                // A press on the button itself is left to the Click handler.
                if (Mouse.LeftButton != MouseButtonState.Pressed || InputHitTest(Mouse.GetPosition(this)) == null)
                    IsOpen = false;
                _menuPop.Opened -= _menuPop_Activated;
                _menuPop.Closed -= _menuPop_Deactivated;
            }
        }

        private void _menuPop_Loaded(object sender, RoutedEventArgs e)
        {
            _menuPop.Opened += _menuPop_Activated;
            _menuPop.Closed += _menuPop_Deactivated;
        }
        private void _menuPop_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With AutoClose on, clears IsOpen when the popup closes unless the pointer is over the
        /// button, leaving a press on the button to the Click toggle.
        /// </summary>
        private void _menuPop_Deactivated(object sender, EventArgs e)
        {
            if (!AutoClose) return;
            if (IsOpen && !IsMouseOver)
            {
                IsOpen = false;
            }
        }

        static AiMenuButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiMenuButton), new FrameworkPropertyMetadata(typeof(AiMenuButton)));
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(AiMenuButton),
                new PropertyMetadata(false, IsOpenChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Runs only when IsOpen actually changes. Opening moves ShowContent into the popup, sets
        /// placement, binds the popup's DataContext to the button's, applies offsets and then shows
        /// it; closing hides the popup and raises Closed. IsOpenValueChanged is raised on both
        /// edges with the new value.
        /// </summary>
        private static void IsOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var instance = obj as AiMenuButton;
            if (instance == null) return;
            // Holds the button's DataContext captured on opening; on closing it stays null.
            object date = null;
            if (instance.IsOpen)
            {
                //获取当前datacontext
                date = instance.DataContext;
                // ShowContent must be a FrameworkElement or null here; any other object makes this
                // cast throw.
                var currentshowcontent = (FrameworkElement)instance.ShowContent;
                if (currentshowcontent != null)
                {
                    // An element can have only one parent, so the content is taken out of any
                    // AiPopupEx or Decorator that still holds it before it becomes this popup's
                    // Child.
                    var popupEx = (currentshowcontent.Parent as AiPopupEx);
                    if (popupEx != null)
                    {
                        popupEx.Child = null;
                    }
                    var deParent = VisualTreeHelper.GetParent(currentshowcontent) as Decorator;
                    if (deParent != null)
                    {
                        //父对象会对子对象进行限制，强制置空
                        deParent.Child = null;
                    }
                }

                instance.MenuPop.Child = currentshowcontent;
                instance.MenuPop.PlacementTarget = instance;
                instance.MenuPop.Placement = instance.PopupPlacement;
                // With StaysOpen false, WPF closes the popup on a click outside it, which reaches
                // _menuPop_Closed and pushes IsOpen back to false.
                instance.MenuPop.StaysOpen = false;
                // A binding rather than a one-time copy keeps the popup's content in step if the
                // button's DataContext changes while it is open.
                var binding = new Binding { Source = instance, Path = new PropertyPath("DataContext") };
                BindingOperations.SetBinding(instance.MenuPop, DataContextProperty, binding);
                instance.SetPoint();
                instance.MenuPop.IsOpen = true;
            }
            else
            {
                instance.MenuPop.IsOpen = false;
                if (instance.Closed != null)
                {
                    instance.Closed();
                }
            }
            // If the DataContext reads null after opening, the value captured before the popup was
            // set up is written back as a local value.
            if (instance.DataContext == null)
                instance.DataContext = date;

            if (instance.IsOpenValueChanged != null)
            {
                instance.IsOpenValueChanged(instance.IsOpen);
            }
        }
        public static readonly DependencyProperty ShowContentProperty =
            DependencyProperty.Register("ShowContent", typeof(object), typeof(AiMenuButton),
                new PropertyMetadata(null));

        public object ShowContent
        {
            get { return GetValue(ShowContentProperty); }
            set { SetValue(ShowContentProperty, value); }
        }

        /// <summary>
        /// Defaults to Left of the button; the value is copied to the popup on Loaded and on each
        /// opening, so a change made while open applies from the next opening.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(AiMenuButton),
                new PropertyMetadata(PlacementMode.Left));

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        /// <summary>
        /// Only Top and Left are used, as the popup's vertical and horizontal offsets; Right and
        /// Bottom have no effect.
        /// </summary>
        public static readonly DependencyProperty ShowContentMarginProperty =
            DependencyProperty.Register("ShowContentMargin", typeof(Thickness), typeof(AiMenuButton),
                new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        public Thickness ShowContentMargin
        {
            get { return (Thickness)GetValue(ShowContentMarginProperty); }
            set { SetValue(ShowContentMarginProperty, value); }
        }

        /// <summary>
        /// Checked only by _menuPop_Deactivated and win_PreviewMouseDown; _menuPop_Closed clears
        /// IsOpen regardless of this flag.
        /// </summary>
        public static readonly DependencyProperty AutoCloseProperty =
            DependencyProperty.Register("AutoClose", typeof(bool), typeof(AiMenuButton),
                new PropertyMetadata(true));

        public bool AutoClose
        {
            get { return (bool)GetValue(AutoCloseProperty); }
            set { SetValue(AutoCloseProperty, value); }
        }

        /// <summary>
        /// Read only when MenuPop first creates the popup.
        /// </summary>
        public static readonly DependencyProperty IsNeedInputProperty =
            DependencyProperty.Register("IsNeedInput", typeof(bool), typeof(AiMenuButton),
                new PropertyMetadata(true));

        public bool IsNeedInput
        {
            get { return (bool)GetValue(IsNeedInputProperty); }
            set
            {
                SetValue(IsNeedInputProperty, value);
            }
        }

        public AiMenuButton()
        {
            Loaded += AiMenuButton_Loaded;
            Unloaded += OnUnloaded;
            // The source-changed handler lets the button hook whichever Window hosts it, including
            // after it moves to another window.
            PresentationSource.AddSourceChangedHandler(this, OnSourceChangedHandler);
        }

        /// <summary>
        /// Closing the popup and clearing its Child frees ShowContent to be re-parented; dropping
        /// the popup and its handlers makes the next Loaded start from a fresh MenuPop.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (_menuPop != null)
            {
                _menuPop.IsOpen = false;
                _menuPop.Child = null;
                _menuPop.Loaded -= _menuPop_Loaded;
                _menuPop.Closed -= _menuPop_Closed;
                _menuPop = null;
            }
        }
        /// <summary>
        /// Pre-fills the popup with ShowContent and placement before the first click; Click is
        /// removed before being added because Loaded can fire again after an Unloaded, and a
        /// doubled handler would toggle twice per click.
        /// </summary>
        private void AiMenuButton_Loaded(object sender, RoutedEventArgs e)
        {
            var currentshowcontent = (FrameworkElement)ShowContent;
            if (currentshowcontent != null)
            {
                var popupEx = (currentshowcontent.Parent as AiPopupEx);
                if (popupEx != null)
                {
                    popupEx.Child = null;
                }
                var deParent = VisualTreeHelper.GetParent(currentshowcontent) as Decorator;
                if (deParent != null)
                {
                    //父对象会对子对象进行限制，强制置空
                    deParent.Child = null;
                }
            }
            MenuPop.Child = currentshowcontent;
            MenuPop.PlacementTarget = this;
            MenuPop.Placement = PopupPlacement;
            Click -= AiMenuButton_Click;
            Click += AiMenuButton_Click;
        }

        /// <summary>
        /// Marking the click handled stops it bubbling to ancestors. When the popup is open, the
        /// press itself closes it through WPF, but _menuPop_Closed leaves IsOpen true because the
        /// pointer is on the button, so this toggle is what sets it false.
        /// </summary>
        private void AiMenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsOpen)
                IsOpen = true;
            else
                IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// The stored window is unhooked only when the old source is an HwndSource; a new window is
        /// hooked only when the new source's root visual is a Window, so a button hosted any other
        /// way gets no outside-click closing.
        /// </summary>
        private static void OnSourceChangedHandler(object o, SourceChangedEventArgs e)
        {
            var instance = o as AiMenuButton;
            // Unhook old
            if (e.OldSource is HwndSource && instance._window != null)
            {
                instance.UnhookWindowListeners(instance._window);
                instance._window = null;
            }

            if (e.NewSource != null && e.NewSource.RootVisual is Window)
            {
                instance._window = e.NewSource.RootVisual as Window;
                instance.HookWindowListeners(instance._window);
            }
        }

        private void UnhookWindowListeners(Window win)
        {
            win.PreviewMouseDown -= win_PreviewMouseDown;
        }

        private void HookWindowListeners(Window win)
        {
            win.PreviewMouseDown += win_PreviewMouseDown;
        }

        /// <summary>
        /// A mouse press anywhere in the hosting window outside the button closes the popup when
        /// AutoClose is on; presses on the button are left to the Click toggle.
        /// </summary>
        private void win_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!AutoClose) return;
            if (IsOpen && !IsMouseOver)
            {
                IsOpen = false;
            }
        }
        /// <summary>
        /// Example: a ShowContentMargin of (10,5,0,0) gives HorizontalOffset 10 and VerticalOffset
        /// 5 from the placement point.
        /// </summary>
        public void SetPoint()
        {
            MenuPop.VerticalOffset = ShowContentMargin.Top;
            MenuPop.HorizontalOffset = ShowContentMargin.Left;
        }
    }
}
