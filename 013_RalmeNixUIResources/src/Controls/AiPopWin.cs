/*
 * Provides a pop-up window whose template supplies a title bar, minimize and close buttons, a
 * content border and eight resize thumbs. The full constructor detaches UserControl content from
 * its old parent and gives it a size when it has none. It also sets the minimum size and display
 * flags, and starts the window sized to its content and centred on the owner. On Loaded it runs
 * AfterLoaded, keeps itself inside the owner and the screen work area, and comes to the front.
 * After the first render it stops sizing to content and binds the content size to the template
 * border. Closing through the button or Escape runs OnBeforeClose, which may cancel, before the
 * content is cleared.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using RalmeNix.Utils;
using RalmeNix.LaunchMVVM;
using MelroRex.LaunchUtils;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Template parts looked up in OnApplyTemplate; the names must match the constants below.
    /// </summary>
    [TemplatePart(Name = "btnMini", Type = typeof(Button))]
    [TemplatePart(Name = "btnClose", Type = typeof(Button))]
    [TemplatePart(Name = "PART_TopResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_LeftResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_RightResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_BottomResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_BottomRightResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_TopRightResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_TopLeftResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_BottomLeftResizer", Type = typeof(Thumb))]
    [TemplatePart(Name = "TitleBar", Type = typeof(Grid))]
    [TemplatePart(Name = "borderContent", Type = typeof(Border))]
    public class AiPopWin : AiNeedActivePopWinBase
    {
        /// <summary>
        /// Template part names passed to GetTemplateChild; renaming a part in the style without
        /// changing these breaks the lookup.
        /// </summary>
        private const string MiniButtonName = "btnMini";
        private const string CloseButtonName = "btnClose";

        private const string TopResizerName = "PART_TopResizer";
        private const string LeftResizerName = "PART_LeftResizer";
        private const string RightResizerName = "PART_RightResizer";
        private const string BottomResizerName = "PART_BottomResizer";
        private const string BottomRightResizerName = "PART_BottomRightResizer";
        private const string TopRightResizerName = "PART_TopRightResizer";
        private const string TopLeftResizerName = "PART_TopLeftResizer";
        private const string BottomLeftResizerName = "PART_BottomLeftResizer";

        private const string TitleBarName = "TitleBar";
        private const string BorderContentName = "borderContent";

        /// <summary>
        /// Template buttons; they are null until OnApplyTemplate runs, or if the template lacks
        /// them.
        /// </summary>
        private Button _btnClose;
        private Button _btnMini;

        /// <summary>
        /// Edge and corner thumbs; each one's DragDelta is routed to the matching Resize method.
        /// </summary>
        private Thumb topResizer, leftResizer, rightResizer;
        private Thumb bottomResizer, bottomRightResizer, topRightResizer;
        private Thumb topLeftResizer, bottomLeftResizer;

        /// <summary>
        /// Border hosting the content; after the first render the content's Width and Height are
        /// bound to its actual size.
        /// </summary>
        private ContentControl _titleBar;
        private Border _borderContent;

        /// <summary>
        /// CancelEventArgs lets an OnBeforeClose handler stop the close by setting Cancel.
        /// </summary>
        public delegate void CloseEvent(object sender, CancelEventArgs e);
        public delegate void MinimizedEvent(object sender, RoutedEventArgs e);

        //标题栏是否显示
        public static readonly DependencyProperty ShowTitleBarProperty =
            DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        //最小化按钮是否显示
        public static readonly DependencyProperty ShowMiniButtonProperty =
            DependencyProperty.Register("ShowMiniButton", typeof(bool), typeof(AiPopWin), new PropertyMetadata(false));
        //关闭按钮是否显示
        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(AiPopWin), new PropertyMetadata(false));
        //底部状态栏是否显示
        public static readonly DependencyProperty ShowBottomBarProperty =
           DependencyProperty.Register("ShowBottomBar", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        //窗体是否可拉动大小
        public static readonly DependencyProperty CanResizeProperty =
          DependencyProperty.Register("CanResize", typeof(bool), typeof(AiPopWin), new PropertyMetadata(true));
        //右下角的改变窗体大小的手柄是否显示
        public static readonly DependencyProperty ShowResizeGripProperty =
         DependencyProperty.Register("ShowResizeGrip", typeof(bool), typeof(AiPopWin), new PropertyMetadata(false));

        //显示标题栏的控制
        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }
        //显示最小化按钮的控制
        public bool ShowMiniButton
        {
            get { return (bool)GetValue(ShowMiniButtonProperty); }
            set { SetValue(ShowMiniButtonProperty, value); }
        }
        //显示关闭按钮的控制
        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }
        //显示底部状态栏的控制
        public bool ShowBottomBar
        {
            get { return (bool)GetValue(ShowBottomBarProperty); }
            set { SetValue(ShowBottomBarProperty, value); }
        }
        //是否可以调节大小
        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }
        public bool ShowResizeGrip
        {
            get { return (bool)GetValue(ShowResizeGripProperty); }
            set { SetValue(ShowResizeGripProperty, value); }
        }

        //释放资源之前事件
        public event CloseEvent OnBeforeClose;
        //加载完事件，应对时机问题，导致控件无法创建
        public System.Action AfterLoaded { get; set; }
        public event MinimizedEvent OnMinimized;

        /// <summary>
        /// Points the default style key at this type, so the theme style and template declared for
        /// AiPopWin are applied.
        /// </summary>
        static AiPopWin()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiPopWin),
                new FrameworkPropertyMetadata(typeof(AiPopWin)));
        }

        /// <summary>
        /// When true, the first render places the window at a fixed offset from the owner's corner
        /// instead of centring it. The field starts true, but the full constructor overwrites it
        /// with its own parameter, which defaults to false.
        /// </summary>
        private Boolean _canSetPosition = true;

        /// <summary>
        /// For use without arguments, e.g. from XAML; only the Loaded hook is set, and the flags
        /// keep their property defaults. Those defaults hide both buttons, unlike the full
        /// constructor, which shows the close button by default.
        /// </summary>
        public AiPopWin()
        {
            Loaded += PopWin_OnLoaded;
        }

        public AiPopWin(Window owner, object content, Size minSize,
      Thickness contentMargin,
            string title = "",
            bool showTitleBar = true,
          bool showBottomBar = true,
          bool canResize = true,
          bool canSetPosition = false,
           bool showMiniButton = false,
           bool showCloseButton = true,
           string windowName = "window")
        {
            // Iniwin must run before the window is shown, since it sets SizeToContent, Owner and
            // the ContentRendered hook that the later steps rely on.
            Iniwin(owner, content, minSize, contentMargin, title,
                showTitleBar, showBottomBar, canResize, canSetPosition,
                showMiniButton, showCloseButton, windowName
                );
            Loaded += PopWin_OnLoaded;
        }

        /// <summary>
        /// Prepares content, size limits and display flags. When the content is a UserControl with
        /// no usable size, it is first given one near the screen work area, so that sizing to
        /// content does not collapse the window.
        /// </summary>
        private void Iniwin(Window owner, object content, Size minSize,
      Thickness contentMargin,
            string title = "",
            bool showTitleBar = true,
          bool showBottomBar = true,
          bool canResize = true,
          bool canSetPosition = false,
           bool showMiniButton = false,
           bool showCloseButton = true,
           string windowName = "window")
        {
            var userControl = content as UserControl;
            var dpiSize = ScreenUtils.SysDpiSize;
            var screenSize = ScreenUtils.ScreenWorkPlace;
            if (userControl != null)
            {
                // A WPF element can have only one logical parent, so the old parent's content is
                // cleared before the control is hosted here.
                var parent = userControl.Parent;
                if (parent != null)
                {
                    parent.SetValue(ContentPresenter.ContentProperty, null);
                }
                //宽度为0；或者宽度为NaN (Width="auto")
                var padding = MathUtils.Round(20 / dpiSize);
                if (userControl.Width.Equals(Double.NaN) || userControl.Width < 1)
                {
                    // An explicit size is applied only when the control has not already been laid
                    // out with a real size.
                    if (userControl.ActualWidth < 1)
                        userControl.Width = (screenSize.Width - padding);
                }

                //高度为0；或者高度为NaN (Height="auto")
                if (userControl.Height.Equals(Double.NaN) || userControl.Height < 1)
                {
                    if (userControl.ActualHeight < 1)
                        userControl.Height = (screenSize.Height - padding);
                }
            }

            //最小尺寸,针对控件的最小
            if (minSize.Width < 1)
                MinWidth = 200;
            else
                MinWidth = minSize.Width;
            if (minSize.Height < 1)
                MinHeight = 100;
            else
                MinHeight = minSize.Height;

            //窗口尺寸与我们不能控制
            this.SizeToContent = SizeToContent.WidthAndHeight;

            Title = title;
            Name = windowName;
            Owner = owner;
            ShowTitleBar = showTitleBar;
            ShowBottomBar = showBottomBar;
            CanResize = canResize;
            ShowMiniButton = showMiniButton;
            ShowCloseButton = showCloseButton;
            // The resize grip follows canResize; no separate parameter controls it.
            ShowResizeGrip = canResize;

            // The content margin becomes the window's Padding, not the content's Margin.
            Padding = contentMargin;
            Content = content;

            _canSetPosition = canSetPosition;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ContentRendered += AiPopWin_ContentRendered;
        }

        /// <summary>
        /// Runs each time Loaded fires. AfterLoaded is called first, so its work happens before the
        /// size checks below read the window's actual size.
        /// </summary>
        private void PopWin_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (AfterLoaded != null)
            {
                AfterLoaded();
            }

            // Hooked here, not in the constructor, so it also applies to windows built with the
            // parameterless constructor.
            Closed += AiPopWin_Closed;

            #region 大小判断

            // Sizing only applies with an owner. For each side, the actual size is used once it is
            // laid out (at least 1); otherwise the declared Width or Height is used.
            if (Owner != null)
            {
                double ownerWidth = 0;
                double ownerHeight = 0;

                double thisWidth = 0;
                double thisHeight = 0;

                if (!Owner.ActualWidth.Equals(Double.NaN) &&
                    Owner.ActualWidth >= 1)
                {
                    ownerWidth = Owner.ActualWidth;
                }
                else
                {
                    ownerWidth = Owner.Width;
                }


                if (!Owner.ActualHeight.Equals(Double.NaN) &&
                    Owner.ActualHeight >= 1)
                {
                    ownerHeight = Owner.ActualHeight;
                }
                else
                {
                    ownerHeight = Owner.Height;
                }



                if (!this.ActualWidth.Equals(Double.NaN) &&
                    this.ActualWidth >= 1)
                {
                    thisWidth = ActualWidth;
                }
                else
                {
                    thisWidth = Width;
                }


                if (!this.ActualHeight.Equals(Double.NaN) &&
                    this.ActualHeight >= 1)
                {
                    thisHeight = ActualHeight;
                }
                else
                {
                    thisHeight = Height;
                }



                // When the window is smaller than the owner but by less than 40, it is pinned 40
                // below the owner's size. Example: owner 800, window 780, gap 20 gives Width,
                // MinWidth and MaxWidth of 760. A window wider than the owner is not changed here.
                if (ownerWidth - thisWidth < 40 &&
                    ownerWidth > thisWidth
                    )
                {
                    Width = ownerWidth - 40;
                    MinWidth = ownerWidth - 40;
                    MaxWidth = ownerWidth - 40;
                }
                var workPlace = ScreenUtils.ScreenWorkPlace;
                // Independently of the owner, a width beyond the screen work area is pinned to the
                // work-area width. Min and Max are pinned too, so the thumbs can no longer change
                // it.
                if (Width > workPlace.Width)
                {
                    Width = workPlace.Width;
                    MinWidth = workPlace.Width;
                    MaxWidth = workPlace.Width;
                }
                // Same 40-unit rule and work-area cap as for width, applied to height.
                if (ownerHeight - thisHeight < 40 &&
                      ownerHeight > thisHeight
                    )
                {
                    Height = ownerHeight - 40;
                    MinHeight = ownerHeight - 40;
                    MaxHeight = ownerHeight - 40;
                }
                if (Height > workPlace.Height)
                {
                    Height = workPlace.Height;
                    MinHeight = workPlace.Height;
                    MaxHeight = workPlace.Height;
                }
            }
            #endregion

            // Switching Topmost on and straight off raises the window above the others without
            // leaving it always on top.
            Activate();
            Topmost = true;
            Topmost = false;
            ShowActivated = true;
        }

        /// <summary>
        /// 改变窗口的位置
        /// </summary>
        private void AiPopWin_ContentRendered(object sender, EventArgs e)
        {
            // Content-driven sizing is switched off after the first render, so sizes set on load
            // or by the thumbs are not replaced by the content's desired size.
            SizeToContent = SizeToContent.Manual;
            if (Owner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                return;
            }
            if (_canSetPosition == true)
            {
                // Offset from the owner's top-left corner: 20 to the right and 36 down.
                Left = Owner.Left + 20;
                Top = Owner.Top + 36;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // Only UserControl content gets the size bindings.
            var userControl = Content as UserControl;
            if (userControl == null && _borderContent != null)
            {
                return;
            }
            // Binding the content's Width and Height to the border's actual size makes the content
            // follow the window as it is resized. These bindings replace the fixed size Iniwin may
            // have set.
            Binding wBd;
            wBd = new Binding();
            wBd.Source = _borderContent;
            wBd.Path = new PropertyPath("ActualWidth");
            userControl.SetBinding(WidthProperty, wBd);
            Binding hBd;
            hBd = new Binding();
            hBd.Source = _borderContent;
            hBd.Path = new PropertyPath("ActualHeight");

            userControl.SetBinding(HeightProperty, hBd);
        }


        /// <summary>
        /// Hooks every template part. Besides the buttons, it also attaches the Closing and KeyUp
        /// handlers, so those only exist once a template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each edge and corner thumb is wired to its Resize handler; a corner handler runs
            // both of its edge handlers.
            topResizer = GetTemplateChild(TopResizerName) as Thumb;
            topResizer.DragDelta += new DragDeltaEventHandler(ResizeTop);
            leftResizer = GetTemplateChild(LeftResizerName) as Thumb;
            leftResizer.DragDelta += new DragDeltaEventHandler(ResizeLeft);
            rightResizer = GetTemplateChild(RightResizerName) as Thumb;
            rightResizer.DragDelta += new DragDeltaEventHandler(ResizeRight);
            bottomResizer = GetTemplateChild(BottomResizerName) as Thumb;
            bottomResizer.DragDelta += new DragDeltaEventHandler(ResizeBottom);
            bottomRightResizer = GetTemplateChild(BottomRightResizerName) as Thumb;
            bottomRightResizer.DragDelta += new DragDeltaEventHandler(ResizeBottomRight);
            topRightResizer = GetTemplateChild(TopRightResizerName) as Thumb;
            topRightResizer.DragDelta += new DragDeltaEventHandler(ResizeTopRight);
            topLeftResizer = GetTemplateChild(TopLeftResizerName) as Thumb;
            topLeftResizer.DragDelta += new DragDeltaEventHandler(ResizeTopLeft);
            bottomLeftResizer = GetTemplateChild(BottomLeftResizerName) as Thumb;
            bottomLeftResizer.DragDelta += new DragDeltaEventHandler(ResizeBottomLeft);

            _borderContent = GetTemplateChild(BorderContentName) as Border;
            // Left-button presses on the title bar start a window drag. This only happens if the
            // part resolves as a ContentControl.
            _titleBar = GetTemplateChild(TitleBarName) as ContentControl;
            if (_titleBar != null)
            {
                _titleBar.MouseLeftButtonDown += _titleBar_MouseLeftButtonDown;
            }

            _btnMini = GetTemplateChild(MiniButtonName) as Button;
            if (_btnMini != null)
            {
                _btnMini.Click += _btnMini_Click;
                // Button visibility is read from ShowMiniButton and ShowCloseButton once, when the
                // template is applied.
                if (ShowMiniButton == false)
                {
                    _btnMini.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            Closing += PopWin_Closing;
            this.KeyUp += PopWin_KeyUp;
            _btnClose = GetTemplateChild(CloseButtonName) as Button;
            if (_btnClose != null)
            {
                if (ShowCloseButton == false)
                {
                    _btnClose.Visibility = Visibility.Collapsed;
                }
                _btnClose.Click += btn_close;
            }
        }

        /// <summary>
        /// Minimize only raises OnMinimized; the window state is left for the handler to change.
        /// </summary>
        void _btnMini_Click(object sender, RoutedEventArgs e)
        {
            if (OnMinimized != null)
            {
                OnMinimized(sender, e);
            }
        }

        private void _titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must be called while the left button is down, which the MouseLeftButtonDown
            // hook ensures.
            DragMove();
        }
        //按esc关闭窗口
        private void PopWin_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes only when the close button is shown, going through the same path
                // as a click, with null event args.
                if (ShowCloseButton == true)
                {
                    btn_close(sender, null);
                }
            }
        }

        /// <summary>
        /// Corner thumbs combine two edge handlers with the same drag delta; each edge keeps its
        /// own minimum-size check.
        /// </summary>
        private void ResizeBottomLeft(object sender, DragDeltaEventArgs e)
        {
            ResizeLeft(sender, e);
            ResizeBottom(sender, e);
        }

        private void ResizeTopLeft(object sender, DragDeltaEventArgs e)
        {
            ResizeTop(sender, e);
            ResizeLeft(sender, e);
        }

        private void ResizeTopRight(object sender, DragDeltaEventArgs e)
        {
            ResizeRight(sender, e);
            ResizeTop(sender, e);
        }

        private void ResizeBottomRight(object sender, DragDeltaEventArgs e)
        {
            ResizeBottom(sender, e);
            ResizeRight(sender, e);
        }

        /// <summary>
        /// Drag deltas are added directly to the size. A NaN Height (auto) is first replaced with
        /// the actual height so the addition has a number to start from.
        /// </summary>
        private void ResizeBottom(object sender, DragDeltaEventArgs e)
        {
            // Shrinking stops once the window is at its minimum; growing is still allowed.
            if (ActualHeight <= MinHeight && e.VerticalChange < 0)
                return;
            if (double.IsNaN(this.Height))
                Height = ActualHeight;
            Height += e.VerticalChange;
        }

        private void ResizeRight(object sender, DragDeltaEventArgs e)
        {
            if (ActualWidth <= MinWidth && e.HorizontalChange < 0)
                return;
            if (double.IsNaN(this.Width))
                Width = ActualWidth;
            // The width is never made zero or negative. Example: Width 10 with a change of -15 is
            // ignored.
            if (Width + e.HorizontalChange > 0)
                Width += e.HorizontalChange;
        }

        /// <summary>
        /// Moving the left edge changes Left by the delta and Width by its opposite, so the right
        /// edge stays put. Example: a drag of -10 adds 10 to Width and moves Left 10 to the left.
        /// </summary>
        private void ResizeLeft(object sender, DragDeltaEventArgs e)
        {
            if (ActualWidth <= MinWidth && e.HorizontalChange > 0)
                return;
            if (double.IsNaN(this.Width))
                Width = ActualWidth;

            Width -= e.HorizontalChange;
            Left += e.HorizontalChange;
        }

        /// <summary>
        /// Top edge: Top moves by the delta and Height changes the other way, keeping the bottom
        /// edge fixed. A positive delta shrinks the window and is refused at the minimum height.
        /// </summary>
        private void ResizeTop(object sender, DragDeltaEventArgs e)
        {
            if (ActualHeight <= MinHeight && e.VerticalChange > 0)
                return;
            if (double.IsNaN(this.Height))
                Height = ActualHeight;
            Height -= e.VerticalChange;
            Top += e.VerticalChange;
        }
        //关闭当前窗口
        //释放资源之前触发事件;
        //清空内容
        private void btn_close(object sender, RoutedEventArgs e)
        {
            if (OnBeforeClose != null)
            {
                // A fresh CancelEventArgs is created per call. Whatever Cancel holds after the
                // handlers run decides whether the close goes ahead.
                var arg = new CancelEventArgs();
                OnBeforeClose(sender, arg);
                if (arg.Cancel)
                {
                    return;
                }
            }
            if (Owner != null)
            {
                Owner.Activate();
            }
            // Clearing Content releases the hosted control from this window, so it can be given
            // another parent.
            Content = null;
            _btnMini.Click -= _btnMini_Click;
            _btnClose.Click -= btn_close;
            this.Close();
        }

        /// <summary>
        /// Runs on every close, including one not started by the close button; raising the owner
        /// keeps it in front after this window goes.
        /// </summary>
        private void PopWin_Closing(object sender, CancelEventArgs e)
        {
            if (Owner != null)
            {
                Owner.Topmost = true;
                Owner.Topmost = false;
            }
        }
        /// <summary>
        /// Drops the delegates and the render hook, and clears the content, so nothing more runs
        /// through this window after it closes.
        /// </summary>
        private void AiPopWin_Closed(object sender, EventArgs e)
        {
            OnBeforeClose = null;
            AfterLoaded = null;
            ContentRendered -= AiPopWin_ContentRendered;

            this.Content = null;

            if (Owner == null)
                return;


            // The owner is only considered for closing when the owner is still visible and this
            // window is not.
            if (!Owner.IsVisible)
                return;

            if (this.IsVisible)
                return;

            // An owner named "_winMask" is closed together with this window, and the reference is
            // dropped.
            if (Owner.Name.Equals("_winMask"))
            {
                Owner.Close();
                Owner = null;
            }
        }
    }
}
