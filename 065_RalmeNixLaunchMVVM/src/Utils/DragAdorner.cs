using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalmeNix.LaunchMVVM.Utils
{
    /// <summary>
    /// Half-transparent image of a dragged element that follows the pointer. Offset is the point
    /// where the element was grabbed; UpdatePosition takes the pointer in the element's coordinates.
    /// Its Name is "DragAdorner", so callers can find it in an adorner layer.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly Rectangle _image;
        private readonly Point _offset;
        private Point _position;

        public DragAdorner(UIElement adornedElement, Point offset) : base(adornedElement)
        {
            Name = "DragAdorner";
            IsHitTestVisible = false;
            _offset = offset;
            _position = offset;
            _image = new Rectangle
            {
                Width = adornedElement.RenderSize.Width,
                Height = adornedElement.RenderSize.Height,
                Fill = new VisualBrush(adornedElement),
                Opacity = 0.7,
                IsHitTestVisible = false
            };
            AddVisualChild(_image);
        }

        public void UpdatePosition(Point position)
        {
            _position = position;
            var layer = Parent as AdornerLayer;
            if (layer != null) layer.Update(AdornedElement);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _image.Measure(constraint);
            return _image.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _image.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _image;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_position.X - _offset.X, _position.Y - _offset.Y));
            return result;
        }
    }
}
