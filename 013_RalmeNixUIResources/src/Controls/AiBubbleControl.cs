/*
 * A ContentControl drawn as a speech bubble whose tail, the template Border named "bdBubbleHead",
 * is moved with margins so it points at the centre of BubbleTarget. Positions are measured in
 * PlacementTarget's coordinates. OnApplyTemplate captures the tail and content borders.
 * SetBubblePlace then runs on Loaded and on every render-size change, and PopupPlacement chooses
 * which edge the tail sits on. If either target is unset or either template part is missing, the
 * margins are left as they were.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// These attributes declare the part names the template must provide; OnApplyTemplate looks
    /// them up with the same constants.
    /// </summary>
    [TemplatePart(Name = BubbleHeadName, Type = typeof(Border))]
    [TemplatePart(Name = BubbleContentName, Type = typeof(Border))]
	//气泡控件
	public class AiBubbleControl : ContentControl
    {
        const string BubbleHeadName = "bdBubbleHead";
        const string BubbleContentName = "bdbtnBubbleContent";
        private Border _bdBubbleHead;
        private Border _bdbtnBubbleContent;


        public static readonly DependencyProperty PlacementTargetProperty;
        public static readonly DependencyProperty BubbleTargetProperty;
        public static readonly DependencyProperty PopupPlacementProperty;
        
        static AiBubbleControl()
        {
            PlacementTargetProperty = DependencyProperty.Register("PlacementTarget", typeof(UIElement), typeof(AiBubbleControl));
            BubbleTargetProperty = DependencyProperty.Register("BubbleTarget", typeof(UIElement), typeof(AiBubbleControl));
            // PopupPlacement defaults to Bottom, which puts the tail on the top edge.
            PopupPlacementProperty = DependencyProperty.Register("PopupPlacement",typeof(PlacementMode),typeof(AiBubbleControl),new PropertyMetadata(PlacementMode.Bottom));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiBubbleControl), new FrameworkPropertyMetadata(typeof(AiBubbleControl)));
        }

        #region bubble
        public AiBubbleControl()
	    {
            // Placement waits for Loaded because RenderSize and TranslatePoint need elements that
            // have been laid out.
            this.Loaded += AiBubbleControl_Loaded;
        }

        void AiBubbleControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetBubblePlace();
        }
        /// <summary>
        /// 设置尾巴位置
        /// </summary>
        private void SetBubblePlace()
        {
            // With a target missing, the method only writes a console message and leaves the tail
            // where it is.
            if (BubbleTarget == null || PlacementTarget == null)
            {
                Console.WriteLine("#error,AiBubbleControl 没有设置BubbleTarget或PlacementTarget");
                return;
            }
            var targetSize = BubbleTarget.RenderSize;
            // Converts the centre of BubbleTarget into PlacementTarget's coordinate space.
            var moveP = BubbleTarget.TranslatePoint(new Point(targetSize.Width / 2, targetSize.Height / 2), PlacementTarget);
            var placementSize = PlacementTarget.RenderSize;
            // Both fields are null until OnApplyTemplate runs, so an early call does nothing.
            if(_bdBubbleHead==null || _bdbtnBubbleContent==null)
            {
                return;
            }
            var tilSize = _bdBubbleHead.RenderSize;
            // Example: PlacementTarget is 200 wide, the target's centre is at x=50 and the tail is
            // 10 wide. The left margin is 50-5=45 and the right margin is 200-50-5=145, so the
            // tail spans 45 to 55 and is centred on x=50.
            var XWidth = moveP.X - tilSize.Width / 2;
            var XWidth2 = placementSize.Width - moveP.X - tilSize.Width/2;
            var YHeight = moveP.Y - tilSize.Height / 2;
            var YHeight2 = placementSize.Height - moveP.Y - tilSize.Height / 2;
            switch (PopupPlacement)
            {
                case PlacementMode.Bottom:
                    // The top margin of 1 and bottom margin of -1 shift the tail down by one unit;
                    // the Top case shifts it up by one unit.
                    _bdBubbleHead.Margin = new Thickness(XWidth, 1, XWidth2, -1);//top
                    break;
                case PlacementMode.Top:
                    _bdBubbleHead.Margin = new Thickness(XWidth, -1, XWidth2, 1);//bottom
                    break;
                case PlacementMode.Left:
                    // For Left and Right, the tail moves vertically, so the Y offsets are used,
                    // and the ±1 moves it sideways.
                    _bdBubbleHead.Margin = new Thickness(-1, YHeight, 1, YHeight2);//right
                    break;
                case PlacementMode.Right:
                    _bdBubbleHead.Margin = new Thickness(1, YHeight, -1, YHeight2);//left
                    break;
                // Any other PlacementMode leaves the tail margin unchanged.
                default:
                    break;
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The tail is repositioned on every resize, because its margins depend on current
            // sizes.
            this.SetBubblePlace();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// 指定放置的元素
        /// </summary>
        public UIElement PlacementTarget
        {
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }
        /// <summary>
        /// 指定距离的元素
        /// </summary>
        public UIElement BubbleTarget
        {
            get { return (UIElement)GetValue(BubbleTargetProperty); }
            set { SetValue(BubbleTargetProperty, value); }
        }

        /// <summary>
        /// The lookups give null for missing or non-Border parts, and SetBubblePlace then returns
        /// early.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this._bdBubbleHead = this.GetTemplateChild(BubbleHeadName) as Border;
            this._bdbtnBubbleContent = this.GetTemplateChild(BubbleContentName) as Border;
        }

        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }
        #endregion
    }
}
