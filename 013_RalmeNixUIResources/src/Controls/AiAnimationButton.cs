/*
 * A Button subclass that spins an icon from its template while IsFreshing is true, plus a
 * ContentControl that only adds a corner radius. OnApplyTemplate finds the template element named
 * "path". The storyboard getter then builds a rotation on that element: one full turn per second,
 * repeating forever. Changes to IsFreshing reach CurrentValueChange, which begins the rotation
 * when the value is true and pauses it when false. If IsFreshing turns true before the template is
 * applied, an empty storyboard is cached, so starting the spin waits until OnApplyTemplate finds
 * the path. The other dependency properties only store values for the default style to bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 带旋转动画的按钮
    /// </summary>
    public class AiAnimationButton : Button
    {
        /// <summary>
        /// The rotated template element; it is null until OnApplyTemplate runs, and it stays null
        /// if the template has no Path named "path".
        /// </summary>
        private Path path;
        /// <summary>
        /// Cached storyboard; when it has no children, it was built while path was still null.
        /// </summary>
        private Storyboard _storyboard;
        /// <summary>
        /// A reference-type default in PropertyMetadata is one shared instance, so every button
        /// that never sets PathData uses the same PathGeometry.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty = DependencyProperty.Register("PathData", typeof(Geometry), typeof(AiAnimationButton), new PropertyMetadata(new PathGeometry()));
        /// <summary>
        /// Defaults to (0.5, 0.5), the middle of the element in relative coordinates.
        /// </summary>
        public static readonly DependencyProperty RenderTransformOriginProperty = DependencyProperty.Register("RenderTransformOrigin", typeof(Point), typeof(AiAnimationButton), new PropertyMetadata(new Point(0.5, 0.5)));
        public static readonly DependencyProperty PathColorProperty = DependencyProperty.Register("PathColor", typeof(Brush), typeof(AiAnimationButton), new PropertyMetadata(null));
        /// <summary>
        /// Icon width and height both default to 0 until a style or caller sets them.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(Double), typeof(AiAnimationButton), new PropertyMetadata(0d));
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(Double), typeof(AiAnimationButton), new PropertyMetadata(0d));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(AiAnimationButton), new PropertyMetadata(""));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiAnimationButton), new PropertyMetadata(new CornerRadius(0)));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(AiAnimationButton), new PropertyMetadata(null));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(AiAnimationButton), new PropertyMetadata(0d));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(AiAnimationButton), new PropertyMetadata(TextWrapping.WrapWithOverflow));
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(AiAnimationButton), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// 控制动画，触发器绑定属性
        /// </summary>
        public static readonly DependencyProperty IsFreshingProperty = DependencyProperty.Register("IsFreshing", typeof(bool), typeof(AiAnimationButton), new PropertyMetadata(false, CurrentValueChange));

        /// <summary>
        /// Overriding the default style key makes WPF look up a default style keyed by this type
        /// instead of Button's, and that style's template supplies "path".
        /// </summary>
        static AiAnimationButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiAnimationButton), new FrameworkPropertyMetadata(typeof(AiAnimationButton)));
        }

        #region 初始化

        /// <summary>
        /// Built lazily on first use so the template's "path" can be found first. If that happens
        /// before OnApplyTemplate, an empty storyboard is rebuilt once the path exists.
        /// </summary>
        private Storyboard storyboard
        {
            get
            {
                // Example: XAML sets IsFreshing=true before the template loads, so
                // CurrentValueChange reads this getter with path null and an empty storyboard is
                // cached. After OnApplyTemplate sets path, the next read sees zero children and a
                // non-null path, and rebuilds with the animation.
                if (_storyboard == null || (_storyboard.Children.Count == 0 && path != null))
                {
                    _storyboard = StoryInstance();
                }
                return _storyboard;
            }
        }
        private Storyboard StoryInstance()
        {
            // A new RotateTransform replaces any RenderTransform the template gave path, so a
            // transform set in the template does not survive.
            RotateTransform rotate = new RotateTransform();
            Storyboard storyboard = new Storyboard();
            if (path != null)
            {
                //设置变换矩阵
                path.RenderTransform = rotate;
                //设置动画
                DoubleAnimation dbAnimation = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1.0)));
                //设置重复播放
                dbAnimation.RepeatBehavior = RepeatBehavior.Forever;
                //加入故事版中.
                storyboard.Children.Add(dbAnimation);
                //设置最终显示状态(起始位置，结束位置前一刻,结束位置)
                dbAnimation.FillBehavior = FillBehavior.HoldEnd;
                //也可以像普通动画一样设置目标，举例1：
                Storyboard.SetTarget(dbAnimation, path);
                // The property path resolves through path.RenderTransform, so the RotateTransform
                // must be assigned first. The target is set as an object, so no name scope is
                // needed.
                Storyboard.SetTargetProperty(dbAnimation, new PropertyPath("RenderTransform.Angle"));
            }
            // When path is null, the storyboard comes back empty, and calling Begin on it animates
            // nothing.
            return storyboard;
        }
		private System.ComponentModel.BackgroundWorker _bgWorker;
        /// <summary>
        /// While nothing has been set, the first get creates a worker and keeps it, so later reads
        /// give the same instance.
        /// </summary>
        public System.ComponentModel.BackgroundWorker bgWorker
		{
			get
			{
				return this._bgWorker != null ? this._bgWorker : (this._bgWorker = new System.ComponentModel.BackgroundWorker());
			}
			set
			{
				this._bgWorker = value;
			}
		}
        #endregion
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
			// GetTemplateChild gives null when nothing is named "path" or when that element is not
			// a Path; the storyboard then stays empty.
			this.path = (base.GetTemplateChild("path") as Path);
			// This starts the spin for a true IsFreshing that was set before the template existed,
			// when only an empty storyboard could begin. Reading storyboard here rebuilds it
			// around the path just found.
			if (this.IsFreshing)
			{
				this.storyboard.Begin();
			}
        }

        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }
        public Point RenderTransformOrigin
        {
            get { return (Point)GetValue(RenderTransformOriginProperty); }
            set { SetValue(RenderTransformOriginProperty, value); }
        }
        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }
        /// <summary>
        /// 水印
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        /// <summary>
        /// Property-changed callback for IsFreshing. Begin starts the rotation from 0 degrees each
        /// time; Pause freezes it at its current angle.
        /// </summary>
        public static void CurrentValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AiAnimationButton an = d as AiAnimationButton;
            if (an != null)
            {
                if (an.IsFreshing)
                {
                    // The getter always returns a storyboard, so this check only guards the call.
                    if (an.storyboard != null)
                    {
                        an.storyboard.Begin();
                    }
                }
                else
                {
                    if (an.storyboard != null)
                    {
                        // Pausing leaves the icon at the angle it had reached rather than snapping
                        // back to 0.
                        an.storyboard.Pause();
                    }
                }
            }
        }
        /// <summary>
        /// Setting this value drives CurrentValueChange, which starts or pauses the spin.
        /// </summary>
        public bool IsFreshing
        {
            get { return (bool)GetValue(IsFreshingProperty); }
            set { SetValue(IsFreshingProperty, value); }
        }
    }
    /// <summary>
    /// 底部按钮
    /// </summary>
    public class AiBottomBar : ContentControl
    {
        /// <summary>
        /// The default CornerRadius() has all four radii at zero, which gives square corners.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiBottomBar), new FrameworkPropertyMetadata(new CornerRadius()));
        /// <summary>
        /// Points WPF at a default style keyed by AiBottomBar rather than ContentControl's.
        /// </summary>
        static AiBottomBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiBottomBar), new FrameworkPropertyMetadata(typeof(AiBottomBar)));
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
