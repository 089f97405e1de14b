/*
 * Turns a ribbon button into a drop-down: clicking it moves its Content into a borderless popup
 * window placed near the button, and closing moves the same object back. IsDropDownOpen drives the
 * move in its change callback, while clicks on the gallery and mouse presses elsewhere in the host
 * window set it. The host window is tracked through presentation-source changes, so its
 * PreviewMouseDown can be hooked and unhooked, and the same window becomes the popup's owner.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace RibbonControl
{
    public class RibbonGallery : RibbonButtonBase
    {
        private Window _window;
        private RibbonPopup _ribbonPopup;
        /// <summary>
        /// The popup is created lazily on first access. After a close it is set to null, so the
        /// next open builds a fresh window, because a WPF window that has been closed cannot be
        /// shown again.
        /// </summary>
        private RibbonPopup RibbonPopup
        {
            get
            {
                if (_ribbonPopup == null)
                {
                    _ribbonPopup = new RibbonPopup();
                }

                return _ribbonPopup;
            }
            set { _ribbonPopup = value; }
        }

        #region Dependency Properties
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(RibbonGallery), new PropertyMetadata(false, IsDropDownOpenChanged));

        public static readonly DependencyProperty PopupPointProperty =
            DependencyProperty.Register("PopupPoint", typeof(Point), typeof(RibbonTab), new PropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(RibbonGallery), new PropertyMetadata(PlacementMode.UnderRibbonItem));

        static RibbonGallery()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonGallery), new FrameworkPropertyMetadata(typeof(RibbonGallery)));
        }
        #endregion Dependency Properties

        public RibbonGallery()
        {
            PresentationSource.AddSourceChangedHandler(this, OnSourceChangedHandler);
        }

        #region Properties
        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        private static void IsDropDownOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            RibbonGallery gallery = obj as RibbonGallery;
            if (gallery == null)
            {
                return;
            }

            // The callback runs after the new value is stored. Setting gallery.Content below
            // therefore reaches OnContentChanged with IsDropDownOpen already false, and the popup
            // is not reopened.
            if (!gallery.IsDropDownOpen)
            {
                object contentObject = gallery.RibbonPopup.Content;
                gallery.RibbonPopup.Content = null;
                gallery.Content = contentObject;

                gallery.RibbonPopup.Close();
                gallery.RibbonPopup = null;
            }
            else
            {
                // Opening with no content shows nothing, but IsDropDownOpen stays true;
                // OnContentChanged shows the popup once content arrives.
                if (gallery.Content == null)
                {
                    return;
                }
                gallery.ShowContent();
            }
        }

        public Point PopupPoint
        {
            get { return (Point)GetValue(PopupPointProperty); }
            set { SetValue(PopupPointProperty, value); }
        }

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }
        #endregion Properties

        public override void OnApplyTemplate()
        {
            Click += RibbonGallery_Click;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // ShowContent itself sets Content to null before handing it to the popup, which
            // re-enters this method; this check stops that from calling ShowContent again.
            if (Content == null)
            {
                return;
            }

            if (IsDropDownOpen)
            {
                ShowContent();
            }
        }

        private void RibbonGallery_Click(object sender, RoutedEventArgs e)
        {
            if (!IsDropDownOpen)
            {
                // The screen position of the top-left corner is captured before opening, because
                // the change callback reads PopupPoint when it positions the popup.
                PopupPoint = PointToScreen(new Point(0, 0));
                IsDropDownOpen = true;
            }
            else
            {
                IsDropDownOpen = false;
            }
            e.Handled = true;
        }
        private void win_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses over the gallery itself are skipped so that its own Click handler does the
            // toggling; any other press in the host window closes the drop-down.
            if (IsDropDownOpen && !IsMouseOver)
            {
                IsDropDownOpen = false;
            }
        }

        #region private method
        /// <summary>
        /// Content is set before SetPosition because the popup takes its placement size from the
        /// content. In Fllow mode the button's current screen position is used instead of the one
        /// captured at click time.
        /// </summary>
        private void ShowContent()
        {
            RibbonPopup.Owner = _window;
            object contentObject = Content;
            Content = null;
            RibbonPopup.Content = contentObject;
            RibbonPopup.DataContext = DataContext;
            RibbonPopup.SizeToContent = SizeToContent.WidthAndHeight;
            RibbonPopup.Placement = PopupPlacement;

            RibbonPopup.SetPosition(PopupPlacement == PlacementMode.Fllow ? PointToScreen(new Point(0, 0)) : PopupPoint, this);
            RibbonPopup.Show();
        }

        private static void OnSourceChangedHandler(object o, SourceChangedEventArgs e)
        {
            RibbonGallery rb = o as RibbonGallery;

            // Unhooks from the old window before hooking the new one, so a gallery moved between
            // windows listens only to its current host.
            if (e.OldSource is HwndSource && rb._window != null)
            {
                rb.UnhookWindowListeners(rb._window);
                rb._window = null;
            }

            if (e.NewSource != null && e.NewSource.RootVisual is Window)
            {
                rb._window = e.NewSource.RootVisual as Window;
                rb.HookWindowListeners(rb._window);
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

    }
    #endregion private method
}
