/*
 * Provides a list box and a scroll viewer that switch their Height between NormalHeight and
 * DropHeight whenever IsDropDown changes, and once when loaded. The list box also scrolls its
 * selected item into view when collapsed, and it collapses itself after every selection change, so
 * picking an item closes the drop. Both heights default to 0, so a control left unset gets zero
 * height.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Media.Animation;

namespace RibbonControl
{
    public class RibbonDropListBox : ListBox
    {
        #region IsDropDown
        public static readonly DependencyProperty IsDropDownProperty =
            DependencyProperty.Register("IsDropDown", typeof(bool), typeof(RibbonDropListBox), new PropertyMetadata(false, IsDropDownChanged));
        public bool IsDropDown
        {
            get { return (bool)GetValue(IsDropDownProperty); }
            set { SetValue(IsDropDownProperty, value); }
        }
        /// <summary>
        /// Every change, to true or to false, reapplies the height; the type check ignores objects
        /// of other types.
        /// </summary>
        public static void IsDropDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonDropListBox dropListBox = d as RibbonDropListBox;
            if (dropListBox == null)
            {
                return;
            }

            dropListBox.SetHeight();
        }
        #endregion IsDropDown
        #region NormalHeight
        public static readonly DependencyProperty NormalHeightProperty =
            DependencyProperty.Register("NormalHeight", typeof(double), typeof(RibbonDropListBox), new PropertyMetadata(0.0));
        public double NormalHeight
        {
            get { return (double)GetValue(NormalHeightProperty); }
            set { SetValue(NormalHeightProperty, value); }
        }
        #endregion NormalHeight
        #region DropHeight
        public static readonly DependencyProperty DropHeightProperty =
            DependencyProperty.Register("DropHeight", typeof(double), typeof(RibbonDropListBox), new PropertyMetadata(0.0));
        public double DropHeight
        {
            get { return (double)GetValue(DropHeightProperty); }
            set { SetValue(DropHeightProperty, value); }
        }
        #endregion DropHeight

        static RibbonDropListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonDropListBox), new FrameworkPropertyMetadata(typeof(RibbonDropListBox)));
        }

        private RibbonDropScrollViewer _scrollViewer;
        public RibbonDropListBox()
        {
            // Height is also applied on Loaded, because the change callback only runs when
            // IsDropDown actually changes, not for its default value.
            Loaded += DropListBox_Loaded;
        }

        private void DropListBox_Loaded(object sender, RoutedEventArgs e)
        {
            SetHeight();
            // The looked-up scroll viewer serves only as a readiness flag for ScrollToSelection. A
            // missing part still yields a new instance, so after Loaded the guard passes either
            // way.
            _scrollViewer = GetTemplateChild<RibbonDropScrollViewer>("scrollViewer");
        }

        /// <summary>
        /// Example: with NormalHeight 60 and DropHeight 200, IsDropDown true gives Height 200, and
        /// false gives 60 and brings the selected item into view.
        /// </summary>
        private void SetHeight()
        {
            if (IsDropDown)
            {
                Height = DropHeight;
            }
            else
            {
                Height = NormalHeight;
                ScrollToSelection();
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ScrollToSelection();
            // Queued on the dispatcher rather than set inline, so the collapse happens after the
            // current selection change finishes; IsDropDownChanged then sets the normal height and
            // scrolls again.
            Dispatcher.BeginInvoke(new Action(() => { IsDropDown = false; }));
        }

        /// <summary>
        /// Does nothing until Loaded has run, because _scrollViewer is only assigned there.
        /// </summary>
        private void ScrollToSelection()
        {
            if (_scrollViewer == null)
            {
                return;
            }
            ScrollIntoView(SelectedItem);
        }
        #region GetTemplateChild
        private T GetTemplateChild<T>(string childName)
            where T : FrameworkElement, new()
        {
            var child = GetTemplateChild(childName) as T;
            if (child == null)
            {
                child = new T();
            }
            return child;
        }
        #endregion GetTemplateChild
    }

    /// <summary>
    /// Uses the same height switching as the list box, but with its own IsDropDown and heights and
    /// no scrolling; it switches only when its own property changes.
    /// </summary>
    public class RibbonDropScrollViewer : ScrollViewer
    {
        #region IsDropDown
        public static readonly DependencyProperty IsDropDownProperty =
            DependencyProperty.Register("IsDropDown", typeof(bool), typeof(RibbonDropScrollViewer), new PropertyMetadata(false, IsDropDownChanged));
        public bool IsDropDown
        {
            get { return (bool)GetValue(IsDropDownProperty); }
            set { SetValue(IsDropDownProperty, value); }
        }
        public static void IsDropDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonDropScrollViewer dropScrollViewer = d as RibbonDropScrollViewer;
            if (dropScrollViewer == null)
            {
                return;
            }

            dropScrollViewer.SetHeight();
        }
        #endregion IsDropDown
        #region NormalHeight
        public static readonly DependencyProperty NormalHeightProperty =
            DependencyProperty.Register("NormalHeight", typeof(double), typeof(RibbonDropScrollViewer), new PropertyMetadata(0.0));
        public double NormalHeight
        {
            get { return (double)GetValue(NormalHeightProperty); }
            set { SetValue(NormalHeightProperty, value); }
        }
        #endregion NormalHeight
        #region DropHeight
        public static readonly DependencyProperty DropHeightProperty =
            DependencyProperty.Register("DropHeight", typeof(double), typeof(RibbonDropScrollViewer), new PropertyMetadata(0.0));
        public double DropHeight
        {
            get { return (double)GetValue(DropHeightProperty); }
            set { SetValue(DropHeightProperty, value); }
        }
        #endregion DropHeight

        static RibbonDropScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonDropScrollViewer), new FrameworkPropertyMetadata(typeof(RibbonDropScrollViewer)));
        }

        public RibbonDropScrollViewer()
        {
            Loaded += DropScrollViewer_Loaded;
        }

        private void DropScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            SetHeight();
        }

        private void SetHeight()
        {
            if (IsDropDown)
            {
                Height = DropHeight;
            }
            else
            {
                Height = NormalHeight;
            }
        }
    }
}
