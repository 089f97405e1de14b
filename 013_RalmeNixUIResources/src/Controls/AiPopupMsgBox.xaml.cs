/*
 * Shows short toast messages in one borderless, semi-transparent window that is built in code. The
 * last 20 messages are kept newest-first in three parallel static lists holding caption, text and
 * timestamp. Show records the message, gets or creates the window through PopInfo.GetInstance,
 * fills it with SetMsgBoxInfo and displays it. The window fades in on a 20 ms timer, stays 3 s,
 * fades out and closes, and it clears the shared instance so the next Show builds a new window.
 * Hovering pauses the 3 s stay, and losing activation starts the fade-out at once.
 */
using MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.UIResources.Enums;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RalmeNix.UIResources.Controls
{
    public static class AiPopupMsgBox
    {
        /// <summary>
        /// The three lists always change together, and index 0 holds the newest message, because
        /// Show is the only code that inserts and removes entries.
        /// </summary>
        private static List<string> lstCaption = new List<string>();
        private static List<string> lstContent = new List<string>();
        private static List<string> lstAddDateTime = new List<string>();
        /// <summary>
        /// MaxInfo caps the history. ShowNumber is the 1-based list position of the message on
        /// screen and is shared with the popup's navigation buttons.
        /// </summary>
        private static int MaxInfo = 20;
        private static int ShowNumber = 1;
        public static void Show(string PopUpText, string Caption, MessageImage messageImage, bool isScreenCenter = false)
        {
            AiPopupMsgBox.PopInfo popInfo = AiPopupMsgBox.PopInfo.GetInstance();
            // When the history is full, the oldest entry at the last index is dropped from each
            // list before the new one goes in at 0, so the count never exceeds 20.
            if (lstContent.Count == MaxInfo)
            {
                lstContent.RemoveAt(MaxInfo - 1);
                lstCaption.RemoveAt(MaxInfo - 1);
                lstAddDateTime.RemoveAt(MaxInfo - 1);
            }
            lstCaption.Insert(0, Caption);
            lstContent.Insert(0, PopUpText);
            lstAddDateTime.Insert(0, DateTime.Now.ToString("yyyy-MM-dd  HH:mm:ss"));
            popInfo.ContentCount = lstContent.Count;
            popInfo.Caption = lstCaption[0];
            popInfo.MsgContent = lstContent[0];
            popInfo.AddDateTime = lstAddDateTime[0];
            // Reset to 1 so that SetMsgBoxInfo displays the message just added.
            ShowNumber = 1;
            popInfo.MsgImage = messageImage;
            // SetMsgBoxInfo sets the size and places the window at the main window's top-right.
            // The centering below has to run after it because it reads that Width and Height and
            // overrides Left and Top. Example: with main Left 100, ActualWidth 800 and popup width
            // 250, Left = 100 + 400 − 125 = 375. The centering assumes
            // Application.Current.MainWindow is set.
            popInfo.SetMsgBoxInfo();
            if (isScreenCenter)
            {
                popInfo.Left = System.Windows.Application.Current.MainWindow.Left + (System.Windows.Application.Current.MainWindow.ActualWidth / 2) - (popInfo.Width / 2);
                popInfo.Top = System.Windows.Application.Current.MainWindow.Top + (System.Windows.Application.Current.MainWindow.ActualHeight / 2) - (popInfo.Height / 2);
                // A centered popup closes on the next left click instead of being dragged.
                popInfo.IsClickMiss = true;
            }
            popInfo.Topmost = true;
            popInfo.Show();
            popInfo.Activate();
        }
        /// <summary>
        /// A window whose whole visual tree is created in InitializeComponent. Its private
        /// constructor means it is obtained only through GetInstance, and Connect only sets the
        /// loaded flag.
        /// </summary>
        private class PopInfo : Window, System.Windows.Markup.IComponentConnector
        {
            private string msgContent;
            public string MsgContent
            {
                get { return msgContent; }
                set
                {
                    msgContent = value;
                }
            }

            private string caption;
            public string Caption
            {
                get { return caption; }
                set
                {
                    caption = value;
                }
            }
            public string AddDateTime { get; set; }
            public int ContentCount { get; set; }
            private RalmeNix.UIResources.Enums.MessageImage msgImage;
            public RalmeNix.UIResources.Enums.MessageImage MsgImage
            {
                get { return msgImage; }
                set
                {
                    msgImage = value;
                }
            }
            public bool IsClickMiss { get; set; }
            /// <summary>
            /// Makes InitializeComponent build the tree and attach the handlers only once for each
            /// window.
            /// </summary>
            private bool _contentLoaded;
            /// <summary>
            /// Builds a two-row grid. Row 0 holds the icon and the wrapped, ellipsis-trimmed
            /// message text. Row 1 is 3 pixels high and holds a collapsed panel with the previous
            /// and next buttons and a current/total counter. Opacity starts at 0.8. The stay timer
            /// is set to 3 s and each fade step to 20 ms. MouseDown is also routed to
            /// btnMsgClose_Click, so pressing a mouse button on the window closes it.
            /// </summary>
            public void InitializeComponent()
            {
                if (_contentLoaded)
                {
                    return;
                }
                this._contentLoaded = true;
                this.Width = 220;
                this.MinWidth = 150;
                this.MaxWidth = 300;
                this.Height = 70;
                this.MinHeight = 40;
                this.MaxHeight = 100;
                this.AllowsTransparency = true;
                this.Opacity = 0.8;
                this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
                this.WindowState = WindowState.Normal;
                this.ResizeMode = ResizeMode.NoResize;
                this.WindowStyle = WindowStyle.None;
                this.MouseLeftButtonDown -= PopInfo_MouseLeftButtonDown;
                this.MouseLeftButtonDown += PopInfo_MouseLeftButtonDown;
                this.MouseEnter -= PopInfo_MouseEnter;
                this.MouseEnter += PopInfo_MouseEnter;
                this.MouseLeave -= PopInfo_MouseLeave;
                this.MouseLeave += PopInfo_MouseLeave;
                this.MouseDown -= btnMsgClose_Click;
                this.MouseDown += btnMsgClose_Click;
                this.Deactivated -= new System.EventHandler(this.PopInfo_Deactivated);
                this.Deactivated += new System.EventHandler(this.PopInfo_Deactivated);
                this.ShowInTaskbar = false;
                RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.Unspecified);
                dispatcherTimer.Tick -= dispatcherTimer_Tick;
                dispatcherTimer.Tick += dispatcherTimer_Tick;
                dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
                ShowFormTimer.Tick -= ShowFormTimer_Tick;
                ShowFormTimer.Tick += ShowFormTimer_Tick;
                ShowFormTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                HideFormTimer.Tick -= HideFormTimer_Tick;
                HideFormTimer.Tick += HideFormTimer_Tick;
                HideFormTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                r0.Height = new GridLength(40, GridUnitType.Star);
                r1.Height = new GridLength(3, GridUnitType.Pixel);
                msgGrid.RowDefinitions.Add(r0);
                msgGrid.RowDefinitions.Add(r1);
                border.BorderThickness = new Thickness(0, 0, 0, 0);
                border.Child = msgGrid;
                this.AddChild(border);
                this.imgMsgIcon.Name = "imgMsgIcon";
                this.imgMsgIcon.Width = 26;
                this.imgMsgIcon.Height = 26;
                this.imgMsgIcon.IsEnabled = true;
                this.imgMsgIcon.Margin = new Thickness(10, 0, 0, 0);
                this.imgMsgIcon.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                this.imgMsgIcon.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                Grid.SetRow(this.imgMsgIcon, 0);
                msgGrid.Children.Add(this.imgMsgIcon);
                tbMsgContent.MaxWidth = 250;
                tbMsgContent.MaxHeight = 80;
                tbMsgContent.Margin = new Thickness(10, 10, 10, 10);
                tbMsgContent.FontSize = 14;
                tbMsgContent.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                tbMsgContent.FontFamily = new FontFamily("微软雅黑");
                tbMsgContent.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tbMsgContent.TextWrapping = TextWrapping.WrapWithOverflow;
                tbMsgContent.TextTrimming = TextTrimming.CharacterEllipsis;
                tbMsgContent.LineHeight = 20;
                tbMsgContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                Grid.SetRow(tbMsgContent, 0);
                msgGrid.Children.Add(tbMsgContent);

                StackPanel stackPanel = new StackPanel();
                stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
                stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                stackPanel.Visibility = System.Windows.Visibility.Collapsed;
                Grid.SetRow(stackPanel, 1);
                msgGrid.Children.Add(stackPanel);

                btnPreviousInfo.Width = 14;
                btnPreviousInfo.Height = 14;
                btnPreviousInfo.Style = this.TryFindResource("btnPreviousInfo") as Style;
                btnPreviousInfo.Margin = new Thickness(0, 0, 3, 3);
                btnPreviousInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                btnPreviousInfo.Click -= btnPreviousInfo_Click;
                btnPreviousInfo.Click += btnPreviousInfo_Click;
                stackPanel.Children.Add(btnPreviousInfo);
                lblCurrentNum.Margin = new Thickness(0, 1, 0, 0);
                stackPanel.Children.Add(lblCurrentNum);
                lblCurrentNum.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc"));
                lblSparesign.Content = "/";
                lblSparesign.Margin = new Thickness(0, 0, 0, 0.5);
                stackPanel.Children.Add(lblSparesign);
                lblSparesign.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc"));
                lblTotalInfo.Margin = new Thickness(0, 1, 0, 0);
                stackPanel.Children.Add(lblTotalInfo);
                lblTotalInfo.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc"));
                btnNextInfo.Width = 14;
                btnNextInfo.Height = 14;
                btnNextInfo.Style = this.TryFindResource("btnNextInfo") as Style;
                btnNextInfo.Margin = new Thickness(3, 0, 12, 3);
                btnNextInfo.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                btnNextInfo.Click -= btnNextInfo_Click;
                btnNextInfo.Click += btnNextInfo_Click;
                stackPanel.Children.Add(btnNextInfo);

            }
            void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
            {
                this._contentLoaded = true;
            }
            System.Windows.Controls.Border border = new System.Windows.Controls.Border();
            System.Windows.Controls.Grid msgGrid = new System.Windows.Controls.Grid();
            RowDefinition r0 = new RowDefinition();
            RowDefinition r1 = new RowDefinition();
            System.Windows.Controls.TextBlock tbMsgContent = new System.Windows.Controls.TextBlock();
            System.Windows.Controls.Label lblCurrentNum = new System.Windows.Controls.Label();
            System.Windows.Controls.Label lblTotalInfo = new System.Windows.Controls.Label();
            System.Windows.Controls.Label lblSparesign = new System.Windows.Controls.Label();
            System.Windows.Controls.Image imgMsgIcon = new System.Windows.Controls.Image();
            System.Windows.Controls.Button btnNextInfo = new System.Windows.Controls.Button();
            System.Windows.Controls.Button btnPreviousInfo = new System.Windows.Controls.Button();

            /// <summary>
            /// dispatcherTimer is the 3 s stay before fading out. ShowFormTimer raises Opacity by
            /// 0.05 per tick and HideFormTimer lowers it by the same amount.
            /// </summary>
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            DispatcherTimer ShowFormTimer = new DispatcherTimer();
            DispatcherTimer HideFormTimer = new DispatcherTimer();


            private PopInfo()
            {
                InitializeComponent();
            }

            /// <summary>
            /// Losing activation starts the fade-out with a faster 10 ms step. The shorter interval
            /// stays in effect for the rest of this window's life.
            /// </summary>
            private void PopInfo_Deactivated(object sender, EventArgs e)
            {
                HideFormTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                HideFormTimer.Start();
            }

            /// <summary>
            /// Holds the single live popup. Closing or fading out sets it to null, so GetInstance
            /// then builds a fresh window.
            /// </summary>
            private static PopInfo instance;
            public static PopInfo GetInstance()
            {
                if (instance == null)
                {
                    instance = new PopInfo();
                }
                return instance;
            }

            /// <summary>
            /// With IsClickMiss set, a left click closes the window. Otherwise the click drags the
            /// borderless window with DragMove, which needs the left button still held.
            /// </summary>
            private void PopInfo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
                if (IsClickMiss)
                {
                    instance = null;
                    this.Close();
                    return;
                }
                if (System.Windows.Input.Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }

            /// <summary>
            /// Stays true while the pointer is over the window, which stops ShowFormTimer from
            /// starting the stay. It is cleared only when the stay timer fires.
            /// </summary>
            private bool IsMouseEnter = false;
            private void PopInfo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
            {
                IsMouseEnter = true;
                dispatcherTimer.Stop();
                ShowFormTimer.Start();
            }

            /// <summary>
            /// Leaving the window restarts the 3 s stay, and the fade-out begins when it elapses.
            /// </summary>
            private void PopInfo_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                dispatcherTimer.Start();
            }

            /// <summary>
            /// Clears the shared instance before closing so the next Show creates a new window,
            /// then stops all three timers.
            /// </summary>
            private void btnMsgClose_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                instance = null;
                this.Close();
                dispatcherTimer.Stop();
                ShowFormTimer.Stop();
                HideFormTimer.Stop();
            }

            /// <summary>
            /// Moves to a newer message, meaning a lower position, and wraps from the newest to the
            /// oldest. With 5 messages, 1 goes to 6 and is then decremented to 5, while 4 simply
            /// becomes 3.
            /// </summary>
            private void btnPreviousInfo_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                if (ShowNumber == 1)
                {
                    tbMsgContent.Text = AiPopupMsgBox.lstContent[ShowNumber - 1];
                    ShowNumber = lstContent.Count + 1;
                }
                if (ShowNumber > 0)
                {
                    ShowNumber--;
                }
                SetMsgBoxInfo();
            }

            /// <summary>
            /// Moves to an older message, meaning a higher position, and wraps from the oldest to
            /// the newest. With 5 messages, 5 goes to 0 and then to 1, while 2 becomes 3.
            /// </summary>
            private void btnNextInfo_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                if (ShowNumber == lstContent.Count)
                {
                    ShowNumber = 0;
                    tbMsgContent.Text = AiPopupMsgBox.lstContent[0];
                }
                if (ShowNumber <= lstContent.Count)
                {
                    ShowNumber++;
                }
                SetMsgBoxInfo();
            }

            /// <summary>
            /// The stay has elapsed, so the fade-out starts and the hover flag is reset.
            /// </summary>
            private void dispatcherTimer_Tick(object sender, EventArgs e)
            {
                IsMouseEnter = false;
                HideFormTimer.Start();
            }

            /// <summary>
            /// Fading in also cancels any running fade-out. Once Opacity reaches 0.8, the timer
            /// stops and the 3 s stay starts unless the pointer is over the window. The 0.05 step
            /// is still added on that last tick, so a new window that starts at 0.8 settles at 0.85
            /// after one tick.
            /// </summary>
            private void ShowFormTimer_Tick(object sender, EventArgs e)
            {
                HideFormTimer.Stop();
                if (this.Opacity >= 0.8)
                {
                    ShowFormTimer.Stop();
                    if (!IsMouseEnter)
                    {
                        dispatcherTimer.Start();
                    }
                }
                this.Opacity = this.Opacity + 0.05;
            }

            /// <summary>
            /// At 0.1 or below, the window is hidden, its handlers and timers are detached, the
            /// shared instance is cleared and the window closes. Starting from 0.85 with 20 ms
            /// steps, this takes about 15 ticks, roughly 0.3 s.
            /// </summary>
            private void HideFormTimer_Tick(object sender, EventArgs e)
            {
                this.Opacity = this.Opacity - 0.05;
                if (this.Opacity <= 0.1)
                {
                    this.Visibility = System.Windows.Visibility.Hidden;
                    this.MouseLeftButtonDown -= PopInfo_MouseLeftButtonDown;
                    this.MouseEnter -= PopInfo_MouseEnter;
                    this.MouseLeave -= PopInfo_MouseLeave;
                    this.Deactivated -= new System.EventHandler(this.PopInfo_Deactivated);
                    dispatcherTimer.Tick -= dispatcherTimer_Tick;
                    ShowFormTimer.Tick -= ShowFormTimer_Tick;
                    HideFormTimer.Tick -= HideFormTimer_Tick;
                    btnPreviousInfo.Click -= btnPreviousInfo_Click;
                    btnNextInfo.Click -= btnNextInfo_Click;
                    instance = null;
                    HideFormTimer.Stop();
                    dispatcherTimer.Stop();
                    this.Close();
                }
            }

            /// <summary>
            /// Starts the fade-in and fills the view from the lists at ShowNumber − 1, so
            /// ShowNumber must lie in 1..Count. Text longer than 20 bytes under Encoding.Default
            /// gives a 250×70 window; shorter text gives 200×50. The window sits 52 px below the
            /// main window's top and 6 px inside its right edge. When the main window is maximized,
            /// the origin is taken as 0. Example: with main Left 100, ActualWidth 800 and width
            /// 250, Left = 100 + 800 − 250 − 6 = 644.
            /// </summary>
            public void SetMsgBoxInfo()
            {
                ShowFormTimer.Start();
                this.BeginInit();
                this.imgMsgIcon.BeginInit();
                this.imgMsgIcon.EndInit();
                tbMsgContent.Text = lstContent[ShowNumber - 1];
                tbMsgContent.ToolTip = lstContent[ShowNumber - 1];
                lblCurrentNum.Content = ShowNumber;
                lblTotalInfo.Content = lstContent.Count;
                if (System.Text.Encoding.Default.GetBytes(tbMsgContent.Text).Length > 20)
                {
                    this.Width = 250;
                    this.Height = 70;
                }
                else
                {
                    this.Width = 200;
                    this.Height = 50;
                }
                if (System.Windows.Application.Current.MainWindow != null)
                {
                    if (System.Windows.Application.Current.MainWindow.WindowState != System.Windows.WindowState.Maximized)
                    {
                        Top = System.Windows.Application.Current.MainWindow.Top + 52;
                        Left = System.Windows.Application.Current.MainWindow.Left + System.Windows.Application.Current.MainWindow.ActualWidth - Width - 6;
                    }
                    else
                    {
                        Top = 52;
                        Left = System.Windows.Application.Current.MainWindow.ActualWidth - Width - 6;
                    }
                }
                Topmost = true;
                this.EndInit();
            }
            protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
            {
                base.OnRenderSizeChanged(sizeInfo);
                CornerInit((int)sizeInfo.NewSize.Width, (int)sizeInfo.NewSize.Height);
            }
            private void CornerInit(int width, int height)
            {
            }
        }
        /// <summary>
        /// Finds the application window whose handle matches the Win32 active window, skipping
        /// window types whose full name contains "AiPopMenu" or "AiDropWin". If the active window
        /// is this popup, it returns the window listed just before it. Because index counts from 1
        /// at that point, a popup at position 3 returns Windows[1]. It returns null when nothing
        /// matches, including when the popup itself is first in the list.
        /// </summary>
        private static Window GetActiveWindow()
        {
            if (System.Windows.Application.Current.Windows.SyncRoot != null)
            {
                // Holds the collection's SyncRoot while enumerating and indexing
                // Application.Current.Windows.
                lock (System.Windows.Application.Current.Windows.SyncRoot)
                {
                    int index = 0;
                    foreach (object item in System.Windows.Application.Current.Windows)
                    {
                        index++;
                        Window win = item as Window;
                        if (win != null && User32ImportUtils.GetActiveWindow() == new WindowInteropHelper(win).Handle)
                        {
                            if (!win.GetType().FullName.Contains("AiPopMenu") && !win.GetType().FullName.Contains("AiDropWin"))
                            {
                                if (win.GetType().FullName.Equals("RalmeNix.UIResources.Controls.AiPopupMsgBox+PopInfo"))
                                {
                                    if (index > 1)
                                    {
                                        win = System.Windows.Application.Current.Windows[index - 2];
                                        return win;
                                    }
                                }
                                else
                                {
                                    return win;
                                }
                            }
                        }
                    }
                    return null;
                }
            }
            return null;
        }
    }
}
