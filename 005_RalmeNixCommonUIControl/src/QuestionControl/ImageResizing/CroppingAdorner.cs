/*
 * Adorns a UI element with eight drag thumbs over a masked rectangle, resizes the element while
 * the thumbs are dragged if it is an Image, and can render the element cut to that rectangle as a
 * bitmap. Each thumb's DragDelta handler passes sign multipliers to HandleThumb, which turns the
 * drag into increments, keeps corner drags proportional and clamps the size between 10 units and
 * the constructor's maximums. It then updates the mask's interior rectangle, the thumb positions
 * and the Image size together and raises the bubbling CropChanged event. ArrangeOverride fits the
 * mask to the element, and a SizeChanged handler pulls the rectangle back inside the element's
 * bounds.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.QuestionControl.ImageResizing
{
    public class CroppingAdorner : Adorner
    {
        // Fields

        private const int _cpxThumbWidth = 6;

        /// <summary>
        /// Holds the interior rectangle that HandleThumb edits and the exterior rectangle that
        /// ArrangeOverride sets to the element's bounds; it takes the Fill brush and does not take
        /// hit tests.
        /// </summary>
        private readonly PuncturedRect _prCropMask;
        private readonly Canvas _cnvThumbs;
        private readonly CropThumb _crtTopLeft, _crtTopRight,
                 _crtBottomLeft, _crtBottomRight;
        private readonly CropThumb _crtTop, _crtLeft, _crtBottom, _crtRight;

        /// <summary>
        /// Upper limits for the rectangle's width and height in HandleThumb, fixed at construction;
        /// the lower limit is a fixed 10 units.
        /// </summary>
        private readonly double maxWidth;
        private readonly double maxHeight;

        /// <summary>
        /// Holds the mask and then the thumb canvas, in that order, so the thumbs are drawn above
        /// the mask; VisualChildrenCount and GetVisualChild expose exactly these two.
        /// </summary>
        private readonly VisualCollection _vc;
        /// <summary>
        /// Screen DPI read once in the static constructor, used to turn 1/96-inch units into pixels
        /// and as the DPI of the bitmap BpsCrop renders.
        /// </summary>
        private static readonly double s_dpiX;
        private static readonly double s_dpiY;
        public static readonly RoutedEvent CropChangedEvent =
            EventManager.RegisterRoutedEvent("CropChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CroppingAdorner));

        /// <summary>
        /// Shares Shape.FillProperty with a new default brush set in the static constructor;
        /// FillPropChanged copies later values onto the mask.
        /// </summary>
        public static DependencyProperty FillProperty = Shape.FillProperty.AddOwner(
                      typeof(CroppingAdorner));

        /// <summary>
        /// Drag offsets last seen in the current drag, reset to zero when a thumb starts dragging;
        /// HandleThumb subtracts them to get per-event increments.
        /// </summary>
        private double preX;
        private double preY;

        // Events
        public event RoutedEventHandler CropChanged
        {
            add { AddHandler(CropChangedEvent, value); }
            remove { RemoveHandler(CropChangedEvent, value); }
        }
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
        private static void FillPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            CroppingAdorner crop = d as CroppingAdorner;

            if (crop != null)
                crop._prCropMask.Fill = (Brush)args.NewValue;
        }
        static CroppingAdorner() {

            Color clr = Colors.Transparent;

            // A Graphics made from a null window handle reports the screen's DPI, read here once
            // for the whole process.
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            s_dpiX = graph.DpiX;
            s_dpiY = graph.DpiY;

            // Colors.Transparent is white with zero alpha, so raising alpha to 80 of 255 makes the
            // default fill a translucent white.
            clr.A = 80;
            FillProperty.OverrideMetadata(typeof(CroppingAdorner),
                                          new PropertyMetadata(new SolidColorBrush(clr),
                                                               FillPropChanged)
                                          );

        }

        // Constructor
        public CroppingAdorner(UIElement adornedElement, Rect rcInit, double MaxWidth, double MaxHeight) : base(adornedElement)
        {
            maxWidth = MaxWidth;
            maxHeight = MaxHeight;

            _vc = new VisualCollection(this);

            _prCropMask = new PuncturedRect();
            _prCropMask.IsHitTestVisible = false;
            _prCropMask.RectInterior = rcInit;
            // The property-changed callback does not run for the default value, so the mask is
            // given the current Fill brush directly here.
            _prCropMask.Fill = Fill;
            _vc.Add(_prCropMask);

            _cnvThumbs = new Canvas();
            _cnvThumbs.HorizontalAlignment = HorizontalAlignment.Stretch;
            _cnvThumbs.VerticalAlignment = VerticalAlignment.Stretch;
            _vc.Add(_cnvThumbs);
           
            // Edge thumbs get resize cursors for their own axis and corner thumbs diagonal ones;
            // BuildCorner assigns each readonly field through ref, which a constructor may do.
            BuildCorner(ref _crtTop, Cursors.SizeNS);
            BuildCorner(ref _crtBottom, Cursors.SizeNS);
            BuildCorner(ref _crtLeft, Cursors.SizeWE);
            BuildCorner(ref _crtRight, Cursors.SizeWE);
            BuildCorner(ref _crtTopLeft, Cursors.SizeNWSE);
            BuildCorner(ref _crtTopRight, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomLeft, Cursors.SizeNESW);
            BuildCorner(ref _crtBottomRight, Cursors.SizeNWSE);
            
            _crtBottomLeft.DragDelta += HandleBottomLeft;
            _crtBottomRight.DragDelta += HandleBottomRight;
            _crtTopLeft.DragDelta += HandleTopLeft;
            _crtTopRight.DragDelta += HandleTopRight;
            _crtTop.DragDelta += HandleTop;
            _crtBottom.DragDelta += HandleBottom;
            _crtRight.DragDelta += HandleRight;
            _crtLeft.DragDelta += HandleLeft;

            // Only a FrameworkElement raises SizeChanged; for other elements the rectangle is not
            // pulled back inside the bounds on resize.
            FrameworkElement element = adornedElement as FrameworkElement;
            if(element != null)
            {
                element.SizeChanged += AdornedElement_SizeChanged;
            }
        }

        /// <summary>
        /// drcL and drcT scale how far the left and top edges move, and drcW and drcH how much
        /// width and height change, each -1, 0 or 1; a call with both drcW and drcH nonzero is
        /// treated as a corner drag.
        /// </summary>
        private void HandleThumb(double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            // The starting rectangle is the mask's exterior one, which ArrangeOverride sets to the
            // element's bounds at 0,0, so each step works from the element's current size.
            Rect rcInterior = _prCropMask.RectExterior;
            bool isHorizontal = true;

            double realx = dx, realy = dy;

            // Incoming offsets are treated as totals since the drag began and turned into
            // increments: totals of 3, 5 and 4 give steps of 3, 2 and -1.
            dx -= preX;
            dy -= preY;
            preX = realx;
            preY = realy;

            // Corner drags use one increment for both axes, taken from the axis that moved more,
            // or from the moving axis when the other is zero; isHorizontal records whether the
            // horizontal one won. For dx 4 and dy -1 both become 4.
            if (drcW != 0 && drcH != 0)
            {
                if (dy == 0)
                    dy = dx;
                else if (dx == 0)
                    dx = dy;
                else if (Math.Abs(dx) >= Math.Abs(dy))
                {
                    dy = dx;
                }
                else
                {
                    isHorizontal = false;
                    dx = dy;
                }
            }
            else
            {
                //不允许负数切除区域
                if (rcInterior.Width + drcW * dx < 0)
                {
                    // Edge drags are first limited so a size cannot go below zero: with width 50,
                    // drcW -1 and dx 80, dx becomes 50 and the width reaches exactly 0. An axis
                    // whose multiplier is zero never enters these checks, so no division by zero
                    // occurs.
                    dx = -rcInterior.Width / drcW;
                }

                if (rcInterior.Height + drcH * dy < 0)
                {
                    dy = -rcInterior.Height / drcH;
                }
            }

            // Each proposed width and height is compared with the range from 10 to its maximum.
            // This check stands apart from the else-if chain below, so the chain is still tested
            // afterwards against the 10 by 10 rectangle with the same increments.
            if (rcInterior.Width + drcW * dx <= 10 && rcInterior.Height + drcH * dy <= 10)
            {
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                               rcInterior.Top + drcT * dy, 10, 10
                                               );
                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);

                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            }
            // When one size is at most 10 while the other reaches its maximum, no branch here
            // matches and that drag step changes nothing.
            if (rcInterior.Width + drcW * dx >= maxWidth && rcInterior.Height + drcH * dy >= maxHeight)
            {

                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                               rcInterior.Top + drcT * dy, maxWidth, maxHeight
                                               );
                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);

                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            }
            else if (rcInterior.Width + drcW * dx > 10 && rcInterior.Width + drcW * dx < maxWidth && rcInterior.Height + drcH * dy > 10 && rcInterior.Height + drcH * dy < maxHeight)
            {
                //按比例裁剪
                double ratio = rcInterior.Height / rcInterior.Width;
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                                rcInterior.Top + drcT * dy, rcInterior.Width, rcInterior.Height
                                                );

                // ratio is height over width before the step; for a corner drag one size takes the
                // increment and the other is derived from it. For 200 by 100 (ratio 0.5) dragged
                // from the bottom right by 10, isHorizontal is true, so the height becomes 110 and
                // the width 220.
                if (drcH != 0 && drcW != 0)
                {
                    if (isHorizontal)
                    {
                        rcInterior.Height = rcInterior.Height + drcH * dy;
                        rcInterior.Width = rcInterior.Height / ratio;
                    }
                    else
                    {
                        rcInterior.Width = rcInterior.Width + drcW * dx;
                        rcInterior.Height = rcInterior.Width * ratio;
                    }
                }
                else
                {
                    // Edge drags change only the axis whose multiplier is nonzero.
                    rcInterior.Width = rcInterior.Width + drcW * dx;
                    rcInterior.Height = rcInterior.Height + drcH * dy;
                }
                // Each applied branch updates the mask, the thumbs and the Image size together,
                // then raises CropChanged from this adorner.
                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));

            }
            else if (rcInterior.Width + drcW * dx <= 10 && rcInterior.Height + drcH * dy > 10 && rcInterior.Height + drcH * dy < maxHeight)
            {
                // One size past a limit is held at that limit while the other takes its full
                // change; this and the next branches do not keep the aspect ratio.
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                                rcInterior.Top + drcT * dy, 10, rcInterior.Height + drcH * dy
                                                );

                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            }
            else if (rcInterior.Width + drcW * dx >= maxWidth && rcInterior.Height + drcH * dy > 10 && rcInterior.Height + drcH * dy < maxHeight)
            {
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                                rcInterior.Top + drcT * dy, maxWidth, rcInterior.Height + drcH * dy
                                                );

                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            }
            else if (rcInterior.Width + drcW * dx > 10 && rcInterior.Width + drcW * dx < maxWidth && rcInterior.Height + drcH * dy <= 10)
            {
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                                rcInterior.Top + drcT * dy, rcInterior.Width + drcW * dx, 10
                                                );

                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));

            }
            else if (rcInterior.Width + drcW * dx > 10 && rcInterior.Width + drcW * dx < maxWidth && rcInterior.Height + drcH * dy >= maxHeight)
            {
                rcInterior = new Rect(rcInterior.Left + drcL * dx,
                                                rcInterior.Top + drcT * dy, rcInterior.Width + drcW * dx, maxHeight
                                                );

                _prCropMask.RectInterior = rcInterior;
                SetThumbs(_prCropMask.RectInterior);
                SetElementRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));

            }
        }

        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Bottom-left: both multipliers are -1 and the vertical change is negated, so dragging
            // left or down grows the rectangle; its left and top edges are not moved.
            HandleThumb(0, 0, -1, -1, args.HorizontalChange, -args.VerticalChange);

        }
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Bottom-right: dragging right or down grows the rectangle, with its top-left corner
            // fixed.
            HandleThumb(0, 0, 1, 1, args.HorizontalChange, args.VerticalChange);
        }

        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Top-right: the vertical change is negated, so dragging up grows the height and moves
            // the top edge by the same increment, while dragging right grows the width.
            HandleThumb(0, 1, 1, 1, args.HorizontalChange, -args.VerticalChange);
        }

        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Top-left: dragging left or up grows the size and moves the left and top edges by the
            // same increment, so the bottom-right corner stays in place.
            HandleThumb(1, 1, -1, -1, args.HorizontalChange, args.VerticalChange);
        }

        private void HandleTop(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Dragging up grows the height without moving the top edge; the horizontal change has
            // no effect because its multipliers are zero.
            if (args.VerticalChange <= 0)
                HandleThumb(0, 0, 0, -1, args.HorizontalChange, args.VerticalChange);
            else
                HandleThumb(0, 0, 0, -1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            // Dragging left grows the width while the left edge stays in place.
            HandleThumb(0, 0, -1, 0, args.HorizontalChange, args.VerticalChange);
        }

        private void HandleRight(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;

            HandleThumb(0, 0, 1, 0, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            if (!(sender is CropThumb))
                return;
            HandleThumb(0, 0, 0, 1, args.HorizontalChange, args.VerticalChange);
        }
        private void SetElementRect(Rect rect)
        {
            FrameworkElement element = AdornedElement as FrameworkElement;

            // Only an Image is resized; its new Width and Height lead to a new layout, in which
            // ArrangeOverride sets the exterior rectangle that the next HandleThumb step starts
            // from.
            Image image = element as Image;
            if(image != null)
            {
                image.Width = rect.Width;
                image.Height = rect.Height;
            }
        }
        private void AdornedElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null) return;

            // Edges beyond the element's new render size are clamped and the result is anchored at
            // 0,0. For an element 100 by 80 and a rectangle at 20,10 sized 120 by 50, the right
            // edge 140 gives width 80, and the new rectangle is at 0,0 sized 100 by 60.
            Rect rect = _prCropMask.RectInterior;
            bool isOutOfBounds = false;
            double x = rect.Left;
            double y = rect.Top;
            double width = rect.Width;
            double height = rect.Height;
            // A left edge past the width puts x on the boundary with zero width, which the
            // right-edge check below keeps at zero.
            if (rect.Left > element.RenderSize.Width)
            {
                x = element.RenderSize.Width;
                width = 0;
                isOutOfBounds = true;
            }
            if (rect.Top > element.RenderSize.Height)
            {
                y = element.RenderSize.Height;
                height = 0;
                isOutOfBounds = true;
            }
            if (rect.Right > element.RenderSize.Width)
            {
                width = Math.Max(0, element.RenderSize.Width - x);
                isOutOfBounds = true;
            }
            if (rect.Bottom > element.RenderSize.Height)
            {
                height = Math.Max(0, element.RenderSize.Height - y);
                isOutOfBounds = true;
            }
            if (isOutOfBounds)
            {
                _prCropMask.RectInterior = new Rect(0, 0, width + x, height + y);
            }
        }
        /// <summary>
        /// Places the corner thumbs on the corners and the edge thumbs at the edge midpoints.
        /// </summary>
        private void SetThumbs(Rect rc)
        {
            _crtBottomRight.SetPos(rc.Right, rc.Bottom);
            _crtTopLeft.SetPos(rc.Left, rc.Top);
            _crtTopRight.SetPos(rc.Right, rc.Top);
            _crtBottomLeft.SetPos(rc.Left, rc.Bottom);
            _crtTop.SetPos(rc.Left + rc.Width / 2, rc.Top);
            _crtBottom.SetPos(rc.Left + rc.Width / 2, rc.Bottom);
            _crtLeft.SetPos(rc.Left, rc.Top + rc.Height / 2);
            _crtRight.SetPos(rc.Right, rc.Top + rc.Height / 2);
        }

        /// <summary>
        /// The mask and the thumb canvas both cover the element from 0,0, so thumb positions share
        /// the interior rectangle's coordinates.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Rect rc = new Rect(0, 0, AdornedElement.RenderSize.Width, AdornedElement.RenderSize.Height);
            _prCropMask.RectExterior = rc;

            Rect rcInterior = _prCropMask.RectInterior;
            _prCropMask.Arrange(rc);

            SetThumbs(rcInterior);
            _cnvThumbs.Arrange(rc);
            return finalSize;
        }

        /// <summary>
        /// Returns null when no pixels of the rectangle fall inside the rendered area; otherwise
        /// returns the element rendered and cut to the interior rectangle.
        /// </summary>
        public BitmapSource BpsCrop()
        {
            Thickness margin = AdornerMargin();

            Rect rect = _prCropMask.RectInterior;
            System.Drawing.Point ptSize = UnitsToPx(rect.Width, rect.Height);
            // The crop offset and the rendered area are both shifted by the element's left and top
            // margin before conversion to pixels.
            System.Drawing.Point ptImgOffset = UnitsToPx(rect.Left + margin.Left, rect.Top + margin.Top);
            System.Drawing.Point ptImgAreaSize = UnitsToPx(AdornedElement.RenderSize.Width + margin.Left, AdornedElement.RenderSize.Height + margin.Top);
            // The crop is cut to what remains past the offset and never goes negative: an area 200
            // pixels wide, an offset of 150 and a width of 80 give 50.
            ptSize.X = Math.Max(Math.Min(ptImgAreaSize.X - ptImgOffset.X, ptSize.X), 0);
            ptSize.Y = Math.Max(Math.Min(ptImgAreaSize.Y - ptImgOffset.Y, ptSize.Y), 0);

            if (ptSize.X == 0 || ptSize.Y == 0)
            {
                return null;
            }

            Int32Rect rcCrop = new Int32Rect(ptImgOffset.X, ptImgOffset.Y,
                                             ptSize.X, ptSize.Y);

            // The element is rendered at screen DPI into a bitmap the size of the area, and the
            // crop is cut from that bitmap.
            RenderTargetBitmap bmpCopyImage = new RenderTargetBitmap(ptImgAreaSize.X, ptImgAreaSize.Y,
                                                                     s_dpiX, s_dpiY, PixelFormats.Default);
            bmpCopyImage.Render(AdornedElement);

            return new CroppedBitmap(bmpCopyImage, rcCrop);
        }

        private Thickness AdornerMargin()
        {
            Thickness thickness = new Thickness(0);

            if (AdornedElement is FrameworkElement)
            {
                thickness = ((FrameworkElement)AdornedElement).Margin;
            }
            return thickness;
        }
        private void BuildCorner(ref CropThumb crt, Cursor crs)
        {
            // Returns early if the thumb already exists, so each field is built once.
            if (crt != null)
                return;

            crt = new CropThumb(_cpxThumbWidth);
            crt.Cursor = crs;
            // Zeroing preX and preY at each drag start makes the first DragDelta of a drag count
            // in full.
            crt.DragStarted += (s, e) => { preX = 0; preY = 0; };
            _cnvThumbs.Children.Add(crt);
        }

        //每一单位 = 1/96 inch. 返回在x，y轴的所占像素数
        private System.Drawing.Point UnitsToPx(double x, double y)
        {
            // Scales by DPI over 96 and truncates toward zero: 100 units at 144 dpi give 150
            // pixels, and 10.9 pixels become 10.
            return new System.Drawing.Point((int)(x * s_dpiX / 96),
                             (int)(y * s_dpiY / 96));
        }
        
        protected override int VisualChildrenCount
        {
            get
            {
                return _vc.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _vc[index];
        }

        // Nested Classes
        class CropThumb : Thumb
        {
            /// <summary>
            /// Side length of the square thumb, in units.
            /// </summary>
            private int _cpx;

            internal CropThumb(int cpx)
            {
                _cpx = cpx;
            }

            protected override Visual GetVisualChild(int index)
            {
                return null;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // Draws a white rounded square with a 1-unit black border at the thumb's origin.
                drawingContext.DrawRoundedRectangle(Brushes.White, new Pen(Brushes.Black, 1), new Rect(new Size(_cpx, _cpx)), 1, 1);
            }

            internal void SetPos(double x, double y)
            {
                // Subtracts half the side so the thumb is centered on x, y; with side 6, integer
                // division gives an offset of 3.
                Canvas.SetTop(this, y - _cpx / 2);
                Canvas.SetLeft(this, x - _cpx / 2);
            }
        }   
    }
}
