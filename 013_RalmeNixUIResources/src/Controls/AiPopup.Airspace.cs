/*
 * Keeps the popup's native window in the right Z-order relative to other windows and lets the user
 * drag it by its content. Changes to IsTopmost, the popup opening, the parent window gaining or
 * losing activation, and a left-button press on the child all lead to SetTopmostState.
 * SetTopmostState calls SetWindowPos on the HwndSource behind Child and caches the state it
 * applied in m_appliedTopMost. Loaded attaches the child mouse handlers once and subscribes to the
 * parent Window's activation events; Unloaded detaches the window handlers again. Mouse moves made
 * with the left button held hand the window to the system move loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// This partial class implements a Z-order setting support.
    /// </summary>
    partial class AirspacePopup
    {
        #region Fields

        /// <summary>
        /// Default is false. Every change runs OnIsTopmostChanged, which applies the new state at
        /// once if the popup's window already exists.
        /// </summary>
        public static readonly DependencyProperty IsTopmostProperty =
           DependencyProperty.Register("IsTopmost", typeof(bool), typeof(AirspacePopup), new FrameworkPropertyMetadata(false, OnIsTopmostChanged));


        public static readonly DependencyProperty FollowPlacementTargetProperty = DependencyProperty.RegisterAttached("FollowPlacementTarget", typeof(bool), typeof(AirspacePopup), new UIPropertyMetadata(false));
        public static readonly DependencyProperty AllowOutsideScreenPlacementProperty = DependencyProperty.RegisterAttached("AllowOutsideScreenPlacement", typeof(bool), typeof(AirspacePopup), new UIPropertyMetadata(false));

        #endregion

        #region Statics

        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOREDRAW = 0x0008;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_FRAMECHANGED = 0x0020;
        private const uint SWP_SHOWWINDOW = 0x0040;
        private const uint SWP_HIDEWINDOW = 0x0080;
        private const uint SWP_NOCOPYBITS = 0x0100;
        private const uint SWP_NOOWNERZORDER = 0x0200;
        private const uint SWP_NOSENDCHANGING = 0x0400;
        /// <summary>
        /// SWP_NOSIZE and SWP_NOMOVE make SetWindowPos ignore the position and size arguments, so
        /// only the Z-order changes; SWP_NOACTIVATE leaves focus where it is.
        /// </summary>
        private const uint TOPMOST_FLAGS =
          SWP_NOACTIVATE | SWP_NOOWNERZORDER | SWP_NOSIZE | SWP_NOMOVE | SWP_NOREDRAW | SWP_NOSENDCHANGING;
        /// <summary>
        /// These are the special insert-after handles for SetWindowPos: -1 topmost, -2 not topmost,
        /// 0 top of the group, 1 bottom.
        /// </summary>
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private static readonly IntPtr HWND_TOP = new IntPtr(0);
        private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

        #endregion

        /// <summary>
        /// The last Z-order state passed to SetWindowPos. It is null until a state has been
        /// applied, so the first request is never skipped.
        /// </summary>
        bool? m_appliedTopMost;
        /// <summary>
        /// Guards the child handler registration so that loading the popup again does not add those
        /// handlers twice.
        /// </summary>
        bool m_alreadyLoaded;
        /// <summary>
        /// The Window found on Loaded. It is set back to null on Unloaded, so its events are
        /// detached only once.
        /// </summary>
        Window m_parentWindow;

        #region Public methods

        /// <summary>
        /// Gets or sets whether popup always has the highest Z-order (is on top of all other HWND hosted windows).
        /// </summary>
        public bool IsTopmost
        {
            get { return (bool)this.GetValue(IsTopmostProperty); }
            set { this.SetValue(IsTopmostProperty, value); }
        }

        public bool FollowPlacementTarget
        {
            get { return (bool)this.GetValue(FollowPlacementTargetProperty); }
            set { this.SetValue(FollowPlacementTargetProperty, value); }
        }

        public bool AllowOutsideScreenPlacement
        {
            get { return (bool)this.GetValue(AllowOutsideScreenPlacementProperty); }
            set { this.SetValue(AllowOutsideScreenPlacementProperty, value); }
        }


        #endregion

        /// <summary>
        /// Property-changed callback; sources that are not an AirspacePopup are ignored.
        /// </summary>
        static void OnIsTopmostChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            AirspacePopup popup = source as AirspacePopup;

            if (popup != null)
            {
                popup.SetTopmostState((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Child handlers are added only on the first load because they stay on Child across
        /// unloads. The parent window handlers are removed before being added, so repeated Loaded
        /// events leave a single subscription each.
        /// </summary>
        private void OnPopupLoaded(object sender, RoutedEventArgs e)
        {
            bool firstLoad = !m_alreadyLoaded;
            m_alreadyLoaded = true;

            // if we have a child, make it behave like a regular WPF child
            // PopupRoot does not bubble Mouse events normally
            if (firstLoad && this.Child != null)
            {
                this.Child.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(OnChildPreviewMouseLeftButtonDown), true /* handledEventsToo */);
                this.Child.AddHandler(UIElement.MouseMoveEvent,
                    new MouseEventHandler(OnChildMouseMove), true /* handledEventsToo */);
            }

            // With no Window ancestor, activation tracking is skipped, and only IsTopmost changes
            // and child clicks drive the Z-order.
            m_parentWindow = Window.GetWindow(this);
            if (m_parentWindow == null)
            {
                return;
            }

            m_parentWindow.Activated -= new EventHandler(OnParentWindowActivated);
            m_parentWindow.Activated += new EventHandler(OnParentWindowActivated);
            m_parentWindow.Deactivated -= new EventHandler(OnParentWindowDeactivated);
            m_parentWindow.Deactivated += new EventHandler(OnParentWindowDeactivated);
        }

        private void OnPopupUnloaded(object sender, RoutedEventArgs e)
        {
            if (m_parentWindow == null)
            {
                return;
            }

            m_parentWindow.Activated -= new EventHandler(OnParentWindowActivated);
            m_parentWindow.Deactivated -= new EventHandler(OnParentWindowDeactivated);
            m_parentWindow = null;
        }

        /// <summary>
        /// While the parent window is active, the popup is forced topmost whatever IsTopmost says.
        /// </summary>
        void OnParentWindowActivated(object sender, EventArgs e)
        {
            SetTopmostState(isTop: true);
        }

        /// <summary>
        /// On deactivation only a non-topmost popup is lowered again. When IsTopmost is true, the
        /// applied state already matches it and is kept.
        /// </summary>
        void OnParentWindowDeactivated(object sender, EventArgs e)
        {
            if (!this.IsTopmost)
            {
                SetTopmostState(this.IsTopmost);
            }
        }

        /// <summary>
        /// Pressing on the popup raises it topmost, then activates an inactive parent window unless
        /// IsTopmost is set.
        /// </summary>
        void OnChildPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetTopmostState(isTop: true);

            if (m_parentWindow != null && !m_parentWindow.IsActive)
            {
                if (!IsTopmost)
                {
                    // Activate() does not necessarily raise project window to foreground.
                    // In fact, it often makes window to blink in taskbar.
                    // So, we do not do it if our popup is topmost. Top-most state is already applied in such case.
                    m_parentWindow.Activate();
                }
            }
        }

        /// <summary>
        /// With the left button held, the code releases capture and sends WM_SYSCOMMAND with
        /// SC_MOVE combined with HTCAPTION. Windows then runs its move loop as if the caption were
        /// being dragged, and the popup window follows the mouse.
        /// </summary>
        void OnChildMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                // user is inspecting something with mouse, no reason to drag
                return;
            }

            HwndSource hwndSource = PresentationSource.FromVisual(Child) as HwndSource;
            if (hwndSource == null)
            {
                return;
            }

            IntPtr hwndPopup = hwndSource.Handle;
            User32ImportUtils.ReleaseCapture();
            User32ImportUtils.SendMessage(hwndPopup, (int)WM_SYSCOMMAND, (int)SC_MOVE + (int)HTCAPTION, 0);
        }

        /// <summary>
        /// The HwndSource exists only once the popup is open, so a state requested while closed
        /// could not be applied earlier; it is applied here, before base raises Opened.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            this.SetTopmostState(this.IsTopmost);
            base.OnOpened(e);
        }

        /// <summary>
        /// Returns without updating the cache whenever Child, its HwndSource or the window
        /// rectangle is unavailable, so a later call tries again. The rectangle's left and top and
        /// the popup's Width and Height are passed to SetWindowPos, but the flags make it keep the
        /// current position and size.
        /// </summary>
        private void SetTopmostState(bool isTop)
        {
            // Already applied?
            if (m_appliedTopMost != null && m_appliedTopMost == isTop)
            {
                return;
            }

            if (Child == null)
            {
                return;
            }

            HwndSource hwndSource = PresentationSource.FromVisual(Child) as HwndSource;
            if (hwndSource == null)
            {
                return;
            }

            IntPtr hwnd = hwndSource.Handle;

            var outRect = new User32ImportUtils.RECT();
            if (!User32ImportUtils.GetWindowRect(hwnd, ref outRect))
            {
                return;
            }

            if (isTop)
            {
                // Only setting HWND_TOPMOST is not enough!
                // We emulate HWND_TOPMOST setting as follows:
                User32ImportUtils.SetWindowPos(hwnd, HWND_TOPMOST, outRect.left, outRect.top, (int)Width, (int)Height, TOPMOST_FLAGS);
            }
            else
            {
                // Only setting HWND_NOTOPMOST is not enough as well
                // We emulate HWND_NOTOPMOST setting:
                User32ImportUtils.SetWindowPos(hwnd, HWND_BOTTOM, outRect.left, outRect.top, (int)Width, (int)Height, TOPMOST_FLAGS);
                User32ImportUtils.SetWindowPos(hwnd, HWND_TOP, outRect.left, outRect.top, (int)Width, (int)Height, TOPMOST_FLAGS);
                User32ImportUtils.SetWindowPos(hwnd, HWND_NOTOPMOST, outRect.left, outRect.top, (int)Width, (int)Height, TOPMOST_FLAGS);
            }

            m_appliedTopMost = isTop;
        }
    }

}
