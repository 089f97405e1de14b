/*
 * Turns a WPF Window into a templated window with its own title bar, caption buttons and eight
 * resize thumbs. OnApplyTemplate looks up each named template part, and GetTemplateChild<T>
 * substitutes a detached new instance for any missing part. It then wires each part to a handler.
 * The caption buttons either raise the public events or change the window state. Every maximize
 * path except the minimize button goes through ChangeWindowState, which first sets
 * MaxWidth/MaxHeight. It uses IsLocationOnPrimaryScreen, the taskbar rectangle from Win32 and the
 * system metrics to do this. The thumbs change Width/Height, and for top and left edges also
 * Top/Left.
 */
using System;
using System.Windows.Controls.Primitives;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using Forms = System.Windows.Forms;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace RibbonControl
{
    /// <summary>
    /// 工具栏窗口
    /// </summary>
    [TemplatePart(Name = OuterBorder, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = TitleBar, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = MinimizeButtonName, Type = typeof(Button))]
    [TemplatePart(Name = CloseButtonName, Type = typeof(Button))]
    [TemplatePart(Name = MaximizedButtonName, Type = typeof(Button))]
    [TemplatePart(Name = RestoreButtonName, Type = typeof(Button))]
    [TemplatePart(Name = SettingButtonName, Type = typeof(Button))]
    [TemplatePart(Name = SkinButtonName, Type = typeof(Button))]
    [TemplatePart(Name = HelpButtonName, Type = typeof(Button))]
    [TemplatePart(Name = TopResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = LeftResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = RightResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = BottomResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = BottomRightResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = TopRightResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = TopLeftResizerName, Type = typeof(Thumb))]
    [TemplatePart(Name = BottomLeftResizerName, Type = typeof(Thumb))]
    public class RibbonWindow : Window
    {
        #region Name
        /// <summary>
        /// Element names that OnApplyTemplate looks up; if a template element is renamed, the
        /// lookup falls back to a new unattached instance, so its handlers never fire and no error
        /// is raised.
        /// </summary>
        private const string OuterBorder = "outerBorder";
        private const string TitleBar = "TitleBar";
        private const string MinimizeButtonName = "btnMini";
        private const string CloseButtonName = "btnClose";
        private const string MaximizedButtonName = "btnMax";
        private const string RestoreButtonName = "btnRestore";
        private const string SettingButtonName = "btnSetting";
        private const string SkinButtonName = "btnSkin";
        private const string HelpButtonName = "btnHelp";

        /// <summary>
        /// Names of the eight Thumb parts, one per edge and corner, each wired to the matching
        /// Resize* handler.
        /// </summary>
        private const string TopResizerName = "PART_TopResizer";
        private const string LeftResizerName = "PART_LeftResizer";
        private const string RightResizerName = "PART_RightResizer";
        private const string BottomResizerName = "PART_BottomResizer";
        private const string BottomRightResizerName = "PART_BottomRightResizer";
        private const string TopRightResizerName = "PART_TopRightResizer";
        private const string TopLeftResizerName = "PART_TopLeftResizer";
        private const string BottomLeftResizerName = "PART_BottomLeftResizer";
        #endregion

        #region
        public delegate void ButtonClick(object sender, RoutedEventArgs e);
        public delegate void HelpButtonClick(object sender, RoutedEventArgs e);

        /// <summary>
        /// Raised by the caption button handlers; the close button only raises OnCloseButtonClick
        /// and does not close the window itself, so closing depends on a subscriber.
        /// </summary>
        public event ButtonClick OnCloseButtonClick;
        public event ButtonClick OnSkinButtonClick;
        public event ButtonClick OnSettingButtonClick;
        public event HelpButtonClick OnHelpButtonClick;
        #endregion


        
        #region .........
        /// <summary>
        /// Default false; when true, ChangeWindowState skips the work-area calculation and removes
        /// the size caps instead.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenMaximizeProperty =
                DependencyProperty.Register("IsFullScreenMaximize", typeof(bool), typeof(RibbonWindow),
                    new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ShowResizeGripProperty =
            DependencyProperty.Register("ShowResizeGrip", typeof(bool), typeof(RibbonWindow),
            new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty CanResizeProperty =
            DependencyProperty.Register("CanResize", typeof(bool), typeof(RibbonWindow),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Checked only by the title-bar double-click toggle; the maximize button's handler does
        /// not consult it.
        /// </summary>
        public static readonly DependencyProperty CanMaximizedProperty =
            DependencyProperty.Register("CanMaximized", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register("ShowTitle", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty CanHelpProperty =
            DependencyProperty.Register("CanHelp", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty CanChangeSkinProperty =
            DependencyProperty.Register("CanChangeSkin", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(true));

        /// <summary>
        /// Default false, so the settings button raises nothing until this is set to true.
        /// </summary>
        public static readonly DependencyProperty CanSettingProperty =
            DependencyProperty.Register("CanSetting", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(false));

        /// <summary>
        /// Copied into the skin gallery's Content each time the skin button is clicked, if
        /// non-null.
        /// </summary>
        public static readonly DependencyProperty SkinPanelContentProperty =
             DependencyProperty.Register("SkinPanelContent", typeof(object), typeof(RibbonWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty NeedActiveBGProperty =
     DependencyProperty.Register("NeedActiveBG", typeof(bool), typeof(RibbonWindow), new PropertyMetadata(false));


        public bool CanSetting
        {
            get { return (bool)GetValue(CanSettingProperty); }
            set { SetValue(CanSettingProperty, value); }
        }

        public object SkinPanelContent
        {
            get { return GetValue(SkinPanelContentProperty); }
            set { SetValue(SkinPanelContentProperty, value); }
        }

        public bool NeedActiveBG
        {
            get { return (bool)GetValue(NeedActiveBGProperty); }
            set { SetValue(NeedActiveBGProperty, value); }
        }

        /// <summary>
        /// 全屏最大化，无视任务栏
        /// </summary>
        public bool IsFullScreenMaximize
        {
            get { return (bool)GetValue(IsFullScreenMaximizeProperty); }
            set { SetValue(IsFullScreenMaximizeProperty, value); }
        }
        /// <summary>
        /// 可以随意拉大或缩小窗体
        /// </summary>
        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }
        /// <summary>
        /// 显示窗体底部右下角拉伸图标
        /// </summary>
        public bool ShowResizeGrip
        {
            get { return (bool)GetValue(ShowResizeGripProperty); }
            set { SetValue(ShowResizeGripProperty, value); }
        }
        /// <summary>
        /// 可否最大化窗体
        /// </summary>
        public bool CanMaximized
        {
            get { return (bool)GetValue(CanMaximizedProperty); }
            set { SetValue(CanMaximizedProperty, value); }
        }

        public bool CanHelp
        {
            get { return (bool)GetValue(CanHelpProperty); }
            set { SetValue(CanHelpProperty, value); }
        }

        /// <summary>
        /// 是否显示title
        /// </summary>
        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }

        /// <summary>
        /// 是否允许改变主题
        /// </summary>
        public bool CanChangeSkin
        {
            get { return (bool)GetValue(CanChangeSkinProperty); }
            set { SetValue(CanChangeSkinProperty, value); }
        }
        #endregion

        /// <summary>
        /// Points the default style key at RibbonWindow, so the style and template defined for this
        /// type apply instead of the plain Window style.
        /// </summary>
        static RibbonWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonWindow), new FrameworkPropertyMetadata(typeof(RibbonWindow)));
        }
        #region Field
        /// <summary>
        /// Set by OnApplyTemplate and never null afterwards, because GetTemplateChild&lt;T&gt;
        /// creates an instance when a part is missing; the skin part is a RibbonGallery rather than
        /// a Button.
        /// </summary>
        private FrameworkElement _outerBorder;
        private FrameworkElement _titleBar;
        private Button _minimizeButton;
        private Button _maximizedButton;
        private Button _restoreButton;
        private Button _closeButton;
        private Button _helpButton;
        private RibbonGallery _skinButton;
        private Button _settingButton;
        #endregion

        #region Override
        /// <summary>
        /// Lookups must follow base.OnApplyTemplate so the template's named children exist. The
        /// final ChangeWindowState call applies the size caps to whatever state the window already
        /// has, for example a window declared as Maximized.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _outerBorder = GetTemplateChild<FrameworkElement>(OuterBorder);

            _minimizeButton = GetTemplateChild<Button>(MinimizeButtonName);
            _maximizedButton = GetTemplateChild<Button>(MaximizedButtonName);
            _restoreButton = GetTemplateChild<Button>(RestoreButtonName);
            _closeButton = GetTemplateChild<Button>(CloseButtonName);
            _helpButton = GetTemplateChild<Button>(HelpButtonName);
            _titleBar = GetTemplateChild<FrameworkElement>(TitleBar);
            _skinButton = GetTemplateChild<RibbonGallery>(SkinButtonName);
            _settingButton = GetTemplateChild<Button>(SettingButtonName);


            // Subscriptions go to whichever instance the lookup returned, so a missing part gets
            // an unattached substitute whose events never occur.
            _titleBar.MouseLeftButtonDown += _titleBar_MouseLeftButtonDown;
            _minimizeButton.Click += _minimizeButton_Click;
            _maximizedButton.Click += _maximizedButton_Click;
            _restoreButton.Click += _restoreButton_Click;
            _closeButton.Click += _closeButton_Click;
            _helpButton.Click += _helpButton_Click;
            _skinButton.Click += _skinButton_Click;
            _settingButton.Click += _settingButton_Click;

            // Each Thumb's DragDelta drives one resize routine; the corner handlers combine two
            // edge routines.
            this.topResizer = GetTemplateChild<Thumb>(TopResizerName);
            this.topResizer.DragDelta += new DragDeltaEventHandler(ResizeTop);

            this.leftResizer = GetTemplateChild<Thumb>(LeftResizerName);
            this.leftResizer.DragDelta += new DragDeltaEventHandler(ResizeLeft);

            this.rightResizer = GetTemplateChild<Thumb>(RightResizerName);
            this.rightResizer.DragDelta += new DragDeltaEventHandler(ResizeRight);

            this.bottomResizer = GetTemplateChild<Thumb>(BottomResizerName);
            this.bottomResizer.DragDelta += new DragDeltaEventHandler(ResizeBottom);

            this.bottomRightResizer = GetTemplateChild<Thumb>(BottomRightResizerName);
            this.bottomRightResizer.DragDelta += new DragDeltaEventHandler(ResizeBottomRight);

            this.topRightResizer = GetTemplateChild<Thumb>(TopRightResizerName);
            this.topRightResizer.DragDelta += new DragDeltaEventHandler(ResizeTopRight);

            this.topLeftResizer = GetTemplateChild<Thumb>(TopLeftResizerName);
            this.topLeftResizer.DragDelta += new DragDeltaEventHandler(ResizeTopLeft);


            this.bottomLeftResizer = GetTemplateChild<Thumb>(BottomLeftResizerName);
            this.bottomLeftResizer.DragDelta += new DragDeltaEventHandler(ResizeBottomLeft);

            ChangeWindowState(this.WindowState);
        }



        /// <summary>
        /// Returns early unless CanSetting is true, even when a handler is subscribed.
        /// </summary>
        void _settingButton_Click(object sender, RoutedEventArgs e)
        {
            if (!CanSetting)
            {
                return;
            }
            if (OnSettingButtonClick != null)
                OnSettingButtonClick(sender, e);

        }

        /// <summary>
        /// Does nothing without a subscriber. Otherwise it assigns SkinPanelContent to the gallery,
        /// keeping the previous content when SkinPanelContent is null, and then raises the event.
        /// </summary>
        void _skinButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnSkinButtonClick != null)
            {
                if (SkinPanelContent != null)
                {
                    _skinButton.Content = SkinPanelContent;
                }

                OnSkinButtonClick(sender, e);
            }
        }

        void _helpButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnHelpButtonClick != null)
                OnHelpButtonClick(sender, e);
        }

        void _closeButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnCloseButtonClick != null)
                OnCloseButtonClick(sender, e);
        }

        /// <summary>
        /// Restore and maximize go through ChangeWindowState so the size caps are recomputed; only
        /// a Maximized request changes them.
        /// </summary>
        void _restoreButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeWindowState(WindowState.Normal);
        }

        void _maximizedButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeWindowState(WindowState.Maximized);
        }

        /// <summary>
        /// Sets WindowState directly, bypassing ChangeWindowState, then calls Win32Support.Flush.
        /// </summary>
        void _minimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;

            Win32Support.Flush();
        }

        /// <summary>
        /// A single press with the left button held starts DragMove and returns. A second click
        /// (ClickCount 2) toggles between Maximized and Normal, unless CanMaximized is false.
        /// </summary>
        void _titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1 && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();

                return;
            }

            if (!CanMaximized)
            {
                return;
            }

            ChangeWindowState(WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
        }

        /// <summary>
        /// Side of the screen the taskbar sits on, as inferred by GetTaskBarPlacement.
        /// </summary>
        internal enum TaskBarPlacement
        {
            Left,
            Right,
            Top,
            Bottom
        }

        /// <summary>
        /// Classifies the tray window by its rectangle: top at 0 with left above 0 is Right, top
        /// and left both 0 is Left unless the bar is wider than tall, any other top-0 case is Top,
        /// and a non-zero top is Bottom.
        /// </summary>
        private TaskBarPlacement GetTaskBarPlacement(User32ImportUtils.RECT rc)
        {
            if (rc.top == 0)
            {
                if (rc.left > 0)
                {
                    return TaskBarPlacement.Right;
                }
                // Example: rect (0,0,1920,40) has width 1920 greater than height 40, so the result
                // is Top; rect (0,0,60,1080) has width 60 no greater than 1080, so the result is
                // Left.
                if (rc.left == 0 && (rc.right - rc.left) <= (rc.bottom - rc.top))
                {
                    return TaskBarPlacement.Left;
                }
                return TaskBarPlacement.Top;
            }
            return TaskBarPlacement.Bottom;
        }

        #region .....
        /// <summary>
        /// 改变状态窗体
        /// </summary>
        /// <param name="state"></param>
        public void ChangeWindowState(WindowState state)
        {
            // Normal and Minimized requests skip straight to the WindowState assignment with no
            // cap changes.
            if (state == WindowState.Maximized)
            {
                int leftPositon = 0;
                // With IsFullScreenMaximize true the && short-circuits, IsLocationOnPrimaryScreen
                // is never called and leftPositon stays 0, so the else branch puts the window at
                // Left 0. Otherwise the primary-screen result chooses between work-area caps and
                // uncapped placement on another screen.
                if (!IsFullScreenMaximize && IsLocationOnPrimaryScreen(out leftPositon))
                {
                    try
                    {
                        //任务栏位置
                        Left = 0;
                        Top = 0;
                        User32ImportUtils.RECT rc = new User32ImportUtils.RECT();
                        // Reads the screen rectangle of the window with class "Shell_TrayWnd", the
                        // Windows taskbar, into rc.
                        User32ImportUtils.GetWindowRect(User32ImportUtils.FindWindow("Shell_TrayWnd", null), ref rc);
                        // taskWidth holds the rectangle's height and taskHeight its width.
                        // Example: a bottom bar (0,1040,1920,1080) gives taskWidth 40 and
                        // taskHeight 1920.
                        int taskWidth = rc.bottom - rc.top;
                        int taskHeight = rc.right - rc.left;
                        // SM_CXFULLSCREEN and SM_CYFULLSCREEN give the client-area size of a
                        // full-screen window on the primary display.
                        int width = User32ImportUtils.GetSystemMetrics(User32ImportUtils.SystemMetric.SM_CXFULLSCREEN);
                        int height = User32ImportUtils.GetSystemMetrics(User32ImportUtils.SystemMetric.SM_CYFULLSCREEN);

                        TaskBarPlacement tbp = GetTaskBarPlacement(rc);
                        // For a top or bottom bar, the bar's thickness comes off the work-area
                        // height only when FloatEqual reports that the work-area height matches
                        // the SM_CYFULLSCREEN value; otherwise the work-area height is the cap.
                        if ((tbp == TaskBarPlacement.Top || tbp == TaskBarPlacement.Bottom) && MathUtils.FloatEqual(SystemParameters.WorkArea.Height, height))
                        {
                            MaxHeight = SystemParameters.WorkArea.Height - taskWidth;
                        }
                        else
                        {
                            MaxHeight = SystemParameters.WorkArea.Height;
                        }
                        // Same rule horizontally: for a left or right bar, its thickness is
                        // subtracted only when the work-area width matches SM_CXFULLSCREEN.
                        if (MathUtils.FloatEqual(SystemParameters.WorkArea.Width, width) && (tbp == TaskBarPlacement.Left || tbp == TaskBarPlacement.Right))
                        {
                            MaxWidth = SystemParameters.WorkArea.Width - taskHeight;
                        }
                        else
                        {
                            MaxWidth = SystemParameters.WorkArea.Width;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure in the interop calls or comparisons falls back to capping at
                        // the plain work area.
                        MaxHeight = SystemParameters.WorkArea.Height;
                        MaxWidth = SystemParameters.WorkArea.Width;
                    }
                }
                else
                {
                    // The window goes on another screen or full screen: it moves to the offset
                    // found by IsLocationOnPrimaryScreen and is uncapped so the maximized window
                    // can fill that screen.
                    Left = leftPositon;
                    Top = 0;
                    MaxHeight = double.PositiveInfinity;
                    MaxWidth = double.PositiveInfinity;
                }
            }

            // Assigned after the caps are set, so the maximize uses the new MaxWidth/MaxHeight.
            WindowState = state;
        }

        /// <summary>
        /// 判断窗体是否在主屏幕上
        /// </summary>
        /// <returns>在主屏幕上，返回true</returns>
        /// <remarks>2008-10-31 15:01:02</remarks>
        private bool IsLocationOnPrimaryScreen(out int leftWidth)
        {
            // leftWidth is the horizontal offset ChangeWindowState uses as Left when the window is
            // judged not to be on the primary screen; it is reset here and on the true path.
            leftWidth = 0;
            Forms.Screen[] scs = Forms.Screen.AllScreens;
            //主屏幕位置
            Rect preRect = SystemParameters.WorkArea;

            // The primary rectangle takes its origin from the work area and its size from the full
            // primary screen dimensions.
            Rect primaryScreen = new Rect(preRect.Left, preRect.Top, (double)SystemParameters.PrimaryScreenWidth, (double)SystemParameters.PrimaryScreenHeight);
            //Window屏幕位置
            Rect windowLocation = new Rect(Left, Top, (double)ActualWidth, (double)ActualHeight);
            // When there is no overlap with the primary at all, leftWidth becomes the working
            // width of the first primary screen found. Example: a 1920-wide primary working area
            // gives Left 1920.
            if (!primaryScreen.IntersectsWith(windowLocation))
            {
                //在子屏幕上
                foreach (Forms.Screen sc in scs)
                {
                    if (sc.Primary)
                    {
                        leftWidth += sc.WorkingArea.Width;
                        break;
                    }
                }
                return false;
            }
            //判断是否超出主屏幕
            primaryScreen.Intersect(windowLocation);
            // After Intersect, primaryScreen holds only the overlap, so this is the window area
            // visible on the primary screen.
            double primaryWidthHeight = primaryScreen.Width * primaryScreen.Height;
            //计算窗体叠加值
            int width = 0;
            // width accumulates the working widths of every screen checked so far, primary
            // included, in AllScreens order. Example: screens [primary 1920, secondary 1280], with
            // the window mostly on the secondary, give leftWidth 1920.
            foreach (Forms.Screen sc in scs)
            {
                if (!sc.Primary)
                {
                    Rect wRect = new Rect(sc.WorkingArea.Left, sc.WorkingArea.Top, sc.WorkingArea.Width, sc.WorkingArea.Height);
                    if (wRect.IntersectsWith(windowLocation))
                    {
                        wRect.Intersect(windowLocation);
                        // The window counts as being on a secondary screen only if its visible
                        // area on that screen exceeds its visible area on the primary by at
                        // least 0.0001.
                        double subParam = wRect.Width * wRect.Height - primaryWidthHeight;
                        if ((subParam >= 0.0001))
                        {
                            leftWidth = width;
                            return false;
                        }

                    }
                }
                width += sc.WorkingArea.Width;
            }
            //窗体不在子屏幕上
            leftWidth = 0;
            // Reached when no secondary screen shows more of the window than the primary does.
            return true;
        }
        /// <summary>
        /// 获取模板组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="childName"></param>
        /// <returns></returns>
        /// <remarks>2008-11-7 10:10:13</remarks>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement, new()
        {

            // The as cast yields null both for a missing part and for a part of another type;
            // either way a new T is returned, so callers cannot tell the two apart and the new()
            // constraint is required.
            T child = base.GetTemplateChild(childName) as T;

            if (child == null)
            {
                child = new T();
            }
            return child;
        }
        #endregion

        /// <summary>
        /// Corner handlers run two edge routines in sequence; the second one reads the Width,
        /// Height, Left or Top already changed by the first.
        /// </summary>
        void ResizeBottomLeft(object sender, DragDeltaEventArgs e)
        {
            ResizeLeft(sender, e);
            ResizeBottom(sender, e);
        }
        void ResizeTopLeft(object sender, DragDeltaEventArgs e)
        {
            ResizeTop(sender, e);
            ResizeLeft(sender, e);
        }
        void ResizeTopRight(object sender, DragDeltaEventArgs e)
        {
            ResizeRight(sender, e);
            ResizeTop(sender, e);
        }
        void ResizeBottomRight(object sender, DragDeltaEventArgs e)
        {
            ResizeBottom(sender, e);
            ResizeRight(sender, e);
        }
        /// <summary>
        /// Shrinking stops once ActualHeight reaches MinHeight. An automatic (NaN) Height is seeded
        /// from ActualHeight so the addition yields a number, and negative results are ignored.
        /// Example: Height 400 with VerticalChange 12 gives 412.
        /// </summary>
        void ResizeBottom(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualHeight <= this.MinHeight && e.VerticalChange < 0)
            {
                return;
            }
            if (Double.IsNaN(Height))
            {
                Height = ActualHeight;
            }
            double newHeight = Height + e.VerticalChange;
            if (newHeight >= 0)
            {
                Height = newHeight;
            }
        }
        /// <summary>
        /// Horizontal counterpart of ResizeBottom: blocks shrinking at MinWidth, seeds NaN Width
        /// from ActualWidth and ignores negative results.
        /// </summary>
        void ResizeRight(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth <= this.MinWidth && e.HorizontalChange < 0)
            {
                return;
            }
            if (Double.IsNaN(Width))
            {
                Width = ActualWidth;
            }
            double newWidth = Width + e.HorizontalChange;
            if (newWidth >= 0)
            {
                Width = newWidth;
            }
        }
        /// <summary>
        /// Dragging the left edge changes Width opposite to the drag and moves Left with it,
        /// keeping the right edge in place. Example: Width 600 and Left 100 with HorizontalChange
        /// -20 give Width 620 and Left 80.
        /// </summary>
        void ResizeLeft(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualWidth <= this.MinWidth && e.HorizontalChange > 0)
            {
                return;
            }
            if (Double.IsNaN(Width))
            {
                Width = ActualWidth;
            }
            double newWidth = Width - e.HorizontalChange;
            if (newWidth >= 0)
            {
                Width = newWidth;
            }
            Left += e.HorizontalChange;
        }
        /// <summary>
        /// Vertical counterpart of ResizeLeft: Height changes opposite to the drag and Top follows
        /// it. Example: Height 400 and Top 50 with VerticalChange 10 give Height 390 and Top 60.
        /// </summary>
        void ResizeTop(object sender, DragDeltaEventArgs e)
        {
            if (this.ActualHeight <= this.MinHeight && e.VerticalChange > 0)
            {
                return;
            }
            if (Double.IsNaN(Height))
            {
                Height = ActualHeight;
            }
            double newHeight = Height - e.VerticalChange;
            if (newHeight >= 0)
            {
                Height = newHeight;
            }
            Top += e.VerticalChange;
        }
        #region Resizer Field
        /// <summary>
        /// Set in OnApplyTemplate; these fields only hold the references whose DragDelta events
        /// were wired there.
        /// </summary>
        private Thumb topResizer;
        private Thumb leftResizer;
        private Thumb rightResizer;
        private Thumb bottomResizer;
        private Thumb bottomRightResizer;
        private Thumb topRightResizer;
        private Thumb topLeftResizer;
        private Thumb bottomLeftResizer;
        #endregion
        #endregion

    }
}
