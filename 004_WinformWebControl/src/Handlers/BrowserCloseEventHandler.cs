/*
 * Signature for handlers told the closing page's URL before the form closes.
 */
using WinformWebControl.Args;

namespace WinformWebControl.Handlers
{
    public delegate void BrowserCloseEventHandler(object sender, BrowserCloseEventArgs e);
}
