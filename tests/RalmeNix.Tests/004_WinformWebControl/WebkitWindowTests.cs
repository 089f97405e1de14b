using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WinformWebControl;
using Xunit;

namespace RalmeNix.Tests.WinformWebControl
{
    /// <summary>004's pop-up browser window (051's robot help window), opened under xvfb with the Gecko stand-in.</summary>
    public class WebkitWindowTests
    {
        [Fact]
        public void WindowNavigatesToItsUrlAndHidesTheLoadingBarWhenThePageIsDone()
        {
            using (var window = new WebkitWindow { Width = 362, Height = 430, Url = "http://127.0.0.1/robot" })
            {
                window.Show();
                var bar = window.Controls.OfType<ProgressBar>().Single();
                Assert.True(bar.Visible);
                var until = DateTime.Now.AddSeconds(10);
                while (bar.Visible && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.False(bar.Visible);
                Assert.Equal("http://127.0.0.1/robot", window.WebBrowser.Document.Uri);
            }
        }
    }
}
