namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// The connection point of a DesignerItem (matching questions). Its DataContext is the item it
    /// belongs to (DesignerItem.SourceConnector sets it). Dragging from one connector onto the
    /// connector of an item of another group draws a Connection between the two items.
    /// </summary>
    public class Connector : Control
    {
        private Line _dragLine;
        private DesignerCanvas _dragCanvas;

        static Connector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Connector), new FrameworkPropertyMetadata(typeof(Connector)));
        }

        public ConnectorOrientation Orientation { get; set; }

        /// <summary>
        /// The connections that start or end here.
        /// </summary>
        public List<Connection> Connections { get; } = new List<Connection>();

        /// <summary>
        /// The item this connector belongs to: its DataContext or, before that is set, the nearest
        /// DesignerItem above it.
        /// </summary>
        public DesignerItem ParentDesignerItem
        {
            get
            {
                var item = DataContext as DesignerItem;
                if (item != null) return item;
                DependencyObject parent = this;
                while (parent != null && !(parent is DesignerItem))
                    parent = VisualTreeHelper.GetParent(parent);
                return parent as DesignerItem;
            }
        }

        /// <summary>
        /// The canvas the connector's item lies on.
        /// </summary>
        public DesignerCanvas ParentCanvas
        {
            get
            {
                DependencyObject parent = this;
                while (parent != null && !(parent is DesignerCanvas))
                    parent = VisualTreeHelper.GetParent(parent);
                return parent as DesignerCanvas;
            }
        }

        /// <summary>
        /// The centre of the connector on the canvas.
        /// </summary>
        public Point GetPosition(Visual canvas)
        {
            if (canvas == null || !canvas.IsAncestorOf(this)) return new Point();
            return TransformToAncestor(canvas).Transform(new Point(ActualWidth / 2, ActualHeight / 2));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _dragCanvas = ParentCanvas;
            if (_dragCanvas == null || !IsEnabled) return;
            var start = GetPosition(_dragCanvas);
            _dragLine = new Line
            {
                X1 = start.X, Y1 = start.Y, X2 = start.X, Y2 = start.Y,
                Stroke = Foreground ?? Brushes.SteelBlue,
                StrokeThickness = 2,
                IsHitTestVisible = false
            };
            _dragCanvas.Children.Add(_dragLine);
            Panel.SetZIndex(_dragLine, 91);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragLine == null) return;
            var position = e.GetPosition(_dragCanvas);
            _dragLine.X2 = position.X;
            _dragLine.Y2 = position.Y;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_dragLine == null) return;
            var canvas = _dragCanvas;
            canvas.Children.Remove(_dragLine);
            _dragLine = null;
            _dragCanvas = null;
            ReleaseMouseCapture();
            var sink = FindConnectorAt(canvas, e.GetPosition(canvas));
            if (sink != null && CanConnect(sink))
            {
                var connection = new Connection(this, sink);
                canvas.Children.Insert(0, connection);
                Panel.SetZIndex(connection, 90);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Two connectors join when they belong to items of different groups and are not joined yet.
        /// </summary>
        private bool CanConnect(Connector sink)
        {
            if (ReferenceEquals(sink, this) || !sink.IsEnabled) return false;
            var source = ParentDesignerItem;
            var target = sink.ParentDesignerItem;
            if (source == null || target == null || source.GroupName == target.GroupName) return false;
            return !Connections.Any(c => (c.Source == this && c.Sink == sink) || (c.Source == sink && c.Sink == this));
        }

        private static Connector FindConnectorAt(Visual canvas, Point point)
        {
            Connector found = null;
            VisualTreeHelper.HitTest(canvas, null, result =>
            {
                DependencyObject hit = result.VisualHit;
                while (hit != null && !(hit is Connector) && !ReferenceEquals(hit, canvas))
                    hit = VisualTreeHelper.GetParent(hit);
                found = hit as Connector;
                return found != null ? HitTestResultBehavior.Stop : HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(point));
            return found;
        }
    }
}
