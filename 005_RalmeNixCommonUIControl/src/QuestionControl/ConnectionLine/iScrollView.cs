/*
 * ScrollViewer that scrolls by one unit per mouse move while a connection line is being dragged
 * near its top or bottom edge. It also reports whether the vertical scroll position is at the top
 * or the bottom. IsDragLine is static, so one flag is shared by every instance and must be set by
 * the line-drawing code.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class iScrollView : ScrollViewer
    {

        /// <summary>
        /// 标记当前是否处于画线状态
        /// </summary>
        public static bool IsDragLine = false;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Scrolling happens only while the left button is held and IsDragLine is set.
            if (e.LeftButton != MouseButtonState.Pressed || !IsDragLine)
            {
                return;
            }

            Point ptMousePoint = e.GetPosition(this);

            // The edge bands are 20 units deep. Scrolling down stops once VerticalOffset reaches
            // ActualHeight, and scrolling up happens only while the offset is above 20. Example:
            // in a viewer 300 high with the mouse at Y 290 and offset 100, the offset becomes 101.
            if (ptMousePoint.Y > this.ActualHeight - 20 && VerticalOffset < this.ActualHeight)//底部
            {
                this.ScrollToVerticalOffset(VerticalOffset + 1);
            }
            else if (ptMousePoint.Y < 20 && VerticalOffset > 20)//顶部
            {
                this.ScrollToVerticalOffset(VerticalOffset - 1);
            }
        }

        /// <summary>
        /// 判断滚动条是否在底部
        /// </summary>
        public bool IsVerticalScrollBarAtButtom
        {
            get
            {
                // True when the offset is non-zero and the offset plus the viewport height exactly
                // equals the extent. It is also true whenever the vertical scrollbar is Disabled
                // or Hidden. At offset 0 the answer is false even when all the content fits.
                bool atButtom = false;
                double offSet = this.VerticalOffset;      //获取垂直滚动条的位置
                double height = this.ViewportHeight;      //获取垂直滚动条的高度
                double contentHeight = this.ExtentHeight; //获取ScrollViewer的内容高度
                if (offSet != 0)                          //垂直滚动条不在顶部
                {
                    if (offSet + height == contentHeight) //垂直滚动条在底部
                    {
                        atButtom = true;                  //垂直滚条动在底部
                    }
                }
                if (VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                {
                    atButtom = true;
                }
                return atButtom;
            }
        }

        /// <summary>
        /// 判断滚动条是否在顶部
        /// </summary>
        public bool IsVerticalScrollBarAtTop
        {
            get
            {
                bool top = false;
                double offSet = this.VerticalOffset;      //获取垂直滚动条的位置
                // Any offset below 1 counts as the top.
                if (offSet < 1)                           //垂直滚动条在顶部
                {
                    top = true;
                }
                return top;
            }
        }
    }
}
