/*
 * A borderless, non-resizable window kept off the taskbar, used as a pop-up menu. SetPoint
 * measures the window's content, offsets it to the Placement side of an anchor rectangle given in
 * screen coordinates, then clamps the result to the screen before setting Left and Top.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 描述： 弹出选单控件,可自由定制弹出方位
    /// </summary>
    public class AiPopMenu : Window
    {
        static AiPopMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiPopMenu),
                new FrameworkPropertyMetadata(typeof(AiPopMenu)));
        }

        public AiPopMenu()
        {
            this.WindowStyle = WindowStyle.None;
            this.ShowInTaskbar = false;
            this.ResizeMode = ResizeMode.NoResize;
        }
        /// <summary>
        /// 获取或设置菜单弹出方向
        /// </summary>
        public PlacementModes Placement
        {
            get
            {
                return this._placement;
            }
            set
            {
                this._placement = value;
            }
        }
        /// <summary>
        /// 设置控件的展示位置通过该操作
        /// </summary>
        /// <param name="senderPoint">依附控件的左上角坐标，可以通过控件自带API获取</param>
        /// <param name="senderWidth">依附控件的宽度</param>
        /// <param name="senderHeight">依附控件的高度</param>
        /// <param name="showContentMargin">显示内容相对于依附控件的相对位置位置相对偏移量</param>
        public void SetPoint(Point senderPoint, double senderWidth, double senderHeight
            , Thickness showContentMargin)
        {
            // Content size comes from an explicit Width or Height, otherwise from ActualWidth or
            // ActualHeight, and falls back to MinWidth or MinHeight when that is zero or less.
            // Content that is not a FrameworkElement counts as 0 by 0.
            FrameworkElement showContent = this.Content as FrameworkElement;
            double showContentWidth = default(double);
            double showContentHeight = default(double);
            if (showContent != null)
            {
                showContentWidth = double.IsNaN(showContent.Width) ? showContent.ActualWidth : showContent.Width;
                showContentHeight = double.IsNaN(showContent.Height) ? showContent.ActualHeight : showContent.Height;
                if (showContentHeight <= 0)
                {
                    showContentHeight = showContent.MinHeight;
                }
                if (showContentWidth <= 0)
                {
                    showContentWidth = showContent.MinWidth;
                }
            }

            double newXCoordinate = default(double);
            double newYCoordinate = default(double);
            switch (Placement)
            {
                case PlacementModes.Left:
                    {
                        // Left puts the content's right edge showContentMargin.Right to the left
                        // of the anchor. For example, anchor X 300, content width 120 and Right 4
                        // give X 176.
                        newXCoordinate = senderPoint.X - showContentWidth -
                                         showContentMargin.Right;
                        newYCoordinate = senderPoint.Y - showContentMargin.Top;
                        break;
                    }
                case PlacementModes.Up:
                    {
                        // Up right-aligns with the anchor: anchor X 100, anchor width 80, content
                        // width 120 and Left 0 give X 60, so both right edges sit at 180. The
                        // content's bottom edge ends Margin.Bottom above the anchor.
                        newXCoordinate = senderPoint.X - showContentMargin.Left - showContentWidth + senderWidth;
                        newYCoordinate = senderPoint.Y - showContentHeight -
                                         showContentMargin.Bottom;
                        break;
                    }
                case PlacementModes.Right:
                    {
                        // Right starts Margin.Left past the anchor's right edge, with its top
                        // shifted down by Margin.Top.
                        newXCoordinate = senderPoint.X + senderWidth +
                                         showContentMargin.Left;
                        newYCoordinate = senderPoint.Y + showContentMargin.Top;
                        break;
                    }
                case PlacementModes.Down:
                    {
                        // Down left-aligns with the anchor, offset by Margin.Left, and starts
                        // Margin.Top below the anchor's bottom edge.
                        newXCoordinate = senderPoint.X + showContentMargin.Left;
                        newYCoordinate = senderPoint.Y + senderHeight +
                                         showContentMargin.Top;
                        break;
                    }
            }
            // Negative coordinates become 0. Otherwise X is limited by the primary screen width
            // and Y by the work-area height. For example, screen width 1920, content width 200 and
            // X 1800 give X 1720.
            if (newXCoordinate < 0)
            {
                newXCoordinate = 0;
            }
            else if (showContentWidth + newXCoordinate > SystemParameters.PrimaryScreenWidth)
            {
                newXCoordinate = SystemParameters.PrimaryScreenWidth - showContentWidth;
            }

            if (newYCoordinate < 0)
            {
                newYCoordinate = 0;
            }
            else if (showContentHeight + newYCoordinate > SystemParameters.WorkArea.Height)
            {

                newYCoordinate = SystemParameters.WorkArea.Height - showContentHeight;
            }
            this.Left = newXCoordinate;
            this.Top = newYCoordinate;
        }

        #region 属性
        /// <summary>
        /// Backing field for Placement. It has no change notification, so set it before calling
        /// SetPoint.
        /// </summary>
        private PlacementModes _placement;
        #endregion
    }
}
