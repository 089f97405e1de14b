/*
 * Shows a message dialog built from a shared window: GetInstance returns one AiMsgBox until it is
 * closed, the caller sets MsgContent and MsgButtonType, and showing it applies the template, where
 * OnApplyTemplate labels and wires the named buttons. On Loaded, SetMsgInfo chooses which buttons
 * are visible, fills the window with a centered text block and, for the plain OK layout, starts a
 * five-second timer that closes the window. Each button, the Y and N keys and the timer end by
 * clearing the shared instance and closing, with a button's choice left in MsgResult for the
 * caller to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Language;
using Forms = System.Windows;
namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// OnApplyTemplate looks up the buttons by these names; each one not found stays null and is
    /// skipped when labels and click handlers are assigned.
    /// </summary>
    [TemplatePart(Name = YesButtonName, Type = typeof(Button))]
    [TemplatePart(Name = NoButtonName, Type = typeof(Button))]
    [TemplatePart(Name = OKButtonName, Type = typeof(Button))]
    [TemplatePart(Name = CancelButtonName, Type = typeof(Button))]
    [TemplatePart(Name = DelButtonName, Type = typeof(Button))]
    public class AiMsgBox : Window
    {
        /// <summary>
        /// Five-second interval set in InitializeComponent; started only by SetMsgInfo when
        /// AutoClose ends up true, and stopped when it ticks.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer CloseFormTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Read once in SetMsgInfo on Loaded; setting it later does not change the shown text.
        /// </summary>
        public string MsgContent="";
        private MsgButton _msgButton = MsgButton.OK;
        private const string YesButtonName = "btnYes";
        private const string NoButtonName = "btnNo";
        private const string OKButtonName = "btnOK";
        private const string CancelButtonName = "btnCancel";
        private const string DelButtonName = "btnDel";
        private Button _btnYes, _btnNo, _btnOK, _btnCancel, _btnDel;
        /// <summary>
        /// Shared instance handed out by GetInstance; each close path clears it so the next call
        /// builds a new window, since a closed Window cannot be shown again.
        /// </summary>
        private static AiMsgBox messageInfo;
        /// <summary>
        /// Set only by the button click handlers; closing through the timer or any other route
        /// leaves whatever it already held.
        /// </summary>
        public MsgResult MsgResult { get; set; }
        /// <summary>
        /// SetMsgInfo forces this for three layout groups; the OK/Cancel and Delete/Cancel layouts
        /// keep the current value, which InitializeComponent sets to false.
        /// </summary>
        public bool AutoClose { get; set; }
        /// <summary>
        /// PrepareMode, the default, makes SetMsgInfo enlarge every button and the message font.
        /// </summary>
        public static readonly DependencyProperty ShowModeProperty =DependencyProperty.Register("ShowMode", typeof(ShowModes), typeof(AiMsgBox), new PropertyMetadata(ShowModes.PrepareMode));
        public ShowModes ShowMode
        {
            get { return (ShowModes)GetValue(ShowModeProperty); }
            set { SetValue(ShowModeProperty, value); }
        }
        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(AiMsgBox), new PropertyMetadata(0.0));
        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }
        static AiMsgBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AiMsgBox), new FrameworkPropertyMetadata(typeof(AiMsgBox)));
        }
        /// <summary>
        /// Private, so windows come only from GetInstance.
        /// </summary>
        private AiMsgBox()
        {
            InitializeComponent();
            Loaded += AiMsgBox_Loaded;
            Closed += AiMsgBox_Closed;
        }

        /// <summary>
        /// Clearing the shared instance here too means a window closed by any route is never handed
        /// out again.
        /// </summary>
        void AiMsgBox_Closed(object sender, EventArgs e)
        {
            PreviewKeyDown -= AiMsgBox_PreviewKeyDown;
            if (messageInfo != null)
            {
                messageInfo = null;
            }
        }

        /// <summary>
        /// Runs once the template has been applied, so the button fields are filled when SetMsgInfo
        /// sets their visibility; the key handler is removed first so repeated Loaded events leave
        /// a single subscription.
        /// </summary>
        void AiMsgBox_Loaded(object sender, RoutedEventArgs e)
        {
            SetMsgInfo();
            PreviewKeyDown -= AiMsgBox_PreviewKeyDown;
            PreviewKeyDown += AiMsgBox_PreviewKeyDown;
        }

        /// <summary>
        /// Y and N act like the Yes and No buttons only while those are visible. Every key is
        /// marked handled, so no key press goes on to the window's other controls.
        /// </summary>
        void AiMsgBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Y && _btnYes.Visibility == Visibility.Visible)
            {
                _btnYes_Click(this, null);
            }
            if (e.Key == Key.N && _btnNo.Visibility == Visibility.Visible)
            {
                _btnNo_Click(this, null);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Must be set before the window is shown: OnApplyTemplate reads it for button labels and
        /// SetMsgInfo for visibility.
        /// </summary>
        public MsgButton MsgButtonType
        {
            get { return _msgButton; }
            set
            {
                _msgButton = value;
            }
        }
        /// <summary>
        /// Synchronized makes concurrent calls run one at a time, so two callers cannot each create
        /// a window; showMode is applied only when a new window is created, and an existing one
        /// keeps its mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static AiMsgBox GetInstance(ShowModes showMode)
        {
            if (messageInfo == null)
            {
                messageInfo = new AiMsgBox { ShowMode = showMode, AllowsTransparency = true };
            }
            return messageInfo;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void InitializeComponent()
        {
            BeginInit();
            MouseLeftButtonDown += Window_MouseLeftButtonDown;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            AutoClose = false;
            CloseFormTimer.Interval = new TimeSpan(0, 0, 0, 5);
            CloseFormTimer.Tick -= CloseFormTimer_Tick;
            CloseFormTimer.Tick += CloseFormTimer_Tick;
            CloseFormTimer.Stop();
            Name = "MsgBox";
            EndInit();
        }

        /// <summary>
        /// Labels depend on the layout: ImportReplaceCancel relabels Yes and No with the append and
        /// cover keys, CoverCancel turns Yes into cover and No into cancel, SureQuitOrCancel
        /// relabels OK and Cancel, DelOrCancel labels Delete and Cancel, and every other layout
        /// uses plain yes and no.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _btnYes = GetTemplateChild(YesButtonName) as Button;
            _btnNo = GetTemplateChild(NoButtonName) as Button;
            _btnOK = GetTemplateChild(OKButtonName) as Button;
            _btnCancel = GetTemplateChild(CancelButtonName) as Button;
            _btnDel = GetTemplateChild(DelButtonName) as Button;
            if (_msgButton == MsgButton.ImportReplaceCancel)
            {
                if (_btnYes != null) _btnYes.Content = LanguageFactory.LanguageKeys.UIResources_Append;
                if (_btnNo != null) _btnNo.Content = LanguageFactory.LanguageKeys.UIResources_Cover;
            }
            else if (_msgButton == MsgButton.CoverCancel)
            {
                if (_btnYes != null) _btnYes.Content = LanguageFactory.LanguageKeys.UIResources_Cover;
                if (_btnNo != null) _btnNo.Content = TryFindResource("GlobalLanguage_Cancel");
            }
            else if (_msgButton == MsgButton.SureQuitOrCancel)
            {
                if (_btnOK != null) _btnOK.Content = LanguageFactory.LanguageKeys.UIResources_TerminationAndExit;
                if (_btnCancel != null) _btnCancel.Content = Forms.Application.Current.TryFindResource("GlobalLanguage_Cancel"); ;
            }
            else if (_msgButton == MsgButton.DelOrCancel)
            {
                if (_btnDel != null) _btnDel.Content = Forms.Application.Current.TryFindResource("GlobalLanguage_Delete");
                if (_btnCancel != null) _btnCancel.Content = Forms.Application.Current.TryFindResource("GlobalLanguage_Cancel");
            }
            else
            {
                if (_btnYes != null) _btnYes.Content = LanguageFactory.LanguageKeys.UIResources_Yes;
                if (_btnNo != null) _btnNo.Content = LanguageFactory.LanguageKeys.UIResources_No;
            }
            if (_btnYes != null)
            {
                _btnYes.Click += _btnYes_Click;
            }
            if (_btnNo != null)
            {
                _btnNo.Click += _btnNo_Click;
            }
            if (_btnOK != null)
            {
                _btnOK.Click += _btnOK_Click;
            }
            if (_btnCancel != null)
            {
                _btnCancel.Click += _btnCancel_Click;
            }
            if (_btnDel != null)
            {
                _btnDel.Click += _btnDel_Click;
            }
        }

        void _btnCancel_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.Cancel;
            messageInfo = null;
            Close();
        }

        void _btnOK_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.OK;
            messageInfo = null;
            Close();
        }

        void _btnNo_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.No;
            messageInfo = null;
            Close();
        }

        /// <summary>
        /// Yes maps to Cover only for CoverCancel; for ImportReplaceCancel the button labeled with
        /// the append key still yields MsgResult.Yes, just as its cover-labeled No button yields
        /// MsgResult.No.
        /// </summary>
        void _btnYes_Click(object sender, RoutedEventArgs e)
        {
            if (_msgButton == MsgButton.CoverCancel)
            {
                MsgResult = MsgResult.Cover;
            }
            else
            {
                MsgResult = MsgResult.Yes;
            }
            messageInfo = null;
            Close();
        }
        /// <summary>
        /// mouse拖动无边框窗体移动
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button down, so it is called only while the button is still
            // pressed; this lets the borderless window be dragged from any spot that does not
            // handle the press itself.
            if (Mouse.LeftButton == MouseButtonState.Pressed) { DragMove(); }
        }
        /// <summary>
        /// Stopping first makes the timer fire once; the shared instance is cleared before closing,
        /// and a failure to close is logged instead of escaping the tick.
        /// </summary>
        private void CloseFormTimer_Tick(object sender, EventArgs e)
        {
            CloseFormTimer.Stop();
            messageInfo = null;
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    Close();
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "提示窗口自动关闭出错");
                }
            });
        }

        void _btnDel_Click(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.Del;
            messageInfo = null;
            Close();
        }
        /// <summary>
        /// Builds the visible state on each Loaded. Example: MsgButton.YesNo shows Yes and No,
        /// hides OK and Cancel and keeps AutoClose false; an unlisted layout shows only OK, hides
        /// Yes, No and Delete and sets AutoClose true, so the window closes itself five seconds
        /// later.
        /// </summary>
        private void SetMsgInfo()
        {
            // Stops any running timer so the five seconds count from this call.
            CloseFormTimer.Stop();
            switch (MsgButtonType)
            {
                case MsgButton.YesNoCancel:
                case MsgButton.ImportReplaceCancel:
                    if (_btnOK != null) _btnOK.Visibility = Visibility.Collapsed;
                    if (_btnYes != null) _btnYes.Visibility = Visibility.Visible;
                    if (_btnNo != null) _btnNo.Visibility = Visibility.Visible;
                    if (_btnCancel != null) _btnCancel.Visibility = Visibility.Visible;
                    AutoClose = false;
                    break;
                case MsgButton.YesNo:
                case MsgButton.CoverCancel:
                    if (_btnYes != null) _btnYes.Visibility = Visibility.Visible;
                    if (_btnNo != null) _btnNo.Visibility = Visibility.Visible;
                    if (_btnOK != null) _btnOK.Visibility = Visibility.Collapsed;
                    if (_btnCancel != null) _btnCancel.Visibility = Visibility.Collapsed;
                    AutoClose = false;
                    break;
                // These layouts and DelOrCancel leave AutoClose as it is, so they close
                // automatically only if a caller set it true.
                case MsgButton.OkCancel:
                case MsgButton.SureQuitOrCancel:
                    if (_btnYes != null) _btnYes.Visibility = Visibility.Collapsed;
                    if (_btnNo != null) _btnNo.Visibility = Visibility.Collapsed;
                    if (_btnOK != null) _btnOK.Visibility = Visibility.Visible;
                    if (_btnCancel != null) _btnCancel.Visibility = Visibility.Visible;
                    break;
                case MsgButton.DelOrCancel:
                    if (_btnDel != null) _btnDel.Visibility = Visibility.Visible;
                    if (_btnCancel != null) _btnCancel.Visibility = Visibility.Visible;
                    break;
                default:
                    if (_btnYes != null) _btnYes.Visibility = Visibility.Collapsed;
                    if (_btnNo != null) _btnNo.Visibility = Visibility.Collapsed;
                    if (_btnOK != null) _btnOK.Visibility = Visibility.Visible;
                    if (_btnDel != null) _btnDel.Visibility = Visibility.Collapsed;
                    AutoClose = true;
                    break;
            }
            var textBlockControl = new AiTextBlock();
            // Multi-line text is split on CRLF with empty pieces dropped and rejoined with
            // Environment.NewLine, so blank lines disappear: "A\r\n\r\nB" becomes A, one line
            // break, B, and a trailing CRLF is removed.
            if (!string.IsNullOrEmpty(MsgContent) && MsgContent.Contains("\r\n"))
            {
                var strSplit = MsgContent.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strSplit.Length; i++)
                {
                    textBlockControl.Text += strSplit[i];
                    if (i < strSplit.Length - 1)
                    {
                        textBlockControl.Text += Environment.NewLine;
                    }
                }
            }
            else
            {
                textBlockControl.Text = MsgContent;
            }
            textBlockControl.TextAlignment = TextAlignment.Center;
            textBlockControl.FontSize = 14;
            textBlockControl.HorizontalAlignment = HorizontalAlignment.Center;
            textBlockControl.VerticalAlignment = VerticalAlignment.Center;
            // PrepareMode sizes all five buttons to 90 by 38 at font size 18 and raises the
            // message from 14 to 18 with its own color and font list.
            if (ShowMode == ShowModes.PrepareMode)
            {
                _btnYes.Width = 90;
                _btnYes.Height = 38;
                _btnOK.Width = 90;
                _btnOK.Height = 38;
                _btnNo.Width = 90;
                _btnNo.Height = 38;
                _btnCancel.Width = 90;
                _btnCancel.Height = 38;
                _btnDel.Width = 90;
                _btnDel.Height = 38;
                _btnYes.FontSize = 18;
                _btnOK.FontSize = 18;
                _btnNo.FontSize = 18;
                _btnCancel.FontSize = 18;
                _btnDel.FontSize = 18;
                textBlockControl.FontSize = 18;
                textBlockControl.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333"));
                textBlockControl.FontFamily = new FontFamily("微软微黑,雅黑,Microsoft Yahei,Yahei,宋体,Segoe UI,Segoe UI Light");
            }
            // The text block replaces the window's Content, so anything set there before Loaded is
            // discarded.
            Content = textBlockControl;
            // Checked after the switch because the chosen layout may have changed AutoClose.
            if (AutoClose)
                CloseFormTimer.Start();
        }
    }
}
