/*
 * Hosts a Gecko browser in a borderless form with a thin progress bar docked at the top. Setting
 * Url stores the address and navigates. A 200 ms timer cycles the bar until DocumentCompleted
 * hides it and stops the timer. Popup requests are always cancelled: if ForbidPopupEvent returns
 * true nothing loads, otherwise the URL loads in this same browser. A page closing its window, or
 * a page with an empty title, raises BrowserCloseEvent with the document URI, disposes the timer
 * and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Gecko;
using WinformWebControl.Args;
using WinformWebControl.Handlers;
using WinformWebControl.Utils;

namespace WinformWebControl
{
    public class WebkitWindow : Form
    {
        private IContainer components;
        private ErrorProvider errorProvider1;
        private GeckoWebBrowser _webBrowser;
        private ProgressBar _loadProgressBar;
        private string _url;
        /// <summary>
        /// Created on the first navigation and reused for later ones, until the window-closed path
        /// disposes it.
        /// </summary>
        private System.Windows.Forms.Timer _progressTimer;

        /// <summary>
        /// 封锁Popup事件
        /// </summary>
        public ForbidPopupEventHandler ForbidPopupEvent;
        /// <summary>
        /// 浏览器关闭事件
        /// </summary>
        public BrowserCloseEventHandler BrowserCloseEvent;

        /// <summary>
        /// 浏览器控件
        /// </summary>
        public GeckoWebBrowser WebBrowser { get { return _webBrowser; } }
        /// <summary>
        /// 浏览器网址
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                // A null or empty value is ignored, so the previous URL stays and nothing reloads.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _url = value;
                RefreshWeb();
            }
        }

        public WebkitWindow()
        {
            InitializeComponent();

            // Removing the handler before adding it keeps exactly one subscription.
            _webBrowser.CreateWindow -= WebBrowserOnCreateWindow;
            _webBrowser.CreateWindow += WebBrowserOnCreateWindow;
            _webBrowser.DocumentCompleted += WebBrowserOnDocumentCompleted;
        }

        /// <summary>
        /// The RefreshWeb call at the end returns at once, because no URL has been set while the
        /// constructor runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.SuspendLayout();

            this._webBrowser = new Gecko.GeckoWebBrowser();
            this._webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webBrowser.Name = "_webBrowser";
            this._webBrowser.TabIndex = 0;
            this._webBrowser.UseHttpActivityObserver = false;
            this._webBrowser.WindowClosed += new System.EventHandler(this.webBrowser_WindowClosed);
            this._webBrowser.WindowSetBounds += new System.EventHandler<Gecko.GeckoWindowSetBoundsEventArgs>(this.webBrowser_WindowSetBounds);
            this._webBrowser.DocumentTitleChanged += new System.EventHandler(this.webBrowser_DocumentTitleChanged);
            this.Controls.Add(this._webBrowser);

            this._loadProgressBar = new ProgressBar();
            this._loadProgressBar.Location = new Point(0, 0);
            this._loadProgressBar.Size = new  Size(this.Size.Width, 14);
            this._loadProgressBar.Padding = new Padding(0);
            this._loadProgressBar.ForeColor = Color.LightGreen;
            this._loadProgressBar.BackColor = Color.White;
            this._loadProgressBar.Style = ProgressBarStyle.Continuous;
            this._loadProgressBar.Dock = DockStyle.Top;
            this._loadProgressBar.Minimum = 0;
            this._loadProgressBar.Maximum = 20;
            this._loadProgressBar.Step = 1;
            this._loadProgressBar.Visible = true;
            this.Controls.Add(this._loadProgressBar);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChromeDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ChromeDialog";
            this.Paint += OnPaint;

            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

            this.RefreshWeb();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped before base disposal so no further Tick calls Invoke on the
            // disposed form.
            if (_progressTimer != null)
            {
                _progressTimer.Stop();
                _progressTimer = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 自绘ProgressBar

        private delegate void AsynUpdateProgress();
        private delegate void AsynUpdateVisible(bool visible);

        /// <summary>
        /// Passing false hides the bar at zero height and stops the timer, but keeps the timer for
        /// the next RefreshWeb.
        /// </summary>
        private void UpdateProgress(bool visible)
        {
            if (_loadProgressBar == null)
            {
                return;
            }

            if (visible)
            {
                _loadProgressBar.Value = 0;
                _loadProgressBar.Visible = true;
                _loadProgressBar.Height = 4;
            }
            else
            {
                _loadProgressBar.Value = 0;
                _loadProgressBar.Visible = false;
                _loadProgressBar.Height = 0;

                if (_progressTimer != null)
                {
                    _progressTimer.Stop();
                }
            }
        }
        /// <summary>
        /// With Maximum 20 and one step every 200 ms, the value climbs from 0 to 20 and resets on
        /// the next tick. One sweep therefore takes 21 ticks, about 4.2 seconds.
        /// </summary>
        private void UpdateProgress()
        {
            if (_loadProgressBar == null)
            {
                return;
            }

            if (_loadProgressBar.Value >= _loadProgressBar.Maximum)
            {
                _loadProgressBar.Value = 0;
            }
            else
            {
                _loadProgressBar.Value += 1;
            }
        }

        #endregion

        /// <summary>
        /// Navigation needs both a URL and a browser, and it starts the progress timer first.
        /// </summary>
        private void RefreshWeb()
        {
            if (string.IsNullOrEmpty(this.Url))
            {
                return;
            }
            if (this._webBrowser == null)
            {
                return;
            }
            if (_progressTimer == null)
            {
                _progressTimer = new System.Windows.Forms.Timer();
                _progressTimer.Interval = 200;
            }
            // Unsubscribing before subscribing stops repeated navigations from stacking Tick
            // handlers on the reused timer.
            _progressTimer.Tick -= ProgressTimerOnTick;
            _progressTimer.Tick += ProgressTimerOnTick;
            _progressTimer.Start();

            this._webBrowser.Navigate(Url);
        }

        private void ProgressTimerOnTick(object sender, EventArgs e)
        {
            this.Invoke(new AsynUpdateProgress(UpdateProgress));
        }

        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            //标题为空，则关闭窗口
            this.Text = this._webBrowser.DocumentTitle;
            // An empty title is treated as a close request and goes through the same path as a
            // real window close.
            if (string.IsNullOrEmpty(this.Text))
            {
                webBrowser_WindowClosed(this._webBrowser, e);
            }
        }

        private void webBrowser_WindowSetBounds(object sender, Gecko.GeckoWindowSetBoundsEventArgs e)
        {
            // The requested rectangle grows by one pixel on every side. For example, (100, 50,
            // 800, 600) becomes (99, 49, 802, 602).
            SetBounds(e.Bounds.X - 1, e.Bounds.Y - 1, e.Bounds.Width + 2, e.Bounds.Height + 2, e.BoundsSpecified);
        }

        private void webBrowser_WindowClosed(object sender, EventArgs e)
        {
            if (BrowserCloseEvent != null)
            {
                // The handler runs before the timer is torn down and before Close, so it can still
                // read the form's state.
                BrowserCloseEvent(sender, new BrowserCloseEventArgs(((Gecko.GeckoDomDocument)this._webBrowser.Document).Uri));
            }
            // The timer is unsubscribed, stopped, disposed and set to null, so Dispose later finds
            // nothing left to stop.
            if (_progressTimer != null)
            {
                _progressTimer.Tick -= ProgressTimerOnTick;
                _progressTimer.Stop();
                _progressTimer.Dispose();
                _progressTimer = null;
            }
            
            Close();
        }

        private void WebBrowserOnCreateWindow(object sender, GeckoCreateWindowEventArgs e)
        {
            var url = e.Uri;
            // If the handler returns true, the popup is blocked. If it returns false or no handler
            // is set, the new window is still cancelled and the URL replaces the current page.
            if (this.ForbidPopupEvent != null && this.ForbidPopupEvent(sender, new ForbidPopupEventArgs(url)))
            {
                e.Cancel = true;
                return;
            }

            e.Cancel = true;
            this._webBrowser.Navigate(url);
        }
        
        private void WebBrowserOnDocumentCompleted(object sender, Gecko.Events.GeckoDocumentCompletedEventArgs e)
        {
            // Hides the bar and stops the timer once a document finishes loading.
            this.Invoke(new AsynUpdateVisible(UpdateProgress), false);
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
            Color color = Color.FromArgb(188, 206, 220);
            // Draws a solid 1-pixel border of the same colour on all four edges of the form.
            ControlPaint.DrawBorder(e.Graphics, rect, color, 1, ButtonBorderStyle.Solid, color,
                1, ButtonBorderStyle.Solid, color, 1, ButtonBorderStyle.Solid, color, 1, ButtonBorderStyle.Solid);
        }
    }
}
