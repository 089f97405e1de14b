namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// A line between two connectors on a DesignerCanvas. It follows the connectors when the
    /// layout changes; a click selects it (DesignerCanvas.DeleteSelectConnection removes the
    /// selected ones). Its template draws PathGeometry with the Foreground brush.
    /// </summary>
    public class Connection : Control, ISelectable
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Connection), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty PathGeometryProperty =
            DependencyProperty.Register("PathGeometry", typeof(Geometry), typeof(Connection), new FrameworkPropertyMetadata(null));

        static Connection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Connection), new FrameworkPropertyMetadata(typeof(Connection)));
        }

        public Connection(Connector source, Connector sink)
        {
            Source = source;
            Sink = sink;
            Source.Connections.Add(this);
            Sink.Connections.Add(this);
            Source.LayoutUpdated += Connector_LayoutUpdated;
            Sink.LayoutUpdated += Connector_LayoutUpdated;
            Loaded += (s, e) => UpdatePathGeometry();
            Unloaded += Connection_Unloaded;
        }

        public Connector Source { get; private set; }

        public Connector Sink { get; private set; }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Geometry PathGeometry
        {
            get { return (Geometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }

        /// <summary>
        /// A click selects the line alone (Ctrl/Shift toggles it in the selection).
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            var designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            if (designer == null) return;
            if ((Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) != ModifierKeys.None)
            {
                IsSelected = !IsSelected;
                if (IsSelected) designer.SelectedItems.Add(this);
                else designer.SelectedItems.Remove(this);
            }
            else if (!IsSelected)
            {
                foreach (ISelectable item in designer.SelectedItems)
                    item.IsSelected = false;
                designer.SelectedItems.Clear();
                IsSelected = true;
                designer.SelectedItems.Add(this);
            }
            e.Handled = false;
        }

        /// <summary>
        /// Takes the line off its canvas and off both connectors.
        /// </summary>
        public void RemoveSelf()
        {
            Connection_Unloaded(null, null);
            var canvas = VisualTreeHelper.GetParent(this) as Panel ?? Parent as Panel;
            canvas?.Children.Remove(this);
        }

        /// <summary>
        /// Detaches the line from its connectors; DesignerCanvas calls it with null arguments
        /// before removing the line.
        /// </summary>
        public void Connection_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Source != null)
            {
                Source.LayoutUpdated -= Connector_LayoutUpdated;
                Source.Connections.Remove(this);
            }
            if (Sink != null)
            {
                Sink.LayoutUpdated -= Connector_LayoutUpdated;
                Sink.Connections.Remove(this);
            }
        }

        private void Connector_LayoutUpdated(object sender, EventArgs e)
        {
            UpdatePathGeometry();
        }

        private void UpdatePathGeometry()
        {
            var canvas = VisualTreeHelper.GetParent(this) as Visual;
            if (canvas == null || Source == null || Sink == null) return;
            var start = Source.GetPosition(canvas);
            var end = Sink.GetPosition(canvas);
            var old = PathGeometry as LineGeometry;
            if (old != null && old.StartPoint == start && old.EndPoint == end) return;
            PathGeometry = new LineGeometry(start, end);
        }
    }
}
