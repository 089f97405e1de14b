/*
 * Carries the URL of the page whose browser window is being closed.
 */
using System;

namespace WinformWebControl.Args
{
    public class BrowserCloseEventArgs : EventArgs
    {
        public BrowserCloseEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
