using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Enums;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 书页：Epub2Book 的一张纸（Sheet0 左、Sheet1 右）。从启用的角翻页时正面向书脊收起，
    /// 背面在另一半展开，翻完发出 PageTurned；点击页面其他位置打开该处的热点。
    /// </summary>
    public partial class BookPage : UserControl
    {
        /// <summary>
        /// 角的可点击范围（页宽、页高的比例）
        /// </summary>
        private const double CornerRatio = 0.15;

        public static readonly RoutedEvent PageTurnedEvent = EventManager.RegisterRoutedEvent("PageTurned",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BookPage));

        public BookPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 翻页完成
        /// </summary>
        public event RoutedEventHandler PageTurned
        {
            add { AddHandler(PageTurnedEvent, value); }
            remove { RemoveHandler(PageTurnedEvent, value); }
        }

        /// <summary>
        /// 读取书本共享的翻页状态
        /// </summary>
        public event Read<PageStatus> GetStatus;

        /// <summary>
        /// 设置书本共享的翻页状态
        /// </summary>
        public event Action<PageStatus> SetStatus;

        public bool IsTopLeftCornerEnabled { get; set; }

        public bool IsTopRightCornerEnabled { get; set; }

        public bool IsBottomLeftCornerEnabled { get; set; }

        public bool IsBottomRightCornerEnabled { get; set; }

        private PageStatus Status
        {
            get { return GetStatus != null ? GetStatus() : PageStatus.None; }
            set { if (SetStatus != null) SetStatus(value); }
        }

        /// <summary>
        /// 从指定角自动翻页
        /// </summary>
        public void AutoTurnPage(CornerOrigin fromCorner, int duration)
        {
            if (Status != PageStatus.None) return;
            Status = PageStatus.TurnAnimation;

            // 右页的书脊在左边，左页的书脊在右边
            bool rightSheet = fromCorner == CornerOrigin.TopRight || fromCorner == CornerOrigin.BottomRight;
            Page0.RenderTransformOrigin = new Point(rightSheet ? 0 : 1, 0.5);
            CpPage1.RenderTransformOrigin = new Point(rightSheet ? 1 : 0, 0.5);
            BackTranslate.X = rightSheet ? -ActualWidth : ActualWidth;

            var half = TimeSpan.FromMilliseconds(duration / 2.0);
            var fold = new DoubleAnimation(1, 0, new Duration(half));
            var open = new DoubleAnimation(0, 1, new Duration(half)) { BeginTime = half };
            open.Completed += (sender, args) =>
            {
                FrontScale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                BackScale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                BackScale.ScaleX = 0;
                Status = PageStatus.None;
                RaiseEvent(new RoutedEventArgs(PageTurnedEvent, this));
            };
            FrontScale.BeginAnimation(ScaleTransform.ScaleXProperty, fold);
            BackScale.BeginAnimation(ScaleTransform.ScaleXProperty, open);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Status != PageStatus.None) return;
            var point = e.GetPosition(this);
            bool left = point.X < ActualWidth * CornerRatio;
            bool right = point.X > ActualWidth * (1 - CornerRatio);
            bool top = point.Y < ActualHeight * CornerRatio;
            bool bottom = point.Y > ActualHeight * (1 - CornerRatio);

            if (top && left && IsTopLeftCornerEnabled) AutoTurnPage(CornerOrigin.TopLeft, 500);
            else if (top && right && IsTopRightCornerEnabled) AutoTurnPage(CornerOrigin.TopRight, 500);
            else if (bottom && left && IsBottomLeftCornerEnabled) AutoTurnPage(CornerOrigin.BottomLeft, 500);
            else if (bottom && right && IsBottomRightCornerEnabled) AutoTurnPage(CornerOrigin.BottomRight, 500);
            else
            {
                var page = Page0.Content as BookPageViewModel;
                if (page != null) page.OpenHot(this, e.GetPosition(Page0));
            }
        }
    }
}
