/*
 * Drives a custom seek bar made of a background bar, a foreground fill, a round thumb and a
 * floating time tip, all placed on canvases. Value maps to a fill width of Value × background
 * width / MaxValue, and changes to Value are shown through a short storyboard. A press on the bar
 * installs a low-level Windows mouse hook, so dragging keeps working outside the control until the
 * button is released and the hook is removed. Drag progress is tracked in the static ButtonState,
 * which every instance shares. Every design-space size passes through AudioVideoSliderHelper,
 * which scales it by the ratio of the current screen size to the default screen size.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.Aiplayer.View {
    /// <summary>
    /// AudioVideoSlider.xaml 的交互逻辑
    /// </summary>
    public partial class AudioVideoSlider : UserControl {
        #region pub 

        #region 依赖属性
        //备注：依赖属性是一种可以从本地赋属性的方法，可以让其 具备更多的功能，
        //但是这个方法开销比较大，与只读属性相比以及计量属性相比开销比较大。
        //依赖属性需要用静态的，只读的

        /// <summary>
        /// 鼠标没有焦点的时候滚动条的高度
        /// </summary>
        public int LostFocusHeight {
            get { return (int)GetValue(LostFocusHeightProperty); }
            set { SetValue(LostFocusHeightProperty, value); }
        }

        /// <summary>
        /// Writes the new value back through the same property; WPF does not call the callback
        /// again for an unchanged value, so this does not recurse.
        /// </summary>
        public static void LostFocusHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            (obj as AudioVideoSlider).LostFocusHeight = (int)args.NewValue;
        }

        /// <summary>
        /// 鼠标有焦点的状态下的高度
        /// </summary>
        public int GotFocusHeight {
            get { return (int)GetValue(GotFocusHeightProperty); }
            set { SetValue(GotFocusHeightProperty, value); }
        }

        public static void GotFocusHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            (obj as AudioVideoSlider).GotFocusHeight = (int)args.NewValue;
        }

        /// <summary>
        /// thumb的半径
        /// </summary>
        public int ThumbRadius {
            get { return (int)GetValue(ThumbRadiusProperty); }
            set { SetValue(ThumbRadiusProperty, value); }
        }

        public static void ThumbRadiusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            (obj as AudioVideoSlider).ThumbRadius = (int)args.NewValue;
        }

        /// <summary>
        /// 滚动条的最大值
        /// </summary>
        public double MaxValue {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static void MaxValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            (obj as AudioVideoSlider).MaxValue = (double)args.NewValue;
        }

        /// <summary>
        /// 滚动条的值
        /// </summary>
        public double Value {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Runs on every write to Value, including writes made from inside this callback, and turns
        /// the value into a fill width and thumb position.
        /// </summary>
        public static void ValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            try {
                AudioVideoSlider temp = obj as AudioVideoSlider;
                // Leaves the value unchanged on screen until the three images have a Canvas.Left
                // and a measured width, because the pixel arithmetic below would otherwise give
                // NaN.
                if (double.IsNaN(Canvas.GetLeft(temp.ImagePostionThumb))) return;
                if (double.IsNaN(temp.ImagePostionThumb.ActualWidth)) return;
                if (double.IsNaN(Canvas.GetLeft(temp.ImagePostionBackground))) return;
                if (double.IsNaN(temp.ImagePostionBackground.ActualWidth)) return;
                if (double.IsNaN(Canvas.GetLeft(temp.ImagePostionForeground))) return;
                if (double.IsNaN(temp.ImagePostionForeground.ActualWidth)) return;
                // A value at or above MaxValue is pulled back to MaxValue - 0.5 (100 becomes 99.5
                // at the default maximum). That write re-enters this callback once with the
                // smaller value.
                if ((double)args.NewValue < temp.MaxValue)
                    temp.Value = (double)args.NewValue;
                else
                    temp.Value = temp.MaxValue - 0.5;
                double width = temp.ImagePostionBackground.Width;
                double left = 1.0;
                if (!double.IsNaN(width)) {
                    // Proportional mapping, for example Value 30, MaxValue 100, width 500 gives a
                    // left of 150; with MaxValue 0 the result is infinite or NaN, and InstantMove
                    // rejects it.
                    left = (((temp.Value ) * temp.ImagePostionBackground.Width) / (temp.MaxValue ));
                    temp.InstantMove(temp.ImagePostionForeground, 
                        temp.ImagePostionThumb, left, Delay);
                }
            } catch (Exception e) {
                Log.Write(Log.LogType.Error, e.StackTrace);
            }
        }
        /// <summary>
        /// 滚动条值的Tips 是否显示
        /// </summary>
        public bool ShowTips {
            get { return (bool)GetValue(ShowTipsProperty); }
            set { SetValue(ShowTipsProperty, value); }
        }

        /// <summary>
        /// Uses DefaultGotFocusHeight as its default; both constants are 14, so the unfocused
        /// default is also 14.
        /// </summary>
        public static readonly DependencyProperty LostFocusHeightProperty =
            DependencyProperty.Register("LostFocusHeight", typeof(int), typeof(AudioVideoSlider),
                                        new PropertyMetadata(DefaultGotFocusHeight, LostFocusHeightPropertyChanged));

        public static readonly DependencyProperty GotFocusHeightProperty =
            DependencyProperty.Register("GotFocusHeight", typeof(int), typeof(AudioVideoSlider),
                                        new PropertyMetadata(DefaultGotFocusHeight, GotFocusHeightPropertyChanged));

        public static readonly DependencyProperty ThumbRadiusProperty =
            DependencyProperty.Register("ThumbRadius", typeof(int), typeof(AudioVideoSlider),
                                        new PropertyMetadata(DefaultThumbRadius, ThumbRadiusPropertyChanged));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(AudioVideoSlider),
                                        new PropertyMetadata(DefaultMaxValue, MaxValuePropertyChanged));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double),
                                        typeof(AudioVideoSlider),
                                        new PropertyMetadata(DefaultValue, ValuePropertyChanged));

        public static readonly DependencyProperty ShowTipsProperty =
            DependencyProperty.Register("ShowTips", typeof(bool),
                                        typeof(AudioVideoSlider),
                                        new PropertyMetadata(true));
        #endregion

        /// <summary>
        /// Raised directly on this control, not bubbled, with
        /// RoutedPropertyChangedEventArgs&lt;double&gt; carrying the old and new Value, after each
        /// drag or click changes the position.
        /// </summary>
        public event RoutedEventHandler ValueChange
        {
            add { AddHandler(ValueChangeEvent, value); }
            remove { RemoveHandler(ValueChangeEvent, value); }
        }

        public static readonly RoutedEvent ValueChangeEvent =
            EventManager.RegisterRoutedEvent("ValueChangeEvent", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<double>), typeof(AudioVideoSlider));
        #endregion

        #region end

        //常量

        private const int DefaultLostFocusHeight = 14;
        /// <summary>
        /// All sizes here are in design units that pass through AudioVideoSliderHelper scaling
        /// before use.
        /// </summary>
        private const int DefaultGotFocusHeight = 14;
        private const int DefaultThumbRadius = 17;
        private const double DefaultMaxValue = 100.0;
        private const double DefaultValue = 0.0;

        #endregion

        #region 私有属性

        private const double SliderLeft = 0.0;
        /// <summary>
        /// The storyboard that is animating now; drag handlers stop it before they write Value, so
        /// an animation in progress does not overwrite the drag.
        /// </summary>
        private Storyboard _story;
        /// <summary>
        /// Animation length in milliseconds for InstantMove, so a jump shows up almost at once.
        /// </summary>
        private const double Delay = 1.0d;
        /// <summary>
        /// Also used as the horizontal offset that puts the tip to the left of the pointer.
        /// </summary>
        private const double TipsHeight = 30.0;
        private const double TipsWidth = 60.0;
        /// <summary>
        /// Gate for drag updates: InstantMove clears it and the storyboard's Completed handler sets
        /// it again. Drag moves therefore change Value at most once per finished jump animation.
        /// </summary>
        private bool _doubleAnimation = true;
        /// <summary>
        /// When this equals MediaStatus.Running, each finished jump continues with Move, which
        /// animates the bar toward its end.
        /// </summary>
        public MediaStatus CurrentStatus;

        #endregion
        /// <summary>
        /// 我是鼠标钩子
        /// </summary>
        /// <param name="nCode"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam) {
            // A negative nCode must go straight to the next hook without processing.
            // Left-button-up ends a drag, and any move refreshes the tip and drag position.
            if (nCode >= 0 && User32ImportUtils.WM_LBUTTONUP == (int)wParam) {
                GlobalOnMouseUp(null, null);
            }

            if (nCode >= 0 && User32ImportUtils.WM_MOUSEMOVE == (int)wParam) {
                GlobalOnMouseMove(null, null);
            }

            // Passes every message on, so other hooks and applications still get the mouse input.
            return User32ImportUtils.CallNextHookEx(_hookId, nCode, wParam, lParam);
        }

        private bool _isRegisterGlobalMouse;
        /// <summary>
        /// Holds the hook delegate in a field so the garbage collector keeps it alive while native
        /// code can still call it.
        /// </summary>
        private User32ImportUtils.LowLevelMouseProc _proc ;

        //全局钩子用
        /// <summary>
        /// 没有成功触发的情况下，信息会配置成０不解释这个信息，所以要触发钩子，全局钩子的时候使用的方法。
        /// 这个方法线程依赖性强 善待这个方法吧
        /// </summary>
        /// <param name="proc">　通过正常渠道获取的那个初始化什么方法</param>
        /// <returns></returns>
        private IntPtr SetHook(User32ImportUtils.LowLevelMouseProc proc) {
            // Installs HookCallback (stored in _proc) as a low-level mouse hook for all threads
            // (thread id 0), under the module handle of the current process's main module; it
            // returns zero on failure.
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule) {
                _proc = HookCallback;
                return User32ImportUtils.SetWindowsHookEx((int)User32ImportUtils.HookType.WH_MOUSE_LL,
                                      _proc, Kernel32ImportUtils.GetModuleHandle(curModule.ModuleName), 0);
            }
        }

        // Private Fields
        private IntPtr _hookId = IntPtr.Zero;

        /// <summary>
        /// the constructor of this class
        /// </summary>
        public AudioVideoSlider()
        {
            // Before layout ActualWidth is usually 0; SizeChanged and SliderCanvas Loaded set the
            // background width again once real sizes exist.
            InitializeComponent();
            ImagePostionBackground.Width = this.ActualWidth;
            _isRegisterGlobalMouse = false;
        }

        #region 不爽想要扔掉的东西－－－
        /// <summary>
        /// 现在已经没有用了
        /// </summary>
        public void Start() {
        }
        #endregion



        /// <summary>
        /// 鼠标进入不同状态改变样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderCanvas_OnMouseEnter(object sender, MouseEventArgs e) {
            // Hover grows both bars to GotFocusHeight and shows the tip only when ShowTips is
            // true.
            ImagePostionThumb.Visibility = Visibility.Visible;
            AudioVideoSliderHelper.LayoutElementHeight(GotFocusHeight, ImagePostionBackground);
            AudioVideoSliderHelper.LayoutElementHeight(GotFocusHeight, ImagePostionForeground);
            //鼠标进入操作中框的时候，将会显示title
            if (ShowTips)
                TipsCanvas.Visibility = Visibility.Visible;
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 鼠标移出不同状态改变样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderCanvas_OnMouseLeave(object sender, MouseEventArgs e) {
            // While a drag is running, the control keeps its expanded look so it does not collapse
            // under the pointer; the hand cursor also stays while the global hook is installed.
            if (ButtonState.State == ButtonState.States.None)
            {
                ImagePostionThumb.Visibility = Visibility.Visible;
                AudioVideoSliderHelper.LayoutElementHeight(LostFocusHeight, ImagePostionBackground);
                AudioVideoSliderHelper.LayoutElementHeight(LostFocusHeight, ImagePostionForeground);
                TipsCanvas.Visibility = Visibility.Hidden;
                if(!_isRegisterGlobalMouse)
                    this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 鼠标在上面移动的时候的用户操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderCanvas_OnMouseMove(object sender, MouseEventArgs e) {
            // While the hook is installed, GlobalOnMouseMove handles movement, so this handler
            // would only repeat that work.
            if(_isRegisterGlobalMouse) return;
            // X of the pointer on the bar; SliderLeft is 0, so this is simply the canvas X.
            double otain = e.GetPosition(SliderCanvas).X - AudioVideoSliderHelper.TransValueFromWidth(SliderLeft);
            double endw = ImagePostionBackground.Width;
            // If the background width was never set, it is set from ActualWidth here so the
            // division below has a real width.
            if (double.IsNaN(endw))
            {
                ImagePostionBackground.Width = this.ActualWidth;
                endw = this.ActualWidth;
            }

            // The tip follows the pointer and shows the time under it, with MaxValue read as
            // seconds: MaxValue 100, width 500 and X 250 give 50 seconds.
            if (ButtonState.State == ButtonState.States.None || ButtonState.State == ButtonState.States.Down ||
             ButtonState.State == ButtonState.States.Move) {
                AudioVideoSliderHelper.LayoutElementX(otain - TipsHeight, TipsCanvas);
                //格式化
                double time = MaxValue * otain / endw;
                if (time >= 0 && time <= MaxValue && MaxValue >=0){
                    string video = TimeUtils.TimeToString(TimeSpan.FromSeconds(time));
                    TipsTextBlock.Text = video;
                }
            }

            // The drag path only runs when no hook is installed; each accepted move turns a Down
            // into a Move.
            if (ButtonState.State == ButtonState.States.Down || ButtonState.State == ButtonState.States.Move) {//如果state是down并且滚动条是拖动状态的时候
                if (_doubleAnimation)
                {
                    if (_story != null) {
                        _story.Stop();
                    }
                    var oldValue = Value;
                    // This write fires ValuePropertyChanged, which starts InstantMove and clears
                    // _doubleAnimation until that animation ends.
                    Value = MaxValue * otain / endw;
                    var routeValue = new RoutedPropertyChangedEventArgs<double>(oldValue, Value, ValueChangeEvent);
                    RaiseEvent(routeValue);
                }
                ButtonState.State = ButtonState.States.Move;
            }
        }

        #region 空白

        /// <summary>
        /// 滚动条画布的鼠标按下的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderCanvas_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Only a press from the idle state starts a drag, so a second press during a drag is
            // ignored.
            if (ButtonState.State == ButtonState.States.None) {
                this.Cursor = Cursors.Hand;
                // Throws NullReferenceException if the hook cannot be installed, and the state
                // then stays None.
                SetGlobalMouse();
                ButtonState.State = ButtonState.States.Down;
                if (_story != null) {
                    _story.Stop();
                }
                var otain = e.GetPosition(SliderCanvas).X - AudioVideoSliderHelper.TransValueFromWidth(SliderLeft);
                var oldValue = Value;
                // Jumps straight to the clicked spot; a background width of NaN or 0 gives NaN or
                // infinity, and InstantMove then rejects it.
                Value = MaxValue * otain / ImagePostionBackground.Width;
                var routValue = new RoutedPropertyChangedEventArgs<double>(oldValue, Value, ValueChangeEvent);
                RaiseEvent(routValue);
            }
        }

        /// <summary>
        /// 全屏的鼠标按下状态监视
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlobalOnMouseUp(object sender, MouseButtonEventArgs e) {
            // Only a press that started on this slider, recorded as Down or Move, is finished
            // here; the hook is removed in every case.
            if (ButtonState.States.Move == ButtonState.State || ButtonState.States.Down == ButtonState.State) {
                ButtonState.State = ButtonState.States.Up;
                // Capturing around GetPosition lets the pointer position be read relative to
                // SliderCanvas even when the pointer is outside the control.
                Mouse.Capture(SliderCanvas);
                var point = Mouse.GetPosition(SliderCanvas);
                Mouse.Capture(null);
                // If the button is released outside the bar, the control goes back to its
                // collapsed look, because no MouseLeave will arrive for a pointer that has already
                // left.
                if (point.Y < 0 || point.Y >= SliderCanvas.ActualHeight ||
                    point.X < 0 || point.X > SliderCanvas.ActualWidth) {
                    Cursor = Cursors.Arrow;
                    ImagePostionThumb.Visibility = Visibility.Visible;
                    AudioVideoSliderHelper.LayoutElementHeight(LostFocusHeight, ImagePostionBackground);
                    AudioVideoSliderHelper.LayoutElementHeight(LostFocusHeight, ImagePostionForeground);
                    TipsCanvas.Visibility = Visibility.Hidden;
                    // Also holds back drag updates until the next InstantMove finishes and sets
                    // the flag again.
                    _doubleAnimation = false;
                }

                // The Up state is only passed through; the shared state always ends at None.
                ButtonState.State = ButtonState.States.None;
                Console.WriteLine("none");
            }
            // Called on every hooked button release, even ones unrelated to this slider, so any
            // release removes the hook.
            FreeGlobalMouse();
        }

        /// <summary>
        /// 鼠标在全屏状态下的移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GlobalOnMouseMove(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Called from the hook with null arguments, so the position is read from Mouse under a
            // short capture and not from event args.
            Mouse.Capture(SliderCanvas);
            Point point = Mouse.GetPosition(SliderCanvas);
            Mouse.Capture(null);

            double otain = point.X - AudioVideoSliderHelper.TransValueFromWidth(SliderLeft);
            // The tip updates when hovering inside the canvas while idle, or during a drag while X
            // stays within the bar width, whatever the vertical position.
            if ((point.Y >= 0 && point.Y < SliderCanvas.ActualHeight &&
                 point.X >= 0 && point.X <= SliderCanvas.ActualWidth && ButtonState.State == ButtonState.States.None) ||
                ((ButtonState.State == ButtonState.States.Down || ButtonState.State == ButtonState.States.Move) &&
                 (point.X >= 0 && point.X <= SliderCanvas.ActualWidth))) {
                AudioVideoSliderHelper.LayoutElementX(otain - TipsHeight, TipsCanvas);
                //格式化
                double time = MaxValue * otain / ImagePostionBackground.Width;
                if (time >= 0 && time <= MaxValue && MaxValue >= 0)
                    {
                    string video = TimeUtils.TimeToString(TimeSpan.FromSeconds(time));
                    TipsTextBlock.Text = video;
                }
            }
            // A Down always updates Value, but a Move only does so while X is within the bar, so
            // dragging past either end freezes the position.
            if (ButtonState.State == ButtonState.States.Down || (ButtonState.State == ButtonState.States.Move && point.X >= 0 && point.X <= SliderCanvas.ActualWidth)) {
                if (_doubleAnimation)
                {
                    if (_story != null)
                    {
                        _story.Stop();
                    }
                    var oldValue = Value;
                    Value = MaxValue * otain / ImagePostionBackground.Width;
                    var routValue = new RoutedPropertyChangedEventArgs<double>(oldValue, Value, ValueChangeEvent);
                    RaiseEvent(routValue);
                }
                ButtonState.State = ButtonState.States.Move;
            }
        }

        /// <summary>
        /// 主控件加载的时候就是滚动条的这么些样子的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainCanvas_OnLoaded(object sender, RoutedEventArgs e) {
            // Lays out in design units: both bars start at (0,0) with the control's Width and the
            // unfocused height, and the hit canvas is 1.5 × GotFocusHeight tall (21 by default).
            AudioVideoSliderHelper.LayoutElement(SliderLeft, 0.0, Width, LostFocusHeight, ImagePostionBackground);
            AudioVideoSliderHelper.LayoutElement(SliderLeft, 0.0, Width, LostFocusHeight, ImagePostionForeground);
            AudioVideoSliderHelper.LayoutElement(SliderLeft, 0.0, Width, GotFocusHeight*1.5, SliderCanvas);
            // The fill starts empty, showing position 0.
            ImagePostionForeground.Width = 0.0;
            // Thumb is 2 × ThumbRadius square (34 by default), and its top is -(17 - 14/2) = -10
            // with integer division, so it sits centered over the focused bar height.
            AudioVideoSliderHelper.LayoutElement(-10, -(ThumbRadius - (GotFocusHeight / 2)), ThumbRadius * 2, ThumbRadius * 2, ImagePostionThumb);
            // The tip sits above the bar; its rectangle is moved 3 units further up inside it.
            AudioVideoSliderHelper.LayoutElement(-30.0, -30.0, TipsWidth, TipsHeight, TipsCanvas);
            AudioVideoSliderHelper.LayoutElement(0.0, -3.0 , TipsWidth, TipsHeight, TipsCanvasRectangle);
        }

        /// <summary>
        /// 瞬间移动到指定的位置
        /// </summary>
        ///<param name="elem1">绑定对象一个</param>
        ///<param name="elem2">绑定对象二个</param>
        ///<param name="to">到的左侧位置的左侧位置</param>
        ///<param name="time">滚动条的时间</param>
        private void InstantMove(FrameworkElement elem1,
                                 FrameworkElement elem2, double to,
                                 double time) {
            try {
                // Targets outside 0 to background width, or NaN, are dropped, which also filters
                // out the results of dividing by a zero MaxValue or width.
                if (to < 0 || to > ImagePostionBackground.Width || double.IsNaN(to))
                    return;
                // Cleared before the animation starts, so drag handlers skip their Value writes
                // until Completed runs.
                _doubleAnimation = false;
                _story = new Storyboard();
                var da = new DoubleAnimation(to,
                                                        new Duration(TimeSpan.FromMilliseconds(time)),
                                                        FillBehavior.Stop);
                Storyboard.SetTarget(da, elem1);
                Storyboard.SetTargetProperty(da, new PropertyPath(FrameworkElement.WidthProperty));
                // The thumb's left edge is placed one scaled radius before the fill end so that
                // its center sits on the fill edge: 150 - 17 = 133 at default scale.
                var da1 = new DoubleAnimation(to + AudioVideoSliderHelper.TransValueFromWidth(-1.0 * ThumbRadius),
                                                         new Duration(TimeSpan.FromMilliseconds(time)),
                                                         FillBehavior.Stop);
                Storyboard.SetTarget(da1, elem2);
                Storyboard.SetTargetProperty(da1, new PropertyPath(Canvas.LeftProperty));
                // With FillBehavior.Stop, each property goes back to its base value when the
                // animation ends, so Completed must set the final width and left as local values.
                _story.FillBehavior = FillBehavior.Stop;
                _story.Children.Add(da);
                _story.Children.Add(da1);
                // Only a storyboard that ends naturally runs this; one stopped by a drag does not,
                // and the flag stays false until a later jump completes.
                _story.Completed += delegate {
                    _doubleAnimation = true;
                    elem1.Width = to;
                    Canvas.SetLeft(elem2, to + AudioVideoSliderHelper.TransValueFromWidth(-1.0 * ThumbRadius));
                    // When media is running, playback continues by starting Move from the new
                    // position.
                    if (CurrentStatus==MediaStatus.Running) {
                        Move(ImagePostionForeground, ImagePostionThumb);
                    }
                };
                _story.Begin();
            }
            catch (Exception e) {
                Log.Write(Log.LogType.Error, e.StackTrace);
            }
        }

        /// <summary>
        ///具体移动的方法 
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="elem2"></param>
        private void Move(FrameworkElement elem, FrameworkElement elem2) {
            try {
                // With MaxValue at 0 or below, nothing animates.
                if (MaxValue > 0) {
                    _story = new Storyboard();
                    // Grows the fill to the full background width over MaxValue milliseconds (100
                    // ms at the default), starting from wherever the fill is now.
                    var da = new DoubleAnimation(ImagePostionBackground.Width,
                                                            new Duration(TimeSpan.FromMilliseconds(MaxValue)),
                                                            FillBehavior.Stop);
                    Storyboard.SetTarget(da, elem);
                    Storyboard.SetTargetProperty(da, new PropertyPath(FrameworkElement.WidthProperty));
                    var da1 = new DoubleAnimation(ImagePostionBackground.Width + AudioVideoSliderHelper.TransValueFromWidth(-1.0 * ThumbRadius),
                                                             new Duration(TimeSpan.FromMilliseconds(MaxValue)),
                                                             FillBehavior.Stop);
                    Storyboard.SetTarget(da1, elem2);
                    Storyboard.SetTargetProperty(da1, new PropertyPath(Canvas.LeftProperty));
                    _story.FillBehavior = FillBehavior.Stop;
                    _story.Children.Add(da);
                    _story.Children.Add(da1);
                    // As in InstantMove, the end values are set as local values because the
                    // animations stop and release their values. This handler leaves
                    // _doubleAnimation alone.
                    _story.Completed += delegate {
                        elem.Width = ImagePostionBackground.Width;
                        Canvas.SetLeft(elem2, ImagePostionBackground.Width + AudioVideoSliderHelper.TransValueFromWidth(-1.0 * ThumbRadius));
                    };
                    _story.Begin();
                }
            }
            catch (Exception e) {
                Log.Write(Log.LogType.Error, e.StackTrace);
            }
        }
        #endregion


        public void SetGlobalMouse()
        {
            // Installs at most one hook per control; further calls while a hook exists do nothing.
            if (IntPtr.Zero == _hookId)
            {
                _hookId = SetHook(_proc);
                if (IntPtr.Zero == _hookId)
                {
                    // A zero handle from SetHook means installation failed; the registration flag
                    // is left false.
                    throw new NullReferenceException("GlobalMouse");
                }
                _isRegisterGlobalMouse = true;
            }
        }

        /// <summary>
        /// Safe to call again: once the handle is zero it does nothing. Dropping _proc after
        /// unhooking lets the delegate be collected.
        /// </summary>
        public void FreeGlobalMouse() {
            if (IntPtr.Zero != _hookId) {
                User32ImportUtils.UnhookWindowsHookEx(_hookId);
                _hookId = IntPtr.Zero;
                _proc = null;
                _isRegisterGlobalMouse = false;
            }
        }

        /// <summary>
        /// Keeps the background width equal to the control width, so the Value-to-pixel ratio and
        /// the time shown in the tip follow resizes.
        /// </summary>
        private void AudioVideoSlider_OnSizeChanged(object sender, SizeChangedEventArgs e) {
            ImagePostionBackground.Width = ActualWidth;
        }

        private void SliderCanvas_OnLoaded(object sender, RoutedEventArgs e) {
            ImagePostionBackground.Width = ActualWidth;
        }
    }

    /// <summary>
    /// Drag state shared by every slider through a static field, not one per control. A press sets
    /// Down, movement sets Move, and release passes through Up and settles at None.
    /// </summary>
    public static class ButtonState {
        public enum States {
            None,
            Up,
            Down,
            Leave,
            Move
        }

        public static States State;
    }

    /// <summary>
    /// Scales design-space numbers by current screen size divided by default screen size; both
    /// start at 1024×768, so values pass through unchanged until SetCurrentScreen is called.
    /// </summary>
    public class AudioVideoSliderHelper {
        private static Size _defaultScreen = new Size(1024, 768);
        private static Size _currentScreen = new Size(1024, 768);
        #region 每一个屏幕在定义的时候都要读取当前的屏幕的属性
        /// <summary>
        /// 设置默认的显示屏幕界面
        /// </summary>
        /// <param name="size"></param>
        public static void SetDefaultScreen(Size size) {
            // Rejects zero or negative sizes, which keeps the divisor in the Trans methods
            // nonzero.
            if (size.Width <= 0 || size.Height <= 0)
                throw new NullReferenceException();
            _defaultScreen = size;
        }

        /// <summary>
        /// 设置当前屏幕的大小
        /// </summary>
        /// <param name="size"></param>
        public static void SetCurrentScreen(Size size) {
            if (size.Width <= 0 || size.Height <= 0)
                throw new NullReferenceException();
            _currentScreen = size;
        }
        #endregion

        /// <summary>
        /// 定义一个控件的Left和top的数值
        /// </summary>
        /// <param name="sx">left　相对数值</param>
        /// <param name="sy">top　相对数值</param>
        /// <param name="sw">width　相对数值</param>
        /// <param name="sh">hieght 相对数值</param>
        /// <param name="uIElement">控件</param>
        /// <remarks>
        /// 补充说明：读取比例之后通过比例来设置控件的大小，left／top的位置，在呈现方式上通过canvas的left的位置在left这个位置进行改善
        /// 在top这个位置配置的
        /// </remarks>
        public static void LayoutElement(double sx, double sy, double sw, double sh, FrameworkElement uIElement) {
            // Width and left scale with the width ratio, height and top with the height ratio, so
            // the two axes can stretch by different amounts.
            uIElement.Width = TransValueFromWidth(sw);
            uIElement.Height = TransValueFromHeight(sh);
            Canvas.SetLeft(uIElement, TransValueFromWidth(sx));
            Canvas.SetTop(uIElement, TransValueFromHeight(sy));
        }

        public static void LayoutElementHeight(double sh, FrameworkElement uIElement) {
            uIElement.Height = TransValueFromHeight(sh);
        }

        public static void LayoutElementX(double sx, FrameworkElement uIElement) {
            Canvas.SetLeft(uIElement, TransValueFromWidth(sx));
        }

        /// <summary>
        /// 修正上的宽度的数值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static double TransValueFromWidth(double x) {
            // For example, with a current width of 1920 and the default 1024, a radius of 17
            // becomes 17 × 1920 / 1024 = 31.875.
            return (x*_currentScreen.Width)/_defaultScreen.Width;
        }

        /// <summary>
        /// 修正上的高度的数值
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public static double TransValueFromHeight(double y) {
            return (y*_currentScreen.Height)/_defaultScreen.Height;
        }
    }
}
