using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalmeNix.CommonUIControl.QuestionControl.ImageResizing
{
    /// <summary>
    /// The crop mask of CroppingAdorner: a rectangle (RectExterior) with a hole (RectInterior) cut
    /// out of it, so the part of the image outside the crop frame is shaded.
    /// </summary>
    public class PuncturedRect : Shape
    {
        public static readonly DependencyProperty RectInteriorProperty =
            DependencyProperty.Register("RectInterior", typeof(Rect), typeof(PuncturedRect),
                new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsRender, null, CoerceRectInterior));

        public static readonly DependencyProperty RectExteriorProperty =
            DependencyProperty.Register("RectExterior", typeof(Rect), typeof(PuncturedRect),
                new FrameworkPropertyMetadata(new Rect(0, 0, double.MaxValue, double.MaxValue),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public PuncturedRect() : this(new Rect(0, 0, double.MaxValue, double.MaxValue), new Rect())
        {
        }

        public PuncturedRect(Rect rectExterior, Rect rectInterior)
        {
            RectInterior = rectInterior;
            RectExterior = rectExterior;
        }

        public Rect RectInterior
        {
            get { return (Rect)GetValue(RectInteriorProperty); }
            set { SetValue(RectInteriorProperty, value); }
        }

        public Rect RectExterior
        {
            get { return (Rect)GetValue(RectExteriorProperty); }
            set { SetValue(RectExteriorProperty, value); }
        }

        /// <summary>
        /// The hole is kept inside the exterior rectangle.
        /// </summary>
        private static object CoerceRectInterior(DependencyObject d, object value)
        {
            var pr = (PuncturedRect)d;
            var rcExterior = pr.RectExterior;
            var rcProposed = (Rect)value;
            double left = System.Math.Max(rcProposed.Left, rcExterior.Left);
            double top = System.Math.Max(rcProposed.Top, rcExterior.Top);
            double width = System.Math.Max(0, System.Math.Min(rcProposed.Right, rcExterior.Right) - left);
            double height = System.Math.Max(0, System.Math.Min(rcProposed.Bottom, rcExterior.Bottom) - top);
            return new Rect(left, top, width, height);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var pthgExt = new PathGeometry();
                pthgExt.AddGeometry(new RectangleGeometry(RectExterior));
                var pthgInt = new PathGeometry();
                pthgInt.AddGeometry(new RectangleGeometry(RectInterior));
                return new CombinedGeometry(GeometryCombineMode.Exclude, pthgExt, pthgInt);
            }
        }
    }
}
