/*
 * A scroll viewer with its own default style. It auto-scrolls while the mouse is dragged near the
 * top or bottom edge, gated by the static IsDragLine flag and the per-instance DisabledScroll
 * flag. It also exposes read-only checks for whether it sits at the top or bottom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace RalmeNix.UIResources.Controls
{
    public class AiScrollViewer:ScrollViewer
    {
        static AiScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiScrollViewer), new FrameworkPropertyMetadata(typeof(AiScrollViewer)));
        }
        /// <summary>
        /// Static, so setting it turns edge auto-scrolling on or off for every AiScrollViewer at
        /// once.
        /// </summary>
        public static bool IsDragLine = false;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (DisabledScroll)
            {
                return;
            }
            // Each move with the button held scrolls by one unit near an edge. With ActualHeight
            // 400, a Y above 380 scrolls down while VerticalOffset is below 400, and a Y below 20
            // scrolls up while VerticalOffset is above 20.
            if (e.LeftButton == MouseButtonState.Pressed && IsDragLine)
            {
                var point = e.GetPosition(this);
                if (point.Y > ActualHeight - 20 && VerticalOffset < ActualHeight)
                {
                    ScrollToVerticalOffset(VerticalOffset + 1);
                }
                else if (point.Y < 20 && VerticalOffset > 20)
                {
                    ScrollToVerticalOffset(VerticalOffset - 1);
                }
            }
        }
     

        #region public

        /// <summary>
        /// True when scrolled away from the top and the offset plus the viewport exactly equals the
        /// extent, as in 600 + 400 = 1000. It is also true whenever the vertical scroll bar
        /// visibility is Auto or Hidden, regardless of position.
        /// </summary>
        public bool IsVerticalScrollBarAtButtom
        {
            get
            {
                var offset = VerticalOffset;
                var viewPort = ViewportHeight;
                var scrollBarHeight = ExtentHeight;
                bool result = false;
                if(offset != 0&& offset + viewPort == scrollBarHeight)
                {
                    result = true;
                }

                if((VerticalScrollBarVisibility==ScrollBarVisibility.Auto||VerticalScrollBarVisibility == ScrollBarVisibility.Hidden))
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Offsets below 1 count as the top, which absorbs fractional offsets.
        /// </summary>
        public bool IsVerticalScrollBarAtTop
        {
            get
            {
                bool  result = false;
                if (VerticalOffset<1)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// 禁用滚动条
        /// </summary>
        public bool DisabledScroll { get; set; } = false;

        /// <summary>
        /// 是否正在滚动
        /// </summary>
        public bool IsScrolling { get; set; }

        #endregion
    }
}
