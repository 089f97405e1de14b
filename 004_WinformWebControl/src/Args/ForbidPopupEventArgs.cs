/*
 * Carries the URL that a page tried to open in a new window.
 */
using System;

namespace WinformWebControl.Args
{
    public class ForbidPopupEventArgs : EventArgs
    {
        public ForbidPopupEventArgs(string url)
        {
            this.Url = url;
        }

        public string Url { get; private set; }
    }
}
