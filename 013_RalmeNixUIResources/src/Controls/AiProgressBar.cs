/*
 * A ProgressBar that shows its Text as a centred label, rebuilt on every value change. At or below
 * Minimum the label goes on the track. Above it, the label goes inside the indicator when the
 * measured text fits its width, and otherwise becomes an extra left-aligned child of the
 * indicator's parent Grid. Loaded builds the label and attaches the ValueChanged handler, Unloaded
 * detaches it, and OnApplyTemplate supplies the two Border parts. An empty Text shows no label
 * once the value is above Minimum.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using MelroRex.LaunchUtils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 描述：AI进度条
    /// </summary>
    [TemplatePart(Name = PART_TrackName, Type = typeof(Border))]
    [TemplatePart(Name = PART_IndicatorName, Type = typeof(Border))]
    public class AiProgressBar : System.Windows.Controls.ProgressBar
    {
        #region 属性
        /// <summary>
        /// No change callback is registered, so changing Text alone does not refresh the label; it
        /// appears on the next value change or load.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextProperty =
            System.Windows.DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(AiProgressBar),
            new PropertyMetadata(""));
        /// <summary>
        /// 进度文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region 构造函数
        static AiProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiProgressBar),
                new FrameworkPropertyMetadata(typeof(AiProgressBar)));
        }

        public AiProgressBar()
        {
            this.Loaded += new RoutedEventHandler(AiProgressBar_Loaded);
            this.Unloaded += new RoutedEventHandler(AiProgressBar_Unloaded);
        }
        
        void AiProgressBar_Unloaded(object sender, RoutedEventArgs e)
        {
            // The ValueChanged handler is removed on unload; Loaded attaches it again when the
            // control is loaded again.
            this.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(AiProgressBar_ValueChanged);
        }
        #endregion

        #region 模板处理

        /// <summary>
        /// Part names the template must use for the track and the indicator Borders.
        /// </summary>
        private const string PART_TrackName = "PART_Track";
        private const string PART_IndicatorName = "PART_Indicator";

        private System.Windows.Controls.Border _borderTrack;
        private System.Windows.Controls.Border _borderIndicator;
        /// <summary>
        /// 控件模板应用
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A missing or non-Border part leaves the field null, and SetTextParent then returns
            // without drawing a label.
            _borderTrack = this.GetTemplateChild(PART_TrackName) as System.Windows.Controls.Border;
            _borderIndicator = this.GetTemplateChild(PART_IndicatorName) as System.Windows.Controls.Border;
        }

        void AiProgressBar_Loaded(object sender, RoutedEventArgs e)
        {
            SetTextParent();
            this.ValueChanged += new RoutedPropertyChangedEventHandler<double>(AiProgressBar_ValueChanged);
        }

        void AiProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                SetTextParent();
            }
            catch (Exception ex)
            {
                // Any exception from the label rebuild is logged with its stack trace instead of
                // leaving this handler.
                Log.Write(Log.LogType.Error, ex.StackTrace, "进度条AiProgressBar_ValueChanged SetTextParent() 异常");
            }
        }
        private void SetTextParent()
        {
            if (null == _borderIndicator || _borderTrack == null)
            {
                return;
            }
            // A new label is built on each call. The previous one is removed first from both
            // Borders and from the Grid.
            AiTextBlock tb = new AiTextBlock();

            tb.Text = this.Text;
            tb.FontSize = this.FontSize;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            _borderIndicator.Child = null;
            _borderTrack.Child = null;
            Grid gridIndicator = _borderIndicator.Parent as Grid;
            // Index 2 is treated as the overflow label added by an earlier call, which relies on
            // the Grid holding two children of its own; removing it keeps at most one overflow
            // label.
            if (gridIndicator.Children.Count > 2)
                gridIndicator.Children.RemoveAt(2);
            // At or below Minimum the label goes on the track in dark #333 text.
            if (this.Value <= this.Minimum)
            {
                tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333"));
                _borderTrack.Child = tb;
                return;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                // The text width is measured with GDI+ Graphics.MeasureString on a temporary
                // WinForms Label, with FontSize passed as the font's em size. The using blocks
                // dispose the label, the Graphics object and the font.
                System.Drawing.SizeF sizef;
                using (System.Windows.Forms.Label label = new System.Windows.Forms.Label())
                using (System.Drawing.Graphics gr = label.CreateGraphics())
                using (System.Drawing.Font font = new System.Drawing.Font("微软微黑,雅黑,Microsoft Yahei,Arial,SimSun,宋体,Yahei,Segoe UI,Segoe UI Light", (float)this.FontSize, System.Drawing.FontStyle.Regular))
                {
                    sizef = gr.MeasureString(Text, font);
                }

                // The measured width is compared with the indicator's current ActualWidth. For
                // example, text 60 wide goes to the Grid when the indicator is 40 wide, but stays
                // inside the indicator when it is 80 wide.
                if (sizef.Width > _borderIndicator.ActualWidth)
                {
                    if (gridIndicator != null)
                    {
                        tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff"));
                        tb.HorizontalAlignment = HorizontalAlignment.Left;
                        gridIndicator.Children.Add(tb);
                    }

                }
                else
                {
                    // Text that fits is drawn in white inside the indicator, centred.
                    tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff"));
                    _borderIndicator.Child = tb;
                }
            }
        }
        #endregion
    }
}
