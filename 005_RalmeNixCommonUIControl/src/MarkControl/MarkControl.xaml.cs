/*
 * Builds a row of stars in code inside StartContentPancel. On Loaded, SetStyle picks a
 * gray/selected style pair from BaseStyle, then Count stars are created and the first
 * SelectStarCount of them get the selected style. Hovering restyles stars up to the hovered one;
 * leaving restores the committed selection through setStar. A left click stores the star's number
 * in SelectStarCount and raises the bubbling EvaStartEvent. Count and SelectStarCount are strings
 * passed to int.Parse wherever used, so non-numeric text throws FormatException.
 */
namespace RalmeNix.CommonUIControl.MarkControl
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>MarkControl.xaml 的交互逻辑</summary>
    public partial class MarkControl
    {
        /// <summary>
        /// 星星数量
        /// </summary>
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(string), typeof(MarkControl), new PropertyMetadata("5"));

        /// <summary>
        /// Default "5". The setter only restyles stars that already exist; how many stars are built
        /// is decided when Loaded runs.
        /// </summary>
        public string Count
        {
            get { return (string)GetValue(CountProperty); }
            set
            {
                SetValue(CountProperty, value);
                setStar();
            }
        }

        /// <summary>
        /// 选择的星数
        /// </summary>
        public static readonly DependencyProperty SelectStarCountProperty =
            DependencyProperty.Register("SelectStarCount", typeof(string), typeof(MarkControl), new PropertyMetadata("2"));

        /// <summary>
        /// The setter discards values above Count: with Count "5", setting "6" keeps the previous
        /// value. There is no lower bound, so "0" leaves every star gray.
        /// </summary>
        public string SelectStarCount
        {
            get { return (string)GetValue(SelectStarCountProperty); }
            set
            {
                if (int.Parse(value) > int.Parse(Count))
                    return;

                SetValue(SelectStarCountProperty, value);
                setStar();
            }
        }

        /// <summary>
        /// 是否可操作
        /// </summary>
        public static readonly DependencyProperty IsCanUseProperty =
            DependencyProperty.Register("IsCanUse", typeof(bool), typeof(MarkControl), new PropertyMetadata(true));

        /// <summary>
        /// When false, hover and click handlers do nothing, so the rating is display-only.
        /// </summary>
        public bool IsCanUse
        {
            get { return (bool)GetValue(IsCanUseProperty); }
            set
            {
                SetValue(IsCanUseProperty, value);
            }
        }

        /// <summary>
        /// 样式
        /// </summary>
        public static readonly DependencyProperty BaseStyleProperty =
            DependencyProperty.Register("BaseStyle", typeof(string), typeof(MarkControl), new PropertyMetadata(""));

        /// <summary>
        /// SetStyle maps "Small" and "Normal" to their style pairs, and any other value, including
        /// the default "", falls back to the small pair. Separately, Loaded builds TextBox stars
        /// when BaseStyle is "" and TextBlock stars otherwise.
        /// </summary>
        public string BaseStyle
        {
            get { return (string)GetValue(BaseStyleProperty); }
            set
            {
                SetValue(BaseStyleProperty, value);
            }
        }

        /// <summary>
        /// Filled by SetStyle on each Loaded, so a style assigned through GrayStyle or
        /// SelectedStyle beforehand is overwritten there.
        /// </summary>
        private Style _grayStyle;

        public Style GrayStyle
        {
            get { return _grayStyle; }
            set { _grayStyle = value; }
        }

        private Style _selectedStyle;

        public Style SelectedStyle
        {
            get { return _selectedStyle; }
            set { _selectedStyle = value; }
        }

        public MarkControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MarkControl_Loaded);
        }

        void MarkControl_Loaded(object sender, RoutedEventArgs e)
        {
            //no init,return
            if (SelectStarCount == null)
                return;

            SetStyle();
            // Clearing first keeps a repeated Loaded event from appending a second set of stars.
            StartContentPancel.Children.Clear();

            // Stars are numbered from 1 to Count. Example: Count "5" and SelectStarCount "2" give
            // stars 1 and 2 selected and stars 3 to 5 gray.
            for (int i = 1; i <= int.Parse(Count); i++)
            {

                if (BaseStyle == "")
                {
                    if (i <= int.Parse(SelectStarCount))
                        StartContentPancel.Children.Add(BuildSingleSmallStar(i, _selectedStyle));
                    else
                    {
                        StartContentPancel.Children.Add(BuildSingleSmallStar(i, _grayStyle));
                    }
                }
                else
                {
                    if (i <= int.Parse(SelectStarCount))
                        StartContentPancel.Children.Add(BuildSingleStar(i, _selectedStyle));
                    else
                    {
                        StartContentPancel.Children.Add(BuildSingleStar(i, _grayStyle));
                    }
                }
            }
        }

        /// <summary>
        /// 产生单个星
        /// </summary>
        /// <param name="value">tag,记录值</param>
        /// <param name="style">样式</param>
        /// <returns></returns>
        TextBlock BuildSingleStar(int value, Style style)
        {
            TextBlock tbStar = new TextBlock();
            tbStar.Style = style;
            tbStar.MouseEnter += new MouseEventHandler(tbStart_MouseEnter);
            tbStar.MouseLeftButtonDown += new MouseButtonEventHandler(tbStart_MouseLeftButtonDown);
            tbStar.MouseLeave += new MouseEventHandler(tbStart_MouseLeave);
            // Tag holds the 1-based star number that the click and hover handlers parse back.
            tbStar.Tag = value;
            return tbStar;
        }

        /// <summary>
        /// Same wiring as BuildSingleStar, but it produces a TextBox; Loaded uses it when BaseStyle
        /// is "".
        /// </summary>
        TextBox BuildSingleSmallStar(int value, Style style)
        {
            TextBox tbStar = new TextBox();
            tbStar.Style = style;
            tbStar.MouseEnter += new MouseEventHandler(tbStart_MouseEnter);
            tbStar.MouseLeftButtonDown += new MouseButtonEventHandler(tbStart_MouseLeftButtonDown);
            tbStar.MouseLeave += new MouseEventHandler(tbStart_MouseLeave);
            tbStar.Tag = value;
            return tbStar;
        }

        void tbStart_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reapplies the committed SelectStarCount styling, undoing any hover preview.
            if (IsCanUse)
            {
                for (int i = 0; i < int.Parse(Count); i++)
                {
                    setStar();
                }
            }
        }

        /// <summary>
        /// 星星的选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tbStart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast accepts either star element type; a sender that is not a star is ignored
            // with no event raised.
            if (IsCanUse && BaseStyle != "Small")
            {
                var obj = sender as FrameworkElement;
                if (obj != null)
                {
                    // Assigning SelectStarCount restyles the row through its setter. The star
                    // number, as a string, is passed as the RoutedEventArgs source for handlers to
                    // read.
                    string star = obj.Tag.ToString();
                    SelectStarCount = star;
                    var arg = new RoutedEventArgs(EvaStartEvent, star);
                    RaiseEvent(arg);
                }
            }
            else if (IsCanUse && BaseStyle == "Small")
            {
                var obj = sender as FrameworkElement;
                if (obj != null)
                {
                    string star = obj.Tag.ToString();
                    SelectStarCount = star;
                    var arg = new RoutedEventArgs(EvaStartEvent, star);
                    RaiseEvent(arg);
                }
            }
        }

        void tbStart_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsCanUse)
            {
                var obj = sender as TextBlock;
                if (obj != null)
                {
                    // Preview only, nothing is stored. Hovering star 3 of 5 styles indexes 0 to 2
                    // as selected and 3 to 4 as gray. Only TextBlock senders and children are
                    // handled.
                    int currentStar = int.Parse(obj.Tag.ToString());
                    // Bounding by both Count and the panel's child count keeps the index inside
                    // the panel when Count exceeds the stars built.
                    for (int i = 0; i < int.Parse(Count) && i < StartContentPancel.Children.Count; i++)
                    {
                        if (i < currentStar)
                        {
                            var tb = StartContentPancel.Children[i] as TextBlock;
                            if(tb != null)tb.Style = _selectedStyle;
                        }
                        else
                        {
                            var tb = StartContentPancel.Children[i] as TextBlock;
                            if(tb != null)tb.Style = _grayStyle;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 设置星星
        /// </summary>
        void setStar()
        {
            // Stars are restyled whatever element type they were built as; only stars already
            // built are touched.
            for (int i = 0; i < int.Parse(Count) && i < StartContentPancel.Children.Count; i++)
            {
                if (IsCanUse)
                {
                    // i is zero-based while SelectStarCount counts stars, so "2" selects indexes 0
                    // and 1.
                    if (i < int.Parse(SelectStarCount))
                    {
                        var tb = StartContentPancel.Children[i] as FrameworkElement;
                        if(tb != null)tb.Style = _selectedStyle;
                    }
                    else
                    {
                        var tb = StartContentPancel.Children[i] as FrameworkElement;
                        if(tb != null)tb.Style = _grayStyle;
                    }
                }
                else
                {
                    if (i < int.Parse(SelectStarCount))
                    {
                        var tb = StartContentPancel.Children[i] as FrameworkElement;
                        if (tb != null) tb.Style = _selectedStyle;
                    }
                    else
                    {
                        var tb = StartContentPancel.Children[i] as FrameworkElement;
                        if (tb != null) tb.Style = _grayStyle;
                    }
                }
            }
        }

        void SetStyle()
        {
            // FindResource searches this control's resources and then upward, and throws if a key
            // is not found.
            switch (BaseStyle)
            {
                case "Small":
                    _grayStyle = FindResource("smallStar0") as Style;
                    _selectedStyle = FindResource("smallStar1") as Style;
                    break;
                case "Normal":
                    _grayStyle = FindResource("star0") as Style;
                    _selectedStyle = FindResource("star1") as Style;
                    break;
                default:
                    _grayStyle = FindResource("smallStar0") as Style;
                    _selectedStyle = FindResource("smallStar1") as Style;
                    break;
            }
        }

        /// <summary>
        /// 评价改变事件
        /// </summary>
        public event RoutedEventHandler StartSelectChange
        {
            add { AddHandler(EvaStartEvent, value); }
            remove { RemoveHandler(EvaStartEvent, value); }
        }
        /// <summary>
        /// Bubbling, so ancestors of the control can handle the selection. StartSelectChange is the
        /// CLR wrapper for this event.
        /// </summary>
        public static RoutedEvent EvaStartEvent = EventManager.RegisterRoutedEvent("EvaStartSelectChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MarkControl));
    }
}
