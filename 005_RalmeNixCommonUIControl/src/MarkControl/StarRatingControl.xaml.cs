/*
 * Shows a star bar through two gradient stops that SetRating always moves to the same offset, so
 * the bar is split into filled and unfilled parts at progress. In mark mode (IsMarkModel), mouse
 * movement previews the position snapped up to the next fifth, leaving restores the committed
 * progress, and a click commits it and raises EvaStartEvent with 5 × progress as text. Setting
 * Score from outside sets progress to Score/5 in any mode.
 */
namespace RalmeNix.CommonUIControl.MarkControl
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class StarRatingControl
    {
        public static readonly DependencyProperty MarkCommandProperty =
            DependencyProperty.Register("MarkCommand", typeof(ICommand), typeof(StarRatingControl));
        /// <summary>
        /// Same name as MarkControl's event but a different owner type, so the two are separate
        /// routed events.
        /// </summary>
        public static RoutedEvent EvaStartEvent = EventManager.RegisterRoutedEvent("EvaStartSelectChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StarRatingControl));

        public StarRatingControl()
        {
            InitializeComponent();
            MouseMove += StarRatingControl_MouseMove;
            MouseLeave += StarRatingControl_MouseLeave;
            // Starts at 0.2, which shows one star until a Score or click changes it.
            progress = 0.2;
            SetRating(progress);
            MouseLeftButtonDown += StarRatingControl_MouseLeftButtonDown;  
        }

        void StarRatingControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsMarkModel)
                return;

            Point p = e.GetPosition(this);
            progress = this.CalculatePer(this.RenderSize.Width, p.X);
            SetRating(progress);
            // Example: a click at 55% of the width snaps to 0.6 and raises "3".
            string star = (5 * progress).ToString();
            RoutedEventArgs arg = new RoutedEventArgs(EvaStartEvent, star);
            RaiseEvent(arg);
        }

        void StarRatingControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsMarkModel)
                return;

            SetRating(progress);
        }

        void StarRatingControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsMarkModel)
                return;

            Point p = e.GetPosition(this);
            // The local variable shadows the progress property, so hovering changes only the
            // display and leaves the committed value intact.
            double progress = this.CalculatePer(this.RenderSize.Width, p.X);
            SetRating(progress);
        }

        private void SetRating(double per)
        {
            LightGrad.Offset = per;
            DarkGrad.Offset = per;
        }

        public double progress
        {
            get; set;
        }

        /// <summary>
        /// 计算每个星的比例
        /// </summary>
        /// <param name="width">渲染宽</param>
        /// <param name="pointX">鼠标点击</param>
        /// <returns></returns>
        private double CalculatePer(double width, double pointX)
        {
            // Rounds the pointer fraction up to a fifth. With width 100 and x 45, 0.45 becomes
            // 0.6. Any fraction up to 0.2, including negative ones, gives 0.2, and anything past
            // 0.8 gives 1.
            double result = pointX / width;
            if (result <= 0.2)
            {
                return 0.2;
            }
            else if (result <= 0.4)
            {
                return 0.4;
            }
            else if (result <= 0.6)
            {
                return 0.6;
            }
            else if (result <= 0.8)
            {
                return 0.8;
            }
            else
            {
                return 1;
            }
        }

        public ICommand MarkCommand
        {
            get { return (ICommand)GetValue(MarkCommandProperty); }
            set { SetValue(MarkCommandProperty, value); }
        }

        public event RoutedEventHandler StartSelectChange
        {
            add { AddHandler(EvaStartEvent, value); }
            remove { RemoveHandler(EvaStartEvent, value); }
        }

        public static readonly DependencyProperty ScoreProperty =
            DependencyProperty.Register("Score", typeof(string), typeof(StarRatingControl), new PropertyMetadata(null, OnScoreChanged));

        public string Score
        {
            get { return (string)GetValue(ScoreProperty); }
            set { SetValue(ScoreProperty, value); }
        }

        private static void OnScoreChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = d as StarRatingControl;
            if (o == null) return;

            double tmpDouble;
            // A null or unparsable Score leaves progress unchanged. Parsing uses the current
            // culture, and the result is not clamped, so "10" gives an offset of 2.
            if (double.TryParse(o.Score, out tmpDouble))
            {
                // Unlike clicks, a Score such as "3.5" gives 0.7, so an external score can show a
                // partial star.
                o.progress = tmpDouble / 5;
                o.SetRating(o.progress);
            }
        }

        public static readonly DependencyProperty IsMarkModelProperty =
            DependencyProperty.Register("IsMarkModel", typeof(bool), typeof(StarRatingControl), new PropertyMetadata(false));

        public bool IsMarkModel
        {
            get { return (bool)GetValue(IsMarkModelProperty); }
            set { SetValue(IsMarkModelProperty, value); }
        }
    }
}
